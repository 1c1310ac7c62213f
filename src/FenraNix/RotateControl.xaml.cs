/*
 * Only loads the layout, a three-column grid of eight buttons; no click handlers are attached
 * here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Interaction logic for RotateControl.xaml
    /// </summary>
    public partial class RotateControl : UserControl
    {
        public RotateControl()
        {
            InitializeComponent();
        }
    }
}
