/*
 * Drives a two-step sign-in screen: a login form and a forced password-change form, both sending
 * GET requests to a remote proxy handler through GestionaRequest. The constructor loads the stored
 * CIF and base address, and lets the user type a CIF only when none is stored. Validate() finds
 * the base URL by asking the server about the typed CIF when none was stored, sends the
 * credentials and turns the reply into a numeric status. Status 5 swaps to the change-password
 * grid, where SetNewPwd() sends the new password along with the one still typed in the login grid.
 * Either path opens the session panel on status 2.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.GestionaLinkService;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Ookii.Dialogs;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using GestionaService = Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;
namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Interaction logic for LoginGestiona.xaml
    /// </summary>
    public sealed partial class LoginGestiona : GiocondaMenu
    {
        /// <summary>
        /// Kept only from the constructor argument; no method in this file reads it.
        /// </summary>
        private readonly bool _isForRegister;
        /// <summary>
        /// Fixed at construction. When true, Validate must resolve the base address from the typed
        /// CIF before it can log in.
        /// </summary>
        private readonly bool _isEmptyCif;
       
        public LoginGestiona(bool isForRegister = false)
        {
            InitializeComponent();

            _usuarioTextBox.Focus();
            _isForRegister = isForRegister;
            _validadorLogin.Visibility = Visibility.Hidden;
            string cif;
            string addres;

            // Both CIF boxes show the stored CIF; the change-password form keeps its own copy.
            Functions.GetGestionaCIFandAddress(out cif, out addres);

            cif_textbox.Text = cif;
            changePWD_cif_textbox.Text = cif;

            
            _isEmptyCif = string.IsNullOrEmpty(cif);
            // A stored CIF locks the box, so a later Validate reuses the stored address and
            // ignores the text box.
            cif_textbox.IsEnabled = _isEmptyCif;
        }

        private void Entrar()
        {
            Validate();
        }

        public override void InitializeHeader()
        {
            var gioconda = ParentWindow as GiocondaMainWindow;
            if (gioconda == null)
                return;

            // Does nothing when the parent window is not a GiocondaMainWindow.
            gioconda.Header.Initialize(false, PanelesVentanas.Sesion, false, false, false, false, true);
            gioconda.Header.InitializeSubHeader(false, null,null, System.Windows.Media.Colors.White, false, string.Empty, string.Empty, new System.Windows.Media.Color(), null, true);
        }

        public override void Volver()
        {
        }

        /// <summary>
        /// Returns true only when the server status is 2. Every other outcome sets a validator
        /// message or shows a dialog and returns false.
        /// </summary>
        public override bool Validate()
        {
            bool loginOk = false;
            string cif;
            string basePath;

            // Only the user name and password are checked here. An empty CIF is sent on to the
            // address lookup.
            if (string.IsNullOrWhiteSpace(_usuarioTextBox.Text) || string.IsNullOrWhiteSpace(_passwordTextBox.Password))
            {
                _validadorLogin.TextoValidador = "El CIF, Nombre de Usuario y Contraseña son obligatorias";
                _validadorLogin.Visibility = Visibility.Visible;
                return false;
            }

            if (!_isEmptyCif)
            {
                Functions.GetGestionaCIFandAddress(out cif, out basePath);
            }
            else
            {
                cif = cif_textbox.Text;

                // The first request uses a different handler path from the login call, with the
                // same 15000 timeout.
                var giocondaRequest = new GestionaRequest(15000)
                {
                    GiocondaExtendURL = "Gioconda/ashx/GiocondaHelper.ashx?method="
                };
                // A reply of any other type, including an exception object, is treated as an
                // unknown CIF.
                var result = giocondaRequest.StartSyncRequest("GetNegocioAndSpecificProxyAddressesByCif",new string[] { cif }, typeof(GestionaService.AddressesDescriptor));
                if (result is GestionaService.AddressesDescriptor)
                {
                    var addresses = result as GestionaService.AddressesDescriptor;
                    // A slash is appended so that relative handler paths such as
                    // Comunes/SyncProxyAccess.ashx join onto the business address.
                    GestionaRequest.LastBaseUrl = addresses.DireccionNegocio + "/";
                    Functions.SetGestionaCIFandAddress(cif, GestionaRequest.LastBaseUrl);
                    basePath = addresses.DireccionNegocio + "/";
                }
                else
                {
                    loginOk = false;
                    CustomMessage.Show("CIF no válido", "El cif introducido no corresponde con ninguna versión profesional de Gioconda.", MessageBoxButton.OK, CustomMessageType.Error);

                    return false;
                }

                Functions.SetGestionaCIFandAddress(cif, basePath);
            }

            // Every later GestionaRequest builds its URL from LastBaseUrl, so this must be set
            // before the login request is created.
            GestionaRequest.LastBaseUrl = basePath;
            Cargando.MostrarVentanaCargando("Estableciendo canal seguro de comunicaciones\nComprobando usuario y contraseña...");

            var userName = _usuarioTextBox.Text.Trim();
            var pass = _passwordTextBox.Password.Trim();
            object result2;
            try
            {
                // The cookie is set before the request is built, so the login call carries the
                // resolved CIF.
                GestionaRequest.SetCookieCif(cif);
                // Each value is escaped with Uri.EscapeDataString so that characters like & or =
                // in the password do not split the query string. A null CIF is sent as an empty
                // string.
                var giocondaRequest = new GestionaRequest(15000) { Verb = "GET", GiocondaExtendURL = "Comunes/SyncProxyAccess.ashx?gioconda=true&type=login&username=" + Uri.EscapeDataString(userName) + "&pass=" + Uri.EscapeDataString(pass) + "&CIF=" + Uri.EscapeDataString(cif ?? string.Empty) };

                result2 = giocondaRequest.StartSyncRequest("", null, typeof(string));
                // Failures can come back as a returned Exception rather than a thrown one. Only
                // the exact timeout message gets a dialog; other exceptions fall through to status
                // -1.
                if (result2 is Exception)
                {
                    var e = result2 as Exception;
                    if (e is InvalidOperationException && e.Message == "The operation has timed out")
                    {
                        CustomMessage.Show("Intentelo de nuevo", "La operación está tomando mucho tiempo en ser procesada,\n inténtelo de nuevo.", MessageBoxButton.OK, CustomMessageType.Warning);
                    }
                }
            }
            catch
            {
                // A thrown error is handled like an empty reply, so status stays -1.
                result2 = null;
            }
            // -1 means no usable reply. It stays -1 unless the reply is longer than one character
            // and holds at least one comma.
            var status = -1;

            var stringResult = result2 as string;
            if (stringResult != null && stringResult.Length > 1)
            {
                String[] strlist = stringResult.Split(',');
                if (strlist.Length > 1)
                {
                    // The status is the last character of the first comma-separated field. For
                    // example, the reply "ok2,abc" gives the field "ok2", then "2", so status 2.
                    status = Convert.ToInt32(strlist[0].Substring(strlist[0].Length - 1));
                }
            }
            if (status == 2)
            {
                // The stored user entry is matched against the trimmed, lower-cased name and
                // selected only when it already exists. App.UserName keeps the original casing.
                var userNameFormated = EasyPreferences.Settings.GetUsers().FirstOrDefault((el) => el.Equals(_usuarioTextBox.Text.Trim().ToLower()));
                if (userNameFormated != null)
                {
                    EasyPreferences.Settings.SetUser(userNameFormated);
                }

                loginOk = true;
                App.UserName = _usuarioTextBox.Text.Trim();
            }
            else
            {
                switch (status)
                {
                    case -1:
                        _validadorLogin.TextoValidador = "Ha ocurrido algún error en el login. Inténtelo de nuevo";
                        break;
                    case 3:
                        _validadorLogin.TextoValidador = "El ususuario acaba de ser bloqueado";
                        break;
                    case 4:
                        _validadorLogin.TextoValidador = "El usuario está bloqueado.";
                        break;
                    // Status 5 does not end the attempt. The login grid is hidden but keeps its
                    // password, which SetNewPwd later sends as the current password.
                    case 5:
                        //El usuario tiene que cambiar su clave.
                        _validadorLogin.TextoValidador = "";
                        CambiarContrasenaGrid.Visibility = Visibility.Visible;
                        LoginGrid.Visibility = Visibility.Hidden;
                        
                        changePWD_usuarioTextBox.Text = _usuarioTextBox.Text.Trim();
                        break;
                    default:
                        _validadorLogin.TextoValidador = "Nombre de usuario y/o contraseña incorrectos";
                        break;
                }
                // Runs for every non-success status, including 5. Status 5 leaves the message
                // empty.
                _validadorLogin.Visibility = Visibility.Visible;
            }
            // The loading window is closed before the next panel opens, on both success and
            // failure.
            Cargando.OcultarVentanaCargando();


            if (loginOk)
            {
                new PantallaCargandoInicial();
                GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.Sesion);
            }

            return loginOk;
        }

        public override void Dispose()
        {
            
        }

        #region Event Handlers

        private void AccessButtonButton_Click(object sender, RoutedEventArgs e)
        {
            Entrar();
        }
        private void CerrarButton_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Any key press clears both validators. Return submits whichever form is visible, so Enter
        /// on the change-password grid never re-runs the login.
        /// </summary>
        private void text_KeyDown(object sender, KeyEventArgs e)
        {
            _validadorLogin.Visibility = Visibility.Hidden;
            changePWD_validadorLogin.Visibility = Visibility.Hidden;
            if (e.Key == Key.Return) //Cuando se pulsame intro
            {
                if (CambiarContrasenaGrid.Visibility == Visibility.Visible)
                {
                    SetNewPwd();
                }
                else
                {
                    Entrar();
                }
            }
        }
       #endregion

        private void EliminarLicenciaButton_Click(object sender, RoutedEventArgs e)
        {
            ModulesCommonsFunctions.DeleteLicense();
        }

        private void changePWDAccessButton_Click(object sender, RoutedEventArgs e)
        {
            SetNewPwd();
        }

        /// <summary>
        /// Meant to run after Validate got status 5. It relies on the CIF and address that Validate
        /// stored, and on the old password still in _passwordTextBox.
        /// </summary>
        private  void SetNewPwd()
        {
            bool loginOk = false;
            
            if (string.IsNullOrWhiteSpace(changePWD_usuarioTextBox.Text) || string.IsNullOrWhiteSpace(changePWD_passwordTextBox.Password))
            {
                changePWD_validadorLogin.TextoValidador = "El CIF, Nombre de Usuario y Contraseña son obligatorias";
                changePWD_validadorLogin.Visibility = Visibility.Visible;
                return ;
            }

            // The new and confirmation passwords are compared after trimming, the same form in
            // which they are sent.
            if (changePWD_passwordTextBox.Password.Trim() != changePWD_passwordTextBox_confirm.Password.Trim())
            {
                changePWD_validadorLogin.TextoValidador = "Las contraseñas no coinciden";
                changePWD_validadorLogin.Visibility = Visibility.Visible;
                return;
            }

            // Rejects a new password equal to the one typed at login, both trimmed.
            if (changePWD_passwordTextBox.Password.Trim() == _passwordTextBox.Password.Trim())
            {
                changePWD_validadorLogin.TextoValidador = "Las contraseñas debe ser diferente de la anterior";
                changePWD_validadorLogin.Visibility = Visibility.Visible;
                return;
            }


            // NotValidPwd returns true when the pattern matches, so this branch runs when it finds
            // no match.
            if (!NotValidPwd(changePWD_passwordTextBox.Password))
            {
                changePWD_validadorLogin.TextoValidador = "La contraseña debe tener entre 8 y 20 caracteres, como mínimo una letra minúscula, una letra mayúscula, un dígito y un carácter especial(@#$%^&amp;+=)";
                changePWD_validadorLogin.Visibility = Visibility.Visible;
                return;
            }

            string cif;
            string basePath;
            // Uses the stored values, not the text boxes, so the request goes to the address
            // resolved during login.
            Functions.GetGestionaCIFandAddress(out cif, out basePath);
            GestionaRequest.LastBaseUrl = basePath;
            Cargando.MostrarVentanaCargando("Estableciendo canal seguro de comunicaciones\nComprobando usuario y contraseña...");

            var userName = changePWD_usuarioTextBox.Text.Trim();
            var pass = _passwordTextBox.Password.Trim();
            var newpass = changePWD_passwordTextBox.Password.Trim();
            object result2;
            try
            {
                // Unlike login, this request omits gioconda=true and sends the new password in
                // pass and the old one in PassActual.
                var giocondaRequest = new GestionaRequest(15000) { Verb = "GET", GiocondaExtendURL = "Comunes/SyncProxyAccess.ashx?type=restauratepass&username=" + Uri.EscapeDataString(userName) + "&pass=" + Uri.EscapeDataString(newpass) + "&CIF=" + Uri.EscapeDataString(cif ?? string.Empty) + "&PassActual=" + Uri.EscapeDataString(pass) };


                result2 = giocondaRequest.StartSyncRequest("", null, typeof(string));
                if (result2 is Exception)
                {
                    var e = result2 as Exception;
                    if (e is InvalidOperationException && e.Message == "The operation has timed out")
                    {
                        CustomMessage.Show("Intentelo de nuevo", "La operación está tomando mucho tiempo en ser procesada,\n inténtelo de nuevo.", MessageBoxButton.OK, CustomMessageType.Warning);
                    }
                }
            }
            catch
            {
                result2 = null;
            }
            var status = -1;

            var stringResult = result2 as string;
            if (stringResult != null && stringResult.Length > 1)
            {
                String[] strlist = stringResult.Split(',');
                if (strlist.Length > 1)
                {
                    status = Convert.ToInt32(strlist[0].Substring(strlist[0].Length - 1));
                }
            }
            // The reply is parsed the same way as in Validate. Every status other than 2 gets the
            // same generic message on the change-password grid.
            if (status == 2)
            {
                // The lookup uses the login grid's user name, not changePWD_usuarioTextBox. Unlike
                // Validate, App.UserName is not set here.
                var userNameFormated = EasyPreferences.Settings.GetUsers().FirstOrDefault((el) => el.Equals(_usuarioTextBox.Text.Trim().ToLower()));
                if (userNameFormated != null)
                {
                    EasyPreferences.Settings.SetUser(userNameFormated);
                }


                loginOk = true;

            }
            else
            {
                changePWD_validadorLogin.TextoValidador = "Ha ocurrido algún error en el login. Inténtelo de nuevo";
                changePWD_validadorLogin.Visibility = Visibility.Visible;
            }
            Cargando.OcultarVentanaCargando();


            if (loginOk)
            {
                new PantallaCargandoInicial();
                GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.Sesion);
            }

        }

        /// <summary>
        /// Returns true when the pattern finds a match. The lookaheads need at least one digit, one
        /// non-word character, one lowercase and one uppercase letter, followed by a run of 8 to 20
        /// characters.
        /// </summary>
        private  bool NotValidPwd(string password)
        {
           var r= new Regex(@"(?=.*\d)(?=.*\W)(?=.*[a-z])(?=.*[A-Z]).{8,20}");
            return r.IsMatch(password);
        }
    }
}
