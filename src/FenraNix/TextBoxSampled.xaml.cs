/*
 * Keeps three values in step: the inner WPF TextBox's text, the Text dependency property and, in
 * double or integer mode, DoubleValue or IntValue. Typed input passes first through
 * TextBox_PreviewKeyDown, which filters keys and records where the caret should land.
 * textBox_TextChanged then parses the text, stores the number and puts the caret back. Values set
 * from code go through the property-changed callbacks, which write formatted text back; each such
 * write unhooks textBox_TextChanged first so it does not parse its own output. The focus handlers
 * remember the entry value so Escape or the required-field prompt can restore it.
 */
namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Markup;

    public partial class TextBoxSampled : UserControl
    {

        #region DependencyProperties

        /// <summary>
        /// In double mode the change callback may replace the text with the formatted DoubleValue;
        /// in every mode it then copies Text into the inner box.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text",
                typeof(string),
                typeof(TextBoxSampled),
                new PropertyMetadata("", changedTextProperty));

        public static readonly DependencyProperty HasBorderProperty =
            DependencyProperty.Register("HasBorder",
                typeof(bool),
                typeof(TextBoxSampled),
                new PropertyMetadata(true, changedHasBorderProperty));

        public static readonly DependencyProperty DoubleValueProperty =
            DependencyProperty.Register("DoubleValue",
                typeof(double?),
                typeof(TextBoxSampled),
                new PropertyMetadata(null, changedDoubleValueProperty));

        public static readonly DependencyProperty IntValueProperty =
            DependencyProperty.Register("IntValue",
                typeof(int?),
                typeof(TextBoxSampled),
                new PropertyMetadata(null, changedIntValueProperty));
        #endregion
        /// <summary>
        /// Set by any key press on the control. The next DoubleValue change callback clears it and,
        /// for that one call, skips copying Text into the inner box.
        /// </summary>
        private bool _esManual;
        private bool _acceptOnlyDouble;
        private bool _acceptOnlyInt;
        /// <summary>
        /// Used as the precision of the "f" format, so 3.5 shows as "3,50" with the default 2 in a
        /// culture with comma decimals.
        /// </summary>
        private int _decimalPositions = 2;
        /// <summary>
        /// Last value passed to the Text setter; typed text that fails to parse in a numeric mode
        /// is replaced by it, so typing "x" after "12" puts "12" back.
        /// </summary>
        private string _previousText = "";
        /// <summary>
        /// True after a key other than a digit, comma, decimal point, arrow or minus (see the end
        /// of TextBox_PreviewKeyDown); it lets the next text change blank a zero value, and that
        /// change then resets it.
        /// </summary>
        private bool _cambiarTexto = true;
        /// <summary>
        /// Caret index that textBox_TextChanged restores after the text is replaced, since
        /// replacing text moves the caret; negative or past-the-end values are ignored.
        /// </summary>
        private int _positionCursor = 0;
        /// <summary>
        /// Guards the required-field prompt so losing focus to the message box itself does not open
        /// a second prompt.
        /// </summary>
        private bool _isShowedPopup = false;

        public RoutedEventHandler GotFocus = null;

        #region properties
        public bool AcceptOnlyInt
        {
            get
            {
                return _acceptOnlyInt;
            }
            set
            {
                _acceptOnlyInt = value;
            }
        }
        public bool AcceptOnlyDouble
        {
            get
            {
                return _acceptOnlyDouble;
            }
            set
            {
                _acceptOnlyDouble = value;
            }
        }

        public int MaxLength
        {
            get
            {
                return this.TextBox.MaxLength;
            }
            set
            {
                TextBox.MaxLength = value;
            }
        }

        public int DecimalPositions
        {
            get
            {
                return _decimalPositions;
            }
            set
            {
                _decimalPositions = value;
                // Runs the DoubleValue callback again with old and new both set to the current
                // value so the text is reformatted, e.g. "5,00" becomes "5,000" after setting 3.
                changedDoubleValueProperty(this, new DependencyPropertyChangedEventArgs(DoubleValueProperty, DoubleValue, DoubleValue));
            }
        }
        #endregion

        #region events
        public event EventHandler TextChanged;

        private void TextBoxSampled_GotMouseCapture(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// The DoubleValue change callback reads this flag to know the change came from the
        /// keyboard.
        /// </summary>
        private void TextBoxSampled_KeyDown(object sender, KeyEventArgs e)
        {
            _esManual = true;
        }
        #endregion
        /// <summary>
        /// Set by Focus(); Loaded then focuses and selects all, which covers calls made before the
        /// control is shown.
        /// </summary>
        private bool _focusAtStart;

        #region interaccionCajaTexto

        /// <summary>
        /// In double mode, decides whether Text should be replaced by the formatted DoubleValue.
        /// When both strings parse, it replaces them if the text is "0", if the numbers differ, or
        /// if they differ only in leading or trailing zeros: with 2 decimals, "5,0" against "5,00"
        /// trims to "5," both times, so it becomes "5,00", while a bare "5" trims to "5" against
        /// "5," and stays. When either string fails to parse, it replaces only if the strings
        /// differ.
        /// </summary>
        private static void changedTextProperty(DependencyObject dpObject, DependencyPropertyChangedEventArgs e)
        {
            TextBoxSampled tbSampled = (TextBoxSampled)dpObject;
            if (tbSampled.AcceptOnlyDouble)
            {
                double? val = tbSampled.DoubleValue;
                int decPos = tbSampled.DecimalPositions;
                string res = val.HasValue ? val.Value.ToString("f" + decPos) : "";

                double result;
                double resultToShow;
                bool canLeaveTextBox = double.TryParse(tbSampled.Text, out result) &&
                    double.TryParse(res, out resultToShow)
                    ? (tbSampled.Text == "0" || result != resultToShow) ||
                      (tbSampled.Text != res && tbSampled.Text.Trim('0') == res.Trim('0'))
                    : tbSampled.Text != res;

                // A lone "-", with or without zeros, is kept while the value is zero, so a
                // negative number can be started.
                canLeaveTextBox = canLeaveTextBox && (! ((tbSampled.Text ?? "").Trim('0') == "-" && res == 0.0.ToString("f" + decPos)));
                if (canLeaveTextBox)
                {
                    // The handler is detached so that writing the formatted text does not parse it
                    // again and set DoubleValue in a loop.
                    tbSampled.TextBox.TextChanged -= tbSampled.textBox_TextChanged;
                    tbSampled.Text = res;
                    tbSampled.TextBox.TextChanged += tbSampled.textBox_TextChanged;
                }
            }
            tbSampled.OnChangePropertyText();
        }

        /// <summary>
        /// Writes the formatted value into Text whenever they differ, e.g. 2.5 becomes "2,50"; null
        /// gives an empty box.
        /// </summary>
        private static void changedDoubleValueProperty(DependencyObject dpObject, DependencyPropertyChangedEventArgs e)
        {
            TextBoxSampled tbSampled = (TextBoxSampled)dpObject;
            if (tbSampled.AcceptOnlyDouble)
            {
                double? val = tbSampled.DoubleValue;
                int decPos = tbSampled.DecimalPositions;
                string res = val.HasValue ? val.Value.ToString("f" + decPos) : "";

                if (tbSampled.Text != res)
                {
                    tbSampled.TextBox.TextChanged -= tbSampled.textBox_TextChanged;
                    tbSampled.Text = res;
                    tbSampled.TextBox.TextChanged += tbSampled.textBox_TextChanged;
                }
            }
            // After a keyboard change this skips copying Text into the inner box once, then clears
            // the flag for the next change.
            if (!tbSampled._esManual)
            {
                tbSampled.OnChangePropertyText();
            }
            else
            {
                tbSampled._esManual = false;
            }
        }

        /// <summary>
        /// Integer version of the callback: null shows as empty, any other value as its plain
        /// ToString.
        /// </summary>
        private static void changedIntValueProperty(DependencyObject dpObject, DependencyPropertyChangedEventArgs e)
        {
            TextBoxSampled tbSampled = (TextBoxSampled)dpObject;
            int? val = tbSampled.IntValue;
            if (tbSampled.AcceptOnlyInt)
            {
                string res = val.HasValue ? val.Value.ToString() : "";

                if (tbSampled.Text != res)
                {
                    tbSampled.TextBox.TextChanged -= tbSampled.textBox_TextChanged;
                    tbSampled.Text = res;
                    tbSampled.TextBox.TextChanged += tbSampled.textBox_TextChanged;
                }
                
            }
            tbSampled.OnChangePropertyText();
        }
      
        /// <summary>
        /// On, the border uses the InputBorderColor resource at thickness 2 with a minimum height
        /// of 24; off, it is white at thickness 0 with 22.
        /// </summary>
        private static void changedHasBorderProperty(DependencyObject dpObject, DependencyPropertyChangedEventArgs e)
        {
            TextBoxSampled tbSampled = (TextBoxSampled)dpObject;
            if ((bool) e.NewValue)
            {
                Color createOrderColor = (System.Windows.Media.Color)tbSampled.Resources["InputBorderColor"];

                tbSampled.Mainborder.BorderBrush = new SolidColorBrush(createOrderColor);
                tbSampled.Mainborder.BorderThickness = new Thickness(2);
                
                tbSampled.MinHeight = 24;
            }
            else
            {
                tbSampled.Mainborder.BorderBrush = System.Windows.Media.Brushes.White;
                tbSampled.Mainborder.BorderThickness = new Thickness(0);
                tbSampled.MinHeight = 22;
            }
        }

        /// <summary>
        /// Called after any property change: it refreshes the placeholder, then copies Text into
        /// the inner box and raises TextChanged only if the two differ.
        /// </summary>
        public void OnChangePropertyText()
        {
            VerifyVisibility();

            if (TextBox.Text != Text)
            {
                TextBox.Text = Text;
                OnChangeText();
            }
        }

        
        /// <summary>
        /// Any change hides the error border, refreshes the placeholder and notifies TextChanged
        /// subscribers.
        /// </summary>
        private void OnChangeText()
        {
            IsErrorVisible = false;
            VerifyVisibility();

            if (TextChanged != null)
            {
                TextChanged(this, new EventArgs());
            }
        }
        #endregion
  
        private double? _previousDoubleValue;
        private readonly System.Windows.Media.Brush HoverColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFEA700"));


        public TextBoxSampled()
        {
            this.InitializeComponent();
            TextBox.TextChanged += textBox_TextChanged;
            VerifyVisibility();
            // By default an empty field is allowed and nothing is checked on lost focus, so the
            // required-field prompt is off until both are changed.
            IsAllowEmpty = true;
            IsVerfyOnLostFocus = false;
            this.Loaded += TextBoxSampled_Loaded;
            this.PreviewKeyDown += TextBoxSampled_KeyDown;
            this.GotMouseCapture += TextBoxSampled_GotMouseCapture;
            this.PreviewMouseLeftButtonUp -= TextBox_MouseLeftButtonUp;
            this.MouseUp += TextBox_MouseLeftButtonUp;
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            this.LayoutUpdated += new EventHandler(TextBoxSampled_LayoutUpdated);
            this.IsEnabledChanged += TextBoxSampled_IsEnabledChanged;
        }

        private void TextBoxSampled_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateColor();
        }

        /// <summary>
        /// Shows the grey overlay while the control is disabled; it also runs on every layout pass,
        /// so it stays in step with IsEnabled.
        /// </summary>
        private void UpdateColor()
        {
            if (this.IsEnabled)
             {
                DisabledBorder.Visibility = Visibility.Collapsed;
            }
            else
            {
                DisabledBorder.Visibility = Visibility.Visible;
            }
        }

        private void TextBoxSampled_LayoutUpdated(object sender, EventArgs e)
        {
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            UpdateColor();
        }

        private bool _isBinded;
        private bool _hasLostFocus = true;


        /// <summary>
        /// The hint label appears only when the inner text is empty or is only the U+FEFF
        /// zero-width no-break space.
        /// </summary>
        private void VerifyVisibility()
        {
            if (TextBox.Text == "" || TextBox.Text == "\uFEFF")
            {
                SampleLabel.Visibility = Visibility.Visible;                
            }
            else
            {
                SampleLabel.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Parses the inner text after each edit. In double mode a parse sets DoubleValue, an empty
        /// box clears it, a lone "-" sets zero, and anything else restores the last accepted text;
        /// integer mode does the same without the minus case. Afterwards it may blank a zero, syncs
        /// Text, raises TextChanged and restores the caret.
        /// </summary>
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (AcceptOnlyDouble)
            {
                double result;
                if (double.TryParse(TextBox.Text, out result))
                {
                    // The old value is kept so the change check below can compare formatted
                    // values.
                    _previousDoubleValue = (double?)GetValue(DoubleValueProperty);
                    SetValue(DoubleValueProperty, result);
                }
                else if (TextBox.Text == "" || TextBox.Text == "-")
                {
                    // A lone minus means the user is starting a negative number: the value becomes
                    // zero and the "-" is written back without parsing it.
                    if (TextBox.Text == "-")
                    {
                        double? currentValue = (double?)GetValue(DoubleValueProperty);
                        if (DoubleValue.HasValue && DoubleValue.Value != 0)
                        {
                            _previousDoubleValue = currentValue;
                            SetValue(DoubleValueProperty, 0.0);
                        }

                        // Setting DoubleValue to zero may rewrite the box through the callback, so
                        // the "-" is put back here with the handler detached.
                        TextBox textBox = (TextBox)sender;
                        textBox.TextChanged -= textBox_TextChanged;
                        textBox.Text = "-";
                        textBox.TextChanged += textBox_TextChanged;

                        // With no value to sync, the handler returns early and skips the
                        // zero-clearing, Text sync and caret steps below.
                        if (!DoubleValue.HasValue)
                        {
                            VerifyVisibility();
                            return;
                        }
                    }
                    else
                    {
                        _previousDoubleValue = (double?)GetValue(DoubleValueProperty);
                        SetValue(DoubleValueProperty, null);
                    }
                }
                else
                {
                    Text = _previousText;
                }
            }
            else if (AcceptOnlyInt)
            {
                int result;
                if (int.TryParse(TextBox.Text, out result))
                {
                    SetValue(IntValueProperty, result);
                }
                else
                {
                    if (TextBox.Text == "")
                    {
                        SetValue(IntValueProperty, null);
                    }
                    else
                    {
                        Text = _previousText;
                    }
                }
            }

            // A zero is shown as an empty box while editing: in double mode only when the last key
            // was not a digit, separator, arrow or minus, such as Back leaving "0,00"; in integer
            // mode whenever the value is zero.
            if (_cambiarTexto && AcceptOnlyDouble && DoubleValue.HasValue && DoubleValue.Value == 0 ||
                AcceptOnlyInt && IntValue.HasValue && IntValue.Value == 0)
            {
                SetValue(DoubleValueProperty, null);
                TextBox.TextChanged -= textBox_TextChanged;
                TextBox.Text = "";
                TextBox.TextChanged += textBox_TextChanged;
            }

            // Text follows the inner box when they differ, or in double mode when the value,
            // formatted to DecimalPositions with null read as double.MinValue, differs from the
            // previous one.
            if (Text != TextBox.Text ||
                AcceptOnlyDouble && (DoubleValue ?? double.MinValue).ToString("f" + DecimalPositions) != (_previousDoubleValue ?? double.MinValue).ToString("f" + DecimalPositions))
            {
                Text = TextBox.Text;
                // In double mode, TextChanged fires only when the formatted value changes: with 2
                // decimals, going from "5,00" to "5,001" formats both as "5,00", so Text updates
                // but no event is raised.
                if (!AcceptOnlyDouble ||
                    (DoubleValue ?? double.MinValue).ToString("f" + DecimalPositions) != (_previousDoubleValue ?? double.MinValue).ToString("f" + DecimalPositions))
                {
                    OnChangeText();
                }
            }

            // Puts the caret where TextBox_PreviewKeyDown expected it, since replacing the text
            // resets it.
            if (_positionCursor >= 0 && TextBox.Text.Length >= _positionCursor)
            {
                TextBox.SelectionStart = _positionCursor;
            }
            // Zero-clearing applies only to the first text change after a qualifying key.
            _cambiarTexto = false;
        }

        bool _readOnly = false;

        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                TextBox.IsReadOnly = value;
            }
        }

        /// <summary>
        /// On leaving the field it trims Text and shows a zero value in full form ("0,00" or "0")
        /// without parsing it again. If checking is on and an empty field is not allowed, it asks
        /// whether to restore the value held on entry.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            _hasLostFocus = true;
            _esManual = false;

            string res = "";

            if (Text != null)
            {
                Text = Text.Trim();
            }

            TextBox textBox = (TextBox)sender;
            if (AcceptOnlyDouble && DoubleValue.HasValue && DoubleValue.Value == 0)
            {
                res = ((double)0).ToString("f" + DecimalPositions);
            }
            else if (AcceptOnlyInt && IntValue.HasValue && IntValue.Value == 0)
            {
                res = "0";
            }

            if (res != "" && textBox != null)
            {
                textBox.TextChanged -= textBox_TextChanged;
                textBox.Text = res;
                textBox.TextChanged += textBox_TextChanged;
            }

            if (IsVerfyOnLostFocus)
            {
                if (!IsAllowEmpty && string.IsNullOrEmpty(Text))
                {
                    // Losing focus to the message box re-enters this handler; the flag makes that
                    // nested call only mark the event handled.
                    if (!_isShowedPopup)
                    {
                        _isShowedPopup = true;
                        if (CustomMessage.Show("Dato no válido", "El valor: " + (Text??"(vacio)") + "\nNo es un valor válido para (" + SampleText + ")\n¿Restaurar el valor anterior?", MessageBoxButton.YesNo, CustomMessageType.Validacion) == MessageBoxResult.Yes)
                        {
                            // Restores the text held when the field got focus.
                            Text = _previousValue;                            
                        }
                        else
                        {
                            // The flag stops TextBox_GotFocus from overwriting the saved entry
                            // value with the empty text when focus comes back.
                            e.Handled = true;
                            _isreaquiringFocus = true;
                            this.Focus();
                        }
                        _isShowedPopup = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private bool _isreaquiringFocus;
        private string _previousValue;

        /// <summary>
        /// Raises the public GotFocus delegate and saves the current text as the value that Escape
        /// or the prompt can restore. A refocus after the prompt keeps the old saved value, and the
        /// text is selected so typing replaces it.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (GotFocus != null)
            {
                GotFocus(this, e);
            }
            

            if (!_isreaquiringFocus)
            {
                _previousValue = Text;
            }
            else
            {
                _isreaquiringFocus = false;
            }
            TextBox tbSampled = (TextBox)sender;
            tbSampled.SelectAll();
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var tbSampled = (TextBox)sender;
            // Escape drops the edit and moves focus to the parent element, which must be a
            // UIElement.
            if (e.Key == Key.Escape)
            {
                Text = _previousValue;
                ((UIElement)this.Parent).Focus();
            }
            
            if (AcceptOnlyDouble)
            {
                // With a comma present and the caret at the end, every key except Back and Left is
                // blocked, so no digits are added after the last decimal.
                if (tbSampled.Text.Contains(",") && tbSampled.SelectionStart >= tbSampled.Text.Length &&
                    e.Key != Key.Back && e.Key != Key.Left)
                {
                    e.Handled = true;   
                }
                else
                {
                    // Verificar si las teclas presionadas están dentro del rango de números
                    // y aumento la variable de posición del cursor
                    if (e.Key != Key.Back && e.Key != Key.Delete)
                    {
                        int number;
                        // Digit keys are "D0".."D9" or "NumPad0".."NumPad9"; stripping those
                        // prefixes leaves a parsable digit, and the caret is expected one place to
                        // the right.
                        if (int.TryParse(e.Key.ToString().Replace("D", "").Replace("NumPad", ""), out number))
                        {
                            _positionCursor = tbSampled.SelectionStart + 1;
                        }
                        // Verificar si la tecla presionada es el separador de decimales "," y
                        // si la coma aún no se encuentra en la string para añadir los decimales
                        // por defecto
                        else if (e.Key == Key.OemComma || e.Key == Key.Decimal)
                        {
                            // The first comma or decimal key appends the comma and
                            // DecimalPositions zeros, so "12" becomes "12,00" with 2 decimals and
                            // the caret goes to index 3, just after the comma; the key itself is
                            // suppressed.
                            if (!tbSampled.Text.Contains(","))
                            {
                                tbSampled.TextChanged -= textBox_TextChanged;
                                tbSampled.Text += "," + new string('0', DecimalPositions);
                                tbSampled.TextChanged += textBox_TextChanged;
                            }
                            _positionCursor = tbSampled.Text.IndexOf(',') + 1;
                            tbSampled.SelectionStart = _positionCursor;
                            e.Handled = true;
                        }
                        // Verificar si se ha pulsado la flecha izquierda del teclado
                        else if (e.Key == Key.Left)
                        {
                            _positionCursor = tbSampled.SelectionStart - 1;
                        }
                        // Verificar si se ha pulsado la flecha derecha del teclado
                        else if (e.Key == Key.Right)
                        {
                            _positionCursor = tbSampled.SelectionStart + 1;
                        }
                        // Verificar si se intenta ingresar el signo '-' en la posición inicial
                        else if ((e.Key == Key.Subtract || e.Key == Key.OemMinus) && tbSampled.SelectionStart == 0)
                        {
                            _positionCursor = tbSampled.SelectionStart + 1;
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                    // eterminar al presionar las tecla de eliminación (Delete y BackSpace) y la
                    // tecla BackSpace elimine el punto decimal y su posición 
                    else
                    {
                        // Back just after the comma, or with only the comma selected, moves the
                        // caret before it instead of deleting it, so the decimal part keeps its
                        // shape.
                        if (e.Key == Key.Back && (((tbSampled.SelectionStart - 1) >= 0 && 
                            tbSampled.Text[tbSampled.SelectionStart - 1].Equals(',')) || 
                            (tbSampled.SelectedText == ",")))
                        {
                            _positionCursor = tbSampled.SelectionStart - 1;
                            tbSampled.SelectionStart = (((tbSampled.SelectionStart - 1) >= 0) ? 
                                tbSampled.SelectionStart - 1 : 0);
                            e.Handled = true;
                        }

                        // Delete on the comma steps over it rather than removing it; other Back
                        // and Delete presses only record where the caret will end up.
                        if (e.Key == Key.Delete && tbSampled.SelectionStart < tbSampled.Text.Length - 1 
                            && tbSampled.Text[tbSampled.SelectionStart].Equals(','))
                        {
                            _positionCursor = tbSampled.SelectionStart + 1;
                            tbSampled.SelectionStart = tbSampled.SelectionStart + 1;
                            e.Handled = true;
                        }
                        else
                        {
                            if (e.Key == Key.Delete)
                            {
                                _positionCursor = tbSampled.SelectionStart;
                            }

                            if (e.Key == Key.Back)
                            {
                                _positionCursor = tbSampled.SelectionStart - 1;
                            }
                        }
                    }
                }
            }
            else
            {

                if (e.Key != Key.Back && e.Key != Key.Delete)
                {
                    _positionCursor = tbSampled.SelectionStart + 1;
                }    
                else if (e.Key == Key.Back)
                {
                    _positionCursor = tbSampled.SelectionStart - 1;
                }
                else if (e.Key == Key.Delete)
                {
                    _positionCursor = tbSampled.SelectionStart;
                }                
            }
                       

            // Verificar si está presionado algún número en el teclado
            int number1;
            // Keys other than digits, separators, arrows and minus (such as Back, Delete or
            // letters) allow the next text change to blank a zero value.
            if (!int.TryParse(e.Key.ToString().Replace("D", "").Replace("NumPad", ""), out number1) &&
                e.Key != Key.OemComma && e.Key != Key.Decimal && e.Key != Key.Right && e.Key != Key.Left && e.Key != Key.Subtract && e.Key != Key.OemMinus)
            {
                _cambiarTexto = true;
            }
            else
            {
                _cambiarTexto = false;
            }

            // Tab is never blocked, even when the decimal rule above handled it, so focus can
            // always leave the field.
            if (e.Key == Key.Tab)
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Selects all the text; if the control is not loaded yet, the Loaded handler focuses it
        /// again.
        /// </summary>
        public void Focus()
        {
            _focusAtStart = true;
            TextBox.Focus();
            TextBox.SelectionStart = 0;
            TextBox.SelectionLength = TextBox.Text.Length;
        }
        /// <summary>
        /// Focuses without running TextBox_GotFocus, so the saved entry value, select-all and
        /// GotFocus delegate are all skipped.
        /// </summary>
        public void SimpleFocus()
        {
            TextBox.GotFocus -= TextBox_GotFocus;
            TextBox.Focus();
            TextBox.GotFocus += TextBox_GotFocus;
        }

        private void TextBoxSampled_Loaded(object sender, RoutedEventArgs e)
        {
            if (_focusAtStart)
            {
                TextBox.Focus();
                TextBox.SelectAll();
            }
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
        }

        public void ScrollToEnd()
        {
            TextBox.ScrollToEnd();
        }

        #region Propiedades

        public string SampleText
        {
            get { return (string)SampleLabel.Content; }
            set
            {
                SampleLabel.Content = value;
            }
        }

        public double? DoubleValue
        {
            get { return (double?)GetValue(DoubleValueProperty); }
            set
            {
                // Stores the old value as the previous one, reading null as 0, before setting the
                // new value. This setter always raises TextChanged, even if the value is
                // unchanged.
                this._previousDoubleValue = new double?((double?)GetValue(DoubleValueProperty) ?? 0);
                
                SetValue(DoubleValueProperty, value);
                OnChangeText();
            }
        }

        public double? PreviousDoubleValue
        {
            get
            {
                return _previousDoubleValue;
            }
        }

        public int? IntValue
        {
            get { return (int?)GetValue(IntValueProperty); }
            set
            {
                // Always raises TextChanged after setting the value, even if it is unchanged.
                SetValue(IntValueProperty, value);
                OnChangeText();
            }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            // The inner box is written before the property, so in a numeric mode
            // textBox_TextChanged parses the new text first, and the property callback then finds
            // the box already up to date.
            set
            {
                _previousText = value;
                TextBox.Text = value;
                SetValue(TextProperty, value);
            }
        }

        public bool HasBorder
        {
            get { return (bool)GetValue(HasBorderProperty); }
            set
            {
                SetValue(HasBorderProperty, value);
            }
        }

        /// <summary>
        /// Reads and sets the red error border's visibility; any later text change hides it again.
        /// </summary>
        public bool IsErrorVisible
        {
            get
            {
                return ErrorBorder.Visibility == System.Windows.Visibility.Visible;
            }
            set
            {
                ErrorBorder.Visibility = value ?  System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;;
                    
            }
        }

        public bool IsAllowEmpty
        {
            get;set;
        }

        /// <summary>
        /// Works only with IsAllowEmpty false: on lost focus, an empty Text then brings up the
        /// restore prompt.
        /// </summary>
        public bool IsVerfyOnLostFocus
        {
            get;set;
        }
        #endregion

        /// <summary>
        /// The first left click after the field loses focus selects all and releases mouse capture;
        /// later clicks place the caret normally until focus is lost again.
        /// </summary>
        private void TextBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_hasLostFocus && sender is TextBox)
            {
                var src = (TextBox)sender;
                src.SelectAll();
                e.Handled = true;
                System.Windows.Input.Mouse.Capture(null);
                _hasLostFocus = false;
            }
        }
    }
}
