/*
 * Runs the cephalometric tracing editor. Initialize maps controller button ids to toggle buttons,
 * builds the starting button states, and sizes the ink canvas from the main radiograph. It then
 * creates the controller that fits the study or treatment; that controller drives the screen back
 * through SetSnapShot, LoadCurrentStage and LoadPreviousStages. Most button presses reach
 * ActualControlador.ButtonClick, but printing and the two JPEG exports are handled here. Shortcut
 * thumbnails load on a background thread and reach the UI thread through UpdateImage.
 * ChangedReports on the active study tears the screen down and runs Initialize again.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using CasoMq=Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Treatment;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;

using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.UserControls;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.FenraNix;


namespace Zenvidor.Panacea.Gioconda.Editing {
    /// <summary>
    /// Lógica de interacción para EdEstudio.xaml
    /// </summary>
    public partial class EdEstudio : CaseGiocondaMenu {

        #region Atribútos
        private const double MagnifyFactor = 2;
        /// <summary>
        /// Chosen by InitializeNavigationControl from the first report's projection. The radiograph
        /// is always set there, but the photo stays null when the projection names none or the
        /// study does not hold it.
        /// </summary>
        private CalibratedImage _calibratedImageFoto;
        private CalibratedImage _calibratedImageRadio;
        

        /// <summary>
        /// Wraps the button panels. EnableButton, ShowButton and CheckButton all delegate to it, so
        /// InicializarBotones must run before any button state is applied.
        /// </summary>
        private CustomizeBotonera _customizeBotonera;
        /// <summary>
        /// Maps each controller button id to its toggle button. ChangeButtonStates reads it
        /// forwards, and generic_PreviewMouseLeftButtonUp searches it backwards by button name to
        /// turn a click into an id.
        /// </summary>
        private Dictionary<ButtonId, ToggleButton> _idBotonBotonReal;
        /// <summary>
        /// Set by Initialize so that WindowLoaded runs initialization only once, even if Loaded is
        /// raised again later.
        /// </summary>
        private bool _isLoaded=false;
        private BaseControlador _actualControlador;
        /// <summary>
        /// Undo stack handed to every controller created here. Its Changed event refreshes the undo
        /// and redo buttons through DeshacerChanged.
        /// </summary>
        internal Undoer _deshacer = new Undoer();
        /// <summary>
        /// Set through the Treatment setter before Initialize runs. Null means the study itself is
        /// traced; otherwise LoadTreatment picks the controller from the treatment type.
        /// </summary>
        private Treatment _treatment = null;
        /// <summary>
        /// Worker that runs InitializeImageShortcuts; Dispose aborts it if it is still alive.
        /// </summary>
        private Thread _threadForImageLoad;
        /// <summary>
        /// True when the assembly title contains the marker tested in Initialize. In that case the
        /// editor opens maximized and the curve-closing button gets its label.
        /// </summary>
        private bool _contains;
        /// <summary>
        /// Rebuilt on every Initialize with one button for each study image whose type is not among
        /// the fixed shortcuts.
        /// </summary>
        private List<Button> _listAdditionalButtons;
        private string _lastPlayed = "";
        /// <summary>
        /// Initialize can run again after a report change, so this flag limits the forced maximize
        /// to the first run.
        /// </summary>
        private bool _isFirstInitializeDBO = true;
        /// <summary>
        /// Every dispatcher operation queued by UpdateImage, from either thread. Dispose aborts
        /// those not yet completed so that none of them runs against controls being released.
        /// </summary>
        private List<System.Windows.Threading.DispatcherOperation> updateImages = new List<System.Windows.Threading.DispatcherOperation>();

        #endregion

        #region Eventos
        /// <summary>
        /// Raised by BotonVerificarClick with the study id and the new state once a finished study
        /// is marked as verified.
        /// </summary>
        public event ChangeStudyStateEvent ChangeStudyState;
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Sets up the shared window header and sub-header for the study editing panel and styles
        /// its back button.
        /// </summary>
        public override void InitializeHeader() {
            var ParentWindow = GiocondaMenu.ParentWindow as GiocondaMainWindow;
            ParentWindow.Header.Initialize(true, PanelesVentanas.EditarEstudio, true, true, true, false, false);
            string estudio = ParentWindow.Case.ActiveStudy.Name;
            ParentWindow.Header.InitializeSubHeader(false, null, null, default(Color), true, null, null, default(Color), null, false);
            ParentWindow.Header.SetStyleIVolverButton("btnVolverEstudioCaso");       
        }
        /// <summary>
        /// Goes back to the case panel, passing the current case.
        /// </summary>
        public override void Volver() {
            GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.Caso, Case);
        }
        /// <summary>
        /// The report handler is detached first so that a report change raised while the base class
        /// closes the study does not rerun Initialize. It is attached again when closing is refused
        /// or fails.
        /// </summary>
        public override bool CerrarEstudio() {
            Case.ActiveStudy.ChangedReports -= this.ActiveStudy_ChangedReports;
            bool canClose;
            try {
                canClose = base.CerrarEstudio();
                if (canClose) {
                    GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.Caso, null);
                }
            } catch {
                // An exception from the base close counts as a refusal, so the handler is attached
                // again below.
                canClose = false;
            }
            if (!canClose) {

                Case.ActiveStudy.ChangedReports += this.ActiveStudy_ChangedReports;
            }
            return canClose;
        }
        /// <summary>
        /// The order matters here. Preferences are saved and the navigation opacity is read before
        /// controlNavigation is disposed, and queued image updates and the loader thread are
        /// stopped before the shortcut buttons they write to are cleared.
        /// </summary>
        public override void Dispose() {//Para liberar los recursos al descargar la ventana
            EasyPreferences.Settings.WriteXML();
            CurrentStageBorder.Child = null; //Libero el detector de eventos de las anteriores medidas
            this.LoadPreviousStages(new List<UserControl>());//Borro el detector de eventos de las anteriores medidas
            _deshacer.Changed -= this.DeshacerChanged;

            // Stores the current opacity of the overlay on the secondary image so it can be
            // restored later. This has to be read while controlNavigation still exists.
            if (ActualControlador is CephalometryControlador)
                if (((CephalometryControlador)ActualControlador).Study.GetSecondaryImage() != null)
                    ((CephalometryControlador)ActualControlador).Study.GetSecondaryImage().LastOpacity = (float)controlNavigation.GetOpacity();

            controlNavigation.Dispose();
            controlNavigation.HiddenControl -= HiddenControls;

            // Aborts any queued thumbnail update that has not completed yet, so it cannot touch a
            // button after the buttons are cleared below.
            lock (updateImages)
            {
                foreach (var item in updateImages)
                {
                    if (item.Status != System.Windows.Threading.DispatcherOperationStatus.Completed)
                        item.Abort();
                }
                updateImages.Clear();
            }

            // The loader thread may still be reading bitmaps when the editor closes, so it is
            // aborted rather than waited for.
            if (_threadForImageLoad != null && _threadForImageLoad.IsAlive)
            {
                _threadForImageLoad.Abort();
            }

            // For each shortcut button, detaches the click handler and empties its icon. It then
            // releases the Tag, which holds either one Image or the UniformGrid of arch images
            // built by UpdateImageDispatecher.
            foreach (Button b in StackPanelAccesosDirectos.Children.OfType<Button>())
            {
                b.Click -= AccesoDirecto_Click;
                (b.Content as Image).Source = null;               
                if (b.Tag is Image)
                {
                    ((Image)b.Tag).Source = null;
                    b.Tag = null;
                }
                else
                    if (b.Tag is UniformGrid)
                    {
                        UniformGrid grid = (UniformGrid)b.Tag;
                        foreach (var item in grid.Children)
                        {
                            if (item is Image)
                                ((Image)item).Source = null;
                        }
                        grid.Children.Clear();
                        b.Tag = null;
                    }

            }
   
            StackPanelAccesosDirectos.Children.Clear();
            // The controller is disposed only after the shortcuts are released; the study
            // reference is then dropped together with its report handler.
            if (ActualControlador != null) {
                ActualControlador.Dispose();
            }
            if (ActualStudy != null) {
                ActualStudy.ChangedReports -= this.ActiveStudy_ChangedReports;
                ActualStudy = null;
            }
            UniformGrid grid2 = ArcadasAccesoDirecto.Tag as UniformGrid;//descargamos las imagenes del grid de arcadas
            if (grid2 != null) {
                // Every child of this grid is an Image created in UpdateImageDispatecher, so the
                // cast holds. An image taken out for the viewer is not in the grid at this point
                // and is not visited.
                foreach (Image item in grid2.Children) {
                    item.MouseLeftButtonUp -= clickedImageArcada;
                }
                grid2.Children.Clear();
                ArcadasAccesoDirecto.Tag = null;
            }

            this.Unloaded -= EdEstudioClosed;
            comboTrazados.Items.Clear();
            // Clears the static reference held by CustomizeBotonera so it no longer points at this
            // instance.
            CustomizeBotonera.LastInstance = null;
            #region Esto deberia ser AbstractDispose
            // Sets every writable public property to null, skipping FontFamily and FontSize, and
            // ignores any exception a setter throws.
            foreach (var prop in this.GetType().GetProperties()) {
                if (prop.CanWrite)
                    try {
                        if (prop.Name != "FontFamily" && prop.Name != "FontSize")
                            prop.SetValue(this, null, null);
                    } catch { }
            }
            // GetFields without flags returns public fields only, which include the markup
            // elements declared with a public field modifier. Static fields are skipped so that
            // other instances keep them.
            foreach (var campo in this.GetType().GetFields()) {
                if (!campo.IsStatic) {
                    try {
                        campo.SetValue(this, null);
                    } catch { }
                }
            }
            #endregion Esto deberia ser AbstractDispose
        }
        #endregion
        #region Ctr & Dtr
        /// <summary>
        /// Moves the image-button border out of its markup grid and into the navigation control's
        /// extra content. A WPF element can have only one parent, so it must be removed before it
        /// is added again.
        /// </summary>
        public EdEstudio(GiocondaWindow parentWindow)
            : base(parentWindow, PanelesVentanas.EditarEstudio) {
            InitializeComponent();
            //Si viene del editor desde caso, le tengo que extraer el parent y meterle un hijo    
            (HackBorderForPutIntoNavigationControl.Parent as Grid).Children.Remove(HackBorderForPutIntoNavigationControl);
            controlNavigation.ExtraContent.Children.Add(HackBorderForPutIntoNavigationControl);
        }
        #endregion
        
        #region Atributos y métodos accesibles
        /// <summary>
        /// The setter also publishes the controller to ConcreteAction, so actions created anywhere
        /// reach whichever controller is active now.
        /// </summary>
        public BaseControlador ActualControlador {
            get { return _actualControlador; }
            set {
                _actualControlador = value;
                ConcreteAction.ActualControlador = _actualControlador;
            }
        }
        /// <summary>
        /// Either the active study or the treatment being edited; LoadTreatment and Initialize
        /// assign it.
        /// </summary>
        public IStudiable ActualStudiable { get; set; }
        public Study ActualStudy { get; set; }
        /// <summary>
        /// Read from the parent window on every access, so it always reflects the window's current
        /// case.
        /// </summary>
        private Case Case {
            get {
                return ((GiocondaWindow)GiocondaMenu.ParentWindow).Case;
            }
        }
        public Treatment Treatment {
            set { _treatment = value; }
        }
        public Canvas Diapocanvas { get { return controlNavigation.InkCanvas; } }
        #endregion
        #region Métodos y funcionalidad
        /// <summary>
        /// Builds the whole editor state. It runs from WindowLoaded and again from
        /// ActiveStudy_ChangedReports, which first removes the handlers this method adds again.
        /// </summary>
        public void Initialize() {
            _isLoaded = true;
            SuperposicionImage.PanelVovler = PanelesVentanas.EditarEstudio;
            Commons.Log.AddEntry("Initializate Ventana de edición", Commons.LogId.Ui_Window_Event_Open);
            // Takes the first AssemblyTitleAttribute, so the resource assembly must declare one.
            // Both the marker flag and the licence check below come from this title.
            var attributes = System.Windows.Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            var title = ((AssemblyTitleAttribute)attributes[0]).Title;
            _contains = title.Contains("DBO");
            object currentLicenseType = System.Windows.Application.Current.Properties["LicenseType"];
            // Without a licence entry and without the marker in the title, the left column is
            // collapsed and the maximize button hidden near the end of this method.
            bool noLicence = (currentLicenseType == null && !title.Contains("DBO"));

            if (_contains)
            {
                if (_isFirstInitializeDBO)
                {
                    // Checks the button and calls its handler by hand, because setting IsChecked
                    // in code does not raise Click.
                    MaximizeButton.IsChecked = true;
                    MaximizeButton_Click(null, null);
                    _isFirstInitializeDBO = false;
                }
                textoSobreEstructuras.Text = "Cerrar Curvas";
                // Pairs every id the controller can report a state for with its real toggle
                // button; ids missing here are ignored by ChangeButtonStates.
                _idBotonBotonReal = new Dictionary<ButtonId, ToggleButton>
                {
                    { ButtonId.Anterior, botonAtras},
                    { ButtonId.BloquearEstructuras, botonBloquearEstructuras},
                    { ButtonId.BloquearPerfiles, botonBloquearPerfiles},
                    { ButtonId.BloquearPuntos, botonBloquearPuntos},
                    { ButtonId.BloquearTodo, botonBloquearTodo},
                    { ButtonId.CerrarCurvas, botonCerrarCurvas},
                    { ButtonId.Deshacer, botonDeshacer},
                    { ButtonId.Encajar, botonFijarEncaje},
                    { ButtonId.Rehacer, botonHacer},
                    { ButtonId.Siguiente, botonAdelante},
                    { ButtonId.SiguienteEnd, botonAdelanteFinal},
                    { ButtonId.VerAbreviatura, botonVerAbreviatura},
                    { ButtonId.VerHalo, botonVerHalo},
                    { ButtonId.VerPuntos, botonVerPuntos},
                    { ButtonId.VerTodo, botonVerTodo},
                    { ButtonId.VerTooltip, botonVerTooltip},
                    { ButtonId.VerTrazados, botonVerTrazados},
                    {ButtonId.VerImagen,botonVerImagen},
                    {ButtonId.VerCefalometriaCrecimiento,botonVerCefalometriaCrecimiento},
                    { ButtonId.VerCefalometriaOriginal, botonVerCefalometriaOriginal},
                    { ButtonId.VerCefalometriaOriginalPreRelacionCentrica, botonVerCefalometriaOriginalPreRelacionCentrica},
                    { ButtonId.Dientes, botonDientes},
                    {ButtonId.Ortopedia,botonOrtopedia},
                    {ButtonId.Lupa,botonLupa},
                    {ButtonId.VerVV,botonVerVV},
                    {ButtonId.Imprimir,botonImprimir},
                    {ButtonId.CopiarAlPortapeles,botonPortapeles},
                    {ButtonId.CopiarAlPortapeles1_1,botonPortapeles1_1},
                    {ButtonId.Invertir,botonInvertir},
                    { ButtonId.BrilloContraste, botonBrillo},
                    { ButtonId.Negativo, botonNegativo},
                    { ButtonId.Rotar, botonRotar}
                };
            }
            else
            {
                _idBotonBotonReal = new Dictionary<ButtonId,ToggleButton>
                {
                    { ButtonId.Anterior, botonAtras},
                    { ButtonId.BloquearEstructuras, botonBloquearEstructuras},
                    { ButtonId.BloquearPerfiles, botonBloquearPerfiles},
                    { ButtonId.BloquearPuntos, botonBloquearPuntos},
                    { ButtonId.BloquearTodo, botonBloquearTodo},
                    { ButtonId.CerrarCurvas, botonCerrarCurvas},
                    { ButtonId.Deshacer, botonDeshacer},
                    { ButtonId.Encajar, botonFijarEncaje},
                    { ButtonId.Rehacer, botonHacer},
                    { ButtonId.Siguiente, botonAdelante},
                    { ButtonId.SiguienteEnd, botonAdelanteFinal},
                    { ButtonId.VerAbreviatura, botonVerAbreviatura},
                    { ButtonId.VerHalo, botonVerHalo},
                    { ButtonId.VerPuntos, botonVerPuntos},
                    { ButtonId.VerTodo, botonVerTodo},
                    { ButtonId.VerTooltip, botonVerTooltip},
                    { ButtonId.VerTrazados, botonVerTrazados},
                    {ButtonId.VerImagen,botonVerImagen},
                    {ButtonId.VerCefalometriaCrecimiento,botonVerCefalometriaCrecimiento},
                    { ButtonId.VerCefalometriaOriginal, botonVerCefalometriaOriginal},
                    { ButtonId.VerCefalometriaOriginalPreRelacionCentrica, botonVerCefalometriaOriginalPreRelacionCentrica},
                    { ButtonId.Dientes, botonDientes},
                    {ButtonId.Ortopedia,botonOrtopedia},
                    {ButtonId.Lupa,botonLupa},
                    {ButtonId.VerVV,botonVerVV},
                    {ButtonId.Imprimir,botonImprimir},
                    {ButtonId.CopiarAlPortapeles,botonPortapeles},
                    {ButtonId.CopiarAlPortapeles1_1,botonPortapeles1_1},
                    {ButtonId.Invertir,botonInvertir},
                    { ButtonId.BrilloContraste, botonBrillo},
                    { ButtonId.Negativo, botonNegativo},
                    { ButtonId.Rotar, botonRotar}
                };
            }
            // Must come before any state is applied, because the enable, show and check helpers
            // all use _customizeBotonera.
            InicializarBotones();

     
            // Starting state for every ButtonId value, handed to the controller, which then pushes
            // updates back through SetSnapShot.
            Dictionary<ButtonId, FlagButtonState> ButtonStates = new Dictionary<ButtonId, FlagButtonState>();

            foreach (ButtonId id in Enum.GetValues(typeof(ButtonId)))
            {
                switch (id)
                {
                    // Step navigation starts hidden, disabled and not pressed until the controller
                    // reveals it.
                    case ButtonId.Siguiente:
                    case ButtonId.SiguienteEnd:
                    case ButtonId.Anterior:                        
                        ButtonStates.Add(id, FlagButtonState._HiddenDisableNotPressed);
                        break;
                    // View toggles start visible and pressed so that everything is drawn when the
                    // editor opens. These states carry no enabled flag.
                    case ButtonId.VerPuntos:
                    case ButtonId.VerTrazados:
                    case ButtonId.VerAbreviatura:
                    case ButtonId.VerHalo:
                    case ButtonId.VerTooltip:
                    case ButtonId.VerTodo:
                    case ButtonId.VerImagen:
                        ButtonStates.Add(id, FlagButtonState._Visible | FlagButtonState._Pressed);
                        break;
                    case ButtonId.VerCefalometriaOriginal:
                    case ButtonId.VerCefalometriaCrecimiento:
                        ButtonStates.Add(id, FlagButtonState._HiddenDisableNotPressed);
                        break;
                    // When the insertion-type preference equals 1, the fit button is hidden.
                    // Otherwise it is shown, but with no enabled flag.
                    case ButtonId.Encajar:
                        if (EasyPreferences.Settings.ContourSettings.TipoInsercion == 1)
                        {
                            ButtonStates.Add(id, FlagButtonState._HiddenDisableNotPressed);
                        }
                        else
                        {
                            ButtonStates.Add(id, FlagButtonState._Visible);
                        }
                        break;
                    // Every other id starts visible and enabled.
                    default:
                        ButtonStates.Add(id, FlagButtonState._Visible | FlagButtonState._Enabled);
                        break;
                }
                
            }
            this.Ventana.Focusable = true;
            // Must be set before InitializeNavigationControl, which reads the study's
            // configuration and images.
            ActualStudy = ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ActiveStudy;
            InitializeNavigationControl();
            // ActiveStudy_ChangedReports removes these same handlers before calling Initialize
            // again, so they are never attached twice.
            _deshacer.Changed += this.DeshacerChanged;
            this.Unloaded += this.EdEstudioClosed;
            controlNavigation.HiddenControl += HiddenControls;
            Case.ActiveStudy.ChangedReports += this.ActiveStudy_ChangedReports;
            // The extra button rows start collapsed with the toggle checked, matching the state
            // Click_VerMenos produces when it is checked.
            botonVerMenos.IsChecked = true;
            textoGrid.Visibility = Visibility.Collapsed;
            botoneras.Visibility = Visibility.Collapsed;

            try {
                // Raises a study that has not been started yet to StudyStarted before tracing
                // begins.
                if (((GiocondaMainWindow)GiocondaMenu.ParentWindow).ActiveStudy.StudyState < StudyState.ReadyForStudy)
                    ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ActiveStudy.Cephalometry.StudyState = StudyState.ReadyForStudy;
                // With no treatment the controller traces the active study in non-block mode.
                // Otherwise LoadTreatment chooses the controller.
                if (_treatment == null) {
                    ActualStudiable = ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ActiveStudy;
                    ActualControlador = new CephalometryControlador(controlNavigation, ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ActiveStudy, this, ButtonStates, _deshacer, (GiocondaMainWindow)GiocondaMenu.ParentWindow,false);
                } else {
                    LoadTreatment(_treatment, ButtonStates);
                }
                // Dependent drawings and points are recalculated once the controller exists, over
                // whatever tracing was loaded.
                ActualStudiable.Cephalometry.CalculateDrawDependants();
                ActualStudiable.Cephalometry.CalculatePointDependants();
            } catch (Exception ex) {//Si se produce una excepción el estudio se recomenzara
                Commons.Log.AddException(ex, Commons.LogId.Common_Obj_Do, "Error en el editor que obligó a recomenzar un estudio");
                try {
                    if (_treatment == null) {
                        ActualStudiable = ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ActiveStudy;
                        ActualStudiable.Cephalometry.Clean();
                    } else {
                        _treatment.Values.Clear();
                        _treatment.Cephalometry.Clean();
                        _treatment.BaseCephalometry.Clean();
                        _treatment.Parent.Cephalometry.Clone(_treatment.BaseCephalometry);
                    }
                    // If the failure came after the controller was built, it is restarted in
                    // place; otherwise it is built now, exactly as in the normal path.
                    if (ActualControlador != null) {
                        ActualControlador.Recomenzar();
                    } else {
                        if (_treatment == null) {
                            ActualControlador = new CephalometryControlador(controlNavigation, ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ActiveStudy, this, ButtonStates, _deshacer, (GiocondaMainWindow)GiocondaMenu.ParentWindow,false);
                        } else {
                            LoadTreatment(_treatment, ButtonStates);
                        }
                    }
                    CustomMessage.Show("Error", "Existe un error en el estudio o predicción que está abriendo.\nSe ha recomenzado para que pueda trazarlo de nuevo", MessageBoxButton.OK, CustomMessageType.Error);
                } catch {
                    CustomMessage.Show("Error", "El estudio o predicción que está abriendo tiene un error irrecuperable y no puede ser recomenzado para que pueda trazarlo de nuevo", MessageBoxButton.OK, CustomMessageType.Error);
                    GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.Caso, Case);

                }

            }

          
            //Inicializar los accesos directos a las imagenes.
            List<NewImageType> addedImageTypes = new List<NewImageType>();
            // Image types that have fixed shortcut buttons or belong to the arch grid.
            // GetCalibratedImagesWithImageType leaves them out when building extra buttons.
            addedImageTypes.Add(NewImageType.FotoLateral);
            addedImageTypes.Add(NewImageType.FotoArcadaSuperior);
            addedImageTypes.Add(NewImageType.FotoOclusionDerecha);
            addedImageTypes.Add(NewImageType.FotoOclusionFrontal);
            addedImageTypes.Add(NewImageType.FotoOclusionIzquierda);
            addedImageTypes.Add(NewImageType.FotoArcadaInferior);
            addedImageTypes.Add(NewImageType.ResalteDerecho);
            addedImageTypes.Add(NewImageType.ResalteFrontal);
            addedImageTypes.Add(NewImageType.ResalteIzquierdo);
            addedImageTypes.Add(NewImageType.LabiosRelajados);
            addedImageTypes.Add(NewImageType.LabiosEnSonrisa);
            addedImageTypes.Add(NewImageType.FotoFrontal);
            addedImageTypes.Add(NewImageType.FotoFrontalSonrisa);
            addedImageTypes.Add(NewImageType.RxLateral);
            addedImageTypes.Add(NewImageType.RxFrontal);
            addedImageTypes.Add(NewImageType.Ortopantomografia);

            if (_listAdditionalButtons != null) {
                foreach (Button oldButton in _listAdditionalButtons) {
                    oldButton.Click -= AccesoDirecto_Click;
                    StackPanelAccesosDirectos.Children.Remove(oldButton);
                }
            }
            _listAdditionalButtons = new List<Button>();
            // Each remaining typed image gets its own button, with the type's pattern image as its
            // icon. The calibrated bitmap reaches the Tag later through the queued UpdateImage.
            var additionalImages = GetCalibratedImagesWithImageType(addedImageTypes);
            foreach (CalibratedImage ci in additionalImages) {
                BitmapSource bitmap = ci.GetCalibrateBitmap();
                var button = new Button();
                _listAdditionalButtons.Add(button);
                button.Background = Brushes.White;
                button.ToolTip = ci.ImageType.Name;
                button.Style = (Style) Resources["AccesoImagenes"];
                button.Click += AccesoDirecto_Click;
                var image = new Image();
                image.Source = new BitmapImage(ci.ImageType.PatternImage);
                image.Stretch = Stretch.UniformToFill;
                image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                image.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                image.Effect = new DropShadowEffect { BlurRadius = 1, Color = Colors.Black, Direction = 0.0, ShadowDepth = 0 };
                RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.HighQuality);
                
                button.Content = image;
                StackPanelAccesosDirectos.Children.Add(button);
                UpdateImage(button, bitmap);
            }
            // The fixed buttons are queued first with a null source, which disables them. Updates
            // from the loader thread are queued later at the same priority, so they run afterwards
            // and enable the buttons that have an image. The null button call disables the arch
            // button the same way.
            UpdateImage(FotoLateralAccesoDirecto, null);
            UpdateImage(FotoFrontalAccesoDirecto, null);
            UpdateImage(FotoFrontalSrForzadaAccesoDirecto, null);
            UpdateImage(RxLateralAccesoDirecto, null);
            UpdateImage(RxFrontalAccesoDirecto, null);
            UpdateImage(OrtoAccesoDirecto, null);
            UpdateImage(null, null);
            //Control de los accesos directos:
            VisorImagenes.Visibility = Visibility.Hidden;

            // Decoding the original bitmaps happens off the UI thread. IsBackground keeps the
            // thread from holding the process open.
            _threadForImageLoad = new Thread(InitializeImageShortcuts);
            _threadForImageLoad.IsBackground = true;
            _threadForImageLoad.Start();

            if (noLicence)
            {
                // Both limits are set to zero so that neither the splitter nor the column's own
                // MinWidth can widen the side panel again.
                Ventana.ColumnDefinitions[0].MinWidth = 0; 
                Ventana.ColumnDefinitions[0].MaxWidth = 0;
                MaximizeButton.Visibility = Visibility.Hidden;
            }
            Commons.Log.AddEntry("Initializate Ventana de edición", Commons.LogId.Ui_Window_Event_Close);
        }

        /// <summary>
        /// Returns the study images that have a type and whose type is not in the given list. The
        /// query is lazy and runs when Initialize enumerates it.
        /// </summary>
        private IEnumerable<CalibratedImage> GetCalibratedImagesWithImageType(List<NewImageType> addedImageTypes) {
            return 
                ActualStudy.ImageList.Where(e => e.ImageType != null && !addedImageTypes.Contains(e.ImageType)); 
        }
        
        /// <summary>
        /// Runs on the worker thread and touches the UI only through UpdateImage. Any exception is
        /// swallowed, so the buttons not yet reached stay disabled.
        /// </summary>
        private void InitializeImageShortcuts() {
            try {
                CalibratedImage fotoLateral = ActualStudy.FindImageByImageType(NewImageType.FotoLateral);
                // The order of this array fixes each image's cell in the arch grid. Missing images
                // stay as null entries so the other positions do not shift.
                CalibratedImage[] additionalImages = { ActualStudy.FindImageByImageType(NewImageType.FotoArcadaSuperior), 
                                                         ActualStudy.FindImageByImageType(NewImageType.FotoOclusionDerecha),
                                                         ActualStudy.FindImageByImageType(NewImageType.FotoOclusionFrontal),
                                                         ActualStudy.FindImageByImageType(NewImageType.FotoOclusionIzquierda),
                                                         ActualStudy.FindImageByImageType(NewImageType.FotoArcadaInferior),
                                                         ActualStudy.FindImageByImageType(NewImageType.ResalteDerecho),
                                                         ActualStudy.FindImageByImageType(NewImageType.ResalteFrontal),
                                                         ActualStudy.FindImageByImageType(NewImageType.ResalteIzquierdo),
                                                         ActualStudy.FindImageByImageType(NewImageType.LabiosRelajados),
                                                         ActualStudy.FindImageByImageType(NewImageType.LabiosEnSonrisa)
                                                   };
                CalibratedImage fotoFrontal = ActualStudy.FindImageByImageType(NewImageType.FotoFrontal);
                CalibratedImage fotoFrontalSonrisa = ActualStudy.FindImageByImageType(NewImageType.FotoFrontalSonrisa);
                CalibratedImage rxLateral = ActualStudy.FindImageByImageType(NewImageType.RxLateral);
                CalibratedImage rxFrontal = ActualStudy.FindImageByImageType(NewImageType.RxFrontal);
                CalibratedImage ortopantomografia = ActualStudy.FindImageByImageType(NewImageType.Ortopantomografia);

                if (fotoLateral != null) {
                    BitmapSource originalBitmap = fotoLateral.GetOriginalBitmap();
                    UpdateImage(FotoLateralAccesoDirecto, originalBitmap);

                }
                if (fotoFrontal != null) {
                    BitmapSource originalBitmap = fotoFrontal.GetOriginalBitmap();
                    UpdateImage(FotoFrontalAccesoDirecto, originalBitmap);
                }
                if (fotoFrontalSonrisa != null) {
                    BitmapSource originalBitmap = fotoFrontalSonrisa.GetOriginalBitmap();
                    UpdateImage(FotoFrontalSrForzadaAccesoDirecto, originalBitmap);
                }
                if (rxLateral != null) {
                    BitmapSource originalBitmap = rxLateral.GetOriginalBitmap();
                    UpdateImage(RxLateralAccesoDirecto, originalBitmap);

                }
                if (rxFrontal != null) {
                    BitmapSource originalBitmap = rxFrontal.GetOriginalBitmap();
                    UpdateImage(RxFrontalAccesoDirecto, originalBitmap);

                }
                if (ortopantomografia != null) {
                    BitmapSource originalBitmap = ortopantomografia.GetOriginalBitmap();
                    UpdateImage(OrtoAccesoDirecto, originalBitmap);

                }
                // The grid is built only when at least one arch image exists. Null entries become
                // empty Image cells in UpdateImageDispatecher.
                if (additionalImages.Any(e => e != null)) {
                    var images = new List<BitmapSource>();
                    foreach (var item in additionalImages) {
                        images.Add(item == null ? null : item.GetCalibrateBitmap());
                    }
                    UpdateImage(null, images);
                }
            } catch (Exception) {

                
            }
        }
        public delegate void UpdateImageDispatecherDelegate(Button button, bool isEnabled, Object tag);
        /// <summary>
        /// Callable from any thread because it only queues work on the dispatcher at Render
        /// priority. A null source marks the target as disabled. A null button means the source is
        /// the list of arch bitmaps.
        /// </summary>
        private void UpdateImage(Button button, Object source)
        {
            bool enabled = source != null;
            Object tag = source;
            lock (updateImages)
            {
                updateImages.Add(Dispatcher.BeginInvoke(new UpdateImageDispatecherDelegate(UpdateImageDispatecher), System.Windows.Threading.DispatcherPriority.Render, button, enabled, tag));
            }
            
        }
        /// <summary>
        /// With a button, the source is read as a BitmapImage, wrapped in a new Image and stored in
        /// the Tag, which AccesoDirecto_Click later shows. Without one, the list becomes the arch
        /// grid.
        /// </summary>
        public void UpdateImageDispatecher(Button button, bool isEnabled, Object tag)
        {            
            if (button != null)
            {
                BitmapImage image = tag as BitmapImage;
                Image newImage = new Image();
                newImage.BeginInit();
                                
                newImage.Source = image;
                newImage.EndInit();
                button.Tag = newImage;
                button.IsEnabled = isEnabled;
            }
            else
            {
                List<BitmapSource> images = tag as List<BitmapSource>;
                if (images != null && images.Any(e => e != null))
                {
                    // Three rows of four give twelve cells, enough for the ten arch slots that
                    // InitializeImageShortcuts supplies.
                    var uniformGrid = new UniformGrid() { Rows = 3, Columns = 4 };
                    foreach (var i in images)
                    {
                        var image = i != null ? new Image { Source = i } : new Image();
                        // Each cell can be clicked to open that image on its own in the viewer;
                        // Dispose detaches this handler.
                        image.MouseLeftButtonUp += this.clickedImageArcada;
                        uniformGrid.Children.Add(image);
                    }
                    ArcadasAccesoDirecto.Tag = uniformGrid;
                    ArcadasAccesoDirecto.IsEnabled = true;
                }
                else
                {
                    ArcadasAccesoDirecto.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// Holds the grid index of the arch image currently shown alone, or null when none is
        /// detached. AccesoDirecto_Click and CloseVisorImagenes_Click use it to put the image back.
        /// </summary>
        private int? _previousArcadaPositionInUniformGrid = null;
        /// <summary>
        /// The image has to leave the grid before it can become the viewer's child. For example,
        /// clicking the third cell stores index 2, and closing reinserts the image at 2 so the grid
        /// order stays the same.
        /// </summary>
        private void clickedImageArcada(object sender, MouseButtonEventArgs e) {
            Image image = sender as Image;
            UniformGrid grid = ArcadasAccesoDirecto.Tag as UniformGrid;
            int index = grid.Children.IndexOf(image);
            if (index != -1) {
                _previousArcadaPositionInUniformGrid = index;
                grid.Children.Remove(image);
                VisorImagenesScroll.Child = image;
            }
        }
        /// <summary>
        /// Records the treatment on the study and builds the controller for its type; a Block
        /// treatment uses the cephalometry controller with its flag set to true. Any other type
        /// leaves the current controller as it is.
        /// </summary>
        private void LoadTreatment(Treatment treatment, Dictionary<ButtonId, FlagButtonState> buttonStates) {
            ActualStudiable = treatment;
            ActualStudy.ActualTreatment = treatment;
            switch (treatment.TreatmentType) {
                case TreatmentTypeEnum.VTO:
                    ActualControlador = new VTOControlador(controlNavigation, ActualStudiable, this, buttonStates, _deshacer, (GiocondaMainWindow)GiocondaMenu.ParentWindow);
                    break;
                case TreatmentTypeEnum.STO:
                    ActualControlador = new STOControlador(controlNavigation, ActualStudiable, this, buttonStates, _deshacer, (GiocondaMainWindow)GiocondaMenu.ParentWindow);
                    break;
                case TreatmentTypeEnum.Crecmiento:
                    ActualControlador = new CrecimientoControlador(controlNavigation, ActualStudiable, this, buttonStates, _deshacer, (GiocondaMainWindow)GiocondaMenu.ParentWindow);
                    break;
                case TreatmentTypeEnum.Retrazado:
                    ActualControlador = new CephalometryControlador(controlNavigation, ActualStudiable, this, buttonStates, _deshacer, (GiocondaMainWindow)GiocondaMenu.ParentWindow, true);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the editor from scratch. The undo history is cleared, preferences are saved,
        /// and the old controller and handlers are released before Initialize adds them again.
        /// </summary>
        private void ActiveStudy_ChangedReports(bool canPrint, bool canEdit) {
            _deshacer.Clean();
            EasyPreferences.Settings.WriteXML();
            _deshacer.Changed -= this.DeshacerChanged;           
            controlNavigation.HiddenControl -= HiddenControls;
            if (ActualControlador != null) {
                ActualControlador.Dispose();
            }
            if (ActualStudy != null) {
                ActualStudy.ChangedReports -= this.ActiveStudy_ChangedReports;
                ActualStudy = null;
            }
            this.Unloaded -= EdEstudioClosed;
            Initialize();
        }

        /// <summary>
        /// The first report's projection names the main radiograph, which must be present in
        /// Images, and an optional photo that is used only if the study holds it.
        /// </summary>
        private void InitializeNavigationControl() {
            //Identificar las imágenes
            Projection active_projection = ActualStudy.Configuration.Reports[0].Projection;

            _calibratedImageRadio = ActualStudy.Images[active_projection.MainRx];
         
            if (active_projection.MainPhoto != null && ActualStudy.Images.Contains(active_projection.MainPhoto))
                _calibratedImageFoto = ActualStudy.Images[active_projection.MainPhoto];

            //Buscamos el lado más grande de la imagen para obtener el tamaño del ink canvas
            double height = 0, width = 0;
            
            // The longer side of the radiograph gets InkCanvasLongSide and the other side keeps
            // the aspect ratio. For example, a 3000 by 2000 image gives a width of
            // InkCanvasLongSide and a height of two thirds of it.
            if (_calibratedImageRadio.ImageSize.Width > _calibratedImageRadio.ImageSize.Height)
            {
                width = NavigationControl.InkCanvasLongSide;
                height = NavigationControl.InkCanvasLongSide * (_calibratedImageRadio.ImageSize.Height / _calibratedImageRadio.ImageSize.Width);
            }
            else
            {
                width = NavigationControl.InkCanvasLongSide * (_calibratedImageRadio.ImageSize.Width / _calibratedImageRadio.ImageSize.Height);
                height = NavigationControl.InkCanvasLongSide;
            }

            _calibratedImageRadio.InkCanvasSize = new Point(width, height);

            // The secondary image gets the same canvas size so that its tracing lines up with the
            // radiograph.
            if(ActualStudy.GetSecondaryImage() !=null)
                ActualStudy.GetSecondaryImage().InkCanvasSize=_calibratedImageRadio.InkCanvasSize;
            UpdateImages();
        }
        private bool LupaEnDiapocanvas() {
            // Converts the mouse position into canvas coordinates. The result is true only
            // strictly inside the canvas; points on the edges count as outside.
            Point pos = this.TranslatePoint(Mouse.GetPosition(null), Diapocanvas);
            return pos.X > 0 && pos.X < Diapocanvas.Width && pos.Y > 0 && pos.Y < Diapocanvas.Height;
        }
        private bool LupaEnVisor() {
            return true;
        }
        /// <summary>
        /// Applies the enabled, visible and pressed flags of each state. Ids with no mapped button,
        /// or a null one, are skipped.
        /// </summary>
        private void ChangeButtonStates(Dictionary<ButtonId, FlagButtonState> buttonStates) {
            foreach (var item in buttonStates) {
                if (_idBotonBotonReal.ContainsKey(item.Key) && _idBotonBotonReal[item.Key] != null) {
                    EnableButton(_idBotonBotonReal[item.Key], item.Value.IsEnabled());
                    ShowButton(_idBotonBotonReal[item.Key], item.Value.IsVisible());
                    CheckButton(_idBotonBotonReal[item.Key], item.Value.IsPressed());
                }
            }
        }
        public void EnableButton(ToggleButton button, bool isEnabled) {
            _customizeBotonera.EnableButton(button, isEnabled);
        }
        private void ShowButton(ToggleButton button, bool isShowed) {
            _customizeBotonera.ShowButton(button, isShowed);
        }
        private void DeshacerChanged(object sender) {
            SetEnabledOrDisabledUndoButtons();
        }
        /// <summary>
        /// The undo and redo buttons follow the Undoer. Whenever either one is enabled, the case is
        /// marked as modified.
        /// </summary>
        private void SetEnabledOrDisabledUndoButtons() {
            EnableButton(botonDeshacer, _deshacer.CanUndo());
            EnableButton(botonHacer, _deshacer.CanRedo());
            if (botonDeshacer.IsEnabled) {
                ((GiocondaWindow)GiocondaMenu.ParentWindow).IsModifiedCase = true;
            }
            if (botonHacer.IsEnabled) {
                ((GiocondaWindow)GiocondaMenu.ParentWindow).IsModifiedCase = true;
            }
        }
        private void InicializarBotones() {

            // The CustomizeBotonera receives the button panels, their backgrounds, the extra image
            // panel and AddCustomHandler, which it uses to hook each button.
            _customizeBotonera = new CustomizeBotonera(Ventana, BotoneraPrincipal, botoneras,BotonesPie, botoneras.Background, GridBotones.Background, this.AddCustomHandler, new Panel[] { BotoneraImgen });
            BotoneraPrincipal.IsHitTestVisible = true;

        }
        /// <summary>
        /// Removing the handler before adding it keeps a button from being subscribed twice when it
        /// is passed in again.
        /// </summary>
        private void AddCustomHandler(ToggleButton button) {
            string name = button.Name;
                button.PreviewMouseLeftButtonUp -= generic_PreviewMouseLeftButtonUp;
                button.PreviewMouseLeftButtonUp += generic_PreviewMouseLeftButtonUp;
        }
        private void CheckButton(ToggleButton boton, bool estado) {
            _customizeBotonera.CheckButton(boton, estado);
        }
        /// <summary>
        /// Runs on the preview event, before the button's Click. Removing "Copia" from the name
        /// lets a button whose name contains it resolve to the same id as the one without it. An
        /// unmatched name gives the default ButtonId, which is then sent to the controller.
        /// </summary>
        private void generic_PreviewMouseLeftButtonUp(object sender, RoutedEventArgs e) {
            ToggleButton senderButton = sender as ToggleButton;
            string name = string.Empty;
            if (senderButton != null) {
                name = senderButton.Name.Replace("Copia", string.Empty);
            }
            ButtonId id = _idBotonBotonReal.FirstOrDefault(id_boton => id_boton.Value.Name == name).Key;
            if (id == ButtonId.Imprimir) {
                PrintScreen();
            } else if (id == ButtonId.CopiarAlPortapeles) {
                CopyToClipboard();
            }else if (id == ButtonId.CopiarAlPortapeles1_1) {
                CopyToClipboard1_1();
            } else {
                ActualControlador.ButtonClick(id);
            }
        }

        private void BotonVerificarClick(object sender, RoutedEventArgs e) {
            Study study = (Study)ActualStudiable;
            // Allowed only when the state is at least StudyFinished and still below StudyVerified;
            // any other state shows the information message.
            if (study.StudyState < StudyState.Verified && !(study.StudyState < StudyState.Done)) {
                study.Cephalometry.StudyState = StudyState.Verified;
                ChangeStudyState(study.Id, StudyState.Verified);
                CustomMessage.Show("Estudio verificado", "El estado del estudio ha sido establecido como verificado.", MessageBoxButton.OK, CustomMessageType.Information);
            } else {
                CustomMessage.Show("Información", "El estudio debe estar finalizado para poder establecer es estado de verificado.", MessageBoxButton.OK, CustomMessageType.Information);
            }
        }

        /// <summary>
        /// Fills the description panel for the current point: its text, a sample image centered on
        /// the sample point, and an optional sound.
        /// </summary>
        public void MostrarDescripcion_Sonido(DescriptionSnapShot descriptionSnapShot)
        {
            var descriptionToFlowDocument = new ConverterStringToFlowDocument();
            this.canvasDescripcion.Children.Clear();

            string input = descriptionSnapShot.Descripcion;
            string output = "";
            if (!string.IsNullOrEmpty(input))
            {
                // Cuts each Foreground="# marker together with the nine characters after it, so
                // the White foreground set below applies to all text. For example, a segment
                // beginning FF00FF00" followed by more text keeps only the text after the quote.
                // Every marker must be followed by at least nine characters.
                string[] stringSeparators = new string[] { "Foreground=\"#" };
                string[] segments;
                segments = input.Split(stringSeparators, StringSplitOptions.None);

                output = segments[0];
                for (int i = 1; i < segments.Length; i++)
                {
                    segments[i] = segments[i].Remove(0, 9);
                    output = output + segments[i];
                }
            }
            this.documentDecripcion.Document = (FlowDocument)descriptionToFlowDocument.Convert(output, typeof(FlowDocument), null, null);
            this.documentDecripcion.Document.Foreground = Brushes.White;

            if (descriptionSnapShot.Imagen != null)
            {
                // When the main image type has its own original bitmap, that bitmap replaces the
                // snapshot image.
                BitmapImage originalBitmap = (ActualStudy.MainImage.BoundTaxonomyElement as NewImageType).GetOriginalBitmap();
                if (originalBitmap != null)
                {
                    descriptionSnapShot.Imagen = originalBitmap;
                }
                // The image may still sit in a ContentControl, a Border or a Panel. It is detached
                // from whichever one it is in before being added to the canvas, because an element
                // can have only one parent.
                ContentControl contentControl = this.imagenPuntoDescripcion.Parent as ContentControl;
                if (contentControl != null)
                {
                    contentControl.Content = null;
                }
                else
                {
                    Border border = this.imagenPuntoDescripcion.Parent as Border;
                    if (border != null)
                    {
                        border.Child = null;
                    }
                    Panel panel = this.imagenPuntoDescripcion.Parent as Panel;
                    if (panel != null)
                    {
                        panel.Children.Remove(this.imagenPuntoDescripcion);
                    }
                }
                this.imagenPuntoDescripcion.Visibility = Visibility.Visible;
                this.imagenPuntoDescripcion.Source = descriptionSnapShot.Imagen;
                this.imagenPuntoDescripcion.Stretch = Stretch.None;
                this.canvasDescripcion.Children.Add(this.imagenPuntoDescripcion);
                Canvas.SetLeft(this.imagenPuntoDescripcion, 0.0);
                Canvas.SetTop(this.imagenPuntoDescripcion, 0.0);

                // The canvas's longer side is set to the hex constant and the other side follows
                // the image's aspect ratio. inkToImageScale converts ink-canvas coordinates into
                // image pixels.
                // The image is then shifted so the sample point lands under the yellow 20-pixel
                // dot at the canvas center, and the whole canvas is shown at a quarter of its
                // size.
                if (descriptionSnapShot.SamplePointPosition.HasValue)
                {
                    Ellipse element = new Ellipse
                    {
                        Stroke = Brushes.Yellow,
                        Fill = Brushes.Yellow,
                        Width = 20.0,
                        Height = 20.0
                    };
                    double inkToImageScale = 0.0;
                    if (this.imagenPuntoDescripcion.Source.Height > this.imagenPuntoDescripcion.Source.Width)
                    {
                        this.canvasDescripcion.Height = 0x4b0;
                        inkToImageScale = this.imagenPuntoDescripcion.Source.Height / NavigationControl.InkCanvasLongSide;
                        this.canvasDescripcion.Width = this.canvasDescripcion.Height / (this.imagenPuntoDescripcion.Source.Height / this.imagenPuntoDescripcion.Source.Width);
                    }
                    else
                    {
                        this.canvasDescripcion.Width = 0x4b0;
                        inkToImageScale = this.imagenPuntoDescripcion.Source.Width / NavigationControl.InkCanvasLongSide;
                        this.canvasDescripcion.Height = this.canvasDescripcion.Width / (this.imagenPuntoDescripcion.Source.Width / this.imagenPuntoDescripcion.Source.Height);
                    }
                    Point samplePointPosition = descriptionSnapShot.SamplePointPosition.Value;
                    this.canvasDescripcion.Children.Add(element);
                    Canvas.SetLeft(element, (this.canvasDescripcion.Width / 2.0) - 10.0);
                    Canvas.SetTop(element, (this.canvasDescripcion.Height / 2.0) - 10.0);
                    this.canvasDescripcion.LayoutTransform = new ScaleTransform(0.25, 0.25);
                    this.imagenPuntoDescripcion.Height = this.imagenPuntoDescripcion.Source.Height;
                    this.imagenPuntoDescripcion.Width = this.imagenPuntoDescripcion.Source.Width;
                    // Worked example: with inkToImageScale equal to 3, a sample point at (400, 500)
                    // is pixel (1200, 1500). The image's left edge is therefore set to the canvas
                    // half-width minus 1200.
                    Canvas.SetLeft(this.imagenPuntoDescripcion, -(samplePointPosition.X * inkToImageScale) + (this.canvasDescripcion.Width / 2.0));
                    Canvas.SetTop(this.imagenPuntoDescripcion, -(samplePointPosition.Y * inkToImageScale) + (this.canvasDescripcion.Height / 2.0));
                    if (descriptionSnapShot.IsPlaySound && EasyPreferences.Settings.GetNode<DistinctivePointsSettings>().AutoUpdatePostion)
                    {
                        if (this.controlNavigation.Imagen.Source.Height > this.controlNavigation.Imagen.Source.Width)
                        {
                            inkToImageScale = this.controlNavigation.Imagen.Source.Height / NavigationControl.InkCanvasLongSide;
                        }
                        else
                        {
                            inkToImageScale = this.controlNavigation.Imagen.Source.Width / NavigationControl.InkCanvasLongSide;
                        }
                        Point point = new System.Windows.Point(samplePointPosition.X * inkToImageScale / this.controlNavigation.Imagen.Source.Width, samplePointPosition.Y * inkToImageScale / this.controlNavigation.Imagen.Source.Height);
                    }
                }
            }
            else
            {
                this.imagenPuntoDescripcion.Visibility = Visibility.Hidden;
            }
            // The sound plays only when the snapshot asks for it, the sound preference is on, and
            // the static player delegate has been assigned.
            if (descriptionSnapShot.IsPlaySound && EasyPreferences.Settings.GetNode<SonidoSettings>().Sonido && CephalometryControlador.ReproducirSonido != null) {
                CephalometryControlador.ReproducirSonido(descriptionSnapShot);
            }
        }

        /// <summary>
        /// After the print dialog is confirmed, the navigation grids are given a white background
        /// while the view is captured as a JPEG, and their brush is restored afterwards. The
        /// captured image is then printed with the patient's full name as the job description.
        /// </summary>
        private void PrintScreen() {
            PrintDialog pd = new PrintDialog();
            bool? show = pd.ShowDialog();
            if (show == true) {
                Brush originalBackground = controlNavigation.GridNavigation.Background;
                controlNavigation.GridNavigation.Background = Brushes.White;
                controlNavigation.GridNavegador.Background = Brushes.White;
                var el = controlNavigation.GridNavigation;
                // Measure and Arrange are run at the current size before rendering so the capture
                // uses a fresh layout. Afterwards the LayoutTransform is reset and the layout is
                // run again.
                Size elSize = new Size(el.ActualWidth, el.ActualHeight);
                Size size = new Size(el.ActualWidth, el.ActualHeight);
                el.Measure(size);
                el.Arrange(new Rect(new Point(0, 0), size));
                MemoryStream stream = GenerateImage(el, (int)el.ActualWidth, (int)el.ActualHeight);
                el.LayoutTransform = System.Windows.Media.Transform.Identity;
                el.Measure(elSize);
                el.Arrange(new Rect(new System.Windows.Point(0, 0), elSize));
                controlNavigation.GridNavigation.Background = originalBackground;
                controlNavigation.GridNavegador.Background = originalBackground;
                if (stream != null) {
                    // GenerateImage leaves the stream positioned at its end, so it is rewound
                    // before BitmapImage reads it.
                    stream.Position = 0;
                    System.Printing.PrintCapabilities capabilities = pd.PrintQueue.GetPrintCapabilities(pd.PrintTicket);
                    Image imagen = new Image();
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = stream;
                    bitmapImage.EndInit();
                    imagen.Source = bitmapImage;
                    Size pageSize = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight);
                    imagen.Measure(pageSize);
                    imagen.Arrange(new Rect(new Point(capabilities.PageImageableArea.OriginWidth, capabilities.PageImageableArea.OriginHeight), pageSize));
                    pd.PrintVisual(imagen, Case.Patient.FullName);
                    stream.Dispose();
                }
            }
        }
        /// <summary>
        /// Captures the navigation view the same way as PrintScreen and writes the JPEG to a file
        /// chosen in a save dialog. MemoryStream.WriteTo writes the whole buffer whatever the
        /// stream's position.
        /// </summary>
        private void CopyToClipboard() {
            var el = controlNavigation.GridNavigation;
            Size elSize = new Size(el.ActualWidth, el.ActualHeight);
            Size size = new Size(el.ActualWidth, el.ActualHeight);
            el.Measure(size);
            el.Arrange(new Rect(new Point(0, 0), size));
            MemoryStream stream = GenerateImage(el, (int)el.ActualWidth, (int)el.ActualHeight);
            el.LayoutTransform = System.Windows.Media.Transform.Identity;
            el.Measure(elSize);
            el.Arrange(new Rect(new System.Windows.Point(0, 0), elSize));
            if (stream != null) {
                var saveDialog = new System.Windows.Forms.SaveFileDialog();
                saveDialog.DefaultExt = "jpg";
                saveDialog.Title = "Eliga el nombre y el destino";
                saveDialog.Filter = "*.jpg files | *.jpg";
                var result = saveDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK || result == System.Windows.Forms.DialogResult.Yes) {
                    using (var writestream = File.Create(saveDialog.FileName)) {
                        stream.WriteTo(writestream);
                        writestream.Flush();
                        writestream.Close();
                    }
                }

            }
        }

        /// <summary>
        /// Exports the tracing at the background image's native pixel size. The current pan, scale
        /// and zoom are saved, replaced for the capture, and restored before the JPEG is encoded.
        /// </summary>
        private void CopyToClipboard1_1() {
            int width = Convert.ToInt32(controlNavigation.ScaledImagenFondo.Source.Width);
            int height = Convert.ToInt32(controlNavigation.ScaledImagenFondo.Source.Height);
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Default);

            //Guardo el estado de la ventana de navegacion
            double translateX = controlNavigation.inkCanvasTranslate.X;
            double translateY = controlNavigation.inkCanvasTranslate.Y;
            double scaleX = controlNavigation.inkCanvasScale.ScaleX;
            double scaleY = controlNavigation.inkCanvasScale.ScaleY;
            double zoom = controlNavigation.Zoom;         

            //Ajusto el estado de la navegacion para que la imagen se vea bien
            double nuevaEscala = (width / controlNavigation.GridArrayInkCanvas.Width);//calculo la escala para tenga el tamaño original de la imagen
            
            if (nuevaEscala < 0.5)//La escala minima es 0.5 y la reescala opcional es 2
                nuevaEscala = 0.5;

            controlNavigation.Zoom = (nuevaEscala / 2d);
            controlNavigation.inkCanvasTranslate.X = 0;
            controlNavigation.inkCanvasTranslate.Y = 0;
            controlNavigation.inkCanvasScale.ScaleX = nuevaEscala;
            controlNavigation.inkCanvasScale.ScaleY = nuevaEscala;
            //Calculo la rotación de la imagen
            Matrix imagenFondoMatrix = controlNavigation.ScaledImagenFondoMatrix.Matrix;
            
            //Ladeo
            double angle = Math.Atan2(imagenFondoMatrix.M21, imagenFondoMatrix.M11) * 180 / Math.PI;
            // Atan2 of M21 and M11 gives the matrix's rotation in degrees; with M21 at 0 and M11
            // at 1 the angle is 0. The background matrix is replaced by a plain rotation of minus
            // that angle about the bitmap's center, which drops its scale and translation.
            Matrix rotate = Matrix.Identity;
            rotate.RotateAt(-angle, width / 2d, height / 2d);
            controlNavigation.ScaledImagenFondoMatrix.Matrix = rotate;
            Thickness old = controlNavigation.ScaledImagenFondo.Margin;
            // The margin is zeroed so the image starts at the bitmap's origin; the saved value is
            // put back after rendering.
            controlNavigation.ScaledImagenFondo.Margin = new Thickness(0, 0, 0, 0);

            // A RenderTargetBitmap starts transparent and JPEG stores no alpha, so a white
            // rectangle is drawn first as the backdrop.
            System.Windows.Shapes.Rectangle rectangulo = new System.Windows.Shapes.Rectangle();
            rectangulo.Fill = Brushes.White;
            RenderVisual1_1(renderTargetBitmap, rectangulo, null, width, height);

            // Layers are drawn in this order: the background, then the optional upper image, then
            // the ink canvas, each on top of the last.
            RenderVisual1_1(renderTargetBitmap, controlNavigation.ScaledImagenFondo, controlNavigation.ScaledImagenFondo.Parent as Canvas, width, height);
            if (controlNavigation.ScaledImagenSuperior.Source != null)
            {
                Matrix superiorMatrix = controlNavigation.ScaledImagenSuperiorMatrix.Matrix;
                Matrix rotateSuperior = Matrix.Identity;
                double angleSuperior = Math.Atan2(superiorMatrix.M21, superiorMatrix.M11) * 180 / Math.PI;

                Point pTemporalSuperior = superiorMatrix.Transform(new Point(0, 0));//Busco un punto para aplicarle la rotacion de la imagen y así se escale improvisa y rapidamente
                controlNavigation.ScaledImagenFondoMatrix.Matrix = rotate;
                // The upper image's scale is expressed relative to the background. For example, a
                // 3000 by 2000 background over a 1500 by 1000 upper image gives scaleFondo 2, so a
                // matrix scale of 4 becomes 2.
                double scaleFondo = Math.Min(controlNavigation.ScaledImagenFondo.Source.Width / controlNavigation.ScaledImagenSuperior.Source.Width, controlNavigation.ScaledImagenFondo.Source.Height / controlNavigation.ScaledImagenSuperior.Source.Height);
                // The distance between the transformed points (2, 2) and (1, 1), divided by the
                // square root of two, is the matrix's uniform scale factor.
                double scaleTemporalSuperior = (superiorMatrix.Transform(new Point(2, 2)) - superiorMatrix.Transform(new Point(1, 1))).Length / new Vector(1, 1).Length / scaleFondo;
                rotateSuperior.ScaleAt(scaleTemporalSuperior, scaleTemporalSuperior, 0, 0);
                rotateSuperior.RotateAt(angle - angleSuperior, 0, 0);
                rotateSuperior.RotateAt(-angle, width / 2d, height / 2d);
                // scaleSuperior is the number of source pixels per displayed unit. It turns the
                // offset between the two images' origins into a pixel translation.
                double scaleSuperior = Math.Min(controlNavigation.ScaledImagenSuperior.Source.Width / controlNavigation.ScaledImagenSuperior.ActualWidth, controlNavigation.ScaledImagenSuperior.Source.Height / controlNavigation.ScaledImagenSuperior.ActualHeight);
                Vector translateSuperior = scaleSuperior * (superiorMatrix.Transform(new Point(0, 0)) - imagenFondoMatrix.Transform(new Point(0, 0)));
                rotateSuperior.Translate(translateSuperior.X, translateSuperior.Y);
                controlNavigation.ScaledImagenSuperiorMatrix.Matrix = rotateSuperior;
                Thickness oldSuperior = controlNavigation.ScaledImagenSuperior.Margin;
                controlNavigation.ScaledImagenSuperior.Margin = new Thickness(0, 0, 0, 0);
                RenderVisual1_1(renderTargetBitmap, controlNavigation.ScaledImagenSuperior, controlNavigation.ScaledImagenSuperior.Parent as Canvas, width, height);
                // The upper image's margin and matrix are restored right after its pass, so the
                // live view is unchanged.
                controlNavigation.ScaledImagenSuperior.Margin = oldSuperior;
                controlNavigation.ScaledImagenSuperiorMatrix.Matrix = superiorMatrix;
            }

            RenderVisual1_1(renderTargetBitmap, controlNavigation.GridArrayInkCanvas, controlNavigation.GridArrayInkCanvas.Parent as Grid, width, height);

            // Every piece of navigation state saved at the start is restored here, before the file
            // dialog opens.
            controlNavigation.Zoom = zoom;
            controlNavigation.ScaledImagenFondo.Margin = old;
            controlNavigation.ScaledImagenFondoMatrix.Matrix = imagenFondoMatrix;
            controlNavigation.inkCanvasTranslate.X = translateX;
            controlNavigation.inkCanvasTranslate.Y = translateY;
            controlNavigation.inkCanvasScale.ScaleX = scaleX;
            controlNavigation.inkCanvasScale.ScaleY = scaleY;

            BitmapEncoder encoder = new JpegBitmapEncoder();
            MemoryStream stream = new MemoryStream();
            encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
            encoder.Save(stream);
            
            if (stream != null) {
                var saveDialog = new System.Windows.Forms.SaveFileDialog();
                saveDialog.DefaultExt = "jpg";
                saveDialog.Title = "Eliga el nombre y el destino";
                saveDialog.Filter = "*.jpg files | *.jpg";
                var result = saveDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK || result == System.Windows.Forms.DialogResult.Yes) {
                    using (var writestream = File.Create(saveDialog.FileName)) {
                        stream.WriteTo(writestream);
                        writestream.Flush();
                        writestream.Close();
                    }
                }

                stream.Close();
                stream.Dispose();
            }
        }

        /// <summary>
        /// Temporarily rehosts a visual at the bitmap's full size to render it, then puts it back.
        /// Each call draws on top of what the shared bitmap already holds.
        /// </summary>
        private void RenderVisual1_1(RenderTargetBitmap renderTargetBitmap, FrameworkElement visual, Panel parent, int width, int height)
        {
            int positionInParent = 0;
            // The index is remembered so the visual returns to the same place in its parent, which
            // keeps its stacking order.
            if (parent != null)
            {
                positionInParent = parent.Children.IndexOf(visual);
                parent.Children.Remove(visual);
            }

            var visualGrid = new Grid();
            visualGrid.Measure(new Size(width, height));
            visualGrid.Arrange(new Rect(0, 0, width, height));
            visualGrid.UpdateLayout();
            double renderTango = visual.Width;
            double renderTangoHeight = visual.Height;
            visualGrid.Children.Add(visual);
            visual.Width = width;
            visual.Height = height;
            visual.Measure(new Size(width, height));
            visual.Arrange(new Rect(0, 0, width, height));
            visual.UpdateLayout();
            renderTargetBitmap.Render(visual);
            visualGrid.Children.Remove(visual);
            // Only a visual that had a parent gets its original size back and is reinserted. A
            // parentless one, such as the backdrop rectangle, is simply left detached.
            if (parent != null)
            {
                visual.Width = renderTango;
                visual.Height = renderTangoHeight;
                visual.Measure(new Size(renderTango, renderTangoHeight));
                visual.Arrange(new Rect(0, 0, renderTango, renderTangoHeight));
                visual.UpdateLayout();
                parent.Children.Insert(positionInParent, visual);
            }
            
        }

        /// <summary>
        /// Renders a visual into a new bitmap of the given size at 96 dpi.
        /// </summary>
        private RenderTargetBitmap RenderVisaulToBitmap(Visual vsual, int width, int height) {
            var bmp = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Default);
            bmp.Render(vsual);
            return bmp;
        }


        /// <summary>
        /// Renders controlNavigation.GridNavigation at the given size into a JPEG memory stream.
        /// The drop-down panel is hidden during the render so it does not appear in the image.
        /// </summary>
        private MemoryStream GenerateImage(Visual vsual, int widhth, int height) {
            BitmapEncoder encoder = new JpegBitmapEncoder();
            if (encoder == null)
                return null;
            
            RenderTargetBitmap bmp = new RenderTargetBitmap(widhth, height, 96, 96, PixelFormats.Default);
            var associates = controlNavigation.FindName("DockDesplegables") as DockPanel;
            associates.Visibility = Visibility.Hidden;
            bmp.Render(controlNavigation.GridNavigation);
            MemoryStream memoryStream = new MemoryStream();
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            encoder.Save(memoryStream);
            associates.Visibility = Visibility.Visible;
            // The stream is returned positioned at its end; the caller must rewind it before
            // reading.
            return memoryStream;
        }
        /// <summary>
        /// Handler for a System.Drawing print page. Margins are set to zero and the origin is
        /// shifted by the printable area's offset so drawing starts at the physical edge. The
        /// printable size, given in hundredths of an inch, is turned into inches and then passed to
        /// NewPageEntity for millimetres.
        /// </summary>
        private void pDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e) {
            Commons.Log.AddEntry("pDocument_PrintPage clicked ReportDialog", Commons.LogType.Api_Core_Event, Commons.VerboseMode.Layout, false);
            System.Drawing.Rectangle pagina = e.MarginBounds;
            e.PageSettings.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);
            e.Graphics.ResetTransform();
            e.Graphics.TranslateTransform(-e.PageSettings.PrintableArea.Left,
                                          -e.PageSettings.PrintableArea.Top);
            double widthInch = e.PageSettings.PrintableArea.Width / 100d;//si suponemos que es una fotografia 10x15
            double heightInch = e.PageSettings.PrintableArea.Height / 100d;
            double width = NewPageEntity.ConvertInchTo_mm(widthInch);
            double height = NewPageEntity.ConvertInchTo_mm(heightInch);

            PrintImages(e.Graphics);

            var attributes = System.Windows.Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            var title = ((AssemblyTitleAttribute)attributes[0]).Title;
            // The footer text is drawn only when the assembly title lacks the marker; every job
            // prints as a single page.
            if (!title.Contains("DBO")) {
                System.Drawing.Font drawFont = new System.Drawing.Font("Segoe UI", 10.0f / 2.83465f, System.Drawing.GraphicsUnit.Pixel);
                float rectWidth = e.Graphics.VisibleClipBounds.Width;
                float rectHeigth = e.Graphics.VisibleClipBounds.Height;
                double width2 = width;
                double height2 = height;
                e.Graphics.DrawString("powered by Gioconda OrthoCeph", drawFont, System.Drawing.Brushes.LightGray, 140.0f, 277.0f);
            }
            e.HasMorePages = false;
        }

        private void PrintImages(System.Drawing.Graphics graphics) {
            BitmapSource source = null;
            System.Drawing.Bitmap bitmap;
            using (var stream = new MemoryStream()) {
                BitmapEncoder encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(source));
                encoder.Save(stream);
                bitmap = new System.Drawing.Bitmap(stream);
            }

            this.Width = ActualStudy.MainImage.ImageSize.Width;
            this.Height = ActualStudy.MainImage.ImageSize.Width;
        }

        /// <summary>
        /// When checked, the extra button rows and the text grid are collapsed; when unchecked,
        /// both are shown.
        /// </summary>
        private void Click_VerMenos(object sender, RoutedEventArgs e) {
            if (botonVerMenos.IsChecked == true) {
                textoGrid.Visibility = Visibility.Collapsed;
                botoneras.Visibility = Visibility.Collapsed;
            } else {
                textoGrid.Visibility = Visibility.Visible;
                botoneras.Visibility = Visibility.Visible;
            }
        }

        private void botonLupa_Click(object sender, RoutedEventArgs e) {
        }
        private void CargarLupa() {
            VisualCollection visuals = new VisualCollection(Diapocanvas);
            DrawingVisual dv = new DrawingVisual();
            visuals.Add(dv); //Allows Hit Testing
            DrawingContext dc = dv.RenderOpen();
            var bmp = new RenderTargetBitmap((int)Diapocanvas.Width, (int)Diapocanvas.Height, 96, 96, PixelFormats.Default);
            dc.DrawImage(bmp, new Rect(350, 20, Diapocanvas.Width, Diapocanvas.Height));
            dc.Close();
        }
        private void ActivaLupa() {
        }
        private void DesactivaLupa() {
        }

        /// <summary>
        /// The step navigation buttons only forward their id; the controller decides what moving
        /// through the steps means.
        /// </summary>
        private void botonAtras_Click(object sender, RoutedEventArgs e) {
            ActualControlador.ButtonClick(ButtonId.Anterior);
        }
        private void botonAdelante_Click(object sender, RoutedEventArgs e) {
            ActualControlador.ButtonClick(ButtonId.Siguiente);
        }
        private void botonAdelanteFinal_Click(object sender, RoutedEventArgs e) {
            ActualControlador.ButtonClick(ButtonId.SiguienteEnd);
        }
        private void botonDientes_Click(object sender, RoutedEventArgs e) {
            ActualControlador.ButtonClick(ButtonId.Dientes);
        }
        /// <summary>
        /// Events raised on the magnifier are raised again on the drawing canvas, so clicks there
        /// trace as if made on the canvas itself.
        /// </summary>
        private void CanvasLupaMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            Diapocanvas.RaiseEvent(e);
        }
        private void CanvasLupaMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            Diapocanvas.RaiseEvent(e);
        }
        /// <summary>
        /// Wired to Unloaded so that preferences are saved whenever the control leaves the visual
        /// tree.
        /// </summary>
        private void EdEstudioClosed(object sender, EventArgs e) {
            EasyPreferences.Settings.WriteXML();
        }
        private void HiddenControls(Object sender) {
        }
        #endregion Métodos y funcionalidad
        #region Imprescindibles para simular el comportamiento de las demás ventanas
        /// <summary>
        /// Main entry point through which a controller updates the screen. A null visibility flag
        /// leaves its group unchanged. Hiding groupBloq forces Encajar and CerrarCurvas hidden, and
        /// hiding groupEncajar forces the four lock ids hidden. These writes change the caller's
        /// ButtonStates dictionary.
        /// </summary>
        internal void SetSnapShot(EditorSnapShot editorSnapShot, BaseControlador sender) {
            if (editorSnapShot.IsShowBlockUnblock != null) {
                groupBloq.Visibility = editorSnapShot.IsShowBlockUnblock.Value ? Visibility.Visible : Visibility.Collapsed;
                if (groupBloq.Visibility == Visibility.Collapsed) {
                    editorSnapShot.ButtonStates[ButtonId.Encajar] = FlagButtonState._HiddenDisableNotPressed;
                    editorSnapShot.ButtonStates[ButtonId.CerrarCurvas] = FlagButtonState._HiddenDisableNotPressed;
                }
            }
            if (editorSnapShot.IsShowEncajar != null) {
                groupEncajar.Visibility = editorSnapShot.IsShowEncajar.Value ? Visibility.Visible : Visibility.Collapsed;
                if (groupEncajar.Visibility == Visibility.Collapsed) {
                    editorSnapShot.ButtonStates[ButtonId.BloquearPerfiles] = FlagButtonState._HiddenDisableNotPressed;
                    editorSnapShot.ButtonStates[ButtonId.BloquearEstructuras] = FlagButtonState._HiddenDisableNotPressed;
                    editorSnapShot.ButtonStates[ButtonId.BloquearPuntos] = FlagButtonState._HiddenDisableNotPressed;
                    editorSnapShot.ButtonStates[ButtonId.BloquearTodo] = FlagButtonState._HiddenDisableNotPressed;
                }
            }
            // Print and both export buttons are always visible and enabled, whatever the
            // controller reports.
            editorSnapShot.ButtonStates[ButtonId.Imprimir] = FlagButtonState._Visible | FlagButtonState._Enabled;
            editorSnapShot.ButtonStates[ButtonId.CopiarAlPortapeles] = FlagButtonState._Visible | FlagButtonState._Enabled;
            editorSnapShot.ButtonStates[ButtonId.CopiarAlPortapeles1_1] = FlagButtonState._Visible | FlagButtonState._Enabled;
            
            // The undo buttons are set after the snapshot states, so the Undoer has the final say
            // over them.
            ChangeButtonStates(editorSnapShot.ButtonStates);
            SetEnabledOrDisabledUndoButtons();
            ActualizaLabels(editorSnapShot.DescriptionSnapShot);
            MostrarDescripcion_Sonido(editorSnapShot.DescriptionSnapShot);
        }

        /// <summary>
        /// Copies the step title and the five point labels from the snapshot into their text
        /// blocks.
        /// </summary>
        private void ActualizaLabels(DescriptionSnapShot descriptionSnapShot) {
            string label1Text = descriptionSnapShot.Label1;
            string label2Text = descriptionSnapShot.Label2;
            string label3Text = descriptionSnapShot.Label3;
            string label4Text = descriptionSnapShot.Label4;
            string label5Text = descriptionSnapShot.Label5;
            TextFaseActual.Text = descriptionSnapShot.Titulo;
            
            Punto1.Text = label1Text;
            Punto2.Text = label2Text;
            Punto3.Text = label3Text;
            Punto4.Text = label4Text;
            Punto5.Text = label5Text;
        }
        /// <summary>
        /// Shows the loading overlay around the first Initialize; later Loaded events are ignored
        /// through _isLoaded.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e) {
            if (!_isLoaded) {
                Cargando.MostrarVentanaCargando("Cargando editor...");
                Initialize();
                Cargando.OcultarVentanaCargando();
            }
        }
        /// <summary>
        /// Gives the navigation control the radiograph and, when present, the photo with their
        /// image settings. The zeroed settings and AdjustNavigation run only if the images were
        /// initialized.
        /// </summary>
        private void UpdateImages() {
            bool initialized;
            if (_calibratedImageFoto != null)
                initialized = controlNavigation.InicializarImagenes(_calibratedImageRadio.GetOriginalBitmap(), _calibratedImageFoto.GetOriginalBitmap(), _calibratedImageRadio.ImageSettings, _calibratedImageFoto.ImageSettings);
            else
                initialized = controlNavigation.InicializarImagenes(_calibratedImageRadio.GetOriginalBitmap(), null, _calibratedImageRadio.ImageSettings, null);
            if (initialized){
        
                int rotateBy = 0;
                double brandLink = 0, markerSize = 0;
                controlNavigation.SetSetting(brandLink, markerSize, rotateBy);
                controlNavigation.AdjustNavigation(_calibratedImageRadio.ImageSettings);

            }

        }
        /// <summary>
        /// Any arch image that is shown alone is first returned to its saved grid index. The
        /// clicked button's Tag is then shown in the viewer; a button with no Tag yet only performs
        /// that restore.
        /// </summary>
        private void AccesoDirecto_Click(object sender, RoutedEventArgs e)
        {
            Button source = sender as Button;

            if (_previousArcadaPositionInUniformGrid != null)
            {
                Image image = VisorImagenesScroll.Child as Image;
                UniformGrid grid = ArcadasAccesoDirecto.Tag as UniformGrid;
                VisorImagenesScroll.Child = null;
                if (grid != null)
                    grid.Children.Insert((int)_previousArcadaPositionInUniformGrid, image);
                _previousArcadaPositionInUniformGrid = null;               
            }                      
                        
            if (source != null) {
                UIElement content = source.Tag as UIElement;

                if (content != null) {
                    VisorImagenes.Visibility = Visibility.Visible;
                    VisorImagenesScroll.Child = content;
                }
            }

        }

        /// <summary>
        /// Closing works in two levels: if a single arch image is open, it goes back into the grid
        /// and the grid is shown again; otherwise the viewer is hidden. For example, grid, then
        /// image, then close shows the grid, and a second close hides it.
        /// </summary>
        private void CloseVisorImagenes_Click(object sender, RoutedEventArgs e)
        {
            if (_previousArcadaPositionInUniformGrid != null)
            {
                Image image = VisorImagenesScroll.Child as Image;
                UniformGrid grid = ArcadasAccesoDirecto.Tag as UniformGrid;
                VisorImagenesScroll.Child = null;
                if (grid != null)
                    grid.Children.Insert((int)_previousArcadaPositionInUniformGrid, image);
                VisorImagenesScroll.Child = ArcadasAccesoDirecto.Tag as UniformGrid;
                _previousArcadaPositionInUniformGrid = null;
            }
            else
            {
                VisorImagenes.Visibility = Visibility.Collapsed;
            }
            
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before controlNavigation is removed from one parent and inserted into another.
            controlNavigation.PreventDispose = true;
            // Ventana's own parent is the root grid of the markup, which CaseGiocondaMenu wraps in
            // another grid; it is read before Ventana is removed, because Parent is null afterwards.
            Grid ventanaParent = Ventana.Parent as Grid;
            // Maximizing moves the navigation control and the phase texts into Ventana spanning
            // every column, hides the splitter, and stretches Ventana over both rows. Ventana is
            // re-added last so it draws above the shortcut bar and the viewer. Restoring reverses
            // each step and puts Ventana first, so it draws behind them again. The insert indices
            // depend on the child order in the markup.
            if (MaximizeButton.IsChecked.Value)
            {
                NavegadorYFlotantes.Children.Remove(controlNavigation);
                Ventana.Children.Insert(1, controlNavigation);//Lo meto en el Grid.Column="1"

                NavegadorYFlotantes.Children.Remove(TextosFaseBorder);
                Ventana.Children.Insert(2, TextosFaseBorder);//Lo meto en el Grid.Column="1"

                Grid.SetColumnSpan(controlNavigation, 99);
                this.gridSplitter.Visibility = Visibility.Hidden;
                Grid.SetColumnSpan(BotonesPie,2);
                Grid.SetColumn(BotonesPie, 0);
                Grid.SetRow(Ventana, 0);
                Grid.SetRowSpan(Ventana, 2);
                ventanaParent.Children.Remove(Ventana);
                ventanaParent.Children.Add(Ventana);
            }
            else
            {
                Ventana.Children.Remove(controlNavigation);
                NavegadorYFlotantes.Children.Insert(1,controlNavigation);

                Ventana.Children.Remove(TextosFaseBorder);
                NavegadorYFlotantes.Children.Insert(3, TextosFaseBorder);

                this.gridSplitter.Visibility = Visibility.Visible;
                Grid.SetColumnSpan(BotonesPie, 1);
                Grid.SetColumn(BotonesPie, 1);
                Grid.SetRow(Ventana, 1);
                Grid.SetRowSpan(Ventana, 1);
                ventanaParent.Children.Remove(Ventana);
                ventanaParent.Children.Insert(0, Ventana);

            }
        }

        private void Ventana_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool ctrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            bool shift = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

            // Ctrl+Z undoes, while Ctrl+Y or Ctrl+Shift+Z redoes; each works only when its button
            // is enabled. The shift test keeps Ctrl+Shift+Z from also undoing.
            if (ctrl && e.Key == Key.Z && !shift && botonDeshacer.IsEnabled)
            {                
                ActualControlador.ButtonClick(ButtonId.Deshacer);
            }
            if ((ctrl && e.Key == Key.Y && botonHacer.IsEnabled ) || (ctrl && e.Key == Key.Z) && shift && botonHacer.IsEnabled)
            {                
                ActualControlador.ButtonClick(ButtonId.Rehacer);
            }

            // R with any modifiers toggles rotation through the controller.
            if (e.Key == Key.R)
            {
                ActualControlador.ButtonClick(ButtonId.ActivarDesactivarRotacion);
            }
        }

        /// <summary>
        /// Before the past stages are cleared, the expansion of each expander is saved under its
        /// content's type. The content is then detached so the same control can be hosted again as
        /// the current or a past stage.
        /// </summary>
        internal void LoadCurrentStage(UserControl currentControl, int paso) {
            _userControlIsExpanded.Clear();
            foreach (Expander expander in PastStagesPanel.Children.OfType<Expander>()) {
                _userControlIsExpanded.Add(expander.Content.GetType(), expander.IsExpanded);
                expander.Content = null;
            }
            PastStagesPanel.Children.Clear();
            PasoText.Text = currentControl.Tag as string;
            CurrentStageBorder.Child = currentControl;
        }

        Dictionary<Type, bool> _userControlIsExpanded = new Dictionary<Type, bool>();
        /// <summary>
        /// Wraps each past stage in an expander. Its expansion is taken from the state
        /// LoadCurrentStage saved for that control type; types not seen before start collapsed.
        /// </summary>
        internal void LoadPreviousStages(List<UserControl> pastControls) {

            
            
            for (int i = 0; i < pastControls.Count; i++) {
                var control = pastControls[i];
                bool expanded = false;
                if (_userControlIsExpanded.ContainsKey(control.GetType())) {
                    expanded = _userControlIsExpanded[control.GetType()];
                }
                Expander ex = new Expander() {
                    Style = (Style) FindResource("DropdownMenuStyle"),
                    Header = control.Tag as string,
                    Content = control,
                    IsExpanded = expanded
                };
                PastStagesPanel.Children.Add(ex);
            }
        }

        /// <summary>
        /// The cast requires the cephalometry controller to be the active one when the popup's
        /// accept button is clicked.
        /// </summary>
        private void CentricRelationAccept_Click(object sender, RoutedEventArgs e) {
            CephalometryControlador controlador = (CephalometryControlador)ActualControlador;
            controlador.AcceptCentricRelationPopup();
        }

        #endregion Imprescindibles para simular el comportamiento de las demás ventanas

    }
}
