/*
 * Builds the case navigation list. StudyControl shows one study with its thumbnail, an editable
 * name, three NavigationPartStudy buttons, and one TreatmentControl per treatment except ATO; each
 * TreatmentControl carries its own NavigationPartStudy buttons. Every button checks the main
 * window's Case.ActiveStudy, its ActualTreatment and NavigationHeaderExpander.CurrentPanel to dim
 * and colour the active entry. On click a button sets the active study and treatment, then asks
 * GiocondaMainWindow.ShowPanel to open a panel. Renames and deletions mark the case modified, and
 * deletions raise ActualizeCase, which StudyControl relays from its treatments so the host can
 * rebuild the list. TreatmentControl must have Initialize called after construction.
 */
using KayCommonCustomControls = Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda.UserControls
{
    /// <summary>
    /// Interaction logic for NavigationPartStudy.xaml
    /// </summary>
    public partial class NavigationPartStudy : System.Windows.Controls.UserControl
    {
        
        private readonly System.Windows.Media.Brush MouseOverGrid = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFEA700"));
        
        /// <summary>
        /// The panel value as passed in, before the switch below maps it. button_Click compares it
        /// with CurrentPanel and checks it for the Retracer panels.
        /// </summary>
        private readonly Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas _panel;
        
        private readonly GiocondaMainWindow _parentWindow;
        
        private readonly Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study _study;
        
        private readonly Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Treatment _treatment;
        
        /// <summary>
        /// NavigationPartStudy
        /// </summary>
        public NavigationPartStudy(System.Windows.Window parentWindow, Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study study, Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Treatment treatment, Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas panel) {
            this.InitializeComponent();
            // A direct cast, so any window that is not a GiocondaMainWindow throws
            // InvalidCastException here; only a null window reaches the check below.
            _parentWindow = ((GiocondaMainWindow)(parentWindow));
            if ((_parentWindow == null)) {
                throw new System.Exception("No puede pasasrse una ventana nula");
            }
            _panel = panel;
            _study = study;
            _treatment = treatment;
            // Sets the button's icon and title from the panel. Panel values not listed keep the
            // button's defaults.
            switch (panel) {
                case Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas.StudyEdit:
                    this.button.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagene" +
                                "s/iconoImagenes.png"));
                    this.button.Titulo = "Imágenes";
                    break;
                case Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas.Cephalometry:
                case Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas.Retracer:
                    this.button.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagene" +
                                "s/iconoPunto.png"));
                    this.button.Titulo = "Editor";
                    // Only the local parameter is mapped, so Retracer buttons are highlighted
                    // whenever the current panel is Cephalometry, while _panel still holds
                    // Retracer for the click logic.
                    panel = Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas.Cephalometry;
                    break;
                case Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas.Resultados:
                case Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas.RetracerInforme:
                    this.button.Titulo = "Informe";
                    this.button.ToolTip = "Evaluar e imprimir la precisión del trazado";
                    // Inside the report group, retrace treatments get a different title.
                    if (((_treatment != null) 
                                && (_treatment.TreatmentType == Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.TreatmentTypeEnum.Retrazado))) {
                        this.button.Titulo = "Evaluar";
                    }
                    this.button.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;co" +
                                "mponent/img/documento.png"));
                    // RetracerInforme is mapped to Resultados for the highlight check in the same
                    // way.
                    panel = Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas.Resultados;
                    break;
            }
            // The entry counts as active when the current panel matches and an active study
            // exists, and either the active study is this study with no treatment on either side,
            // or the active study's ActualTreatment is non-null and equals this button's
            // treatment. For example, a study-level button (treatment null) on the active study
            // with no treatment selected qualifies.
            if ((((NavigationHeaderExpander.CurrentPanel == panel) 
                        && (_parentWindow.Case.ActiveStudy != null)) 
                        && (((_parentWindow.Case.ActiveStudy == study) 
                        && ((_parentWindow.Case.ActiveStudy.ActualTreatment == null) 
                        && (_treatment == null))) 
                        || ((_parentWindow.Case.ActiveStudy.ActualTreatment != null) 
                        && (_parentWindow.Case.ActiveStudy.ActualTreatment == treatment))))) {
                // The active entry is dimmed, and its background colour depends on the treatment
                // type, or on having no treatment at all.
                this.button.Opacity = 0.5;
                if ((treatment != null)) {
                    if ((treatment.TreatmentType == Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.TreatmentTypeEnum.Crecmiento)) {
                        this.Background = System.Windows.Media.Brushes.Green;
                    }
                    else if ((treatment.TreatmentType == Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.TreatmentTypeEnum.Retrazado)) {
                        this.Background = System.Windows.Media.Brushes.DarkBlue;
                    }
                    else {
                        this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFB61A1A"));
                    }
                }
                else {
                    this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF2DA3DD"));
                }
            }
            // Study-level buttons, which have no treatment, use a fixed height of 30.
            if ((treatment == null)) {
                this.Height = 30;
            }
        }
        
        /// <summary>
        /// Opens the panel this button stands for, unless it is already the active one.
        /// </summary>
        private void button_Click(object sender, System.Windows.RoutedEventArgs e) {
            // The same active-entry test as in the constructor, but it uses the unmapped _panel.
            // For example, a Retracer button never matches here, because CurrentPanel is compared
            // with Retracer rather than Cephalometry.
            if ((((NavigationHeaderExpander.CurrentPanel == this._panel) 
                        && (this._parentWindow.Case.ActiveStudy != null)) 
                        && (((this._parentWindow.Case.ActiveStudy == this._study) 
                        && ((this._parentWindow.Case.ActiveStudy.ActualTreatment == null) 
                        && (this._treatment == null))) 
                        || ((this._parentWindow.Case.ActiveStudy.ActualTreatment != null) 
                        && (this._parentWindow.Case.ActiveStudy.ActualTreatment == this._treatment))))) {
                // Clicking the entry that is already active only collapses the header expander and
                // opens nothing.
                NavigationHeaderExpander.LastInstance.IsExpanded = false;
                return;
            }
            if ((this._study != null)) {
                // The study is set first, because the next lines write ActualTreatment on whatever
                // ActiveStudy is now.
                this._parentWindow.ActiveStudy = this._study;
            }
            if ((this._treatment != null)) {
                this._parentWindow.ActiveStudy.ActualTreatment = this._treatment;
            }
            else {
                // Clearing the treatment makes a study-level click return the study to its state
                // with no treatment selected.
                this._parentWindow.ActiveStudy.ActualTreatment = null;
            }
            // The retrace panels receive the treatment itself as their argument, not the case.
            if (((this._panel == KayCommonCustomControls.PanelesVentanas.Retracer) 
                        || (this._panel == KayCommonCustomControls.PanelesVentanas.RetracerInforme))) {
                this._parentWindow.ShowPanel(((this._panel == KayCommonCustomControls.PanelesVentanas.Retracer) ? KayCommonCustomControls.PanelesVentanas.MenuCefalometria : KayCommonCustomControls.PanelesVentanas.MenuImpresion), _treatment);
                return;
            }
            // A button with no study opens the case introduction for the whole case.
            if ((this._study == null)) {
                this._parentWindow.ShowPanel(KayCommonCustomControls.PanelesVentanas.MenuEditorCaso, _parentWindow.Case);
            }
            else if (((this._panel == KayCommonCustomControls.PanelesVentanas.StudyEdit) 
                        && ((this._study.Configuration == null) 
                        || !System.Linq.Enumerable.Any(_study.Configuration.Reports)))) {
                this._parentWindow.ShowPanel(KayCommonCustomControls.PanelesVentanas.MenuSeleccionConfiguraciones, KayCommonCustomControls.PanelesVentanas.DetallesWindow);
            }
            else {
                // All other panels receive the study's parent case. The study they show comes from
                // the ActiveStudy set above.
                this._parentWindow.ShowPanel(((this._panel == KayCommonCustomControls.PanelesVentanas.StudyEdit) ? KayCommonCustomControls.PanelesVentanas.MenuSeleccionImagenesEstudio : ((this._panel == KayCommonCustomControls.PanelesVentanas.Cephalometry) ? KayCommonCustomControls.PanelesVentanas.MenuCefalometria : KayCommonCustomControls.PanelesVentanas.MenuImpresion)), _study.ParentCase);
            }

        }
    }
}

