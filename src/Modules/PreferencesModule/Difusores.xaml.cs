/*
 * Colour mixer in which four 0–255 sliders edit the channels of one stored Color. A border
 * previews the colour, and every change raises UpdateXMLSettings so the owner can save it.
 * SetColor loads a colour without the sliders overwriting it one channel at a time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModule
{
    /// <summary>
    /// Interaction logic for Difusores.xaml
    /// </summary>
    public partial class Difusores : UserControl
    {
        private Color _resultColor;

        public Difusores()
        {
            InitializeComponent();
        }

        public delegate void DifusorEventHandler(object sender);
        public event DifusorEventHandler UpdateXMLSettings;

        protected virtual void OnUpdateXMLSettings(object sender)
        {
            if (UpdateXMLSettings != null)
                UpdateXMLSettings(this);
        }

        private void Difusor_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateValues();
        }

        /// <summary>
        /// Rebuilds the colour from all four sliders, rounding each value with Convert.ToByte (for
        /// example, 127.6 becomes 128), then paints the preview and notifies listeners.
        /// </summary>
        private void UpdateValues()
        {

            _resultColor.R = Convert.ToByte(redSlider.Value);
            _resultColor.B = Convert.ToByte(blueSlider.Value);
            _resultColor.G = Convert.ToByte(greenSlider.Value);
            _resultColor.A = Convert.ToByte(alphaSlider.Value);

            result.Background = new SolidColorBrush(_resultColor);

            OnUpdateXMLSettings(this);

        }

        /// <summary>
        /// The handlers are detached because UpdateValues reads every slider: setting red first
        /// would otherwise copy the old green, blue and alpha values back into _resultColor before
        /// they were applied. One UpdateValues call at the end paints the preview and notifies
        /// once.
        /// </summary>
        private void SetDifusors()
        {

            redSlider.ValueChanged -= Difusor_ValueChanged;
            blueSlider.ValueChanged -= Difusor_ValueChanged;
            greenSlider.ValueChanged -= Difusor_ValueChanged;
            alphaSlider.ValueChanged -= Difusor_ValueChanged;

            redSlider.Value = _resultColor.R;
            blueSlider.Value = _resultColor.B;
            greenSlider.Value = _resultColor.G;
            alphaSlider.Value = _resultColor.A;

            redSlider.ValueChanged += Difusor_ValueChanged;
            blueSlider.ValueChanged += Difusor_ValueChanged;
            greenSlider.ValueChanged += Difusor_ValueChanged;
            alphaSlider.ValueChanged += Difusor_ValueChanged;

            UpdateValues();
        }

        public Color GetColor()
        {
            return _resultColor;
        }

        /// <summary>
        /// Color.ToString gives "#AARRGGBB", which SetColor(string) parses back.
        /// </summary>
        public string GetColorString()
        {
            return _resultColor.ToString();
        }

        public void SetColor(Color color)
        {
            _resultColor = color;
            SetDifusors();

        }

        /// <summary>
        /// Accepts any string ColorConverter understands, such as "#AARRGGBB" or a named colour; a
        /// string it cannot parse throws before _resultColor or the sliders change.
        /// </summary>
        public void SetColor(string color)
        {
            _resultColor = (Color)ColorConverter.ConvertFromString(color);
            SetDifusors();

        }

    }
}
