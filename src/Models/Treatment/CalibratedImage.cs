/*
 * Image model that keeps its resolution, date, offset, size and transform values as named doubles
 * in ImageSettings and renders a corrected bitmap from them. Callers supply the loaded image
 * through UpdateImage. GetUpdateCalibratedImage then builds and caches the transformed bitmap on
 * first use, and GenerateCalibratedBitmap rebuilds it on demand. The cache is not cleared when the
 * image changes, so GenerateCalibratedBitmap must be called after UpdateImage for the new pixels
 * to be used. Proporcion and LongSideinches derive the shape and physical size from the stored
 * pixel size and Dpi.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Imaging;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.Linq;
using Point=System.Drawing.Point;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    [Serializable]
    public class CalibratedImage : TreatmentModelElement
    {
        /// <summary>
        /// These keys are shared by the Offset property and by the transform matrix read in
        /// _CalibratedBitmap.
        /// </summary>
        private const string OffsetXKey = "OffsetX";
        private const string OffsetYKey = "OffsetY";

        /// <summary>
        /// The date is kept in ImageSettings under this key as a tick count stored as a double.
        /// </summary>
        public const string Fecha = "Fecha";


        /// <summary>
        /// Both defaults are read from preferences when the type is first used and parsed with the
        /// invariant culture, a comma taken as the decimal point, since SetDefaults writes them in
        /// the current culture. A missing node or a malformed value surfaces as a type
        /// initialization exception.
        /// </summary>
        public static readonly double DefaultCalibrationDpi =
            Convert.ToDouble(EasyPreferences.Settings.GetNode("DefaultResolution").GetAttribute("Lateral").Replace(',', '.'), CultureInfo.InvariantCulture);

        public static readonly double DefaultCalibrationDpiForntal =
            Convert.ToDouble(EasyPreferences.Settings.GetNode("DefaultResolution").GetAttribute("Frontal").Replace(',', '.'), CultureInfo.InvariantCulture);
        #region Protected - Private properties

        /// <summary>
        /// Cached result of _CalibratedBitmap; null until GetUpdateCalibratedImage or
        /// GenerateCalibratedBitmap fills it.
        /// </summary>
        protected BitmapSource _calibratedImage;
        private double _dpi;
        protected BitmapImage _image;
        /// <summary>
        /// Set to true by the Uri setter and cleared by UpdateImage, so it marks a Uri that has no
        /// loaded image yet.
        /// </summary>
        protected bool _isChangedUri;

        ///<summary>
        ///temple un string con la ruta donde está almacenada la imagen que se carga 
        ///</summary>
        protected Uri _uri;

        /// <summary>
        /// Readonly so that every accessor and the copies made by CopyTo and Clone always work on
        /// one dictionary instance per image.
        /// </summary>
        private readonly ImageSettingsDictionary _imageSettings = new ImageSettingsDictionary();

        private double _correctionX = 1;
        private double _correctionY = 1;

        #endregion

        #region Constructors

        public CalibratedImage(ImageType imageType)
        {
            ImageType = imageType;
        }

        #endregion

        #region Public properties

        public bool IsRecentlyChangedUri
        {
            get { return _isChangedUri; }
        }

        ///<summary> 
        ///temple un string con la ruta donde está almacenada la imagen que se carga 
        ///</summary>
        public Uri Uri
        {
            get { return _uri; }
            set
            {
                _isChangedUri = true;
                _uri = value;
            }
        }

        ///<summary>
        ///magnitud de la proyección (número de puntos por pulgada)
        ///</summary>
        public double Dpi
        {
            // A nonzero "DPI" setting takes priority over the backing field. The setter writes
            // only the field, so while that setting exists, assigning Dpi has no visible effect.
            // Example: with DPI=150 in the settings, setting Dpi to 96 still reads 150.
            get
            {
                double resultado = 0;

                if (ImageSettings.ContainsKey("DPI") && (ImageSettings["DPI"] != 0.0))
                    resultado = ImageSettings["DPI"];
                else
                    resultado = _dpi;

                return (resultado);
            }

            set { _dpi = value; }
        }

        /// <summary>
        /// Write-only. It replaces the "DPI" setting, which then overrides Dpi. Removing the key
        /// first keeps Add from throwing on a duplicate.
        /// </summary>
        public double RightDpi
        {
            set
            {
                if (ImageSettings.ContainsKey("DPI"))
                    ImageSettings.Remove("DPI");

                ImageSettings.Add("DPI", value);
            }
        }

        public double CorrectionX
        {
            get { return _correctionX; }
            set { _correctionX = value; }
        }

        public double CorrectionY
        {
            get { return _correctionY; }
            set { _correctionY = value; }
        }

        /// <summary>
        /// Returns the backing field even when a "DPI" setting overrides Dpi.
        /// </summary>
        public double OldDpi
        {
            get { return _dpi; }
        }

        
        public ImageType ImageType{ get; set; }

        private string _notes = "";
        /// <summary>
        /// A null assignment is stored as an empty string, so Notes is never null; Clone and Equals
        /// depend on that.
        /// </summary>
        public string Notes
        {
            get { return _notes; }
            set
            {
                if (value == null)
                {
                    _notes = "";
                }
                else
                {
                    _notes = value;
                }
            }
        }

        public ImageSettingsDictionary ImageSettings
        {
            get { return _imageSettings; }
        }

        public DateTime? Date
        {
            // The stored double is converted back to ticks with Convert.ToInt64, which rounds to
            // the nearest whole value.
            get
            {
                if (ImageSettings.ContainsKey(Fecha))
                    return new DateTime(Convert.ToInt64(ImageSettings[Fecha]));

                return null;
            }

            set
            {
                // A null date removes the key, so the getter returns null again.
                if (!value.HasValue)
                {
                    ImageSettings.Remove(Fecha);
                    return;
                }

                if(!ImageSettings.ContainsKey(Fecha))
                    ImageSettings.Add ( Fecha, value.Value.Ticks);
                else
                    ImageSettings[Fecha] = value.Value.Ticks;
            }
        }

        /// <summary>
        /// Only VV1X is checked, so VV1X and VV1Y must always be written together or the indexer
        /// throws on the missing Y. VV2 follows the same rule.
        /// </summary>
        public System.Windows.Point? VV1
        {
            get
            {
                System.Windows.Point? point = null;

                if (ImageSettings.ContainsKey("VV1X"))
                    point = new System.Windows.Point(ImageSettings["VV1X"], ImageSettings["VV1Y"]);

                return point;
            }
        }

        public System.Windows.Point? VV2
        {
            get
            {
                System.Windows.Point? point = null;
                if (ImageSettings.ContainsKey("VV2X"))
                    point = new System.Windows.Point(ImageSettings["VV2X"], ImageSettings["VV2Y"]);

                return point;
            }
        }

    
        /// <summary>
        /// A missing PixelHeight falls back to the width, giving a square size. Without PixelWidth
        /// the result is null, and Proporcion and LongSideinches then render the bitmap instead.
        /// </summary>
        public Rect? ImageSize
        {
            get
            {
                Rect? imageSize = null;

                if (ImageSettings.ContainsKey("PixelWidth"))
                {
                    double height = ImageSettings.ContainsKey("PixelHeight") ? ImageSettings["PixelHeight"] : ImageSettings["PixelWidth"];
                    imageSize = new Rect(0,0,
                                         ImageSettings["PixelWidth"],height);
                }

                return imageSize;
            }
        }


        public bool Changed { get; set; }

        /// <summary>
        /// Uses System.Drawing.Point, so the getter truncates the stored doubles to int (12.7
        /// becomes 12). It expects OffsetY to be present whenever OffsetX is.
        /// </summary>
        public Point? Offset
        {
            get
            {
                Point? point = null;

                if (ImageSettings.ContainsKey(OffsetXKey))
                    point = new Point((int) ImageSettings[OffsetXKey], (int) ImageSettings[OffsetYKey]);

                return point;
            }
            // Both keys are removed before anything is added, so assigning null clears the offset
            // and assigning a value never hits a duplicate-key Add.
            set
            {
                if (ImageSettings.ContainsKey(OffsetXKey))
                {
                    ImageSettings.Remove(OffsetXKey);
                    ImageSettings.Remove(OffsetYKey);
                }

                if (value.HasValue)
                {
                    ImageSettings.Add(OffsetXKey, value.Value.X);
                    ImageSettings.Add(OffsetYKey, value.Value.Y);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Fuerza la generación del bitmap calibrado. Esta acción se realiza remarcadamente tras la carga de la imagen
        /// </summary>
        public void GenerateCalibratedBitmap()
        {
            _calibratedImage = _CalibratedBitmap();
        }

        /// <summary>
        /// Does not reset _calibratedImage; a cached calibrated bitmap remains until
        /// GenerateCalibratedBitmap runs.
        /// </summary>
        public void UpdateImage(BitmapImage image)
        {
            _isChangedUri = false;
            _image = image;
        }

        public BitmapImage GetUpdateImage()
        {
            return _image;
        }

        ///<summary> Función que devuelve una imagen cargada y calibrada </summary>
        public BitmapSource GetUpdateCalibratedImage()
        {
            if(_calibratedImage == null)
                GenerateCalibratedBitmap();

            return _calibratedImage;
        }

        /// <summary>
        /// Funcion que copia en newCalibratedImage esta instancia
        /// </summary>
        /// <param name="newCalibratedImage"></param>
        /// <returns></returns>
        public bool CopyTo(CalibratedImage newCalibratedImage)
        {
            if (newCalibratedImage == null)
                return false;

            newCalibratedImage.Id = Id;
            newCalibratedImage.Date = Date;
            newCalibratedImage.Dpi = Dpi;
            newCalibratedImage.ImageType = ImageType;
            newCalibratedImage.Notes = Notes;
            newCalibratedImage._uri = _uri;
            newCalibratedImage._image = _image;
            newCalibratedImage._isChangedUri = _isChangedUri;
            newCalibratedImage.ImageSettings.Clear();

            foreach (var simpleImageSetting in ImageSettings)
                newCalibratedImage.ImageSettings.Add(simpleImageSetting.Key, simpleImageSetting.Value);

            return true;
        }

        /// <summary>
        /// Requires Uri to be set, because the Uri is rebuilt from its OriginalString. The
        /// BitmapImage is shared rather than copied, and the calibrated cache starts empty in the
        /// clone.
        /// </summary>
        public CalibratedImage Clone()
        {
            var cal = new CalibratedImage(ImageType)
                              {
                                  Dpi = Dpi,
                                  Id = Id
                              };

            foreach (var kvp in ImageSettings)
                cal.ImageSettings.Add(kvp.Key, kvp.Value);

            cal.Notes = (string) Notes.Clone();
            cal._uri = new Uri(_uri.OriginalString, UriKind.RelativeOrAbsolute);
            cal._image = _image;
            cal._isChangedUri = _isChangedUri;

            return cal;
        }

        /// <summary>
        /// Función que compara this con compareCalibratedSource y devuelve true solo si son iguales
        /// </summary>
        /// <param name="compareCalibratedImage"></param>
        /// <returns></returns>
        public bool Equals(CalibratedImage compareCalibratedImage)
        {
            if (compareCalibratedImage.Dpi != Dpi) return false;

            if (!compareCalibratedImage.Id.Equals(Id)) return false;


            foreach (var kvp in ImageSettings)
            {
                if (!compareCalibratedImage.ImageSettings.Contains(kvp)) return false;
            }

            foreach (var kvp in compareCalibratedImage.ImageSettings)
            {
                if (!ImageSettings.Contains(kvp)) return false;
            }

            if (!compareCalibratedImage.Notes.Equals(Notes)) return false;

            if (!string.Equals(compareCalibratedImage.Uri == null ? null : compareCalibratedImage.Uri.OriginalString,
                               Uri == null ? null : Uri.OriginalString)) return false;

            return true;
        }

        /// <summary>
        /// Always at least 1: long side divided by short side. Example: 800x600 gives 0.75,
        /// inverted to 1.333. Without ImageSize, every call renders a new calibrated bitmap and
        /// uses its device-independent Width and Height.
        /// </summary>
        public double Proporcion
        {
            get
            {
                double proporcion = 1;

                if (ImageSize.HasValue)
                {
                    proporcion = ImageSize.Value.Height/ImageSize.Value.Width;
                }
                else
                {
                    var calibratedBitmap = _CalibratedBitmap();
                    if (calibratedBitmap != null)
                        proporcion = calibratedBitmap.Height/calibratedBitmap.Width;
                }
                return proporcion > 1 ? proporcion : 1/proporcion;
            }
        }

        /// <summary>
        /// Long side in pixels divided by Dpi. Example: 3000x2000 pixels at 150 dpi gives 20
        /// inches. Without ImageSize, it falls back to the rendered bitmap's pixel size, which is
        /// also divided by Dpi.
        /// </summary>
        public double LongSideinches
        {
            get
            {
                double longSideinches = 0.0;

                if (ImageSize.HasValue)
                {
                    longSideinches = ImageSize.Value.Height > ImageSize.Value.Width ? ImageSize.Value.Height/Dpi : ImageSize.Value.Width/Dpi;
                }
                else
                {
                    var calibratedBitmap = _CalibratedBitmap();
                    if (calibratedBitmap != null)
                        longSideinches = calibratedBitmap.PixelHeight > calibratedBitmap.PixelWidth ? calibratedBitmap.PixelHeight/Dpi : calibratedBitmap.PixelWidth/Dpi;
                }

                return longSideinches;
            }
        }

        /// <summary>
        /// Reads from the BitmapImage's StreamSource, so it works only for an image that was loaded
        /// from a stream.
        /// </summary>
        public System.Drawing.Bitmap DrawingBitmap()
        {
            return new System.Drawing.Bitmap(_image.StreamSource);
        }

        #endregion

        #region Private methods

        private BitmapImage _OriginalBitmap()
        {
            return _image;
        }

        /// <summary>
        /// Función que aplica a la imagen la transformación guardada en sus ajustes
        /// </summary>
        /// <returns></returns>
        private BitmapSource _CalibratedBitmap()
        {
            BitmapSource bitmapSource = _image;


            if (bitmapSource != null && (ImageSettings.ContainsKey("M11") || ImageSettings.ContainsKey("Rotation")))
            {
                System.Windows.Media.Matrix newMatrix = System.Windows.Media.Matrix.Identity;
                System.Windows.Media.Matrix rotMatrix = System.Windows.Media.Matrix.Identity;
                System.Windows.Media.Matrix corMatrix = System.Windows.Media.Matrix.Identity;

                int pw = Convert.ToInt32(bitmapSource.PixelWidth);
                int ph = Convert.ToInt32(bitmapSource.PixelHeight);
                int dpx = Convert.ToInt32(bitmapSource.DpiX);
                int dpy = Convert.ToInt32(bitmapSource.DpiY);

                if (ImageSettings.ContainsKey("M11"))
                {
                    rotMatrix.M11 = ImageSettings["M11"];
                    rotMatrix.M12 = ImageSettings["M12"];
                    rotMatrix.M21 = ImageSettings["M21"];
                    rotMatrix.M22 = ImageSettings["M22"];
                    rotMatrix.OffsetX = ImageSettings[OffsetXKey];
                    rotMatrix.OffsetY = ImageSettings[OffsetYKey];

                    pw = (int) ImageSettings["Widht"];
                    ph = (int) ImageSettings["Height"];
                    dpx = (int) ImageSettings["DpiX"];
                    dpy = (int) ImageSettings["DpiY"];
                }

                newMatrix = System.Windows.Media.Matrix.Multiply(corMatrix, rotMatrix);

                var renderTarget = new RenderTargetBitmap(pw, ph, dpx, dpy, System.Windows.Media.PixelFormats.Pbgra32);

                var drawingVisual = new System.Windows.Media.DrawingVisual();
                System.Windows.Media.DrawingContext dc = drawingVisual.RenderOpen();

                dc.PushTransform(new System.Windows.Media.MatrixTransform
                                     {
                                         Matrix = newMatrix
                                     });
                // The destination rectangle is in the source's device-independent units; the
                // pushed matrix then moves, rotates and scales it inside the target.
                dc.DrawImage(_image, new Rect(0, 0, bitmapSource.Width, bitmapSource.Height));
                dc.Close();

                renderTarget.Render(drawingVisual);
                // Freezing makes the rendered bitmap read-only, so it can be cached and shared
                // across threads.
                renderTarget.Freeze();

                bitmapSource = renderTarget;
            }

            return bitmapSource;
        }

        #endregion
    }
}