namespace Zenvidor.Panacea.Gioconda.UserControls
{
    /// <summary>
    /// Interaction logic for StudyControl.xaml
    /// </summary>
    public sealed partial class StudyControl : System.Windows.Controls.UserControl
    {
        
        private readonly System.Windows.Window _parentWindow;
        
        /// <summary>
        /// Public, so code that holds the control can reach the study it displays.
        /// </summary>
        public readonly Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study _study;
        
        /// <summary>
        /// StudyControl
        /// </summary>
        public StudyControl(System.Windows.Window parentWindow, Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study study) {
            this.InitializeComponent();
            this._parentWindow = parentWindow;
            this._study = study;
            // A safe cast, so main is null for any other window type, and the selection check at
            // the end treats the study as not active.
            GiocondaMainWindow main = parentWindow as GiocondaMainWindow;
            this.TituloCabecera.TextChanged -= TituloCabecera_TextChanged;
            this.TituloCabecera.Text = study.Name;
            this.TituloCabecera.TextChanged += TituloCabecera_TextChanged;
            // Appends the formatted main-image date and the patient's age at that date to the
            // secondary title.
            this.TituloCabecera1.Text = (" - " 
                        + (Commons.GlobalCommonFunctions.GetFechaChula(study.MainImageDate) + (" | " 
                        + study.ParentCase.Patient.Age(study.MainImageDate))));
            // When the application properties hold a "Clinics" entry, the clinic name and the
            // prescriptor's Clave are put before the date and age text.
            if (System.Windows.Application.Current.Properties.Contains("Clinics")) {
                this.TituloCabecera1.Text = (this._study.ClinicName + (" | " 
                            + (this._study.Prescriptor.Clave + this.TituloCabecera1.Text)));
            }
            // All three buttons pass a null treatment, so they act on the study as a whole.
            NavigationPartStudy studyPart = new NavigationPartStudy(parentWindow, this._study, null, KayCommonCustomControls.PanelesVentanas.StudyEdit);
            this.ButtonsNavigation.Children.Add(studyPart);
            NavigationPartStudy imagePart = new NavigationPartStudy(parentWindow, this._study, null, KayCommonCustomControls.PanelesVentanas.Cephalometry);
            this.ButtonsNavigation.Children.Add(imagePart);
            NavigationPartStudy resultPart = new NavigationPartStudy(parentWindow, this._study, null, KayCommonCustomControls.PanelesVentanas.Resultados);
            this.ButtonsNavigation.Children.Add(resultPart);
            // With no main image, the editor and report buttons are disabled, not hit-testable,
            // and shown with the plain arrow cursor instead of the hand set in the XAML.
            if ((study.MainImage == null)) {
                imagePart.IsHitTestVisible = false;
                resultPart.IsHitTestVisible = false;
                imagePart.IsEnabled = false;
                resultPart.IsEnabled = false;
                imagePart.Cursor = System.Windows.Input.Cursors.Arrow;
                imagePart.button.Titulo = "(Editor (Sin Rx";
                resultPart.Cursor = System.Windows.Input.Cursors.Arrow;
                resultPart.button.Titulo = "(Informe (Sin Rx";
            }
            else {
                imagePart.IsEnabled = true;
                // The report stays disabled while the cephalometry StudyState is below Done. Done
                // or a later state enables it.
                if ((study.Cephalometry.StudyState < Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.StudyState.Done)) {
                    resultPart.IsHitTestVisible = false;
                    resultPart.IsEnabled = false;
                    resultPart.Cursor = System.Windows.Input.Cursors.Arrow;
                    resultPart.button.Titulo = "Estudio incompleto";
                }
                else {
                    resultPart.IsEnabled = true;
                }
            }
            if ((study.MainImage != null)) {
                // A failed thumbnail load shows an error message but does not stop construction,
                // so the entry still appears without a picture.
                try {
                    this.imagePrincipal.Source = study.MainImage.GetThumbnail(study.IdClinic, 2048, 100);
                }
                catch {
                    System.Windows.CustomMessage.Show("Error al cargar la imagen", "Se ha producido un error al cargar la imagen." 
                                    + "\nCompruebe que la imagen no ha sido eliminada", System.Windows.MessageBoxButton.OK, System.Windows.CustomMessageType.Error);
                }
            }
            // ATO treatments are left out of the list. Every other treatment gets its own row,
            // whose deletion event is relayed to this control's ActualizeCase.
            foreach (Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Treatment treatment in study.GetTreatmentsList()) {
                if ((treatment.TreatmentType == Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.TreatmentTypeEnum.OriginalPreRelacionCentrica)) {
                    continue;
                }
                TreatmentControl treatmentControl = new TreatmentControl();
                treatmentControl.Initialize(parentWindow, treatment);
                treatmentControl.ActualizeCase += OnActualizeCase;
                this.TreatmensPanel.Children.Add(treatmentControl);
            }
            // The border is drawn black for the active study. Other studies get a light grey
            // border and lose the drop shadow.
            if ((((main != null) 
                        && (main.Case != null)) 
                        && ((main.Case.ActiveStudy != null) 
                        && (main.Case.ActiveStudy == study)))) {
                this.SelectedBorder.BorderBrush = System.Windows.Media.Brushes.Black;
            }
            else {
                this.SelectedBorder.BorderBrush = System.Windows.Media.Brushes.LightGray;
                this.SelectedBorder.Effect = null;
            }
        }
        
