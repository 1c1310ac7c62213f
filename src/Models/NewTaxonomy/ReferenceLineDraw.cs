/*
 * Holds the styling of a reference line drawn over a guide line: whether it and its measure
 * reference are shown, an optional colour, thickness and pen style, and whether it has arrows.
 * Every style setter raises the change event, while the guide line also serves as the main element
 * that GetDependants follows.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

#endregion

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class ReferenceLineDraw : Draw
    {
        #region[Fields]

        /// <summary>
        /// Shared by all instances and filled on the first Icon read.
        /// </summary>
        protected static BitmapSource _icon;
        private NewGuideLine _guideLine;

        private bool _isMeasureReferenceVisible;

        private bool _isVisible;

        /// <summary>
        /// These three are null until set; nothing in this class replaces a null with a default.
        /// </summary>
        private System.Nullable<Color> _color;
        private System.Nullable<double> _thickness;
        private System.Nullable<PenStyle> _penStyle;
        private bool _isArrowed;

        #endregion

        #region[Constructors]
        /// <summary>
        /// The base arguments read guideLine.GuidProjection, so a null guide line throws before the
        /// body runs.
        /// </summary>
        public ReferenceLineDraw(NewGuideLine guideLine)
            : base(guideLine.GuidProjection, guideLine)
        {
            // A new draw starts with both the line and its measure reference shown.
            _isVisible = true;
            _isMeasureReferenceVisible = true;
            _guideLine = guideLine;
        }

        #endregion

        #region[Properties]

        public NewGuideLine GuideLine
        {
            get { return _guideLine; }
            set 
            { 
                _guideLine = value;
                // Keeps the base main element in step so GetDependants walks the new line; this
                // setter raises no change event.
                _mainGiocondaElement = value;
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                // Raised on every assignment, even when the value is unchanged.
                OnHasChangedHandlerEvent(this);
            }
        }

        public System.Nullable<Color> Color
        {
            get { return _color; }
            set
            {
                _color = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        public System.Nullable<double> Thickness
        {
            get { return _thickness; }
            set
            {
                _thickness = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        public System.Nullable<PenStyle> PenStyle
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

        public bool IsMeasureReferenceVisible
        {
            get { return _isMeasureReferenceVisible; }
            set
            {
                _isMeasureReferenceVisible = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        #region IGiocondaElement Members

        public override BitmapSource Icon
        {
            get
            {
                // Toca así para soportar el caso de creación dinámica que se realiza
                // al estar de-serializando desde XML
                if (_icon == null)
                    _icon = new BitmapImage(new Uri(
                        "pack://application:,,,/" + typeof (ReferenceLineDraw).Assembly.GetName().Name +
                        ";component/Imagenes/iconoLinea.png ",
                        UriKind.RelativeOrAbsolute));
                return _icon;
            }
        }

        #endregion

        #endregion

        #region Overrides of GiocondaElement

        /// <summary>
        /// Duplica el objeto actual.
        /// </summary>
        public override object Clone()
        {
            // GenericClone fills a fresh draw bound to the same guide line object, so the original
            // and the copy share one guide line.
            return GenericClone(this, false, new ReferenceLineDraw(_guideLine));
        }

        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);
                if (this is T)
                    elementosTExaminados.Add(this as T);
                // Continues into the guide line; the visited list stops the walk if it leads back
                // to an element already seen.
                if (this._mainGiocondaElement != null)
                    this._mainGiocondaElement.GetDependants<T>(ref elementosExaminados, ref elementosTExaminados);
            }
        }

        #endregion
        
    }
}
