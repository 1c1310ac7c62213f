/*
 * Lets the user choose whose stored preferences become active, then moves on to the case panel or
 * the case-correction panel. The constructor fills the combo from
 * EasyPreferences.Settings.GetUsers(), showing an empty user name as DefaultUserString. The enter
 * button reverses that mapping before calling SetUser. Whether a case was passed to the
 * constructor decides which panel opens next.
 */
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using System.Windows;
using System.Windows.Controls;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Lógica de interacción para SelectUser.xaml
    /// </summary>
    public partial class SelectUser : GiocondaMenu
    {
        /// <summary>
        /// Display text for the user whose stored name is empty. It must differ from every real
        /// user name, because the enter handler maps this text back to an empty string.
        /// </summary>
        public const string DefaultUserString = "- Usuario por defecto -";

        /// <summary>
        /// Null when no case is given; a non-null case makes the enter button open case correction
        /// instead of the case panel.
        /// </summary>
        Case _case = null;

        /// <summary>
        /// Constructor por defecto.
        /// Para el monopuesto solo se le pasa la mainwindow
        /// Para el multipuestro, además de lo anterior, se le pasará el caso
        /// </summary>
        /// <param name="parentWindow">Ventana</param>
        /// <param name="caso">Caso a corregir con el usuario seleccionado</param>

        public SelectUser(Window parentWindow, Case caso)
            : base(parentWindow)
        {
            InitializeComponent();
            _case = caso;
            foreach (string usuario in EasyPreferences.Settings.GetUsers())
            {
                // Sustitiur valor del usuario por defecto por valor de la constante DefaultUserString
                string user = usuario;
                // An empty or null name from the preference store is shown with the readable
                // placeholder instead of a blank entry.
                if (string.IsNullOrEmpty(usuario))
                {
                    user = DefaultUserString;
                }
                Usuario_ComboBox.Items.Add(user);
            }
            // Preselects the first entry in the order GetUsers returned them, so pressing enter
            // without choosing uses that user.
            Usuario_ComboBox.SelectedIndex = 0;            
        }

        private void entrar_button_Click(object sender, RoutedEventArgs e)
        {
            // Seleccionar usuario
            string userName = (string)Usuario_ComboBox.SelectedItem;
            // Undoes the constructor's substitution, so SetUser receives the empty name that the
            // store gave for the default user.
            if (userName == DefaultUserString) 
            {
                userName = "";
            }
            EasyPreferences.Settings.SetUser(userName);

            // En caso necesario, cargar caso con el usuario seleccionado
            if (_case == null)
            {
                ShowOtherPanel(false, PanelesVentanas.Caso, null);
            }
            else
            {
                ShowOtherPanel(false, PanelesVentanas.CorreccionCaso, null);
            }
        }

        /// <summary>
        /// Inicializar Header
        /// </summary>
        public override void InitializeHeader()
        {
            (ParentWindow as GiocondaMainWindow).Header.Initialize(false, PanelesVentanas.Caso, false, false, false, false, true);
            (ParentWindow as GiocondaMainWindow).Header.InitializeSubHeader(false);
        }

        public override void Volver()
        {
        }

        public override void Dispose()
        {
        }
    }
}
