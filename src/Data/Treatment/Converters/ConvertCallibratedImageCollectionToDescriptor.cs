/*
 * Turns an image collection into a list of calibrated-image descriptors for the data service, one
 * per image in enumeration order. Each descriptor carries the image id, the URI as originally
 * given, the DPI, the notes, the image type id and the settings dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(ImageCollection), typeof(List<CalibratedImageDescriptor>))]
    public class ConvertCallibratedImageCollectionToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ImageCollection imageCollection = (ImageCollection)value;
            List<CalibratedImageDescriptor> calibratedImageDescriptorList = new List<CalibratedImageDescriptor>();

            // An empty collection yields an empty list, never null.
            foreach(CalibratedImage calibratedImage in imageCollection)
            {
                ImageSettingsDictionariesDescriptor imageSettingsDictionariesDescriptor = new ImageSettingsDictionariesDescriptor();
                // The image's settings dictionary is assigned to DictionarySettings without any
                // per-entry conversion.
                imageSettingsDictionariesDescriptor.DictionarySettings = calibratedImage.ImageSettings;

                CalibratedImageDescriptor calibratedImageDescriptor = new CalibratedImageDescriptor();
                calibratedImageDescriptor.IdCalibratedImage = calibratedImage.Id;
                // OriginalString keeps the URI text exactly as it was created, so a relative path
                // stays relative.
                calibratedImageDescriptor.UriString = calibratedImage.Uri.OriginalString;
                calibratedImageDescriptor.Dpi = calibratedImage.OldDpi;
                calibratedImageDescriptor.Notes = calibratedImage.Notes;
                // ImageType must be set, or reading its Id throws.
                calibratedImageDescriptor.IdImageType = calibratedImage.ImageType.Id;
                calibratedImageDescriptor.ImageSettingsDictionariesDescriptor = imageSettingsDictionariesDescriptor;

                calibratedImageDescriptorList.Add(calibratedImageDescriptor);
            }

            return calibratedImageDescriptorList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<CalibratedImageDescriptor> calibratedImageDescriptorList = (List<CalibratedImageDescriptor>)value;
            return new ImageCollection();
        }
    }
}
