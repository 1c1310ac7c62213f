/*
 * Drives the patient-data form used both to create a patient and to edit the patient of an open
 * case, then hands the case on to its studies screen. Initialize reads the licence type, and
 * FillDatosPaciente fills the form. With a ConsultaGratuita licence it loads the patient and
 * clinics from the practice-management service, and each clinic choice starts asynchronous loads of professionals,
 * insurers and the next record number; these callbacks share the static pending-request counter
 * _activePetitions. Without that licence the service-only blocks are hidden and the form is read
 * from the local Patient. Header_ActionClick runs Validate, saves through the service or into the
 * local case, and opens the follow-up or new-case panel. Handlers are detached while combo boxes
 * are filled in code, so only user edits flag the case as modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Commons;

using Zenvidor.Panacea.Gioconda.GestionaLinkService;
using Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;

using static Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.CaseCommonFunctions;
using static Zenvidor.Panacea.Gioconda.Commons.GlobalCommonFunctions;
using static Zenvidor.Panacea.Gioconda.FenraNix.Cargando;
using static System.Windows.MessageBoxResult;
using static System.Windows.MessageBoxButton;
using static System.Windows.CustomMessageType;
using static System.Windows.Application;
using static Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference.LicenseType;
using static Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaFunctions;
using Study = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Lógica de interacción para DatosPaciente.xaml
    /// </summary>
    public partial class DatosPaciente : GiocondaMenu
    {
        /// <summary>
        /// Static, so every DatosPaciente created overwrites it and all instances share one
        /// main-window reference. It is used for the header, the current case and the modified
        /// flag.
        /// </summary>
        private static GiocondaMainWindow _parentWindow = null;

        /// <summary>
        /// Case being edited. Null means a new patient is being created, which changes the header
        /// texts, the save-button state, the save path and where Volver returns.
        /// </summary>
        private Case _case = null;
        /// <summary>
        /// Read once in Initialize from the application properties; only the ConsultaGratuita value
        /// turns on the service-backed fields and checks.
        /// </summary>
        private LicenseType? _tipoLicencia;

        /// <summary>
        /// Display strings of the two sex items. Saving compares the selected string with Hombre,
        /// so any other selection is stored as female.
        /// </summary>
        private const String Hombre = "Hombre";
        private const String Mujer = "Mujer";

        /// <summary>
        /// Most recent request for a clinic's professionals; each new request replaces the
        /// reference.
        /// </summary>
        private GestionaRequest _clinicaRequest = null;
        /// <summary>
        /// Holds the most recent record-number or insurer request; each new request replaces the
        /// reference.
        /// </summary>
        private GestionaRequest _getNextNumeroHistorial = null;

        /// <summary>
        /// Service copy of the patient being edited, set by FillDatosPaciente. When it is set, the
        /// Loaded callbacks select that patient's clinic, professional and insurer instead of the
        /// first item.
        /// </summary>
        private PacienteDescriptor _pacienteGestiona = null;

        /// <summary>
        /// Colour passed twice to InitializeSubHeader in InitializeHeader.
        /// </summary>
        private readonly System.Windows.Media.Color _colorAzul = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF2DA3DD");

        /// <summary>
        /// Always empty; passed as the prescriptor data of the ExplorationPatientClinic built after
        /// a patient is created.
        /// </summary>
        private readonly string _datosPrescriptor = "";

        /// <summary>
        /// Filled alongside the clinic combo with the same non-deleted clinics, and cleared with
        /// it.
        /// </summary>
        List<ClinicaDescriptor> listaClinicas = new List<ClinicaDescriptor>();
        /// <summary>
        /// Count of service requests still pending, boxed as an int. It is incremented under lock
        /// before each StartRequest and decremented at the top of each callback. Being static, it
        /// is shared by all instances, and HideCargandoIfUnlocked acts only when it is back at
        /// zero.
        /// </summary>
        private static object _activePetitions = 0;

        /// <summary>
        /// Record number the edited patient already had. Validate accepts this number even when the
        /// service reports it as existing.
        /// </summary>
        private string _lastNumHistorialPaciente = null;
        /// <summary>
        /// Set true once the clinic list has been loaded, and false after the user picks another
        /// clinic. HideCargandoIfUnlocked refills the form only while it is true.
        /// </summary>
        private Boolean _isChangeClinica = false;

        /// <summary>
        /// Row shape pairing a service patient id and descriptor with a display name, record
        /// number, HasGio text and IdFichero.
        /// </summary>
        public class CustomPaciente
        {
            public Guid IdPaciente { get; set; }

            public PacienteSimpleDescriptor PacienteDescriptor { get; set; }

            public Object FullName { get; set; }

            public string NHistoria { get; set; }

            public string HasGio { get; set; }

            public int? IdFichero { get; set; }
        }

        /// <summary>
        /// Combo item wrapping a ProfesionalDescriptor so the list can show a full name; selection
        /// code reads ProfesionalDescriptor.IdProfesional back from it.
        /// </summary>
        public class CustomProfesional
        {
            public CustomProfesional(ProfesionalDescriptor profesionalDescriptor)
            {
                ProfesionalDescriptor = profesionalDescriptor;
            }

            public ProfesionalDescriptor ProfesionalDescriptor { get; private set; }

            /// <summary>
            /// Joins name and surnames with one space: NombreProfesional "X" with
            /// ApellidosProfesional "Y Z" gives "X Y Z".
            /// </summary>
            public string FullName
            {
                get
                {
                    return ProfesionalDescriptor.NombreProfesional + " " + ProfesionalDescriptor.ApellidosProfesional;
                }
            }
        }

        /// <summary>
        /// Stores the case and window before InitializeComponent; data loading happens later in
        /// Initialize, not here.
        /// </summary>
        public DatosPaciente(Case caso, GiocondaMainWindow parentWindow)
            : base(parentWindow)
        {
            _parentWindow = parentWindow;
            _case = caso;
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the form each time the panel is shown. It shows the loading window, routes the
        /// header action button to Header_ActionClick, fills the sex combo, hides validators and
        /// loads patient data according to the licence.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            MostrarVentanaCargando("Cargando datos del paciente...");

            (ParentWindow as GiocondaMainWindow).Header.ActionClick = new GiocondaHeaderControl.EventHandlerButtonClick(Header_ActionClick);

            // The sex handler is detached while the default is set, so this programmatic selection
            // does not call Modificartreatment and flag the case as modified.
            ComboBoxSexo.SelectionChanged -= new SelectionChangedEventHandler(ComboBoxSexo_SelectionChanged);

            // Adds the two items only on the first run, so calling Initialize again does not
            // duplicate them.
            if (ComboBoxSexo.Items.Count < 1)
            {
                ComboBoxSexo.Items.Add(Hombre);
                ComboBoxSexo.Items.Add(Mujer);
            }

            ComboBoxSexo.SelectedItem = Hombre;
            ComboBoxSexo.SelectionChanged += new SelectionChangedEventHandler(ComboBoxSexo_SelectionChanged);
            Ocultar_Validadores();
            nombreusuario.Focus();

            // A missing LicenseType property gives null, which takes the local-licence branch.
            _tipoLicencia = (LicenseType?)Current.Properties["LicenseType"];

            if (_tipoLicencia != null && _tipoLicencia == LicenseType.ConsultaGratuita)
            {
                // Counts the load started by FillDatosPaciente as pending before it runs.
                lock (_activePetitions) { _activePetitions = (int)_activePetitions + 1; }
                FillDatosPaciente();
            }
            else
            {
                // Local licence: clinic, record number, phone, professional and insurer come only
                // from the service, so their blocks are hidden and Validate skips them.
                BloqueClinica.Visibility = System.Windows.Visibility.Collapsed;
                BloqueNumHistorial.Visibility = System.Windows.Visibility.Collapsed;
                BloqueTelefono.Visibility = System.Windows.Visibility.Collapsed;
                BloqueProfesional.Visibility = System.Windows.Visibility.Collapsed;
                BloqueAseguradora.Visibility = System.Windows.Visibility.Collapsed;

                FillDatosPaciente();
            }

            // Only the first stage is finished here; service callbacks arriving later keep filling
            // combos and text.
            OcultarVentanaCargando();

            this.Unloaded += EditorCasoGestiona_Unloaded;
        }

        /// <summary>
        /// Header action button. When Validate passes, it saves the patient (through the service
        /// with a ConsultaGratuita licence, into the local case otherwise), publishes the case on
        /// the main window and opens its studies. When Validate fails, it shows an error message.
        /// </summary>
        private void Header_ActionClick(object sender)
        {
            if (Validate())
            {
                // In this branch Validate has already required a selected clinic, professional and
                // insurer, which the casts in the descriptor below depend on.
                if (_tipoLicencia != null && _tipoLicencia == LicenseType.ConsultaGratuita)
                {
                    // Synchronous request object; the create and edit calls below block until the
                    // service answers.
                    var gestionaRequest = new GestionaRequest(10000);
                    var idProfesional = GestionaRequest.GetProfesionalLogadoId;

                    // Descriptor sent to the service. Form fields supply name, surnames, birth
                    // date, phone, sex, record number, clinic, professional and a single insurer
                    // code. The remaining fields are fixed defaults and new Guids.
                    var pacienteDescriptor = new PacienteDescriptor
                    {
                        AceptaLOPD = true,
                        AlertaImportante = "",
                        AlertaMedica = "",
                        ApellidosPaciente = this.apellidosusuario.Text,
                        Aseguradoras = new string[] { (ComboBoxAseguradoras.SelectedItem as AseguradoraMedicaDescriptor).CodigoAseguradoraMedica },
                        DatosContacto = "",
                        DatosInteres = "",
                        DatosPostales = "",
                        Descuento = "0",
                        DineroACuenta = 0,
                        EmailContacto = "",
                        EsActivoEnvioEmail = true,
                        EsActivoEnvioSMS = true,
                        Facturacion = "",
                        FechaAlta = DateTime.Now,
                        FechaNacimiento = this.CampoNacDesde.SelectedDate.Value,
                        IdClinica = (ComboBoxClinica.SelectedItem as ClinicaDescriptor).IdClinica,
                        IdPaciente = Guid.NewGuid(),
                        IdProfesional = (ComboBoxProfesionales.SelectedItem as CustomProfesional).ProfesionalDescriptor.IdProfesional,
                        IdReferidor = null,
                        IdTargetAviso = Guid.NewGuid(),
                        TelefonoPrincipal = this.telefono.Text,
                        TipoOdontograma = null,
                        TipoReferido = null,
                        URLFoto = null,
                        Observaciones = "",
                        ObservacionesMedicas = "",
                        OtrasObservaciones = "",
                        Sexo = ((String)this.ComboBoxSexo.SelectedItem) == Hombre ? SexType.Masculino : SexType.Femenino,
                        SMSContacto = "",
                        Doctor = "",
                        NIF = "",
                        NombrePaciente = this.nombreusuario.Text,
                        NombreReferido = "",
                        NumHistoriaClinica = this.numHistorial.Text
                    };

                    // New patient: SetPacienteFromGioconda creates the patient together with the
                    // plan, note and album named in the arguments, and CreatedPatient turns the
                    // reply into _case.
                    if (_case == null)
                    {
                        var idClinica = (ComboBoxClinica.SelectedItem as ClinicaDescriptor).IdClinica;
                        var createdPatient = gestionaRequest.StartSyncRequest("SetPacienteFromGioconda", new object[] { pacienteDescriptor, "Plan base ortodoncia", "Creado desde gioconda", "Álbum Ortodoncia", idProfesional, idClinica }, typeof(ReturnSaveGiocondaPatientDescriptor));
                        CreatedPatient(gestionaRequest, createdPatient);
                        if (_case == null)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Editing: reuses the service id of the case's patient, so the service
                        // updates that record instead of the new Guid generated above.
                        if (_case.GestionaIdPaciente != null)
                        {
                            pacienteDescriptor.IdPaciente = (Guid)_case.GestionaIdPaciente;
                        }

                        var idClinica = (ComboBoxClinica.SelectedItem as ClinicaDescriptor).IdClinica;
                        var editPacienteResult = gestionaRequest.StartSyncRequest("SetPaciente", new object[] { pacienteDescriptor, idProfesional, idClinica }, typeof(bool));

                        // The local case is updated only when the service answers true; any other
                        // reply leaves _case unchanged.
                        if (editPacienteResult is Boolean && Convert.ToBoolean(editPacienteResult))
                        {
                            SetPatienCase();
                        }
                        else
                        {
                            CustomMessage.ShowGestionaError("modificar el paciente", editPacienteResult);
                            return;
                        }
                    }
                }
                else
                {
                    // Local licence: a new case wraps an empty Patient before the form values are
                    // copied in.
                    if (_case == null)
                    {
                        _case = new Case(new Patient());
                        SetPatienCase();
                    }
                    else
                    {
                        SetPatienCase();
                    }
                }
                
                // Publishes the case on the main window before choosing the next panel.
                _parentWindow.Case = _case;

                // A case that has studies goes to follow-up. Otherwise a first Study is created,
                // added and made active, so the new-case form has one to work on.
                if (_parentWindow.Case.GetStudiesList().Any())
                {
                    ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso, _case);
                }
                else
                {
                    Study study = new Study(null, _case);
                    _case.AddStudy(study);
                    _case.ActiveStudy = study;

                    ShowOtherPanel(false, PanelesVentanas.MenuSeleccionConfiguraciones, _case);
                }
            }
            else
            {
                CustomMessage.Show("Datos erroneos", "Corrija los campos erroneos", MessageBoxButton.OK, CustomMessageType.Error);
            }

            // Runs whether or not validation passed: unless the resource assembly's title contains
            // "DBO", the modified flag is cleared.
            object[] attribute = Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            string sNombrePC = ((AssemblyTitleAttribute)attribute[0]).Title;

            if (!sNombrePC.Contains("DBO"))
            {
                _parentWindow.IsModifiedCase = false;
            }
        }

        /// <summary>
        /// Copies the form into _case.Patient; every caller has already made sure _case is not
        /// null.
        /// </summary>
        private void SetPatienCase()
        {
            // Clears the patient's clinic id; the local path of FillDatosPaciente does the same.
            _case.Patient.IdPatientClinic = 0;

            object[] attribute = Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            string sNombrePC = ((AssemblyTitleAttribute)attribute[0]).Title;

            // Observations go to Patient.Observ unless the resource assembly title contains "DBO".
            // The assignment after this block then sets Case.Observaciones in both cases.
            if (!sNombrePC.Contains("DBO"))
            {
                _case.Patient.Observ = this.observacionesPaciente.Text.Trim();
            }
            else
            {
                _case.Observaciones = this.observacionesPaciente.Text.Trim();
            }
                        
            _case.Observaciones = this.observacionesPaciente.Text.Trim();

            _case.Patient.PatientLastName = this.apellidosusuario.Text.Trim();
            _case.Patient.PatientName = this.nombreusuario.Text.Trim();
            // selectorSexo maps the selected display string to the model's Sex value.
            _case.Patient.Sex = selectorSexo((string)ComboBoxSexo.SelectedItem);
            // An empty birth date is saved as the current moment.
            _case.Patient.BirthDay = CampoNacDesde.SelectedDate != null ? (DateTime)CampoNacDesde.SelectedDate : DateTime.Now;
        }

        private void BtnLimpiarNuevo_Click(object sender, RoutedEventArgs e)
        {
            LimpiarCampos();
        }

        /// <summary>
        /// Any change of sex by the user marks the case as modified.
        /// </summary>
        private void ComboBoxSexo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Modificartreatment();
        }

        /// <summary>
        /// The user picked another clinic, so this reloads that clinic's professionals, next record
        /// number and insurers. Clearing _isChangeClinica stops HideCargandoIfUnlocked from
        /// refilling the form with the stored patient once these three replies finish.
        /// </summary>
        private void ComboBoxClinica_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _isChangeClinica = false;

            Modificartreatment();

            // Falls back to SelectionBoxItem when SelectedItem is null.
            var clinica = ComboBoxClinica.SelectedItem as ClinicaDescriptor;
            if (clinica == null)
            {
                clinica = ComboBoxClinica.SelectionBoxItem as ClinicaDescriptor;
            }

            // Each request raises the pending count before it starts, and its callback lowers it
            // again; the replies can arrive in any order.
            lock (_activePetitions) { _activePetitions = (int)_activePetitions + 1; }
            _clinicaRequest = new GestionaRequest(5000);
            _clinicaRequest.StartRequest("GetProfesionalesEnAgenda", new object[] { clinica.IdClinica }, LoadedProfesionales, typeof(ProfesionalDescriptor[]), Dispatcher);

            lock (_activePetitions) { _activePetitions = (int)_activePetitions + 1; }
            _getNextNumeroHistorial = new GestionaRequest(5000);
            // The record-number field is overwritten with the service's next number, even for an
            // existing patient.
            _getNextNumeroHistorial.StartRequest("GetNextNumeroHistorial", new object[] { clinica.IdClinica }, GetNextNumeroHistoria, typeof(string), Dispatcher);

            lock (_activePetitions) { _activePetitions = (int)_activePetitions + 1; }
            _getNextNumeroHistorial = new GestionaRequest(5000);
            _getNextNumeroHistorial.StartRequest("GetAseguradorasMedicasByIdClinica", new object[] { clinica.IdClinica }, LoadedAseguradoras, typeof(AseguradoraMedicaDescriptor[]), Dispatcher);

            // Marks the event handled so it does not bubble up to containers.
            e.Handled = true;
        }


        /// <summary>
        /// Any key in the date field hides the birth-date validator and marks the case as modified.
        /// </summary>
        private void CampoNacDesde_KeyDown(object sender, KeyEventArgs e)
        {
            _validadorFechaNacimiento.Visibility = System.Windows.Visibility.Hidden;
            Modificartreatment();
        }

        /// <summary>
        /// Clears the error mark only when the sender is a TextBlockSampled; the other text boxes
        /// keep theirs until the next Validate.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBlockSampled)
                (sender as TextBlockSampled).IsErrorVisible = false;

            Modificartreatment();
        }

        /// <summary>
        /// Shared by the professional and insurer combos; the Loaded callbacks detach it while they
        /// set a selection.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Modificartreatment();
        }

        /// <summary>
        /// Raised by the date control. FillDatosPaciente detaches it while loading a local birth
        /// date.
        /// </summary>
        private void CampoNacDesde_ChangedDate(DateTime dateTime)
        {
            _validadorFechaNacimiento.Visibility = System.Windows.Visibility.Hidden;
            Modificartreatment();
        }

        /// <summary>
        /// Flags the case as modified. Save and Save-as are enabled only when a case exists; for a
        /// new patient they stay disabled, since creation goes through the header action.
        /// </summary>
        protected void Modificartreatment()
        {
            _parentWindow.IsModifiedCase = true;

            if (_case != null)
            {
                _parentWindow.Header.IsEnableBotonGuardar = true;
                _parentWindow.Header.IsEnableBotonGuardarComo = true;
            }
            else
            {
                _parentWindow.Header.IsEnableBotonGuardar = false;
                _parentWindow.Header.IsEnableBotonGuardarComo = false;
            }
        }

        /// <summary>
        /// Handles the reply of SetPacienteFromGioconda. When the reply carries a patient id,
        /// GenerateGioInGestiona builds the local case, which becomes the window's case and active
        /// study, with a fresh ExplorationPatientClinic and the modified flag cleared. Otherwise
        /// the service error is shown and _case stays as it was.
        /// </summary>
        public void CreatedPatient(GestionaRequest gestionaRequest, Object createdPatientObject)
        {
            if (createdPatientObject is ReturnSaveGiocondaPatientDescriptor)
            {
                var result = createdPatientObject as ReturnSaveGiocondaPatientDescriptor;
                GiocondaMainWindow mainWindow = ParentWindow as GiocondaMainWindow;

                if (result.IdPaciente != null)
                {
                    _case = GenerateGioInGestiona((Guid)result.IdPaciente, result);
                    if (_case == null)
                    {
                        return;
                    }
                    mainWindow.Case = _case;
                    mainWindow.IsModifiedCase = false;

                    mainWindow.ActiveStudy = mainWindow.Case.ActiveStudy;
                    mainWindow.ExplorationPatientClinic = new ExplorationPatientClinic(0, _case.Patient.PatientName, _case.Patient.PatientLastName, _case.Patient.BirthDay, Sex.Male, _case.Patient.Race, 0, 0, "", 0, _datosPrescriptor, DateTime.Now, EasyPreferences.Settings.GetCurrentUser(), "", 0);
                }
                else
                {
                    // The reply arrived, but without a patient id.
                    CustomMessage.ShowGestionaError("crear el paciente y el caso del paciente", createdPatientObject);
                }
            }
            else
            {
                // Any other reply object is passed on to ShowGestionaError.
                CustomMessage.ShowGestionaError("crear el paciente", createdPatientObject);
            }
        }

        /// <summary>
        /// Callback for GetNextNumeroHistorial: puts the number in the field (a non-string reply
        /// gives null) and releases one pending slot.
        /// </summary>
        public void GetNextNumeroHistoria(GestionaRequest gestionaRequest, object nextNumero)
        {
            numHistorial.Text = (nextNumero as String);

            lock (_activePetitions) { _activePetitions = (int)_activePetitions - 1; }
            HideCargandoIfUnlocked();
        }

        /// <summary>
        /// Callback for an existing patient's clinic list. It lists the non-deleted clinics and,
        /// with the clinic handler detached, selects the patient's clinic (or the first one when
        /// there is no service patient). It then sets _isChangeClinica and clears the modified
        /// flag.
        /// </summary>
        public void LoadedClinicas(GestionaRequest gestionaRequest, Object clinicasObject)
        {
            // Decremented before the type check, so a failed reply still releases its slot.
            lock (_activePetitions) { _activePetitions = (int)_activePetitions - 1; }
            if (clinicasObject is ClinicaDescriptor[])
            {
                ComboBoxClinica.SelectionChanged -= new SelectionChangedEventHandler(ComboBoxClinica_SelectionChanged);
                ComboBoxClinica.Items.Clear();
                listaClinicas.Clear();
                foreach (var clinica in (clinicasObject as ClinicaDescriptor[]).Where(e => e.Estado != ClinicaState.Eliminada))
                {
                    ComboBoxClinica.Items.Add(clinica);
                    listaClinicas.Add(clinica);
                }

                if (_pacienteGestiona == null)
                {
                    ComboBoxClinica.SelectedIndex = 0;
                }
                else
                {
                    // FirstOrDefault yields null when the patient's clinic is deleted or absent
                    // from the reply, leaving no clinic selected.
                    ComboBoxClinica.SelectedItem = (ComboBoxClinica.Items).OfType<ClinicaDescriptor>().Where(e => e.IdClinica == _pacienteGestiona.IdClinica).FirstOrDefault();
                }

                ComboBoxClinica.SelectionChanged += new SelectionChangedEventHandler(ComboBoxClinica_SelectionChanged);

                // From here on, the count reaching zero makes HideCargandoIfUnlocked call
                // FillDatosPaciente again.
                _isChangeClinica = true;
                HideCargandoIfUnlocked();

                _parentWindow.IsModifiedCase = false;
            }
            else
            {
                CustomMessage.ShowGestionaError("cargar las clínicas", null);
            }
        }
        /// <summary>
        /// Clinic-list callback for a new patient. It fills the combo as LoadedClinicas does, then
        /// starts the record-number, professional and insurer requests for the selected clinic
        /// itself, because that selection was made with the clinic handler detached.
        /// </summary>
        public void LoadedClinicasForNewPatient(GestionaRequest gestionaRequest, Object clinicasObject)
        {
            lock (_activePetitions) { _activePetitions = (int)_activePetitions - 1; }
            if (clinicasObject is ClinicaDescriptor[])
            {
                ComboBoxClinica.SelectionChanged -= new SelectionChangedEventHandler(ComboBoxClinica_SelectionChanged);
                ComboBoxClinica.Items.Clear();
                listaClinicas.Clear();
                foreach (var clinicaNoEliminada in (clinicasObject as ClinicaDescriptor[]).Where(e => e.Estado != ClinicaState.Eliminada))
                {
                    ComboBoxClinica.Items.Add(clinicaNoEliminada);
                    listaClinicas.Add(clinicaNoEliminada);
                }

                if (_pacienteGestiona == null)
                {
                    ComboBoxClinica.SelectedIndex = 0;
                }
                else
                {
                    ComboBoxClinica.SelectedItem = (ComboBoxClinica.Items).OfType<ClinicaDescriptor>().Where(e => e.IdClinica == _pacienteGestiona.IdClinica).FirstOrDefault();
                }

                ComboBoxClinica.SelectionChanged += new SelectionChangedEventHandler(ComboBoxClinica_SelectionChanged);

                // Reads the selection as a ClinicaDescriptor; selecting index 0 above needs at
                // least one non-deleted clinic in the reply.
                Guid clinica = ((ClinicaDescriptor)ComboBoxClinica.SelectedItem).IdClinica;
                _isChangeClinica = true;
                HideCargandoIfUnlocked();

                _parentWindow.IsModifiedCase = false;

                lock (_activePetitions) { _activePetitions = (int)_activePetitions + 1; }
                _getNextNumeroHistorial = new GestionaRequest(5000);
                _getNextNumeroHistorial.StartRequest("GetNextNumeroHistorial", new object[] { clinica }, GetNextNumeroHistoria, typeof(string), Dispatcher);

                lock (_activePetitions) { _activePetitions = (int)_activePetitions + 1; }
                _clinicaRequest = new GestionaRequest(5000);
                _clinicaRequest.StartRequest("GetProfesionalesEnAgenda", new object[] { clinica }, LoadedProfesionales, typeof(ProfesionalDescriptor[]), Dispatcher);

                lock (_activePetitions) { _activePetitions = (int)_activePetitions + 1; }
                _getNextNumeroHistorial = new GestionaRequest(5000);
                _getNextNumeroHistorial.StartRequest("GetAseguradorasMedicasByIdClinica", new object[] { clinica }, LoadedAseguradoras, typeof(AseguradoraMedicaDescriptor[]), Dispatcher);
            }
            else
            {
                CustomMessage.ShowGestionaError("cargar el paciente", null);
            }
        }

        /// <summary>
        /// Callback for GetProfesionalesEnAgenda. It lists only active or logged-in professionals
        /// and inserts logged-in ones at the top. Example: a reply of Activo A, Logado B, Activo C
        /// gives B, A, C, so index 0 (the default for a new patient) is the logged-in professional.
        /// </summary>
        public void LoadedProfesionales(GestionaRequest gestionaRequest, Object profesionalesObject)
        {
            lock (_activePetitions) { _activePetitions = (int)_activePetitions - 1; }
            if (!(profesionalesObject is ProfesionalDescriptor[]))
            {
                CustomMessage.ShowGestionaError("cargar los profesionales", profesionalesObject);
                return;
            }
            ComboBoxProfesionales.Items.Clear();
            foreach (ProfesionalDescriptor profesional in (profesionalesObject as ProfesionalDescriptor[]).Where(e => e.Estado == ProfesionalState.Activo || e.Estado == ProfesionalState.Logado))
            {
                if (profesional.Estado == ProfesionalState.Logado)
                {
                    ComboBoxProfesionales.Items.Insert(0, new CustomProfesional(profesional));
                }
                else
                {
                    ComboBoxProfesionales.Items.Add(new CustomProfesional(profesional));
                }
            }

            // Detached while the selection is set, so the load does not call Modificartreatment.
            ComboBoxProfesionales.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);

            if (_pacienteGestiona == null)
            {
                ComboBoxProfesionales.SelectedIndex = 0;
            }
            else
            {
                // Editing: selects the patient's professional by id, or nothing when that
                // professional is not in the filtered list.
                ComboBoxProfesionales.SelectedItem = (ComboBoxProfesionales.Items).OfType<CustomProfesional>().Where(e => e.ProfesionalDescriptor.IdProfesional == _pacienteGestiona.IdProfesional).FirstOrDefault();
            }

            ComboBoxProfesionales.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);

            HideCargandoIfUnlocked();
        }

        /// <summary>
        /// Callback for GetAseguradorasMedicasByIdClinica. It lists the non-deleted insurers and
        /// selects either the first one or the one whose code matches the patient's first insurer
        /// code.
        /// </summary>
        public void LoadedAseguradoras(GestionaRequest gestionaRequest, Object aseguradorasObject)
        {
            lock (_activePetitions) { _activePetitions = (int)_activePetitions - 1; }
            if (!(aseguradorasObject is AseguradoraMedicaDescriptor[]))
            {
                CustomMessage.ShowGestionaError("cargar las aseguradoras", aseguradorasObject);
                return;
            }
            ComboBoxAseguradoras.Items.Clear();
            foreach (AseguradoraMedicaDescriptor aseguradora in (aseguradorasObject as AseguradoraMedicaDescriptor[]).Where(e => e.Estado != AseguradoraMedicaState.Eliminada))
            {
                ComboBoxAseguradoras.Items.Add(aseguradora);
            }

            ComboBoxAseguradoras.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);

            if (_pacienteGestiona == null)
            {
                ComboBoxAseguradoras.SelectedIndex = 0;
            }
            else
            {
                ComboBoxAseguradoras.SelectedItem = (ComboBoxAseguradoras.Items).OfType<AseguradoraMedicaDescriptor>().Where(e => e.CodigoAseguradoraMedica == _pacienteGestiona.Aseguradoras.FirstOrDefault()).FirstOrDefault();
            }

            ComboBoxAseguradoras.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);

            HideCargandoIfUnlocked();
        }

        /// <summary>
        /// Hides all five validators. Validate marks name and surname through the text boxes'
        /// IsErrorVisible rather than through these validators.
        /// </summary>
        protected void Ocultar_Validadores()
        {
            _validadorNumHistorial.Visibility = System.Windows.Visibility.Hidden;
            _validadorNombre.Visibility = System.Windows.Visibility.Hidden;
            _validadorAprllidos.Visibility = System.Windows.Visibility.Hidden;
            _validadorFechaNacimiento.Visibility = System.Windows.Visibility.Hidden;
            _validadorTelefono.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Resets the text fields, sets the birth date to now, selects the first clinic and hides
        /// validators. When the clinic selection actually changes, ComboBoxClinica_SelectionChanged
        /// reloads that clinic's data.
        /// </summary>
        private void LimpiarCampos()
        {
            nombreusuario.Text = "";
            apellidosusuario.Text = "";
            numHistorial.Text = "";
            telefono.Text = "";

            CampoNacDesde.SelectedDate = DateTime.Now;
            ComboBoxSexo.SelectedItem = Hombre;

            ComboBoxClinica.SelectedIndex = 0;

            Ocultar_Validadores();
        }

        /// <summary>
        /// When the pending count is zero and _isChangeClinica is set, reloads the form through
        /// FillDatosPaciente; it changes no visibility itself.
        /// </summary>
        private void HideCargandoIfUnlocked()
        {
            bool everythingIsFinished = false;
            // The count is read under the lock, but FillDatosPaciente is called outside it.
            lock (_activePetitions)
            {
                if ((int)_activePetitions == 0)
                {
                    everythingIsFinished = true;
                }
            }

            if (everythingIsFinished && _isChangeClinica)
            {
                FillDatosPaciente();
            }
        }

        /// <summary>
        /// Fills the form in one of three ways. An existing store patient is fetched synchronously
        /// by service id, shown in the fields and used to start the clinic, professional and
        /// insurer loads. A local patient is read from _case.Patient. A new store patient only
        /// starts the clinic-list request, whose callback continues the chain, while a new local
        /// patient keeps the form as Initialize left it.
        /// </summary>
        private void FillDatosPaciente()
        {
            if (_case != null && _case.Patient != null)
            {
                MostrarVentanaCargando("Cargando datos del paciente...");

                Zenvidor.Panacea.Gioconda.Models.Treatment.Patient patientTreatment = _case.Patient;

                if (_tipoLicencia != null && _tipoLicencia == LicenseType.ConsultaGratuita)
                {
                    var gestionaRequest = new GestionaRequest(10000);
                    // Blocks until the service answers; a reply that is not a PacienteDescriptor
                    // shows an error and leaves the fields as they were.
                    var result = gestionaRequest.StartSyncRequest("GetPacienteById", new object[] { _case.GestionaIdPaciente }, typeof(PacienteDescriptor));

                    if (result is PacienteDescriptor)
                    {
                        var pacienteDescriptor = result as PacienteDescriptor;
                        this._pacienteGestiona = pacienteDescriptor;

                        lock (_activePetitions) { _activePetitions = (int)_activePetitions + 1; }
                        var clinicaRequest = new GestionaRequest(10000);
                        // The clinic list goes to LoadedClinicas, which selects this patient's
                        // clinic. Professionals and insurers are requested directly for the
                        // patient's clinic rather than waiting for that selection.
                        clinicaRequest.StartRequest("GetClinicasByIdNegocio", new object[] { 1 }, LoadedClinicas, typeof(ClinicaDescriptor[]), Dispatcher);

                        lock (_activePetitions) { _activePetitions = (int)_activePetitions + 1; }
                        _clinicaRequest = new GestionaRequest(5000);
                        _clinicaRequest.StartRequest("GetProfesionalesEnAgenda", new object[] { pacienteDescriptor.IdClinica }, LoadedProfesionales, typeof(ProfesionalDescriptor[]), Dispatcher);

                        lock (_activePetitions) { _activePetitions = (int)_activePetitions + 1; }
                        _getNextNumeroHistorial = new GestionaRequest(5000);
                        _getNextNumeroHistorial.StartRequest("GetAseguradorasMedicasByIdClinica", new object[] { pacienteDescriptor.IdClinica }, LoadedAseguradoras, typeof(AseguradoraMedicaDescriptor[]), Dispatcher);

                        numHistorial.Text = pacienteDescriptor.NumHistoriaClinica;
                        
                        // A blank stored number is not remembered, so Validate gives it no
                        // exemption.
                        if(!string.IsNullOrWhiteSpace(pacienteDescriptor.NumHistoriaClinica))
                        {
                            _lastNumHistorialPaciente = pacienteDescriptor.NumHistoriaClinica;
                        }
                        
                        nombreusuario.Text = pacienteDescriptor.NombrePaciente;
                        apellidosusuario.Text = pacienteDescriptor.ApellidosPaciente;

                        CampoNacDesde.SelectedDate = pacienteDescriptor.FechaNacimiento;

                        if (pacienteDescriptor.Sexo == SexType.Masculino)
                        {
                            ComboBoxSexo.SelectedItem = Hombre;
                        }
                        else
                        {
                            ComboBoxSexo.SelectedItem = Mujer;
                        }

                        telefono.Text = pacienteDescriptor.TelefonoPrincipal;
                        observacionesPaciente.Text = pacienteDescriptor.Observaciones;

                        // Requires the stored patient to have a clinic id.
                        Evolucion.SetClinica(pacienteDescriptor.IdClinica.Value, pacienteDescriptor.IdPaciente);
                    }
                    else
                    {
                        CustomMessage.ShowGestionaError("cargar el paciente", null);
                    }
                }
                else
                {
                    nombreusuario.Text = patientTreatment.PatientName;
                    apellidosusuario.Text = patientTreatment.PatientLastName;
                    // The date handler is detached so that loading the birth date does not mark
                    // the case as modified.
                    CampoNacDesde.ChangedDate -= CampoNacDesde_ChangedDate;
                    CampoNacDesde.SelectedDate = patientTreatment.BirthDay;
                    CampoNacDesde.ChangedDate += CampoNacDesde_ChangedDate;
                    // Clears the clinic id, as SetPatienCase also does.
                    _case.Patient.IdPatientClinic = 0;

                    object[] attribute = Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                    string sNombrePC = ((AssemblyTitleAttribute)attribute[0]).Title;

                    // Same title rule as SetPatienCase: Patient.Observ is used unless the resource
                    // assembly title contains "DBO", and Case.Observaciones otherwise.
                    if (!sNombrePC.Contains("DBO"))
                    {
                        observacionesPaciente.Text = patientTreatment.Observ;
                    }
                    else
                    {
                        observacionesPaciente.Text = _case.Observaciones;
                    }


                    // Any value other than Male is shown as Mujer.
                    if (patientTreatment.Sex == Sex.Male)
                    {
                        ComboBoxSexo.SelectedItem = Hombre;
                    }
                    else
                    {
                        this.ComboBoxSexo.SelectedItem = Mujer;
                    }
                }

                OcultarVentanaCargando();
            }
            else
            {
                // New patient with a ConsultaGratuita licence: the chain continues in
                // LoadedClinicasForNewPatient.
                if (_tipoLicencia != null && _tipoLicencia == LicenseType.ConsultaGratuita)
                {
                    lock (_activePetitions) { _activePetitions = (int)_activePetitions + 1; }
                    GestionaRequest clinicaRequest = new GestionaRequest(10000);
                    clinicaRequest.StartRequest("GetClinicasByIdNegocio", new object[] { 1 }, LoadedClinicasForNewPatient, typeof(ClinicaDescriptor[]), Dispatcher);
                }

                
            }

        }

        /// <summary>
        /// Sets the header buttons and sub-header texts. Editing shows the modify texts, the
        /// back-to-case button style and a wider 180 action button. A new patient hides the
        /// close-case button and uses the search back style, and the clear button is hidden in both
        /// modes.
        /// </summary>
        public override void InitializeHeader()
        {
            string mensajeSubHeader = "Cree un nuevo Paciente";
            string tituloSubHeader = "Nuevo Pacientes";
            string mensajeActionHeader = "";

            bool visibility = false;
            int widthActionEvviFenHeader = 100;

            _parentWindow.Header.Initialize(true, PanelesVentanas.DatosPaciente, visibility, visibility, true, false, true);
            if (_case != null)
            {
                mensajeActionHeader = "Guardar y Vovler a estudios";
                _parentWindow.Header.SetStyleIVolverButton("btnVolverEstudioCaso");

                mensajeSubHeader = "Modifique los datos del Paciente";
                tituloSubHeader = "Modificación Paciente";
                widthActionEvviFenHeader = 180;
                BtnLimpiarNuevo.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                _parentWindow.Header.IsCerrarCasoVisible = false;

                mensajeActionHeader = "Crear paciente";
                _parentWindow.Header.SetStyleIVolverButton("btnVolverEstudioBusqueda");
                BtnLimpiarNuevo.Visibility = System.Windows.Visibility.Collapsed;
            }

            _parentWindow.Header.InitializeSubHeader(true, mensajeSubHeader, tituloSubHeader, _colorAzul, true, mensajeActionHeader, "", _colorAzul);
            _parentWindow.Header.ActionEvviFenHeader.Width = widthActionEvviFenHeader;
        }

        /// <summary>
        /// Back button: asks before discarding unsaved changes, then returns to the case follow-up
        /// panel, or to advanced search for a new patient.
        /// </summary>
        public override void Volver()
        {
            MessageBoxResult opcion = MessageBoxResult.Yes;
            if (_parentWindow.IsModifiedCase)
            {
                opcion = CustomMessage.Show("No guardará los cambios realizados en el paciente", "Las modificaciones realizadas no se guardarán ¿Desea continuar?", MessageBoxButton.YesNo, CustomMessageType.Question); ;
            }

            if (opcion == MessageBoxResult.Yes)
            {
                _parentWindow.IsModifiedCase = false;

                if (_case != null)
                {
                    ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso, _case);
                }
                else
                {
                    ShowOtherPanel(false, PanelesVentanas.MenuNuevoEstudio, null);
                }
            }
        }

        /// <summary>
        /// Close-case request: confirmation is asked only for a new patient with changes. It always
        /// returns true, even when the user answers No and the panel stays.
        /// </summary>
        public override bool CerrarEstudio()
        {
            MessageBoxResult opcion = MessageBoxResult.Yes;
            if (_parentWindow.IsModifiedCase && _case == null)
            {
                opcion = CustomMessage.Show("No guardará los cambios realizados en el paciente", "Las modificaciones realizadas no se guardarán ¿Desea continuar?", MessageBoxButton.YesNo, CustomMessageType.Question); ;
            }

            if (opcion == MessageBoxResult.Yes)
            {
                _parentWindow.IsModifiedCase = false;
                ShowOtherPanel(false, PanelesVentanas.MenuNuevoEstudio, null);
            }

            return true;
        }

        /// <summary>
        /// Detaches the clinic handler when the panel unloads, so later selection changes do not
        /// start service requests.
        /// </summary>
        private void EditorCasoGestiona_Unloaded(object sender, RoutedEventArgs e)
        {
            ComboBoxClinica.SelectionChanged -= ComboBoxClinica_SelectionChanged;
        }

        /// <summary>
        /// Detaches the Unloaded, sex and clinic handlers.
        /// </summary>
        public override void Dispose()
        {
            this.Unloaded -= EditorCasoGestiona_Unloaded;
            ComboBoxSexo.SelectionChanged -= new SelectionChangedEventHandler(ComboBoxSexo_SelectionChanged);
            ComboBoxClinica.SelectionChanged -= new SelectionChangedEventHandler(ComboBoxClinica_SelectionChanged);
        }

        /// <summary>
        /// Marks every invalid field and returns true only when name, surnames and birth date are
        /// valid and, with a ConsultaGratuita licence, so are the record number, clinic, insurer
        /// and professional.
        /// </summary>
        public override bool Validate()
        {
            Boolean esCorrecto = true;

            SolidColorBrush errorColor = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFC04D8B"));

            this.nombreusuario.IsErrorVisible = String.IsNullOrEmpty(this.nombreusuario.Text);
            this.apellidosusuario.IsErrorVisible = String.IsNullOrEmpty(this.apellidosusuario.Text);
            // RequiredFieldValidator sets the validator's visibility from the date text.
            this._validadorFechaNacimiento.Visibility = GlobalCommonFunctions.RequiredFieldValidator(CampoNacDesde.TextDate, GlobalCommonFunctions.TipoDatos.Fecha);

            Brush CampoNacDesde_Color = errorColor;

            // Only dates before today pass; a null date converts to DateTime.MinValue and also
            // passes. Example: today or tomorrow shows the message, while yesterday clears the red
            // border.
            if (Convert.ToDateTime(CampoNacDesde.SelectedDate) >= DateTime.Today)
            {
                this._validadorFechaNacimiento.Visibility = System.Windows.Visibility.Visible;
                this._validadorFechaNacimiento.TextoValidador = "La fecha de nacimiento no puede ser mayor a la fecha actual.";
            }
            else
            {
                CampoNacDesde_Color = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }

            this.CampoNacDesde.BorderBrush = CampoNacDesde_Color;

            if (_tipoLicencia != null && _tipoLicencia == LicenseType.ConsultaGratuita)
            {
                Guid? GestionaIdPaciente = null;
                if (_case != null)
                {
                    GestionaIdPaciente = _case.GestionaIdPaciente;
                }

                // A non-blank record number is checked with the service, passing the patient's
                // service id (null for a new patient) and the selected clinic.
                if (numHistorial.Text.Trim() != "" && ComboBoxClinica.SelectedItem != null)
                {
                    var GestionaIdClinica = (ComboBoxClinica.SelectedItem as ClinicaDescriptor).IdClinica;

                    var gestionaRequest = new GestionaRequest(5000);
                    var result = gestionaRequest.StartSyncRequest("ExistsNumerohistorial", new object[] { numHistorial.Text, GestionaIdPaciente, GestionaIdClinica }, typeof(bool));

                    if (result is bool)
                    {
                        if (result as bool? == true)
                        {
                            // Treated as a duplicate only when it differs from the number loaded
                            // for this patient. Example: a patient loaded with 120 may keep 120
                            // even though the service reports it as existing, but changing it to
                            // an existing 121 shows the message.
                            if(numHistorial.Text.Trim() != _lastNumHistorialPaciente)
                            {
                                _validadorNumHistorial.TextoValidador = "El número de historial introducido ya existe.";
                                _validadorNumHistorial.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                        else
                        {
                            _validadorNumHistorial.Visibility = System.Windows.Visibility.Hidden;
                        }
                    }
                    else
                    {
                        // A non-bool reply shows the service error but leaves the validator as it
                        // was.
                        CustomMessage.ShowGestionaError("comprobar la existencia del número de historial", result);
                    }
                }
                else if (numHistorial.Text.Trim() == "")
                {
                    _validadorNumHistorial.TextoValidador = "Debe introducir el número de historial.";
                    _validadorNumHistorial.Visibility = System.Windows.Visibility.Visible;
                }

                // Clinic, insurer and professional are required; a missing one gets the error
                // border and fails validation directly.
                if (ComboBoxClinica.SelectedItem == null)
                {
                    ComboBoxClinica.BorderBrush = errorColor;
                    esCorrecto = false;
                }
                else
                {
                    ComboBoxClinica.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                }
                if (ComboBoxAseguradoras.SelectedItem == null)
                {
                    ComboBoxAseguradoras.BorderBrush = errorColor;
                    esCorrecto = false;
                }
                else
                {
                    ComboBoxAseguradoras.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                }

                if (ComboBoxProfesionales.SelectedItem == null)
                {
                    ComboBoxProfesionales.BorderBrush = errorColor;
                    esCorrecto = false;
                }
                else
                {
                    ComboBoxProfesionales.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                }
            }

            // Combines the field marks with esCorrecto, so any validator shown earlier makes the
            // result false.
            if ((this.nombreusuario.IsErrorVisible == false &&
                this.apellidosusuario.IsErrorVisible == false &&
                this._validadorFechaNacimiento.Visibility != System.Windows.Visibility.Visible &&
                this._validadorNumHistorial.Visibility != System.Windows.Visibility.Visible) && esCorrecto == true)
            {
                esCorrecto = true;
            }
            else
            {
                esCorrecto = false;
            }

            return esCorrecto;
        }
    }
}
