/*
 * Packs a nullable WPF Color into a four-character string, one char per channel in R, G, B, A
 * order, and unpacks it again; null maps to null in both directions.
 */
using System;
using System.Windows.Media;
using System.Windows.Data;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(Nullable<Color>), typeof(string))]
    public class ConvertColorToStringColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Nullable<Color> color = (Nullable<Color>)value;
            if (color != null)
            {
                // Each byte becomes the char with that code, so R=255, G=0, B=128, A=255 gives a
                // string whose char codes are 255, 0, 128 and 255.
                char[] colorChars = new char[4];
                colorChars[0] = (char)((Color)color).R;
                colorChars[1] = (char)((Color)color).G;
                colorChars[2] = (char)((Color)color).B;
                colorChars[3] = (char)((Color)color).A;
                return new string(colorChars);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringColor = (string)value;
            // Null or empty input yields null; a non-empty string shorter than four characters
            // throws IndexOutOfRangeException.
            if (stringColor != null && stringColor != "")
            {
                Color color = new Color();
                char[] colorChars = stringColor.ToCharArray();
                color.R = (byte)colorChars[0];
                color.G = (byte)colorChars[1];
                color.B = (byte)colorChars[2];
                color.A = (byte)colorChars[3];
                return color;
            }

            return null;
        }
    }
}
