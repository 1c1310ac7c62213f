/*
 * Lets the user write and send an email with every file in a temporary folder attached. The
 * constructor fills the subject and body from the email preferences and lists the folder's files
 * as attachment rows; the attach button copies more files in through AtachmentFile, and removing a
 * row deletes its copy. On send, Validate checks the fields, the recipients are parsed, the SMTP
 * client is set up from the preferences, and the folder is read again, so the attachments are
 * exactly the files present at that moment. A busy window stays up from the start of a validated
 * send until it ends.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.Win32;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.ReporterModule
{  
    /// <summary>
    /// Lógica de interacción para SendEmail.xaml
    /// </summary>
    public partial class SendEmail
    {
        private readonly OpenFileDialog _dlg = new OpenFileDialog();
        /// <summary>
        /// The temporary folder shared with every AtachmentFile row; its contents, not the rows,
        /// decide what is attached.
        /// </summary>
        private readonly string _path;
        /// <summary>
        /// Rebuilt on every send and disposed at its end, which also releases the attachment files.
        /// </summary>
        private MailMessage _correo;

        public SendEmail(string prescriptorEmail, string path)
        {
            InitializeComponent();
            _path = path;
            textBlock3.Text = EasyPreferences.Settings.EmailSettings.SubjectEmail;
            textBoxBody.Text = EasyPreferences.Settings.EmailSettings.BodyEmail;
            // With a known recipient, focus goes straight to the subject; otherwise the recipient
            // box gets it.
            if (prescriptorEmail != null && prescriptorEmail.Length > 0)
            {
                emailsTextBox.Text = prescriptorEmail;
                textBlock3.Focus();
            }
            else
            {
                emailsTextBox.Focus();
            }
            string[] filesInDirectory = null;
            // A missing folder is only logged, which leaves the list empty; the view still opens.
            try
            {
                filesInDirectory = Directory.GetFiles(_path);
            }
            catch(Exception e)
            {
                Log.AddError("La carpeta donde se encuentra las imágenes temporales no existe. Path: "+_path, e);
                
            }
            if (filesInDirectory != null)
                foreach (string fileName in filesInDirectory)
                {
                    var nombre = GlobalCommonFunctions.ExtractFileName(fileName);
                    // The four-argument constructor only adds a row, since the file is already in
                    // the folder; it gets the bare name and rebuilds the full path from _path.
                    var file = new AtachmentFile(nombre, stackPanelAttachmentFile, _path, true);
                }
        }

        /// <summary>
        /// Returns false and shows one message when the recipient or subject is blank, or when the
        /// recipient text has no part shaped like an email. Each failing box gets its error mark,
        /// and focus goes to the recipient box before the subject.
        /// </summary>
        protected bool Validate()
        {
            bool bvalidate = true;
            bool bPonerFocus = false;
            // The default message is for blank fields; a failed address check overwrites it, so
            // with a blank subject and a bad address only the address message is shown.
            string strErrorMessage = "Ni el asunto ni el e-mail pueden ser vacios";
            if ((string.IsNullOrEmpty(emailsTextBox.Text.Trim())) || (string.IsNullOrEmpty(textBlock3.Text.Trim())))
            {
                if (string.IsNullOrEmpty(emailsTextBox.Text.Trim()))
                {
                    emailsTextBox.Focus();
                    emailsTextBox.IsErrorVisible = true;
                    bPonerFocus = true;
                }
                if (string.IsNullOrEmpty(textBlock3.Text.Trim()))
                {
                    if (!bPonerFocus)
                    {
                        textBlock3.Focus();
                    }
                    textBlock3.IsErrorVisible = true;
                }

                bvalidate = false;
            }
            if (!string.IsNullOrEmpty(emailsTextBox.Text.Trim()))
            {
                var filtro = new Regex(@"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
                MatchCollection matches = filtro.Matches(emailsTextBox.Text.Trim());
                if (matches.Count == 0)
                {
                    bvalidate = false;
                    strErrorMessage = "Introduzca un email correcto";
                    emailsTextBox.Focus();
                    emailsTextBox.IsErrorVisible = true;
                }
            }
            if (!bvalidate)
            {
                CustomMessage.Show("Revise los campos marcados", strErrorMessage);
            }

            return bvalidate;
        }

        private void buttonSend_Click(object sender, RoutedEventArgs e)
        {
            if (Validate())
            {
                Cargando.MostrarVentanaCargando("Enviando mail...");
                try
                {
                    _correo = new MailMessage();
                    // Validate passed, so any error marks left from earlier attempts are cleared.
                    emailsTextBox.IsErrorVisible = false;
                    textBlock3.IsErrorVisible = false;
                    string currentEmails = emailsTextBox.Text;
                    while (currentEmails.IndexOf(' ') > 0)
                    {
                        currentEmails = currentEmails.Replace(' ', ';');
                    }
                    while (currentEmails.IndexOf(";;") > 0)
                    {
                        currentEmails = currentEmails.Replace(";;", ";");
                    }
                    // RemoveEmptyEntries drops the empty piece that a leading or trailing
                    // separator leaves.
                    string[] emails = currentEmails.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string email in emails)
                    {
                        _correo.To.Add(email);
                    }
                    bool emailOk = true;
                    // Built outside the inner try, so a malformed sender address from the
                    // preferences ends in the outer FormatException handler.
                    _correo.From = new MailAddress(EasyPreferences.Settings.EmailSettings.AddressEmail,
                        EasyPreferences.Settings.EmailSettings.NameEmail);

                    using (var smtp = new SmtpClient())
                    {
                        // Any failure while setting the message fields or server settings, such as
                        // a port the client rejects, is reported as a settings problem and stops
                        // the send before attachments are read.
                        try
                        {
                            _correo.Subject = textBlock3.Text;
                            _correo.Body = textBoxBody.Text;
                            _correo.IsBodyHtml = false;
                            _correo.Priority = MailPriority.Normal;
                            smtp.Host = EasyPreferences.Settings.EmailSettings.SMTPEmail;
                            smtp.EnableSsl = EasyPreferences.Settings.EmailSettings.EnableSSL;
                            smtp.Port = EasyPreferences.Settings.EmailSettings.Port;
                            smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                            smtp.UseDefaultCredentials = false;
                            smtp.Credentials = new NetworkCredential(EasyPreferences.Settings.EmailSettings.UserEmail,
                                EasyPreferences.Settings.EmailSettings.EncryptedPasswordEmail);
                        }
                        catch
                        {
                            CustomMessage.Show("Modifique las opciones de envio de correo",
                                "No ha podido ser enviado el correo. Modifique las opciones de envio de correo en 'Opciones --> Emailing' para establecer una correcta configuracion de servidor de correo",
                                MessageBoxButton.OK, CustomMessageType.Information);
                            emailOk = false;
                            _correo.Dispose();
                        }
                        if (emailOk)
                        {
                            // The folder is read here, so the attachments reflect every addition
                            // and removal made since the view opened.
                            _correo.Attachments.Clear();
                            var di = new DirectoryInfo(_path);
                            long size = 0;
                            try
                            {
                                foreach (var item in di.GetFiles())
                                {
                                    var data = new Attachment(item.FullName);
                                    data.Name = item.Name;
                                    // Base64 transfer and UTF-8 names keep binary content and
                                    // non-ASCII file names intact.
                                    data.TransferEncoding = TransferEncoding.Base64;
                                    data.NameEncoding = Encoding.UTF8;
                                    _correo.Attachments.Add(data);
                                    size += item.Length;
                                }
                            }
                            catch
                            {
                                _correo.Dispose();
                                throw;
                            }
                            try
                            {
                                // The timeout in milliseconds grows with total size: one second
                                // per 30 KB, rounded to a whole number, plus five seconds.
                                // Example: 3,145,728 bytes is 3072 KB, and 3072/30 = 102.4 rounds
                                // to 102, giving 102000 + 5000 = 107000 ms; an empty folder gives
                                // 5000 ms.
                                smtp.Timeout = (Convert.ToInt32((size/1024.0)/30.0)*1000) + 5000;
                                smtp.Send(_correo);
                                CustomMessage.Show("Envio correcto", "El correo ha sido enviado correctamente",
                                    MessageBoxButton.OK, CustomMessageType.Information);
                                // Only a successful send leaves the view; on failure it stays open
                                // with the user's input.
                                ShowPreviousPanel();
                            }
                            catch (SmtpException)
                            {
                                CustomMessage.Show("Error en el envío",
                                    "No se pudo realizar el envío del correo, Compruebe la conexión a internet o la configuración del servidor de correo.\nSe ha producido un error de conexión al servidor SMTP.\n O bien se ha producido un error de autenticación. \n O bien se ha agotado el tiempo de espera para la operación.",
                                    MessageBoxButton.OK, CustomMessageType.Error);
                            }
                            catch (Exception)
                            {
                                CustomMessage.Show("Error en el envío",
                                    "No se pudo realizar el envío del correo, compruebe la conexión a internet o la configuración del servidor de correo",
                                    MessageBoxButton.OK, CustomMessageType.Error);
                            }
                            finally
                            {
                                // Disposing the message also disposes its attachments, freeing the
                                // folder's files so rows can delete them afterwards.
                                _correo.Dispose();
                            }
                        }
                    }
                }
                catch (FormatException)
                {
                    CustomMessage.Show("Error en el envío",
                        "La cadena especificada no tiene la forma obligatoria para una dirección de correo electrónico.",
                        MessageBoxButton.OK, CustomMessageType.Error);
                }
                catch (Exception)
                {
                    CustomMessage.Show("Error en el envío",
                        "No se pudo realizar el envío del correo, compruebe la conexión a internet o la configuración del servidor de correo",
                        MessageBoxButton.OK, CustomMessageType.Error);
                }
                finally
                {
                    // Runs on every path after the busy window was shown, so it is always hidden
                    // again.
                    Cargando.OcultarVentanaCargando();
                }
            }
        }

        private void botonAdjuntar_Click(object sender, RoutedEventArgs e)
        {
            // Several files can be picked at once; each one becomes a row and a copy in the
            // folder.
            _dlg.Multiselect = true;
            bool? result = _dlg.ShowDialog();
            if (result == true)
            {
                if (_dlg.FileNames != null)
                    foreach (string fileName in _dlg.FileNames)
                    {
                        var file = new AtachmentFile(fileName, stackPanelAttachmentFile, _path);
                    }
            }
        }

        #region Botones navegacion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ShowPreviousPanel();
        }

        /// <summary>
        /// Shared by the recipient and subject boxes: focusing a box clears the error mark that
        /// Validate set on it.
        /// </summary>
        private void emailsTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBoxSampled) sender).IsErrorVisible = false;
        }

        #endregion

        #region implemented abstract members of GiocondaMenu

        /// <summary>
        /// Behaves like the cancel button and returns to the previous panel.
        /// </summary>
        public override void Volver()
        {
            ShowPreviousPanel();
        }

        /// <summary>
        /// Nothing is held between sends, because each message is disposed inside the send handler.
        /// </summary>
        public override void Dispose()
        {
        }

        public override void InitializeHeader()
        {
            // ParentWindow must be a GiocondaMainWindow, since the cast result is used directly.
            var thisParent = ParentWindow as GiocondaMainWindow;
            thisParent.Header.Initialize(false, PanelesVentanas.ReporterModule, false, false, false, false, true);
            thisParent.Header.InitializeSubHeader(false, null, null, default(System.Windows.Media.Color), true);
        }

        #endregion
    }
}
