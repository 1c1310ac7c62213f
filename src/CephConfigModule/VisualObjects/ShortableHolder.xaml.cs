/*
 * Hover highlight for the up/down drag handle: both arrow paths bind their Fill to Foreground, so
 * swapping Foreground for HoverBrush on MouseEnter darkens them, and MouseLeave restores the brush
 * saved on entry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for ShortableHolder.xaml
    /// </summary>
    public partial class ShortableHolder : UserControl
    {
        private readonly Brush _hoverBrush;
        private Brush _previousBrush;

        public ShortableHolder()
        {
            InitializeComponent();

            _hoverBrush = Resources["HoverBrush"] as Brush;
        }

        private void border_MouseEnter(object sender, MouseEventArgs e)
        {
            // Saved on every entry, so MouseLeave restores whatever Foreground was set before the
            // hover, not always the gray from the XAML.
            _previousBrush = Foreground;
            Foreground = _hoverBrush;
        }

        private void border_MouseLeave(object sender, MouseEventArgs e)
        {
            Foreground = _previousBrush;
        }
    }
}
