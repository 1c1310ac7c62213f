/*
 * Holds the drawing options of one measure: whether the measure, its marks and its reference are
 * shown, its colour, decimal places, mark size, anchor point, shift and selection. Each setter
 * raises a change notice so views can redraw. While IsOnlyIluminate is true, most setters still
 * store their value but skip the notice; the colour-mode, anchor-point and shift setters always
 * notify. Near-point name changes go out through the separate HasChangedNearPoint event. One
 * anchor-point assignment drives other properties and can raise several notices, and GetDependants
 * walks from this drawing to its anchor point and measure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    // La diferencia con Measure es que dibujar es para Gioconda_Models_Abstract_NewTaxonomy y Measure se usa en el resto


    public class MeasureDraw : Draw
    {
        /// <summary>
        /// Defaults to false; every change in either direction runs the callback below, which
        /// raises a change notice without checking IsOnlyIluminate.
        /// </summary>
        public static readonly DependencyProperty IsRepositioningMeasureProperty = DependencyProperty.Register("IsRepositioningMeasure", typeof(bool), typeof(MeasureDraw),
            new PropertyMetadata(false, new PropertyChangedCallback(onChanged_IsRepositioningMeasureProperty)));

        public bool IsRepositioningMeasure
        {
            get { return (bool)GetValue(IsRepositioningMeasureProperty); }
            set { SetValue(IsRepositioningMeasureProperty, value); }
        }

        static void onChanged_IsRepositioningMeasureProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

            MeasureDraw l = (MeasureDraw)sender;

            // Llamamos a OnHasChangedHandlerEvent para que el iluminador tome nota
            l.OnHasChangedHandlerEvent(sender);

            return;
        }

        public event HasChangedNearPointHandler HasChangedNearPoint;
        /// <summary>
        /// Copying the delegate to a local first means a handler removed between the null check and
        /// the call cannot make the call throw on null.
        /// </summary>
        protected void OnHasChangedNearPoint()
        {
            HasChangedNearPointHandler handler = HasChangedNearPoint;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// The base call reads measure.GuidProjection, so a null measure throws before the body
        /// runs. The defaults show everything, fix the anchor, use two decimals, a fixed black
        /// colour and mark size 1, and leave the drawing unselected; anchor point, shift and
        /// near-point name stay null. Fields are written directly, so no notices fire here.
        /// </summary>
        public MeasureDraw(Measure measure) : base(measure.GuidProjection, measure)
        {
            _measure = measure;
            _isVisible = true;
            _isMarkVisible = true;
            _isMeasureVisible = true;
            _isMeasureReferenceVisible = true;
            _isFixAnchorPoint = true;
            _measureDecimalPositions = 2;
            _isColorFijo = true;
            _measureColor = Colors.Black;
            _markSize = 1;
            _isSelected = false;
        }


        private Measure _measure;
        public Measure Measure
        {
            get { return _measure; }
            // Keeps _mainGiocondaElement on the same measure as _measure; no change notice is
            // raised.
            set
            {
                _measure = value;
                _mainGiocondaElement = value;
            }
        }

        private bool _isVisible;
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                // Like most setters here, this stores the value even when IsOnlyIluminate is true
                // and only skips the notice.
                if (!IsOnlyIluminate) OnHasChangedHandlerEvent(this);
            }
        }
		
		private string _nameNearPointDisplay;
        public string NameNearPointDysplay
        {
            get { return _nameNearPointDisplay; }
            set
            {
                // A null is ignored, so once set the name cannot be cleared back to null; a
                // non-null value raises HasChangedNearPoint, not the general change notice.
                if (value != null)
                {
                    _nameNearPointDisplay = value;
                    if (!IsOnlyIluminate) OnHasChangedNearPoint();
                }
            }
        }

        private bool _isMarkVisible;
        public bool IsMarkVisible
        {
            get { return _isMarkVisible; }
            set
            {
                _isMarkVisible = value;
                if (!IsOnlyIluminate) OnHasChangedHandlerEvent(this);
            }
        }

        private bool _isMeasureVisible;
        public bool IsMeasureVisible
        {
            get { return _isMeasureVisible; }
            set
            {
                _isMeasureVisible = value;
                if (!IsOnlyIluminate) OnHasChangedHandlerEvent(this);
            }
        }

        private bool _isColorFijo;
        public bool IsColorFijo
        {
            get { return _isColorFijo; }
            set
            {
                _isColorFijo = value;
                // Unlike its neighbours, this notice ignores IsOnlyIluminate.
                OnHasChangedHandlerEvent(this);
            }
        }

        private bool _isMeasureReferenceVisible;
        public bool IsMeasureReferenceVisible
        {
            get { return _isMeasureReferenceVisible; }
            set
            {
                _isMeasureReferenceVisible = value;
                if (!IsOnlyIluminate) OnHasChangedHandlerEvent(this);
            }
        }

        #region Propiedades iconos

        protected static BitmapSource _icon = null;
        /// <summary>
        /// Icono que representa a este elemento en los browsers.
        /// </summary>
        public override BitmapSource Icon
        {
            get
            {
                // Loaded once on first read and kept in a static field shared by every
                // MeasureDraw.
                if (_icon == null)
                    _icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoMedidas.png", UriKind.RelativeOrAbsolute));

                return _icon;
            }
        }

        #endregion

        // Aqui es donde se va a guardar toda propiedad modificable por el usuario que solo afecte al dibujo y no a la medida

        #region Propiedades fijas (solo de este dibujo)

        private BasePoint _measureAnchorPoint;
        public BasePoint MeasureAnchorPoint
        {
            get { return _measureAnchorPoint; }
            set
            {
                _measureAnchorPoint = value;
                // Setting null turns IsFixAnchorPoint off, with its own notice unless
                // IsOnlyIluminate, and then the notice below fires, so two notices result. Setting
                // a point copies its Name into NameNearPointDysplay, which raises
                // HasChangedNearPoint when that name is non-null and IsOnlyIluminate is false.
                // IsFixAnchorPoint is not switched back on here.
                if (_measureAnchorPoint == null)
                {
                    IsFixAnchorPoint = false;
                }
                else
                {
                    NameNearPointDysplay= value.Name;
                }
                OnHasChangedHandlerEvent(this);
            }
        }

        private Vector? _measureShiftPosition;
        public Vector? MeasureShiftPosition
        {
            get { return _measureShiftPosition; }
            set
            {
                _measureShiftPosition = value;
                // Always notifies, whatever IsOnlyIluminate says.
                OnHasChangedHandlerEvent(this);
            }
        }

        private Color? _measureColor;	//Ponemos esto para hacer "override" al color del ScatterBubble.
        public Color? MeasureColor
        {
            get { return _measureColor; }
            set
            {
                _measureColor = value;
                if (!IsOnlyIluminate) OnHasChangedHandlerEvent(this);
            }
        }

        /// <summary>
        /// Starts false, so notices flow by default; when true, most setters store their value
        /// silently.
        /// </summary>
        public bool IsOnlyIluminate { get; set; }

        private int _markSize;
        public int MarkSize
        {
            get { return _markSize; }
            set
            {
                _markSize = value;
                if (!IsOnlyIluminate) OnHasChangedHandlerEvent(this);
            }
        }

        private int _measureDecimalPositions;
        public int MeasureDecimalPositions
        {
            get { return _measureDecimalPositions; }
            set
            {
                _measureDecimalPositions = value;
                if (!IsOnlyIluminate) OnHasChangedHandlerEvent(this);
            }
        }

        private bool _isFixAnchorPoint;
        public bool IsFixAnchorPoint
        {
            get { return _isFixAnchorPoint; }
            set
            {
                _isFixAnchorPoint = value;
                if (!IsOnlyIluminate) OnHasChangedHandlerEvent(this);
            }
        }

        public bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // This is the only setter that compares first, so assigning the current value
                // raises nothing.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    if (!IsOnlyIluminate) OnHasChangedHandlerEvent(this);
                }
            }
        }

        #endregion

        public override object Clone()
        {
            // The copy shares the same Measure instance and starts from constructor defaults
            // before it is passed with this instance to GenericClone.
            object objClonado = new MeasureDraw(_measure);
            return GenericClone(this, false, objClonado);
        }

        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            // The visited list stops the walk on cycles and keeps each element from being added
            // twice.
            if (elementosExaminados.Contains(this)) return;

            elementosExaminados.Add(this);

            if (this is T) elementosTExaminados.Add(this as T);

            // The anchor point is followed only while the measure is visible, so hiding the
            // measure drops the point and its dependants from the result.
            if (MeasureAnchorPoint != null && IsMeasureVisible) MeasureAnchorPoint.GetDependants(ref elementosExaminados, ref elementosTExaminados);

            if (Measure != null) Measure.GetDependants(ref elementosExaminados, ref elementosTExaminados);

            return;
        }

    }
}
