/*
 * Shows the e-mail sending settings in text boxes and a check box and writes each edit straight
 * back into EasyPreferences.Settings.EmailSettings. The constructor first fills every control from
 * the stored settings and only then attaches the change handlers. After that, each handler copies
 * its control's current value into the matching setting, with the port parsed as an integer.
 */
namespace Zenvidor.Panacea.Gioconda.Configuration.Preferences
{
    using System.Windows;
    using System.Windows.Controls;

    using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

    /// <summary>
    /// Lógica de interacción para MenuEmailing.xaml
    /// </summary>
    public partial class MenuEmailing : UserControl
    {
        #region Constructors (1) 

        public MenuEmailing()
        {
            this.InitializeComponent();
            // Must run before the handlers below are attached. Setting Text raises TextChanged, so
            // with handlers already in place loading would write every value straight back, and
            // the port would be round-tripped through parsing.
            this.Initialize();
            
            this.name.TextChanged += this.name_TextChanged;
            this.subject.TextChanged += this.subject_TextChanged;
            this.smtpServer.TextChanged += this.smtpServer_TextChanged;
            this.userName.TextChanged += this.userName_TextChanged;
            this.email.TextChanged += this.email_TextChanged;
            this.password.TextChanged += this.password_TextChanged;
            this.bodyEmailTextBox.TextChanged += this.bodyEmailTextBox_TextChanged;
            
            // Checked and Unchecked share one handler, which reads IsChecked rather than relying
            // on which event fired.
            this.smtpSsl.Checked += this.smtpSsl_Checked;
            this.smtpSsl.Unchecked += this.smtpSsl_Checked;
            this.smtpPort.TextChanged += this.smtpPort_TextChanged;
            this.tempfolder.TextChanged += this.tempfolder_TextChanged;
        }

        #endregion Constructors 

        #region Methods (1) 

        // Private Methods (1) 

        private void Initialize()
        {
            this.name.Text = EasyPreferences.Settings.EmailSettings.NameEmail;
            this.subject.Text = EasyPreferences.Settings.EmailSettings.SubjectEmail;
            this.smtpServer.Text = EasyPreferences.Settings.EmailSettings.SMTPEmail;
            this.userName.Text = EasyPreferences.Settings.EmailSettings.UserEmail;
            this.email.Text = EasyPreferences.Settings.EmailSettings.AddressEmail;
            this.password.Text = EasyPreferences.Settings.EmailSettings.EncryptedPasswordEmail;
            this.bodyEmailTextBox.Text = EasyPreferences.Settings.EmailSettings.BodyEmail;

            this.smtpSsl.IsChecked = EasyPreferences.Settings.EmailSettings.EnableSSL; ;
            
            this.smtpPort.Text = EasyPreferences.Settings.EmailSettings.Port.ToString();
            this.tempfolder.Text = EasyPreferences.Settings.EmailSettings.TemporalDirectoryImages;
        }

        #endregion Methods 

        private void smtpPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            int number;
            // The TryParse result is ignored, so on failure number stays 0. Empty text, "25a" or a
            // value beyond int range such as "99999999999" all store Port 0, while the box keeps
            // the typed text.
            int.TryParse(this.smtpPort.Text, out number);
            EasyPreferences.Settings.EmailSettings.Port = number;
        }

        private void smtpSsl_Checked(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked fire only when IsChecked becomes true or false, so the cast
            // from bool? does not meet null here.
            EasyPreferences.Settings.EmailSettings.EnableSSL = (bool)this.smtpSsl.IsChecked; 
        }

        private void password_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The typed text is stored unchanged in EncryptedPasswordEmail, the same field
            // Initialize reads into this box.
            EasyPreferences.Settings.EmailSettings.EncryptedPasswordEmail = this.password.Text;
        }

        private void email_TextChanged(object sender, TextChangedEventArgs e)
        {
            EasyPreferences.Settings.EmailSettings.AddressEmail = this.email.Text;
        }

        private void userName_TextChanged(object sender, TextChangedEventArgs e)
        {
            EasyPreferences.Settings.EmailSettings.UserEmail = this.userName.Text;
        }

        private void smtpServer_TextChanged(object sender, TextChangedEventArgs e)
        {
            EasyPreferences.Settings.EmailSettings.SMTPEmail = this.smtpServer.Text;
        }

        private void subject_TextChanged(object sender, TextChangedEventArgs e)
        {
            EasyPreferences.Settings.EmailSettings.SubjectEmail = this.subject.Text;
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            EasyPreferences.Settings.EmailSettings.NameEmail = this.name.Text;
        }

        private void bodyEmailTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            EasyPreferences.Settings.EmailSettings.BodyEmail = this.bodyEmailTextBox.Text;
        }

        private void tempfolder_TextChanged(object sender, TextChangedEventArgs e)
        {
           // The folder path is stored as typed on every keystroke, with no check that it exists.
           EasyPreferences.Settings.EmailSettings.TemporalDirectoryImages = this.tempfolder.Text;

        }
    }
}
