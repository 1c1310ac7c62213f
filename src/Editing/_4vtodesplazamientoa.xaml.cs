/*
 * Builds the markup's X and Y displacement boxes and exposes no property of its own, so callers
 * reach the values through the named boxes.
 */
namespace Zenvidor.Panacea.Gioconda.Editing
{
    using System.Windows;
    using System.Windows.Controls;

    #region Usings

    #endregion

    /// <summary>
    ///     Interaction logic for _4vtodesplazamientoa.xaml
    /// </summary>
    public partial class VTODesplazamientoA : UserControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="VTODesplazamientoA" /> class.
        /// </summary>
        public VTODesplazamientoA()
        {
            // Until this call runs, the fields named in the markup are still null.
            InitializeComponent();
        }
    }
}
