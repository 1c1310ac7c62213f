/*
 * A combo box whose items are nine coloured Borders built from a fixed colour array, exposing the
 * chosen colour as the SelectedColor dependency property. Picking an item copies that Border's
 * brush colour into SelectedColor. Setting SelectedColor from code runs the change callback, which
 * moves SelectedIndex to that colour's position in the array. The array order therefore sets both
 * the item order and the colour-to-index mapping.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;

namespace Zenvidor.Panacea.Gioconda
{
    public class ColorComboBox : ComboBox
    {
        #region Campos

        private const int _numeroColores = 9;
        /// <summary>
        /// One Border per colour, at the same index as in _listaColores.
        /// </summary>
        private readonly Border[] _listaBordesColores = new Border[_numeroColores];

        /// <summary>
        /// Order matters: Black at 0 matches the property default and SelectedIndex 0, and e.g.
        /// Green maps to index 3.
        /// </summary>
        private static readonly Color[] _listaColores = 
        {
            Colors.Black, Colors.Blue, Colors.Magenta, Colors.Green, Colors.Brown, Colors.Orange, Colors.Yellow,
            Colors.Gray, Colors.Red
        };

        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof (Color), typeof (ColorComboBox),
                                        new UIPropertyMetadata(Colors.Black, OnSelectedColorChanged,
                                                               OnCoerceSelectedColor));

        #endregion

        public ColorComboBox()
        {
            // The borders exist before ItemsSource and SelectedIndex are set, and the handler is
            // attached last, so the initial selection does not write SelectedColor.
            CrearListaColores();
            ItemsSource = _listaBordesColores;
            SelectedIndex = 0;
            SelectionChanged += ColorComboBox_SelectionChanged;
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set
            {
                // After SetValue the setter also calls OnPropertyChanged itself with the old and
                // new values.
                Color oldvalue = (Color)GetValue(SelectedColorProperty);
                SetValue(SelectedColorProperty, value);
                OnPropertyChanged(new DependencyPropertyChangedEventArgs(SelectedColorProperty, oldvalue, value));
            }
        }

        public static Color[] OrderedColors
        {
            get
            {
                // Returns the shared array itself, the same one used for the index mapping.
                return _listaColores;
            }
        }

        private void ColorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           var selectedBorder = SelectedItem as Border;
           if (selectedBorder == null) return;
           // This write runs OnSelectedColorChanged, which finds SelectedIndex already matching
           // and leaves it, so the two handlers do not call each other again.
           SelectedColor = ((SolidColorBrush)selectedBorder.Background).Color;
        }

        #region Metodos

        /// <summary>
        /// Each border is 80 by 20 with fill and border brush in the same colour, so each item
        /// shows one solid colour.
        /// </summary>
        public void CrearListaColores()
        {
            for (int i = 0; i < _numeroColores; i++)
            {
                _listaBordesColores[i] = new Border();
                _listaBordesColores[i].Height = 20;
                _listaBordesColores[i].Width = 80;
                _listaBordesColores[i].Background = new SolidColorBrush(_listaColores[i]);
                _listaBordesColores[i].BorderBrush = new SolidColorBrush(_listaColores[i]);
            }
        }

        /// <summary>
        /// The static callbacks forward to virtual instance methods, so a subclass can override
        /// coercion and change handling.
        /// </summary>
        private static object OnCoerceSelectedColor(DependencyObject o, object value)
        {
            ColorComboBox colorComboBox = o as ColorComboBox;
            if (colorComboBox != null) return colorComboBox.OnCoerceSelectedColor((Color)value);
            else return value;
        }

        private static void OnSelectedColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ColorComboBox colorComboBox = o as ColorComboBox;
            if (colorComboBox != null)
            {
                colorComboBox.OnSelectedColorChanged((Color)e.OldValue, (Color)e.NewValue);
            }
        }

        protected virtual Color OnCoerceSelectedColor(Color value)
        {
            return value;
        }

        protected virtual void OnSelectedColorChanged(Color oldValue, Color newValue)
        {
            // Normally the property already holds newValue here, so only the visible selection is
            // brought in line.
            if (SelectedColor != newValue)
            {
                SelectedColor = newValue;
            }
            else
            {
                SeleccionaColorActual(newValue);
            }
        }

        private void SeleccionaColorActual(Color value)
        {
            // A colour not in the array gives IndexOf -1, which clears the selection.
            int index = _listaColores.ToList().IndexOf(value);
            if (SelectedIndex != index)
            {
                SelectedIndex = index;
            }
        }

        #endregion
    }
}