        /// <summary>
        /// Raised after a study or one of its treatments is deleted, so the host can rebuild the
        /// navigation list.
        /// </summary>
        public event CaseHandler ActualizeCase;
        
        public event System.EventHandler ExportStudyToGio;
        
        private void ExportaAOtroGio_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Copying the event to a local means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            var handler = ExportStudyToGio;
            if ((handler != null)) {
                handler(this, e);
            }
        }
        
        /// <summary>
        /// Deletes the study after a Yes/No confirmation. Any other answer leaves everything
        /// unchanged.
        /// </summary>
        private void ButtonEliminar_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.MessageBoxResult dialogResult = System.Windows.CustomMessage.Show("Va eliminar el estudio", "Se perderan todos los datos del mismo, ¿Desea continuar?", System.Windows.MessageBoxButton.YesNo, System.Windows.CustomMessageType.Pregunta);
            if ((dialogResult == System.Windows.MessageBoxResult.Yes)) {
                bool changueActiveStudy = false;
                GiocondaMainWindow main = ((GiocondaMainWindow)(this._parentWindow));
                // Whether the deleted study was active is recorded before removal, because
                // afterwards it can no longer be compared with the active study. The case screen
                // lists every study, so it is shown again also when it is the current panel.
                if (((main.ActiveStudy == this._study) 
                            || (NavigationHeaderExpander.CurrentPanel == KayCommonCustomControls.PanelesVentanas.MenuEditorCaso))) {
                    changueActiveStudy = true;
                }
                main.Case.RemoveStudy(this._study);
                main.IsModifiedCase = true;
                // Listeners rebuild the list before the details panel is shown, so a deleted
                // active study is never left on screen.
                this.OnActualizeCase();
                if (changueActiveStudy) {
                    main.ShowPanel(KayCommonCustomControls.PanelesVentanas.MenuEditorCaso, main.Case);
                }
            }
        }
        
        private void OnActualizeCase() {
            var handler = ActualizeCase;
            if ((handler != null)) {
                handler();
            }
        }
        
        /// <summary>
        /// Every edit of the title is written straight to the study's Name and marks the case
        /// modified, so renaming needs no separate save step.
        /// </summary>
        private void TituloCabecera_TextChanged(object sender, System.EventArgs e) {
            this._study.Name = (sender as KayCommonCustomControls.TextBlockSampled).Text;
            ((GiocondaMainWindow)(this._parentWindow)).IsModifiedCase = true;
        }
        
        /// <summary>
        /// Starts a new retrace of this study: creates a retrace treatment under the current OS
        /// user name, clears its cephalometry, adds it to the study, makes the study and the new
        /// treatment active, and opens the Cephalometry editor on it.
        /// </summary>
        private void ButtonRetrazar_Click(object sender, System.Windows.RoutedEventArgs e) {
            GiocondaMainWindow main = ((GiocondaMainWindow)(this._parentWindow));
            // A loading window covers the work and is hidden after the editor panel is shown.
            KayCommonCustomControls.Cargando.MostrarVentanaCargando("Preparando para duplicar retrazar...");
            Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Treatment ato = new Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Treatment(this._study, System.Environment.UserName, Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.TreatmentTypeEnum.Retrazado);
            ato.Cephalometry.Clean();
            this._study.AddTreatment(ato);
            main.IsModifiedCase = true;
            main.Case.ActiveStudy = this._study;
            // Set after ActiveStudy so the new treatment becomes the study's current one before
            // the panel opens.
            this._study.ActualTreatment = ato;
            main.ShowPanel(KayCommonCustomControls.PanelesVentanas.MenuCefalometria, ato);
            KayCommonCustomControls.Cargando.OcultarVentanaCargando();
        }
    }
}

