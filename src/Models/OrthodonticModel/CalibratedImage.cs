/*
 * Holds one patient picture together with its calibration. Resolution, date, notes, reference
 * points and two affine matrices are kept as numeric entries in a settings dictionary. Encoded
 * bytes arrive through static callbacks or SetOriginalBytesIntoStream and are turned upright from
 * their EXIF orientation. On first use InitImage decodes them, records the pixel sizes and
 * re-encodes pictures that are not 96 dpi or exceed 2300 pixels. GetCalibrateBitmap draws that
 * working image through the adjustment matrix and then the rotation matrix, caching the render
 * until the matrix changes, while thumbnails are cached per requested size and ClearInstance drops
 * stream, render and caches whenever the id or bytes change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Point = System.Windows.Point;


namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// Persistent state lives in ImageSettings, which CopyTo, Clone and Equals copy or compare
    /// entry by entry; the decoded image, the render and the thumbnails are caches rebuilt from the
    /// kept stream.
    /// </summary>
    [Serializable]
    public class CalibratedImage : OrthodonticElement
    {
        #region Propiedades
        /// <summary>
        /// Upper bound, in pixels, for the longer side of the working image; InitImage scales
        /// larger pictures down to it.
        /// </summary>
        public const float MaxLengthImage=2300;

        /// <summary>
        /// The "DPI" setting wins over OldDpi, so assigning Dpi has no visible effect once that
        /// setting exists; RightDpi is the way to change it then.
        /// </summary>
        public double Dpi
        {
            get
            {
                return ImageSettings.ContainsKey("DPI")
                           ? ImageSettings["DPI"]
                           : OldDpi;
            }
            set
            {
                OldDpi = value;
            }
        }
        /// <summary>
        /// Write-only; replaces the "DPI" setting, which the Dpi getter reads before OldDpi.
        /// </summary>
        public double RightDpi
        {
            set
            {
                if (ImageSettings.ContainsKey("DPI"))
                    ImageSettings.Remove("DPI");
                ImageSettings.Add("DPI",value);

            }
        }
        /// <summary>
        /// Read from preferences when the type is first initialised, so the DefaultResolution node
        /// must be available by then or type initialisation fails. A comma or a point is read as
        /// the decimal point, whatever the culture that wrote the value.
        /// </summary>
        public static readonly double DefaultCalibrationDpi = Convert.ToDouble(Preferences.EasyPreferences.Settings.GetNode("DefaultResolution").GetAttribute("Lateral").Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
        public static readonly double DefaultCalibrationDpiForntal = Convert.ToDouble(Preferences.EasyPreferences.Settings.GetNode("DefaultResolution").GetAttribute("Frontal").Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

        public double OldDpi { get; private set; }
        public double CorrectionX { get; set; }
        public double CorrectionY { get; set; }
        public NewImageType ImageType { get; private set; }
        /// <summary>
        /// Never null: a null assignment is stored as an empty string, which Equals and Clone rely
        /// on when they call methods on Notes.
        /// </summary>
        public string Notes
        {
            get { return _notes; }
            set { _notes = value ?? ""; }
        }

        public ImageSettingsDictionary ImageSettings { get { return _imageSettings; } }

        /// <summary>
        /// Changing the id to a different value drops the loaded stream, render and thumbnails so
        /// the next access fetches bytes for the new id; assigning the same value keeps them.
        /// SetAssociatedIdRespectImages changes it without clearing.
        /// </summary>
        public string AssociatedId
        {
            get { return _associatedId; }
            set
            {
                if (_associatedId != value)
                {
                    ClearInstance();
                    _associatedId = value;
                }
            }
        }
        /// <summary>
        /// Stored as ticks under the Fecha key. The setter reads value.Value, so assigning null
        /// throws instead of removing the date.
        /// </summary>
        public DateTime? Date
        {
            get
            {
                if (ImageSettings.ContainsKey(Fecha))
                    return new DateTime(Convert.ToInt64(ImageSettings[Fecha]));
                else
                    return null;
            }
            set
            {
                if (!ImageSettings.ContainsKey(Fecha))
                    ImageSettings.Add(Fecha, value.Value.Ticks);
                else
                    ImageSettings[Fecha] = value.Value.Ticks;
            }
        }

        public const string Fecha = "Fecha";

        /// <summary>
        /// Original pixel size as recorded by InitImage before any downscaling; reading it loads
        /// the picture when the sizes were never recorded. For a 4600 by 3000 source this stays
        /// 4600 by 3000 even though the working image is 2300 by 1500.
        /// </summary>
        public Rect ImageSize
        {
            get
            {
                if (!ImageSettings.ContainsKey("PixelWidth"))
                {
                    GetOriginalBitmap();
                }

                return new Rect(0, 0, ImageSettings["PixelWidth"], ImageSettings["PixelHeight"]);
            }
        }

        public bool Changed { get; set; }

        public Guid Id { get; set; }


        public const string InkCanvasX = "InkCanvasX";
        public const string InkCanvasY = "InkCanvasY";

        /// <summary>
        /// Size of the drawing canvas used by PushRotation to map canvas coordinates to image
        /// pixels; 170 by 170 when never set. The getter assumes InkCanvasY exists whenever
        /// InkCanvasX does.
        /// </summary>
        public Point InkCanvasSize
        {
            get
            {
                var size = new Point(170, 170);
                if (ImageSettings.ContainsKey(InkCanvasX))
                {
                    size = new Point(ImageSettings[InkCanvasX],
                                     ImageSettings[InkCanvasY]);
                }
                return size;
            }
            set
            {
                if (ImageSettings.ContainsKey(InkCanvasX))
                {
                    ImageSettings.Remove(InkCanvasX);
                    ImageSettings.Remove(InkCanvasY);
                }
                ImageSettings.Add(InkCanvasX, value.X);
                ImageSettings.Add(InkCanvasY, value.Y);
            }
        }

        /// <summary>
        /// Ratio of long side to short side, always at least 1: a 2300 by 1500 size gives 1500/2300
        /// = 0.652, which is inverted to 1.533.
        /// </summary>
        public double Proporcion
        {
            get
            {
                double p = ImageSize.Height / ImageSize.Width;
                return p > 1 ? p : 1 / p;
            }
        }

        /// <summary>
        /// Physical length of the longer side in inches, from the original pixel size: 2300 pixels
        /// at 300 dpi gives about 7.67. With Dpi 0 the double division yields infinity.
        /// </summary>
        public double LongSideinches
        {
            get
            {
                return ImageSize.Height > ImageSize.Width
                           ? ImageSize.Height / Dpi
                           : ImageSize.Width / Dpi;
            }
        }

        /// <summary>
        /// Returns the working image drawn through the adjustment and rotation matrices, or the
        /// working image itself when neither is set.
        /// </summary>
        public BitmapSource GetCalibrateBitmap()
        {
            InitImage();
            BitmapSource imageBits = _image;

            // An adjustment is present when M11 exists; without one, only a non-identity rotation
            // leads to a render.
            if (ImageSettings.ContainsKey("M11") || RotationMatrix != Matrix.Identity)
            {
                var adjustMatrix = Matrix.Identity;
                var rotationMatrix = RotationMatrix;
                // Without an adjustment the render keeps the working image's pixel size; with one,
                // the stored Widht and Height entries define the output canvas, which can differ
                // from the source size.
                int completedWidth = Convert.ToInt32(_image.PixelWidth);
                int completedHeight = Convert.ToInt32(_image.PixelHeight);
                if (ImageSettings.ContainsKey("M11"))
                {
                    adjustMatrix.M11 = ImageSettings["M11"];
                    adjustMatrix.M12 = ImageSettings["M12"];
                    adjustMatrix.M21 = ImageSettings["M21"];
                    adjustMatrix.M22 = ImageSettings["M22"];
                    adjustMatrix.OffsetX = ImageSettings["OffsetX"];
                    adjustMatrix.OffsetY = ImageSettings["OffsetY"];
                    completedWidth = (int) ImageSettings["Widht"];
                    completedHeight = (int) ImageSettings["Height"];
                }

                // WPF matrices act on row vectors, so this product applies the adjustment first
                // and the rotation second.
                var mergedMatrix = adjustMatrix * rotationMatrix;
                // The render is cached in _oldRenderBitamp and redone when the merged matrix
                // differs from the one used for the last render or no render is held.
                if (mergedMatrix != _complexMatrix || _oldRenderBitamp == null)
                {
                    _complexMatrix = mergedMatrix;
                    if (_oldRenderBitamp != null)
                    {
                        _oldRenderBitamp.Clear();
                        _oldRenderBitamp = null;
                        GC.WaitForFullGCComplete();
                    }
                    // Rendered at 96 dpi so one device-independent unit equals one pixel, matching
                    // the pixel-sized rectangle drawn below.
                    _oldRenderBitamp = new RenderTargetBitmap(completedWidth, completedHeight, 96, 96, PixelFormats.Pbgra32);
                    var drawingVisual = new DrawingVisual();

                    using (var drawingContext = drawingVisual.RenderOpen())
                    {
                        drawingContext.PushTransform(new MatrixTransform
                                                     {
                                                         Matrix = _complexMatrix
                                                     });
                        // The image is drawn at its pixel size rather than its DIP size, so both
                        // matrices work in pixel coordinates of the working image.
                        drawingContext.DrawImage(_image,
                                                 new Rect(0, 0, _image.PixelWidth,
                                                          _image.PixelHeight));
                    }
                    _oldRenderBitamp.Render(drawingVisual);
                }

                BitmapSource renderedBitmap = _oldRenderBitamp;
                // Falls back to the untransformed image when no render exists.
                imageBits = renderedBitmap ?? _image;
            }
            return imageBits;
        }


        /// <summary>
        /// Obtener una imagen pequeña de la imagen, pero con rotacion y ajusto
        /// </summary>
        /// <param name="maxSizeBytes"> el limite inferior de la resolucion de la imagen en bytes</param>
        /// <param name="maxSizePixel"> el limite inferior de cada lado de la imagen en pixeles</param>
        /// <returns></returns>
        public BitmapSource GetThumbnail(long maxSizeBytes = 2048, int maxSizePixel = 100)
        {
            // Uses the same cache as the overload below, always fetching through GetBytesEvent
            // when bytes are needed.
            return GetThumbnail(null, maxSizeBytes, maxSizePixel);
        }

        /// <summary>
        /// Obtener una imagen pequeña de la imagen, pero con rotacion y ajusto
        /// </summary>
        /// <param name="maxSizeBytes"> el limite inferior de la resolucion de la imagen en bytes</param>
        /// <param name="maxSizePixel"> el limite inferior de cada lado de la imagen en pixeles</param>
        /// <returns></returns>
        public BitmapSource GetThumbnail(int? idClinica, long maxSizeBytes = 2048, int maxSizePixel = 100)
        {
            // Thumbnails are cached per (maxSizeBytes, maxSizePixel) pair, and a repeated request
            // returns the same frozen bitmap. Scaling is the only transform applied here.
            TransformedBitmap result;


            KeyValuePair<long, int> resolution = new KeyValuePair<long, int>(maxSizeBytes, maxSizePixel);
            if (!_thumbnailSizeBitmapImage.ContainsKey(resolution))
            {
                // When the full picture is already held, the thumbnail is cut from the working
                // image and no stream needs keeping, hence the null second value.
                if (_keptOriginalStream != null)
                {
                    InitImage();
                    result = GetResizedFrameFromBitmapSource(_image, resolution);
                    _thumbnailSizeBitmapImage.Add(resolution, new KeyValuePair<TransformedBitmap, MemoryStream>(result, null));
                }
                else
                {
                    byte[] bytes;
                    if (idClinica.HasValue)
                    {
                        // Otherwise a callback fetches bytes for the associated id, receiving
                        // maxSizeBytes as its size argument.
                        bytes = GetClinicBytesEvent(idClinica.Value, _associatedId, maxSizeBytes);
                    }
                    else
                    {
                        bytes = GetBytesEvent(_associatedId, maxSizeBytes);
                    }
                    // When the callback returns null, an empty TransformedBitmap is returned and
                    // nothing is cached, so the next call asks the callback again.
                    if (bytes != null)
                    {

                        // The stream is stored next to the thumbnail in the cache so it stays
                        // referenced alongside the image decoded from it; it is disposed when the
                        // cache is cleared.
                        MemoryStream originalStream = new MemoryStream(bytes);
                        BitmapImage original = new BitmapImage();
                        original.BeginInit();
                        original.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                        original.StreamSource = originalStream;
                        original.EndInit();
                        original.Freeze();
                        result = GetResizedFrameFromBitmapSource(original, resolution);
                        _thumbnailSizeBitmapImage.Add(resolution, new KeyValuePair<TransformedBitmap, MemoryStream>(result, originalStream));
                    }
                    else
                        result = new TransformedBitmap();
                }
            }
            else
            {
                result = _thumbnailSizeBitmapImage[resolution].Key;
            }


            return result;
        }

        /// <summary>
        /// Fits the longer side to the pixel limit in the pair's Value and keeps the aspect ratio,
        /// truncating the other side: 400 by 300 at 100 gives 100 by 75, and 300 by 400 gives 75 by
        /// 100. Square pictures take the else branch and become 100 by 100. The ratio uses Width
        /// and Height in DIPs, while FastResize scales against pixel sizes.
        /// </summary>
        private static TransformedBitmap GetResizedFrameFromBitmapSource(BitmapSource bfPhoto, KeyValuePair<long, int> maxSizePixel)
        {
            int nWidth;
            int nHeight;
            if (bfPhoto.Width > bfPhoto.Height)
            {
                nWidth = maxSizePixel.Value;
                nHeight = (int)(bfPhoto.Height * maxSizePixel.Value / bfPhoto.Width);
            }
            else
            {
                nHeight = maxSizePixel.Value;
                nWidth = (int)(bfPhoto.Width * maxSizePixel.Value / bfPhoto.Height);
            }
            return FastResize(bfPhoto, nWidth, nHeight);
        }

        /// <summary>
        /// Scale factors are target size over pixel size, for example 100/2300 for a
        /// 2300-pixel-wide image. The result is frozen, so it can be cached and used from other
        /// threads.
        /// </summary>
        private static TransformedBitmap FastResize(BitmapSource bfPhoto, int nWidth, int nHeight)
        {
            var transformedBitmap = new TransformedBitmap(bfPhoto,
                                                          new ScaleTransform((double)nWidth / bfPhoto.PixelWidth,
                                                                             (double)nHeight / bfPhoto.PixelHeight));
            transformedBitmap.Freeze();
            return transformedBitmap;
        }

        /// <summary>
        /// Loads on first use and returns the possibly downscaled working image, not the bytes as
        /// received.
        /// </summary>
        public BitmapSource GetOriginalBitmap()
        {
            InitImage();
            return _image;
        }

        /// <summary>
        /// Builds _image once from the kept stream, fetching bytes by id when needed, and records
        /// the pixel sizes in ImageSettings. Later calls do nothing while _image exists and belongs
        /// to this object's dispatcher or to none.
        /// </summary>
        private void InitImage()
        {
            // A frozen image has no Dispatcher, so only an unfrozen image tied to another
            // dispatcher forces a rebuild.
            bool imageIsNotInTheAppDomain = _image != null && _image.Dispatcher != null && _image.Dispatcher != Dispatcher;

            if (_image == null || imageIsNotInTheAppDomain)
            {
                // Every rebuild drops the thumbnails and disposes their backing streams, since
                // they were made from the previous bytes.
                foreach (var thumbnailBitmapImage in _thumbnailSizeBitmapImage)
                {
                    if (thumbnailBitmapImage.Value.Value != null)
                        thumbnailBitmapImage.Value.Value.Dispose();
                }
                _thumbnailSizeBitmapImage.Clear();
                // May fill _keptOriginalStream through GetBytesEvent, which also applies EXIF
                // rotation. If no bytes come back, the stream stays null and an empty BitmapImage
                // becomes the working image.
                GetOrginalStreamFromResource();

                if (_keptOriginalStream != null)
                {
                    BitmapImage originalImage = GetImageFromOriginalStream();

                    float resizeProportion = 0;

                    //Datos de imagenes
                    if (ImageSettings.ContainsKey("PixelWidth"))
                    {
                        ImageSettings.Remove("PixelWidth");
                        ImageSettings.Remove("PixelHeight");
                        ImageSettings.Remove("ResizedPixelWidth");
                        ImageSettings.Remove("ResizedPixelHeight");
                    }
                    // PixelWidth and PixelHeight keep the decoded size. The Resized entries start
                    // equal to it and are overwritten below when the picture is scaled.
                    ImageSettings.Add("PixelWidth", originalImage.PixelWidth);
                    ImageSettings.Add("PixelHeight", originalImage.PixelHeight);
                    ImageSettings.Add("ResizedPixelWidth", originalImage.PixelWidth);
                    ImageSettings.Add("ResizedPixelHeight", originalImage.PixelHeight);

                    // A picture with a non-96 resolution and no known Dpi stores the mean of its
                    // horizontal and vertical dpi: 300 and 300 give 300, and 72 and 96 give 84.
                    if (originalImage.DpiX != 96 && Dpi == 0)
                    {
                        if (ImageSettings.ContainsKey("DPI"))
                        {
                            ImageSettings.Remove("DPI");
                        }
                        ImageSettings["DPI"] = (originalImage.DpiX + originalImage.DpiY) / 2;
                    }

                    // Re-encoding happens when the dpi is not 96 or either side exceeds
                    // MaxLengthImage; a picture failing only the dpi test is redrawn at its own
                    // size.
                    bool dpiOk = originalImage.DpiX == 96;
                    bool widthOk = originalImage.PixelWidth <= MaxLengthImage;
                    bool heightOk = originalImage.PixelHeight <= MaxLengthImage;

                    var allDpiOk = dpiOk && widthOk && heightOk;

                    if (!allDpiOk)
                    {
                        _keptOriginalStream.Position = 0;
                        // The picture is decoded again with System.Drawing from the start of the
                        // stream and tagged 96 dpi before it is redrawn.
                        Bitmap bitmap = (Bitmap)Bitmap.FromStream(_keptOriginalStream);
                        bitmap.SetResolution(96, 96);

                        // The longer side is scaled to MaxLengthImage: 4600 by 3000 gives
                        // 2300/4600 = 0.5, and so 2300 by 1500. A square picture over the limit
                        // takes the first branch.
                        if (originalImage.PixelWidth >= originalImage.PixelHeight && originalImage.PixelWidth > MaxLengthImage)
                        {
                            resizeProportion = MaxLengthImage / originalImage.PixelWidth;
                        }
                        else if (originalImage.PixelHeight > originalImage.PixelWidth && originalImage.PixelHeight > MaxLengthImage)
                        {
                            resizeProportion = MaxLengthImage / originalImage.PixelHeight;
                        }
                        else
                        {
                            resizeProportion = 1;
                        }
                        int resizedImgeWidth = (int)(originalImage.PixelWidth * resizeProportion);
                        int resizedImgeHeight = (int)(originalImage.PixelHeight * resizeProportion);
                        // Sizes come from the int casts above, so fractional pixels are truncated;
                        // the redraw uses high-quality interpolation and antialiasing.
                        Bitmap resizedBitmap = new Bitmap(resizedImgeWidth, resizedImgeHeight);
                        using (Graphics graficar = Graphics.FromImage(resizedBitmap))
                        {
                            graficar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                            graficar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                            graficar.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                            graficar.DrawImage(bitmap, new Rectangle(0, 0, resizedImgeWidth, resizedImgeHeight));
                        }
                        bitmap.Dispose();
                        bitmap = resizedBitmap;

                        // The stream is re-encoded as JPEG, falling back to PNG and then BMP if
                        // saving throws. Each attempt starts from a fresh stream so a half-written
                        // one is discarded.
                        try
                        {
                            _keptOriginalStream.Dispose();
                            _keptOriginalStream = new MemoryStream();
                            bitmap.Save(_keptOriginalStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                        catch
                        {
                            try
                            {
                                _keptOriginalStream.Dispose();
                                _keptOriginalStream = new MemoryStream();
                                bitmap.Save(_keptOriginalStream, System.Drawing.Imaging.ImageFormat.Png);
                            }
                            catch
                            {
                                _keptOriginalStream.Dispose();
                                _keptOriginalStream = new MemoryStream();
                                bitmap.Save(_keptOriginalStream, System.Drawing.Imaging.ImageFormat.Bmp);
                            }
                        }
                        bitmap.Dispose();
                        // The working image is decoded from the re-encoded bytes. The Resized
                        // entries now hold its size, while PixelWidth and PixelHeight keep the
                        // original.
                        _image = GetImageFromOriginalStream();
                        ImageSettings["ResizedPixelHeight"] = _image.PixelHeight;
                        ImageSettings["ResizedPixelWidth"] = _image.PixelWidth;
                    }
                    else
                    {
                        _image = originalImage;
                    }
                }
                else
                {
                    _image = new BitmapImage();
                }
            }
        }

        /// <summary>
        /// Rewinds first because an earlier decode may have read the stream to its end. Colour
        /// profiles are ignored, and the result is frozen.
        /// </summary>
        private BitmapImage GetImageFromOriginalStream()
        {
            _keptOriginalStream.Position = 0;
            var bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
            bmp.StreamSource = _keptOriginalStream;
            bmp.EndInit();
            bmp.Freeze();
            return bmp;
        }

        /// <summary>
        /// Decodes the kept stream with System.Drawing and replaces the stream with a JPEG encoding
        /// of the upright picture only when ExifRotate turned or flipped it. A non-empty target is
        /// the signal that this happened.
        /// </summary>
        private void RotateIfNeeded()
        {
            _keptOriginalStream.Position = 0;
            using (var target = new MemoryStream())
            {
                using (var bitmap = new Bitmap(_keptOriginalStream))
                {
                    if (ExifRotate(bitmap))
                    {
                        bitmap.RemovePropertyItem(exifOrientationID);
                        bitmap.Save(target, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
                if (target.Length > 0)
                {
                    _keptOriginalStream.Close();
                    _keptOriginalStream.Dispose();
                    _keptOriginalStream = new MemoryStream();
                    target.Position = 0;
                    target.CopyTo(_keptOriginalStream);
                }
            }

        }

        /// <summary>
        /// Tag id of the EXIF orientation entry.
        /// </summary>
        private const int exifOrientationID = 0x112; //274

        /// <summary>
        /// Maps the EXIF orientation value to a RotateFlipType and applies it in place, returning
        /// whether anything changed. Values 3 to 8 pick a rotation, and values 2, 4, 5 and 7 add a
        /// horizontal flip through a bitwise OR; value 5 gives Rotate90FlipNone | RotateNoneFlipX,
        /// which is Rotate90FlipX. Value 1, or any value outside 2 to 8, leaves the image untouched
        /// and returns false.
        /// </summary>
        public static bool ExifRotate(Image img)
        {
            if (!img.PropertyIdList.Contains(exifOrientationID)) return false;

            var prop = img.GetPropertyItem(exifOrientationID);
            // Only the first two bytes of the property value are read as the orientation number.
            int val = BitConverter.ToUInt16(prop.Value, 0);
            var rotFlip = RotateFlipType.RotateNoneFlipNone;

            if (val == 3 || val == 4)
                rotFlip = RotateFlipType.Rotate180FlipNone;
            else if (val == 5 || val == 6)
                rotFlip = RotateFlipType.Rotate90FlipNone;
            else if (val == 7 || val == 8)
                rotFlip = RotateFlipType.Rotate270FlipNone;

            if (val == 2 || val == 4 || val == 5 || val == 7)
                rotFlip |= RotateFlipType.RotateNoneFlipX;

            if (rotFlip == RotateFlipType.RotateNoneFlipNone)
                return false;

            img.RotateFlip(rotFlip);
            return true;
        }

        /// <summary>
        /// Ignores null. ClearInstance wipes the associated id, so the id is saved beforehand and
        /// restored afterwards. The bytes are cloned so later changes to the caller's array do not
        /// reach the kept stream, and EXIF rotation is applied before anything decodes them.
        /// </summary>
        public void SetOriginalBytesIntoStream(byte[] bytes)
        {
            if (bytes != null)
            {
                var id = _associatedId;
                ClearInstance();
                _keptOriginalStream = new MemoryStream((byte[])bytes.Clone());
                RotateIfNeeded();
                _associatedId = id;
            }
        }

        /// <summary>
        /// Delegates entirely to the static callback, passing this instance.
        /// </summary>
        public byte[] GetOriginalBytesForSaveIntoGio()
        {
            return GetOrignalBytesForSaveIntoGioEvent(this);
        }
        /// <summary>
        /// Returns the kept bytes, which after loading may already be rotated or re-encoded rather
        /// than identical to the fetched bytes.
        /// </summary>
        public byte[] GetOriginalBytesFromResource()
        {
            GetOrginalStreamFromResource();
            return _keptOriginalStream.ToArray();
        }

        /// <summary>
        /// Fetches the full picture, with a null size argument, only when no readable stream is
        /// held. A disposed MemoryStream reports CanRead false, so it also triggers a fetch.
        /// </summary>
        private void GetOrginalStreamFromResource()
        {
            if (_keptOriginalStream == null || !_keptOriginalStream.CanRead)
            {
                SetOriginalBytesIntoStream(GetBytesEvent(_associatedId, null));
            }
        }


        /// <summary>
        /// Makes the target mirror this image. AssociatedId is assigned before the stream because a
        /// changed id runs ClearInstance, which would drop a stream set earlier. The source must
        /// hold a loaded stream, since its bytes are copied. Thumbnail entries are shared by
        /// reference, so clearing either instance's cache disposes streams the other still lists.
        /// </summary>
        public bool CopyTo(CalibratedImage newCalibratedImage)
        {
            if (newCalibratedImage == null)
                return false;

            newCalibratedImage.ClearInstance();
            // A missing date is replaced with the current time.
            newCalibratedImage.Date = Date ?? DateTime.Now;
            newCalibratedImage.Dpi = Dpi;
            newCalibratedImage.ImageType = ImageType;
            newCalibratedImage.Notes = Notes;
            newCalibratedImage.AssociatedId = _associatedId;
            newCalibratedImage.ImageSettings.Clear();
            foreach (var imageSetting in ImageSettings)
            {
                newCalibratedImage.ImageSettings.Add(imageSetting.Key, imageSetting.Value);
            }
            newCalibratedImage.Date = Date ?? DateTime.Now;

            newCalibratedImage._image = null;
            newCalibratedImage._keptOriginalStream = new MemoryStream(_keptOriginalStream.ToArray());

            foreach (var thumbnailBitmapImage in newCalibratedImage._thumbnailSizeBitmapImage)
            {
                if (thumbnailBitmapImage.Value.Value != null)
                    thumbnailBitmapImage.Value.Value.Dispose();
            }
            newCalibratedImage._thumbnailSizeBitmapImage.Clear();

            foreach (var item in _thumbnailSizeBitmapImage)
            {
                newCalibratedImage._thumbnailSizeBitmapImage.Add(item.Key, item.Value);
            }
            return true;
        }

        /// <summary>
        /// Builds a new instance with a fresh Id. InitImage runs first so the source stream is
        /// loaded, and possibly rescaled, before its bytes and settings are copied. The new
        /// instance's _image is decoded from its own copy of the bytes. As in CopyTo, thumbnail
        /// entries and their streams are shared with the source.
        /// </summary>
        public CalibratedImage Clone()
        {

            var newCalibratedImage = new CalibratedImage(ImageType)
            {
                Dpi = Dpi
            };


            newCalibratedImage.Notes = (string)Notes.Clone();
            if (_associatedId != null)
            {
                newCalibratedImage.AssociatedId = _associatedId;
            }


            newCalibratedImage._image = null;

            InitImage();
            if (_keptOriginalStream != null)
            {
                newCalibratedImage._keptOriginalStream = new MemoryStream(_keptOriginalStream.ToArray());
                newCalibratedImage._image = newCalibratedImage.GetImageFromOriginalStream();
            }


            foreach (var item in _thumbnailSizeBitmapImage)
            {
                newCalibratedImage._thumbnailSizeBitmapImage.Add(item.Key, item.Value);
            }

            foreach (var item in ImageSettings)
            {
                newCalibratedImage.ImageSettings.Add(item.Key, item.Value);
            }

            return newCalibratedImage;
        }

        /// <summary>
        /// Equal when Dpi, every settings entry (key and value, checked in both directions), Notes
        /// and AssociatedId match. Two null ids count as equal, while exactly one null id makes the
        /// images differ.
        /// </summary>
        public bool Equals(CalibratedImage compareCalibratedImage)
        {
            if (compareCalibratedImage.Dpi != Dpi)
                return false;
            foreach (var imageSetting in ImageSettings)
            {
                if (!compareCalibratedImage.ImageSettings.Contains(imageSetting))
                    return false;
            }

            foreach (var imageSetting in compareCalibratedImage.ImageSettings)
            {
                if (!ImageSettings.Contains(imageSetting))
                    return false;
            }
            if (!compareCalibratedImage.Notes.Equals(Notes))
                return false;

            if (compareCalibratedImage.AssociatedId != null || AssociatedId != null)
            {
                if (AssociatedId != null)
                {
                    if (!AssociatedId.Equals(compareCalibratedImage.AssociatedId))
                        return false;
                }
                else
                    return false;

            }
            return true;
        }

        /// <summary>
        /// Releases the stream, render and thumbnails before the base class disposes.
        /// </summary>
        public override void Dispose()
        {
            ClearInstance();
            base.Dispose();
        }

        /// <summary>
        /// Resets everything derived from the bytes: stream, render, working image, and thumbnails
        /// with their streams, and also the associated id. ImageSettings and _complexMatrix are
        /// kept.
        /// </summary>
        private void ClearInstance()
        {
            if (_keptOriginalStream != null)
            {
                _keptOriginalStream.Close();
                _keptOriginalStream.Dispose();
                _keptOriginalStream = null;
            }

            if (_oldRenderBitamp != null)
            {
                _oldRenderBitamp.Clear();
                _oldRenderBitamp = null;
            }

            _image = null;
            _associatedId = null;
            foreach (var thumbnailBitmapImage in _thumbnailSizeBitmapImage)
            {
                if (thumbnailBitmapImage.Value.Value != null)
                    thumbnailBitmapImage.Value.Value.Dispose();
            }
            _thumbnailSizeBitmapImage.Clear();
        }

        /// <summary>
        /// Static callbacks shared by all instances, which must be assigned before any image loads
        /// its bytes. The second argument is a size limit, with null meaning the full picture.
        /// </summary>
        public static GetBytesFromResource GetBytesEvent;
        public static GetBytesFromResourceClinic GetClinicBytesEvent;


        /// <summary>
        /// Static callback that GetOriginalBytesForSaveIntoGio hands this instance to.
        /// </summary>
        public static GetOrignalBytesForSaveIntoGio GetOrignalBytesForSaveIntoGioEvent;

        /// <summary>
        /// Changes the id without ClearInstance, so the loaded stream and caches stay attached
        /// under the new id.
        /// </summary>
        public void SetAssociatedIdRespectImages(string id)
        {
            _associatedId = id;

        }

        /// <summary>
        /// Removes the adjustment matrix, its canvas size and the DpiX/DpiY entries, but only when
        /// M11 exists. The rotation matrix is untouched.
        /// </summary>
        public void ClearAjuste()
        {
            if (ImageSettings.ContainsKey("M11"))
            {

                ImageSettings.Remove("M11");
                ImageSettings.Remove("M12");
                ImageSettings.Remove("M21");
                ImageSettings.Remove("M22");
                ImageSettings.Remove("OffsetX");
                ImageSettings.Remove("OffsetY");
                ImageSettings.Remove("Widht");
                ImageSettings.Remove("Height");
                ImageSettings.Remove("DpiX");
                ImageSettings.Remove("DpiY");
            }
        }


        /// <summary>
        /// First reference point. Setting a point also marks the image as the reference image,
        /// while setting null only removes the point.
        /// </summary>
        public Point? VV1
        {
            get
            {
                Point? result = null;
                if (ImageSettings.ContainsKey("VV1X"))
                {
                    result = new Point(ImageSettings["VV1X"], ImageSettings["VV1Y"]);
                }
                return result;
            }
            set
            {
                if (ImageSettings.ContainsKey("VV1X"))
                {
                    ImageSettings.Remove("VV1X");
                    ImageSettings.Remove("VV1Y");
                }
                if (value != null)
                {
                    IsReferenceImageForVV = true;
                    ImageSettings.Add("VV1X", value.Value.X);
                    ImageSettings.Add("VV1Y", value.Value.Y);
                }
            }
        }

        /// <summary>
        /// Second reference point; unlike VV1, its setter leaves the reference flag alone.
        /// </summary>
        public Point? VV2
        {
            get
            {
                Point? result = null;
                if (ImageSettings.ContainsKey("VV2X"))
                {
                    result = new Point(ImageSettings["VV2X"], ImageSettings["VV2Y"]);
                }
                return result;
            }
            set
            {
                if (ImageSettings.ContainsKey("VV2X"))
                {
                    ImageSettings.Remove("VV2X");
                    ImageSettings.Remove("VV2Y");
                }
                if (value != null)
                {
                    ImageSettings.Add("VV2X", value.Value.X);
                    ImageSettings.Add("VV2Y", value.Value.Y);
                }
            }
        }
        /// <summary>
        /// Only the presence of the key matters, and its stored value is always 0. Clearing the
        /// flag removes both reference points, checked through VV1X only.
        /// </summary>
        public bool IsReferenceImageForVV
        {
            get
            {
                bool isReferenceImageForVV = false;

                if (ImageSettings.ContainsKey("IsReferenceImageForVV"))
                {
                    isReferenceImageForVV = true;
                }

                return isReferenceImageForVV;
            }
            set
            {
                if (ImageSettings.ContainsKey("IsReferenceImageForVV"))
                {
                    ImageSettings.Remove("IsReferenceImageForVV");
                }
                if (value)
                {
                    ImageSettings.Add("IsReferenceImageForVV", 0);
                }
                else
                {
                    if (ImageSettings.ContainsKey("VV1X"))
                    {
                        ImageSettings.Remove("VV1X");
                        ImageSettings.Remove("VV1Y");
                        ImageSettings.Remove("VV2X");
                        ImageSettings.Remove("VV2Y");
                    }
                }
            }
        }

        /// <summary>
        /// Rotation kept as six settings entries, and identity when RM11 is absent. The setter is
        /// private and always writes all six, so PushRotation is the only way to change it.
        /// </summary>
        public Matrix RotationMatrix
        {
            get
            {
                Matrix rotationMatrix = Matrix.Identity;
                if (ImageSettings.ContainsKey("RM11"))
                {
                    rotationMatrix = new Matrix(
                           ImageSettings["RM11"],
                           ImageSettings["RM12"],
                           ImageSettings["RM21"],
                           ImageSettings["RM22"],
                           ImageSettings["ROffsetX"],
                           ImageSettings["ROffsetY"]);
                }
                return rotationMatrix;
            }
            private set
            {
                if (ImageSettings.ContainsKey("RM11"))
                {
                    ImageSettings.Remove("RM11");
                    ImageSettings.Remove("RM12");
                    ImageSettings.Remove("RM21");
                    ImageSettings.Remove("RM22");
                    ImageSettings.Remove("ROffsetX");
                    ImageSettings.Remove("ROffsetY");
                }
                ImageSettings.Add("RM11", value.M11);
                ImageSettings.Add("RM12", value.M12);
                ImageSettings.Add("RM21", value.M21);
                ImageSettings.Add("RM22", value.M22);
                ImageSettings.Add("ROffsetX", value.OffsetX);
                ImageSettings.Add("ROffsetY", value.OffsetY);
            }
        }

        /// <summary>
        /// Despite its name, this returns the product of the adjustment and the rotation, the same
        /// matrix GetCalibrateBitmap renders with. FinalMatrix returns it unchanged.
        /// </summary>
        public Matrix AdjustMatrix
        {
            get
            {
                var adjustMatrix = Matrix.Identity;
                if (ImageSettings.ContainsKey("M11"))
                {
                    adjustMatrix.M11 = ImageSettings["M11"];
                    adjustMatrix.M12 = ImageSettings["M12"];
                    adjustMatrix.M21 = ImageSettings["M21"];
                    adjustMatrix.M22 = ImageSettings["M22"];
                    adjustMatrix.OffsetX = ImageSettings["OffsetX"];
                    adjustMatrix.OffsetY = ImageSettings["OffsetY"];
                }
                return adjustMatrix * RotationMatrix;
            }
        }

        public Matrix FinalMatrix
        {
            get
            {

                return AdjustMatrix;
            }
        }

        /// <summary>
        /// Appends a rotation given in ink-canvas coordinates. The centre is scaled to image
        /// pixels, using Widht/Height when an adjustment exists and the working image size
        /// otherwise: with the default 170 by 170 canvas and a 2300 by 1500 image, centre (85, 85)
        /// becomes (1150, 750). Multiplying on the right applies the new rotation after those
        /// already stored.
        /// </summary>
        public void PushRotation(RotateTransform rotateTransform)
        {
            double newWidth = 0;
            double newHeight = 0;
            if (ImageSettings.ContainsKey("M11"))
            {
                newWidth = ImageSettings["Widht"];
                newHeight = ImageSettings["Height"];
            }
            else
            {
                InitImage();
                newWidth = Convert.ToInt32(_image.PixelWidth);
                newHeight = Convert.ToInt32(_image.PixelHeight);
            }

            RotateTransform newRt = new RotateTransform(rotateTransform.Angle,
                                                        rotateTransform.CenterX * newWidth / InkCanvasSize.X,
                                                        rotateTransform.CenterY * newHeight / InkCanvasSize.Y);
            RotationMatrix = RotationMatrix * newRt.Value;
        }

        private string _associatedId;

        /// <summary>
        /// Holds all persistent values. It is readonly, so the reference exposed through
        /// ImageSettings never changes.
        /// </summary>
        private readonly ImageSettingsDictionary _imageSettings = new ImageSettingsDictionary();
        private RenderTargetBitmap _calibratedImage;
        /// <summary>
        /// Decoded working image, built lazily by InitImage.
        /// </summary>
        private BitmapImage _image;
        /// <summary>
        /// Encoded bytes of the picture after EXIF rotation and any rescaling; null until loaded.
        /// </summary>
        private MemoryStream _keptOriginalStream;
        /// <summary>
        /// Last render of GetCalibrateBitmap, which is valid for _complexMatrix.
        /// </summary>
        private RenderTargetBitmap _oldRenderBitamp;

        private Matrix _complexMatrix;


        /// <summary>
        /// Thumbnail cache keyed by (maxSizeBytes, maxSizePixel). Each value is the thumbnail and
        /// the stream it was decoded from, or null when the thumbnail was cut from the working
        /// image.
        /// </summary>
        private readonly Dictionary<KeyValuePair<long, int>, KeyValuePair<TransformedBitmap, MemoryStream>> _thumbnailSizeBitmapImage =
            new Dictionary<KeyValuePair<long, int>, KeyValuePair<TransformedBitmap, MemoryStream>>();

        private string _notes = "";
        #endregion

        /// <summary>
        /// Correction factors start at 1, and every instance, clones included, gets a new Id.
        /// </summary>
        public CalibratedImage(NewImageType imageType)
            : base(imageType)
        {
            CorrectionY = 1;
            CorrectionX = 1;
            ImageType = imageType;
            Id = Guid.NewGuid();
        }

        #region espejar Imagen

        /// <summary>
        /// Mirrors the picture horizontally and stores it as new bytes. The decoder only picks an
        /// encoder of the same container format, and the flip is made from the working image, so
        /// the saved bytes carry any downscaling. SetOriginalBytesIntoStream then resets the caches
        /// while keeping the id.
        /// </summary>
        public void Invert()
        {
            GetOrginalStreamFromResource();
            _keptOriginalStream.Position = 0;

            var decoder = BitmapDecoder.Create(_keptOriginalStream, BitmapCreateOptions.PreservePixelFormat,
                                               BitmapCacheOption.Default);
            var inverted = BitmapEncoder.Create(decoder.CodecInfo.ContainerFormat);

            var flippedImage = new TransformedBitmap();
            flippedImage.BeginInit();

            flippedImage.Source = GetOriginalBitmap();
            var scale = new ScaleTransform(-1, 1);
            flippedImage.Transform = scale;
            flippedImage.EndInit();


            inverted.Frames.Add(BitmapFrame.Create(flippedImage));

            using (var target = new MemoryStream())
            {
                inverted.Save(target);
                SetOriginalBytesIntoStream(target.ToArray());
            }
        }

        #endregion

        /// <summary>
        /// Returns the first GDI+ encoder whose format id matches, or null when none does.
        /// </summary>
        public static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(System.Drawing.Imaging.ImageFormat format)
        {
             return System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().FirstOrDefault(e => e.FormatID == format.Guid);
        }

        /// <summary>
        /// Opacity defaults to 1 when it was never stored.
        /// </summary>
        public float LastOpacity
        {
            get
            {
                float lo = 1;
                if (ImageSettings.ContainsKey("LastOpacity"))
                {
                    lo = (float)ImageSettings["LastOpacity"];
                }
                return lo;
            }
            set
            {
                if (ImageSettings.ContainsKey("LastOpacity"))
                {
                    ImageSettings.Remove("LastOpacity");
                }
                ImageSettings.Add("LastOpacity", value);
            }
        }


        #region verificar firma imagen

        /// <summary>
        /// The signature check takes a file path, so the bytes are written to a temporary file that
        /// is deleted after the check.
        /// </summary>
        public static bool VerificarFirmaImagen(byte[] imagen)
        {
            var pathAceptador = System.IO.Path.GetTempFileName();

            File.WriteAllBytes(pathAceptador, imagen);

            var signed =
                Models.Treatment.TreatmentCommonFunctions.VerificarFirmaImagenJpg(pathAceptador);

            File.Delete(pathAceptador);
            return signed;
        }
        #endregion
    }
}
