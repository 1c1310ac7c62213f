/*
 * Binding converter: Convert subtracts the parameter, converted to double, from a double source
 * value, and ConvertBack adds it back; with parameter 5, 20 becomes 15 and 15 returns to 20.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public class ConverterAddDouble : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,   System.Globalization.CultureInfo culture)
        {
            return (double)value - System.Convert.ToDouble(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value + System.Convert.ToDouble(parameter);
        }
    }
}