namespace Zenvidor.Panacea.Gioconda.UserControls
{
    /// <summary>
    /// Interaction logic for TreatmentControl.xaml
    /// </summary>
    public partial class TreatmentControl : System.Windows.Controls.UserControl
    {
        
        /// <summary>
        /// Set only by Initialize. Until then the delete handler has no treatment or window to work
        /// with.
        /// </summary>
        private Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Treatment _treatment;
        
        private System.Windows.Window _parentWindow;
        
        /// <summary>
        /// TreatmentControl
        /// </summary>
        public TreatmentControl() {
            this.InitializeComponent();
        }
        
        public event CaseHandler ActualizeCase;
        
        /// <summary>
        /// Fills in the row for one treatment: a dated title, navigation buttons chosen by
        /// treatment type, colours, and the selection border.
        /// </summary>
        public void Initialize(System.Windows.Window parentWindow, Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Treatment treatment) {
            this._parentWindow = parentWindow;
            this._treatment = treatment;
            GiocondaMainWindow main = parentWindow as GiocondaMainWindow;
            this.TituloCabecera.Text = (Commons.GlobalCommonFunctions.GetFechaChula(treatment.Date) + (" | " + treatment.Name));
            // Every treatment gets an editor button, created with the treatment's parent study so
            // a click also switches the active study.
            NavigationPartStudy parteTratamiento1 = new NavigationPartStudy(parentWindow, treatment.Parent, treatment, KayCommonCustomControls.PanelesVentanas.Retracer);
            this.ButtonsNavigation.Children.Add(parteTratamiento1);
            // Treatment and STO types get a report button here. Retrace types get theirs in their
            // own branch below, and growth types have only the editor button.
            if (((treatment.TreatmentType == Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.TreatmentTypeEnum.VTO) 
                        || (treatment.TreatmentType == Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.TreatmentTypeEnum.STO))) {
                NavigationPartStudy parteTratamiento2 = new NavigationPartStudy(parentWindow, treatment.Parent, treatment, KayCommonCustomControls.PanelesVentanas.RetracerInforme);
                this.ButtonsNavigation.Children.Add(parteTratamiento2);
            }
            if ((treatment.TreatmentType == Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.TreatmentTypeEnum.Crecmiento)) {
                this.nubeRoja.Visibility = System.Windows.Visibility.Collapsed;
                this.nubeVerde.Visibility = System.Windows.Visibility.Visible;
                // The total growth years are appended only when that key is present. A stored null
                // counts as 0, and N2 gives two decimals, so 2.5 is shown as " (2.50)" with the
                // current culture's decimal separator.
                if (treatment.Values.ContainsKey(Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.CrecimientoValueType.Crecimiento)) {
                    double years = (((double?)(treatment.Values[Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.CrecimientoValueType.Crecimiento])) ?? 0);
                    this.TituloCabecera.Text = (this.TituloCabecera.Text + (" (" + (years.ToString("N2") + ")")));
                }
                this.TituloCabecera.Foreground = System.Windows.Media.Brushes.Green;
                this.TipoTreatment.Text = "Crecimiento:  ";
            }
            else if ((treatment.TreatmentType == Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.TreatmentTypeEnum.VTO)) {
                this.TituloCabecera.Foreground = System.Windows.Media.Brushes.DarkRed;
            }
            else if ((treatment.TreatmentType == Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.TreatmentTypeEnum.STO)) {
                this.TituloCabecera.Foreground = System.Windows.Media.Brushes.DarkRed;
                this.TipoTreatment.Text = "STO:  ";
            }
            else if ((treatment.TreatmentType == Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.TreatmentTypeEnum.Retrazado)) {
                this.nubeRoja.Visibility = System.Windows.Visibility.Hidden;
                this.TituloCabecera.Foreground = System.Windows.Media.Brushes.DarkBlue;
                this.TipoTreatment.Text = "Retrazado:  ";
                NavigationPartStudy parteTratamiento2 = new NavigationPartStudy(parentWindow, treatment.Parent, treatment, KayCommonCustomControls.PanelesVentanas.RetracerInforme);
                this.ButtonsNavigation.Children.Add(parteTratamiento2);
            }
            // Must come after the type branches, because the selected border reuses the title's
            // foreground colour, so an active growth row gets a green border.
            if (((((main != null) 
                        && (main.Case != null)) 
                        && ((main.Case.ActiveStudy != null) 
                        && ((main.Case.ActiveStudy.ActualTreatment != null) 
                        && (main.Case.ActiveStudy.ActualTreatment == treatment)))))) {
                this.SelectedBorder.BorderBrush = this.TituloCabecera.Foreground;
            }
            else {
                this.SelectedBorder.BorderBrush = System.Windows.Media.Brushes.LightGray;
                this.SelectedBorder.Effect = null;
            }
        }
        
