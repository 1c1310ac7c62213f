/*
 * Keeps the shared drawing state of a canvas entity (outline and fill colours, opacity, thickness,
 * name, tooltip and visibility) and mirrors each value onto the WPF Shape held in g, which
 * subclasses assign. Every setter stores the value first and then writes it to g only if g is not
 * null. A value set before a subclass assigns g is therefore kept but not drawn until it is set
 * again. Position changes are passed up to Parent as a delta, and _movementSender stops a group
 * from moving this entity back. Unlink and Relink take g off the canvas and put it back on.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public abstract class FreeEntity : Entity
    {
        #region Constructores

        /// <summary>
        /// The base constructor runs before any subclass assigns g, so these defaults (black
        /// outline, transparent fill, opacity 1.0) are only stored here. Subclasses such as
        /// LineEntity must apply them to their shape themselves.
        /// </summary>
        protected FreeEntity()
        {
            //Colores por defecto
            DefaultOutlineColor = ConstDefaultOutlineColor;
            DefaultOpacity = ConstDefaultOpacity;
            DefaultFillColor = ConstDefaultFillColor;

            //Color que ten
            Opacity = DefaultOpacity;
        }

        protected FreeEntity(OpacityAndColors opacityAndColors)
        {
            //Colores por defecto
            DefaultOutlineColor = opacityAndColors.DefaultOutlineColor;
            DefaultOpacity = opacityAndColors.DefaultOpacity;
            DefaultFillColor = opacityAndColors.DefaultFillColor;

            //Color que ten
            Opacity = DefaultOpacity;
        }

        protected FreeEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent)
        {
            //Colores por defecto
            DefaultOutlineColor = opacityAndColors.DefaultOutlineColor;
            DefaultOpacity = opacityAndColors.DefaultOpacity;
            DefaultFillColor = opacityAndColors.DefaultFillColor;

            //Color que ten
            Opacity = DefaultOpacity;
        }

        protected FreeEntity(Canvas inkCanvasParent)
            : base(inkCanvasParent)
        {
            //Colores por defecto
            DefaultOutlineColor = ConstDefaultOutlineColor;
            DefaultOpacity = ConstDefaultOpacity;
            DefaultFillColor = ConstDefaultFillColor;

            //Color que ten
            Opacity = DefaultOpacity;
        }

        #endregion

        #region Propiedades base

        #region Renderizado

        /// <summary>
        /// A non-null value paints g's stroke with the override colour. Null restores the default
        /// outline.
        /// </summary>
        public virtual Color? AlternativeOutlineColor
        {
            get
            {
                return _alternativeOutlineColor;
            }
            set
            {
                _alternativeOutlineColor = value;
                if (value != null)
                {
                    if (g != null)
                    {
                        g.Stroke = new SolidColorBrush(_alternativeOutlineColor.Value);
                    }
                }
                else
                {
                    // This assigns the property to itself on purpose, which runs the
                    // DefaultOutlineColor setter again and repaints g with the default brush.
                    DefaultOutlineColor = DefaultOutlineColor;
                }
            }
        }

        public virtual Color OutlineColor
        {
            get
            {
                // The override colour wins whenever it is set.
                return (AlternativeOutlineColor == null) ? DefaultOutlineColor : AlternativeOutlineColor.Value;
            }
        }

        public override bool IsVisible
        {
            get
            {
                return base.IsVisible;
            }
            set
            {
                base.IsVisible = value;
                // Hiding sets g's opacity to 0 instead of removing g from the canvas, so the
                // element keeps its place in the canvas children. Showing it again restores the
                // current Opacity.
                if (g != null)
                {
                    if (IsVisible)
                    {
                        g.Opacity = Opacity;
                    }
                    else
                    {
                        g.Opacity = 0d;
                    }
                }
            }
        }

        public override double Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                base.Opacity = value;
                if (g != null)
                {
                    // A hidden entity keeps g at 0 until it is shown again.
                    g.Opacity = IsVisible ? Opacity : 0d;
                }
            }
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
                if (g != null)
                {
                    // Turns the display name into a WPF element name. It adds a leading
                    // underscore, changes spaces and the listed punctuation to '_', changes
                    // lowercase accented vowels and ñ to plain letters, '*' to 'x' and '@' to 'a'.
                    // Any other character that is not a letter, digit or underscore becomes '_'.
                    // Example: "Line A (1)" becomes "_Line_A__1_". A null name clears g.Name.
                    g.Name = (value != null) ? "_" + Regex.Replace(value.Replace(' ', '_').Replace('\'', '_').Replace('(', '_').Replace(')', '_').Replace('á', 'a').Replace('é', 'e').Replace('í', 'i').Replace('ó', 'o').Replace('ú', 'u').Replace(',', '_').Replace('.', '_').Replace('-', '_').Replace('+', '_').Replace(';', '_').Replace('ñ', 'n').Replace('=', '_').Replace('*', 'x').Replace('/', '_').Replace('+', '_').Replace('^', '_').Replace('#', '_').Replace('@', 'a').Replace('|', '_'), @"[^\w]", "_") : null;
                }
            }
        }

        public override string ToolTip
        {
            get
            {
                return base.ToolTip;
            }
            set
            {
                base.ToolTip = value;
                if (g != null)
                {
                    // An empty tooltip is turned into null so that WPF shows no tooltip popup at
                    // all.
                    g.ToolTip = (ToolTip == "") ? null : ToolTip;
                }
            }
        }

        #endregion

        /// <summary>
        /// Setting the default also overwrites the current Opacity, so any opacity set earlier is
        /// lost.
        /// </summary>
        public double DefaultOpacity
        {
            get
            {
                return _defaultOpacity;
            }
            protected set
            {
                _defaultOpacity = value;
                Opacity = value;
            }
        }


        #region Propiedades de dimensión

        public Color DefaultOutlineColor
        {
            get
            {
                return _defaultOutlineColor;
            }
            protected set
            {
                _defaultOutlineColor = value;
                if (g != null)
                {
                    // A new brush is created on every set, even while an alternative outline
                    // colour is showing on g.
                    g.Stroke = new SolidColorBrush(_defaultOutlineColor);
                }
            }
        }

        public Color DefaultFillColor
        {
            get
            {
                return _defaultFillColor;
            }
            protected set
            {
                _defaultFillColor = value;
                if (g != null)
                {
                    g.Fill = new SolidColorBrush(_defaultFillColor);
                }
            }
        }

        /// <summary>
        /// The stored thickness is in unzoomed units. g gets Thickness / Zoom, so the stroke keeps
        /// the same width on screen. Example: thickness 2 at zoom 4 draws 0.5.
        /// </summary>
        public virtual double Thickness
        {
            get
            {
                return _thickness;
            }
            set
            {
                _thickness = value;
                if (g != null)
                {
                    g.StrokeThickness = Thickness / Zoom;
                }
            }
        }

        #endregion

        #endregion

        public override Point Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // Only a real change moves anything. The delta is taken before base.Position is
                // updated, because Position still reports the old point at that moment.
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    double GlobalX = value.X - Position.X;
                    double GlobalY = value.Y - Position.Y;

                    base.Position = value;

                    // Moves Parent by the same delta and marks this entity as the mover, so the
                    // parent's own setter skips it. The flag is cleared after every set, whether
                    // or not anything moved.
                    if (Parent != null && Parent != _movementSender)
                    {
                        Parent._movementSender = this;
                        Parent.Position = new Point(Parent.Position.X + GlobalX, Parent.Position.Y + GlobalY);
                    }
                }
                //Si el parent mueve a sus entidades, es como si este se estuviera moviendo atando sus bajos fondos y dejándola todo servido para el padre.
                _movementSender = null;
            }
        }

        /// <summary>
        /// Setting Thickness to itself reapplies Thickness / Zoom, so the stroke width follows the
        /// new zoom.
        /// </summary>
        public override double Zoom
        {
            get
            {
                return base.Zoom;
            }
            set
            {
                base.Zoom = value;
                Thickness = Thickness;
            }
        }

        public override System.Windows.Controls.Canvas InkCanvasParent
        {
            get
            {
                return base.InkCanvasParent;
            }
            set
            {
                base.InkCanvasParent = value;
            }
        }

        public override void Unlink()
        {
            base.Unlink();
            // Does nothing until a subclass assigns g and a canvas is set.
            if (g != null && InkCanvasParent != null)
            {
                if (InkCanvasParent.Children.Contains(g))
                {
                    InkCanvasParent.Children.Remove(g);

                }
            }
        }

        public override void Relink()
        {
            base.Relink();
            if (g != null && InkCanvasParent != null)
            {
                // The Contains check matters because WPF throws if the same element is added to a
                // panel twice.
                if (!InkCanvasParent.Children.Contains(g))
                {
                    InkCanvasParent.Children.Add(g);
                }
            }
        }

        #region Miembros

        // Constantes

        private const double ConstDefaultOpacity = 1.0;

        // Campos

        readonly Color ConstDefaultFillColor = Colors.Transparent;

        readonly Color ConstDefaultOutlineColor = Colors.Black;

        Color? _alternativeOutlineColor;

        Color _defaultFillColor;

        double _defaultOpacity;

        Color _defaultOutlineColor;

        /// <summary>
        /// The shape this entity draws. It stays null until a subclass assigns it, which is why
        /// every setter checks it first.
        /// </summary>
        protected Shape g;

        /// <summary>
        /// Starts at 0 until a subclass or a caller sets a thickness.
        /// </summary>
        double _thickness;

        #endregion
    }
}
