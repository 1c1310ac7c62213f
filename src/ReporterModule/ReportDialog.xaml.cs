/*
 * Builds a preview of report pages for one or several studies or treatments. Initialize picks the
 * report templates. FillListViewAnalysis then rebuilds the page list, the page buttons and one
 * rendered image per page, and SetPage shows one of those images in the scroll viewer. Pages are
 * split between _selectedImages and _unSelectedImages as the user ticks list items, and only
 * selected pages are shown, printed or exported. Colour, offsets, print fields and display toggles
 * all end in Redraw, which rebuilds everything and restores page, zoom and scroll. Printing fills
 * _pagesForPrint for the PrintPage handler; exports raise Exportar or upload JPEG files to the
 * remote service.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Drawing.Printing;
using System.Windows.Forms;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Commons;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using static Zenvidor.Panacea.Gioconda.Modules.PreferencesModule.MenuImpresorasRX;
using System.Windows.Media.Effects;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.ModulesCommons.Superposicion;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.UserControls;
using System.Reflection;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Color = System.Windows.Media.Color;
using Page = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Page;
using Orientation = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Orientation;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Cursors = System.Windows.Input.Cursors;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace Zenvidor.Panacea.Gioconda.ReporterModule
{
    /// <summary>
    /// Window for preview, print and export the reports
    /// </summary>
    public sealed partial class ReportDialog : CaseGiocondaMenu
    {
        /// <summary>
        /// Instance of GiocondaMainWindow
        /// </summary>
        private readonly System.Windows.Window _mainWindow;

        /// <summary>
        /// Close action of the report (actually never used)
        /// </summary>
        public delegate void CloseReportEventHandler(object sender);

        /// <summary>
        /// Delegates for export an bitmap image
        /// </summary>
        /// <param name="selectedImages"></param>
        /// <param name="offset"></param>
        public delegate void ExportarEvent(Dictionary<NewPageEntity, Image> selectedImages, System.Windows.Point offset, List<IStudiable> selectedStudiables, bool isPathDefault);

        /// <summary>
        /// Event for export an bitmap image
        /// </summary>
        public event ExportarEvent Exportar;

        /// <summary>
        /// Raises Exportar with the current selection, and does nothing when no handler is
        /// attached. Callers pass the live _selectedImages dictionary, so a handler sees the pages
        /// that are ticked at that moment, in the dictionary's enumeration order.
        /// </summary>
        private void InvokeExportar(Dictionary<NewPageEntity, Image> selectedImages, Point offset, List<IStudiable> selectedStudiables, bool isPathDefault)
        {
            // The event is read into a local first, so a handler removed between the null check
            // and the call cannot leave a null delegate to invoke.
            ExportarEvent exportar = Exportar;
            if (exportar != null)
            {
                exportar(selectedImages, offset, selectedStudiables, isPathDefault);
            }
        }

        /// <summary>
        /// Delegate for export to excel
        /// </summary>
        public delegate void ExportarExcelEvent();

        /// <summary>
        /// Delegate for change the state of a study
        /// </summary>
        /// <param name="idTreatment"></param>
        /// <param name="studyState"></param>
        /// <returns></returns>
        public delegate List<Exception> ChangeStudyStateEvent(Guid idTreatment, StudyState studyState);

        /// <summary>
        /// Event for change the state of a study
        /// </summary>
        public event ChangeStudyStateEvent ChangeStudyState;

        /// <summary>
        /// Delegates for get all the pages belongs to one study
        /// </summary>
        /// <param name="prescriptor"></param>
        /// <param name="guidStudy"></param>
        /// <param name="pages"></param>
        /// <returns></returns>
        public delegate List<Exception> GetAllPagesForStudyEvent(int prescriptor, Guid guidStudy, out Guid[] pages);

        /// <summary>
        /// Event for get all the pages belongs to one study
        /// </summary>
        public event GetAllPagesForStudyEvent GetAllPagesForStudy;

        /// <summary>
        /// Zom value used in the ZoomIn and ZoomOut Methods
        /// </summary>
        private const double ZoomValue = 0.25;

        private const int MesesMinimos = 6;
        private const double MaleCrecimientoYears = 16d;
        private const double FemaleCrecimientoYears = 14d;

        /// <summary>
        /// One transform is shared by every page image as its LayoutTransform, so changing its
        /// scale zooms all pages at once. GetImageFroPage sets the scale back to 1 each time it
        /// renders a page.
        /// </summary>
        private readonly ScaleTransform _pageTransform = new ScaleTransform();
        /// <summary>
        /// Queue of pages for the current print job. The print methods clear and refill it, and
        /// pDocument_PrintPage renders the entry at _printingNumberPage on each call.
        /// </summary>
        private readonly List<NewPageEntity> _pagesForPrint = new List<NewPageEntity>();
        /// <summary>
        /// One-based index into _selectedImages of the page on screen. SetPage sets it to 0 when no
        /// page is selected, and the handlers that need a page return early when it is below 1.
        /// </summary>
        private int _actualPage = 1;
        /// <summary>
        /// Current scale factor. ZoomIn multiplies it and ZoomOut divides it by 1 + ZoomValue, and
        /// Redraw saves and restores it across a rebuild.
        /// </summary>
        private double _zoom = 1;
        /// <summary>
        /// Diccionario que contiene ala Key los IStudiable devuleltos desde el caseVM, y en el value los colores asociados a dichos estudiables
        /// </summary>
        private Dictionary<IStudiable,Color?> _dicIstudiable;

        /// <summary>
        /// Report templates that FillListViewAnalysis lists and renders. Initialize fills it from
        /// the study's configuration, from a fixed template or from the superposition report.
        /// </summary>
        private List<Report> _reports;

        /// <summary>
        /// Colour that InsertPage applies to every SketchElement. It comes from the colour picker,
        /// or from the study's last colour in the constructor.
        /// </summary>
        private Color colorImpresionTrazados = Colors.Black;
        /// <summary>
        /// True while the fit zoom is on. The fit button flips it, and the other zoom buttons clear
        /// it so that the next fit click applies the fit again.
        /// </summary>
        private bool _isAjustarActivated = false;

        public bool _isMaster;

        private readonly Point _inkCanvasSize;
        private Point inkCanvasSize;
        /// <summary>
        /// _selectedImages and _unSelectedImages together hold one entry per page of every listed
        /// report. A page moves between them as its list item is ticked or unticked, and only
        /// _selectedImages is shown, printed and exported. Both are rebuilt from scratch by every
        /// FillListViewAnalysis.
        /// </summary>
        private Dictionary<NewPageEntity,Image> _selectedImages;
        private Dictionary<NewPageEntity, Image> _unSelectedImages;
        /// <summary>
        /// Maps each TextBoxElement offered in ComboTextBoxes to the page that holds it, so that
        /// choosing a text box can jump to that page.
        /// </summary>
        private Dictionary<TextBoxElement, Page> _textBoxElementPage;
        /// <summary>
        /// Guids of ticked pages. It survives rebuilds and, once _isFirst is false, decides which
        /// pages start ticked after FillListViewAnalysis.
        /// </summary>
        private List<Guid> _paginasSeleccionadas = new List<Guid>();
        private Window previousWindow;
        /// <summary>
        /// While true, every report and page added to the list starts ticked. Initialize sets it
        /// and FillListViewAnalysis clears it after the first build.
        /// </summary>
        private bool _isFirst = true;
        /// <summary>
        /// Running count of page items added to the list; it is reset to 1 before each rebuild and
        /// increased once per page.
        /// </summary>
        private int _PosicionGlobalPaginaImprension = 0;

        /// <summary>
        /// Report shown when more than one studiable is shown. It is set through
        /// ReportForSuperposicion or the superposition chooser before Initialize runs.
        /// </summary>
        private Report _reportForSuperposition;

        /// <summary>
        /// Index into _pagesForPrint of the next sheet to print. It is reset to 0 before each job
        /// and advanced by pDocument_PrintPage.
        /// </summary>
        private int _printingNumberPage = 0;

        private bool _visualizarPuntosDistintivosTrazados;

        private CaseCommonFunctions.SaveEvent saveEvent;

        /// <summary>
        /// One-based position of the sketch that the arrow keys move, chosen with keys 1 to 3. Null
        /// means every sketch on the page moves.
        /// </summary>
        private Nullable<int> _selectedSketch = null;

        /// <summary>
        /// Constructor for ReportDialog window
        /// </summary>
        /// <param name="dicIstudiable"></param>
        /// <param name="mainWindow"></param>
        public ReportDialog(Dictionary<IStudiable, Color?> dicIstudiable, Window mainWindow)
            : base(mainWindow, PanelesVentanas.CommonMenu)
        {
            InitializeComponent();

            // Fills the RX printer combo first. It only adds entries while the combo is still
            // empty.
            Rellenar_ComboImpresoras();

            Log.AddEntry("ReportDialog Inicializado", LogType.MENU, VerboseMode.EXECUTION);

            _mainWindow = mainWindow;
            _dicIstudiable = dicIstudiable;
            _unSelectedImages = new Dictionary<NewPageEntity, Image>();
            _selectedImages = new Dictionary<NewPageEntity, Image>();
            _textBoxElementPage = new Dictionary<TextBoxElement, Page>();
            ExpanderImpresion.IsExpanded = true;
            ExpanderImpresoras.Visibility = Visibility.Collapsed;
            // The picker's handler is detached while the starting colour is set, so no Redraw runs
            // before Initialize has loaded any reports. It is attached again once the colour is
            // settled.
            colorTrazados.SelectedColorChanged -= colorTrazados_SelectedColorChanged;
            colorTrazados.SelectedColor = Colors.Black;
            Color? resultColor;
            // A single Study passed without a colour of its own reuses the study's _lastColor when
            // one is stored; otherwise black stays. The assignment inside the condition keeps that
            // colour for the two lines below.
            if ((_dicIstudiable.Any() &&
                _dicIstudiable.FirstOrDefault().Key is Study &&
                !_dicIstudiable.FirstOrDefault().Value.HasValue &&
                (resultColor = (_dicIstudiable.FirstOrDefault().Key as Study)._lastColor).HasValue))
            {
                colorTrazados.SelectedColor = resultColor.Value;
                colorImpresionTrazados = resultColor.Value;
            }
            colorTrazados.SelectedColorChanged += colorTrazados_SelectedColorChanged;

            // The RX printer expander is shown only in the build whose assembly title contains
            // DBO.
            if (IsDBO)
            {
                ExpanderImpresoras.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Reads the AssemblyTitle attribute of the WPF resource assembly on every call and checks
        /// whether the title contains "DBO". The first attribute is indexed directly, so an
        /// assembly with no title attribute makes this throw.
        /// </summary>
        public bool IsDBO
        {
            get
            {
                var attributes = System.Windows.Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                string title = ((AssemblyTitleAttribute)attributes[0]).Title;
                return title.Contains("DBO");
            }
        }

        /// <summary>
        /// Initialize the report windows (start to draw report)
        /// </summary>
        public override void Initialize()
        {
            // Initialize runs again after a superposition choice or a ChangedReports callback, so
            // it resets the selection: with _isFirst true and the remembered pages cleared, every
            // page starts ticked.
            _isFirst = true;
            _paginasSeleccionadas.Clear();
            Cargando.MostrarVentanaCargando("Generando estudio");

            try
            {
                // These static printing flags on NewPrintableSketchEntity apply to every page.
                // They are reset here and turned on again only by the free-structures check below
                // or by the toggles.
                NewPrintableSketchEntity.IsPrintDistintivePoint = false;
                NewPrintableSketchEntity.IsPrintEstructurasLibres = false;

                SuperposicionImage.PanelVovler = PanelesVentanas.CommonMenu;


                bool estudiosAenviar = false;

                // estudiosAenviar becomes true as soon as two studies of the case share a
                // projection Guid. Studies without a configuration or projection are left out.
                var estudios = ((GiocondaMainWindow)GiocondaMenu.ParentWindow).Case.GetStudiesList();
                if (estudios.Any(e => e.Configuration != null && e.Configuration.Projection != null))
                {
                    var estudiosPorProyeccion = estudios.Where(e => e.Configuration != null && e.Configuration.Projection != null).GroupBy(e => e.Configuration.Projection.Guid);
                    foreach (var estudiosProyeccion in estudiosPorProyeccion)
                    {
                        if (estudiosProyeccion.Count() > 1)
                        {
                            estudiosAenviar = true;
                            break;
                        }
                    }
                }

                // Several studiables mean a superposition, so only _reportForSuperposition is
                // shown and Excel export and the display options are hidden. With exactly one
                // studiable, the report set depends on its type. If no branch matches, _reports
                // keeps whatever it held before.
                if (_dicIstudiable.Count > 1)
                {
                    _reports = new List<Report>() { _reportForSuperposition };
                    botonExportarExcel.Visibility = Visibility.Collapsed;
                    ExpanderVisualizacion.Visibility = Visibility.Collapsed;
                }
                else if (_dicIstudiable.Count == 1)
                {
                    var istudiable = _dicIstudiable.FirstOrDefault().Key;
                    if (istudiable is Study)
                    {
                        // The study's own configured Report objects are used directly, so the
                        // sketch colours written by InsertPage land on those configuration
                        // objects.
                        _reports = (istudiable as Study).Configuration.Reports;
                        // Structures whose NewStructure has an empty Guid count as free
                        // structures. When the study has any, the toggle is shown ticked and they
                        // print by default.
                        if ((istudiable as Study).Cephalometry.GetStructureEntities().Where(e => (e.BoundTaxonomyElement as StructureDraw).NewStructure.Guid == Guid.Empty).Count() > 0)
                        {
                            VisualizarEstructurasLibres.Visibility = Visibility.Visible;
                            VisualizarEstructurasLibres.IsChecked = true;
                            NewPrintableSketchEntity.IsPrintEstructurasLibres = true;
                        }
                        else
                        {
                            VisualizarEstructurasLibres.Visibility = Visibility.Collapsed;
                        }
                    }
                    else if (istudiable is Treatment && (istudiable as Treatment).TreatmentType == TreatmentTypeEnum.VTO)
                    {
                        // A normal treatment shows only the VTO template from the model's current
                        // reports, and mail, free structures, export and display options are
                        // hidden. FirstOrDefault yields null when no report has that Guid, and
                        // that null is added to the list as it is.
                        botonEnviarMail.Visibility = Visibility.Collapsed;
                        VisualizarEstructurasLibres.Visibility = Visibility.Collapsed;
                        ExpanderExportacion.Visibility = Visibility.Collapsed;
                        ExpanderVisualizacion.Visibility = Visibility.Collapsed;

                        var vtoInforme = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports().FirstOrDefault(e => e.Guid == NewGiocondaModel.VTOGuid);
                        var plantilla = new List<Report>();
                        plantilla.Add(vtoInforme);
                        _reports = plantilla;
                    }
                    else if (istudiable is Treatment && (istudiable as Treatment).TreatmentType == TreatmentTypeEnum.Retrazado)
                    {
                        // A retracing treatment reuses the report templates of the study it was
                        // traced from. FillListViewAnalysis adds a point-comparison report in
                        // front of them.
                        botonEnviarMail.Visibility = Visibility.Collapsed;
                        VisualizarEstructurasLibres.Visibility = Visibility.Collapsed;
                        ExpanderExportacion.Visibility = Visibility.Collapsed;
                        ExpanderVisualizacion.Visibility = Visibility.Collapsed;

                        Treatment retrazado = istudiable as Treatment;
                        List<Report> retrazadosReports = GetReportsRetrazado(retrazado);

                        _reports = retrazadosReports;

                    }
                    else if (istudiable is Treatment && (istudiable as Treatment).TreatmentType == TreatmentTypeEnum.STO)
                    {
                        // A frontal-correlation treatment shows only the STO template, with the
                        // same options hidden as for the other treatment types.
                        botonEnviarMail.Visibility = Visibility.Collapsed;
                        VisualizarEstructurasLibres.Visibility = Visibility.Collapsed;
                        ExpanderExportacion.Visibility = Visibility.Collapsed;
                        ExpanderVisualizacion.Visibility = Visibility.Collapsed;

                        var informeSTO = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports().FirstOrDefault(e => e.Guid == NewGiocondaModel.STOGuid);
                        var plantilla = new List<Report>();
                        plantilla.Add(informeSTO);
                        _reports = plantilla;

                    }
                    else if (istudiable is Treatment && (istudiable as Treatment).TreatmentType == TreatmentTypeEnum.Crecmiento)
                    {
                        // A growth treatment shows only the template whose Guid is
                        // CrecimientoGuid.
                        botonEnviarMail.Visibility = Visibility.Collapsed;
                        VisualizarEstructurasLibres.Visibility = Visibility.Collapsed;
                        ExpanderExportacion.Visibility = Visibility.Collapsed;
                        ExpanderVisualizacion.Visibility = Visibility.Collapsed;

                        var informeCrecimiento = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports().FirstOrDefault(e => e.Guid == NewGiocondaModel.CrecimientoGuid);
                        var plantilla = new List<Report>();
                        plantilla.Add(informeCrecimiento);
                        _reports = plantilla;
                    }
                }


                // Arrow-key nudges are stored in each SketchElement's TempOffset. Zeroing them
                // here means every fresh Initialize starts each tracing at its stored position.
                var sketchElements = _reports.SelectMany(report => report.Pages.SelectMany(page => page.Children.OfType<SketchElement>()));
                foreach (var sketch in sketchElements)
                {
                    sketch.TempOffset = new Point(0, 0);
                }
                


                // The order matters. The list and images must exist before SetPage(1) can show the
                // first selected page, and ZoomFix then applies the 0.78 fit scale to the shared
                // transform that rendering has just reset to 1.
                FillListViewAnalysis();
                SetPage(1);
                ZoomFix();

                // The list is disabled in the markup and is enabled only once it holds items.
                if (listViewReports.Items.Count > 0)
                {
                    listViewReports.IsEnabled = true;
                }

                // The handler is removed before it is added, so repeated Initialize calls leave a
                // single subscription on the study.
                if (_dicIstudiable.Count == 1 && _dicIstudiable.FirstOrDefault().Key is Study)
                {
                    (_dicIstudiable.FirstOrDefault().Key as Study).ChangedReports -= ReportDialog_ChangedReports;
                    (_dicIstudiable.FirstOrDefault().Key as Study).ChangedReports += ReportDialog_ChangedReports;
                }

                InitializeHeader();

                // Unloaded is subscribed on each Initialize. ReportDialog_Unloaded removes itself
                // the first time it runs.
                this.Unloaded += ReportDialog_Unloaded;

                // The license type comes from the application properties. Mail is hidden when
                // there is no license type, except in the DBO build. The three remote-service
                // export buttons stay visible only under the licence that keeps cases in the
                // remote store.
                var licenseType = System.Windows.Application.Current.Properties["LicenseType"];
                if (licenseType == null && !IsDBO)
                {
                    botonEnviarMail.Visibility = Visibility.Collapsed;
                }

                if (licenseType == null
                    || (LicenseLinkService.ServiceLicenseReference.LicenseType)licenseType != LicenseLinkService.ServiceLicenseReference.LicenseType.ConsultaGratuita)
                {
                    botonExportarGestionaJPGs.Visibility = Visibility.Collapsed;
                    botonExportarGestionaXLS.Visibility = Visibility.Collapsed;
                    botonExportarGestionaSalud20.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // Any failure while building the pages sends the user back to the case screen
                // with a message that asks for missing points, and logs the exception with code
                // -1001. The finally block hides the loading window in every case.
                GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso);
                CustomMessage.Show("Error de informe", "Se ha producido un error al mostrar las páginas, verifique que ha introducido todos los puntos necesarios", MessageBoxButton.OK, CustomMessageType.Info);
                GenericLog<Commons.Log>.AddException(ex, -1001, "Error al realizar el informe");
            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }
        }

        /// <summary>
        /// Returns a new list holding the parent study's configured reports. The list is new, but
        /// Report is a reference type, so the entries are the parent's own Report objects.
        /// </summary>
        private List<Report> GetReportsRetrazado(Treatment retrazado)
        {
            List<Report> plantilla = new List<Report>();

            var _reports = retrazado.Parent.Configuration.Reports;
            plantilla.AddRange(_reports);

            return plantilla;
        }

        

        public System.Windows.Controls.Primitives.ToggleButton BotonEnviarMail
        {
            get
            {
                return this.botonEnviarMail;
            }
        }

        public System.Windows.Controls.Primitives.ToggleButton BotonExportar
        {
            get
            {
                return this.botonExportarADisco;
            }
        }

        public Dictionary<NewPageEntity, Image> SelectedImages
        {
            get { return _selectedImages; }
        }

        public Dictionary<TextBoxElement, Page> TextBoxElementPage
        {
            get { return _textBoxElementPage; }
        }

        /// <summary>
        /// Offsets typed in the offsetX and offsetY boxes as whole numbers, with an empty box
        /// counting as 0. The same pair is passed to every render, print and export call.
        /// </summary>
        public Point Offset
        {
            get
            {
                return new Point(offsetX.IntValue ?? 0, offsetY.IntValue ?? 0);
            }
        }

        /// <summary>
        /// Write-only. It must be set before Initialize when the dialog is opened with several
        /// studiables, because that path shows only this report.
        /// </summary>
        public Report ReportForSuperposicion
        {
            set { _reportForSuperposition = value; }
        }

        #region Eventos Propios de la ventana (UnLoading)

        /// <summary>
        /// Runs once per subscription. It removes itself and stops listening to the study's
        /// ChangedReports, so a change to the study no longer rebuilds a dialog that has left the
        /// screen.
        /// </summary>
        private void ReportDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Unloaded -= ReportDialog_Unloaded;

            if (_dicIstudiable.Count == 1 && _dicIstudiable.FirstOrDefault().Key is Study)
            {
                (_dicIstudiable.FirstOrDefault().Key as Study).ChangedReports -= ReportDialog_ChangedReports;
            }
        }


        #endregion

        #region MenuComunFunctions

        /// <summary>
        /// Sets up the main window's header and subheader for the common menu panel each time the
        /// dialog is initialized.
        /// </summary>
        public override void InitializeHeader()
        {
            GiocondaMainWindow mainWindow = (GiocondaMainWindow)GiocondaMenu.ParentWindow;
            mainWindow.Header.Initialize(true, PanelesVentanas.CommonMenu, true, true, true, false, false);

            bool isStudy = (_dicIstudiable.Count == 1 && _dicIstudiable.FirstOrDefault().Key is Study);

            #region SubHeader
            mainWindow.Header.InitializeSubHeader(
                false,
                null,
                null, default(Color),
                true,
                null,
                null, default(Color),
                null,
                false
            );
            #endregion

        }

        /// <summary>
        /// Return a previous screen
        /// </summary>
        public override void Volver()
        {
            // Goes back to the summary section for the case held by the main window that was
            // passed to the constructor.
            GiocondaMainWindow mainWindow = (GiocondaMainWindow)this._mainWindow;

            GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso, mainWindow.Case);
        }

        public override bool CerrarEstudio()
        {
            // Navigates to the summary only when the base class closes the study, and reports
            // whether it did.
            bool canClose = base.CerrarEstudio();
            if (canClose)
            {
                GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso);
            }
            return canClose;
        }

        /// <summary>
        /// Close the report window
        /// </summary>
        public override void Dispose()
        {
            // Detaches every handler this dialog attached to the study, the page list, the printer
            // combo, the superposition chooser and the text-box combo, so that none of them calls
            // back after disposal, and releases the rendered images.
            this.Unloaded -= ReportDialog_Unloaded;
            if (_dicIstudiable.Count == 1 && _dicIstudiable.FirstOrDefault().Key is Study)
            {
                (_dicIstudiable.FirstOrDefault().Key as Study).ChangedReports -= ReportDialog_ChangedReports;
            }

            listViewReports.SelectionChanged -= listViewReports_SelectionChanged;

            comboImpresoraRX.SelectionChanged -= comboImpresoraRX_SelectionChanged;

            if (_menuSuperposiciones != null)
            {
                _menuSuperposiciones.ClosePopupSuperposiciones -= new SeleccionSuperposiciones.ClosePopupSuperposicionesHandler(menuSuperposiciones_ClosePopupSuperposiciones);
                _menuSuperposiciones = null;
            }

            ComboTextBoxes.SelectionChanged -= ComboTextBoxes_SelectionChanged;
            ClearImages();
        }

        #endregion

      #region Zoom

        private void ZoomIn()
        {
            ZoomIn(ZoomValue);
        }

        /// <summary>
        /// The fit zoom is a fixed 0.78 scale; it is not computed from the page or window size.
        /// </summary>
        private void ZoomFix()
        {
            SetZoom(0.78);
            Log.AddEntry("Realizado ZoomFix", LogType.MENU, VerboseMode.STRUCTURAL);
        }

        /// <summary>
        /// Multiplies the scale by 1 + value. From the fit scale 0.78, one step of 0.25 gives 0.975
        /// and a second step gives about 1.219.
        /// </summary>
        private void ZoomIn(double value)
        {
            _zoom *= value + 1.0;
            SetZoom(_zoom);
            Log.AddEntry("Realizado ZoomIn", LogType.MENU, VerboseMode.STRUCTURAL);
        }


        private void ZoomOut()
        {
            ZoomOut(ZoomValue);
        }

        /// <summary>
        /// Divides by the same factor that ZoomIn multiplies by, so one ZoomIn followed by one
        /// ZoomOut returns to the previous scale, for example from 0.975 back to 0.78.
        /// </summary>
        private void ZoomOut(double value)
        {
            _zoom /= value + 1.0;
            SetZoom(_zoom);
            Log.AddEntry("Realizado ZoomOut", LogType.MENU, VerboseMode.STRUCTURAL);
        }

        /// <summary>
        /// Applies the scale to the shared transform that every page image uses, and records it in
        /// _zoom so that Redraw can restore it.
        /// </summary>
        private void SetZoom(double zoom)
        {
            this._pageTransform.ScaleX = zoom;
            this._pageTransform.ScaleY = zoom;
            this._zoom = zoom;
            Log.AddEntry("Establecido Zoom", LogType.MENU, VerboseMode.STRUCTURAL);
        }

        private void SetZoomUno()
        {
            this._zoom = 1;
            SetZoom(this._zoom);
            Log.AddEntry("Realizado Zoom Real", LogType.MENU, VerboseMode.STRUCTURAL);
        }

        #endregion
        #region Impressora de excel

        /// <summary>
        /// Uploads every selected page as a JPEG to the remote service. First it gets a destination
        /// folder named after the active study and its date. The folder sits directly under the
        /// case's folder, or, when isSalud20 is true, inside a folder of type Salud20 that is
        /// looked up or created. Then one file is uploaded per page, and nothing is uploaded when
        /// the folder id comes back as -1.
        /// </summary>
        private void ExportarGestionaImgs(bool isSalud20)
        {
            Cargando.MostrarVentanaCargando("Exportando a gestiona...");

            // File names end in -Superposicion-_ for several studiables and -Trazados_ for one,
            // followed by a two-digit counter.
            var sufix = (_dicIstudiable.Count > 1) ? "-Superposicion-_" : "-Trazados_";

            var caso = ((GiocondaMainWindow)_mainWindow).Case;
            var imagenes = _selectedImages;
            // The offsets are read once, so every uploaded file uses the same pair.
            var offset = new Point(offsetX.IntValue ?? 0, offsetY.IntValue ?? 0);
            // Long side in pixels for the exported images, read from the e-mail settings, with
            // "2000" when the attribute is unset. Convert.ToInt16 throws for non-numeric text or
            // for values above 32767.
            var longitud = Convert.ToInt16(EasyPreferences.Settings.GetNode<EasyPreferences.EmailSettings>().GetAttribute("LongSideInPixels") ?? "2000");

            int idCarpetaDestino;
            if (!isSalud20)
            {
                // The case's remote patient and folder ids are nullable and are read with .Value,
                // which throws when either is null. This export therefore needs a case already
                // linked to a remote patient.
                var descriptorCarpetaDestino = new GestionaLinkService.GestionaService.CarpetaAlmacenFicherosDescriptor
                {
                    IdCarpetaAlmacenFichero = -1,
                    IdPropietarioCarpeta = caso.GestionaIdPaciente.Value,
                    IdCarpetaAlmacenFicheroPadre = caso.GestionaIdCarpeta.Value,
                    NombreCarpeta = caso.ActiveStudy.Name + " " + caso.ActiveStudy.Date.ToShortDateString(),
                    EsPublica = true,
                    IdMembershipCreadorCarpeta = GestionaLinkService.GestionaRequest.GetProfesionalLogadoId,
                    CarpetaType = GestionaLinkService.GestionaService.TipoCarpetaType.CarpetaPropia
                };

                // Each request is built with a 10000 timeout argument. A reply that is not an int
                // is shown to the user as an error and makes the folder id -1, so no file is sent.
                var response = new GestionaLinkService.GestionaRequest(10000).StartSyncRequest("SetCarpetaAlmacenFichero", new object[] { descriptorCarpetaDestino }, typeof(int));
                if (response is int)
                {
                    idCarpetaDestino = (int)response;
                }
                else
                {
                    CustomMessage.ShowGestionaError("crear la carpeta de docuentos del paciente", response);
                    idCarpetaDestino = -1;
                }
            }
            else
            {
                // A Salud20 reply that is not an int is shown as an error. A negative id means the
                // patient has no such folder yet, so one is created under the case folder and its
                // id becomes the parent of the study folder.
                var respuestaSalud20 = new GestionaLinkService.GestionaRequest(10000).StartSyncRequest("GetIdCarpetaSalud20ByIdPaciente", new object[] { caso.GestionaIdPaciente.Value }, typeof(int));
                if (!(respuestaSalud20 is int))
                {
                    CustomMessage.ShowGestionaError("obtener la carpeta Salud 2.0 del paciente", respuestaSalud20);
                    Cargando.OcultarVentanaCargando();
                    return;
                }
                var idCarpetaSalud20 = (int)respuestaSalud20;
                if (idCarpetaSalud20 < 0)
                {
                    var descriptorCarpeta = new GestionaLinkService.GestionaService.CarpetaAlmacenFicherosDescriptor
                    {
                        IdCarpetaAlmacenFichero = -1,
                        IdPropietarioCarpeta = caso.GestionaIdPaciente.Value,
                        IdCarpetaAlmacenFicheroPadre = caso.GestionaIdCarpeta.Value,
                        NombreCarpeta = "Salud 2.0",
                        EsPublica = true,
                        IdMembershipCreadorCarpeta = GestionaLinkService.GestionaRequest.GetProfesionalLogadoId,
                        CarpetaType = GestionaLinkService.GestionaService.TipoCarpetaType.Salud20
                    };
                    idCarpetaSalud20 = (int)new GestionaLinkService.GestionaRequest(10000).StartSyncRequest("SetCarpetaAlmacenFichero", new object[] { descriptorCarpeta }, typeof(int));
                }

                var descriptorCarpetaDestino = new GestionaLinkService.GestionaService.CarpetaAlmacenFicherosDescriptor
                {
                    IdCarpetaAlmacenFichero = 0,
                    IdPropietarioCarpeta = caso.GestionaIdPaciente.Value,
                    IdCarpetaAlmacenFicheroPadre = idCarpetaSalud20,
                    NombreCarpeta = caso.ActiveStudy.Name + " " + caso.ActiveStudy.Date.ToShortDateString(),
                    EsPublica = true,
                    IdMembershipCreadorCarpeta = GestionaLinkService.GestionaRequest.GetProfesionalLogadoId,
                    CarpetaType = GestionaLinkService.GestionaService.TipoCarpetaType.CarpetaPropia
                };

                var response = new GestionaLinkService.GestionaRequest(10000).StartSyncRequest("SetCarpetaAlmacenFichero", new object[] { descriptorCarpetaDestino }, typeof(int));
                if (response is int)
                {
                    idCarpetaDestino = (int)response;
                }
                else
                {
                    CustomMessage.ShowGestionaError("crear la carpeta de docuentos del paciente", response);
                    idCarpetaDestino = -1;
                }
            }

            if (idCarpetaDestino > -1)
            {
                // Files are numbered from 1 in the order of _selectedImages. With two selected
                // pages for one study, the names are the patient's full name followed by
                // -Trazados_01.jpg and -Trazados_02.jpg.
                int numero = 1;
                foreach (var img in imagenes.Keys)
                {
                    // Each page is rendered again at the configured long side with the current
                    // offsets, encoded as JPEG in memory, and uploaded as a new image file whose
                    // description is the name of the page's report.
                    var dr = img.ExportBitmap(offset.X, offset.Y, longitud, true);
                    var nombreImagen = caso.Patient.FullName + sufix + numero.ToString("D2") + ".jpg";
                    numero++;
                    using (var ms = new System.IO.MemoryStream())
                    {
                        dr.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                        dr.Dispose();
                        ms.Seek(0, System.IO.SeekOrigin.Begin);
                        var byteBlob = ms.ToArray();

                        var ficheroDescriptor = new GestionaLinkService.GestionaService.FicheroDescriptor
                        {
                            IdFichero = 0,//Si pones un idFichero != 0, esta forzando a acortualizar un fichero existente. Para guardar uno nuevo pones 0.
                            BinaryFile = byteBlob,
                            TamanyoFichero = byteBlob.Length,
                            TipoFichero = GestionaLinkService.GestionaService.FicheroType.Imagen,
                            IdMembershipCreadorFichero = GestionaLinkService.GestionaRequest.GetProfesionalLogadoId,
                            IdCarpetaAlmacenFichero = idCarpetaDestino,
                            FechaAltaFichero = DateTime.Now,
                            FechaFichero = caso.ActiveStudy.Date,
                            DescripcionFichero = img.ParentReport.Name,
                            Path = "",
                            TituloFichero = nombreImagen,
                            NivelMaximoAccesoJerarquiaRol = 0
                        };

                        var guardadoFicheroRespuesta =
                            new GestionaLinkService.GestionaRequest(10000).StartSyncRequest("SetFichero", new object[] { ficheroDescriptor, true }, typeof(int));
                        if (!(guardadoFicheroRespuesta is int))
                        {
                            CustomMessage.ShowGestionaError("guardar la imagen del informe", guardadoFicheroRespuesta);
                            Cargando.OcultarVentanaCargando();
                            return;
                        }
                    }
                }
                // The confirmation appears once, after every selected page has been sent.
                CustomMessage.Show("Informe enviado", "El informe está disponible en Gestiona en la ficha del paciente en el apartado de Galería", MessageBoxButton.OK, CustomMessageType.Info);
            }
            Cargando.OcultarVentanaCargando();
        }

        #endregion

        #region listview selectionchanged

        /// <summary>
        /// Keeps report items, page items, page buttons and the two image dictionaries in step.
        /// Ticking a report item ticks every page item below it up to the next report item. Ticking
        /// a page ticks its report item, and unticking the last ticked page of a report unticks
        /// that report. SetPage runs at the end so the view stays on a selected page.
        /// </summary>
        private void listViewReports_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            #region Seleccionados

            foreach (object ob in e.AddedItems)
            {
                if (ob is ItemReport)
                {
                    ItemReport reportAnalysis = (ItemReport)ob;
                    var elementos =
                        WrapPanel_ButtonPages.Children.OfType<ButtonPage>().Where(el => el.ReportId == reportAnalysis.ReportId).ToList();
                    foreach (ButtonPage buttonPage in elementos)
                    {
                        buttonPage.Visibility = Visibility.Visible;
                    }

                    // Each page added to SelectedItems raises this handler again with that page in
                    // AddedItems. That nested call moves the page's image into _selectedImages and
                    // shows its button.
                    for (int i = listViewReports.Items.IndexOf(ob) + 1; i < listViewReports.Items.Count && !(listViewReports.Items.GetItemAt(i) is ItemReport); i++)
                    {
                        ItemPage page = listViewReports.Items.GetItemAt(i) as ItemPage;
                        listViewReports.SelectedItems.Add(page);
                        if (!_paginasSeleccionadas.Contains(page.PageId))
                        {
                            _paginasSeleccionadas.Add(page.PageId);
                        }
                    }
                }

                if (ob is ItemPage)
                {
                    ItemPage reportPage = (ItemPage)ob;
                    // Every page item has a matching ButtonPage, added alongside it by
                    // AddReportInListView, and the button is found by the page Guid.
                    WrapPanel_ButtonPages.Children.OfType<ButtonPage>().FirstOrDefault(el => el.Page.Guid == reportPage.PageId).Visibility = Visibility.Visible;
                    _paginasSeleccionadas.Add(reportPage.PageId);

                    bool select = true;
                    // Walks up to the nearest report item above this page. The report item is
                    // ticked with the handler detached, because a handled report selection would
                    // also tick every sibling page.
                    int posicion = listViewReports.Items.IndexOf(ob) - 1;
                    while (select && posicion >= 0)
                    {
                        if (listViewReports.Items.GetItemAt(posicion) is ItemReport)
                        {
                            if (!listViewReports.SelectedItems.Contains(listViewReports.Items.GetItemAt(posicion)))
                            {
                                listViewReports.SelectionChanged -= listViewReports_SelectionChanged;
                                listViewReports.SelectedItems.Add(listViewReports.Items.GetItemAt(posicion));
                                listViewReports.SelectionChanged += listViewReports_SelectionChanged;
                            }
                            select = false;
                        }
                        posicion--;
                    }

                    // Moves the page's entry from _unSelectedImages to _selectedImages. First
                    // throws when the entry is not in _unSelectedImages, so a page must not be
                    // ticked a second time without being unticked in between.
                    var selectedImage = _unSelectedImages.First(x => x.Key.BoundTaxonomyPage.Guid.Equals(reportPage.PageId));
                    _unSelectedImages.Remove(selectedImage.Key);
                    _selectedImages.Add(selectedImage.Key, selectedImage.Value);
                }
            }

            #endregion

            #region Deseleccionados

            foreach (object ob in e.RemovedItems)
            {
                if (ob is ItemReport)
                {
                    ItemReport reportAnalysis = (ItemReport)ob;
                    var elementos =
                        WrapPanel_ButtonPages.Children.OfType<ButtonPage>().Where(el => el.ReportId == reportAnalysis.ReportId).ToList();
                    foreach (ButtonPage buttonPage in elementos)
                    {
                        buttonPage.Visibility = Visibility.Collapsed;
                    }

                    // Removing each page item re-enters this handler with that page in
                    // RemovedItems, which hides the page's button and moves its image back.
                    for (int i = listViewReports.Items.IndexOf(ob) + 1; i < listViewReports.Items.Count && !(listViewReports.Items.GetItemAt(i) is ItemReport); i++)
                    {
                        ItemPage page = listViewReports.Items.GetItemAt(i) as ItemPage;
                        listViewReports.SelectedItems.Remove(page);
                        _paginasSeleccionadas.Remove(page.PageId);
                    }
                }

                if (ob is ItemPage)
                {
                    ItemPage reportPage = (ItemPage)ob;
                    WrapPanel_ButtonPages.Children.OfType<ButtonPage>().FirstOrDefault(el => el.Page.Guid == reportPage.PageId).Visibility = Visibility.Collapsed;

                    _paginasSeleccionadas.Remove(reportPage.PageId);

                    // select stays true only if no other page of the same report is still ticked.
                    // The search runs upward to the report item and then downward to the next
                    // report item.
                    bool select = true;
                    int currentPosition = listViewReports.Items.IndexOf(ob);

                    int posicion = currentPosition - 1;

                    while (listViewReports.Items.GetItemAt(posicion) is ItemPage && select && posicion >= 0)
                    {
                        if (!listViewReports.SelectedItems.Contains(listViewReports.Items.GetItemAt(posicion)))
                        {
                            posicion--;
                        }
                        else
                        {
                            select = false;
                        }
                    }

                    // After the upward walk, posicion points at the report item, or at a ticked
                    // sibling, in which case select is already false. So itemToRemove is the
                    // report item to untick.
                    var itemToRemove = listViewReports.Items.GetItemAt(posicion);

                    posicion = currentPosition + 1;

                    while (posicion < listViewReports.Items.Count && select && listViewReports.Items.GetItemAt(posicion) is ItemPage)
                    {
                        if (!listViewReports.SelectedItems.Contains(listViewReports.Items.GetItemAt(posicion)))
                        {
                            posicion++;
                        }
                        else
                        {
                            select = false;
                        }
                    }

                    // The report item is unticked with the handler detached, so its removal does
                    // not cascade into its pages again.
                    if (select)
                    {
                        listViewReports.SelectionChanged -= listViewReports_SelectionChanged;
                        listViewReports.SelectedItems.Remove(itemToRemove);
                        listViewReports.SelectionChanged += listViewReports_SelectionChanged;
                    }


                    var selectedImage = _selectedImages.First(x => x.Key.BoundTaxonomyPage.Guid.Equals(reportPage.PageId));
                    _selectedImages.Remove(selectedImage.Key);
                    _unSelectedImages.Add(selectedImage.Key, selectedImage.Value);
                }
            }

            #endregion


            // SetPage clamps the old index to the new count. With five selected pages and page 5
            // on screen, unticking one page shows page 4.
            SetPage(_actualPage);
        }

        #endregion
        #region Colores

        /// <summary>
        /// Stores the new colour and rebuilds all pages; InsertPage applies the colour to the
        /// sketches.
        /// </summary>
        private void colorTrazados_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            colorImpresionTrazados = colorTrazados.SelectedColor;
            Redraw();
        }

        #endregion
        #region ComboImpresorasRX

        private void comboImpresoraRX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Redraw();
        }

        #endregion

        #region Superposiciones

        SeleccionSuperposiciones _menuSuperposiciones;
        PopupWindow popupSuperposiciones;

        /// <summary>
        /// Opens the superposition chooser over the main window with every studiable of the case.
        /// The choice comes back through menuSuperposiciones_ClosePopupSuperposiciones.
        /// </summary>
        private void botonSuperposicion_Click(object sender, RoutedEventArgs e)
        {

            popupSuperposiciones = new PopupWindow();

            _menuSuperposiciones = new SeleccionSuperposiciones();
            var istudiables = (GiocondaMenu.ParentWindow as GiocondaWindow).Case.GetIStudiables();
            _menuSuperposiciones.Initialize(istudiables);

            _menuSuperposiciones.ClosePopupSuperposiciones += new SeleccionSuperposiciones.ClosePopupSuperposicionesHandler(menuSuperposiciones_ClosePopupSuperposiciones);
            popupSuperposiciones.ShowPopup(_menuSuperposiciones, _mainWindow);
        }

        /// <summary>
        /// A null result means the chooser closed without a choice. Otherwise the chosen studies
        /// and report are read by reflection from the result's Estudios and Report properties. They
        /// replace _dicIstudiable and _reportForSuperposition, and Initialize then rebuilds the
        /// dialog as a superposition. The popup is closed in both cases.
        /// </summary>
        void menuSuperposiciones_ClosePopupSuperposiciones(object custom)
        {
            CleanSuperposicionesPopup();

            if (custom != null)
            {
                PropertyInfo estudios = custom.GetType().GetProperty("Estudios");
                PropertyInfo report = custom.GetType().GetProperty("Report");

                Dictionary<IStudiable, Color?> estudiosasUsar = estudios.GetValue(custom, null) as Dictionary<IStudiable, Color?>;

                Report reportForSuperposicion = report.GetValue(custom, null) as Report;

                _dicIstudiable = estudiosasUsar;
                _reportForSuperposition = reportForSuperposicion;
                Initialize();
            }

            popupSuperposiciones.HideAndClose();
        }
        #endregion

        #region TextosPersonalizados

        TextBoxElement _textBoxElementEnUso;
        /// <summary>
        /// On the first use of a text box, its default text is stored in the active study's
        /// TextBoxElementsValues, so later edits change the study's copy and leave the template
        /// alone. The stored rich text is then loaded into the editor.
        /// </summary>
        private void ComboTextBoxes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _textBoxElementEnUso = (TextBoxElement)ComboTextBoxes.SelectedItem;

            GiocondaMainWindow mainWindow = (GiocondaMainWindow)this._mainWindow;
            if (!mainWindow.Case.ActiveStudy.Cephalometry.TextBoxElementsValues.ContainsKey(_textBoxElementEnUso))
            {
                mainWindow.Case.ActiveStudy.Cephalometry.TextBoxElementsValues.Add(_textBoxElementEnUso, _textBoxElementEnUso.Text.Value);
            }

            var richTextInBinary = mainWindow.Case.ActiveStudy.Cephalometry.TextBoxElementsValues[_textBoxElementEnUso];
            TextBox.Visibility = Visibility.Visible;

            TextBox.RichText = richTextInBinary;

            var page = _textBoxElementPage[_textBoxElementEnUso];
            // If the page holding the text box is not selected, a default pair with a null Value
            // comes back and the user is told the text will still be saved. Otherwise the view
            // jumps to that page's one-based position in _selectedImages.
            var autoPage = _selectedImages.FirstOrDefault(x => x.Key.BoundTaxonomyPage.Guid.Equals(page.Guid));
            if (autoPage.Value == null)
            {
                CustomMessage.Show("Información", "No se pudo mostrar el cuadro de texto, pero la información que introduzca será modificada. Por favor seleccione la página contenedora en caso de querer mostrarlo", MessageBoxButton.OK, CustomMessageType.Info);
            }
            else
            {
                this.SetPage(_selectedImages.ToList().IndexOf(autoPage) + 1);
            }
        }
        /// <summary>
        /// Every edit is written straight into the active study's values. Nothing is stored while
        /// no text box has been chosen.
        /// </summary>
        private void TextBox_TextChanged(object sender)
        {
            if (_textBoxElementEnUso != null)
            {
                GiocondaMainWindow mainWindow = (GiocondaMainWindow)this._mainWindow;
                mainWindow.Case.ActiveStudy.Cephalometry.TextBoxElementsValues[_textBoxElementEnUso] = TextBox.RichText;
            }
        }
        /// <summary>
        /// Empties the text-box combo and its page map with the handler detached, so no selection
        /// change fires on the cleared list. Redraw then fills the combo again from the selected
        /// pages.
        /// </summary>
        private void BotonTextBox_Click(object sender, RoutedEventArgs e)
        {
            ComboTextBoxes.SelectionChanged -= ComboTextBoxes_SelectionChanged;
            ComboTextBoxes.Items.Clear();
            _textBoxElementPage.Clear();
            ComboTextBoxes.SelectionChanged += ComboTextBoxes_SelectionChanged;
            Redraw();
        }

        #endregion

        /// <summary>
        /// An indeterminate toggle counts as unticked. The flag is static on
        /// NewPrintableSketchEntity, so it applies to every page built by the Redraw that follows.
        /// </summary>
        private void VisualizarEstructurasLibres_Click(object sender, RoutedEventArgs e)
        {
            var button = (System.Windows.Controls.Primitives.ToggleButton)sender;

            GiocondaMainWindow mainWindow = (GiocondaMainWindow)this._mainWindow;

            if (button.IsChecked.HasValue)
            {
                NewPrintableSketchEntity.IsPrintEstructurasLibres = button.IsChecked.Value;
            }
            else
            {
                NewPrintableSketchEntity.IsPrintEstructurasLibres = false;
            }
            Redraw();
        }

        /// <summary>
        /// Convert.ToBoolean turns a null IsChecked into false.
        /// </summary>
        private void VisualizarPuntos_Click(object sender, RoutedEventArgs e)
        {
            NewPrintableSketchEntity.IsPrintDistintivePoint = Convert.ToBoolean(VisualizarPuntos.IsChecked);
            Redraw();
        }

        #region AddReports

        /// <summary>
        /// Reload the report when the reports of the study change, or go back to the edition if points are missing
        /// </summary>
        private void ReportDialog_ChangedReports(bool canPrint, bool canEdit)
        {
            // When the study can print, the whole dialog is rebuilt. Otherwise, and only while the
            // dialog is visible, the user is told that points are missing and is sent to the
            // tracing editor (MenuCefalometria).
            if (canPrint)
            {
                this.Initialize();
            }
            else
            {
                if (this.IsVisible)
                {
                    CustomMessage.Show("Debe completar los puntos que faltan", "Volverá a la pantalla de edición para introducir los puntos de la cefalometría", MessageBoxButton.OK);
                    GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuCefalometria, ((GiocondaMainWindow)_mainWindow).Case);
                }
            }
        }

        #endregion
        #region AddReportsInSelector

        /// <summary>
        /// Rebuilds the page list, the page buttons and all page images from _reports. Old images
        /// are disposed first and the three dictionaries are replaced. The list's handler is
        /// detached during Clear, so that clearing does not move images between dictionaries that
        /// are being replaced. Ticked pages are restored from _paginasSeleccionadas.
        /// </summary>
        private void FillListViewAnalysis()
        {
            List<Guid> pages = new List<Guid>();
            if (listViewReports.SelectedItems.Count > 0)
            {
                foreach (object item in listViewReports.SelectedItems)
                {
                    if (item is ItemPage)
                    {
                        pages.Add((item as ItemPage).PageId);
                    }
                }
            }

            // ClearImages leaves both image dictionaries null, so they are recreated here before
            // any page is inserted.
            ClearImages();
            _selectedImages = new Dictionary<NewPageEntity, Image>();
            _unSelectedImages = new Dictionary<NewPageEntity, Image>();
            _textBoxElementPage = new Dictionary<TextBoxElement, Page>();
            ComboTextBoxes.SelectionChanged -= ComboTextBoxes_SelectionChanged;
            ComboTextBoxes.Items.Clear();
            ComboTextBoxes.SelectionChanged += ComboTextBoxes_SelectionChanged;

            listViewReports.SelectionChanged -= listViewReports_SelectionChanged;

            listViewReports.Items.Clear();

            listViewReports.SelectionChanged += listViewReports_SelectionChanged;
                


            WrapPanel_ButtonPages.Children.Clear();
            _PosicionGlobalPaginaImprension = 1;

            Log.AddEntry("AddStudyInListView in ReportDialog", LogType.MENU, VerboseMode.EXECUTION);

            // For a retracing treatment, an extra report is built first. Its landscape pages hold
            // the treatment's structures and one line from each retraced point to its original
            // position.
            var treatment = _dicIstudiable.First().Key as Treatment;
            if (treatment != null && treatment.TreatmentType == TreatmentTypeEnum.Retrazado)
            {
                //Para añadir las distancias de los puntos retrazados.
                Report report = new Report();
                int HOJAimpr = 40;

                Sketch sketch = null;
                Table table = null;
                var cont = 0;
                // A point with no counterpart in the parent study is skipped and does not count
                // towards the 40 lines per page.
                for (int i = 0; i < treatment.Cephalometry.AddedDistinctivePoints.Count; )
                {
                    var pointResult = treatment.Cephalometry.AddedDistinctivePoints[i];
                    var pointNoRetrazado = treatment.Parent.Cephalometry.FindPointEntityFromDistinctivePoint(pointResult.BoundTaxonomyElement as NewDistinctivePoint);
                    if (pointResult == null || pointNoRetrazado == null)
                    {
                    }
                    else
                    {
                        if (sketch == null)
                        {
                            // Each new sketch gets its own landscape page, named Evaluación
                            // puntos, in the same extra report.
                            Page page = new Page() { Orientation = Orientation.Horizontal };
                            page.Name = "Evaluación puntos";

                            // The sketch takes the projection of the first report, so _reports
                            // must not be empty here.
                            sketch = new Sketch(_reports[0].Projection.Guid, string.Empty);

                            foreach (var struc in treatment.Cephalometry.GetStructureEntities())
                            {
                                // Each structure of the treatment is copied into a new
                                // StructureDraw, so the comparison sketch shows the outlines
                                // together with the lines.
                                StructureDraw newStructure = new StructureDraw((struc.BoundTaxonomyElement as StructureDraw).NewStructure);
                                sketch.Children.Add(newStructure);
                            }

                            SketchElement sketchPage = new SketchElement(sketch);
                            sketchPage.Position = new Point(120, -20);

                            page.Children.Add(sketchPage);

                            report.Pages.Add(page);

                        }

                        // The line joins the retraced point to the parent study's matching point
                        // and is marked as directed.
                        SimpleLineDraw distanceLine = new SimpleLineDraw(pointResult.Position, pointNoRetrazado.Position);

                        distanceLine.IsDirected = true;

                        // The distance is measured in image units and multiplied by the parent
                        // study's scale. The colour bands are below 1, below 2, below 3, below 5,
                        // and 5 or more. For example, a 25-unit gap with a scale of 0.1 gives 2.5
                        // and a yellow line.
                        System.Windows.Vector distance = pointResult.Position - pointNoRetrazado.Position;
                        double resultDistance = (distance.Length * treatment.Parent.Cephalometry.Scale);

                        if (resultDistance < 1)
                        {
                            distanceLine.Color = Colors.Green;
                        }
                        else if (resultDistance < 2)
                        {
                            distanceLine.Color = Colors.PaleGreen;
                        }
                        else if (resultDistance < 3)
                        {
                            distanceLine.Color = Colors.Yellow;
                        }
                        else if (resultDistance < 5)
                        {
                            distanceLine.Color = Colors.Orange;
                        }
                        else
                        {
                            distanceLine.Color = Colors.Red;
                        }
                        sketch.Children.Add(distanceLine);
                        cont++;
                        // After 40 lines the sketch is dropped, so the next matching point starts
                        // a new page. For example, 85 matching points give pages of 40, 40 and 5
                        // lines.
                        if (cont % HOJAimpr == 0)
                        {
                            cont = 0;
                            sketch = null;
                            table = null;
                        }
                    }

                    i++;
                }

                // The point report is listed before the parent study's own reports.
                AddReportInListView(report);
            }
           
            foreach (var report in _reports)
            {
                AddReportInListView(report);
            }
            // The custom-text expander is hidden when no selected page holds a text box; this
            // method only ever hides it.
            if (ComboTextBoxes.Items.IsEmpty) { ExpanderTextosPersonalizados.Visibility = Visibility.Collapsed; }
            // From now on, rebuilds tick only the pages remembered in _paginasSeleccionadas.
            _isFirst = false;
            Log.AddEntry("Estudio Añadido al ListView", LogType.MENU, VerboseMode.OPERATIVE);
        }

        /// <summary>
        /// Adds a report item followed by one item per page. The pages are sorted by name and
        /// labelled with their position, for example "Name (Página 2/3)". Each page also gets a
        /// jump button and a rendered image through InsertPage. Selection is set with the list's
        /// handler detached, because InsertPage places each image in the right dictionary directly.
        /// </summary>
        private void AddReportInListView(Report report)
        {
            Log.AddEntry("AddAnalysisInListView in ReportDialog", LogType.MENU, VerboseMode.EXECUTION);

            ItemReport itemReport = new ItemReport(report.Guid);
            itemReport.textoItem.Content = report.Name + " (Análisis)";

            listViewReports.Items.Add(itemReport);

            listViewReports.SelectionChanged -= listViewReports_SelectionChanged;
            // The report item starts ticked on the first build, or when any of its pages was
            // ticked before the rebuild.
            if (_isFirst)
            {
                listViewReports.SelectedItems.Add(itemReport);
            }
            else
            {
                foreach (Page page in report.Pages.OrderBy(e => e.Name))
                {
                    if (_paginasSeleccionadas.Any(e => e == page.Guid))
                    {
                        listViewReports.SelectedItems.Add(itemReport);
                        break;
                    }
                }
            }
            listViewReports.SelectionChanged += listViewReports_SelectionChanged;

            int cont = 1;
            foreach (Page page in report.Pages.OrderBy(e => e.Name))
            {
                ItemPage item = new ItemPage(page.Guid, report.Guid);
                item.textoItem.Content = page.Name + "\t (Página " + cont + "/" + report.Pages.Count + ")";
                item.Cursor = Cursors.Hand;

                listViewReports.Items.Add(item);
                listViewReports.SelectionChanged -= listViewReports_SelectionChanged;
                if (_isFirst)
                {
                    listViewReports.SelectedItems.Add(item);
                    // On the first build every page Guid is remembered as ticked, and that is what
                    // later rebuilds restore.
                    _paginasSeleccionadas.Add(item.PageId);
                }
                else
                {
                    if (_paginasSeleccionadas.Any(e => e == item.PageId))
                    {
                        listViewReports.SelectedItems.Add(item);
                    }
                }
                listViewReports.SelectionChanged += listViewReports_SelectionChanged;

                ButtonPage buttonPage = new ButtonPage();
                // The button carries the page and its report Guid; the selection handler finds
                // buttons by either one.
                buttonPage.Initialize(page, report.Guid);
                buttonPage.Click += new RoutedEventHandler(ButtonDirectPage_Click);
                WrapPanel_ButtonPages.Children.Add(buttonPage);

                _PosicionGlobalPaginaImprension++;
                cont++;
                InsertPage(page, report);
                // Text boxes are offered only from ticked pages, and the buttons of unticked pages
                // are hidden.
                if (_isFirst || _paginasSeleccionadas.Any(e => e == item.PageId))
                {
                    foreach (Element element in page.Children.OfType<Element>())
                    {
                        if (element is TextBoxElement)
                        {
                            ComboTextBoxes.Items.Add(element);
                            _textBoxElementPage.Add((element as TextBoxElement), page);
                        }
                    }
                }
                else
                {
                    buttonPage.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Jumps to the page by Guid. If that page is not selected, SetPage finds no entry and
        /// empties the viewer.
        /// </summary>
        void ButtonDirectPage_Click(object sender, RoutedEventArgs e)
        {
            SetPage((sender as ButtonPage).Page.Guid);
        }

        /// <summary>
        /// Prints tables and then tracings with the configured printers. Unlike
        /// botonImprimir_Click, it leaves the study state unchanged.
        /// </summary>
        public void ImpresionTotal()
        {
            Log.AddEntry("botonImprimir_Click clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            ImprimirTablas(false);
            ImprimirTrazados(false);
        }

        #endregion
        #region AddPagesInImagesList

        /// <summary>
        /// Fill the array that contains the images for every page of the history
        /// </summary>
        private void InsertPage(Page page, Report reportParent)
        {
            // Sketch colours are stored on the page template itself. They are rewritten only when
            // the first sketch differs from the chosen colour, and then every sketch on the page
            // gets that colour.
            if (page.Children.OfType<SketchElement>().Count() > 0 && colorImpresionTrazados != page.Children.OfType<SketchElement>().First().Color)
            {
                foreach (SketchElement sketch in page.Children.OfType<SketchElement>())
                {
                    sketch.Color = colorImpresionTrazados;
                }
            }

            // The page entity renders the page for all studiables in _dicIstudiable. Its image
            // goes to the selected or unselected set by the same rule that ticked its list item.
            var tempPageEntity = new NewPageEntity(page, _dicIstudiable, 0, reportParent);
            tempPageEntity.VisualizarPuntosDistintivos = _visualizarPuntosDistintivosTrazados;
            var image = GetImageFroPage(page, tempPageEntity);

            if (_isFirst || _paginasSeleccionadas.Any(e => e == page.Guid))
            {
                _selectedImages.Add(tempPageEntity, image);
            }
            else
            {
                _unSelectedImages.Add(tempPageEntity, image);
            }
            
            Log.AddEntry("Pagina Insertada", LogType.MENU, VerboseMode.OPERATIVE);
        }

        /// <summary>
        /// Renders the page to an Image with the current offsets and 1000 as the size argument. It
        /// then attaches the shared transform, centred on the bitmap's middle. The scale is reset
        /// to 1, which affects every page on screen until SetZoom runs again. Freeze makes the
        /// bitmap read-only.
        /// </summary>
        private Image GetImageFroPage(Page page, NewPageEntity pageEntity)
        {
            Image image = pageEntity.Export(offsetX.IntValue ?? 0, offsetY.IntValue ?? 0, 1000,false);

            // Integer division: a bitmap 1001 pixels wide gives a centre of 500.
            _pageTransform.CenterX = ((System.Windows.Media.Imaging.BitmapSource)image.Source).PixelWidth / 2;
            _pageTransform.CenterY = ((System.Windows.Media.Imaging.BitmapSource)image.Source).PixelHeight / 2;
            image.Source.Freeze();
            _pageTransform.ScaleX = 1.0;
            _pageTransform.ScaleY = 1.0;
            image.LayoutTransform = _pageTransform;
            image.VerticalAlignment = VerticalAlignment.Center;
            image.HorizontalAlignment = HorizontalAlignment.Center;
            image.Stretch = System.Windows.Media.Stretch.None;
            image.Tag = (page.Name);

            return image;
        }

        #endregion
        #region Set/Clear

        /// <summary>
        /// Set the page to the value as argument
        /// </summary>
        /// <param name="p"></param>
        private void SetPage(int p)
        {

            // Clamps the requested page into the range 1 to the count. With 4 selected pages, 0
            // shows page 1 and 7 shows page 4. With nothing selected, the index becomes 0 and the
            // viewer is emptied, which the print and key handlers check for.
            if (_selectedImages.Count() > 0)
            {
                if (p < 1)
                {
                    this._actualPage = 1;

                }
                else if (p > _selectedImages.Count)
                {
                    this._actualPage = _selectedImages.Count;

                }
                else
                {
                    this._actualPage = p;
                }
                scrollviewerPaginas.Content = _selectedImages.ElementAt(_actualPage - 1).Value;
            }
            else
            {
                this._actualPage = 0;
                scrollviewerPaginas.Content = null;
            }

            Log.AddEntry("Establecida página a la " + p, LogType.MENU, VerboseMode.STRUCTURAL);
        }

        /// <summary>
        /// Set the page to the guid as argument
        /// </summary>
        /// <param name="pageId"></param>
        private void SetPage(Guid pageId)
        {

            // Looks the page up by Guid among the selected images only. An unselected Guid yields
            // a default entry whose IndexOf is -1, so the index becomes 0 and the viewer is
            // emptied.
            if (_selectedImages.Count() > 0)
            {
                var tempImg = _selectedImages.FirstOrDefault(e => e.Key.BoundTaxonomyPage.Guid == pageId);
                this._actualPage = _selectedImages.ToList().IndexOf(tempImg) + 1;
                scrollviewerPaginas.Content = tempImg.Value;


            }
            else
            {
                this._actualPage = 0;
                scrollviewerPaginas.Content = null;
            }

            Log.AddEntry("Establecida página a la " + this._actualPage, LogType.MENU, VerboseMode.STRUCTURAL);
        }

        /// <summary>
        /// Clear all images (dispose)
        /// </summary>
        private void ClearImages()
        {
            // Moves every unselected entry into _selectedImages so that one loop can release them
            // all: each image loses its source and transform, and each page entity is disposed.
            // Both fields end up null, so the caller must assign new dictionaries before using
            // them.
            scrollviewerPaginas.Content = null;
            if (_selectedImages != null)
            {
                while (_unSelectedImages.Count() > 0)
                {
                    var unselectedPage = _unSelectedImages.First();
                    _selectedImages.Add(unselectedPage.Key, unselectedPage.Value);
                    _unSelectedImages.Remove(unselectedPage.Key);
                }
                _unSelectedImages.Clear();
                _unSelectedImages = null;

                for (int i = _selectedImages.Count - 1; i >= 0; --i)
                {
                    // Always takes element 0, because each pass removes it; i only counts the
                    // passes.
                    var selectedImage = _selectedImages.ElementAt(0);

                    selectedImage.Value.Source = null;
                    selectedImage.Value.LayoutTransform = null;
                    _selectedImages[selectedImage.Key] = null;
                    _selectedImages.Remove(selectedImage.Key);
                    selectedImage.Key.Dispose();
                }
                _selectedImages.Clear();
                _selectedImages = null;

                Log.AddEntry("Imagenes borradas", LogType.MENU, VerboseMode.STRUCTURAL);
            }
        }

        /// <summary>
        /// Marks the first studiable's cephalometry as Printed when that studiable is a Study. It
        /// also raises ChangeStudyState with the case id when the study has a case and a handler is
        /// attached. Other first entries are left unchanged.
        /// </summary>
        private void EstablecerEstadoPrinted()
        {
            if (_dicIstudiable.FirstOrDefault().Key is Study)
            {
                (_dicIstudiable.FirstOrDefault().Key as Study).Cephalometry.StudyState = StudyState.Printed;
                if (((_dicIstudiable.FirstOrDefault().Key as Study).Case != null) && (ChangeStudyState != null))
                {
                    this.ChangeStudyState((_dicIstudiable.FirstOrDefault().Key as Study).Case.Id, StudyState.Printed);
                }
            }
        }

        #endregion


        #region offsetXY

        /// <summary>
        /// Offsets are read from the boxes at render time, so a rebuild is all it takes to apply
        /// them.
        /// </summary>
        private void offsetX_LostFocus(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("offsetX_LostFocus clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            Redraw();
        }

        private void offsetY_LostFocus(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("offsetY_TextDecimalChanged clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            Redraw();
        }

        /// <summary>
        /// Copies every print field into the _forPrint values of the patient of the first
        /// studiable's case, storing null for an empty box, then rebuilds so the pages show the new
        /// text. All nine fields are copied whichever box lost focus.
        /// </summary>
        private void NombrePaciente_OnLostFocus(object sender, RoutedEventArgs e)
        {
            var casosToprint = _dicIstudiable.Keys.ToList();

            var first = casosToprint.FirstOrDefault().Case.Patient;
            first._forPrintName = string.IsNullOrEmpty(nombrePaciente.Text) ? null : nombrePaciente.Text;
            first._forPrintPatientLastName = string.IsNullOrEmpty(apellidosPaciente.Text) ? null : apellidosPaciente.Text;
            first._forPrintSex = string.IsNullOrEmpty(sexo.Text) ? null : sexo.Text;
            first._forPrintDateStudy = string.IsNullOrEmpty(fechaEstudio.Text) ? null : fechaEstudio.Text;
            first._forPrintBirthDate = string.IsNullOrEmpty(fechaNacimiento.Text) ? null : fechaNacimiento.Text;
            first._forPrintAge = string.IsNullOrEmpty(edad.Text) ? null : edad.Text;
            first._forPrintPrescriptorName = string.IsNullOrEmpty(nombrePrescriptor.Text) ? null : nombrePrescriptor.Text;
            first._forPrintNombreProyeccion = string.IsNullOrEmpty(nombreProyeccion.Text) ? null : nombreProyeccion.Text;
            first._forPrintReportName = string.IsNullOrEmpty(nombreInforme.Text) ? null : nombreInforme.Text;
            Log.AddEntry("NombrePaciente_OnLostFocus clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            Redraw();
        }

        /// <summary>
        /// Captures the page index, zoom and scroll offsets before the rebuild and restores them
        /// after it. SetZoom must come after FillListViewAnalysis, because rendering resets the
        /// shared transform's scale to 1. Every redraw also flags the case as modified.
        /// </summary>
        private void Redraw()
        {
            try
            {
                Cargando.MostrarVentanaCargando("Generando estudio de nuevo");
                int indexPage = _actualPage;
                double zoom = _zoom;
                double horizontal = scrollviewerPaginas.HorizontalOffset;
                double vertical = scrollviewerPaginas.VerticalOffset;
                (GiocondaMenu.ParentWindow as GiocondaWindow).IsModifiedCase = true;
                FillListViewAnalysis();
                SetPage(indexPage);
                SetZoom(zoom);
                scrollviewerPaginas.ScrollToHorizontalOffset(horizontal);
                scrollviewerPaginas.ScrollToVerticalOffset(vertical);
            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }
        }

        #endregion
        #region subFunctions

        /// <summary>
        /// Unsubscribes from the chooser and drops the reference; the caller closes the popup
        /// window itself.
        /// </summary>
        private void CleanSuperposicionesPopup()
        {
            if (_menuSuperposiciones != null)
            {
                _menuSuperposiciones.ClosePopupSuperposiciones -= new SeleccionSuperposiciones.ClosePopupSuperposicionesHandler(menuSuperposiciones_ClosePopupSuperposiciones);
                _menuSuperposiciones = null;
            }
        }

        #endregion

        #region Exportar

        /// <summary>
        /// Passes the selected pages, current offsets and studiables to Exportar with isPathDefault
        /// false. The toggle is reset first so the button behaves as a push button.
        /// </summary>
        private void botonExportarDisco_Click(object sender, RoutedEventArgs e)
        {
            botonExportarADisco.IsChecked = false;
            InvokeExportar(_selectedImages, new Point(offsetX.IntValue ?? 0, offsetY.IntValue ?? 0), _dicIstudiable.Keys.ToList(), false);
        }

        private void botonExportarExcel_Click(object sender, RoutedEventArgs e)
        {
            ExcelFunctions.ExportarExcel(((GiocondaMainWindow)_mainWindow).Case);
            botonExportarExcel.IsChecked = false;
        }

        /// <summary>
        /// Exports the selected pages with isPathDefault true, then opens the mail panel addressed
        /// to a prescriptor.
        /// </summary>
        private void botonEnviarMail_Click(object sender, RoutedEventArgs e)
        {
            Cargando.MostrarVentanaCargando("Cargando mail...");
            Log.AddEntry("botonEnviarMail_Click clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            InvokeExportar(_selectedImages, new Point(offsetX.IntValue ?? 0, offsetY.IntValue ?? 0), _dicIstudiable.Keys.ToList(), true);
            var tempManyCases = _dicIstudiable.FirstOrDefault().Key.Case.GetStudiesList();
            // The latest study of the case by date supplies the prescriptor whose e-mail address
            // is passed to the mail panel.
            string istudiable = tempManyCases.OrderBy(ele => ele.Date).LastOrDefault().Prescriptor.Email;
            Cargando.OcultarVentanaCargando();
            (GiocondaMenu.ParentWindow as GiocondaMainWindow).ShowPanelHidePrevious(PanelesVentanas.MenuSendEmail, istudiable);
            Log.AddEntry("Boton Enviar Email pulsado", LogType.MENU, VerboseMode.STRUCTURAL);
            botonEnviarMail.IsChecked = false;
        }

        /// <summary>
        /// Sends the case's spreadsheet to the remote service while the loading window is shown.
        /// </summary>
        private void botonExportarExcelGestiona_Click(object sender, RoutedEventArgs e)
        {
            Cargando.MostrarVentanaCargando("Exportando a gestiona...");
            ExcelFunctions.ExportarExcelToGestiona(((GiocondaMainWindow)_mainWindow).Case);
            botonExportarGestionaXLS.IsChecked = false;
            Cargando.OcultarVentanaCargando();
        }

        private void botonExportarImgsGestiona_Click(object sender, RoutedEventArgs e)
        {
            ExportarGestionaImgs(false);

            botonExportarGestionaJPGs.IsChecked = false;
        }

        private void botonExportarSalud20Gestiona_Click(object sender, RoutedEventArgs e)
        {
            ExportarGestionaImgs(true);

            botonExportarGestionaSalud20.IsChecked = false;
        }
        #endregion

        #region Impresion

        /// <summary>
        /// Prints every selected tracing page as one document. SelectTrazadosPrinterSettings
        /// chooses the printer, and a cancelled dialog or an empty selection prints nothing. The
        /// PrintPage handler is attached only for this job and removed in finally, because the
        /// queue and counter fields are shared with the other print methods.
        /// </summary>
        private void ImprimirTrazados(bool isCustom)
        {
            PrintDocument pDocument = new PrintDocument();

            var selectPrinterResult = SelectTrazadosPrinterSettings(ref pDocument, isCustom);
            if (selectPrinterResult == DialogResult.OK)
            {
                // The queue and counter are reset only after a printer has been chosen, so a
                // cancelled dialog leaves them as they were.
                _pagesForPrint.Clear();
                _printingNumberPage = 0;
                SelectTrazados();

                if (_pagesForPrint.Count > 0)
                {
                    pDocument.PrintPage += pDocument_PrintPage;
                    pDocument.DocumentName = ((GiocondaMainWindow)_mainWindow).Case.Patient.FullName + " Trazados";
                    try
                    {
                        pDocument.Print();
                        Log.AddEntry("Trazados impresos", LogType.MENU, VerboseMode.OPERATIVE);
                        Log.AddEntry("PrinterName: " + pDocument.PrinterSettings.PrinterName + "\n Bandeja: " + pDocument.PrinterSettings.PaperSources, LogType.MENU, VerboseMode.OPERATIVE);
                    }
                    catch (Exception exr)
                    {
                        CustomMessage.Show("Error de impresión", "No se pudo imprimir. ¿La impresora está funcionando correctamente?.", MessageBoxButton.OK, CustomMessageType.Info);
                        Log.AddError("Error al imprimir en " + pDocument.PrinterSettings.PrinterName, exr);
                    }
                    finally
                    {
                        pDocument.PrintPage -= pDocument_PrintPage;  
                    }
                }
                pDocument = null;
            }
        }

        /// <summary>
        /// Follows the same steps as ImprimirTrazados, but for pages of type Tablas, using the
        /// table printer and a document named after the patient plus Tablas.
        /// </summary>
        private void ImprimirTablas(bool isCustom)
        {
            PrintDocument pDocument = new PrintDocument();

            var selectPrinterResult = SelectTablasPrinterSettings(ref pDocument, isCustom);
            if (selectPrinterResult == DialogResult.OK)
            {
                _pagesForPrint.Clear();
                _printingNumberPage = 0;
                SelectTablas();

                if (_pagesForPrint.Count > 0)
                {
                    pDocument.PrintPage += pDocument_PrintPage;
                    pDocument.DocumentName = ((GiocondaMainWindow)_mainWindow).Case.Patient.FullName + " Tablas";
                    try
                    {
                        pDocument.Print(); 
                        Log.AddEntry("Tablas impresas", LogType.MENU, VerboseMode.OPERATIVE);
                        Log.AddEntry("PrinterName: " + pDocument.PrinterSettings.PrinterName + "\n Bandeja: " + pDocument.PrinterSettings.PaperSources, LogType.MENU, VerboseMode.OPERATIVE);
                    }
                    catch (Exception exr)
                    {
                        CustomMessage.Show("Error de impresión", "No se pudo imprimir. ¿La impresora está funcionando correctamente?", MessageBoxButton.OK, CustomMessageType.Error);
                        Log.AddError("Error al imprimir en " + pDocument.PrinterSettings.PrinterName, exr);
                    }
                    finally
                    {
                        pDocument.PrintPage -= pDocument_PrintPage;    
                    }    
                }
                pDocument = null;
            }
        }

        /// <summary>
        /// Uses the table printer and paper source from preferences when both exist on this
        /// machine, returning OK without asking. If either is missing, or isCustomRequired is true,
        /// a print dialog opens; the missing-printer message appears only in the non-custom case.
        /// For example, if the printer is installed but its tray name has changed, the user sees
        /// the message and then the dialog.
        /// </summary>
        private DialogResult SelectTablasPrinterSettings(ref PrintDocument pDocument, bool isCustomRequired)
        {

            bool isPrinterForTablesAvailable = false;
            bool isPrinterForTablesPaperSourceAvailable = false;

            foreach (String printer in PrinterSettings.InstalledPrinters)
            {
                if (printer.Equals(EasyPreferences.Settings.PrintersSettings.Tablas))
                {
                    isPrinterForTablesAvailable = true;
                    break;
                }
            }
            if (isPrinterForTablesAvailable)
            {
                // PrinterName is set before PaperSources is read, so the trays searched are those
                // of the configured printer.
                pDocument.PrinterSettings.PrinterName = EasyPreferences.Settings.PrintersSettings.Tablas;

                foreach (PaperSource paperSource in pDocument.PrinterSettings.PaperSources)
                {
                    if (paperSource.SourceName.Equals(EasyPreferences.Settings.PrintersSettings.TablasPaperSource))
                    {
                        pDocument.DefaultPageSettings.PaperSource = paperSource;
                        isPrinterForTablesPaperSourceAvailable = true;
                        break;
                    }
                }
            }

            var dialogResult = DialogResult.OK;
            if ((!isPrinterForTablesAvailable || !isPrinterForTablesPaperSourceAvailable) | isCustomRequired)
            {
                if (!isCustomRequired)
                {
                    CustomMessage.Show("Compruebe la impresora", "La impresora seleccionada para tablas no está disponible", MessageBoxButton.OK, CustomMessageType.Info);
                }
                var printDialog = new System.Windows.Forms.PrintDialog();
                printDialog.AllowSomePages = false;
                printDialog.AllowPrintToFile = false;
                printDialog.AllowCurrentPage = false;
                // The document takes the dialog's printer and page settings before the dialog
                // opens, and the dialog's result alone decides whether the caller prints.
                pDocument.PrinterSettings = printDialog.PrinterSettings;
                pDocument.DefaultPageSettings = printDialog.PrinterSettings.DefaultPageSettings;
                dialogResult = printDialog.ShowDialog();
            }
            return dialogResult;
        }

        /// <summary>
        /// Follows the same rules as SelectTablasPrinterSettings, using the tracing printer and
        /// paper source from preferences.
        /// </summary>
        private DialogResult SelectTrazadosPrinterSettings(ref PrintDocument pDocument, bool isCustomRequired)
        {

            bool isPrinterForTablesAvailable = false;
            bool isPrinterForTablesPaperSourceAvailable = false;

            foreach (String printer in PrinterSettings.InstalledPrinters)
            {
                if (printer.Equals(EasyPreferences.Settings.PrintersSettings.Trazados))
                {
                    isPrinterForTablesAvailable = true;
                    break;
                }
            }
            if (isPrinterForTablesAvailable)
            {
                pDocument.PrinterSettings.PrinterName = EasyPreferences.Settings.PrintersSettings.Trazados;

                foreach (PaperSource paperSource in pDocument.PrinterSettings.PaperSources)
                {
                    if (paperSource.SourceName.Equals(EasyPreferences.Settings.PrintersSettings.TrazadosPaperSource))
                    {
                        pDocument.DefaultPageSettings.PaperSource = paperSource;
                        isPrinterForTablesPaperSourceAvailable = true;
                        break;
                    }
                }
            }

            var dialogResult = DialogResult.OK;
            if ((!isPrinterForTablesAvailable || !isPrinterForTablesPaperSourceAvailable) | isCustomRequired)
            {
                if (!isCustomRequired)
                {
                    CustomMessage.Show("Compruebe la impresora", "La impresora seleccionada para trazados no está disponible", MessageBoxButton.OK, CustomMessageType.Info);
                }
                var printDialog = new System.Windows.Forms.PrintDialog();
                printDialog.AllowSomePages = false;
                printDialog.AllowPrintToFile = false;
                printDialog.AllowCurrentPage = false;
                pDocument.PrinterSettings = printDialog.PrinterSettings;
                pDocument.DefaultPageSettings = printDialog.PrinterSettings.DefaultPageSettings;
                dialogResult = printDialog.ShowDialog();
            }
            return dialogResult;
        }

        /// <summary>
        /// Queues the selected table pages in the order of _selectedImages; unticked pages are
        /// never queued.
        /// </summary>
        private void SelectTablas()
        {
            foreach (NewPageEntity page in _selectedImages.Keys)
            {
                if (page.TypeImpresion == TypeImpresion.Normal)
                {
                    _pagesForPrint.Add(page);
                }
            }

            Log.AddEntry("Tablas Seleccionadas", LogType.MENU, VerboseMode.STRUCTURAL);
        }

        private void SelectTrazados()
        {
            foreach (NewPageEntity page in _selectedImages.Keys)
            {
                if (page.TypeImpresion == TypeImpresion.Trasparencia)
                {
                    _pagesForPrint.Add(page);
                }
            }

            Log.AddEntry("Trazados Seleccionados", LogType.MENU, VerboseMode.STRUCTURAL);
        }

        /// <summary>
        /// The print system calls this once per sheet. It sets the image size corrections, lays out
        /// the graphics for the paper orientation and draws the entry at _printingNumberPage.
        /// Outside the DBO build it also draws a light grey footer. It asks for another sheet while
        /// queue entries remain.
        /// </summary>
        void pDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            Log.AddEntry("pDocument_PrintPage clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);

            // With several studiables the correction is 1 in both directions. With one, the stored
            // values of the chosen RX printer give the ratio TeoricH / RealH horizontally and
            // TeoricV / RealV vertically.
            if (_dicIstudiable.Count > 1)
            {
                foreach (var istudiable in _dicIstudiable)
                {
                    istudiable.Key.MainImage.CorrectionX = 1;
                    istudiable.Key.MainImage.CorrectionY = 1;
                }
            }
            else
            {
                foreach (var istudiable in _dicIstudiable)
                {
                    // The combo shows names with spaces; replacing the spaces with underscores
                    // gives back the attribute name stored in preferences.
                    var impresora = new ImpresoraStruct("Seleccionada", EasyPreferences.Settings.GetNode("ImpresorasRx").GetAttribute(comboImpresoraRX.SelectedValue.ToString().Replace(' ', '_')));
                    istudiable.Key.MainImage.CorrectionX = impresora.TeoricH / impresora.RealH;
                    istudiable.Key.MainImage.CorrectionY = impresora.TeoricV / impresora.RealV;
                }
            }

            System.Drawing.Rectangle marginBounds = e.MarginBounds;

            // ResetTransform clears any transform on the graphics before this sheet's own
            // translation and rotation are applied.
            e.PageSettings.Margins = new Margins(0, 0, 0, 0);
            e.Graphics.ResetTransform();

            //Si la página es horizontal y el size de la pagina es vertical cambiara la impresion.
            int litleMarginH = 195;
            int litleMarginV = 277;

            double sizeWidth;
            double sizeHeight;

            // A landscape page on portrait paper is rotated 90 degrees and shifted right by the
            // visible width plus the printable left edge, and the printable width and height are
            // swapped. PrintableArea is in hundredths of an inch, so dividing by 100 gives inches
            // before ConvertInchTo_mm.
            if (_pagesForPrint[_printingNumberPage].Orientation == Orientation.Horizontal && e.Graphics.VisibleClipBounds.Height > e.Graphics.VisibleClipBounds.Width)
            {
                e.Graphics.TranslateTransform(e.Graphics.VisibleClipBounds.Width + e.PageSettings.PrintableArea.Left, -e.PageSettings.PrintableArea.Top);
                e.Graphics.RotateTransform(90);

                sizeWidth = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Height / 100d);
                sizeHeight = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Width / 100d);
                // Footer positions in millimetres for each layout; they are converted to page
                // pixels when the text is drawn.
                litleMarginH = 227;
                litleMarginV = 195;
            }
            else
            {
                e.Graphics.TranslateTransform(-e.PageSettings.PrintableArea.Left, -e.PageSettings.PrintableArea.Top);

                sizeWidth = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Width / 100d);
                sizeHeight = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Height / 100d);
                litleMarginH = 140;
                litleMarginV = 277;
            }

            // The page draws itself onto the transformed graphics at the printable size in
            // millimetres, with the same offsets as the preview.
            _pagesForPrint[_printingNumberPage].Print(e.Graphics, offsetX.IntValue ?? 0, offsetY.IntValue ?? 0, sizeWidth, sizeHeight);

            if (!IsDBO)
            {
                // The footer font size is 10 points, converted to millimetres and then to page
                // pixels.
                var font = new System.Drawing.Font("Segoe UI", (float)_pagesForPrint[_printingNumberPage].Convert_mmToPagePixelsY(NewPageEntity.ConvertPointToMM(10)), System.Drawing.GraphicsUnit.Pixel);
                e.Graphics.DrawString("powered by Gioconda OrthoCeph", font, System.Drawing.Brushes.LightGray, (float)_pagesForPrint[_printingNumberPage].Convert_mmToPagePixelsX(litleMarginH), (float)_pagesForPrint[_printingNumberPage].Convert_mmToPagePixelsY(litleMarginV));
            }

            // The counter advances after each sheet, and printing stops when it reaches the queue
            // length. With three queued pages the checks are 3 != 1, 3 != 2 and 3 != 3, which
            // gives three sheets.
            e.HasMorePages = _pagesForPrint.Count != ++_printingNumberPage;
        }

        /// <summary>
        /// Prints only the page on screen, and returns at once when no page is shown.
        /// </summary>
        private void botonImprimirActual_Click(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("botonImprimirActual_Click clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);

            if (_actualPage < 1)
            {
                botonImprimirActual.IsChecked = false;
                return;
            }

            PrintDocument pDocument = new PrintDocument();

            DialogResult selectPrinterResult;

            //Si la página es de tablas, imprimirá desde el pricipio con la orientación de tablas, sino, imprimirá el trazado.
            if (((_selectedImages.ElementAt(_actualPage - 1)).Key).BoundTaxonomyPage.Name != null && (_selectedImages.ElementAt(_actualPage - 1)).Key.TypeImpresion == TypeImpresion.Trasparencia)
            {
                // A named tracing page goes to the tracing printer; every other page, including a
                // tracing page without a name, goes to the table printer.
                selectPrinterResult = SelectTrazadosPrinterSettings(ref pDocument, false);
            }
            else
            {
                selectPrinterResult = SelectTablasPrinterSettings(ref pDocument, false);
            }


            if (selectPrinterResult == DialogResult.OK)
            {
                // The shared queue holds just the current page, so the PrintPage handler prints a
                // single sheet.
                _printingNumberPage = 0;
                _pagesForPrint.Clear();
                _pagesForPrint.Add(_selectedImages.ElementAt(_actualPage - 1).Key);
                pDocument.PrintPage += pDocument_PrintPage;
                pDocument.DocumentName = ((GiocondaMainWindow)_mainWindow).Case.Patient.FullName + ((_selectedImages.ElementAt(_actualPage - 1)).Key.BoundTaxonomyPage).Name;
                try
                {
                    pDocument.Print();
                    Log.AddEntry("Pagina Imprimida Correctamente", LogType.MENU, VerboseMode.OPERATIVE);
                    Log.AddEntry("Nombre del Documento: " + pDocument.DocumentName + "\n Impresora seleccionada: " + pDocument.PrinterSettings.PrinterName + "\n Bandeja seleccionada: " + pDocument.PrinterSettings.PaperSources + "\n Es la impresora por defecto: " + pDocument.PrinterSettings.IsDefaultPrinter, LogType.MENU, VerboseMode.OPERATIVE);
                }
                catch (Exception exr)
                {
                    CustomMessage.Show("Error de impresión", "No se pudo imprimir. ¿La impresora está funcionando correctamente?.", MessageBoxButton.OK, CustomMessageType.Info);
                    Log.AddError("Error al imprimir en " + pDocument.PrinterSettings.PrinterName, exr);
                    
                }
                finally
                {
                    pDocument.PrintPage -= pDocument_PrintPage;  
                }
                pDocument = null;
            }
            botonImprimirActual.IsChecked = false;
        }

        /// <summary>
        /// Always opens the print dialog, first for tables and then for tracings, and does not mark
        /// the study as printed.
        /// </summary>
        private void botonImprimirCustom_Click(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("botonImprimirCustom_Click clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            ImprimirTablas(true);
            ImprimirTrazados(true);
            botonImprimirCustom.IsChecked = false;
        }

        /// <summary>
        /// Prints tracings, then tables, then marks the study as printed whatever the dialogs
        /// returned. The DBO build also exports the selected pages with isPathDefault true.
        /// </summary>
        private void botonImprimir_Click(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("botonImprimir_Click clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            ImprimirTrazados(false);
            ImprimirTablas(false);

            EstablecerEstadoPrinted();

            botonImprimir.IsChecked = false;

            if (IsDBO)
            {
                InvokeExportar(_selectedImages, new Point(offsetX.IntValue ?? 0, offsetY.IntValue ?? 0), _dicIstudiable.Keys.ToList(), true);
            }
        }

        /// <summary>
        /// Prints only the table pages and then marks the study as printed; the tracing button does
        /// the same for tracing pages.
        /// </summary>
        private void botonImprimirTablas_Click(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("botonImprimirTablas_Click clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            ImprimirTablas(false);

            EstablecerEstadoPrinted();

            botonImprimirTablas.IsChecked = false;
        }

        private void botonImprimirTrazados_Click(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("botonImprimirTrazados_Click clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            ImprimirTrazados(false);

            EstablecerEstadoPrinted();

            botonImprimirTrazados.IsChecked = false;
        }

        #endregion
        /// <summary>
        /// A manual zoom step turns off the fit toggle, and each zoom toggle button is reset so it
        /// acts as a push button.
        /// </summary>
        private void botonZoomMas_Click(object sender, RoutedEventArgs e)
        {
            _isAjustarActivated = false;
            Log.AddEntry("botonZoomMas_Click clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            ZoomIn();
            botonZoomMas.IsChecked = false;
        }

        private void botonZoomMenos_Click(object sender, RoutedEventArgs e)
        {
            _isAjustarActivated = false;
            Log.AddEntry("botonZoomMenos_Click clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            ZoomOut();
            botonZoomMenos.IsChecked = false;
        }

        private void botonZoomUno_Click(object sender, RoutedEventArgs e)
        {
            _isAjustarActivated = false;
            SetZoomUno();
            botonZoomUno.IsChecked = false;
        }

        /// <summary>
        /// Alternates between the fixed fit scale of 0.78 and 1:1 on each click.
        /// </summary>
        private void botonZoomAjustar_Click(object sender, RoutedEventArgs e)
        {
            _isAjustarActivated = !_isAjustarActivated;
            Log.AddEntry("botonZoomAjustar_Click clicked ReportDialog", LogType.MENU, VerboseMode.EXECUTION);
            if (_isAjustarActivated)
            {
                ZoomFix();
            }
            else
            {
                SetZoomUno();
            }
            botonzoomajustar.IsChecked = false;
        }

        #region superClase Metodos Perdidos Generição

        /// <summary>
        /// Fills the RX printer combo only while it is empty, from the ImpresorasRx preferences
        /// node, showing underscores as spaces. The last entry whose stored value starts with "0"
        /// becomes selected. The selection handler is detached meanwhile, so filling the combo does
        /// not trigger a redraw.
        /// </summary>
        private void Rellenar_ComboImpresoras()
        {
            comboImpresoraRX.SelectionChanged -= comboImpresoraRX_SelectionChanged;

            int pos = 0;
            if (comboImpresoraRX.Items.Count == 0)
            {

                EasyPreferences.SettingNode impresorasRx = EasyPreferences.Settings.GetNode("ImpresorasRx");
                foreach (var nombre in impresorasRx.GetAttributesNames())
                {
                    comboImpresoraRX.Items.Add(nombre.Replace('_', ' '));
                    if (impresorasRx.GetAttribute(nombre).StartsWith((0).ToString()))
                        comboImpresoraRX.SelectedIndex = comboImpresoraRX.Items.Count - 1;
                }
            }
            comboImpresoraRX.SelectionChanged += comboImpresoraRX_SelectionChanged;

        }


        #endregion

        /// <summary>
        /// Arrow keys nudge tracings on the page on screen by 10 units per press. They move every
        /// sketch, or only the one picked with 1, 2 or 3, and 0 goes back to all sketches. This
        /// tunnelling handler never marks keys as handled, so arrows and digits typed into the side
        /// panel's boxes also reach it.
        /// </summary>
        private void CaseGiocondaMenu_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
            {
                if (_actualPage < 1)
                {
                    return;
                }

                // ElementAt on the selected dictionary gives the page on screen, because
                // _actualPage is one-based.
                var selectedImage = _selectedImages.ElementAt(_actualPage - 1);
                var sketches = selectedImage.Key.BoundTaxonomyPage.Children.OfType<SketchElement>();

                if (!_selectedSketch.HasValue)
                {
                    foreach (var sketch in sketches)
                    {
                        EstablecerTempOffset(e, sketch);
                    }
                }
                else if (sketches.Count() >= _selectedSketch.Value)
                {
                    EstablecerTempOffset(e, sketches.ElementAt(_selectedSketch.Value - 1));
                }

                // Only this page is re-rendered, and the new image replaces the old one in place.
                // Rendering returns the shared transform's scale to 1, so the stored zoom is applied again.
                Image image = GetImageFroPage(selectedImage.Key.BoundTaxonomyPage, selectedImage.Key);
                _selectedImages[selectedImage.Key] = image;
                scrollviewerPaginas.Content = image;
                SetZoom(_zoom);

            }
            else if (e.Key == Key.D1 || e.Key == Key.NumPad1)
            {
                _selectedSketch = 1;
            }
            else if (e.Key == Key.D2 || e.Key == Key.NumPad2)
            {
                _selectedSketch = 2;
            }
            else if (e.Key == Key.D3 || e.Key == Key.NumPad3)
            {
                _selectedSketch = 3;
            }
            else if (e.Key == Key.D0 || e.Key == Key.NumPad0)
            {
                _selectedSketch = null;
            }

        }

        /// <summary>
        /// Adds 10 in the key's direction, with y growing downward: from (0,0), Right twice and
        /// then Up gives (20,-10). Any other key sets the offset back to (0,0).
        /// </summary>
        private static void EstablecerTempOffset(KeyEventArgs e, SketchElement sketch)
        {
            Point point;
            switch (e.Key)
            {
                case Key.Down:
                    point = new Point(sketch.TempOffset.X, sketch.TempOffset.Y + 10);
                    break;
                case Key.Up:
                    point = new Point(sketch.TempOffset.X, sketch.TempOffset.Y - 10);
                    break;
                case Key.Left:
                    point = new Point(sketch.TempOffset.X - 10, sketch.TempOffset.Y);
                    break;
                case Key.Right:
                    point = new Point(sketch.TempOffset.X + 10, sketch.TempOffset.Y);
                    break;
                default:
                    point = new Point();
                    break;
            }
            sketch.TempOffset = point;
        }

    }
}
