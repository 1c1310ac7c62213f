/*
 * Shows a description panel over the study menu and, while it is visible, blocks clicks on the
 * side grid and hides the shortcuts and maximize button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public sealed partial class EdDescriptionPopup: UserControl
    {
        private EdEstudio _menuEdEstudio;

        public EdDescriptionPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Remembers the menu so Hide can undo exactly these changes.
        /// </summary>
        public void ShowIn(EdEstudio menuEdEstudio)
        {
            _menuEdEstudio = menuEdEstudio;
            Visibility = Visibility.Visible;
            _menuEdEstudio.GridLateral.IsHitTestVisible = false;
            _menuEdEstudio.AccesosDirectos.Visibility = Visibility.Hidden;
            _menuEdEstudio.MaximizeButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Uses the menu stored by ShowIn, so ShowIn must run first.
        /// </summary>
        public void Hide()
        {
            Visibility = Visibility.Hidden;
            _menuEdEstudio.GridLateral.IsHitTestVisible = true;
            _menuEdEstudio.AccesosDirectos.Visibility = Visibility.Visible;
            _menuEdEstudio.MaximizeButton.Visibility = Visibility.Visible;
        }
    }
}
