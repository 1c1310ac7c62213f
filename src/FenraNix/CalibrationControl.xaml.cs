/*
 * Only loads the layout: two slider rows, each with an icon, plus accept and cancel buttons; no
 * behaviour is wired here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Interaction logic for CalibrationControl.xaml
    /// </summary>
    public partial class CalibrationControl : UserControl
    {
        public CalibrationControl()
        {
            this.InitializeComponent(); 
        }
    }
}
