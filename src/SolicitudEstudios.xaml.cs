/*
 * Form for requesting a radiographic study for a patient: sex, race, exam type, names, birth date,
 * reply email and an image file. The constructor hides all validators, sets the sex to male and
 * fills the race and exam combos from their enums. The search button runs ValidarFormulario, which
 * sets each validator's visibility and the shared _isFormularioValido flag. Only when that flag is
 * true does it build a PatientDescriptor from the fields. Editing a field or changing a combo
 * selection collapses that field's validator, and the clear button resets every field and hides
 * all validators again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Path = System.IO.Path;
using System.IO;
using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Interaction logic for SolicitudEstudios.xaml
    /// </summary>
    public partial class SolicitudEstudios : GiocondaMenu
    {
        /// <summary>
        /// Stream opened on the image picked most recently in the file dialog; each new pick
        /// replaces this reference. It is closed at once, as only the path is kept.
        /// </summary>
        Stream archivo;

        /// <summary>
        /// Static, so one value is shared by every instance of this form. It holds the outcome of
        /// the most recent ValidarFormulario call, and BtnBuscar_Click reads it right after that
        /// call.
        /// </summary>
        protected static bool _isFormularioValido = true;

        public SolicitudEstudios(GiocondaWindow parentWindow):base(parentWindow)
        {
            InitializeComponent();
            // Validators start Hidden rather than Collapsed, so their layout space stays reserved
            // while they are invisible.
            OcultarValidadores();

            // Male is the default sex, and BtnBuscar_Click reports Hombre unless the female button
            // is checked.
            radioButtonHombre.IsChecked = true;

            foreach (RaceType item in Enum.GetValues(typeof(RaceType)))
            {
                // Each entry keeps the enum value next to its text, so BtnBuscar_Click can cast
                // SelectedValue back to RazaForBinding and read the RaceType; the combo displays
                // Value.
                razaPaciente.Items.Add(new RazaForBinding(item.ToString(), item));
                razaPaciente.DisplayMemberPath = "Value";
            }

            foreach (TipoExploracion item in Enum.GetValues(typeof(TipoExploracion)))
            {
                // Value and Name both get the enum name, for example Frontal. The request later
                // reads the exam back as the combo's Text.
                ComboExploraciones.Items.Add(new ComboForBinding(item.ToString(), item.ToString()));
                ComboExploraciones.DisplayMemberPath = "Value";
            }
        }

        private void buttonFolderBrowseDialog_Click(object sender, RoutedEventArgs e)
        {
            // Windows Forms dialog used from WPF: only one file can be chosen, and the process's
            // current directory is restored when the dialog closes.
            System.Windows.Forms.OpenFileDialog opFile = new System.Windows.Forms.OpenFileDialog();
            opFile.Multiselect = false;
            opFile.RestoreDirectory = true;
            opFile.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*PNG";

            System.Windows.Forms.DialogResult dr = System.Windows.Forms.DialogResult.OK;
            // The initial OK is overwritten by ShowDialog's result; when the dialog is cancelled,
            // the branch below is skipped and nothing changes.
            dr = opFile.ShowDialog();

            //trabajar Dialog File
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                // OpenFile opens the chosen file read-only. The path is shown and its validator
                // hidden only when a stream comes back.
                if ((archivo = opFile.OpenFile()) != null)
                {
                    archivo.Dispose();
                    rutaRxPaciente.Text = opFile.FileName;
                    _validatorRutaRx.Visibility = Visibility.Hidden;
                }
                else
                {
                    _validatorRutaRx.Visibility = Visibility.Visible;
                }
            }
        }

        private void BtnBuscar_Click(object sender, RoutedEventArgs e)
        {
            // Validation must run first, because it refreshes every validator and the flag tested
            // on the next line.
            ValidarFormulario();
            if (_isFormularioValido)
            {
                string genero = "Hombre";
                string exploracion = ComboExploraciones.Text;
                // IsChecked is a nullable bool, and Convert.ToBoolean maps null to false, so an
                // indeterminate female button still gives Hombre.
                if ((Convert.ToBoolean(radioButtonMujer.IsChecked)))
                {
                    genero = "Mujer";
                }

                // The clinic id is fixed at 0. BirthDay is parsed from the date field's text by
                // Convert.ToDateTime, which throws FormatException on text it cannot parse. Race
                // is the enum's integer value; for example, the first RaceType member gives 0 when
                // the enum declares no explicit values.
                PatientDescriptor paciente = new PatientDescriptor
                {
                    IdPatientClinic = 0,
                    PatientName = nombrePaciente.Text,
                    PatientLastName = apellidosPaciente.Text,
                    BirthDay = Convert.ToDateTime(CampoNacDesde.TextDate),
                    Sex = genero,
                    Race = Convert.ToInt32(((RazaForBinding)razaPaciente.SelectedValue).Raza),
                    Observ = observacionesPaciente.Text
                };
            }
        }

        /// <summary>
        /// Volver al panel del caso
        /// </summary>
        public override void Volver()
        {
            Log.AddEntry("BtnVolver_Click clicked SolicitudEstudio", LogType.Info, VerboseMode.Debug, false);
            // Back always returns to the case panel, whatever was entered.
            ShowOtherPanel(false, PanelesVentanas.Caso, null);
        }

        public override void Dispose()
        {
            
        }

        private void BtnLimpiar_Click(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("BtnLimpiar_Click clicked ControlDatosPaciente", LogType.Info, VerboseMode.Debug, false);
            // Resets every input, including the reply email, and puts the sex back to male. The
            // validators are hidden afterwards, so the emptied required fields are not flagged
            // until the next search.
            CampoNacDesde.SelectedDate = null;
            ComboExploraciones.Text = "";
            rutaRxPaciente.Text = "";
            nombrePaciente.Text = "";
            apellidosPaciente.Text = "";
            razaPaciente.Text = "";
            observacionesPaciente.Text = "";
            emailRespuestaPaciente.Text = "";
            radioButtonHombre.IsChecked = true;
            radioButtonMujer.IsChecked = false;
            OcultarValidadores();
        }

        /// <summary>
        /// Shared KeyDown handler for the text boxes that picks the validator by the sender's Name,
        /// so renaming a box in XAML means updating these case labels. Collapsed, unlike the
        /// initial Hidden, also frees the validator's layout space.
        /// </summary>
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox otb = (TextBox)sender;
            switch (otb.Name)
            {
                case "nombrePaciente":
                    if (_validadorNombre.Visibility == Visibility.Visible)
                    {
                        _validadorNombre.Visibility = Visibility.Collapsed;
                    }
                    break;
                case "apellidosPaciente":
                    if (_validadorAprllidos.Visibility == Visibility.Visible)
                    {
                        _validadorAprllidos.Visibility = Visibility.Collapsed;
                    }
                    break;
                case "rutaRxPaciente":
                    if (_validatorRutaRx.Visibility == Visibility.Visible)
                    {
                        _validatorRutaRx.Visibility = Visibility.Collapsed;
                    }
                    break;
                case "emailRespuestaPaciente":
                    if (_validadorEmail.Visibility == Visibility.Visible)
                    {
                        _validadorEmail.Visibility = Visibility.Collapsed;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Typing in the date field clears its validator, and so does picking a date through the
        /// ChangedDate handler below.
        /// </summary>
        private void CampoNacDesde_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (_validadorFechaNacimiento.Visibility == Visibility.Visible)
            {
                _validadorFechaNacimiento.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The new date itself is not used; only the change matters, and it clears the birth-date
        /// validator.
        /// </summary>
        private void CampoNacDesde_ChangedDate(System.DateTime dateTime)
        {
            if (_validadorFechaNacimiento.Visibility == Visibility.Visible)
            {
                _validadorFechaNacimiento.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each RequiredFieldValidator call returns the Visibility for its own validator. Birth
        /// date and email also pass a TipoDatos value, while the other fields pass text only. All
        /// seven are evaluated before the flag is set, so every failing field is marked in one
        /// pass.
        /// </summary>
        protected void ValidarFormulario()
        {
            _validadorFechaNacimiento.Visibility = GlobalCommonFunctions.RequiredFieldValidator(CampoNacDesde.TextDate, GlobalCommonFunctions.TipoDatos.Fecha);
            _validadorAprllidos.Visibility = GlobalCommonFunctions.RequiredFieldValidator(apellidosPaciente.Text);
            _validadorEmail.Visibility = GlobalCommonFunctions.RequiredFieldValidator(emailRespuestaPaciente.Text, GlobalCommonFunctions.TipoDatos.Email);
            _validadorNombre.Visibility = GlobalCommonFunctions.RequiredFieldValidator(nombrePaciente.Text);
            _validadorRaza.Visibility = GlobalCommonFunctions.RequiredFieldValidator(razaPaciente.Text);
            _validatorRutaRx.Visibility = GlobalCommonFunctions.RequiredFieldValidator(rutaRxPaciente.Text);
            _validatorExploracion.Visibility = GlobalCommonFunctions.RequiredFieldValidator(ComboExploraciones.Text);

            // The form is valid only when no validator ends up Visible, and Hidden and Collapsed
            // both count as passing. For example, if only the email validator comes back Visible,
            // the flag becomes false and no PatientDescriptor is built.
            if (_validadorFechaNacimiento.Visibility != Visibility.Visible && _validadorAprllidos.Visibility != Visibility.Visible && _validadorEmail.Visibility != Visibility.Visible && _validadorNombre.Visibility != Visibility.Visible && _validadorRaza.Visibility != Visibility.Visible && _validatorRutaRx.Visibility != Visibility.Visible && _validatorExploracion.Visibility != Visibility.Visible)
            {
                _isFormularioValido = true;
            }
            else
            {
                _isFormularioValido = false;
            }
        }

        /// <summary>
        /// Hidden keeps each validator's space reserved in the layout; this runs at start-up and
        /// after the form is cleared.
        /// </summary>
        protected void OcultarValidadores()
        {
            _validadorAprllidos.Visibility = Visibility.Hidden;
            _validadorEmail.Visibility = Visibility.Hidden;
            _validadorFechaNacimiento.Visibility = Visibility.Hidden;
            _validadorNombre.Visibility = Visibility.Hidden;
            _validadorRaza.Visibility = Visibility.Hidden;
            _validatorRutaRx.Visibility = Visibility.Hidden;
            _validatorExploracion.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Like TextBox_KeyDown, this dispatches on the sender's Name, so the case labels must
        /// match the combo names in XAML. Any new selection clears that combo's validator.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = (ComboBox)sender;
            switch (combo.Name)
            {
                case "razaPaciente":
                    if(_validadorRaza.Visibility == Visibility.Visible)
                    {
                        _validadorRaza.Visibility = Visibility.Collapsed;
                    }
                    break;
                case "ComboExploraciones":
                    if(_validatorExploracion.Visibility == Visibility.Visible)
                    {
                        _validatorExploracion.Visibility = Visibility.Collapsed;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Display item for the exam combo: DisplayMemberPath shows Value, and Name carries a
        /// second string.
        /// </summary>
        public class ComboForBinding
        {
            public ComboForBinding(string value, string name)
            {
                Value = value;
                Name = name;
            }

            public string Value { get; private set; }
            public string Name { get; private set; }
        }
        /// <summary>
        /// Display item for the race combo that pairs the shown text with the RaceType it
        /// represents.
        /// </summary>
        public class RazaForBinding
        {
            public RazaForBinding(string value, RaceType raza)
            {
                Value = value;
                Raza = raza;
            }

            public string Value { get; private set; }

            public RaceType Raza { get; private set; }
        }

        /// <summary>
        /// Exam types offered in ComboExploraciones; their names become the displayed entries and
        /// the Text read on search.
        /// </summary>
        public enum TipoExploracion
        {
            Frontal,
            Lateral
        }

        /// <summary>
        /// Inicializar Header
        /// </summary>
        public override void InitializeHeader()
        {
            (ParentWindow as GiocondaMainWindow).Header.Initialize(false, PanelesVentanas.Caso, false, false, false, false, true);
            (ParentWindow as GiocondaMainWindow).Header.InitializeSubHeader(false);
        }
    }
}
