/*
 * Shows a message as a borderless, semi-transparent window laid over the application's main
 * window, with a type icon, a title, coloured text and a chosen set of captioned buttons. Show
 * builds and configures the window. CutomShowDialog then hides the Cargando loading overlay while
 * the message is up and shows it again afterwards. The button handlers store the user's choice in
 * _result and close the window. ShowGestionaError turns any error object into such a message, logs
 * each distinct error once using the static _lastError, and restarts the process when the error
 * text contains "(403)".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Zenvidor.Panacea.Gioconda.FenraNix;

namespace System.Windows
{
    /// <summary>
    /// Interaction logic for CustomMessage.xaml
    /// </summary>
    public partial class CustomMessage : Window
    {
        /// <summary>
        /// Set only for modeless messages (dialog false), so callers can reach the window after
        /// Show has already returned; each later modeless message replaces the reference.
        /// </summary>
        public static CustomMessage LastPopupWindow;

        /// <summary>
        /// Kept across calls so that a repeat with the same message, type and stack trace is shown
        /// again but not logged again.
        /// </summary>
        private static Exception _lastError = null;

        /// <summary>
        /// Starts as Cancel, so a modal message closed without any of the four buttons returns
        /// Cancel.
        /// </summary>
        private MessageBoxResult _result = MessageBoxResult.Cancel;

        protected CustomMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the button pressed when dialog is true, or Cancel at once when dialog is false.
        /// A null buttons argument shows no buttons, and an empty colorTexto keeps black text. In
        /// buttonTexts, keys Yes, No, OK and Cancel replace the default captions; other keys are
        /// ignored.
        /// </summary>
        public static MessageBoxResult Show(string title, string message, MessageBoxButton? buttons = MessageBoxButton.OK, CustomMessageType customMessageType = CustomMessageType.Validacion, string colorTexto = "", Dictionary<MessageBoxResult, string> buttonTexts = null, bool dialog = true)
        {
            // Without a main window the message is not sized, placed or owned.
            var parentWindow = Application.Current.MainWindow;
            System.Windows.Media.Brush colorText = System.Windows.Media.Brushes.Black;
            if (!string.IsNullOrEmpty(colorTexto))
            {
                // ColorConverter accepts a colour name such as "Red" or a hex form such as
                // "#FF0000"; an unrecognised string throws from this call, since nothing in Show
                // catches it.
                colorText = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colorTexto));
            }
            var customMsg = new CustomMessage { ShowInTaskbar = false, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            if (parentWindow != null)
            {
                customMsg.Icon = parentWindow.Icon;
                customMsg.Title = parentWindow.Title + "-" + title;
                // Copying size, position and state from the main window makes the dimmed
                // background cover it exactly, while the bordered panel stays centred inside.
                customMsg.Width = parentWindow.Width;
                customMsg.Height = parentWindow.Height;
                customMsg.MaxHeight = parentWindow.MaxHeight;
                // A failure to assign the owner is ignored, so the message is still shown, only
                // without an owner.
                try {
                    customMsg.Owner = parentWindow;
                }
                catch
                {
                }
                customMsg.Left = parentWindow.Left;
                customMsg.Top = parentWindow.Top;
                customMsg.WindowState = parentWindow.WindowState;
            }
            customMsg.LabelMessageAlt.Text = message;
            customMsg.LabelMessageAlt.Foreground = colorText;
            customMsg.LabelTitleAlt.Content = title;

            // Each type picks an icon packed in a referenced assembly; a type not listed here
            // leaves the image empty.
            switch (customMessageType)
            {
                case CustomMessageType.EliminacionElementos:
                case CustomMessageType.Eliminacion:
                    customMsg.ImageMostrar.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/eliminar.png", UriKind.RelativeOrAbsolute));
                    break;
                case CustomMessageType.Validacion:
                    customMsg.ImageMostrar.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/atencion.png", UriKind.RelativeOrAbsolute));
                    break;
                case CustomMessageType.OldCase:
                    customMsg.ImageMostrar.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/pop_casoantiguo.png", UriKind.RelativeOrAbsolute));
                    break;
                case CustomMessageType.ImportarReport:
                    customMsg.ImageMostrar.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/importarCefalometria.png", UriKind.RelativeOrAbsolute));
                    break;
                case CustomMessageType.ExportarReport:
                    customMsg.ImageMostrar.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/exportarcefa.png", UriKind.RelativeOrAbsolute));
                    break;
                case CustomMessageType.Informacion:
                    customMsg.ImageMostrar.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/icowarning.png", UriKind.RelativeOrAbsolute));
                    break;
                case CustomMessageType.Guardado:
                    customMsg.ImageMostrar.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/disk.png", UriKind.RelativeOrAbsolute));
                    break;
                case CustomMessageType.Error:
                    customMsg.ImageMostrar.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/icocerrarh.png", UriKind.RelativeOrAbsolute));
                    break;
            }

            // OldCase uses its own row of buttons and never reads the buttons argument; every
            // other type uses the Yes/No/OK/Cancel row.
            if (customMessageType != CustomMessageType.OldCase) //Visualizo esta botonera
            {
                customMsg.botonesOldCase.Visibility = Visibility.Collapsed;
                customMsg.botonesCompletar.Visibility = Visibility.Visible;

                if (buttons != null)
                {
                    // Example: YesNoCancel shows Yes, No and Cancel but not OK; OK, and any value
                    // not listed, fall to the default branch and show only OK.
                    switch (buttons)
                    {
                        case MessageBoxButton.YesNo:
                            customMsg.ButtonCancelar.Visibility = Visibility.Collapsed;
                            customMsg.ButtonOk.Visibility = Visibility.Collapsed;
                            customMsg.ButtonYes.Visibility = Visibility.Visible;
                            customMsg.ButtonNo.Visibility = Visibility.Visible;
                            break;
                        case MessageBoxButton.OKCancel:
                            customMsg.ButtonCancelar.Visibility = Visibility.Visible;
                            customMsg.ButtonOk.Visibility = Visibility.Visible;
                            customMsg.ButtonYes.Visibility = Visibility.Collapsed;
                            customMsg.ButtonNo.Visibility = Visibility.Collapsed;
                            break;
                        case MessageBoxButton.YesNoCancel:
                            customMsg.ButtonCancelar.Visibility = Visibility.Visible;
                            customMsg.ButtonOk.Visibility = Visibility.Collapsed;
                            customMsg.ButtonYes.Visibility = Visibility.Visible;
                            customMsg.ButtonNo.Visibility = Visibility.Visible;
                            break;
                        default:
                            customMsg.ButtonCancelar.Visibility = Visibility.Collapsed;
                            customMsg.ButtonOk.Visibility = Visibility.Visible;
                            customMsg.ButtonYes.Visibility = Visibility.Collapsed;
                            customMsg.ButtonNo.Visibility = Visibility.Collapsed;
                            break;
                    }
                }
                else
                {
                    // The row stays visible but empty, so the window offers no button of its own
                    // to close it.
                    customMsg.ButtonCancelar.Visibility = Visibility.Collapsed;
                    customMsg.ButtonOk.Visibility = Visibility.Collapsed;
                    customMsg.ButtonYes.Visibility = Visibility.Collapsed;
                    customMsg.ButtonNo.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (customMessageType == CustomMessageType.OldCase) //Visualizo esta botonera
                {
                    customMsg.botonesOldCase.Visibility = Visibility.Visible;
                    customMsg.botonesCompletar.Visibility = Visibility.Collapsed;
                }
                else
                {//Ocultamos Las dos
                    customMsg.botonesOldCase.Visibility = Visibility.Collapsed;
                    customMsg.botonesCompletar.Visibility = Visibility.Collapsed;
                }
            }
            // Captions are applied whether or not the button is visible; the OldCase buttons are
            // never renamed here.
            if (buttonTexts != null)
            {
                foreach (var keyValVar in buttonTexts)
                {
                    switch (keyValVar.Key)
                    {
                        case MessageBoxResult.Yes:
                            customMsg.ButtonYes.Titulo = keyValVar.Value;
                            break;
                        case MessageBoxResult.No:
                            customMsg.ButtonNo.Titulo = keyValVar.Value;
                            break;
                        case MessageBoxResult.OK:
                            customMsg.ButtonOk.Titulo = keyValVar.Value;
                            break;
                        case MessageBoxResult.Cancel:
                            customMsg.ButtonCancelar.Titulo = keyValVar.Value;
                            break;
                    }
                }
            }
            if (parentWindow != null)
            {
                parentWindow.Activate();
            }
            customMsg.Activate();
            return customMsg.CutomShowDialog(dialog);
        }

        /// <summary>
        /// Procedimiento personalizado de pintar Dialogos con el fin de poder visualizarlos por encima de los popup
        /// </summary>
        private MessageBoxResult CutomShowDialog(bool dialog = true)
        {
            // The overlay has its own window and thread; hiding it first keeps it from covering
            // the message while the user answers.
            Cargando.FullHide();
            if (dialog)
            {
                // Blocks until a button handler calls Close; _result then holds the choice.
                this.ShowDialog();
                if (Application.Current.MainWindow != null)
                    Application.Current.MainWindow.ShowInTaskbar = true;
                // Brings the overlay back only if one still exists; ShowIfNeeded does nothing
                // otherwise.
                Cargando.ShowIfNeeded();
                return _result;
            }
            else
            {
                CustomMessage.LastPopupWindow = this;
                this.Show();
                // Show has returned before the user can answer, so this Cancel says nothing about
                // the choice.
                return MessageBoxResult.Cancel;
            }
        }

        #region Events

        private void ButtonYes_Click(object sender, RoutedEventArgs e)
        {
            // Each handler records its result before Close, so the blocked ShowDialog call reads
            // it when it returns.
            _result = MessageBoxResult.Yes;
            Close();
        }

        private void ButtonNo_Click(object sender, RoutedEventArgs e)
        {
            _result = MessageBoxResult.No;
            Close();
        }

        private void ButtonCancelar_Click(object sender, RoutedEventArgs e)
        {
            _result = MessageBoxResult.Cancel;
            Close();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            _result = MessageBoxResult.OK;
            Close();
        }

        #endregion Events

        /// <summary>
        /// Mostro un mensaje de Error gestionado
        /// </summary>
        public static void ShowGestionaError(string message, object result) {
            // The action named by message is appended to this prefix; for example, message
            // "guardar" gives "Se ha producido un error al guardar".
            var error = "Se ha producido un error al ";
            try {
                // Non-exception results are wrapped so that their ToString text becomes the
                // message used for comparison and logging.
                var newError = result as Exception;
                if (newError == null) {
                    newError = new Exception(result.ToString());
                }
                // An error counts as new unless message, type and stack trace all match the
                // previous one, and only new errors are logged and checked for an expired session.
                // Wrapped values have no stack trace, so two wraps with equal text compare as
                // repeats.
                if (_lastError == null || newError.Message != _lastError.Message || newError.GetType() != _lastError.GetType() || _lastError.StackTrace != newError.StackTrace) {
                    Zenvidor.Panacea.Gioconda.Commons.Log.AddException(newError, -1001, "Gioconda- Llamando a gestiona ha provocado una excepción no controlada\nAccion:" + message);
                    //Si es excepcion que vuelvo a autenticar
                    if (newError.ToString().Contains("(403)")) {
                        // A "(403)" anywhere in the error text, inner exceptions included, is
                        // treated as an expired session: a new instance of the application's
                        // executable is started and the current one is shut down.
                        error = "Su sesión ha expirado\nSe cerrará la aplicación";
                        System.Diagnostics.Process.Start(Application.ResourceAssembly.Location);
                        Application.Current.Shutdown();
                        Show("Error", error, MessageBoxButton.OK, CustomMessageType.Informacion);
                        _lastError = newError;
                        return;
                    }
                }
                // Stored on every call, so the next identical error is recognised as a repeat.
                _lastError = newError;
                error += message;
            }
            catch (Exception) { }
            // Reached whether or not the steps above failed; a failure there leaves only the
            // prefix, without the action.
            Show("Error", error, MessageBoxButton.OK, CustomMessageType.Error);
        }
    }
}
