/*
 * Binding converter that subtracts a numeric parameter from a double value toward the target and
 * adds it back toward the source, so the two directions undo each other.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenvidor.Panacea.Gioconda
{
    [ValueConversion(typeof(Double), typeof(Double))]
    public class ReduceDoubleConverter : IValueConverter
    {
        public static ReduceDoubleConverter Instance = new ReduceDoubleConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a double counts as 0. The parameter's commas become dots and it
            // is parsed with the invariant culture; if parsing fails it stays 0. For example, value
            // 100 with parameter "10,5" or "10.5" gives 89.5 under any culture.
            double valOfValue = (value as double?) ?? 0;
            var valOfParameter = 0d;
            var paramString = (parameter as String);
            if (paramString != null)
                paramString = paramString.Replace(",", ".");
            Double.TryParse(paramString, NumberStyles.Float, CultureInfo.InvariantCulture, out valOfParameter);
            return valOfValue - valOfParameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valOfValue = (value as double?) ?? 0;
            var valOfParameter = 0d;
            var paramString = (parameter as String);
            if (paramString != null)
                paramString = paramString.Replace(",", ".");
            Double.TryParse(paramString, NumberStyles.Float, CultureInfo.InvariantCulture, out valOfParameter);
            return valOfValue + valOfParameter;
        }
    }
}
