/*
 * Static helpers shared by the descriptor classes. Namespace feeds every DataContract attribute
 * below. Colours round-trip through a four-character string, and bitmaps round-trip through
 * PNG-encoded bytes. Each converter maps null to null in both directions, so callers can pass
 * optional values straight through.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors {
    using System.IO;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public static class Constants {
        #region Fields

        public const string Namespace = "";

        #endregion

        #region Methods

        /// <summary>
        /// Packs each channel byte into one char in R, G, B, A order, so every char lies in 0–255.
        /// For example, opaque red (255, 0, 0, 255) becomes the chars U+00FF, U+0000, U+0000,
        /// U+00FF.
        /// </summary>
        public static string ConvertColorToString(Color? color) {
            string s;

            if (color != null) {
                var colorValue = color.Value;
                var colors = new char[4];
                colors[0] = (char) colorValue.R;
                colors[1] = (char) colorValue.G;
                colors[2] = (char) colorValue.B;
                colors[3] = (char) colorValue.A;
                s = new string(colors);
            } else {
                s = null;
            }

            return s;
        }

        /// <summary>
        /// Reverses ConvertColorToString by reading the first four chars back as R, G, B, A. The
        /// input is expected to have at least four chars, as strings built by ConvertColorToString
        /// always do. Null or empty input yields null.
        /// </summary>
        public static Color? ConvertStringToColor(string rgba) {
            Color? color;

            if (!string.IsNullOrEmpty(rgba)) {
                var colorValue = new Color();
                var colors = rgba.ToCharArray();
                colorValue.R = (byte) colors[0];
                colorValue.G = (byte) colors[1];
                colorValue.B = (byte) colors[2];
                colorValue.A = (byte) colors[3];
                color = colorValue;
            } else {
                color = null;
            }

            return color;
        }

        public static byte[] ConvertImageToArray(BitmapSource image) {
            byte[] bitmapBytes = null;

            // Encodes any non-BitmapImage source, and a BitmapImage only when it has a stream or
            // URI source. A BitmapImage with neither gives null instead of being encoded.
            if (image != null && (!(image is BitmapImage) || ((BitmapImage) image).StreamSource != null || ((BitmapImage) image).UriSource != null)) {
                using (MemoryStream memoryStream = new MemoryStream()) {
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    // A single PNG frame holds the whole image, so ConvertArrayToImage can load it
                    // back with one decode.
                    encoder.Frames.Add(BitmapFrame.Create(image));
                    encoder.Save(memoryStream);
                    memoryStream.Flush();
                    bitmapBytes = new byte[memoryStream.Length];
                    // Save leaves the position at the end of the stream, so it is rewound before
                    // the encoded bytes are copied out.
                    memoryStream.Position = 0;
                    memoryStream.Read(bitmapBytes, 0, (int) memoryStream.Length);
                }
            }

            return bitmapBytes;
        }

        public static BitmapImage ConvertArrayToImage(byte[] bitmapSerialized) {
            BitmapImage image = null;

            if (bitmapSerialized != null) {
                image = new BitmapImage();
                // The stream stays referenced as the image's StreamSource. That is also what lets
                // ConvertImageToArray accept the rebuilt image again later.
                MemoryStream memoryStream = new MemoryStream(bitmapSerialized);
                memoryStream.Position = 0;
                image.BeginInit();
                image.StreamSource = memoryStream;
                image.EndInit();
            }

            return image;
        }

        #endregion
    }
}