        /// <summary>
        /// Deletes this treatment after confirmation. The dialog title is built from TipoTreatment
        /// without its last three characters, so "STO:  " becomes "STO".
        /// </summary>
        private void ButtonEliminar_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.MessageBoxResult dialogResult = System.Windows.CustomMessage.Show(("Va a eliminar un " + this.TipoTreatment.Text.Remove((this.TipoTreatment.Text.Length - 3))), "Se perderan todos los datos del mismo, ¿Desea continuar?", System.Windows.MessageBoxButton.YesNo, System.Windows.CustomMessageType.Pregunta);
            if ((dialogResult == System.Windows.MessageBoxResult.Yes)) {
                bool changueActiveStudy = false;
                GiocondaMainWindow main = ((GiocondaMainWindow)(this._parentWindow));
                // If this treatment is the active study's current one, it is cleared before
                // removal so the study does not keep pointing at a deleted treatment.
                if (((main.Case.ActiveStudy != null) 
                            && (main.Case.ActiveStudy.ActualTreatment == this._treatment))) {
                    changueActiveStudy = true;
                    main.Case.ActiveStudy.ActualTreatment = null;
                }
                // The owning study is found again in the case by Id rather than by reference.
                // First throws InvalidOperationException if no study in the case has that Id.
                System.Linq.Enumerable.First(main.Case.GetStudiesList(), study => (study.Id == this._treatment.Parent.Id)).RemoveTreatment(this._treatment);
                main.IsModifiedCase = true;
                this.OnActualizeCase();
                if (changueActiveStudy) {
                    // Only when the deleted treatment was the active one is the view sent back to
                    // the case details.
                    main.ShowPanel(KayCommonCustomControls.PanelesVentanas.MenuEditorCaso, main.Case);
                }
            }
        }
        
