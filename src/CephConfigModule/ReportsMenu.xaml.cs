/*
 * Lists every current cephalometric report from the model into three wrap panels, sorted by
 * trimmed name. Special reports (VTO, STO, growth) go to one panel, superposition reports to
 * another, and the rest to the standard panel. Clicking a report button records it as
 * _clickedButton and positions the floating adjustment panel over it. The panel's edit/view,
 * duplicate, delete and export buttons then act on that button's report. Editing or creating
 * builds a sample Case around a one-report Configuration, assigned through ExampleCase, whose
 * setter fills the cephalometry, and hands it to the parent window before switching panel. Static
 * fields are shared with the static save, finalize and cancel handlers; _parentWindow is assigned
 * only in InitializeHeader, so every member that dereferences it relies on that call having run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Entity = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Entity;
using Study = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study;
using DistinctivePointEntity = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.DistinctivePointEntity;
using StructureEntity = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.StructureEntity;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using Report = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
    /// <summary>
    /// Lógica de interacción para ReportsMenu.xaml
    /// </summary>
    public partial class ReportsMenu
    {
        /// <summary>
        /// Set by MostralOpciones_Cefalometria when the clicked report is VTO or STO (not growth)
        /// and reset in Initialize; button_edicion_Click reads it to pick the VTO configurator
        /// instead of the attributes configurator.
        /// </summary>
        public static bool _isEditVTO = false;
        /// <summary>
        /// Backing field for ExampleCase; static, so the sample case survives across menu instances
        /// and is visible to the static handlers.
        /// </summary>
        static private Case _exampleCase;
        /// <summary>
        /// Static so the static handlers (BackWithoutSave, FinalizeReport_ActionClick,
        /// SaveReport_ActionClick) can reach the window.
        /// </summary>
        static private GiocondaMainWindow _parentWindow;
        /// <summary>
        /// Created lazily by the NavegacionPasosAnalsis getter.
        /// </summary>
        static private NavegacionPasosAnalisis _navegacionPasosAnalsis;
        /// <summary>
        /// The report button whose options panel is open; the adjustment panel handlers read its
        /// Report and call Release on it when they finish.
        /// </summary>
        private ReportButton _clickedButton;
        /// <summary>
        /// One transform instance reused for every placement of the adjustment panel, so each click
        /// only updates X and Y.
        /// </summary>
        private readonly TranslateTransform _ajustePanelPosition = new TranslateTransform();


        /// <summary>
        /// Gets and sets the report being edited
        /// </summary>
        public static Report EditingReport { get; set; }
        /// <summary>
        /// The sample case shown while a report is edited or viewed; assigning it also populates it
        /// from its first report.
        /// </summary>
        public static Case ExampleCase
        {
            get
            {
                return _exampleCase;
            }

            // Assigning null only clears the field; a non-null case has its first study's
            // cephalometry filled with the sample points and structures of that study's first
            // report. Callers in this file always pass a case built from a configuration holding
            // exactly one report, so Reports[0] is EditingReport.
            private set
            {
                _exampleCase = value;
                if (_exampleCase == null) return;

                #region Inicilizar estudio al abrirlo

                // Dependant recalculation is switched off while entities are added one at a time,
                // done once explicitly after everything is in place, and switched back on at the
                // end of the setter.
                Entity.CalculateDependants = false;
                _exampleCase.Id = Guid.Empty;
                Study activeStudy = _exampleCase.GetStudiesList().First();
                Report currentReport = activeStudy.Configuration.Reports[0];

                //Añadir los puntos

                foreach (NewDistinctivePoint distinctivePoint in currentReport.GetDependants<NewDistinctivePoint>())
                {
                    // Each distinctive point is placed at the report's stored sample position,
                    // unlinked.
                    var distinctivePointEntity = new DistinctivePointEntity(
                        distinctivePoint,
                        distinctivePoint.SamplePosition,
                        activeStudy.Cephalometry) {IsLinked = false};

                    activeStudy.Cephalometry.AddDistinctivePointEntity(distinctivePointEntity, false);
                }

                //Añadir las estructuras
                foreach (StructureDraw structureDraw in currentReport.GetDependants<StructureDraw>())
                {
                    StructureEntity structureEntity;
                    // Structures without a script are built from their stored sample point
                    // collection; scripted ones are built from the cephalometry and receive the
                    // stored sample control points only when these exist.
                    if (string.IsNullOrEmpty(structureDraw.NewStructure.Script))
                    {
                        structureEntity =
                            new StructureEntity(structureDraw, structureDraw.NewStructure.SamplePointCollection,
                                activeStudy.Cephalometry);
                    }
                    else
                    {
                        structureEntity = new StructureEntity(structureDraw, activeStudy.Cephalometry);
                        if (structureDraw.NewStructure.SampleControlPoints != null)
                        {
                            structureEntity.ControlPoints = structureDraw.NewStructure.SampleControlPoints;
                        }
                    }
                    activeStudy.Cephalometry.AddStructureEntitiy(structureEntity);
                }

                // Runs once after all points and structures are added, since the global flag
                // suppressed per-entity recalculation.
                activeStudy.Cephalometry.CalculatePointDependants();

                // Calibrated images are generated for the main X-ray and, if present, the main
                // photo only when the report has a projection.
                if (currentReport.Projection != null)
                {
                    ImageTypeData.GenerateCalibratedImage(currentReport.Projection.MainRx, false);
                    if (currentReport.Projection.MainPhoto != null)
                    {
                        ImageTypeData.GenerateCalibratedImage(currentReport.Projection.MainPhoto, false);
                    }
                }

                // The sample patient takes the sex and race stored on the report.
                _exampleCase.Patient.Sex = CaseCommonFunctions.ConvertNewSexo(currentReport.SexPatient);
                _exampleCase.Patient.Race = CaseCommonFunctions.ConvertNewRaze(currentReport.RazePatient);
                // DateTime.MinValue is treated as "no birth date stored" and replaced by the
                // current time.
                if (currentReport.FechaNacimientoPatient == DateTime.MinValue)
                {
                    _exampleCase.Patient.BirthDay = DateTime.Now;
                }
                else
                {
                    _exampleCase.Patient.BirthDay = currentReport.FechaNacimientoPatient;
                }

                Entity.CalculateDependants = true;

                #endregion
            }
        }

        /// <summary>
        /// Edit and view share button_edicion_Click; MostralOpciones_Cefalometria shows only one of
        /// the two, depending on ReadOnly. Every subscription made here is removed again in
        /// Dispose.
        /// </summary>
        public ReportsMenu(ModulesCommons.GiocondaWindow parentWindow)
        {
            InitializeComponent();
            AjustePanel.Button_Edition.Click += button_edicion_Click;
            AjustePanel.Button_Duplicar.Click += button_duplicar_Click;
            AjustePanel.Button_Erase.Click += button_erase_Click;
            AjustePanel.Button_Visualizar.Click += button_edicion_Click;
            AjustePanel.Button_Exportar.Click += button_exportar_Click;
            IsDefault = true;
        }

        //Se oculta el botón de configuración
        bool _isCabeceraDBO = false;
        /// <summary>
        /// Stores the value and rebuilds the header at once: true selects the plain sub-header,
        /// false selects the one carrying the prescriber configuration labels and the 150-wide
        /// action button.
        /// </summary>
        public bool IsHiddenBotonConfiguracionReports
        {
            set
            {
                _isCabeceraDBO = value;
                InitializeHeader();
            }
        }

        /// <summary>
        /// Created on first read with whatever _parentWindow holds at that moment, then reused for
        /// every later read.
        /// </summary>
        public static NavegacionPasosAnalisis NavegacionPasosAnalsis
        {
            get
            {
                if (_navegacionPasosAnalsis == null)
                {
                    _navegacionPasosAnalsis = new NavegacionPasosAnalisis(_parentWindow);
                }
                return _navegacionPasosAnalsis;
            }
        }

        public event VoidHandler ChangeConfiguration;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot lead to invoking null.
        /// </summary>
        public void OnChangeConfiguration()
        {
            VoidHandler change = ChangeConfiguration;
            if (change != null)
            {
                change();
            }
        }

        /// <summary>
        /// Assigned as the header action in InitializeHeader; opens the prescriber configurator
        /// panel.
        /// </summary>
        private void Header_ActionClick(object sender)
        {
            _parentWindow.ShowPanel(PanelesVentanas.Panel_Configurador_Prescriptores, null);
        }

        /// <summary>
        /// Resets editing state and rebuilds all three report lists from the model; duplicate,
        /// delete and import call it again to refresh. The panels are cleared first so repeated
        /// calls do not stack duplicate buttons. Setting ExampleCase to null only clears it,
        /// because the setter returns early on null.
        /// </summary>
        public override void Initialize()
        {
            _parentWindow.IsTaxonomies = true;
            _isEditVTO = false;
            base.Initialize();
            _parentWindow.Case = null;
            ExampleCase = null;
            AjustePanel.Visibility = Visibility.Hidden;
            //Borramos los required anteriores
            WrapPanel_Estudios.Children.Clear();
            WrapPanel_Especiales.Children.Clear();
            WrapPanel_Superposiciones.Children.Clear();
            // The loading window is hidden in the finally block, so it closes even if loading the
            // model or building a button throws.
            Cargando.MostrarVentanaCargando("Cargando modelo actualizado");
            try
            {
                // Names are trimmed and compared case-insensitively in the current culture, so "
                // beta" sorts after "Alpha".
                foreach (Report report in NewGiocondaModel.GetNewGiocondaModel(false, true).GetCurrentReports().OrderBy(e => e.Name.Trim(), StringComparer.CurrentCultureIgnoreCase))
                {
                    //OMIT DE AUXILIAR LATERAL
                    if(report.Guid.Equals(NewGiocondaModel.AuxiliarLateralGuid))
                        continue;
                    // Every button routes its click to MostralOpciones_Cefalometria, which opens
                    // the options panel for it.
                    var report_button = new ReportButton();
                    report_button.Initialize(report);
                    report_button.ClickReport += MostralOpciones_Cefalometria;

                    // The checks run in order: the VTO, STO and growth GUIDs are special, whatever
                    // else they contain. Next comes superposition, by flag or by any sketch
                    // element that has both a superposition point and a reference line. Everything
                    // else is standard and gets its name as tooltip.
                    if (report.Guid == NewGiocondaModel.VTOGuid || report.Guid == NewGiocondaModel.STOGuid || report.Guid == NewGiocondaModel.CrecimientoGuid)
                    {
                        report_button.ReportType = ReportType.VTO;
                        WrapPanel_Especiales.Children.Add(report_button);
                    }
                    else if (report.IsSuperPosition || report.GetDependants<SketchElement>().Any(e1 => e1.SuperpositionNewDistintivePoint != null && e1.SuperpositionReferenceLineDraw != null))
                    {
                        // Sets the flag on the in-memory report, so a report detected only through
                        // its sketch elements is afterwards treated as a superposition.
                        report.IsSuperPosition = true;
                        report_button.ReportType = ReportType.Superposition;
                        WrapPanel_Superposiciones.Children.Add(report_button);
                    }
                    else
                    {
                        report_button.ReportType = ReportType.Normal;
                        report_button.ToolTip = report.Name;
                        WrapPanel_Estudios.Children.Add(report_button);
                    }
                }
            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }
        }

        /// <summary>
        /// Removes the handlers attached in the constructor, puts the header action button back to
        /// width 120 and clears the header delegates set by InitializeHeader.
        /// </summary>
        public override void Dispose()
        {
            AjustePanel.Button_Duplicar.Click -= button_duplicar_Click;
            AjustePanel.Button_Erase.Click -= button_erase_Click;
            AjustePanel.Button_Edition.Click -= button_edicion_Click;
            AjustePanel.Button_Visualizar.Click -= button_edicion_Click;
            AjustePanel.Button_Exportar.Click -= button_exportar_Click;

            _parentWindow.Header.ActionEvviFenHeader.Width = 120;
            _parentWindow.Header.ActionClick = null;
            _parentWindow.Header.SaveReportClick = null;
        }

        /// <summary>
        /// Clones the clicked report, prefixes its name, e.g. "Steiner" becomes "Copia de Steiner",
        /// saves it to the model and rebuilds the lists. The duplicate button is visible for
        /// read-only reports too, so default reports can be copied and then edited.
        /// </summary>
        private void button_duplicar_Click(object sender, RoutedEventArgs e)
        {
            Cargando.MostrarVentanaCargando("Duplicando...");
            //Creamos el nuevo report object
            var report = (Report)_clickedButton.Report.Clone();
            report.Name = "Copia de " + report.Name;

            NewGiocondaModel.AddReportAndSaveModel(report, null);

            Initialize();
            _clickedButton.Release();
            AjustePanel.Visibility = Visibility.Hidden;
            Cargando.OcultarVentanaCargando();
        }

        /// <summary>
        /// Read-only reports are refused with an information message; any other report is deleted
        /// from the model and the lists rebuilt, but only after a Yes in the confirmation. In every
        /// case the clicked button is released and the panel hidden.
        /// </summary>
        private void button_erase_Click(object sender, RoutedEventArgs e)
        {

            if (_clickedButton.Report.ReadOnly == false)
            {
                MessageBoxResult result = CustomMessage.Show(
                        "Va a eliminar el Análisis", "¿Desea continuar?",
                        MessageBoxButton.YesNo, CustomMessageType.Warning);
                if (result == MessageBoxResult.Yes)
                {
                    Cargando.MostrarVentanaCargando("Borrando...");
                    NewGiocondaModel.DeleteReportAndSavelModel(_clickedButton.Report.Guid);

                    Initialize();
                    Cargando.OcultarVentanaCargando();
                }
            }
            else
            {
                MessageBoxResult result =
                    CustomMessage.Show("Este analisis no se puede eliminar.", "Es un analisis por defecto.",
                    MessageBoxButton.OK, CustomMessageType.Information);
            }
            _clickedButton.Release();
            AjustePanel.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Opens the clicked report for editing, or for viewing when read-only. It becomes
        /// EditingReport and is wrapped in a new sample case, whose setter fills in the sample
        /// geometry. The case is given the report's main image date and set on the parent window
        /// before the configurator panel is shown.
        /// </summary>
        private void button_edicion_Click(object sender, RoutedEventArgs e)
        {
            Cargando.MostrarVentanaCargando("Cargando...");
            Report report = _clickedButton.Report;

            EditingReport = report;

            var configuration = new Models.NewTaxonomy.Configuration();
            configuration.Reports.Add(EditingReport);

            ExampleCase = new Case(configuration, DateTime.Now, "Sample Case", new Patient());
            ExampleCase.ActiveStudy.MainImageDate = EditingReport.FechaMainImagen;

            _parentWindow.Case = ExampleCase;
            // VTO and STO reports open the VTO configurator; every other report, growth included,
            // opens the attributes configurator.
            if (_isEditVTO)
            {
                ShowOtherPanel(false, PanelesVentanas.MenuCephConfCeph);
            }
            else
            {
                ShowOtherPanel(false, PanelesVentanas.MenuCephConfProjection);
            }
            Cargando.OcultarVentanaCargando();
        }

        /// <summary>
        /// Writes the clicked report to a .rpt file picked by the user. Serialization works on the
        /// static GiocondaElement.FullElements, so the current entries are copied first and put
        /// back in the finally block, whether the export succeeds, is cancelled or fails.
        /// </summary>
        private void button_exportar_Click(object sender, RoutedEventArgs e)
        {
            var exceptions = new List<Exception>();
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            if (_clickedButton != null)
            {
                Report report = _clickedButton.Report;
                _clickedButton.Release();

                //Guardar la referencia de los full elements actuales
                var currentFullElements = new Dictionary<Guid, GiocondaElement>(GiocondaElement.FullElements);

                try
                {
                    saveFileDialog.Filter = "Cefalometrias files (*.rpt)|*.rpt";
                    saveFileDialog.FileName = report.Name;
                    saveFileDialog.AddExtension = true;
                    saveFileDialog.FilterIndex = 2;
                    saveFileDialog.RestoreDirectory = true;
                    saveFileDialog.OverwritePrompt = true;
                    saveFileDialog.Title = "Exportar cefalometría (.rpt)";

                    //Muestra la ventana del saveDialog
                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        //Limpiar los elementos que se exportan
                        GiocondaElement.FullElements.Clear();

                        string fileName = saveFileDialog.FileName;
                        //Guardar la serialización en la nueva ruta

                        GiocondaElementDescriptor.FullElements.Clear();
                        // The clone is given back the source report's Guid before serialization,
                        // so the written file carries the original identity.
                        var newReport = report.Clone() as Report;
                        newReport.Guid = report.Guid;
                        var finalByteArray = NewGiocondaModel.GetReportSerializedByteArray(newReport, true);
                        File.WriteAllBytes(fileName, finalByteArray);
                        CustomMessage.Show("Exitó en la exportación de la cefalometría",
                            "La cefalometría ha sido exportada con exitó en la ubicación seleccionada",
                            MessageBoxButton.OK, CustomMessageType.Done);
                    }
                    else
                    {
                        exceptions.Add(new MissingFieldException("Export report canceled by user", "FileName"));
                    }
                }
                catch (Exception ex)
                {
                    CustomMessage.Show("La exportación ha fallado",
                        "No se ha podido exportar la cefalometría, intentelo de nuevo mas tarde.", MessageBoxButton.OK,
                        CustomMessageType.Error);
                    exceptions.Add(ex);
                }
                finally
                {
                    // Restores the snapshot taken before the dialog, replacing whatever the
                    // serialization left in the dictionary.
                    GiocondaElement.FullElements.Clear();
                    foreach (var currentElement in currentFullElements)
                    {
                        GiocondaElement.FullElements.Add(currentElement.Key, currentElement.Value);
                    }
                }
            }
            // Runs even when no button was clicked, so the adjustment panel is always collapsed
            // after an export attempt.
            AjustePanel.Visibility = Visibility.Collapsed;
        }

        #region GuardadoPersistantElements
        /// <summary>
        /// Clones consumed by RestorePersistantObjects and matched to model elements by Guid.
        /// </summary>
        static private List<GiocondaElement> _persistantClones = new List<GiocondaElement>();

        private void BackUpPersistantObjects()
        {

        }

        /// <summary>
        /// Every model element that has a stored clone with the same Guid gets the clone's data
        /// copied back through GenericClone and keeps the clone's Guid. The list is then cleared,
        /// so a second call restores nothing.
        /// </summary>
        static public void RestorePersistantObjects()
        {
            foreach (GiocondaElement element in NewGiocondaModel.GetNewGiocondaModel(false, false).GiocondaElements)
            {
                GiocondaElement persistantClone = _persistantClones.FirstOrDefault(e => e.Guid == element.Guid);
                if (persistantClone != null)
                {
                    GiocondaElement.GenericClone(persistantClone, false, element);
                    element.Guid = persistantClone.Guid;
                }
            }
            _persistantClones.Clear();
        }


        #endregion

        #region Metodos de botones

        /// <summary>
        /// Static cancel action for the report editors: after a Yes it drops the sample case and
        /// reloads the models from storage, discarding unsaved edits. It then returns to the output
        /// taxonomy panel and resets the model's ignore-dependant flag. A No leaves everything
        /// untouched.
        /// </summary>
        static public void BackWithoutSave()
        {
            MessageBoxResult result = CustomMessage.Show(
                        "Va a cancelar el Análisis", "Se perderan todos los datos no guardados, ¿Desea continuar?",
                        MessageBoxButton.YesNo, CustomMessageType.Note);
            if (result == MessageBoxResult.Yes)
            {
                Cargando.MostrarVentanaCargando("Cargando reports guardados...");
                _parentWindow.Case = null;
                ExampleCase = null;
                NewGiocondaModel.GetNewGiocondaModel(true, true);//Aunque no se utilice recargamos todos los modelos
                ShowOtherPanel(false, PanelesVentanas.MenuCephConfPrincipal);
                //Resetear el flag del diccionario
                NewGiocondaModel.ResetIgnoreDependant();
                Cargando.OcultarVentanaCargando();
            }
        }

        /// <summary>
        /// Records the clicked report button, sets the VTO flag, shows the options that fit the
        /// report and centres the adjustment panel over the button's inner control.
        /// </summary>
        private void MostralOpciones_Cefalometria(ReportButton sender, System.Windows.Controls.Button buttonClicked)
        {
            _clickedButton = sender;
            Button obj = buttonClicked;

            if (_clickedButton.Report.Guid == NewGiocondaModel.VTOGuid || _clickedButton.Report.Guid == NewGiocondaModel.STOGuid)
            {
                _isEditVTO = true;
            }
            else
            {
                _isEditVTO = false;
            }


            AjustePanel.Button_Asociar.Visibility = Visibility.Collapsed;
            AjustePanel.Button_Descart.Visibility = Visibility.Collapsed;

            AjustePanel.Button_Exportar.Visibility = Visibility.Visible;
            // Read-only reports get view and duplicate (path width 132); editable ones get edit,
            // erase and duplicate (path width 170). Export is offered for both, associate and
            // discard for neither.
            if (sender.Report.ReadOnly)
            {
                AjustePanel.Button_Edition.Visibility = Visibility.Collapsed;
                AjustePanel.Button_Erase.Visibility = Visibility.Collapsed;
                AjustePanel.Button_Visualizar.Visibility = Visibility.Visible;
                AjustePanel.Button_Duplicar.Visibility = Visibility.Visible;
                AjustePanel.Path.Width = 132;
            }
            else
            {
                AjustePanel.Button_Edition.Visibility = Visibility.Visible;
                AjustePanel.Button_Erase.Visibility = Visibility.Visible;
                AjustePanel.Button_Visualizar.Visibility = Visibility.Collapsed;
                AjustePanel.Button_Duplicar.Visibility = Visibility.Visible;
                AjustePanel.Path.Width = 170;
            }
            AjustePanel.HorizontalAlignment = HorizontalAlignment.Left;
            AjustePanel.VerticalAlignment = VerticalAlignment.Top;
            // Offset that centres the panel on the clicked control; e.g. a 200×100 control and a
            // 170×60 panel give (15, 20).
            var ajustePanelCentarPosition = new Point((obj.ActualWidth - AjustePanel.ActualWidth) / 2, (obj.ActualHeight - AjustePanel.ActualHeight) / 2);
            // The control's top-left corner goes to screen coordinates and then into the panel's
            // coordinates, so the translation is relative to where the panel itself lies; the
            // centring offset is then added.
            _ajustePanelPosition.X = AjustePanel.PointFromScreen(obj.PointToScreen(new Point(0, 0))).X + ajustePanelCentarPosition.X;
            _ajustePanelPosition.Y = AjustePanel.PointFromScreen(obj.PointToScreen(new Point(0, 0))).Y + ajustePanelCentarPosition.Y;
            AjustePanel.Grid.RenderTransform = _ajustePanelPosition;
            AjustePanel.Visibility = System.Windows.Visibility.Visible;

        }

        /// <summary>
        /// Bound to the grid's PreviewMouseLeftButtonDown, which tunnels and so runs before child
        /// controls see the press. A press outside the visible adjustment panel releases the
        /// clicked button and hides the panel.
        /// </summary>
        protected void OcultarPanelAjustar_Click(object sender, MouseButtonEventArgs e)
        {
            if (AjustePanel.IsMouseOver == false)
            {
                if (AjustePanel != null)
                {
                    if (AjustePanel.Visibility == Visibility.Visible)
                    {
                        _clickedButton.Release();
                        AjustePanel.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
            }
        }

        #endregion

        #region Mètodos personalizados

        /// <summary>
        /// Captures the parent window into the static _parentWindow, sets up the header and one of
        /// two sub-headers depending on _isCabeceraDBO, and sets the header action to open the
        /// prescriber configurator.
        /// </summary>
        public override void InitializeHeader()
        {
            Color colorReport = (Color)ColorConverter.ConvertFromString("#FFC04D8B");
            _parentWindow = ParentWindow as GiocondaMainWindow;
            _parentWindow.Header.Initialize(true, PanelesVentanas.MenuCephConfPrincipal, false, false, false, false, true);

            if(_isCabeceraDBO)
            {
                _parentWindow.Header.InitializeSubHeader(true,
                    "Modifique o cree un nuevo tipo de informe cefalométrico",
                    "Configuración cefalometrías",
                    colorReport,
                    false,
                    null,
                    null,
                    colorReport,
                    null, true);
            }
            else
            {
                _parentWindow.Header.InitializeSubHeader(true,
                    "Modifique o cree un nuevo tipo de informe cefalométrico",
                    "Configuración cefalometrías",
                    colorReport,
                    true,
                    "Configuracion Configuraciones",
                    "Configuraciones de prescriptores",
                    colorReport,
                    null, true);
                _parentWindow.Header.ActionEvviFenHeader.Width = 150;
            }
            _parentWindow.Header.ActionClick = Header_ActionClick;

        }

        public override bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Drops the sample case and the editing report before going back to the main configurator
        /// panel.
        /// </summary>
        public override void Volver()
        {
            _parentWindow.Case = null;
            EditingReport = null;
            _parentWindow.ShowPanel(PanelesVentanas.MenuInicial, null);
        }

        /// <summary>
        /// Static finalize action: runs only if the parent window validates. A true result from
        /// FinalizarReport clears the sample case and returns to the output taxonomy panel; false
        /// shows a save error; null shows nothing and stays put.
        /// </summary>
        public static void FinalizeReport_ActionClick(object sender)
        {
            if (_parentWindow.Validate())
            {
                byte[] imageByteArray;
                bool? result = Functions.FinalizarReport(out imageByteArray);

                if (result != null && result == true)
                {
                    _parentWindow.Case = null;
                    ExampleCase = null;
                    _parentWindow.ShowPanel(PanelesVentanas.MenuCephConfPrincipal, null);
                }
                else
                {
                    if (result != null)
                        CustomMessage.Show("Error", "Se ha producido un error al guardar", MessageBoxButton.OK, CustomMessageType.Error);
                }
            }
        }

        /// <summary>
        /// Static save action: saves through GuardarReport when the parent window validates,
        /// staying on the current panel; the returned image bytes are not used.
        /// </summary>
        public static void SaveReport_ActionClick(object sender)
        {
            if (_parentWindow.Validate())
            {
                //no necesitmos los parametros en este caso
                byte[] imageByteArray;
                Functions.GuardarReport(out imageByteArray);
            }
        }

        /// <summary>
        /// Creates a blank report with its sample case and opens the attributes configurator on it.
        /// </summary>
        private void btnNuevoEstudio_Click(object sender, RoutedEventArgs e)
        {
            CreateNewReport();
            ShowOtherPanel(false, PanelesVentanas.MenuCephConfProjection);
        }

        /// <summary>
        /// Same as a new standard report, but the flag is set before the configurator opens, so the
        /// new report is built as a superposition.
        /// </summary>
        private void btnNuevoSP_Click(object sender, RoutedEventArgs e)
        {
            CreateNewReport();
            EditingReport.IsSuperPosition = true;
            ShowOtherPanel(false, PanelesVentanas.MenuCephConfProjection);
        }


        /// <summary>
        /// A blank report is added to the model without saving and made EditingReport, then wrapped
        /// in a one-report configuration and a new sample case, which is also given to the parent
        /// window.
        /// </summary>
        private void CreateNewReport()
        {
            EditingReport = new Report();
            NewGiocondaModel.AddReportOnModelWithoutSave(EditingReport);

            var configuration = new Models.NewTaxonomy.Configuration();
            configuration.Reports.Add(EditingReport);

            ExampleCase = new Case(configuration, DateTime.Now, "Sample Case", new Patient());
            _parentWindow.Case = ExampleCase;
        }

        /// <summary>
        /// Imports a single .rpt file into the model, asking before bringing in a report whose name
        /// already exists, then rebuilds the lists. Any failure while reading, deserializing or
        /// saving shows an error message instead of propagating.
        /// </summary>
        private void btnImportarReport_Click(object sender, RoutedEventArgs e)
        {
            //Mostrar el dialogo de selección de archivo
            var openFileDialog = new System.Windows.Forms.OpenFileDialog
            {
                Multiselect = false,
                RestoreDirectory = true,
                Filter = "Cefalometrias files (*.rpt)|*.rpt"
            };

            var result = System.Windows.Forms.DialogResult.OK;

            result = openFileDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                var exceptions = new List<Exception>();
                try
                {
                    using (Stream openedFile = openFileDialog.OpenFile())
                    if (openedFile != null)
                    {
                        byte[] byteArray = File.ReadAllBytes(openFileDialog.FileName);
                        var reportImportar = NewGiocondaModel.GetReportFromByteArray(byteArray);
                        var messageResult = MessageBoxResult.Yes;
                        //Buscar si existe un report con el mismo nombre para cambiarlo de nombre
                        if (NewGiocondaModel.GetNewGiocondaModel(false, true).GetCurrentReports().Exists(el => el.Name == reportImportar.Name))
                        {
                            messageResult = CustomMessage.Show("Ya existe una cefalometría con el mismo nombre", "¿Desea importar una nueva copia del informe cefalométrico?", MessageBoxButton.YesNo,
                                        CustomMessageType.Question);
                            if (messageResult == MessageBoxResult.Yes)
                            {
                                reportImportar.Name = reportImportar.Name + " Importado";
                            }
                        }
                        // messageResult stays Yes when no name clashes, so the report is added;
                        // only an explicit No skips it.
                        if (messageResult != MessageBoxResult.No)
                        {
                            NewGiocondaModel.AddReportAndSaveModel(reportImportar, null);
                            CustomMessage.Show("Importación realizada con éxito",
                                "El informe cefalométrico \"" + reportImportar.Name + "\" se ha importado con éxito.",
                                System.Windows.MessageBoxButton.OK, System.Windows.CustomMessageType.Success);
                            Initialize();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CustomMessage.Show("La importación ha fallado", "No se ha podido importar el informe cefalométrico, intentelo de nuevo mas tarde.", MessageBoxButton.OK,
                        CustomMessageType.Error);
                    exceptions.Add(ex);
                }
            }
            // The adjustment panel is collapsed whether the dialog was confirmed or cancelled.
            AjustePanel.Visibility = System.Windows.Visibility.Collapsed;
        }


        #endregion
    }
}
