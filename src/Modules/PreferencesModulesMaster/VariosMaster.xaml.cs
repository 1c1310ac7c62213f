/*
 * Supplies the "Varios" branch of the preferences tree, a tree item whose children open the CD
 * folder, e-mailing, logo, users and license sub-menus. The control only carries that item:
 * MenuPreferencesMaster takes it out through the TreeView property and adds it to the shared menu
 * tree. A left click on any child header asks the shared MenuPreferencesCommon to load the
 * matching sub-menu, so every sub-menu appears in that shared panel and not in this control. At
 * construction the license entry gets an edition badge, chosen from the license type stored in the
 * application properties.
 */
namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModulesMaster
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using Zenvidor.Panacea.Gioconda.Configuration.Preferences;
    using Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference;
    using Zenvidor.Panacea.Gioconda.Modules.PreferencesModule;

    /// <summary>
    /// Lógica de interacción para VariosMaster.xaml
    /// </summary>
    public partial class VariosMaster
    {
        /// <summary>
        /// This is the shared menu into which every sub-menu is loaded. The constructor sets it
        /// once and it is never replaced.
        /// </summary>
        private readonly MenuPreferencesCommon _menuPreferencesCommon;
        /// <summary>
        /// Initializes a new instance of the <see cref="VariosMaster"/> class.
        /// </summary>
        /// <param name="menuPreferencesCommon">The menu preferences commonContent.</param>
        public VariosMaster(MenuPreferencesCommon menuPreferencesCommon)
        {
            InitializeComponent();
            this._menuPreferencesCommon = menuPreferencesCommon;

            // The is-check covers a missing key or a value of another type; in either case the
            // badge image stays empty.
            if (Application.Current.Properties["LicenseType"] is LicenseType)
            {
                LicenseType license = (LicenseType)Application.Current.Properties["LicenseType"];
                // Any license value other than Professional gets the master badge, not only a
                // master value.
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
        /// Obtiene that el <see cref="VariosTreeView"/>
        /// </summary>
        /// <value>that tipo objeto</value>
        public object TreeView
        {
            get
            {
                // Clearing Content removes the tree item from this user control so it can be added
                // to another tree. Without this, WPF throws InvalidOperationException, because an
                // element can have only one logical parent. Calling the getter again returns the
                // same item.
                this.Content = null;
                return VariosTreeView;
            }
        }
        /// <summary>
        /// Handles the MouseLeftButtonDown event of the RutaCDStackPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void RutaCDStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // LoadMenu is generic over the sub-menu type, so each handler names only the control
            // to show. The handlers below follow the same pattern for the logo, users, e-mailing
            // and license menus.
            _menuPreferencesCommon.LoadMenu<MenuCD>();
        }

        /// <summary>
        /// Handles the MouseLeftButtonDown event of the logoStackPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void logoStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _menuPreferencesCommon.LoadMenu<MenuLogo>();
        }

        /// <summary>
        /// Handles the MouseLeftButtonDown event of the UsuariosStackPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void UsuariosStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _menuPreferencesCommon.LoadMenu<MenuUsuarios>();
        }
        /// <summary>
        /// Handles the MouseLeftButtonDown event of the emailingStackPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void emailingStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _menuPreferencesCommon.LoadMenu<MenuEmailing>();
        }
        /// <summary>
        /// Handles the MouseLeftButtonDown event of the Borrar_Licencias control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Borrar_Licencias_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _menuPreferencesCommon.LoadMenu<MenuEliminarLicencias>();
        }
    }
}
