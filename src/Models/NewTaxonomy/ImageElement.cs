/*
 * Models a report image whose picture comes from one of two sources, an associated image type or a
 * fixed bitmap. Setting either source to a non-null value clears the other. When no explicit size
 * has been set, the size is worked out in millimetres from whichever source is present. Changes to
 * the source and to the display flags raise the base element's change notification. Changes to
 * Size or LinkedSketch do not.
 */
using System;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    /// <summary>
    /// <see cref="ImageElement.AssociateImageType"/>
    /// </summary>
    public class ImageElement : Element
    {
        /// <summary>
        /// Static, so every ImageElement shares one icon, which is created on first use.
        /// </summary>
        protected static BitmapSource _icon;
        private NewImageType _associateImageType;
        private BitmapSource _fixedSource;
        /// <summary>
        /// Null means no explicit size was set, so the Size getter works one out from the current
        /// source.
        /// </summary>
        private Rect? _size;
        private bool _isGrayScale;
        private bool _isBordered;
        private bool _isFreeRatio;

        /// <summary>
        /// Gets or sets the associate image type, that means that this image will be just an instance of this image type.
        /// </summary>
        public NewImageType AssociateImageType
        {
            get { return _associateImageType; }
            set
            {
                _associateImageType = value;
                // Only a non-null value clears the fixed source, so assigning null to both
                // properties leaves the element with no picture at all.
                if (value != null)
                    _fixedSource = null;
                // The notification is raised on every assignment, even when the value does not
                // change.
                OnHasChangedHandlerEvent(this);
            }
        }

        /// <summary>
        /// Gets or sets the linked sketch. This sketch will provide with the image.
        /// </summary>
        public SketchElement LinkedSketch { get; set; }

        /// <summary>
        /// Gets or sets the fixed image source, that means that this image will be directy and does not have associate image type.
        /// </summary>
        public BitmapSource FixedSource
        {
            get { return _fixedSource; }
            set
            {
                _fixedSource = value;
                if (value != null)
                    _associateImageType = null;
                OnHasChangedHandlerEvent(this);
            }
        }

        /// <summary>
        /// Obtiene el icono del elemento.
        /// </summary>
        /// <value>
        /// El icono del elemento.
        /// </value>
        public override BitmapSource Icon
        {
            get { return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoImagenes.png", UriKind.RelativeOrAbsolute))); }
        }

        /// <summary>
        /// Gets or sets the size of the image.
        /// </summary>
        public override Rect? Size
        {
            get
            {
                Rect? result = null;
                // This is the derived-size path: use the image type's configured size, else
                // measure the bitmap.
                if (!_size.HasValue)
                {
                    if (AssociateImageType != null)
                    {
                        result = AssociateImageType.SizeIn_mm;
                        // An empty Rect (zero origin and size) means the image type has no
                        // configured size, so the pattern image is loaded and measured instead.
                        if (result.Value.Equals(new Rect()))
                        {
                            // The pattern image is loaded again on every read of Size, because the
                            // result is never cached in _size.
                            var tempSource = new BitmapImage(AssociateImageType.PatternImage);

                            // The width and height come from Width and Height, which WPF gives in
                            // 1/96-inch units, so 96 units is 25.4 mm.
                            result = new Rect(0, 0, tempSource.Width / 96d * 25.4,
                                              tempSource.Height / 96d * 25.4);
                        }
                    }
                    else
                    {
                        if (FixedSource != null)
                        {
                            // The bitmap's own DPI is used here, so 600 pixels at 300 DPI is 2
                            // inches, which is 50.8 mm.
                            result = new Rect(0, 0,
                                              FixedSource.PixelWidth/FixedSource.DpiX *
                                              25.4,
                                              FixedSource.PixelHeight/
                                              FixedSource.DpiY * 25.4);
                        }
                    }
                }
                else
                {
                    result = _size.Value;
                }
                // The result is null when there is no explicit size, no image type and no fixed
                // source.
                return result;
            }
            // Assigning null returns to the derived size, and no change notification is raised.
            set { _size = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ImageElement"/> is shown in gray scale.
        /// </summary>
        /// <value>
        /// <c>true</c> if is shown in gray scale; otherwise, <c>false</c>.
        /// </value>
        public bool IsGrayScale
        {
            get { return _isGrayScale; }
            set
            {
                _isGrayScale = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ImageElement"/> is bordered.
        /// </summary>
        /// <value>
        /// <c>true</c> if is bordered; otherwise, <c>false</c>.
        /// </value>
        public bool IsBordered
        {
            get { return _isBordered; }
            set
            {
                _isBordered = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ImageElement"/> is free ratio.
        /// </summary>
        /// <value>
        /// <c>true</c> if is free ratio; otherwise, <c>false</c>.
        /// </value>
        public bool IsFreeRatio
        {
            get { return _isFreeRatio; }
            set
            {
                _isFreeRatio = value;
                OnHasChangedHandlerEvent(this);
            }
        }
    }
}
