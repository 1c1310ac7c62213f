/*
 * Sub-menu that shows the installed license type and lets the user remove the license. The
 * constructor reads the license type from the application properties, writes its enum name into
 * the label and picks the matching edition badge. The button asks for confirmation before the
 * removal runs.
 */
namespace Zenvidor.Panacea.Gioconda.Configuration.Preferences
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using Zenvidor.Panacea.Gioconda.LicenseLinkService;
    using Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference;
    /// <summary>
    /// Lógica de interacción para MenuEliminarLicencias.xaml
    /// </summary>
    public partial class MenuEliminarLicencias : UserControl
    {
        public MenuEliminarLicencias()
        {
            InitializeComponent();
            // Without a LicenseType value under this key, the label and the image stay empty.
            if (Application.Current.Properties["LicenseType"] is LicenseType)
            {
                LicenseType license = (LicenseType)Application.Current.Properties["LicenseType"];
                label_tipoLicencia.Content = license.ToString();
                // Any value other than Professional shows the master badge.
                if (license == LicenseType.Professional)
                {
                    this.ImagenLicencia.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/versionpro.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    this.ImagenLicencia.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/versionmaster.png", UriKind.RelativeOrAbsolute));
                }
            }
        }
        /// <summary>
        /// Handles the Click event of the button_eliminarLicencia control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void button_eliminarLicencia_Click(object sender, RoutedEventArgs e)
        {
            // Only an explicit Yes calls DeleteLicense; any other answer leaves the license in
            // place.
            if (MessageBoxResult.Yes == CustomMessage.Show("Eliminación de licencia", "Se va ha eliminar la licencia de Gioconda OrthoCept. ¿Desea continuar?", MessageBoxButton.YesNo, CustomMessageType.Question))
            {
                ModulesCommonsFunctions.DeleteLicense();
            }
        }
    }
}
