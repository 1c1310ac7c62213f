/*
 * Turns a folder path into a WPF image of that folder's large closed system icon, and keeps one
 * cached image per path for all callers. Convert asks CustomNavigationDirectory for the icon and
 * converts it to a System.Drawing bitmap. It saves that bitmap as PNG into a memory stream and
 * loads the stream into a BitmapImage. ConvertBack is not supported.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    [ValueConversion(typeof(DirectoryInfo), typeof(System.Windows.Media.Imaging.BitmapImage))]
    public class HeaderToImageConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance; the cache is static anyway, so every instance sees the same images.
        /// </summary>
        public static HeaderToImageConverter Instance =
            new HeaderToImageConverter();

        static Dictionary<string, BitmapImage> icoImages = new Dictionary<string, BitmapImage>();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string folderPath = "";

            // Any non-string value, including a DirectoryInfo, keeps the empty path and shares
            // that one cache entry.
            if (value is string)
            {
                folderPath = value as string;
            }

            BitmapImage imageSourceData;
            if (!icoImages.ContainsKey(folderPath))
            {
                try
                {
                    // Get System icon for folder.
                    Icon folderIcon = CustomNavigationDirectory.GetFolderIcon(folderPath, CustomNavigationDirectory.IconSize.Large, CustomNavigationDirectory.FolderType.Closed);

                    Image img = folderIcon.ToBitmap();

                    imageSourceData = new BitmapImage();

                    MemoryStream memory = new MemoryStream();
                    img.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                    img.Dispose();
                    folderIcon.Dispose();

                    // StreamSource can only be set between BeginInit and EndInit, which is why
                    // both calls wrap it.
                    imageSourceData.BeginInit();
                    imageSourceData.StreamSource = memory;
                    imageSourceData.EndInit();               
                }
                catch
                {
                    // A failed lookup caches an empty image, so that path is never tried again.
                    imageSourceData = new BitmapImage();
                }

                icoImages.Add(folderPath, imageSourceData);
            }
            else
            {
                imageSourceData = icoImages[folderPath];
            }
            return imageSourceData;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
