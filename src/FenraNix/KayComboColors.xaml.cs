/*
 * Drop-down colour picker whose combo box holds Border items, each carrying its colour as a
 * SolidColorBrush background, plus an optional Label entry that stands for no colour. The
 * selection can be read or set as a brush, as RGBA bytes or through the Color dependency property.
 * All three routes go through the ColorBrush getter or setter, which matches items by colour
 * value. Choosing an item refreshes Color and then passes the combo's own event arguments to the
 * public SelectionChanged handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public partial class KayComboColors : UserControl
    {
        /// <summary>
        /// Registered with a null default, and every change runs changedColorProperty, which pushes
        /// the new value back into the combo through ColorBrush. A dependency property only calls
        /// back when the value differs, so the Color assignments made inside the ColorBrush setter
        /// do not loop.
        /// </summary>
        public static readonly DependencyProperty
            ColorProperty = DependencyProperty.Register("Color", typeof(Color?), typeof(KayComboColors), new PropertyMetadata(null, new PropertyChangedCallback(changedColorProperty)));
        
        private Color? Color
        {
            get { return (Color?)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// Public delegate field rather than an event, invoked by OnColorChanged after each
        /// selection change in the combo.
        /// </summary>
        public System.Windows.Controls.SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// A null colour takes the ColorBrush null path, which throws unless the default Label
        /// entry is present.
        /// </summary>
        private static void changedColorProperty(DependencyObject dpObject, DependencyPropertyChangedEventArgs e)
        {
            Color? color = (Color?)e.NewValue;
            if (color.HasValue)
            {
                ((KayComboColors)dpObject).ColorBrush = new SolidColorBrush(color.Value);
            }
            else
            {
                ((KayComboColors)dpObject).ColorBrush = null;
            }
        }

        public KayComboColors()
        {
            this.InitializeComponent();
        }

        public bool OpcionPorDefecto
        {
            get
            {
                // Reads the first item, so the combo must hold at least one item; the Label counts
                // as the default option only while it sits at index 0.
                if (this.comboColor.Items[0] is Label)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                {
                    if (!(this.comboColor.Items[0] is Label))
                    {
                        // Re-inserts the same label instance declared in the XAML at the top, so
                        // toggling on and off never duplicates it.
                        this.comboColor.Items.Insert(0, this.label);
                    }
                }
                else
                {
                    if (this.comboColor.Items[0] is Label)
                    {
                        this.comboColor.Items.Remove(this.label);
                    }
                }
            }
        }

        public SolidColorBrush ColorBrush
        {
            get
            {
                // The Label entry maps to null; any other selected item is treated as a Border
                // with a SolidColorBrush background.
                if (this.comboColor.SelectedItem is Label || this.comboColor.SelectedItem == null)
                    return null;
                else
                    return (SolidColorBrush)((Border)this.comboColor.SelectedItem).Background;
            }
            set
            {
                // Null means select the default entry, which is only possible while
                // OpcionPorDefecto is true.
                if (value == null)
                {
                    if (!this.OpcionPorDefecto)
                    {
                        throw new System.Exception("El combo no tiene activa la opción por defecto");
                    }
                    else
                    {
                        this.comboColor.SelectedItem = this.label;
                        this.Color = null;
                    }
                }
                else
                {
                    // Matches by colour value, not by brush instance. If several items share the
                    // colour the last one wins, and if none matches the selection stays as it was
                    // while Color is still set to the requested value.
                    foreach (object item in this.comboColor.Items)
                    {
                        if (item is Border)
                        {
                            if (((SolidColorBrush)((Border)item).Background).Color.Equals(value.Color))
                            {
                                this.comboColor.SelectedItem = item;
                            }
                        }
                    }
                    this.Color = value.Color;
                }
            }
        }

        /// <summary>
        /// Packs the selected colour as four bytes in the order R, G, B, A, or returns null when
        /// the default entry is selected.
        /// </summary>
        public byte[] ColorRGBA
        {
            get
            {
                if (this.ColorBrush != null)
                {
                    byte[] color = new byte[4];
                    color[0] = this.ColorBrush.Color.R;
                    color[1] = this.ColorBrush.Color.G;
                    color[2] = this.ColorBrush.Color.B;
                    color[3] = this.ColorBrush.Color.A;
                    return color;
                }
                else
                    return null;
            }
            set
            {
                if (value != null)
                {
                    // Reads the array in the same R, G, B, A order, so {255, 0, 0, 128} becomes a
                    // half-transparent red; an array shorter than four bytes throws
                    // IndexOutOfRangeException.
                    System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(value[3], value[0], value[1], value[2]);
                    this.ColorBrush = new SolidColorBrush(color);
                }
                else
                    this.ColorBrush = null;
            }
        }

        /// <summary>
        /// Copies the field to a local before the null check, so a handler removed between the
        /// check and the call is not invoked as null.
        /// </summary>
        public void OnColorChanged(SelectionChangedEventArgs e)
        {
            SelectionChangedEventHandler handler = this.SelectionChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Marking the routed event handled stops it bubbling to parent elements, so listeners
        /// receive it only through the SelectionChanged field.
        /// </summary>
        private void comboColor_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.Color = this.ColorBrush == null ? null : (Color?)this.ColorBrush.Color;
            e.Handled = true;
            this.OnColorChanged(e);
        }
    }
}
