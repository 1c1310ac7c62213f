/*
 * Attaches a WPF Shape, bx, to the entity model and keeps it in step: tooltip, opacity and stroke
 * width are written to it in UpdateVisibility, and linking adds it to or removes it from the
 * canvas. Subclasses create bx, and every member here tolerates it being null. Moving the entity
 * shifts its Parent by the same delta, with _movementSender keeping the parent from pushing the
 * move back. Default colours are a black outline and a transparent fill unless OpacityAndColors
 * supplies others.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public abstract class FreeEntity : Entity
    {
        private const int ConstDefaultOpacity = 1;
        private Color? _alternativeOutlineColor;
        private Color _defaultFillColor;
        private double _defaultOpacity;
        private Color _defaultOutlineColor;
        /// <summary>
        /// The drawn shape, created by subclasses; it is null until then and again after Dispose.
        /// </summary>
        protected System.Windows.Shapes.Shape bx;
        private double _thickness;
        private readonly Color ConstDefaultFillColor = Colors.Transparent;

        private readonly Color ConstDefaultOutlineColor = Colors.Black;

        protected FreeEntity()
        {
            DefaultOutlineColor = ConstDefaultOutlineColor;
            DefaultOpacity = ConstDefaultOpacity;
            DefaultFillColor = ConstDefaultFillColor;
            // Repeated because DefaultOpacity's setter skips a value equal to the field's initial
            // 0, so a default of 0 would otherwise leave Opacity at 1.
            Opacity = DefaultOpacity;
        }

        protected FreeEntity(OpacityAndColors opacityAndColors)
        {
            DefaultOutlineColor = opacityAndColors.DefaultOutlineColor;
            DefaultOpacity = opacityAndColors.DefaultOpacity;
            DefaultFillColor = opacityAndColors.DefaultFillColor;
            Opacity = DefaultOpacity;
        }

        protected FreeEntity(System.Windows.Controls.Canvas inkCanvasParent, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent)
        {
            DefaultOutlineColor = opacityAndColors.DefaultOutlineColor;
            DefaultOpacity = opacityAndColors.DefaultOpacity;
            DefaultFillColor = opacityAndColors.DefaultFillColor;
            Opacity = DefaultOpacity;
        }

        protected FreeEntity(System.Windows.Controls.Canvas inkCanvasParent) : base(inkCanvasParent)
        {
            DefaultOutlineColor = ConstDefaultOutlineColor;
            DefaultOpacity = ConstDefaultOpacity;
            DefaultFillColor = ConstDefaultFillColor;
            Opacity = DefaultOpacity;
        }

        public virtual Color? AlternativeOutlineColor
        {
            get { return _alternativeOutlineColor; }
            set
            {
                // Setting null falls back to DefaultOutlineColor through OutlineColor. The brush
                // is frozen, so every colour change builds a new brush rather than editing this
                // one.
                if (_alternativeOutlineColor != value)
                {
                    _alternativeOutlineColor = value;
                    if (bx != null)
                    {
                        bx.Stroke = new SolidColorBrush(OutlineColor);
                        bx.Stroke.Freeze();
                        UpdateVisibility();
                    }
                }
            }
        }

        public virtual Color OutlineColor
        {
            get
            {
                Color? color = AlternativeOutlineColor;
                return color != null ? color.Value : DefaultOutlineColor;
            }
        }

        #region DEBUG

        public override string Name
        {
            get { return base.Name; }
            set
            {
                base.Name = value;
                if (bx != null)
                {
                    // Turns the name into an identifier-style element name: a leading underscore,
                    // with spaces, punctuation and operators replaced and accents dropped.
                    // Example: "Punto A (1)" becomes "_Punto_A__1_".
                    bx.Name = value == null
                                  ? null
                                  : Regex.Replace(("_" + value).Replace(' ', '_').Replace('\'', '_').Replace('(', '_').Replace(
                                      ')', '_').Replace('á', 'a').Replace('é', 'e').Replace('í', 'i').Replace(
                                          'ó', 'o').Replace('ú', 'u').Replace(',', '_').Replace('.', '_').Replace
                                      ('-', '_').Replace('+', '_').Replace(';', '_').Replace('ñ', 'n').Replace('=',
                                                                                                               '_').
                                          Replace('*', 'x').Replace('/', '_').Replace('+', '_').Replace('^', '_').
                                          Replace('#', '_').Replace('@', 'a').Replace('|', '_'), @"[^\w\p{Nl}\p{Mc}\p{Cf}]", "_");
                }
            }
        }

        #endregion

        #region Color

        public double DefaultOpacity
        {
            get { return _defaultOpacity; }
            protected set
            {
                // Also resets the current Opacity, so changing the default discards any opacity
                // set since.
                if (_defaultOpacity != value)
                {
                    _defaultOpacity = value;
                    Opacity = value;
                }
            }
        }

        public Color DefaultOutlineColor
        {
            get { return _defaultOutlineColor; }

            set
            {
                // Changing a default colour only refreshes visibility; the stroke brush itself is
                // rebuilt only by AlternativeOutlineColor.
                if (_defaultOutlineColor != value)
                {
                    _defaultOutlineColor = value;
                    UpdateVisibility();
                }
            }
        }

        public Color DefaultFillColor
        {
            get { return _defaultFillColor; }
            set
            {
                if (_defaultFillColor != value)
                {
                    _defaultFillColor = value;
                    UpdateVisibility();
                }
            }
        }

        #endregion

        #region Thickness

        public double Thickness
        {
            get { return _thickness; }
            set
            {
                if (_thickness != value)
                {
                    _thickness = value;
                    UpdateVisibility();
                }
            }
        }

        #endregion

        #region Position

        public override Point Position
        {
            get { return base.Position; }
            set
            {
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    // The delta is taken before the base stores the new value. Example: moving
                    // from (10,10) to (13,14) gives (3,4), so a parent at (100,50) goes to
                    // (103,54). The parent is marked with this entity as sender so its own setter
                    // does not move this one back.
                    double x = value.X - Position.X;
                    double y = value.Y - Position.Y;
                    base.Position = value;
                    if (Parent != null && Parent != _movementSender)
                    {
                        Parent._movementSender = this;
                        Parent.Position = new Point(Parent.Position.X + x, Parent.Position.Y + y);
                    }
                }
                // Cleared whether or not the position changed, so the skip applies to a single
                // call only.
                _movementSender = null;
            }
        }

        #endregion

        #region InkCanvasParent

        public override System.Windows.Controls.Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }
            set
            {
                // Detaches from the old canvas before the swap, then reattaches to the new one
                // only if the entity was linked. With a null canvas the entity stays detached and
                // no refresh runs.
                bool islinked = IsLinked;
                Unlink(false);
                base.InkCanvasParent = value;
                if (islinked) //Si estaba ya enlazado lo ponemos como estaba en un principio.
                {
                    Relink();
                }

                if (value != null) //Lanzamos la actualizacion de la visibilidad.
                {
                    UpdateVisibility();
                }
            }
        }

        #endregion

        #region UpdateVisibility

        protected override void UpdateVisibility()
        {
            if (bx != null)
            {
                if (string.IsNullOrEmpty(ToolTip))
                {
                    bx.ToolTip = null;
                }
                else
                {
                    bx.ToolTip = ToolTip;
                }
                // Hidden entities keep their shape but draw it fully transparent. Stroke width is
                // Thickness/Zoom*5, so thickness 1 at zoom 2 draws 2.5.
                if (IsVisible)
                {
                    bx.Opacity = Opacity;
                }
                else
                {
                    bx.Opacity = 0;
                }
                bx.StrokeThickness = (Thickness/Zoom)*5;
            }
        }

        #endregion

        #region IChangeable

        /// <summary>
        /// Removes the shape from whichever Canvas holds it before the link flag is cleared.
        /// </summary>
        internal override void Unlink(bool isClearedInkCanvasParent)
        {
            //Quitamos del Panel la performance-line.
            if (bx != null && bx.Parent != null)
            {
                ((System.Windows.Controls.Canvas) bx.Parent).Children.Remove(bx);
            }
            base.Unlink(isClearedInkCanvasParent);
        }

        internal override void Relink()
        {
            // After linking, the shape is made to sit only in the current canvas. If another
            // canvas still holds it, it is removed there first, because a WPF element can have
            // only one parent, and then added here.
            base.Relink();
            //Hay veces que un objeto tiene como parent un panel distinto i en ese caso lo quitamos y lo volvemos
            //a poner.
            if (bx != null && bx.Parent != null && bx.Parent != InkCanvasParent)
            {
                ((System.Windows.Controls.Canvas) bx.Parent).Children.Remove(bx);
            }
            //Si el InkCanvasParent no es nulo entonces sabemos que la performance-line no esta en ese Panel y la ponemos.
            if (InkCanvasParent != null && bx != null && bx.Parent == null)
            {
                InkCanvasParent.Children.Add(bx);
            }
        }

        #endregion

        internal virtual void SetZIndex(int zIndex)
        {
            // Does nothing until bx exists.
            if (bx != null)
            {
                Panel.SetZIndex(bx, zIndex);
            }
        }

        //Destruye el objeto y lo elimina del Panel
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        public virtual void Dispose()
        {
            // Detaches and clears the canvas before dropping bx, so the shape is removed from its
            // panel while it is still reachable.
            Unlink(true);
            bx = null;
            base.Dispose();
        }
    }
}
