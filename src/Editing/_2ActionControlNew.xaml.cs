/*
 * Loads a markup panel of three buttons and attaches no handlers, so whoever hosts it wires them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Interaction logic for _2ActionControlNew.xaml
    /// </summary>
    public partial class _2ActionControlNew : UserControl
    {
        public _2ActionControlNew()
        {
            InitializeComponent();
        }
    }
}
