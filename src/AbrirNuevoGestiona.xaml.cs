/*
 * Drives a patient-search panel against the remote service, with type-ahead suggestions and a full
 * search. Each keystroke aborts any pending suggestion request and, from three characters on,
 * starts a new one whose JSON reply fills a popup list. The search button runs a separate full
 * search that fills the main results list. Clicking, pressing Enter or changing the selection in
 * either list calls SelectedPaciente. That method fetches the patient's stored case file
 * synchronously and either loads it through LoadedGio or generates a new case, then moves to the
 * latest-studies panel. The in-flight requests, the last suggestion reply and the static parent
 * window holding Case are shared by these handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.GestionaLinkService;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Color = System.Windows.Media.Color;
using Gio = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Gio;
using GestionaService = Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;

namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Lógica de interacción para AbrirNuevoGestiona.xaml
    /// </summary>
    public partial class AbrirNuevoGestiona : GiocondaMenu
    {
        /// <summary>
        /// Step, in device-independent units, that each click of the up or down repeat button
        /// scrolls the results list.
        /// </summary>
        private const int OffsetIncrement = 40;

        public event Models.OrthodonticModel.CaseCommonFunctions.SaveEvent Save;
        /// <summary>
        /// Static, so it is shared by every instance and each constructor overwrites it; LoadedGio
        /// and SelectedPaciente read and write Case through it.
        /// </summary>
        private static GiocondaMainWindow _parentWindow;
        private static object _activePetitions = 0;
        private readonly Color _colorAzul = (Color)ColorConverter.ConvertFromString("#FF2DA3DD");
        /// <summary>
        /// Prescriber data given at construction; it is only read when SelectedPaciente builds the
        /// exploration for a newly generated case.
        /// </summary>
        private readonly string _datosPrescriptor = "";
        /// <summary>
        /// Pending full search, kept so that a new search or the clear button can abort it.
        /// </summary>
        private GestionaRequest busqueda;
        /// <summary>
        /// Pending suggestion request. TextChanged sets it to null after aborting it, and
        /// BusquedaCorta ignores any reply that arrives while it is null.
        /// </summary>
        private GestionaRequest busquedaCorta;
        /// <summary>
        /// Part of the last suggestion reply from its first comma onward, used to skip rebuilding
        /// the popup when the same suggestions come back.
        /// </summary>
        private string _lastBusquedaResult = string.Empty;

        public AbrirNuevoGestiona(GiocondaWindow parentWindow, string datosPrescriptor)
            : base(parentWindow)
        {
            // The cast requires a GiocondaMainWindow; any other GiocondaWindow throws
            // InvalidCastException here.
            _parentWindow = (GiocondaMainWindow) parentWindow;
            _datosPrescriptor = datosPrescriptor;
            InitializeComponent();
            this.MouseDown += EditorCasoGestiona_MouseDown;
        }

        /// <summary>
        /// Closes the suggestion popup on any click on the panel whose element directly under the
        /// mouse is not the popup itself.
        /// </summary>
        private void EditorCasoGestiona_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Mouse.DirectlyOver != PopUpBusqueda)
            {
                PopUpBusqueda.IsOpen = false;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void InitializeHeader()
        {
  
            ((GiocondaMainWindow) ParentWindow).Header.Initialize(isExtended: true,
                panelActual: PanelesVentanas.GestionaSearch);
            _parentWindow.Header.InitializeSubHeader(isVisible: true, titulo: "Búsqueda de pacientes",
                subTitulo: "Realice la búsqueda de los pacientes", color: _colorAzul);

			_parentWindow.Header.SetStyleIVolverButton("btnVolverEstudioInicio");
            lock (_activePetitions)
            {
                _activePetitions = (int)_activePetitions + 1;
            }
        }

        /// <summary>
        /// Unhooks the mouse handler and clears the header's ActionClick, so the header no longer
        /// calls into this panel once it is gone.
        /// </summary>
        public override void Dispose()
        {
            this.MouseDown -= EditorCasoGestiona_MouseDown;
            ((GiocondaMainWindow)ParentWindow).Header.ActionClick = null;
            _lastBusquedaResult = null;
        }
        /// <summary>
        /// Any pending suggestion request is aborted first, so only the reply for the latest text
        /// can fill the popup. A query of three or more characters that is not blank starts a GET
        /// with a 5000 ms timeout: "gar" fires one and "ga" does not. Blank text empties the popup
        /// list, while one or two characters leave the previous suggestions in place.
        /// </summary>
        private void EnganiComboBusqueda_TextChanged(object sender, System.EventArgs e)
        {
            if (busquedaCorta != null)
            {
                busquedaCorta.Abort();
                busquedaCorta = null;
            }
            var query = EnganiComboBusqueda.Text;
            if (!String.IsNullOrWhiteSpace(query) && query.Length > 2)
            {
                busquedaCorta = new GestionaRequest(5000);
                busquedaCorta.GiocondaExtendURL = "Gestiona/AutoComplete.ashx";
                busquedaCorta.Verb = "GET";
                // The reply is requested as a string and handed to BusquedaCorta.
                busquedaCorta.StartRequest("?query=" + Uri.EscapeDataString(query), null, BusquedaCorta,
                    resultType: typeof(string), dispatcher: Dispatcher, readedBytes: null, writtenBytes: null);
            }
            else
            {
                if (String.IsNullOrWhiteSpace(query))
                {
                    ListBoxPopUpBusqueda.ItemsSource = null;
                }
            }
        }


        private void ListViewBusquedaPacientes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedPaciente();
        }
        /// <summary>
        /// Opens the patient location-data panel with the current case of the main window.
        /// </summary>
        private void BtnNuevoModificarPaciente_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = (GiocondaMainWindow) ParentWindow;

            ShowOtherPanel(false, PanelesVentanas.MenuDatosPaciente, mainWindow.Case);
        }

        #region Búsqueda

        /// <summary>
        /// Closes the popup and aborts any earlier search. It then sends GetBusquedaPaciente with
        /// the typed text and two null arguments and a 10000 ms timeout, and the reply goes to
        /// Busqueda.
        /// </summary>
        private void BtnBuscarPaciente_Click(object sender, RoutedEventArgs e)
        {
            PopUpBusqueda.IsOpen = false;
            if (busqueda != null)
            {
                busqueda.Abort();
            }
            busqueda = new GestionaRequest(10000);
            var query = EnganiComboBusqueda.Text;
            busqueda.StartRequest("GetBusquedaPaciente", new object[] { query, null, null }, Busqueda,
                resultType: typeof(GestionaService.PacienteSimpleDescriptor[]), dispatcher: Dispatcher,
                readedBytes: null, writtenBytes: null);
        }

        private void BtnLimpiarBusqueda_Click(object sender, RoutedEventArgs e)
        {
            EnganiComboBusqueda.Text = "";
            ListBoxPopUpBusqueda.ItemsSource = null;
            ListViewBusquedaPacientes.ItemsSource = null;


            if (busquedaCorta != null)
            {
                busquedaCorta.Abort();
            }
            if (busqueda != null)
            {
                busqueda.Abort();
            }
        }


        /// <summary>
        /// The preview event fires on every left-button release in the box, so any click there
        /// wipes the typed text.
        /// </summary>
        private void EnganiComboBusqueda_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            EnganiComboBusqueda.Text = "";
        }

        /// <summary>
        /// Moves up by OffsetIncrement, but snaps to the top when less than that remains. For
        /// example, offset 25 calls ScrollToTop instead of asking for -15.
        /// </summary>
        private void RepeatButtonSubirBusqueda_Click(object sender, RoutedEventArgs e)
        {
            if (scrollViewerBusqueda.VerticalOffset - OffsetIncrement > 0)
            {
                scrollViewerBusqueda.ScrollToVerticalOffset(scrollViewerBusqueda.VerticalOffset - OffsetIncrement);
            }
            else
            {
                scrollViewerBusqueda.ScrollToTop();
            }
        }

        /// <summary>
        /// Moves down by OffsetIncrement, but snaps to the bottom when within that distance of
        /// ScrollableHeight. For example, offset 100 with a scrollable height of 130 calls
        /// ScrollToBottom.
        /// </summary>
        private void RepeatButtonBajarBusqueda_Click(object sender, RoutedEventArgs e)
        {
            if (scrollViewerBusqueda.VerticalOffset + OffsetIncrement < scrollViewerBusqueda.ScrollableHeight)
            {
                scrollViewerBusqueda.ScrollToVerticalOffset(scrollViewerBusqueda.VerticalOffset + OffsetIncrement);
            }
            else
            {
                scrollViewerBusqueda.ScrollToBottom();
            }
        }

        /// <summary>
        /// Disables the up button at the top and the down button at the bottom. When the content
        /// does not scroll, the offset and ScrollableHeight are both 0, so both buttons are
        /// disabled.
        /// </summary>
        private void scrollViewerBusqueda_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (scrollViewerBusqueda.VerticalOffset == 0)
            {
                RepeatButtonSubirBusqueda.IsEnabled = false;
            }
            else
            {
                RepeatButtonSubirBusqueda.IsEnabled = true;
            }
            if (scrollViewerBusqueda.VerticalOffset == scrollViewerBusqueda.ScrollableHeight)
            {
                RepeatButtonBajarBusqueda.IsEnabled = false;
            }
            else
            {
                RepeatButtonBajarBusqueda.IsEnabled = true;
            }
        }

        #endregion

        /// <summary>
        /// A FicheroDescriptor is required; any other result is reported as an error and Case is
        /// left untouched. The case is rebuilt from the file bytes, then the patient record is
        /// fetched synchronously and its fields overwrite those stored in the file.
        /// </summary>
        public void LoadedGio(object result, Guid idPaciente)
        {
            if (result is GestionaService.FicheroDescriptor)
            {
                var fileDescriptor = result as GestionaService.FicheroDescriptor;
                _parentWindow.Case = Gio.GetCaseFromGioBytes(fileDescriptor.BinaryFile);
                var request = new GestionaRequest(10000);
                var resultBy = request.StartSyncRequest("GetPacienteById", new object[] { idPaciente }, typeof(GestionaService.PacienteDescriptor));
                if (resultBy is GestionaService.PacienteDescriptor)
                {
                    var paciente = resultBy as GestionaService.PacienteDescriptor;
                    _parentWindow.Case.Patient.BirthDay = paciente.FechaNacimiento;
                    _parentWindow.Case.Patient.Observ = paciente.Observaciones;
                    _parentWindow.Case.Patient.PatientLastName = paciente.ApellidosPaciente;
                    _parentWindow.Case.Patient.PatientName = paciente.NombrePaciente;
                    _parentWindow.Case.Patient.Mail = paciente.EmailContacto;
                    // Any sex value other than Hombre is mapped to Mujer.
                    if (paciente.Sexo == GestionaService.SexType.Hombre)
                    {
                        _parentWindow.Case.Patient.Sex = Sex.Male;
                    }
                    else
                    {
                        _parentWindow.Case.Patient.Sex = Sex.Female;
                    }
                    Evolucion.SetClinica(paciente.IdClinica.Value, paciente.IdPaciente);
                }
                else
                {
                    CustomMessage.ShowGestionaError("cargar el paciente", null);
                }

                // The folder id is kept only when the loaded case has an active study; the file id
                // is always recorded on the case.
                if (_parentWindow.Case.ActiveStudy != null)
                {
                    _parentWindow.Case.ActiveStudy.IdCarpetaGestiona = fileDescriptor.IdCarpetaAlmacenFichero;
                }
                _parentWindow.Case.GestionaIdFichero = fileDescriptor.IdFichero;
            }
            else
            {
                CustomMessage.ShowGestionaError("recibir el caso", result);
            }
        }

        /// <summary>
        /// Each descriptor becomes an entry whose FullName is the name plus the surnames, so "X"
        /// with "Y Z" gives "X Y Z". The descriptor is kept on the entry so that SelectedPaciente
        /// takes the id from it. On an error result the message is shown and the list keeps its
        /// previous contents.
        /// </summary>
        public void Busqueda(GestionaRequest gestionaRequest, object resultBusqueda)
        {
            if (resultBusqueda is GestionaService.PacienteSimpleDescriptor[])
            {
                Cargando.MostrarVentanaCargando("Buscando pacientes...");
                var pacientesBusquedaDescriptor = resultBusqueda as GestionaService.PacienteSimpleDescriptor[];
                var listaPacientes = new List<DatosPaciente.CustomPaciente>();
                foreach (var paciente in pacientesBusquedaDescriptor)
                {
                    var customPaciente = new DatosPaciente.CustomPaciente
                    {
                        FullName =
                            paciente.NombrePaciente + " " + paciente.ApellidosPaciente,
                        PacienteDescriptor = paciente,
                        NHistoria = paciente.NumHistoriaClinica,
                        IdPaciente = paciente.IdPaciente,
                    };
                    listaPacientes.Add(customPaciente);
                }

                ListViewBusquedaPacientes.ItemsSource = listaPacientes;
                Cargando.OcultarVentanaCargando();

            }
            else
            {
                CustomMessage.ShowGestionaError("buscar los pacientes solicitados", resultBusqueda);
            }
        }
        /// <summary>
        /// The reply is JSON holding two parallel arrays. "suggestions" holds display names, and
        /// "data" holds strings that are themselves JSON objects carrying IdPaciente. Element i of
        /// each array forms one popup entry, so "data" must not be longer than "suggestions".
        /// </summary>
        public void BusquedaCorta(GestionaRequest gestionaRequest, object resultBusqueda)
        {
            if (busquedaCorta == null)
            {
                return;
            }
            if (resultBusqueda is string)
            {
                var result = resultBusqueda as string;
                PopUpBusqueda.IsOpen = true;
                // The popup is rebuilt unless the reply from its first comma onward matches the
                // last one and the popup already holds entries. The text before that comma is not
                // compared, so replies that differ only there count as unchanged, and the popup
                // selection is kept.
                if (!(_lastBusquedaResult == (result.Substring(result.IndexOf(','))) &&
                    ListBoxPopUpBusqueda.ItemsSource is List<DatosPaciente.CustomPaciente> &&
                    (ListBoxPopUpBusqueda.ItemsSource as List<DatosPaciente.CustomPaciente>).Any()))
                {
                    EnganiComboBusqueda.SimpleFocus();
                    var jsonResult = (JContainer)JsonConvert.DeserializeObject(result);
                    var resultadosBusqueda = new List<DatosPaciente.CustomPaciente>();
                    var data = (JArray)jsonResult["data"];
                    var suggestions = (JArray)jsonResult["suggestions"];
                    for (var i = 0; i < data.Count; i++)
                    {
                        var resultElement = data[i] as JValue;
                        var nombrePaciente = (suggestions[i] as JValue).Value as string;
                        var json = (JObject)JsonConvert.DeserializeObject(
                            (resultElement.Value as string));
                        // IdPaciente must be a Guid string, or the Guid constructor throws
                        // FormatException.
                        var idPaciente = new Guid(((JValue)json["IdPaciente"]).Value as string);
                        var customPaciente = new DatosPaciente.CustomPaciente
                        {
                            FullName = nombrePaciente,
                            PacienteDescriptor = null,
                            IdPaciente = idPaciente
                        };
                        resultadosBusqueda.Add(customPaciente);
                    }
                    ListBoxPopUpBusqueda.ItemsSource = resultadosBusqueda;
                }
                // Stored even when the popup was not rebuilt, so the next reply is compared
                // against this one.
                _lastBusquedaResult = result.Substring(result.IndexOf(','));
            }
            else
            {
                CustomMessage.ShowGestionaError("buscar los pacientes solicitados", resultBusqueda);
            }
        }

        /// <summary>
        /// The panel has no input of its own to check, so validation always passes.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Going back shows the start panel with no case.
        /// </summary>
        public override void Volver()
        {
            ShowOtherPanel(false, PanelesVentanas.MenuInicial, null);
        }

        /// <summary>
        /// Down arrow moves focus into a non-empty open popup with its first entry selected.
        /// Handled stays false, so the key still reaches the rest of the routing.
        /// </summary>
        private void EnganiComboBusqueda_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                if (PopUpBusqueda.IsOpen &&
                    (ListBoxPopUpBusqueda.Items.Count > 0))
                {
                    ListBoxPopUpBusqueda.Focusable = true;
                    ListBoxPopUpBusqueda.SelectedIndex = 0;
                    ListBoxPopUpBusqueda.Focus();
                }

                e.Handled = false;
            }
        }

        /// <summary>
        /// Enter in a non-empty open popup loads the selected patient and marks the key handled.
        /// </summary>
        private void ListBoxPopUpBusqueda_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (PopUpBusqueda.IsOpen && (ListBoxPopUpBusqueda.Items.Count > 0))
                {
                    SelectedPaciente();
                    e.Handled = true;
                }
            }
        }

     
        /// <summary>
        /// The popup's selection takes precedence over the results list, and nothing happens when
        /// neither holds an entry. Popup entries carry no descriptor, so their own IdPaciente is
        /// used instead. The case file is fetched synchronously with a 20000 ms timeout while the
        /// loading window is shown. A result that is neither null nor an ExceptionDescriptor goes
        /// to LoadedGio; otherwise a new case is generated for the patient.
        /// </summary>
        void SelectedPaciente()
        {
            DatosPaciente.CustomPaciente customPaciente = (ListBoxPopUpBusqueda.SelectedItem ??
                                                           ListViewBusquedaPacientes.SelectedItem)  as DatosPaciente.CustomPaciente;
            if (customPaciente == null) return;

            var idPaciente = customPaciente.PacienteDescriptor != null ? customPaciente.PacienteDescriptor.IdPaciente : customPaciente.IdPaciente;
            Cargando.MostrarVentanaCargando("Obteniendo archivo gio..");
            var gestionaRequest = new GestionaRequest(20000);
            var gestionaResult = gestionaRequest.StartSyncRequest("GetGioByIdPaciente", new object[] { idPaciente }, typeof(GestionaService.FicheroDescriptor));
            Cargando.OcultarVentanaCargando();
            if (gestionaResult != null && !(gestionaResult is GestionaService.ExceptionDescriptor))
            {
                LoadedGio(gestionaResult, customPaciente.IdPaciente);
            }
            else
            {
                var mainWindow = (GiocondaMainWindow) ParentWindow;
                // When generation returns null the method returns here, and the panel does not
                // change.
                mainWindow.Case = GestionaFunctions.GenerateGioInGestiona(idPaciente);
                if (mainWindow.Case == null) return;
                mainWindow.IsModifiedCase = false;
                mainWindow.ActiveStudy = null;
                // An exploration dated now with the case patient's name, birth date and race (which
                // a new study copies back to the patient), carrying the prescriber data and the
                // current user.
                var patient = mainWindow.Case.Patient;
                mainWindow.ExplorationPatientClinic =
                    new ExplorationPatientClinic(0, patient.PatientName, patient.PatientLastName, patient.BirthDay, Sex.Male, patient.Race, 0, 0, "", 0,
                        _datosPrescriptor, DateTime.Now, Models.Preferences.EasyPreferences.Settings.GetCurrentUser(), "", 0);
            }
            // Both paths clear the active study before the latest-studies panel opens with the
            // case.
            if (_parentWindow.Case != null)
            {
                _parentWindow.Case.ActiveStudy = null;
            }

            ShowOtherPanel(true, PanelesVentanas.MenuEditorCaso, _parentWindow.Case);
        }

        private void ListBoxPopUpBusqueda_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PopUpBusqueda.IsOpen &&
                (ListBoxPopUpBusqueda.Items.Count > 0))
            {
                SelectedPaciente();
            }
        }

        /// <summary>
        /// Immutable pair of a value and a display name, both set only by the constructor.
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
    }
}
