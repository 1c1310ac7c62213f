/*
 * Declares the converter between free entities and their descriptors; both Convert and ConvertBack
 * return null whatever value, parameter or culture they receive.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(FreeEntity), typeof(FreeEntityDescriptor))]
    public class ConvertFreeEntityToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
