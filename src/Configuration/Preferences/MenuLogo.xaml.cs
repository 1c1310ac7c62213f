/*
 * Loads the clinic's logo settings into four text boxes and writes each later edit back to the
 * shared LogoSettings node. Every read and write fetches that node again from
 * EasyPreferences.Settings. The constructor loads values with the change handler detached, so
 * opening the panel never writes anything back. Afterwards one handler serves all four boxes and
 * tells them apart by control name. The browse button only fills the logo box, and that box's
 * change handler does the saving.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System.Windows;
using System.Windows.Controls;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
namespace Zenvidor.Panacea.Gioconda.Configuration.Preferences
{
    /// <summary>
    /// Interaction logic for MenuLogo.xaml
    /// </summary>
    public partial class MenuLogo : UserControl
    {
        /// <summary>
        /// The order matters here. Detach the handler, fill the boxes, then reattach it. Otherwise,
        /// loading a stored logo path would write it straight back and set IsChanged to "true"
        /// every time the panel opens.
        /// </summary>
        public MenuLogo()
        {
            // InitializeComponent attaches TextBox_TextChanged from the XAML, so it must be
            // removed after this call, not before.
            InitializeComponent();
            // Elimino los eventos, porque los manejo en el constructor
            rutaLogoClinicaTextBox.TextChanged -= TextBox_TextChanged;
            NombreClinicaTextBox.TextChanged -= TextBox_TextChanged;
            DatosClinicaTextBox.TextChanged -= TextBox_TextChanged;
            DatosPrescriptorTextBox.TextChanged -= TextBox_TextChanged;



            // Se pasan los valores de las preferencias que creo que pueden ser útiles
            rutaLogoClinicaTextBox.Text = EasyPreferences.Settings.GetNode<LogoSettings>().RutaLogo;
            NombreClinicaTextBox.Text = EasyPreferences.Settings.GetNode<LogoSettings>().NombreClinica;
            DatosClinicaTextBox.Text = EasyPreferences.Settings.GetNode<LogoSettings>().DatosClinica;
            DatosPrescriptorTextBox.Text = EasyPreferences.Settings.GetNode<LogoSettings>().DatosPrescriptor;






            // Las restauro
            rutaLogoClinicaTextBox.TextChanged += TextBox_TextChanged;
            // From here on, only edits made after loading reach the settings node.
            NombreClinicaTextBox.TextChanged += TextBox_TextChanged;
            DatosClinicaTextBox.TextChanged += TextBox_TextChanged;
            DatosPrescriptorTextBox.TextChanged += TextBox_TextChanged;




        }

        /// <summary>
        /// Shows a single-file image picker and puts the chosen path into the logo box. Cancelling
        /// leaves the box and the settings untouched.
        /// </summary>
        private void buttonFolderBrowseDialog_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog BrowseDlg = new OpenFileDialog();
            if (!string.IsNullOrEmpty(rutaLogoClinicaTextBox.Text))
                BrowseDlg.InitialDirectory = rutaLogoClinicaTextBox.Text;
            BrowseDlg.Multiselect = false;
            // The process's current directory is put back once the dialog closes.
            BrowseDlg.RestoreDirectory = true;
            BrowseDlg.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*PNG";


            DialogResult result = DialogResult.OK;
            result = BrowseDlg.ShowDialog();
            if (result == DialogResult.OK) // Test result
            {
                using (var logoStream = BrowseDlg.OpenFile())
                if (logoStream != null)
                {
                    // Setting Text raises TextChanged, which stores the path and marks the logo
                    // settings as changed.
                    rutaLogoClinicaTextBox.Text = BrowseDlg.FileName;
                }
            }
        }




        /// <summary>
        /// Chooses the settings field by the sender's Name, so a renamed box in the XAML matches no
        /// case and is silently ignored.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var senderTextBox = (TextBox)sender;
            switch (senderTextBox.Name)
            {
                case "rutaLogoClinicaTextBox":
                    {
                        // Empty text is never saved. For example, clearing a box that showed
                        // "Clínica Sur" keeps "Clínica Sur" stored.
                        if (!string.IsNullOrEmpty(rutaLogoClinicaTextBox.Text))
                        {
                            EasyPreferences.Settings.GetNode<LogoSettings>().RutaLogo = rutaLogoClinicaTextBox.Text;
                            // IsChanged is a string, and only the logo path sets it.
                            EasyPreferences.Settings.GetNode<LogoSettings>().IsChanged = "true";
                        }
                        break;
                    }
                case "NombreClinicaTextBox":
                    {
                        if (!string.IsNullOrEmpty(NombreClinicaTextBox.Text))
                        {
                            EasyPreferences.Settings.GetNode<LogoSettings>().NombreClinica = NombreClinicaTextBox.Text;
                        }
                        break;
                    }
                case "DatosClinicaTextBox":
                    {
                        if (!string.IsNullOrEmpty(DatosClinicaTextBox.Text))
                        {
                            EasyPreferences.Settings.GetNode<LogoSettings>().DatosClinica = DatosClinicaTextBox.Text;
                        }
                        break;
                    }
                case "DatosPrescriptorTextBox":
                    {
                        if (!string.IsNullOrEmpty(DatosPrescriptorTextBox.Text))
                        {
                            EasyPreferences.Settings.GetNode<LogoSettings>().DatosPrescriptor = DatosPrescriptorTextBox.Text;
                        }
                        break;
                    }


            }
        }
    }
}
