/*
 * A straight line drawn between two fixed points, with optional color, thickness and pen style and
 * an arrow flag. The style and visibility setters raise HasChanged on every assignment, while the
 * end points and IsDirected are plain properties that raise nothing. Cloning seeds a new line with
 * the same points, and dependency collection follows the main element held by the Draw base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class SimpleLineDraw : Draw
    {
        #region Protected Fields

        protected static BitmapSource _icon;

        #endregion Protected Fields

        #region Private Fields

        private bool _isVisible;
        private Color? _color;
        private double? _thickness;
        private PenStyle? _penStyle;
        private bool _isArrowed;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Point is a struct, so the end points are copied values, and changing them does not
        /// notify listeners.
        /// </summary>
        public Point PointA { get; set; }
        public Point PointB { get; set; }

        public bool IsDirected { get; set; }

        #endregion Public Properties

        #region Public Constructors

        public SimpleLineDraw(Point pointA, Point pointB)
            : base(null, null)
        {
            PointA = pointA;
            PointB = pointB;
            // A new line starts visible, with the style values null and the arrow flag false.
            _isVisible = true;
            
        }

        #endregion Public Constructors

        #region Public Properties

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Every assignment raises the event, even when the value has not changed.
                _isVisible = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        /// <summary>
        /// A null color, thickness or pen style means that value has not been set on this line.
        /// </summary>
        public Color? Color
        {
            get { return _color; }
            set
            {
                _color = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        public double? Thickness
        {
            get { return _thickness; }
            set
            {
                _thickness = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        public PenStyle? PenStyle
        {
            get { return _penStyle; }
            set
            {
                _penStyle = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        public bool IsArrowed
        {
            get { return _isArrowed; }
            set
            {
                _isArrowed = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        public override BitmapSource Icon
        {
            get
            {
                if (_icon is null)
                {
                    _icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoLinea.png ", UriKind.RelativeOrAbsolute));
                }
                return _icon;
            }
        }

        #endregion Public Properties

        /// <summary>
        /// There is no parameterless constructor, so the target instance is built here with the
        /// current end points and passed to GenericClone.
        /// </summary>
        public override object Clone()
        {
            return GiocondaElement.GenericClone(this, false, new SimpleLineDraw(PointA, PointB));
        }

        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);
                if (this is T)
                {
                    elementosTExaminados.Add(this as T);
                }

                // A line attached to a main element depends on it; with none, only the line itself
                // is collected.
                if (_mainGiocondaElement != null)
                {
                    _mainGiocondaElement.GetDependants(ref elementosExaminados, ref elementosTExaminados);
                }
            }
        }
    }
}
