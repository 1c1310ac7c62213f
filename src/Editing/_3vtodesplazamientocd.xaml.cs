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
    ///     Interaction logic for _3vtodesplazamientocd.xaml
    /// </summary>
    public partial class VTODesplazamientoCD : UserControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="VTODesplazamientoCD" /> class.
        /// </summary>
        public VTODesplazamientoCD()
        {
            // Until this call runs, the fields named in the markup are still null.
            InitializeComponent();
        }
    }
}
