/*
 * Prints one image of a report page. Print chooses a source bitmap, optionally turns it grey, and
 * copies it into a GDI+ Bitmap through an in-memory PNG. Unless the element allows a free ratio,
 * it fits the frame to the bitmap's aspect ratio, then draws and frames the result. The
 * constructor without a position sets _isFromTaxonomies, which makes the image fill the whole
 * visible surface and may add a ratio label. The other constructors place the image at a
 * millimetre position on the page, optionally with reduced opacity.
 */
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.Drawing.Imaging;
using System;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;
using FontStyle = System.Windows.FontStyle;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Image = System.Drawing.Image;
using Point = System.Windows.Point;
using Pen = System.Drawing.Pen;
namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public class NewPrintableImageEntity : NewPrintableElement
    {
        #region fields declaration
        /// <summary>
        /// True only when built through the constructor without a position. It switches Print to
        /// whole-surface drawing and allows the original bitmap as a source.
        /// </summary>
        private readonly bool _isFromTaxonomies;
        private CalibratedImage _calibratedImage;
        private ImageElement _imageElement;
        private Point _posicionInicial;
        #endregion

        public NewPrintableImageEntity(ImageElement imageElement, CalibratedImage calibratedImage, NewPageEntity pageEntity) : base(imageElement)
        {
            NewPrintableImageMethod(imageElement, calibratedImage, pageEntity, new Point());
            _isFromTaxonomies = true;
        }

        public NewPrintableImageEntity(ImageElement imageElement, CalibratedImage calibratedImage, NewPageEntity pageEntity, Point position) : base(imageElement)
        {
            NewPrintableImageMethod(imageElement, calibratedImage, pageEntity, position);
        }
        
        public NewPrintableImageEntity(ImageElement imageElement, CalibratedImage calibratedImage, NewPageEntity pageEntity, Point position , bool transparency): base(imageElement)
        {
            // With transparency set, Print reads LastOpacity from the calibrated image, so a
            // non-null one must be supplied.
            _transparency = transparency;
            NewPrintableImageMethod(imageElement, calibratedImage, pageEntity, position);
        }

        private bool _transparency;

        private void NewPrintableImageMethod(ImageElement imageElement, CalibratedImage calibratedImage, NewPageEntity pageEntity, Point position)
        {
            _imageElement = imageElement;
            _parentPage = pageEntity;
            _calibratedImage = calibratedImage;
            _posicionInicial = position;
        }

        public override void Print(System.Drawing.Graphics graphics)
        {
            BitmapSource normalImage = null;

            // FixedSource always wins. Next comes the calibrated bitmap, or, when there is no
            // calibrated image and only in the taxonomy case, the original bitmap. If these give
            // null, the associated type's pattern image is loaded.
            if (_imageElement.FixedSource != null)
            {
                normalImage = _imageElement.FixedSource;
            }
            else
            {
                if (_calibratedImage != null)
                {
                    var calibratedImage = _calibratedImage.GetCalibrateBitmap();
                    if (calibratedImage != null)
                    {
                        normalImage = calibratedImage;
                    }
                }
                else
                {
                    if (_isFromTaxonomies)
                        normalImage = _imageElement.AssociateImageType.GetOriginalBitmap();
                }


                if (normalImage == null)
                {
                    normalImage = new BitmapImage(_imageElement.AssociateImageType.PatternImage);
                }
            }
                        
            if (normalImage != null)
            {
                if (_imageElement.IsGrayScale)
                {
                    var greyScaleConvert = new FormatConvertedBitmap();
                    greyScaleConvert.BeginInit();
                    greyScaleConvert.Source = normalImage;
                    greyScaleConvert.DestinationFormat = System.Windows.Media.PixelFormats.Gray32Float;
                    greyScaleConvert.EndInit();

                    normalImage = greyScaleConvert;
                }

                Bitmap bitmap;
                // PNG encoding and decoding carries the WPF image, grey or not, into a
                // System.Drawing Bitmap for GDI+.
                using (var memorystream = new MemoryStream())
                {
                    BitmapEncoder enc = new PngBitmapEncoder();
                    enc.Frames.Add(BitmapFrame.Create(normalImage));
                    enc.Save(memorystream);

                    using (var decoded = new Bitmap(memorystream))
                        bitmap = new Bitmap(decoded);
                }

                
                //Tamaño de la imagen
                Width = _imageElement.Size.Value.Width;
                Height = _imageElement.Size.Value.Height;

                // A NaN width takes the height, giving a square frame. A zero side gives a fixed
                // 100 by 100 frame.
                if (double.IsNaN(Width)) Width = Height;

                if (Width == 0 || Height == 0)
                {
                    Width = 100;
                    Height = 100;
                }

                // Shrinks whichever side is too long so the frame ratio matches the bitmap. For
                // example, a 200 by 100 frame with a 400 by 400 bitmap gives Width 200 / (2 / 1) =
                // 100, and a 100 by 200 frame with a 300 by 200 bitmap gives Height 200 × 0.5 /
                // 1.5 ≈ 66.7.
                if(!_imageElement.IsFreeRatio)
                {
                    //Calculamos la reducción de la imagen en la variable Width
                    if (Width / Height > (double)bitmap.Width / bitmap.Height)
                        //Reduce el ancho de la imagen
                        Width /= Width / Height / ((double)bitmap.Width / bitmap.Height);
                    else
                        Height *= Width / Height / ((double)bitmap.Width / bitmap.Height);
                }

                RectangleF rect;
                if (_isFromTaxonomies)
                {
                    // The image covers the whole visible surface, so the computed size does not
                    // place it. The rectangle is then shrunk by 6 on each side for the frame drawn
                    // below.
                    rect = ConvertRect(new Rect(0, 0, graphics.VisibleClipBounds.Width, graphics.VisibleClipBounds.Height));
                    graphics.DrawImage(bitmap, rect, ConvertRect(new Rect(0, 0, bitmap.Size.Width, bitmap.Size.Height)), GraphicsUnit.Pixel);
                    rect = RectangleF.Inflate(rect, -6, -6);

                    if (_imageElement.IsFreeRatio)
                    {
                        // The rounded size is reduced by its greatest common divisor. For example,
                        // 1920 by 1080 has divisor 120 and gives the label 16:9. The font grows
                        // with the ratio of surface width to Width.
                        var widthPixels = Convert.ToInt32(Math.Round(Width));
                        var heightPixels = Convert.ToInt32(Math.Round(Height));
                        var gcd = GreatestCommonDivisor(widthPixels, heightPixels);
                        var ratioWidth = widthPixels / gcd;
                        var ratioHeight = heightPixels / gcd;
                        var font = new Font("Segoe UI", Convert.ToInt32(16 * graphics.VisibleClipBounds.Width / Width));
                        var fontBrush = new SolidBrush(System.Drawing.Color.Black); //Tipo de relleno de la fuente
                        graphics.DrawString(ratioWidth + ":" + ratioHeight, font, fontBrush, new PointF(0, 0)); //Ratio de la imagen en el pie de los controles
                        font.Dispose();
                        fontBrush.Dispose();
                    }
                }
                else
                {
                    rect = ConvertRect(new Rect(_parentPage.Convert_mmToPagePixelsX(_posicionInicial.X), _parentPage.Convert_mmToPagePixelsY(_posicionInicial.Y), _parentPage.Convert_mmToPagePixelsX(Width), _parentPage.Convert_mmToPagePixelsY(Height)));
                    if (_transparency)
                    {
                        // Matrix33 scales alpha, so a LastOpacity of 0.5 draws at half opacity.
                        // The three points are rect's top-left, top-right and bottom-left, so the
                        // image covers the same area as the plain draw.
                        var matrix = new ColorMatrix();
                        matrix.Matrix33 = (float)_calibratedImage.LastOpacity;
                        var attributes = new ImageAttributes();
                        attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                        graphics.DrawImage(bitmap,
                                            new PointF[]{
                                         new PointF(rect.Left, rect.Top), //topleft
                                         new PointF(rect.Right, rect.Top), //topright
                                         new PointF(rect.Left, rect.Bottom) //bottomleft
                                     },
                                     ConvertRect(new Rect(0, 0, bitmap.Size.Width, bitmap.Size.Height)), GraphicsUnit.Pixel, attributes);
                        attributes.Dispose();
                    }
                    else
                    {
                        graphics.DrawImage(bitmap, rect, ConvertRect(new Rect(0, 0, bitmap.Size.Width, bitmap.Size.Height)), GraphicsUnit.Pixel);
                    }
                }

                //Dibujamos las bordes de la imágen
                if (_imageElement.IsBordered)
                {
                    // Draws a thin light-grey outline on rect, then a second outline 5 units
                    // further out with a vertical dark-to-light grey gradient and larger corners.
                    // DrawRoundedRectangle adds the pen width on top of each.
                    var lGB = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Point(0, 0), new System.Drawing.Point(0, (int)(rect.Height * 1.2)), System.Drawing.Color.DarkGray, System.Drawing.Color.LightGray);

                    var innerPen = new Pen(System.Drawing.Color.LightGray, 0.5f);
                    DrawRoundedRectangle(graphics, rect, 1, innerPen, System.Drawing.Color.Transparent);
                    var pen = new Pen(lGB, 0.5f);
                    rect = RectangleF.Inflate(rect, 5, 5);
                    DrawRoundedRectangle(graphics, rect, 10, pen, System.Drawing.Color.Transparent);
                    innerPen.Dispose();
                    pen.Dispose();
                    lGB.Dispose();
                }
                else
                {
                    if (_isFromTaxonomies)
                    {
                        //Tomamos el valor entero de la rectangulo.
                        var rctInt = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
                        // Without the border flag, only the taxonomy case gets a 4-unit grey
                        // frame, drawn on the rectangle truncated to whole numbers.
                        using (var grayPen = new Pen(System.Drawing.Color.Gray, 4.0f))
                            DrawRoundedRectangle(graphics, rctInt, 1, grayPen, System.Drawing.Color.Transparent);
                    }
                }
                bitmap.Dispose();
            }
        }

        /// <summary>
        /// Gets the greatest common divisor of two numbers, most often used to normalize aspect ratios.
        /// </summary>
        public Int32 GreatestCommonDivisor(int a, int b)
        {
            // Euclid's algorithm: the larger value goes into a, then the remainders are taken
            // alternately into a and b. For example, 1920 and 1080 give 840, 240, 120, then 0, and
            // 120 is returned. If one argument is zero, the other is returned.
            if (b > a)
            {
                int temp = a;
                a = b;
                b = temp;
            }

            while (true)
            {
                if (b == 0) return a;
                a %= b;
                if (a == 0) return b;
                b %= a;
            }
        }
        
    }
}
