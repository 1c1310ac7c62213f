/*
 * Notification window whose content comes entirely from its XAML; the code-behind only loads that
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Notificaciones a los usuarios
    /// </summary>
    public partial class PopupForNotify : Window
    {
        public PopupForNotify()
        {
            InitializeComponent();
        }
    }
}