        private void OnActualizeCase() {
            var handler = ActualizeCase;
            if ((handler != null)) {
                handler();
            }
        }
    }
}

namespace Zenvidor.Panacea.Gioconda.UserControls
{
    /// <summary>
    /// Signature of the parameterless ActualizeCase events that study and treatment rows raise
    /// after a deletion.
    /// </summary>
    public delegate void CaseHandler();
    
    public delegate void ExpanderHandler(bool isExpanded, Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study study);
    
    /// <summary>
    /// Takes a patient id and the ids of explorations already loaded, and returns a Case.
    /// </summary>
    public delegate Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Case ReloadAllStudiesForPatient(int idPatient, int[] alreadyLoadedExploration);
}

namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// The optional flag defaults to true when callers omit it.
    /// </summary>
    public delegate System.Collections.Generic.List<Zenvidor.Panacea.Gioconda.FenraNix.Ficha> GetFichasEvent(Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Case caso, bool isDeleteVisiBle = true);
}

namespace Zenvidor.Panacea.Gioconda.ModulesCommons
{
    public delegate void VoidHandler();
    
    /// <summary>
    /// Takes a Guid patient identifier and a text.
    /// </summary>
    public delegate void InvitarSaludHandler(System.Guid gestionaIdPaciente, string text);
}
