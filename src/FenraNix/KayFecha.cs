/*
 * Date field wrapping a WPF DatePicker that keeps its text in a dd/mm/yyyy mask, with
 * underscores for missing digits. Preview key handlers let only digits, editing keys, Tab and
 * Ctrl+V through, and Enter runs CorregirFecha to clamp the typed date and commit it. On Loaded,
 * or on the first mouse entry, the code reaches the picker's private _textBox by reflection and
 * hooks its TextChanged event. There each keystroke is rebuilt through MontarFechaCorrecta and
 * validated, and Unloaded removes these hooks. Each committed date is mirrored into the
 * SelectedDate dependency property and raised through ChangedDate.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Lógica de interacción para Kayfecha.xaml
    /// </summary>
    public partial class KayFecha : UserControl
    {
        /// <summary>
        /// Copies the event to a local and mirrors the picker's date into SelectedDate even when it
        /// is null. ChangedDate is raised only for a non-null date, so listeners never see a
        /// cleared date.
        /// </summary>
        private void OnChangedDate()
        {
            ChangedDateEvent theEvent = ChangedDate;
            SelectedDate = calendar.SelectedDate;
            if (theEvent != null)
                if (calendar.SelectedDate != null)
                    theEvent(calendar.SelectedDate.Value);
        }

        public delegate void ChangedDateEvent(DateTime dateTime);

        public event ChangedDateEvent ChangedDate;

        /// <summary>
        /// Fires for calendar picks and for programmatic changes of calendar.SelectedDate,
        /// including those made by CorregirFecha.
        /// </summary>
        private void CalendarSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            OnChangedDate();
        }

        /// <summary>
        /// Clears the Ctrl flag on release, so V is accepted only while a Ctrl key is held.
        /// </summary>
        private void CampoEdadKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                _isPulsedControl = false;
        }

        /// <summary>
        /// Set by Ctrl key-down and cleared by Ctrl key-up; it lets CampoEdadKeyDown allow V for
        /// pasting.
        /// </summary>
        private bool _isPulsedControl = false;

        /// <summary>
        /// Controla las teclas, solo se permite tab, submit, números y CTRV-V para pegar la fecha
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CampoEdadKeyDown(object sender, KeyEventArgs e)
        {
            // Digits from both key rows, Delete, Backspace, Left, Right and Tab go through to the
            // text box; Ctrl only arms the paste flag.
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Delete || e.Key == Key.Back || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab)
                e.Handled = false;                                  // Letras permitidas
            else if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                _isPulsedControl = true;
            else if (e.Key == Key.V && _isPulsedControl)
            { //// Si se esta pulsado control y la letra es v
                // Moving the selection start to 0 places the pasted text at the front, which
                // DateTextBoxTextChanged relies on when it keeps the first ten characters of a
                // ten-character paste at offset 0.
                e.Handled = false;                                  // Letras permitidas
                ((System.Windows.Controls.TextBox)e.OriginalSource).SelectionStart = 0;
            }
            else
                e.Handled = true;                                   // Letras sin uso no se permiten
            // Return is not in the allowed list, so it is marked handled above, yet it still
            // triggers the clamp-and-commit of the typed date.
            if (e.Key == Key.Return)
                this.CorregirFecha(this.calendar);
            SetOnlyNumbers();

        }

        /// <summary>
        /// Removes every slash, so 12/05/2020 becomes 12052020.
        /// </summary>
        private static string ExtractNumbers(string text)
        {
            return text.Replace("/", "");
        }

        /// <summary>
        /// Corrige los límites de la fecha escrita a mano
        /// </summary>
        /// <param name="datePicker"></param>
        private void CorregirFecha(System.Windows.Controls.DatePicker datePicker)
        {
            // The bare mask means nothing has been typed, so there is nothing to clamp or commit.
            if (this.TextDate == "__/__/____")
            {
                return;
            }

            // A part that is missing or not a number falls back to day 1, month 1 or year 1950
            // through the catch blocks, since indexing a missing part also throws.
            string[] partes = datePicker.Text.Split('/');
            int dia;
            try
            {
                dia = Convert.ToInt32(partes[0]);
            }
            catch
            {
                dia = 1;
            }

            int mes;
            try
            {
                mes = Convert.ToInt32(partes[1]);
            }
            catch
            {
                mes = 1;
            }

            int anyo;
            try
            {
                anyo = Convert.ToInt32(partes[2]);
            }
            catch
            {
                anyo = 1950;
            }
            // Year and month are fixed before the day because the day limit depends on both: year
            // at least 1950, month 1..12, day 1..days in that month. So 31/02/2023 becomes
            // 28/02/2023 and 31/02/2024 becomes 29/02/2024.
            if (anyo < 1950)
                anyo = 1950;

            if (mes == 0)
                mes = 1;
            else if (mes > 12)
                mes = 12;

            if (dia == 0)
                dia = 1;
            else if (dia > (DateTime.DaysInMonth(anyo, mes)))
                dia = DateTime.DaysInMonth(anyo, mes);

            // Rewrites the text zero-padded, so 5/3/2021 becomes 05/03/2021.
            datePicker.Text = dia.ToString("D2") + "/" + mes.ToString("D2") + "/" + anyo.ToString("D4");
            // Commits the date only when it differs from the current selection, so pressing Enter
            // again on the same date does not notify again.
            if (calendar.SelectedDate == null || calendar.SelectedDate.Value.CompareTo(new DateTime(anyo, mes, dia)) != 0)
            {
                calendar.SelectedDate = new DateTime(anyo, mes, dia);
                this.OnChangedDate();
            }
        }

        private void SetOnlyNumbers()
        {
            for (int i = 0; i < calendar.Text.Length - 1; i++)
                if (calendar.Text[i].Equals("/"))
                    calendar.Text.Remove(i, 1);
        }

        /// <summary>
        /// Reads and writes the picker's text directly; the setter skips equal values, so no
        /// redundant TextChanged is raised.
        /// </summary>
        public string TextDate
        {
            get
            {
                return calendar.Text;
            }
            set
            {
                if (this.calendar.Text != value)
                    this.calendar.Text = value;
            }
        }

        /// <summary>
        /// Starts with no date and defers the text-box hook to Loaded, because the reflected inner
        /// text box exists only once the picker's template has been applied.
        /// </summary>
        public KayFecha()
        {
            InitializeComponent();

            calendar.SelectedDate = null;

            calendar.Loaded += this.CalendarLoaded;
            // MouseEnter retries the hook without setting the watermark, which covers a picker
            // whose text box was not yet available at Loaded.
            calendar.MouseEnter += this.CalendarMouseEnter;
            this.Unloaded += this.KayFechaUnloaded;
        }

        private void CalendarMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.AssociateTextChange(sender, false);
        }

        /// <summary>
        /// Removes the Loaded and Unloaded subscriptions and the reflected TextChanged hook. It
        /// also clears _isLoaded, so a later AssociateTextChange can hook again.
        /// </summary>
        private void KayFechaUnloaded(object sender, RoutedEventArgs e)
        {
            calendar.Loaded -= this.CalendarLoaded;
            this.Unloaded -= this.KayFechaUnloaded;
            _isLoaded = false;
            FieldInfo fi = calendar.GetType().GetField("_textBox", BindingFlags.NonPublic | BindingFlags.Instance);
            if (fi != null)
            {
                DatePickerTextBox datePickerTextBox = (DatePickerTextBox)fi.GetValue(calendar);
                if (datePickerTextBox != null)
                    datePickerTextBox.TextChanged -= DateTextBoxTextChanged;
            }
        }

        /// <summary>
        /// True once TextChanged is hooked on the inner text box; it stops Loaded and MouseEnter
        /// from hooking it twice.
        /// </summary>
        private bool _isLoaded;

        private void CalendarLoaded(object sender, RoutedEventArgs e)
        {
            this.AssociateTextChange(sender);
        }

        /// <summary>
        /// Each reflection step returns quietly if the private field, the text box or the Watermark
        /// property is absent, and the field then works without the mask behaviour.
        /// </summary>
        private void AssociateTextChange(object sender, bool clearValue = true)
        {
            if (_isLoaded) return;
            System.Windows.Controls.DatePicker datePicker = sender as System.Windows.Controls.DatePicker;
            if (datePicker == null) return;
            FieldInfo fi = datePicker.GetType().GetField("_textBox", BindingFlags.NonPublic | BindingFlags.Instance);
            if (fi == null) return;
            DatePickerTextBox datePickerTextBox = (DatePickerTextBox)fi.GetValue(datePicker);
            if (datePickerTextBox == null) return;
            datePickerTextBox.TextChanged += DateTextBoxTextChanged;
            _isLoaded = true;
            // Only the Loaded path sets the underscore mask as the watermark, so an empty field
            // shows __/__/____.
            PropertyInfo pi = datePickerTextBox.GetType().GetProperty("Watermark", BindingFlags.NonPublic | BindingFlags.Instance);

            if (pi != null && clearValue)
                pi.SetValue(datePickerTextBox, "__/__/____", null);
        }


        /// <summary>
        /// Identifica el caracter que va a añadir o eeliminar siempre que se escriba un numero. Si va a eliminar un numero pondrá un cero, si va a añadir saltará de caja en caso de que sea necesario, además de remontarse a la posición del caret.
        /// Saltos permitidos: dd - mm , mm -yyyy y dd-yyyy , todos hacia adelante y hacia atras.
        /// En caso de llegar al máximo de dígitos cortará los extras
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DateTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // SelectionStart after the edit marks where the caret ended up; it is saved before the
            // text is rewritten and restored at the end.
            int caretIndex = ((System.Windows.Controls.TextBox)e.OriginalSource).SelectionStart;
            DatePickerTextBox control = (DatePickerTextBox)sender;
            // Unhooked while the text is rewritten, so the assignments below do not re-enter this
            // handler; it is re-hooked at the end.
            control.TextChanged -= DateTextBoxTextChanged;
            string Text = control.Text;
            int longitud;
            // One typed character acts as overwrite: the character just after the caret, a mask
            // underscore or an old digit, is removed. Typing 1 into the empty mask gives
            // 1__/__/____, trimmed to 1_/__/____. MontarFechaCorrecta then returns 11/01/2000 with
            // longitud 1, so the field shows 1_/__/____ with the caret at 1.
            if (e.Changes.First().AddedLength == 1)
            {
                if (caretIndex < Text.Length)
                    Text = Text.Remove(caretIndex, 1);
                if (Text.Length < 11)
                {
                    Text = MontarFechaCorrecta(Text, out longitud);
                    control.Text = Text.Substring(0, longitud) + "__/__/____".Substring(longitud, 10 - longitud);
                    control.SelectionStart = longitud;
                    control.SelectionLength = 0;
                }
                else
                {
                    longitud = 10;
                    // Text of eleven or more characters is cut to ten; the mask tail taken here is
                    // empty.
                    control.Text = Text.Substring(0, longitud) + "__/__/____".Substring(longitud - 1, 10 - longitud);
                }
                // After the second day digit or the second month digit the caret skips over the
                // slash, for example from 2 to 3.
                if (caretIndex == 2 || caretIndex == 5)
                {
                    caretIndex++;
                }
            }
            else if (e.Changes.First().RemovedLength == 1)
            {
                // One removed character is replaced by 0, or by a slash at positions 2 and 5, so
                // the field keeps its ten-character layout; deleting the 2 in 12/05/2020 gives
                // 10/05/2020.
                if (caretIndex != 2  && caretIndex != 5)
                    Text = Text.Insert(caretIndex, "0");
                else
                    Text = Text.Insert(caretIndex, "/");
                Text = MontarFechaCorrecta(Text, out longitud);
                control.Text = Text;
            }
            else if (e.Changes.First().AddedLength == 10)
            {
                // A ten-character paste sits beside the existing text. The pasted half is kept:
                // the first ten characters when pasted at offset 0, the rest otherwise.
                if (Text.Length > 10)
                {
                    Text = e.Changes.First().Offset > 0 ? Text.Substring(10) : Text.Substring(0, 10);
                    Text = MontarFechaCorrecta(Text, out longitud);
                    control.Text = Text;
                }
            }

            // Validation runs on Text, which after a single keystroke holds the completed
            // candidate from MontarFechaCorrecta rather than the masked display, so partial input
            // normally parses. Parsing follows the current culture.
            try
            {
                Convert.ToDateTime(Text);
            }
            catch
            {
                // Text that still fails to parse is replaced by today's short date, which is also
                // written to SelectedDate; the message is skipped when Text is empty.
                if (!String.IsNullOrEmpty(Text))
                    CustomMessage.Show("La fecha introducida no es valida", "Al introducir un fecha no valida se establecera la fecha de hoy", MessageBoxButton.OK, CustomMessageType.Validacion);
                Text = DateTime.Now.ToShortDateString();
                control.Text = Text;
                SelectedDate = Convert.ToDateTime(Text);
            }
            control.CaretIndex = caretIndex;
            control.TextChanged += DateTextBoxTextChanged;
        }

        /// <summary>
        /// Returns a complete dd/mm/yyyy candidate, and through longitud how many leading
        /// characters the user actually typed, counted up to the last digit.
        /// </summary>
        private static string MontarFechaCorrecta(string cadenaTemporal, out int longitud)
        {
            #region Eliminar etiqueta y mostrar sólo números

            // Keeps only digits, so the date is rebuilt from scratch whatever slashes or
            // underscores surround them.
            string sCadenaNueva = "";
            for (int i = 0; i < cadenaTemporal.Length; i++)
            {
                if (EsNumero(cadenaTemporal[i])) sCadenaNueva += cadenaTemporal[i].ToString();
            }
            cadenaTemporal = sCadenaNueva;

            #endregion Eliminar etiqueta y mostrar sólo números

            #region Día

            // Each field is clamped once enough digits exist: day to 1..31 after two digits, month
            // to 1..12 after four, year to 1901..2100 after eight. A day of 45 becomes 31 and a
            // day of 00 becomes 01.
            if (cadenaTemporal.Length > 1)
            {
                int iDia;
                if (int.TryParse(cadenaTemporal.Substring(0, 2), out iDia))
                {
                    if (iDia > 31) iDia = 31;
                    if (iDia <= 0) iDia = 1;
                    cadenaTemporal = iDia.ToString().PadLeft(2, '0') + cadenaTemporal.Substring(2, cadenaTemporal.Length - 2);
                }
            }

            #endregion Día

            #region Mes

            if (cadenaTemporal.Length > 3)
            {
                int iMes;
                if (int.TryParse(cadenaTemporal.Substring(2, 2), out iMes))
                {
                    if (iMes > 12) iMes = 12;
                    if (iMes <= 0) iMes = 1;
                    cadenaTemporal = cadenaTemporal.Substring(0, 2) + iMes.ToString().PadLeft(2, '0') + cadenaTemporal.Substring(4, cadenaTemporal.Length - 4);
                }
            }

            #endregion Mes

            #region Año

            if (cadenaTemporal.Length > 7)
            {
                int iAno;
                if (int.TryParse(cadenaTemporal.Substring(4, 4), out iAno))
                {
                    if (iAno > 2100) iAno = 2100;
                    if (iAno <= 1900) iAno = 1901;
                    // Keeping the first four characters plus the year drops any digits past the
                    // eighth.
                    cadenaTemporal = cadenaTemporal.Substring(0, 4) + iAno;
                }
            }

            #endregion Año

            // Slashes go back after the day and after the month, giving dd/mm/yyyy.
            if (cadenaTemporal.Length > 1)
                cadenaTemporal = cadenaTemporal.Substring(0, 2) + "/" + cadenaTemporal.Substring(2, cadenaTemporal.Length - 2);

            if (cadenaTemporal.Length > 4)
                cadenaTemporal = cadenaTemporal.Substring(0, 5) + "/" + cadenaTemporal.Substring(5, cadenaTemporal.Length - 5);
            string sCadenaNueva2 = "";
            longitud = 0;
            // Scans from the end for the last digit; its index plus one becomes longitud, so 12/
            // yields 2.
            for (int i = cadenaTemporal.Length - 1; i >= 0 && longitud == 0; i--)
            {
                if (EsNumero(cadenaTemporal[i]))
                {
                    sCadenaNueva2 += cadenaTemporal[i].ToString();
                    longitud = i + 1;
                }
            }
            // With a full date, the day is lowered one step at a time until the string parses, for
            // example 31/02/2023 down to 28/02/2023 under a day-first culture. A day of 1 lowers
            // the month instead, and month 1 gives up with an empty string.
            if (longitud == 10)
            {
                DateTime fecha;
                while (!DateTime.TryParse(cadenaTemporal, out fecha))
                {
                    int dia = Convert.ToInt32(cadenaTemporal.Substring(0, 2));
                    string sAno = cadenaTemporal.Substring(2);
                    int mes = Convert.ToInt32(sAno.Substring(1, 2));
                    if (dia - 1 > 0)
                        cadenaTemporal = (dia - 1).ToString() + sAno;
                    else if (mes - 1 > 0)
                    {
                        sAno = sAno.Substring(3);
                        cadenaTemporal = dia.ToString() + "/" + (mes - 1).ToString() + sAno;
                    }
                    else
                    {
                        cadenaTemporal = "";
                        break;
                    }
                }
            }
            else
            {
                // A partial date is completed from the tail of 01/01/2000, so 12/ becomes
                // 12/01/2000.
                cadenaTemporal += "01/01/2000".Substring(cadenaTemporal.Length);
            }
            return cadenaTemporal;
        }

        /// <summary>
        /// True when the character parses as an integer on its own, which means a single digit.
        /// </summary>
        private static bool EsNumero(char caracter)
        {
            int n;
            return int.TryParse(caracter.ToString(), out n);
        }

        /// <summary>
        /// Mirrors the picker's selection; setting it pushes the date into the picker through
        /// OnSelectedDate.
        /// </summary>
        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        /// <summary>
        /// Only non-null dates are pushed to the picker and its text, written as a short date;
        /// setting null leaves the picker unchanged.
        /// </summary>
        private static void OnSelectedDate(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            var datePicker = (KayFecha)obj;
            var date = (DateTime?)arg.NewValue;
            if (date != null)
            {
                datePicker.calendar.SelectedDate = date;
                datePicker.TextDate = date.HasValue ? date.Value.ToShortDateString() : "__/__/____";
            }
        }

        /// <summary>
        /// Registered with a null default and AffectsRender, and each change calls OnSelectedDate.
        /// </summary>
        public static readonly DependencyProperty
            SelectedDateProperty = DependencyProperty.Register("SelectedDate", typeof(DateTime?),
            typeof(KayFecha), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnSelectedDate));
    }
}
