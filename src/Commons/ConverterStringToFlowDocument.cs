/*
 * Converts between a string and a FlowDocument for WPF data binding. Convert parses text beginning
 * with '<' as XAML and wraps any other text in a single paragraph, then applies a common font,
 * size and grey foreground. ConvertBack serializes the bound object back to a XAML string. In both
 * directions, null or DBNull yields null.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Commons
{
    [ValueConversion(typeof(String), typeof(FlowDocument))]
    public class ConverterStringToFlowDocument : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            FlowDocument a = null;
            // Null and DBNull both return null, so a database-null value binds as no document at
            // all.
            if (value != null && value!=System.DBNull.Value)
            {
                try
                {
                    // Only text starting with '<' is read as markup; for example, "Hola" becomes
                    // one Paragraph holding one Run.
                    if (!string.IsNullOrEmpty(value.ToString()) && ((string)value).StartsWith("<"))
                    {
                        // XamlReader.Load reads from a stream, so the string is first encoded as
                        // UTF-8 bytes.
                        using (MemoryStream xamlStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes((string)value)))
                        {                            
                            // The cast requires the markup's root element to be a FlowDocument.
                            a = (FlowDocument)XamlReader.Load(xamlStream);
                        }
                    }
                    else
                    {
                        a = new FlowDocument(new Paragraph(new Run((string)value)));
                    }
                    //Se da formato genérico a los FlowDocument
                    FontFamily font = new FontFamily("Segoe UI");
                    a.FontFamily = font;
                    a.FontSize = 10;                    
                    SolidColorBrush brush = new SolidColorBrush();
                    brush.Color = System.Windows.Media.Color.FromRgb(102, 102, 102);
                    a.Foreground = brush;
                }
                catch (XamlParseException e)
                {
                    Console.WriteLine("Error en la conversión de String a FlowDocument: " + e.Message);
                    // Markup that fails to parse is shown as raw text. Because the formatting
                    // block above is skipped, this document keeps the default font and colour.
                    a = new FlowDocument(new Paragraph(new Run((string)value)));
                }
            }
            return a;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            byte[] b = null;

            if (value != null && value!=System.DBNull.Value)
            {
                using (MemoryStream a = new MemoryStream())
                {
                    XamlWriter.Save(value, a);
                    a.Flush();
                    // The stream is rewound so reading starts at the first byte XamlWriter wrote.
                    a.Position = 0;
                    int i = 0;
                    b = new byte[a.Length];
                    while (i < a.Length)
                    {
                        b[i++] = (byte)a.ReadByte();
                    }
                    a.Close();
                }
                // Decoding as UTF-8 mirrors the encoding in Convert, so the XAML this returns
                // starts with '<' and parses as markup again.
                return System.Text.Encoding.UTF8.GetString(b);
            }
            return null;
        }

    }
}
