/*
 * Loads the calibration popup's markup, two point-status texts, a distance box and an accept
 * button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Interaction logic for _1ActionControl.xaml
    /// </summary>
    public partial class _1ActionControl : UserControl
    {
        public _1ActionControl()
        {
            InitializeComponent();
        }
    }
}
