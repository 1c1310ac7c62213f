/*
 * Static helpers shared by the WPF client. They hold the connection state (three static flags plus
 * an event raised when offline mode ends) and four default report header and footer images loaded
 * from the preferences folder. They also validate fields by returning the Visibility of an error
 * marker, fill a country combo box, serialize objects with BinaryFormatter to files or byte
 * arrays, and hash data to MD5 hex. Most methods stand alone. The shared state is the static flags
 * and the four BitmapImage properties, which EstablecerCabeceraPieDefault replaces in place.
 * RecuperarConexion is the one path that joins the flags to the event. Serialization logs and
 * rethrows when writing a file, while both reads turn any failure into null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Commons
{
    /// <summary>
    /// The class is static so that ToArray and HashString(byte[]) can be extension methods, called
    /// as stream.ToArray() or bytes.HashString().
    /// </summary>
    public static class GlobalCommonFunctions
    {
        /// <summary>
        /// Starts true, so the application counts as connected until something sets it false. The
        /// other two flags start false by default.
        /// </summary>
        private static bool _existeConexion = true;
        private static bool _modoSinConexion;
        private static bool _estaRecuperando;

        /// <summary>
        /// These four images are null until EstablecerCabeceraPieDefault finds the matching file.
        /// Each one keeps its MemoryStream as StreamSource, and that stream is disposed only when a
        /// later load replaces the image.
        /// </summary>
        public static BitmapImage CabeceraVerticalDefault { get; set; }
        public static BitmapImage CabeceraHorizontalDefault { get; set; }
        public static BitmapImage PieVerticalDefault { get; set; }
        public static BitmapImage PieHorizontalDefault { get; set; }
        /// <summary>
        /// A plain wrapper over the field with no change notification, so bound controls do not
        /// refresh by themselves. RecuperarConexion sets it back to true.
        /// </summary>
        public static bool ExisteConexion
        {
            get
            {
                return _existeConexion;
            }
            set
            {
                _existeConexion = value;
            }
        }

        /// <summary>
        /// RecuperarConexion does nothing unless this flag is true; clearing it is part of that
        /// method's work.
        /// </summary>
        public static bool ModoSinConexion
        {
            get { return _modoSinConexion; }
            set { _modoSinConexion = value; }
        }

        /// <summary>
        /// Only stored and read through this property. Nothing in this class sets or checks it.
        /// </summary>
        public static bool EstaRecuperando
        {
            get { return _estaRecuperando; }
            set { _estaRecuperando = value; }
        }

        /// <summary>
        /// Copies the whole stream into a new array sized by Length, starting from position 0
        /// whatever the current position is. The stream must therefore support Length and setting
        /// Position. Flush runs first so that buffered writes are included. Reads go in blocks of
        /// 1024 bytes. With Length 2500, for example, it reads 1024 bytes at 0, 1024 at 1024 and
        /// 452 at 2048. The stream is left positioned after the data that was read.
        /// </summary>
        public static byte[] ToArray(this Stream stream)
        {
            long length = Convert.ToInt64(stream.Length);
            var array = new byte[length];
            stream.Flush();
            stream.Position = 0;

            for (int i = 0; i < length; i += 1024)
            {
                // Takes a full block of 1024 while more than that remains past i, otherwise the
                // remainder, length - i. That keeps the last read inside the array.
                int bytesToRead = (int)((i + 1024 < length) ? 1024 : length - i);
                stream.Read(array, i, bytesToRead);
            }

            return array;
        }
        /// <summary>
        /// Pattern d MMM yyyy gives the day with no leading zero, the month abbreviated in the
        /// current culture, and a four-digit year. The text therefore changes with the thread
        /// culture.
        /// </summary>
        public static string GetFechaChula(DateTime fecha)
        {
            return String.Format(@"{0:d MMM yyyy}", fecha);
        }

        /// <summary>
        /// Splits only on backslash and returns the last piece. A path with forward slashes or with
        /// no separator comes back whole, a path ending in a backslash gives an empty string, and
        /// null throws NullReferenceException.
        /// </summary>
        public static string ExtractFileName(string path)
        {
            string[] cortado = path.Split('\\');
            return cortado[cortado.Length - 1];
        }

        /// <summary>
        /// Checks the first character against the ASCII code ranges 97–122 (a–z) and 65–90 (A–Z).
        /// Accented or other non-ASCII letters such as 'é' or 'ñ' give false, and so do digits,
        /// symbols, null and the empty string.
        /// </summary>
        public static bool ComienzaPorLetra(string cadena)
        {
            var letraInicio = false;
            if (!string.IsNullOrEmpty(cadena))
            {
                var caracter = cadena[0];
                if ((97 <= caracter && caracter <= 122) || (65 <= caracter && caracter <= 90))
                {
                    letraInicio = true;
                }
            }

            return letraInicio;
        }

        /// <summary>
        /// Builds a new array of 24 fixed names on each call, so a caller may change its copy
        /// without affecting later calls. Entries are compared as exact strings, so the leading
        /// underscores and separators must stay as written.
        /// </summary>
        public static string[] GetListaGuidsReportsFijos()
        {
            return new[]
                   {
                       "imagesdata",
                       "_8b3244ec-5e8a-4ca5-843d-d7652bcc669e",
                       "_0f415d5e-a48d-4180-bf01-1cefd2513ca2",
                       "_38a1f7bc-01da-4427-9be2-6729517839f5",
                       "_4f6c28e2-05a4-4fb0-bdbe-c1431f0dc9f5",
                       "_566da3b4-18a2-40a3-a34a-aead9e3b6081",
                       "_5c15c9a6-1eaa-4133-8661-a3681678d46a",
                       "_62ce5155-fc34-48da-87ab-de1a4d3bbdda",
                       "_6711a0a8-aca5-414f-9955-30a2c61c0a91",
                       "_74735dd2-a38b-42cb-b806-dcfb3f4cde71",
                       "_79a1e793-6bbe-4fc6-b6b9-2606b94a4bed",
                       "_90fad0f4_5123_4d5f_9a76_d680355952d6",
                       "_928d5c8a-4b26-4b0b-88d4-7c2cb68d5c01",
                       "_94176707-a9c5-45f4-8db0-f535efe68d96",
                       "_9d189865-ec54-4011-ac03-781251378199",
                       "_9ff1a7f5-39ae-4349-bbaa-02cb3cc30f3e",
                       "bc089e9d-0dd2-4a29-9458-726d30b97109",
                       "dac538b3-5625-4b4f-ba27-67c042fd5f5d",
                       "dc62d372-f834-4448-92d9-bb92b6c135c9",
                       "e6219f2f-8a47-4759-8e44-72c25fbd74b3",
                       "ec169f0b-8571-4edc-9571-bce182444a3d",
                       "ee29f056-776a-4676-9e86-7e6c147c335f",
                       "_3c7cd802-43fc-44af-9b0f-4a390ec7b17c",
                       "commonsdata"
                   };
        }

        /// <summary>
        /// Loads up to four images from the folder Preferencias\imagenesInformes under the
        /// application property RutaGioconda. Each image that exists replaces the matching default
        /// property, and a missing file leaves the previous value untouched. Each file is copied
        /// fully into memory so that the FileStream can close at once and the file is not held
        /// open. The MemoryStream is not disposed here, because it stays the image's StreamSource.
        /// </summary>
        public static void EstablecerCabeceraPieDefault()
        {
            // The property is cast to string and concatenated directly, so it must end with a path
            // separator. If the property is null, the concatenation yields only the relative
            // suffix and the lookup runs against the current directory. A non-string value throws
            // InvalidCastException.
            var ruta = (string)(Application.Current.Properties["RutaGioconda"]) + @"Preferencias\imagenesInformes";
            // Each name starts with a backslash so that ruta + archivo forms the full path. The
            // same strings serve as the switch labels below, so both places must match exactly.
            string[] archivos = { @"\EncabezadoV.jpg", @"\EncabezadoH.jpg", @"\PieV.jpg", @"\PieH.jpg"};
            foreach (var archivo in archivos)
            {
                if (File.Exists(ruta + archivo))
                {
                    var ms = new MemoryStream();
                    using (var fs = new FileStream(ruta + archivo, FileMode.Open))
                    {
                        fs.CopyTo(ms);
                    }
                    var bi = new BitmapImage();
                    bi.BeginInit();
                    bi.StreamSource = ms;
                    // CopyTo leaves ms at its end. The position goes back to 0 before EndInit so
                    // the image is decoded from the first byte.
                    ms.Position = 0;
                    bi.EndInit();
                    switch (archivo)
                    {
                        case @"\EncabezadoV.jpg":
                            // Disposes the stream of the image being replaced, which was created
                            // by an earlier call here. Any image assigned to these properties from
                            // elsewhere must also carry a StreamSource, since this line
                            // dereferences it.
                            if (CabeceraVerticalDefault != null)
                            {
                                CabeceraVerticalDefault.StreamSource.Dispose();
                            }
                            CabeceraVerticalDefault = bi;
                            break;
                        case @"\EncabezadoH.jpg":
                            if (CabeceraHorizontalDefault != null)
                            {
                                CabeceraHorizontalDefault.StreamSource.Dispose();
                            }
                            CabeceraHorizontalDefault = bi;
                            break;
                        case @"\PieV.jpg":
                            if (PieVerticalDefault != null)
                            {
                                PieVerticalDefault.StreamSource.Dispose();
                            }
                            PieVerticalDefault = bi;
                            break;
                        case @"\PieH.jpg":
                            if (PieHorizontalDefault != null)
                            {
                                PieHorizontalDefault.StreamSource.Dispose();
                            }
                            PieHorizontalDefault = bi;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns Visible when the value fails the check, so an error marker bound to the result
        /// appears, and Hidden when the value passes. A null value returns Hidden whatever the
        /// type. The type defaults to String.
        /// </summary>
        public static Visibility RequiredFieldValidator(object value, TipoDatos tipoDatos = TipoDatos.String)
        {
            Visibility isValid = Visibility.Hidden;

            if (value != null)
            {
                switch (tipoDatos)
                {
                    case TipoDatos.Entero:
                        try
                        {
                            double validate = Convert.ToDouble(value.ToString().Trim());
                            isValid = Visibility.Hidden;
                        }
                        catch
                        {
                            isValid = Visibility.Visible;
                        }
                        break;

                    // Trimming first makes text made only of whitespace count as empty, which
                    // gives Visible.
                    case TipoDatos.String:
                        if (string.IsNullOrEmpty(value.ToString().Trim()))
                            isValid = Visibility.Visible;
                        else
                            isValid = Visibility.Hidden;

                        break;

                    case TipoDatos.Email:
                        var r = new Regex(@"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
                        if (!r.IsMatch(value.ToString().Trim()))
                            isValid = Visibility.Visible;
                        else
                            isValid = Visibility.Hidden;
                        break;

                    // Parsed with Convert.ToDateTime in the current culture. Text that does not
                    // parse, including an empty string, throws FormatException and gives Visible.
                    case TipoDatos.Fecha:
                        try
                        {
                            DateTime validate = DateTime.MinValue;
                            validate = Convert.ToDateTime(value.ToString().Trim());
                            isValid = Visibility.Hidden;
                        }
                        catch
                        {
                            isValid = Visibility.Visible;
                        }
                        break;

                    // Ruta has no check, so the result stays Hidden for any non-null value.
                    case TipoDatos.Ruta:
                        break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Appends 240 ComboForBinding items without clearing the combo first, so a second call on
        /// the same control duplicates the list. España comes first and the rest follow
        /// alphabetically by Spanish name. Each item's Value holds the shown name and its Name
        /// holds the three-letter code.
        /// </summary>
        public static void RellenarComboPaises(ComboBox NombreComboBox)
        {
            NombreComboBox.Items.Add(new ComboForBinding("España", "ESP"));
            NombreComboBox.Items.Add(new ComboForBinding("Afganistán", "AFG"));
            NombreComboBox.Items.Add(new ComboForBinding("Albania", "ALB"));
            NombreComboBox.Items.Add(new ComboForBinding("Alemania", "DEU"));
            NombreComboBox.Items.Add(new ComboForBinding("Andorra", "AND"));
            NombreComboBox.Items.Add(new ComboForBinding("Angola", "AGO"));
            NombreComboBox.Items.Add(new ComboForBinding("Anguilla", "AIA"));
            NombreComboBox.Items.Add(new ComboForBinding("Antártida", "ATA"));
            NombreComboBox.Items.Add(new ComboForBinding("Antigua y Barbuda", "ATG"));
            NombreComboBox.Items.Add(new ComboForBinding("Antillas Holandesas", "ANT"));
            NombreComboBox.Items.Add(new ComboForBinding("Arabia Saudí", "SAU"));
            NombreComboBox.Items.Add(new ComboForBinding("Argelia", "DZA"));
            NombreComboBox.Items.Add(new ComboForBinding("Argentina", "ARG"));
            NombreComboBox.Items.Add(new ComboForBinding("Armenia", "ARM"));
            NombreComboBox.Items.Add(new ComboForBinding("Aruba", "ABW"));
            NombreComboBox.Items.Add(new ComboForBinding("ARY Macedonia", "MKD"));
            NombreComboBox.Items.Add(new ComboForBinding("Australia", "AUS"));
            NombreComboBox.Items.Add(new ComboForBinding("Austria", "AUT"));
            NombreComboBox.Items.Add(new ComboForBinding("Azerbaiyán", "AZE"));
            NombreComboBox.Items.Add(new ComboForBinding("Bahamas", "BHS"));
            NombreComboBox.Items.Add(new ComboForBinding("Bahréin", "BHR"));
            NombreComboBox.Items.Add(new ComboForBinding("Bangladesh", "BGD"));
            NombreComboBox.Items.Add(new ComboForBinding("Barbados", "BRB"));
            NombreComboBox.Items.Add(new ComboForBinding("Bélgica", "BEL"));
            NombreComboBox.Items.Add(new ComboForBinding("Belice", "BLZ"));
            NombreComboBox.Items.Add(new ComboForBinding("Benin", "BEN"));
            NombreComboBox.Items.Add(new ComboForBinding("Bermudas", "BMU"));
            NombreComboBox.Items.Add(new ComboForBinding("Bhután", "BTN"));
            NombreComboBox.Items.Add(new ComboForBinding("Bielorrusia", "BLR"));
            NombreComboBox.Items.Add(new ComboForBinding("Bolivia", "BOL"));
            NombreComboBox.Items.Add(new ComboForBinding("Bosnia y Herzegovina", "BIH"));
            NombreComboBox.Items.Add(new ComboForBinding("Botsuana", "BWA"));
            NombreComboBox.Items.Add(new ComboForBinding("Brasil", "BRA"));
            NombreComboBox.Items.Add(new ComboForBinding("Brunéi", "BRN"));
            NombreComboBox.Items.Add(new ComboForBinding("Bulgaria", "BGR"));
            NombreComboBox.Items.Add(new ComboForBinding("Burkina Faso", "BFA"));
            NombreComboBox.Items.Add(new ComboForBinding("Burundi", "BDI"));
            NombreComboBox.Items.Add(new ComboForBinding("Cabo Verde", "CPV"));
            NombreComboBox.Items.Add(new ComboForBinding("Camboya", "KHM"));
            NombreComboBox.Items.Add(new ComboForBinding("Camerún", "CMR"));
            NombreComboBox.Items.Add(new ComboForBinding("Canadá", "CAN"));
            NombreComboBox.Items.Add(new ComboForBinding("Chad", "TCD"));
            NombreComboBox.Items.Add(new ComboForBinding("Chile", "CHL"));
            NombreComboBox.Items.Add(new ComboForBinding("China", "CHN"));
            NombreComboBox.Items.Add(new ComboForBinding("Chipre", "CYP"));
            NombreComboBox.Items.Add(new ComboForBinding("Ciudad del Vaticano", "VAT"));
            NombreComboBox.Items.Add(new ComboForBinding("Colombia", "COL"));
            NombreComboBox.Items.Add(new ComboForBinding("Comoras", "COM"));
            NombreComboBox.Items.Add(new ComboForBinding("Congo", "COG"));
            NombreComboBox.Items.Add(new ComboForBinding("Corea del Norte", "PRK"));
            NombreComboBox.Items.Add(new ComboForBinding("Corea del Sur", "KOR"));
            NombreComboBox.Items.Add(new ComboForBinding("Costa de Marfil", "CIV"));
            NombreComboBox.Items.Add(new ComboForBinding("Costa Rica", "CRI"));
            NombreComboBox.Items.Add(new ComboForBinding("Croacia", "HRV"));
            NombreComboBox.Items.Add(new ComboForBinding("Cuba", "CUB"));
            NombreComboBox.Items.Add(new ComboForBinding("Dinamarca", "DNK"));
            NombreComboBox.Items.Add(new ComboForBinding("Dominica", "DMA"));
            NombreComboBox.Items.Add(new ComboForBinding("Ecuador", "ECU"));
            NombreComboBox.Items.Add(new ComboForBinding("Egipto", "EGY"));
            NombreComboBox.Items.Add(new ComboForBinding("El Salvador", "SLV"));
            NombreComboBox.Items.Add(new ComboForBinding("Emiratos Árabes Unidos", "ARE"));
            NombreComboBox.Items.Add(new ComboForBinding("Eritrea", "ERI"));
            NombreComboBox.Items.Add(new ComboForBinding("Eslovaquia", "SVK"));
            NombreComboBox.Items.Add(new ComboForBinding("Eslovenia", "SVN"));
            NombreComboBox.Items.Add(new ComboForBinding("Estados Unidos", "USA"));
            NombreComboBox.Items.Add(new ComboForBinding("Estonia", "EST"));
            NombreComboBox.Items.Add(new ComboForBinding("Etiopía", "ETH"));
            NombreComboBox.Items.Add(new ComboForBinding("Filipinas", "PHL"));
            NombreComboBox.Items.Add(new ComboForBinding("Finlandia", "FIN"));
            NombreComboBox.Items.Add(new ComboForBinding("Fiyi", "FJI"));
            NombreComboBox.Items.Add(new ComboForBinding("Francia", "FRA"));
            NombreComboBox.Items.Add(new ComboForBinding("Gabón", "GAB"));
            NombreComboBox.Items.Add(new ComboForBinding("Gambia", "GMB"));
            NombreComboBox.Items.Add(new ComboForBinding("Georgia", "GEO"));
            NombreComboBox.Items.Add(new ComboForBinding("Ghana", "GHA"));
            NombreComboBox.Items.Add(new ComboForBinding("Gibraltar", "GIB"));
            NombreComboBox.Items.Add(new ComboForBinding("Granada", "GRD"));
            NombreComboBox.Items.Add(new ComboForBinding("Grecia", "GRC"));
            NombreComboBox.Items.Add(new ComboForBinding("Groenlandia", "GRL"));
            NombreComboBox.Items.Add(new ComboForBinding("Guadalupe", "GLP"));
            NombreComboBox.Items.Add(new ComboForBinding("Guam", "GUM"));
            NombreComboBox.Items.Add(new ComboForBinding("Guatemala", "GTM"));
            NombreComboBox.Items.Add(new ComboForBinding("Guayana Francesa", "GUF"));
            NombreComboBox.Items.Add(new ComboForBinding("Guinea", "GIN"));
            NombreComboBox.Items.Add(new ComboForBinding("Guinea Ecuatorial", "GNQ"));
            NombreComboBox.Items.Add(new ComboForBinding("Guinea-Bissau", "GNB"));
            NombreComboBox.Items.Add(new ComboForBinding("Guyana", "GUY"));
            NombreComboBox.Items.Add(new ComboForBinding("Haití", "HTI"));
            NombreComboBox.Items.Add(new ComboForBinding("Honduras", "HND"));
            NombreComboBox.Items.Add(new ComboForBinding("Hong Kong", "HKG"));
            NombreComboBox.Items.Add(new ComboForBinding("Hungría", "HUN"));
            NombreComboBox.Items.Add(new ComboForBinding("India", "IND"));
            NombreComboBox.Items.Add(new ComboForBinding("Indonesia", "IDN"));
            NombreComboBox.Items.Add(new ComboForBinding("Irán", "IRN"));
            NombreComboBox.Items.Add(new ComboForBinding("Iraq", "IRQ"));
            NombreComboBox.Items.Add(new ComboForBinding("Irlanda", "IRL"));
            NombreComboBox.Items.Add(new ComboForBinding("Isla Bouvet", "BVT"));
            NombreComboBox.Items.Add(new ComboForBinding("Isla de Navidad", "CXR"));
            NombreComboBox.Items.Add(new ComboForBinding("Isla Norfolk", "NFK"));
            NombreComboBox.Items.Add(new ComboForBinding("Islandia", "ISL"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Caimán", "CYM"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Cocos", "CCK"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Cook", "COK"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Feroe", "FRO"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Georgias del Sur y Sandwich del Sur", "SGS"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Gland", "ALA"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Heard y McDonald", "HMD"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Malvinas", "FLK"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Marianas del Norte", "MNP"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Marshall", "MHL"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Pitcairn", "PCN"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Salomón", "SLB"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Turcas y Caicos", "TCA"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas ultramarinas de Estados Unidos", "UMI"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Vírgenes Británicas", "VGB"));
            NombreComboBox.Items.Add(new ComboForBinding("Islas Vírgenes de los Estados Unidos", "VIR"));
            NombreComboBox.Items.Add(new ComboForBinding("Israel", "ISR"));
            NombreComboBox.Items.Add(new ComboForBinding("Italia", "ITA"));
            NombreComboBox.Items.Add(new ComboForBinding("Jamaica", "JAM"));
            NombreComboBox.Items.Add(new ComboForBinding("Japón", "JPN"));
            NombreComboBox.Items.Add(new ComboForBinding("Jordania", "JOR"));
            NombreComboBox.Items.Add(new ComboForBinding("Kazajstán", "KAZ"));
            NombreComboBox.Items.Add(new ComboForBinding("Kenia", "KEN"));
            NombreComboBox.Items.Add(new ComboForBinding("Kirguistán", "KGZ"));
            NombreComboBox.Items.Add(new ComboForBinding("Kiribati", "KIR"));
            NombreComboBox.Items.Add(new ComboForBinding("Kuwait", "KWT"));
            NombreComboBox.Items.Add(new ComboForBinding("Laos", "LAO"));
            NombreComboBox.Items.Add(new ComboForBinding("Lesotho", "LSO"));
            NombreComboBox.Items.Add(new ComboForBinding("Letonia", "LVA"));
            NombreComboBox.Items.Add(new ComboForBinding("Líbano", "LBN"));
            NombreComboBox.Items.Add(new ComboForBinding("Liberia", "LBR"));
            NombreComboBox.Items.Add(new ComboForBinding("Libia", "LBY"));
            NombreComboBox.Items.Add(new ComboForBinding("Liechtenstein", "LIE"));
            NombreComboBox.Items.Add(new ComboForBinding("Lituania", "LTU"));
            NombreComboBox.Items.Add(new ComboForBinding("Luxemburgo", "LUX"));
            NombreComboBox.Items.Add(new ComboForBinding("Macao", "MAC"));
            NombreComboBox.Items.Add(new ComboForBinding("Madagascar", "MDG"));
            NombreComboBox.Items.Add(new ComboForBinding("Malasia", "MYS"));
            NombreComboBox.Items.Add(new ComboForBinding("Malawi", "MWI"));
            NombreComboBox.Items.Add(new ComboForBinding("Maldivas", "MDV"));
            NombreComboBox.Items.Add(new ComboForBinding("Malí", "MLI"));
            NombreComboBox.Items.Add(new ComboForBinding("Malta", "MLT"));
            NombreComboBox.Items.Add(new ComboForBinding("Marruecos", "MAR"));
            NombreComboBox.Items.Add(new ComboForBinding("Martinica", "MTQ"));
            NombreComboBox.Items.Add(new ComboForBinding("Mauricio", "MUS"));
            NombreComboBox.Items.Add(new ComboForBinding("Mauritania", "MRT"));
            NombreComboBox.Items.Add(new ComboForBinding("Mayotte", "MYT"));
            NombreComboBox.Items.Add(new ComboForBinding("México", "MEX"));
            NombreComboBox.Items.Add(new ComboForBinding("Micronesia", "FSM"));
            NombreComboBox.Items.Add(new ComboForBinding("Moldavia", "MDA"));
            NombreComboBox.Items.Add(new ComboForBinding("Mónaco", "MCO"));
            NombreComboBox.Items.Add(new ComboForBinding("Mongolia", "MNG"));
            NombreComboBox.Items.Add(new ComboForBinding("Montserrat", "MSR"));
            NombreComboBox.Items.Add(new ComboForBinding("Mozambique", "MOZ"));
            NombreComboBox.Items.Add(new ComboForBinding("Myanmar", "MMR"));
            NombreComboBox.Items.Add(new ComboForBinding("Namibia", "NAM"));
            NombreComboBox.Items.Add(new ComboForBinding("Nauru", "NRU"));
            NombreComboBox.Items.Add(new ComboForBinding("Nepal", "NPL"));
            NombreComboBox.Items.Add(new ComboForBinding("Nicaragua", "NIC"));
            NombreComboBox.Items.Add(new ComboForBinding("Níger", "NER"));
            NombreComboBox.Items.Add(new ComboForBinding("Nigeria", "NGA"));
            NombreComboBox.Items.Add(new ComboForBinding("Niue", "NIU"));
            NombreComboBox.Items.Add(new ComboForBinding("Noruega", "NOR"));
            NombreComboBox.Items.Add(new ComboForBinding("Nueva Caledonia", "NCL"));
            NombreComboBox.Items.Add(new ComboForBinding("Nueva Zelanda", "NZL"));
            NombreComboBox.Items.Add(new ComboForBinding("Omán", "OMN"));
            NombreComboBox.Items.Add(new ComboForBinding("Países Bajos", "NLD"));
            NombreComboBox.Items.Add(new ComboForBinding("Pakistán", "PAK"));
            NombreComboBox.Items.Add(new ComboForBinding("Palau", "PLW"));
            NombreComboBox.Items.Add(new ComboForBinding("Palestina", "PSE"));
            NombreComboBox.Items.Add(new ComboForBinding("Panamá", "PAN"));
            NombreComboBox.Items.Add(new ComboForBinding("Papúa Nueva Guinea", "PNG"));
            NombreComboBox.Items.Add(new ComboForBinding("Paraguay", "PRY"));
            NombreComboBox.Items.Add(new ComboForBinding("Perú", "PER"));
            NombreComboBox.Items.Add(new ComboForBinding("Polinesia Francesa", "PYF"));
            NombreComboBox.Items.Add(new ComboForBinding("Polonia", "POL"));
            NombreComboBox.Items.Add(new ComboForBinding("Portugal", "PRT"));
            NombreComboBox.Items.Add(new ComboForBinding("Puerto Rico", "PRI"));
            NombreComboBox.Items.Add(new ComboForBinding("Qatar", "QAT"));
            NombreComboBox.Items.Add(new ComboForBinding("Reino Unido", "GBR"));
            NombreComboBox.Items.Add(new ComboForBinding("República Centroafricana", "CAF"));
            NombreComboBox.Items.Add(new ComboForBinding("República Checa", "CZE"));
            NombreComboBox.Items.Add(new ComboForBinding("República Democrática del Congo", "COD"));
            NombreComboBox.Items.Add(new ComboForBinding("República Dominicana", "DOM"));
            NombreComboBox.Items.Add(new ComboForBinding("Reunión", "REU"));
            NombreComboBox.Items.Add(new ComboForBinding("Ruanda", "RWA"));
            NombreComboBox.Items.Add(new ComboForBinding("Rumania", "ROU"));
            NombreComboBox.Items.Add(new ComboForBinding("Rusia", "RUS"));
            NombreComboBox.Items.Add(new ComboForBinding("Sahara Occidental", "ESH"));
            NombreComboBox.Items.Add(new ComboForBinding("Samoa", "WSM"));
            NombreComboBox.Items.Add(new ComboForBinding("Samoa Americana", "ASM"));
            NombreComboBox.Items.Add(new ComboForBinding("San Cristóbal y Nevis", "KNA"));
            NombreComboBox.Items.Add(new ComboForBinding("San Marino", "SMR"));
            NombreComboBox.Items.Add(new ComboForBinding("San Pedro y Miquelón", "SPM"));
            NombreComboBox.Items.Add(new ComboForBinding("San Vicente y las Granadinas", "VCT"));
            NombreComboBox.Items.Add(new ComboForBinding("Santa Helena", "SHN"));
            NombreComboBox.Items.Add(new ComboForBinding("Santa Lucía", "LCA"));
            NombreComboBox.Items.Add(new ComboForBinding("Santo Tomé y Príncipe", "STP"));
            NombreComboBox.Items.Add(new ComboForBinding("Senegal", "SEN"));
            NombreComboBox.Items.Add(new ComboForBinding("Serbia y Montenegro", "SCG"));
            NombreComboBox.Items.Add(new ComboForBinding("Seychelles", "SYC"));
            NombreComboBox.Items.Add(new ComboForBinding("Sierra Leona", "SLE"));
            NombreComboBox.Items.Add(new ComboForBinding("Singapur", "SGP"));
            NombreComboBox.Items.Add(new ComboForBinding("Siria", "SYR"));
            NombreComboBox.Items.Add(new ComboForBinding("Somalia", "SOM"));
            NombreComboBox.Items.Add(new ComboForBinding("Sri Lanka", "LKA"));
            NombreComboBox.Items.Add(new ComboForBinding("Suazilandia", "SWZ"));
            NombreComboBox.Items.Add(new ComboForBinding("Sudáfrica", "ZAF"));
            NombreComboBox.Items.Add(new ComboForBinding("Sudán", "SDN"));
            NombreComboBox.Items.Add(new ComboForBinding("Suecia", "SWE"));
            NombreComboBox.Items.Add(new ComboForBinding("Suiza", "CHE"));
            NombreComboBox.Items.Add(new ComboForBinding("Surinam", "SUR"));
            NombreComboBox.Items.Add(new ComboForBinding("Svalbard y Jan Mayen", "SJM"));
            NombreComboBox.Items.Add(new ComboForBinding("Tailandia", "THA"));
            NombreComboBox.Items.Add(new ComboForBinding("Taiwán", "TWN"));
            NombreComboBox.Items.Add(new ComboForBinding("Tanzania", "TZA"));
            NombreComboBox.Items.Add(new ComboForBinding("Tayikistán", "TJK"));
            NombreComboBox.Items.Add(new ComboForBinding("Territorio Británico del Océano Índico", "IOT"));
            NombreComboBox.Items.Add(new ComboForBinding("Territorios Australes Franceses", "ATF"));
            NombreComboBox.Items.Add(new ComboForBinding("Timor Oriental", "TLS"));
            NombreComboBox.Items.Add(new ComboForBinding("Togo", "TGO"));
            NombreComboBox.Items.Add(new ComboForBinding("Tokelau", "TKL"));
            NombreComboBox.Items.Add(new ComboForBinding("Tonga", "TON"));
            NombreComboBox.Items.Add(new ComboForBinding("Trinidad y Tobago", "TTO"));
            NombreComboBox.Items.Add(new ComboForBinding("Túnez", "TUN"));
            NombreComboBox.Items.Add(new ComboForBinding("Turkmenistán", "TKM"));
            NombreComboBox.Items.Add(new ComboForBinding("Turquía", "TUR"));
            NombreComboBox.Items.Add(new ComboForBinding("Tuvalu", "TUV"));
            NombreComboBox.Items.Add(new ComboForBinding("Ucrania", "UKR"));
            NombreComboBox.Items.Add(new ComboForBinding("Uganda", "UGA"));
            NombreComboBox.Items.Add(new ComboForBinding("Uruguay", "URY"));
            NombreComboBox.Items.Add(new ComboForBinding("Uzbekistán", "UZB"));
            NombreComboBox.Items.Add(new ComboForBinding("Vanuatu", "VUT"));
            NombreComboBox.Items.Add(new ComboForBinding("Venezuela", "VEN"));
            NombreComboBox.Items.Add(new ComboForBinding("Vietnam", "VNM"));
            NombreComboBox.Items.Add(new ComboForBinding("Wallis y Futuna", "WLF"));
            NombreComboBox.Items.Add(new ComboForBinding("Yemen", "YEM"));
            NombreComboBox.Items.Add(new ComboForBinding("Yibuti", "DJI"));
            NombreComboBox.Items.Add(new ComboForBinding("Zambia", "ZMB"));
            NombreComboBox.Items.Add(new ComboForBinding("Zimbabue", "ZWE"));

            // Shows the Spanish name. SelectedValuePath is not set here, so SelectedValue and
            // SelectedItem both return the ComboForBinding object, and the code must be read from
            // its Name.
            NombreComboBox.DisplayMemberPath = "Value";
        }

        #region Serializar y Deserializar

        /// <summary>
        /// Writes the object to path with BinaryFormatter in binary form, not XML. The object and
        /// everything it references must be serializable, or GuardarXML throws.
        /// </summary>
        public static void SerializeObject(object objeto, string path)
        {
            GuardarXML(objeto, path);
        }

        /// <summary>
        /// Returns null rather than throwing when the file is missing or cannot be read back. A
        /// caller cannot tell that case from a stored null.
        /// </summary>
        public static object DeserializeObject(string path)
        {
            return LeerXML(path);
        }

        /// <summary>
        /// FileMode.Create makes the file or truncates it before serializing. On failure the file
        /// may be left empty or partly written, and it is still closed in finally. Only
        /// SerializationException is logged here, and any other exception, such as an IO error,
        /// goes to the caller unlogged.
        /// </summary>
        private static void GuardarXML(object objeto, string path)
        {
            var fileStream = new FileStream(path, FileMode.Create);
            try
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(fileStream, objeto);
                Log.AddEntry("Serialización de objeto en " + path, LogType.Default, VerboseMode.Extended);
            }
            catch (System.Runtime.Serialization.SerializationException ex)
            {
                // The log text becomes the message, a new line, then the exception's text. With
                // code 0 the entry kind falls back to Log's DefaultEntryType, and the text is also
                // mailed when Log enables error mail.
                GenericLog<Log>.AddException(ex, "Error en la serialización: ");
                // A bare throw rethrows the same exception with its stack trace, so callers of
                // SerializeObject still see the failure after it has been logged.
                throw;
            }
            finally
            {
                fileStream.Close();
            }

        }

        /// <summary>
        /// Serializes to memory with no catch, so an object that cannot be serialized throws to the
        /// caller. stream.ToArray() here calls MemoryStream's own instance method, not the ToArray
        /// extension above, because C# prefers instance methods over extension methods.
        /// </summary>
        public static byte[] SerializeObject(object objeto)
        {
            byte[] res = null;
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, objeto);
                res = stream.ToArray();
            }

            return res;
        }

        /// <summary>
        /// Hands the StreamReader's underlying FileStream to BinaryFormatter, so the raw bytes go
        /// straight to the formatter. The catch-all returns null for any failure: a missing file, a
        /// locked file, bad data or a type that cannot be loaded.
        /// </summary>
        private static object LeerXML(string path)
        {
            try
            {
                using (var stream = new StreamReader(path))
                {
                    var objeto = new BinaryFormatter().Deserialize(stream.BaseStream);
                    stream.Close();
                    return objeto;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Any failure returns null, including a null bytes argument, which makes the MemoryStream
        /// constructor throw inside the try.
        /// </summary>
        public static object DeserializeObject(byte[] bytes)
        {
            try
            {
                using (var stream = new MemoryStream(bytes))
                {
                    var res = new BinaryFormatter().Deserialize(stream);
                    stream.Close();
                    return res;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Encoding.ASCII turns every non-ASCII character into '?', so strings that differ only in
        /// such characters, for example "año" and "a?o", give the same hash. A null Value throws
        /// ArgumentNullException.
        /// </summary>
        public static string HashString(string Value)
        {
            return HashString(Encoding.ASCII.GetBytes(Value));
        }

        /// <summary>
        /// MD5 gives 16 bytes, written as 32 hex characters, two per byte, so byte 0x0A becomes
        /// "0a". An empty array still yields a full 32-character result. A new hash provider is
        /// made per call and not disposed.
        /// </summary>
        public static string HashString(this byte[] bytes)
        {
            var md5 = new MD5CryptoServiceProvider();
            var hash = md5.ComputeHash(bytes);
            var retval = "";
            for (var i = 0; i < hash.Length; ++i) retval += hash[i].ToString("x2").ToLower();
            return retval;
        }

        /// <summary>
        /// Hashes from the stream's current position to its end and leaves the stream at the end. A
        /// caller wanting the whole content must set Position to 0 first, and must rewind again
        /// before reading the stream once more.
        /// </summary>
        public static string HashString(Stream stream)
        {
            var md5 = new MD5CryptoServiceProvider();
            var hash = md5.ComputeHash(stream);
            var retval = "";
            for (var i = 0; i < hash.Length; ++i) retval += hash[i].ToString("x2").ToLower();
            return retval;
        }
        #endregion


        /// <summary>
        /// Holds a display text and a code. RellenarComboPaises passes the country name as value
        /// and the three-letter code as name, and both are read-only after construction.
        /// </summary>
        public class ComboForBinding
        {
            public ComboForBinding(string value, string name)
            {
                Value = value;
                Name = name;
            }
            public string Value { get; private set; }
            public string Name { get; private set; }
        }

        /// <summary>
        /// Selects the check in RequiredFieldValidator. Entero accepts any number that parses as a
        /// double, and Ruta has no check at all.
        /// </summary>
        public enum TipoDatos
        {
            Fecha,
            Ruta,
            Email,
            String,
            Entero
        }

        #region Recuperar Conexión
        public delegate void ConexionRecuperada();
        /// <summary>
        /// A static event, so subscribers stay referenced for the life of the application unless
        /// they remove their handler.
        /// </summary>
        public static event ConexionRecuperada EventoConexionRecuperada;
        /// <summary>
        /// Handlers run synchronously on the caller's thread. An exception in one of them leaves
        /// RecuperarConexion before the flags are reset.
        /// </summary>
        private static void OnConexionRecuperada()
        {
            if (EventoConexionRecuperada != null)
            {
                EventoConexionRecuperada();
            }
        }
        /// <summary>
        /// Acts only while ModoSinConexion is true. If only ExisteConexion is false, nothing
        /// happens. Subscribers are notified first and the flags are reset afterwards, so handlers
        /// still see ModoSinConexion true and ExisteConexion unchanged. EstaRecuperando is not
        /// touched.
        /// </summary>
        public static void RecuperarConexion()
        {
            if (ModoSinConexion)
            {
                OnConexionRecuperada();
                ModoSinConexion = false;
                ExisteConexion = true;
            }
        }

        #endregion
    }
}
