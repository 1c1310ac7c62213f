/*
 * Sub-menu for the CD folder. It shows the stored path and lets the user type one or pick one with
 * a Windows Forms folder dialog. Every non-empty change is written straight into RutaCDSettings,
 * where it stays until the panel saves or resets the settings.
 */
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System.Windows.Forms;


namespace Zenvidor.Panacea.Gioconda.Configuration.Preferences
{
    public partial class MenuCD : System.Windows.Controls.UserControl
    {
        public MenuCD()
        {
            InitializeComponent();
            // Setting Text here fires TextChanged, which writes the same path back to the settings
            // node.
            if (!string.IsNullOrEmpty(Settings.GetNode<RutaCDSettings>().RutaCD)) rutaCDTextBox.Text = Settings.GetNode<RutaCDSettings>().RutaCD;
        }

        /// <summary>
        /// Obtiene la carpeta de CD
        /// </summary>
        private void buttonFolderBrowseDialog_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog carpeta = new FolderBrowserDialog();

            carpeta.ShowNewFolderButton = false;
            // The dialog opens at My Computer and hides the new-folder button, so only existing
            // folders can be picked.
            carpeta.RootFolder = System.Environment.SpecialFolder.MyComputer;
            carpeta.SelectedPath = carpeta.RootFolder.ToString();
            DialogResult result = DialogResult.OK;

            result = carpeta.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The chosen path reaches Settings through the TextChanged handler, not directly.
                rutaCDTextBox.Text = carpeta.SelectedPath;
            }
        
           
        }

        /// <summary>
        /// Detecta cambio en el fuente del CD
        /// </summary>
        private void rutaCDTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is ignored, so clearing the box keeps the path that was stored before.
            if (!string.IsNullOrEmpty(rutaCDTextBox.Text)) Settings.GetNode<RutaCDSettings>().RutaCD = rutaCDTextBox.Text;

        }
    }
}
