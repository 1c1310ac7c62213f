/*
 * Serializable element that records the main X-ray image and the main photo of a projection, with
 * a browser icon that is loaded lazily.
 */
using System;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    [Serializable]
    public class Projection : GiocondaElement
    {
        #region Propiedades Iconos

        /// <summary>
        /// This static cache is separate from MeasureDraw's; it is loaded on the first read of Icon
        /// and reused by every Projection.
        /// </summary>
        protected static BitmapSource _icon = null;
        /// <summary>
        /// Icono que representa a este elemento en los browsers.
        /// </summary>
        public override BitmapSource Icon
        {
            get
            {
                if (_icon == null)
                    _icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoProyeccion.png", UriKind.RelativeOrAbsolute));

                return _icon;
            }
        }

        #endregion

        /// <summary>
        /// Passes null to the base constructor and marks the instance as not cloned; both main
        /// images start null.
        /// </summary>
        public Projection()
            : base(null)
        {
            IsCloned = false;
        }

        private NewImageType _mainRx;
        public NewImageType MainRx
        {
            get { return _mainRx; }
            set
            {
                _mainRx = value;
            }
        }

        private NewImageType _mainPhoto;
        public NewImageType MainPhoto
        {
            get { return _mainPhoto; }
            set
            {
                _mainPhoto = value;
            }
        }

    }
}
