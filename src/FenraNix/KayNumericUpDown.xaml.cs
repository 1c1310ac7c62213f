/*
 * An integer spin box made of a text box beside up and down repeat buttons, holding ValueNumeric
 * between MinValue and MaxValue. Non-digit keys are marked handled. Every text change is parsed
 * and checked against the range before it reaches ValueNumeric and the NumericValueChanged event.
 * The buttons step by one and clamp, detaching the text handler while they write so the value is
 * not validated twice. Both bounds default to 0, so until they are set the buttons keep the value
 * at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Interaction logic for KayNumericUpDown.xaml
    /// </summary>
    public partial class KayNumericUpDown : UserControl
    {

        #region Propriedades

        /// <summary>
        /// The change callback routes values set by bindings or XAML through the CLR setter below,
        /// so they reach the text box too.
        /// </summary>
        public static readonly DependencyProperty ValueNumericProperty =
           DependencyProperty.RegisterAttached("ValueNumeric", typeof(int), typeof(KayNumericUpDown), new PropertyMetadata(0, OnValueNumericChanged));

        public static readonly DependencyProperty MinValueProperty =
          DependencyProperty.RegisterAttached("MinValue", typeof(int), typeof(KayNumericUpDown), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty MaxValueProperty =
          DependencyProperty.RegisterAttached("MaxValue", typeof(int), typeof(KayNumericUpDown), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// A changed DefaultValue is only written into the text box; it reaches ValueNumeric
        /// through TextValue_TextChanged, which accepts it if it is in range or zero.
        /// </summary>
        public static DependencyProperty DefaultValueProperty = DependencyProperty.Register("DefaultValue", typeof(int), typeof(KayNumericUpDown), new PropertyMetadata(0, OnDefaultValueChanged));

        public int MaxLength
        {
            get { return this.textValue.MaxLength; }
            set { this.textValue.MaxLength = value; }
        }

        public int ValueNumeric
        {
            get
            {
                return (int)GetValue(ValueNumericProperty);
            }
            set
            {
                SetValue(ValueNumericProperty, value);
                // While the text handler is attached, a text change here runs
                // TextValue_TextChanged, which validates the value and raises NumericValueChanged.
                // The button handlers detach it first, so their writes are silent.
                this.textValue.Text = value.ToString();
            }
        }

        public int MinValue
        {
            get
            {
                return (int)GetValue(MinValueProperty);
            }
            set
            {
                SetValue(MinValueProperty, value);
            }
        }

        public int MaxValue
        {
            get
            {
                return (int)GetValue(MaxValueProperty);
            }
            set
            {
                SetValue(MaxValueProperty, value);
            }
        }

        public int DefaultValue
        {
            get
            {
                return (int)GetValue(DefaultValueProperty);
            }
            set
            {
                SetValue(DefaultValueProperty, value);
                this.textValue.Text = value.ToString();
            }
        }

        /// <summary>
        /// Calling the setter again stores the same value, so SetValue reports no change and the
        /// callback does not recurse.
        /// </summary>
        private static void OnValueNumericChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((KayNumericUpDown)obj).ValueNumeric = (int)arg.NewValue;
        }

        private static void OnDefaultValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((KayNumericUpDown)obj).DefaultValue = (int)arg.NewValue;
        }
        #endregion

        #region Eventos

        public delegate void EventHandlerNumericValue(object sender, int value);

        public event EventHandlerNumericValue NumericValueChanged;
        #endregion

        /// <summary>
        /// Text of the last accepted value, used to restore the box when an edit leaves the range.
        /// </summary>
        private string _lastValue;

        #region Constructores
        public KayNumericUpDown()
        {
            InitializeComponent();
        }
        #endregion

        #region Eventos de buttons
        private void ButtonUp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.textValue.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(this.TextValue_TextChanged);
            // Clamped step: with MaxValue 10 and a value of 10, Math.Min(11, 10) keeps 10, yet the
            // event below still fires.
            ValueNumeric = Math.Min(ValueNumeric + 1, MaxValue);
            _lastValue = ValueNumeric.ToString();
            this.OnNumericValueChanged();
            textValue.Focus();
            textValue.SelectAll();
            this.textValue.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.TextValue_TextChanged);
        }

        private void ButtonDown_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.textValue.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(this.TextValue_TextChanged);
            ValueNumeric = Math.Max(ValueNumeric - 1, MinValue);
            _lastValue = ValueNumeric.ToString();
            this.OnNumericValueChanged();
            textValue.Focus();
            textValue.SelectAll();
            this.textValue.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.TextValue_TextChanged);
        }

        /// <summary>
        /// Detached for the whole method because the method rewrites Text itself; without this
        /// every correction would re-enter the handler.
        /// </summary>
        private void TextValue_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.textValue.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(this.TextValue_TextChanged);

            // An emptied box is shown as 0, which the range check below always accepts.
            if (string.IsNullOrEmpty(textValue.Text))
            {
                textValue.Text = "0";
            }

            // Spaces in text longer than two characters are stripped, and the text is cut from one
            // position before the caret. For "12 3" with the caret at 3, curPos is 2, stripping
            // gives "123", and Remove(2) leaves "12".
            if (textValue.Text.IndexOf(' ') >= 0 && textValue.Text.Length > 2)
            {
                int curPos = textValue.SelectionStart - 1;
                this.textValue.Text = this.textValue.Text.Replace(" ", "");
                this.textValue.Text = this.textValue.Text.Remove(Math.Max(0, Math.Min(curPos, this.textValue.Text.Length)));
            }

            // Text that is not made of digits alone, such as "!" or "-5", puts back the last
            // accepted value.
            int parsedValue;
            if (!int.TryParse(this.textValue.Text, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out parsedValue))
            {
                this.textValue.Text = _lastValue ?? ValueNumeric.ToString();
                this.textValue.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.TextValue_TextChanged);
                return;
            }

            // int.Parse relies on the text holding only digits. Zero is exempt from the range
            // check, so 0 is accepted even when MinValue is above it.
            if ((int.Parse(this.textValue.Text) > MaxValue || int.Parse(this.textValue.Text) < MinValue) && (int.Parse(this.textValue.Text) != 0))
            {
                // The character before the caret is taken as the one just typed and is taken out
                // again, wherever it is. With bounds 1 to 50, "5" becoming "57" with the caret at 2
                // goes back to "5", and "15" becoming "195" with the caret at 2 goes back to "15";
                // _lastValue becomes that text. With the caret at 0 the text is left as it is.
                int curPos = textValue.SelectionStart;
                if (curPos != 0)
                {
                    _lastValue = textValue.Text.Remove(curPos - 1, 1);
                    if (curPos < textValue.Text.Length)
                    {
                        textValue.Text = textValue.Text.Remove(curPos - 1, 1);
                    }
                    else
                    {
                        textValue.Text = textValue.Text.Remove(curPos - 1);
                    }

                    if (textValue != null && textValue.Text != "" && (int.Parse(textValue.Text) > MaxValue || int.Parse(textValue.Text) < MinValue))
                    {
                        textValue.Text = _lastValue;
                    }
                }

                // This branch never writes ValueNumeric or raises NumericValueChanged; the caret
                // is put back where the edit left it.
                textValue.SelectionStart = curPos;
            }
            else
            {
                _lastValue = this.textValue.Text;
                // The setter rewrites the text from the parsed number, so "007" becomes "7"; the
                // handler is detached, so this does not recurse.
                ValueNumeric = int.Parse(this.textValue.Text);
                if (int.Parse(this.textValue.Text) == 0)
                {
                    textValue.SelectionStart = 0;
                }

                this.OnNumericValueChanged();
            }

            this.textValue.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.TextValue_TextChanged);
        }

        /// <summary>
        /// Only top-row and keypad digit keys pass, and every other key is marked handled.
        /// Modifiers are not checked, so Shift plus a top-row digit also passes.
        /// </summary>
        private void TextValue_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.NumPad0:
                case System.Windows.Input.Key.NumPad1:
                case System.Windows.Input.Key.NumPad2:
                case System.Windows.Input.Key.NumPad3:
                case System.Windows.Input.Key.NumPad4:
                case System.Windows.Input.Key.NumPad5:
                case System.Windows.Input.Key.NumPad6:
                case System.Windows.Input.Key.NumPad7:
                case System.Windows.Input.Key.NumPad8:
                case System.Windows.Input.Key.NumPad9:
                case System.Windows.Input.Key.D0:
                case System.Windows.Input.Key.D1:
                case System.Windows.Input.Key.D2:
                case System.Windows.Input.Key.D3:
                case System.Windows.Input.Key.D4:
                case System.Windows.Input.Key.D5:
                case System.Windows.Input.Key.D6:
                case System.Windows.Input.Key.D7:
                case System.Windows.Input.Key.D8:
                case System.Windows.Input.Key.D9:
                    e.Handled = false;
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Reports the parsed text rather than ValueNumeric. The delegate is copied to a local so
        /// the null check and the call use the same one.
        /// </summary>
        private void OnNumericValueChanged()
        {
            var handler = NumericValueChanged;
            if (handler != null)
            {
                handler(this, int.Parse(textValue.Text));
            }
        }

        /// <summary>
        /// When the box holds anything but 0, focusing it selects the whole number. The handler
        /// detaches itself around Focus so that this call cannot re-enter it.
        /// </summary>
        private void textValue_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!textValue.Text.Equals("0"))
            {
                this.textValue.GotFocus -= new System.Windows.RoutedEventHandler(this.textValue_GotFocus);
                ((TextBox)sender).Focus();
                ((TextBox)sender).SelectAll();
                this.textValue.GotFocus += new System.Windows.RoutedEventHandler(this.textValue_GotFocus);
            }
        }
    }
}
