/*
 * Models one printed page of a report: its header and footer images, orientation, print mode and
 * the elements laid out on it. Building a page with an orientation picks the print mode
 * (Trasparencia for horizontal, Normal otherwise) and copies in the shared base content for that
 * orientation. Header and footer images can be set as images or as byte arrays, and both routes
 * end in CabeceraChanged, while assigning the properties directly raises nothing. Orientation
 * changes notify OrientationChanged before the new value is stored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class Page : GiocondaElement
    {
        public delegate bool OrientationChangedMenuHandler(Orientation newOrientation);


        /// <summary>
        /// This is the only list that is edited per page. The static base lists are read into it
        /// through AddRange, so each page gets its own list holding the same element objects.
        /// </summary>
        private readonly List<Element> _children = new List<Element>();
        /// <summary>
        /// Built lazily and kept for the life of the process, shared by every page of the matching
        /// orientation. Each starts as a new empty list.
        /// </summary>
        private static List<Element> _horizontalBaseContent;
        private static List<Element> _verticalBaseContent;
        protected static BitmapSource _icon;
        private BitmapImage _footerImage;
        private BitmapImage _headerImage;
        private bool _isHeaderFooterDefault;
        private Orientation _orientation;
        private TypeImpresion _typeImpresion;



        /// <summary>
        /// The parameterless form keeps the default Orientation value and adds no base content.
        /// </summary>
        public Page()
            : base(null)
        {
            TypeImpresion = TypeImpresion.Normal;
            _isHeaderFooterDefault = true;
        }

        public Page(Guid ownerProjection, Orientation orientation)
            : base(ownerProjection)
        {
            Orientation = orientation;
            if (orientation == Orientation.Horizontal)
            {
                TypeImpresion = TypeImpresion.Trasparencia;
            }
            else
            {
                TypeImpresion = TypeImpresion.Normal;
            }
            _isHeaderFooterDefault = true;

            // Runs after Orientation is set, so the base content matches the chosen layout.
            Children.AddRange(GetBaseContent(Orientation));
        }

        public BitmapImage HeaderImage
        {
            get { return _headerImage; }
            set { _headerImage = value; }
        }

        public BitmapImage FooterImage
        {
            get { return _footerImage; }
            set { _footerImage = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public List<Element> Children
        {
            get { return _children; }
        }

        public Orientation Orientation
        {
            get { return _orientation; }
            // Handlers run before the field changes, so during the callback Orientation still
            // returns the old value and only the argument carries the new one. The handler's bool
            // result is not used.
            set
            {
                OnOrientationChanged(value);
                _orientation = value;
            }
        }

        public TypeImpresion TypeImpresion
        {
            get { return _typeImpresion; }
            set { _typeImpresion = value; }
        }

        public bool IsHeaderFooterDefault
        {
            get { return _isHeaderFooterDefault; }
            set { _isHeaderFooterDefault = value; }
        }

        public override BitmapSource Icon
        {
            get { return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoPage.png", UriKind.RelativeOrAbsolute))); }
        }

        /// <summary>
        /// Any orientation other than Vertical, not only Horizontal, gets the horizontal content.
        /// </summary>
        protected static List<Element> GetBaseContent(Orientation orientation)
        {
            if (orientation == Orientation.Vertical)
            {
                return GetVerticalBaseContent();
            }
            else
            {
                return GetHorizontalBaseContent();
            }
        }

        private static List<Element> GetHorizontalBaseContent()
        {
            if (_horizontalBaseContent == null)
            {
                _horizontalBaseContent = new List<Element>();
            }
            return _horizontalBaseContent;
        }

        private static List<Element> GetVerticalBaseContent()
        {
            if (_verticalBaseContent == null)
            {
                _verticalBaseContent = new List<Element>();
            }
            return _verticalBaseContent;
        }

        public BitmapImage GetHeaderImage()
        {
            return HeaderImage;
        }



        /// <summary>
        /// Unlike assigning HeaderImage, this raises CabeceraChanged. Footer updates raise the same
        /// event, so listeners cannot tell which image changed.
        /// </summary>
        public void SetHeaderImage(BitmapImage headerImage)
        {
            HeaderImage = headerImage;
            OnCabeceraChanged();
        }

        public BitmapImage GetFooterImage()
        {
            return FooterImage;
        }

        public void SetFooterImage(BitmapImage footerImage)
        {
            FooterImage = footerImage;
            OnCabeceraChanged();
        }

        /// <summary>
        /// Conversion between images and bytes is left to Constants. These internal helpers let
        /// storage code work with raw arrays, and the byte setters go through the image setters, so
        /// they also raise CabeceraChanged.
        /// </summary>
        internal byte[] GetFooterImageBytes()
        {
            BitmapImage footerImage = GetFooterImage();
            return Constants.ConvertImageToArray(footerImage);
        }

        internal byte[] GetHeaderImageBytes()
        {
            BitmapImage headerImage = GetHeaderImage();
            return Constants.ConvertImageToArray(headerImage);
        }

        internal void SetHeaderImageBytes(byte[] bitmapSerialized)
        {
            SetHeaderImage(Constants.ConvertArrayToImage(bitmapSerialized));
        }

        internal void SetFooterImageBytes(byte[] bitmapSerialized)
        {
            SetFooterImage(Constants.ConvertArrayToImage(bitmapSerialized));
        }

        public event OrientationChangedMenuHandler OrientationChanged;
        public event CabeceraChangedMenuHandler CabeceraChanged;

        public void OnOrientationChanged(Orientation newOrientation)
        {
            if (OrientationChanged != null)
            {
                OrientationChanged(newOrientation);
            }
        }

        public void OnCabeceraChanged()
        {
            if (CabeceraChanged != null)
            {
                CabeceraChanged();
            }
        }

        public delegate void CabeceraChangedMenuHandler();
    }
}
