/*
 * Empty user control: the constructor only loads the XAML, which declares no content, so the
 * control renders nothing until content is added to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Lógica de interacción para KayColorSelector.xaml
    /// </summary>
    public partial class KayColorSelector : UserControl
    {
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public KayColorSelector()
        {
            InitializeComponent();
        }
    }
}
