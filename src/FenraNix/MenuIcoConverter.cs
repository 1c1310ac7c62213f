/*
 * Two one-way binding converters. The first decodes the image at the URI given by the bound value
 * into a 100-pixel-wide thumbnail, and falls back to an empty image when the format is
 * unsupported. The second ignores the bound value and returns a shared base number plus an offset
 * parsed from the converter parameter. Neither converter supports converting back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
	/// <summary>
	///   Converter that loads a thumbnail bitmap from the URI given by the value
	/// </summary>
	[ValueConversion(typeof(DirectoryInfo), typeof(BitmapImage))]
    public class HeaderToThumbnailConverter : IValueConverter
	{
		public static HeaderToThumbnailConverter Instance = new HeaderToThumbnailConverter();
		private static readonly Dictionary<string, BitmapImage> icoImages = new Dictionary<string, BitmapImage>();

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var bi = new BitmapImage();
			bi.BeginInit();
			// Only the width is set, so the decoder keeps the aspect ratio while reducing memory
			// to thumbnail size.
			bi.DecodePixelWidth = 100;
			// OnLoad reads the whole image during EndInit, so the source file is not held open
			// afterwards.
			bi.CacheOption = BitmapCacheOption.OnLoad;
			bi.UriSource = new Uri(value.ToString());
			try
			{
				// Decoding happens here. An unsupported format is replaced by an empty image, and
				// other exceptions propagate to the binding.
				bi.EndInit();
			}
			catch (NotSupportedException)
			{
				bi = new BitmapImage();
			}

			return bi;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException("Cannot convert back");
		}
	}

    /// <summary>
    ///   Converter that returns DoubleValue plus the number given as parameter
    /// </summary>
    [ValueConversion(typeof(DirectoryInfo), typeof(BitmapImage))]
    public class AnyToDoubleConverter : IValueConverter
    {
        public static AnyToDoubleConverter Instance = new AnyToDoubleConverter();

        /// <summary>
        /// Static and shared by every use of the converter, so changing it affects all bindings.
        /// </summary>
        public static double DoubleValue = 100;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double valor;
            var numeric = parameter as string ?? "";
            // Commas become dots before parsing with the invariant culture, so "12.5" and "12,5"
            // both yield 100 + 12.5 = 112.5. A missing or unparseable parameter adds
            // 0.
            numeric = numeric.Replace(",", ".");

            if (!double.TryParse(numeric, NumberStyles.Float, CultureInfo.InvariantCulture, out valor))
            {
                valor = 0;
            }

            return DoubleValue + valor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
