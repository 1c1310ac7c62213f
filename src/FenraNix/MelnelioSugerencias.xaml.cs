/*
 * Sends the text typed in TextoSugerencia as a plain-text e-mail when the button is clicked. A
 * loading window is shown while the send runs, followed by a message for success or failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Threading;

using System.Net.Mail;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Interaction logic for MelnelioSugerencias.xaml
    /// </summary>
    public partial class MelnelioSugerencias : System.Windows.Controls.UserControl
    {
        public MelnelioSugerencias()
        {
            InitializeComponent();
        }

        private void EvviFen_Click(object sender, RoutedEventArgs e)
        {
            // Text that is only whitespace counts as empty, and nothing is sent.
            if(string.IsNullOrWhiteSpace(TextoSugerencia.Text))
            {
                CustomMessage.Show("Sugerencia vacia", "Debe escribir algún texto para poder enviar la sugerencia", MessageBoxButton.OK, CustomMessageType.Error);
            }
            else
            {
                using(MailMessage mail = new MailMessage())
                using(SmtpClient smtp = new SmtpClient()) {
                    // Shown before the try so the finally below always hides it, whether the send
                    // succeeds or throws.
                    Cargando.MostrarVentanaCargando("Enviando sugerencia...");
                    try
                    {
                        mail.To.Add("servicios@mail.example");
                        mail.From = new MailAddress("soporte@mail.example", "Soporte Gioconda OrthoCeph");
                        mail.Subject = "Sugerencia enviada desde Gioconda OrthoCeph";
                        mail.IsBodyHtml = false;
                        mail.Priority = MailPriority.Normal;
                        mail.Body = TextoSugerencia.Text;
                        smtp.Host = "smtp.googlemail.com"; //Or Your SMTP Server Address
                        // Port 587 with EnableSsl makes SmtpClient upgrade the connection with
                        // STARTTLS.
                        smtp.EnableSsl = true;
                        smtp.Port = 587;
                        smtp.Credentials = new System.Net.NetworkCredential("soporte@mail.example", System.Configuration.ConfigurationManager.AppSettings["SuggestionMailPassword"]); //Or your Smtp Email ID; the password is set in App.config
                        // The value is in milliseconds. Send is synchronous on the UI thread, so
                        // the window waits up to five seconds before a timeout throws.
                        smtp.Timeout = 5000;
                        smtp.Send(mail);
                        CustomMessage.Show("Envío sugerencia", "Su sugerencia ha sido enviada correctamente", MessageBoxButton.OK, CustomMessageType.Informacion);

                    }
                    catch (Exception innerEx)
                    {
                        // Any failure, such as a timeout or a rejected login, is logged with code
                        // -1001 and the suggestion text, then reported to the user.
                        GenericLog<Log>.AddException(innerEx, -1001, "Error al enviar la sugerencia con texto '" + TextoSugerencia.Text + "'");
                        CustomMessage.Show("Error en el envío", "No se pudo realizar el envío de su sugerencia, Compruebe la conexión a internet", MessageBoxButton.OK, CustomMessageType.Error);
                    }
                    finally
                    {
                        Cargando.OcultarVentanaCargando();
                    }
                }
            }
        }
    }
}
