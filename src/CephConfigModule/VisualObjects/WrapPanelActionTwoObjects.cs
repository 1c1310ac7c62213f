/*
 * A wrap panel that, when it holds exactly two children, resets their margins on every resize so
 * the first sits at the left and the second at the right edge. It also gives itself a light drop
 * shadow once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    public class WrapPanelActionTwoObjects : WrapPanel
    {
        public WrapPanelActionTwoObjects()
        {
            this.SizeChanged += new SizeChangedEventHandler(WrapPanelActionTwoObjects_SizeChanged);
        }

        void WrapPanelActionTwoObjects_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Worked example: in a panel 300 wide with children 100 and 80, the children fit, so
            // the first gets a right margin of 295-100-80=115 and the second ends flush right at
            // 300. In a panel 150 wide, their 180 overflows, so the first fills the row (5+100+45)
            // and the second wraps, with a left margin of 70 that puts it at the right of the next
            // row.
            if (this.Children.Count == 2)
            {
                FrameworkElement first=this.Children[0] as FrameworkElement;
                FrameworkElement second = this.Children[1] as FrameworkElement;
                if (first.ActualWidth + second.ActualWidth > this.ActualWidth)
                {
                    first.Margin=new Thickness(5, 0, (this.ActualWidth - 5) - first.ActualWidth, 0);
                    second.Margin = new Thickness(this.ActualWidth - second.ActualWidth, 0, 0, 0);
                }
                else
                {
                    first.Margin = new Thickness(5, 0, (this.ActualWidth - 5) - first.ActualWidth-second.ActualWidth, 0);
                    second.Margin = new Thickness(0, 0, 0, 0);
                }
            }
            // The null check adds the shadow only on the first resize and keeps any effect that
            // was set elsewhere.
            if (this.Effect == null)
            {
                DropShadowEffect dse = new DropShadowEffect();
                dse.Direction = 270;
                dse.Color = Colors.LightGray;
                dse.ShadowDepth = 1;
                dse.BlurRadius = 0;
                this.Effect = dse;
            }
        }
    }
}
