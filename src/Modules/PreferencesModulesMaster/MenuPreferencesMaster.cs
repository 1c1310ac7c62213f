/*
 * Hosts the preferences panel for the full edition: it builds the shared preferences menu, adds
 * the VariosMaster tree item to that menu's tree, and handles the menu's save and cancel events.
 * Sub-menus edit Settings in memory, and nothing is persisted until one of these handlers runs.
 * Saving copies a changed logo into the images folder under the current user's name, clears the
 * change flag and then writes the settings file. Cancelling resets the settings and hides the
 * panel. Both paths return to the module panel through GiocondaMenu.ShowOtherPanel.
 */
namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModulesMaster
{
    using System;
    using System.IO;
    using System.Windows;
    using Zenvidor.Panacea.Gioconda.FenraNix;
    using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
    using Zenvidor.Panacea.Gioconda.Modules.PreferencesModule;
   
    public class MenuPreferencesMaster
    {
        private readonly MenuPreferencesCommon _menuPreferencesCommon;
        private readonly VariosMaster _variosMaster;
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuPreferencesMaster"/> class.
        /// </summary>
        /// <param name="parentWindow">The parent window.</param>
        public MenuPreferencesMaster(Window parentWindow)
        {
            _menuPreferencesCommon = new MenuPreferencesCommon(parentWindow);
            // The sound branch of the shared tree is hidden by default and is made visible for
            // this edition.
            _menuPreferencesCommon.TreeViewSonido.Visibility = Visibility.Visible;

            _variosMaster = new VariosMaster(_menuPreferencesCommon);
            // The VariosMaster getter first detaches its tree item from its own user control, so
            // it can be added to the shared tree here.
            _menuPreferencesCommon.TreeView.Items.Add(_variosMaster.TreeView);
            
            _menuPreferencesCommon.Guardar += _menuPreferencesCommon_Guardar;
            _menuPreferencesCommon.Cancelar += _menuPreferencesCommon_Cancelar;
        }
        /// <summary>
        /// Obtiene that el <see cref="GiocondaMenu"/>.
        /// </summary>
        /// <value>that el <see cref="GiocondaMenu"/>.</value>
        public GiocondaMenu MenuPreferencesCommon
        {
            get { return _menuPreferencesCommon; }
        }
        /// <summary>
        /// _menuPreferencesCommon_s the cancelar.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void _menuPreferencesCommon_Cancelar(object sender, EventArgs e)
        {
            //Metodo para cancelar, devuelve los cambios hechos en los settings
            Settings.Reset();
            _menuPreferencesCommon.Visibility = Visibility.Collapsed;
            GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuInicial, null);
            
        }
        /// <summary>
        /// _menuPreferencesCommon_s the guardar.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void _menuPreferencesCommon_Guardar(object sender, EventArgs e)
        {
            ////Comprobar si la imagen de logo a cambiado para guardarla en la carpeta de imagenes
            if (Convert.ToBoolean(Settings.GetNode<LogoSettings>().IsChanged))
            {
                // Convert.ToBoolean in the test above accepts only "true" or "false" in any case,
                // and treats null as false; any other text throws FormatException.
                GuardarImagenLogo();
                // The flag is reset before WriteXML so that the stored value is false, and the
                // next save does not copy the same logo again.
                Settings.GetNode<LogoSettings>().IsChanged = "false";
            }
            //Guardar los cambios en el fichero de Settings
            Settings.WriteXML();
            //La ventana se va a null porque en el metodo ShowOtherPanel se setea a null el control en base a la ventana que se la pasa           
            GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuInicial, null);
        }

        

        /// <summary>
        /// Guardars the imagen logo.
        /// </summary>
        private static void GuardarImagenLogo()
        {
            // RutaGioconda is concatenated without a separator, so it must already end with one;
            // the folder is created when it is missing.
            var logoPath = Settings.RutaGioconda + "imagenes";
            if (!Directory.Exists(logoPath))
            {
                Directory.CreateDirectory(logoPath);
            }
            logoPath += "\\" + Settings.GetCurrentUser() + ".jpg";
            FileInfo logoFicheroDestino = new FileInfo(logoPath);
            FileInfo logoFicheroOrigen = new FileInfo(Settings.GetNode<LogoSettings>().RutaLogo);

            // FileInfo.CopyTo without an overwrite flag throws IOException if the target exists,
            // so any old logo is deleted first. If RutaLogo points to a missing file, CopyTo
            // throws after the old logo is already gone.
            if (logoFicheroDestino.Exists)
            {
                logoFicheroDestino.Delete();
            }

            logoFicheroOrigen.CopyTo(logoPath);
        }
    }
}
