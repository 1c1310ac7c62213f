/*
 * Rename popup whose title, text box and accept/cancel buttons are public fields, so hosting code
 * fills them and handles their clicks.
 */
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Interaction logic for PopupRenombrarControl.xaml
    /// </summary>
    public partial class PopupRenombrarControl : UserControl
    {
        #region Constructors

        #region Constructors

        public PopupRenombrarControl()
        {
            InitializeComponent();
        }

        #endregion
        #endregion

    }
}
