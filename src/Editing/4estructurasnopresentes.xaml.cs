/*
 * Code-behind that only loads its XAML markup, a grid holding one list box named
 * listBoxStructures.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Interaction logic for _4EstructurasNoPresentes.xaml
    /// </summary>
    public partial class _4EstructurasNoPresentes : UserControl
    {
        public _4EstructurasNoPresentes()
        {
            InitializeComponent();
        }
    }
}
