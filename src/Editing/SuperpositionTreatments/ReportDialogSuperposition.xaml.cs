/*
 * Builds a browsable, zoomable preview of one report whose pages overlay several cephalometries,
 * each drawn in its own colour, and prints the pages the user ticks. Initialize wraps the report
 * set through ReportForSuperposicion in a list. FillListViewAnalysis then renders every page into
 * an Image and files it in SelectedImages or _unSelectedImages, while the list view items and page
 * buttons mirror that split. Selection changes move images between the two dictionaries, and
 * SetPage shows the image at a 1-based position in SelectedImages. Printing queues pages in
 * _pagesForPrint and replays them through pDocument_PrintPage, with _printingNumberPage as the
 * cursor shared by every print path.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using PrintDialog = System.Windows.Forms.PrintDialog;
using Page = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Page;
using Orientation = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Orientation;
using Zenvidor.Panacea.Gioconda.FenraNix;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

#endregion

namespace Zenvidor.Panacea.Gioconda.Editing.SuperpositionTreatments
{
    /// <summary>
    ///     Interaction logic for ReportDialogSuperposition.xaml
    /// </summary>
    public sealed partial class ReportDialogSuperposition : GiocondaMenu
    {
        /// <summary>
        /// Step used by the zoom buttons: ZoomIn multiplies the scale by 1 + 0.25 = 1.25 and
        /// ZoomOut divides by the same factor.
        /// </summary>
        private const double ZOOM_VALUE = 0.25;

        private readonly Window _mainWindow;

        /// <summary>
        /// Every page overlays all of these cephalometries, each in its paired colour; InsertPage
        /// builds one study per entry.
        /// </summary>
        private Dictionary<Cephalometry, Color> _dicCephalometry;
        /// <summary>
        /// A single transform is set as LayoutTransform on every page image, so one SetZoom call
        /// rescales all pages at once.
        /// </summary>
        private readonly ScaleTransform _pageTransform = new ScaleTransform();
        /// <summary>
        /// Pages queued for the current print job; every print path clears this list and zeroes
        /// _printingNumberPage before calling Print, because pDocument_PrintPage reads both.
        /// </summary>
        private readonly List<NewPageEntity> _pagesForPrint = new List<NewPageEntity>();
        /// <summary>
        /// 1-based position of the shown page within SelectedImages; 0 means no page is shown.
        /// </summary>
        private int _actualPage = 1;
        /// <summary>
        /// True while fit mode is on; the navigation handlers then reapply ZoomFix after each page
        /// change.
        /// </summary>
        private bool _isAjustarActivated;
        private int _printingNumberPage;
        private List<Report> _reports;
        /// <summary>
        /// Rendered pages that are ticked in the list, which are the ones browsed and printed;
        /// _unSelectedImages holds the rest, and each rendered page sits in exactly one of the two.
        /// </summary>
        private Dictionary<NewPageEntity, Image> SelectedImages;
        private Dictionary<NewPageEntity, Image> _unSelectedImages;
        private Dictionary<TextBoxElement, Page> _textBoxElementPage;
        private double _zoom = 1;
        private bool _visualizarPuntosDistintivosTrazados;
        /// <summary>
        /// Guids of ticked pages; FillListViewAnalysis does not reset it, so a rebuild restores the
        /// same selection from it.
        /// </summary>
        private List<Guid> _paginasSeleccionadas = new List<Guid>();
        /// <summary>
        /// True only during the first fill, when every report and page is selected;
        /// FillListViewAnalysis clears it afterwards.
        /// </summary>
        private bool _isFirst = true;
        private int _PosicionGlobalPaginaImprension = 0;
        private Report _reportForSuperposition;

        /// <summary>
        /// Must be set before Initialize, which builds the report list from this one report.
        /// </summary>
        public Report ReportForSuperposicion 
        { set { _reportForSuperposition = value; } }

        public ReportDialogSuperposition(Dictionary<Cephalometry, Color> dicCephalometry, Window mainWindow)
            : base(mainWindow)
        {
            InitializeComponent();
            Log.AddEntry("ReportDialog Inicializado", LogType.Info, VerboseMode.High);
            _mainWindow = mainWindow;
            _dicCephalometry = dicCephalometry;

            // Empty dictionaries here let the first ClearImages run without null checks failing;
            // it empties them, sets them to null, and FillListViewAnalysis recreates them.
            _unSelectedImages = new Dictionary<NewPageEntity, Image>();
            SelectedImages = new Dictionary<NewPageEntity, Image>();
        }

        public override void Initialize()
        {
            Cargando.MostrarVentanaCargando("Generando estudio");
            try
            { 
                // Static setting, so it applies to every NewPrintableSketchEntity; it is set
                // before any page renders.
                NewPrintableSketchEntity.IsPrintEstructurasLibres = false;

                _reports = new List<Report>() { _reportForSuperposition };
                FillListViewAnalysis();
                // SetPage clamps, so this shows the first selected page, or clears the viewer if
                // none was rendered.
                SetPage(1);
                // The initial scale is the fit scale, although fit mode itself stays off until the
                // user toggles it.
                ZoomFix();
                InitializeHeader();

                Unloaded += ReportDialog_Unloaded;
            }
            catch 
            {
                // Any exception while building the pages sends the user back to the case screen
                // with a warning; the loading window is hidden in finally either way.
                ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso);
                CustomMessage.Show("Error de informe",
                                   "Se ha producido un error al mostrar las páginas, verifique que ha introducido todos los puntos necesarios"
                                   ,MessageBoxButton.OK
                                   ,CustomMessageType.Warning);

            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }
        }

        private void ReportDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so it runs at most once per subscription made in
            // Initialize.
            Unloaded -= ReportDialog_Unloaded;
        }

        #region Printed Methods

        /// <summary>
        /// Rebuilds the list view, the page buttons and all rendered images from _reports,
        /// disposing the previous ones first.
        /// </summary>
        private void FillListViewAnalysis()
        {
            var selectedPages = new List<Guid>();
            if (listViewReports.SelectedItems.Count > 0)
            {
                foreach (var item in listViewReports.SelectedItems)
                {
                    if (item is ItemPage)
                    {
                        selectedPages.Add(((ItemPage)item).PageId);
                    }
                }
            }
            // Disposes every earlier page entity; ClearImages leaves both dictionaries null, so
            // they are recreated right after.
            ClearImages();
            SelectedImages = new Dictionary<NewPageEntity, Image>();
            _unSelectedImages = new Dictionary<NewPageEntity, Image>();
            _textBoxElementPage = new Dictionary<TextBoxElement, Page>();
                
            // Detached while clearing so that dropping selected items does not reach
            // listViewReports_SelectionChanged, which would read the image dictionaries while they
            // are being rebuilt.
            listViewReports.SelectionChanged -= listViewReports_SelectionChanged;
            listViewReports.Items.Clear();
            listViewReports.SelectionChanged += listViewReports_SelectionChanged;
            WrapPanel_ButtonPages.Children.Clear();
            _PosicionGlobalPaginaImprension = 1;

            Log.AddEntry("AddStudyInListView in ReportDialog", LogType.Info, VerboseMode.High);

            foreach (var report in _reports)
            {
                AddReportInListView(report);
            }
            // From here on, AddReportInListView and InsertPage follow _paginasSeleccionadas
            // instead of selecting everything.
            _isFirst = false;
            Log.AddEntry("Estudio Añadido al ListView", LogType.Info, VerboseMode.Low);
            ExpanderImpresion.IsExpanded = true;
            ExpanderPaginasSeleccionadas.IsExpanded = true;
        }

        /// <summary>
        /// Adds a report header item followed by one list item, one ButtonPage and one rendered
        /// image per page, in page order. The resulting list order (header, its pages, next header)
        /// is what the selection handler relies on when it walks neighbouring items.
        /// </summary>
        private void AddReportInListView(Report report)
        {
            Log.AddEntry("AddAnalysisInListView in ReportDialog", LogType.Info, VerboseMode.High);

            var itemReport = new ItemReport(report.Guid);
            itemReport.textoItem.Content = report.Name + " (Análisis)";
            listViewReports.Items.Add(itemReport);
            // Selection is set with the handler detached: the handler would move this page's image
            // out of _unSelectedImages, but InsertPage has not rendered it yet, so its First
            // lookup would throw.
            listViewReports.SelectionChanged -= listViewReports_SelectionChanged;
            // The header is selected on the first fill, or on later fills when at least one of its
            // pages is in _paginasSeleccionadas.
            if (_isFirst)
            {
                listViewReports.SelectedItems.Add(itemReport);
            }
            else
            {
                foreach (var page in report.Pages)
                {
                    if (_paginasSeleccionadas.Any(e => e == page.Guid))
                    {
                        listViewReports.SelectedItems.Add(itemReport);
                        break;
                    }

                }
            }
            listViewReports.SelectionChanged += listViewReports_SelectionChanged;


            var countPage = 1;
            foreach (var page in report.Pages)
            {
                // The label shows the page name and its position in the report; the second of
                // three pages, for example, ends with "(Página 2/3)".
                var itemPage = new ItemPage(page.Guid, report.Guid)
                {
                    textoItem = { Content = page.Name + "\t (Página " + countPage + "/" + report.Pages.Count + ")" },
                    Cursor = Cursors.Hand
                };

                listViewReports.Items.Add(itemPage);
                listViewReports.SelectionChanged -= listViewReports_SelectionChanged;
                // The first fill selects every page and records its Guid; later fills select only
                // Guids that are already recorded.
                if (_isFirst)
                {
                    listViewReports.SelectedItems.Add(itemPage);
                    _paginasSeleccionadas.Add(itemPage.PageId);
                }
                else
                {
                    if (_paginasSeleccionadas.Any(e => e == itemPage.PageId))
                    {
                        listViewReports.SelectedItems.Add(itemPage);
                    }
                }
                listViewReports.SelectionChanged += listViewReports_SelectionChanged;

                var buttonPage = new ButtonPage();
                buttonPage.Initialize(page, report.Guid);
                buttonPage.Click += ButtonDirectPage_Click;
                WrapPanel_ButtonPages.Children.Add(buttonPage);
                _PosicionGlobalPaginaImprension++;
                countPage++;
                // Rendering uses the same _isFirst and _paginasSeleccionadas test as the item
                // above, so the image lands in the dictionary that matches the item's selection.
                InsertPage(page, report);

                // Later fills hide the buttons of unselected pages so that the button strip lists
                // only browsable pages.
                if (!_isFirst)
                {
                    if (!_paginasSeleccionadas.Any(e => e == itemPage.PageId))
                    {
                        buttonPage.Visibility = Visibility.Collapsed;
                    }
                }


            }
        }

        /// <summary>
        /// Shows the selected page with this Guid and sets _actualPage to its 1-based position in
        /// SelectedImages. If the Guid is not among the selected pages, FirstOrDefault yields the
        /// default pair, IndexOf gives -1, so _actualPage becomes 0 and the viewer is cleared.
        /// </summary>
        private void SetPage(Guid pageId)
        {
            if (SelectedImages.Count() > 0)
            {
                var selectedItem = SelectedImages.FirstOrDefault(e => e.Key.BoundTaxonomyPage.Guid == pageId);
                _actualPage = SelectedImages.ToList().IndexOf(selectedItem) + 1;
                scrollviewerPaginas.Content = selectedItem.Value;

            }
            else
            {
                _actualPage = 0;
                scrollviewerPaginas.Content = null;
            }

            Log.AddEntry("Establecida página a la " + _actualPage, LogType.Info, VerboseMode.Medium);
        }

        #endregion

        #region Print Methods

        #region Buttons

        #region Print

        private void ButtonDirectPage_Click(object sender, RoutedEventArgs e)
        {
            // Buttons of unselected pages are collapsed, so a click normally names a page in
            // SelectedImages.
            SetPage(((ButtonPage)sender).Page.Guid);
        }

        /// <summary>
        /// Prints only the page shown now: on the tracings printer when it is a named Trazados
        /// page, and on the tables printer otherwise.
        /// </summary>
        private void botonImprimirActual_Click(object sender, RoutedEventArgs e)
        {
            // Unchecked at once, so the toggle button behaves as a push button.
            botonImprimirActual.IsChecked = false;
            Log.AddEntry("botonImprimirActual_Click clicked ReportDialog", LogType.Info, VerboseMode.High);

            // _actualPage is 0 when nothing is shown, and ElementAt below would then be called
            // with -1.
            if (_actualPage < 1)
            {
                return;
            }

            var pDocument = new PrintDocument();
            System.Windows.Forms.DialogResult result;
            if (SelectedImages.ElementAt(_actualPage - 1).Key.BoundTaxonomyPage.Name != null && SelectedImages.ElementAt(_actualPage - 1).Key.TypeImpresion == TypeImpresion.Trasparencia )
            {
                // Passing false uses the preset printer; a dialog appears only if that printer or
                // its tray is not found.
                result = SelectTrazadosPrinterSettings(ref pDocument, false);
            }
            else
            {
                result = SelectTablasPrinterSettings(ref pDocument, false);
            }


            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Shared print state is reset so that pDocument_PrintPage starts at this single
                // page and stops after it.
                _printingNumberPage = 0;
                _pagesForPrint.Clear();
                _pagesForPrint.Add(SelectedImages.ElementAt(_actualPage - 1).Key);
                pDocument.PrintPage += pDocument_PrintPage;
                pDocument.DocumentName = ((GiocondaMainWindow)_mainWindow).Case.Patient.FullName + SelectedImages.ElementAt(_actualPage - 1).Key.BoundTaxonomyPage.Name;
                try
                {
                    // Print raises PrintPage for every page before returning, so the handler can
                    // be detached in finally whether printing succeeded or threw.
                    pDocument.Print();
                    Log.AddEntry("Pagina Imprimida Correctamente", LogType.Info, VerboseMode.Low);
                    Log.AddEntry("Nombre del Documento: " +
                                 pDocument.DocumentName + "\n Impresora seleccionada: " +
                                 pDocument.PrinterSettings.PrinterName + "\n Bandeja seleccionada: " +
                                 pDocument.PrinterSettings.PaperSources + "\n Es la impresora por defecto: " +
                                 pDocument.PrinterSettings.IsDefaultPrinter, LogType.Info,
                                 VerboseMode.Low);
                }
                catch (Exception ex)
                {
                    CustomMessage.Show("Error de impresión",
                                       "No se pudo imprimir. ¿La impresora está funcionando correctamente?.",
                                       MessageBoxButton.OK,
                                       CustomMessageType.Error);
                    Log.AddError("Error al imprimir en " + pDocument.PrinterSettings.PrinterName, ex);
                }
                finally
                {
                    pDocument.PrintPage -= pDocument_PrintPage;
                }
            }
        }


        private void botonImprimirCustom_Click(object sender, RoutedEventArgs e)
        {
            // Runs two separate jobs, tables first and then tracings, each forcing a printer
            // dialog; cancelling one dialog skips only that job.
            botonImprimirCustom.IsChecked = false;
            Log.AddEntry("botonImprimirCustom_Click clicked ReportDialog", LogType.Info, VerboseMode.High);
            ImprimirTablas(true);
            ImprimirTrazados(true);
        }

        private void botonImprimir_Click(object sender, RoutedEventArgs e)
        {
            // The same two jobs on the preset printers; a dialog appears only when a preset
            // printer or tray is not found.
            botonImprimir.IsChecked = false;
            Log.AddEntry("botonImprimir_Click clicked ReportDialog", LogType.Info, VerboseMode.High);

            ImprimirTablas(false);
            ImprimirTrazados(false);
        }

        #endregion

        #region Insert

        /// <summary>
        /// Renders one page with every cephalometry overlaid, and stores the image as selected or
        /// unselected.
        /// </summary>
        private void InsertPage(Page page, Report reportParent)
        {
            var dicStudiable = new Dictionary<IStudiable, Color?>();
            var currentCase = ((GiocondaMainWindow)ParentWindow).Case;
            foreach (var currentCephalometry in _dicCephalometry)
            {
                // Preparacion de cefalometria
                var currentStudy = new Study(currentCase.ActiveStudy.Configuration, currentCase);
                currentCephalometry.Key.Clone(currentStudy.Cephalometry);
                dicStudiable.Add(currentStudy, currentCephalometry.Value);
                // Preparacion de imagen
                var currentImage = currentCase.ActiveStudy.GetMainImage();
                // The active study's main image is attached to each study with both corrections
                // set to 1.
                currentImage.CorrectionX = 1;
                currentImage.CorrectionY = 1;
                currentStudy.Images.Add(currentImage);
            }

            var newPage = new NewPageEntity(page, dicStudiable, 0, reportParent)
            {
                VisualizarPuntosDistintivos = _visualizarPuntosDistintivosTrazados
            };

            // When Export returns null, the page gets no image in either dictionary, although its
            // list item and button remain.
            var image = newPage.Export(0, 0, 1000, false);
            if (image != null)
            {
                // The centre is half the pixel size, so a 2000 x 1400 bitmap gives (1000, 700).
                // The cast expects Export to yield a CachedBitmap, and since the transform is
                // shared, the last page inserted sets the centre.
                _pageTransform.CenterX = (image.Source as CachedBitmap).PixelWidth / 2;
                _pageTransform.CenterY = (image.Source as CachedBitmap).PixelHeight / 2;

                image.Source.Freeze();
                // The shared scale goes back to 1 on every insert, so callers reapply the zoom
                // after filling: Initialize through ZoomFix and Redraw through SetZoom.
                _pageTransform.ScaleX = 1;
                _pageTransform.ScaleY = 1;
                image.LayoutTransform = _pageTransform;
                image.VerticalAlignment = VerticalAlignment.Center;
                image.HorizontalAlignment = HorizontalAlignment.Center;
                image.Stretch = Stretch.None;
                image.Tag = page.Name;

                // The first fill puts every page in SelectedImages; later fills follow
                // _paginasSeleccionadas.
                if (_isFirst || _paginasSeleccionadas.Any(e => e == page.Guid))
                {
                    SelectedImages.Add(newPage, image);
                }
                else
                {
                    _unSelectedImages.Add(newPage, image);
                }
            }

            Log.AddEntry("Pagina Insertada", LogType.Info, VerboseMode.Low);

        }

        private void ZoomIn()
        {
            ZoomIn(ZOOM_VALUE);
        }

        /// <summary>
        /// Applies the fixed scale 0.78 used by fit mode and on first display; the viewer's size is
        /// not measured.
        /// </summary>
        private void ZoomFix()
        {
            SetZoom(0.78);
            Log.AddEntry("Realizado ZoomFix", LogType.Info, VerboseMode.Medium);
        }

        /// <summary>
        /// Multiplies by value + 1: from 0.78, one step gives 0.975 and a second gives 1.21875.
        /// </summary>
        private void ZoomIn(double value)
        {
            _zoom *= (value + 1);
            SetZoom(_zoom);
            Log.AddEntry("Realizado ZoomIn", LogType.Info, VerboseMode.Medium);
        }

        private void ZoomOut()
        {
            ZoomOut(ZOOM_VALUE);
        }

        /// <summary>
        /// Divides by value + 1, so a ZoomIn followed by a ZoomOut returns to the previous scale,
        /// for example 1.25 / 1.25 = 1.
        /// </summary>
        private void ZoomOut(double value)
        {
            _zoom /= (value + 1);
            SetZoom(_zoom);
            Log.AddEntry("Realizado ZoomOut", LogType.Info, VerboseMode.Medium);
        }

        /// <summary>
        /// Both axes scale equally; _zoom keeps the value so that ZoomIn, ZoomOut and Redraw can
        /// build on it.
        /// </summary>
        private void SetZoom(double zoom)
        {
            _pageTransform.ScaleX = zoom;
            _pageTransform.ScaleY = zoom;
            _zoom = zoom;
            Log.AddEntry("Establecido Zoom", LogType.Info, VerboseMode.Medium);
        }

        #endregion

        #region Navigation

        private void botonPrimera_Click(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("botonPrimera_Click clicked ReportDialog", LogType.Info, VerboseMode.High);

            SetPage(1);
            if (_isAjustarActivated)
            {
                ZoomFix();
            }
        }

        private void botonAnterior_Click(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("botonAnterior_Click clicked ReportDialog", LogType.Info, VerboseMode.High);

            // The prefix decrement changes _actualPage before SetPage clamps it, so on page 1 this
            // passes 0 and SetPage shows page 1 again.
            SetPage(--_actualPage);
            if (_isAjustarActivated)
            {
                ZoomFix();
            }
        }

        private void botonSiguiente_Click(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("botonSiguiente_Click clicked ReportDialog", LogType.Info, VerboseMode.High);

            // On the last of 3 selected pages this passes 4, which SetPage clamps back to 3.
            SetPage(++_actualPage);
            if (_isAjustarActivated)
            {
                ZoomFix();
            }

        }

        private void botonFinal_Click(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("botonFinal_Click clicked ReportDialog", LogType.Info, VerboseMode.High);

            // The page count is the last 1-based position.
            SetPage(SelectedImages.Count);
            if (_isAjustarActivated)
            {
                ZoomFix();
            }
        }

        /// <summary>
        /// Shows the page at 1-based position p after clamping it into 1..SelectedImages.Count:
        /// with 3 selected pages, p = 0 shows page 1 and p = 5 shows page 3. With no selected
        /// pages, _actualPage becomes 0 and the viewer is cleared. The log reports the requested p,
        /// not the clamped value.
        /// </summary>
        private void SetPage(int p)
        {
            if (SelectedImages.Count() > 0)
            {
                if (p < 1)
                {
                    _actualPage = 1;
                }
                else if (p > SelectedImages.Count)
                {
                    _actualPage = SelectedImages.Count;
                }
                else
                {
                    _actualPage = p;
                }

                scrollviewerPaginas.Content = SelectedImages.ElementAt(_actualPage - 1).Value;
            }
            else
            {
                _actualPage = 0;
                scrollviewerPaginas.Content = null;
            }

            Log.AddEntry("Establecida página a la " + p, LogType.Info, VerboseMode.Medium);
        }

        #endregion

        #region Zoom

        private void botonZoomMas_Click(object sender, RoutedEventArgs e)
        {
            // Any manual zoom ends fit mode, so navigation stops resetting the scale.
            _isAjustarActivated = false;
            Log.AddEntry("botonZoomMas_Click clicked ReportDialog", LogType.Info, VerboseMode.High);
            ZoomIn();
        }

        private void botonZoomMenos_Click(object sender, RoutedEventArgs e)
        {
            _isAjustarActivated = false;
            Log.AddEntry("botonZoomMenos_Click clicked ReportDialog", LogType.Info, VerboseMode.High);
            ZoomOut();
        }

        private void botonZoomUno_Click(object sender, RoutedEventArgs e)
        {
            _isAjustarActivated = false;
            SetZoomUno();
        }

        private void SetZoomUno()
        {
            _zoom = 1;
            SetZoom(_zoom);
            Log.AddEntry("Realizado Zoom Real", LogType.Info, VerboseMode.Medium);
        }

        /// <summary>
        /// Toggles fit mode: turning it on applies ZoomFix, and turning it off returns to scale 1.
        /// </summary>
        private void botonZoomAjustar_Click(object sender, RoutedEventArgs e)
        {
            _isAjustarActivated = !_isAjustarActivated;
            Log.AddEntry("botonZoomAjustar_Click clicked ReportDialog", LogType.Info, VerboseMode.High);
            if (_isAjustarActivated)
            {
                ZoomFix();
            }
            else
            {
                SetZoomUno();
            }
        }

        #endregion

        #endregion

        #region PrintDocument

        /// <summary>
        /// Prints every selected Trazados page as one job; isCustom forces the printer dialog.
        /// Nothing prints if the dialog is cancelled or no tracing page is selected.
        /// </summary>
        private void ImprimirTrazados(bool isCustom)
        {
            var pDocument = new PrintDocument();
            var resultPrinter = SelectTrazadosPrinterSettings(ref pDocument, isCustom);

            if (resultPrinter == System.Windows.Forms.DialogResult.OK)
            {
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
                        Log.AddEntry("Trazados impresos", LogType.Info, VerboseMode.Low);
                        Log.AddEntry("PrinterName: " +
                                     pDocument.PrinterSettings.PrinterName + "\n Bandeja: " +
                                     pDocument.PrinterSettings.PaperSources, LogType.Info, VerboseMode.Low);
                    }
                    catch (Exception ex)
                    {
                        CustomMessage.Show("Error de impresión",
                                           "No se pudo imprimir. ¿La impresora está funcionando correctamente?.",
                                           MessageBoxButton.OK,
                                           CustomMessageType.Error);
                        Log.AddError("Error al imprimir en " + pDocument.PrinterSettings.PrinterName, ex);
                    }
                    finally
                    {
                        pDocument.PrintPage -= pDocument_PrintPage;
                    }
                }
            }
        }

        /// <summary>
        /// Prints every selected Tablas page as one job, in the same way as ImprimirTrazados; a
        /// failure here is reported as a warning.
        /// </summary>
        private void ImprimirTablas(bool isCustom)
        {
            var pDocument = new PrintDocument();
            var resultPrinter = SelectTablasPrinterSettings(ref pDocument, isCustom);

            if (resultPrinter == System.Windows.Forms.DialogResult.OK)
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
                        Log.AddEntry("Tablas impresas", LogType.Info, VerboseMode.Low);
                        Log.AddEntry("PrinterName: " +
                                     pDocument.PrinterSettings.PrinterName + "\n Bandeja: " +
                                     pDocument.PrinterSettings.PaperSources, LogType.Info, VerboseMode.Low);
                    }
                    catch (Exception ex)
                    {
                        CustomMessage.Show("Error de impresión",
                                           "No se pudo imprimir. ¿La impresora está funcionando correctamente?",
                                           MessageBoxButton.OK,
                                           CustomMessageType.Warning);
                        Log.AddError("Error al imprimir en " + pDocument.PrinterSettings.PrinterName, ex);
                    }
                    finally
                    {
                        pDocument.PrintPage -= pDocument_PrintPage;
                    }
                }
            }
        }

        /// <summary>
        /// Points pDocument at the preset tables printer and tray when both exist. The printer name
        /// must equal an installed printer's name, and the tray's SourceName must equal the preset
        /// too. When either is missing, or isCustomRequired is true, the user picks a printer in a
        /// dialog, and the unavailable-printer message comes first only when no dialog was
        /// requested. Returns OK with no dialog when both presets are found.
        /// </summary>
        private static System.Windows.Forms.DialogResult SelectTablasPrinterSettings(ref PrintDocument pDocument, bool isCustomRequired)
        {
            var isPrinterAvailable = false;
            var isPaperSourceAvailable = false;
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                if (printer.Equals(EasyPreferences.Settings.PrintersSettings.Tablas))
                {
                    isPrinterAvailable = true;
                    break;
                }
            }

            if (isPrinterAvailable)
            {
                pDocument.PrinterSettings.PrinterName = EasyPreferences.Settings.PrintersSettings.Tablas;
                foreach (PaperSource source in pDocument.PrinterSettings.PaperSources)
                {
                    if (source.SourceName.Equals(EasyPreferences.Settings.PrintersSettings.TablasPaperSource))
                    {
                        pDocument.DefaultPageSettings.PaperSource = source;
                        isPaperSourceAvailable = true;
                        break;
                    }
                }
            }

            var result = System.Windows.Forms.DialogResult.OK;
            if (!(isPrinterAvailable && isPaperSourceAvailable) || isCustomRequired)
            {
                if (!isCustomRequired)
                {
                    CustomMessage.Show("Compruebe la impresora",
                                       "La impresora seleccionada para tablas no está disponible",
                                       MessageBoxButton.OK,
                                       CustomMessageType.Error, "", null, true);
                }

                var printDialog = new PrintDialog
                {
                    AllowSomePages = false,
                    AllowPrintToFile = false,
                    AllowCurrentPage = false
                };

                // The document takes the dialog's PrinterSettings object before the dialog opens,
                // so the printer chosen in the dialog is the one Print uses; this also replaces
                // any preset printer set above.
                pDocument.PrinterSettings = printDialog.PrinterSettings;
                pDocument.DefaultPageSettings = printDialog.PrinterSettings.DefaultPageSettings;
                result = printDialog.ShowDialog();
            }
            return result;
        }

        /// <summary>
        /// Same selection as SelectTablasPrinterSettings, for the Trazados preset printer and tray.
        /// </summary>
        private System.Windows.Forms.DialogResult SelectTrazadosPrinterSettings(ref PrintDocument pDocument, bool isCustomRequired)
        {
            var isPrinterAvailable = false;
            var isPaperSourceAvailable = false;

            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                if (printer.Equals(EasyPreferences.Settings.PrintersSettings.Trazados))
                {
                    isPrinterAvailable = true;
                    break;
                }
            }

            if (isPrinterAvailable)
            {
                pDocument.PrinterSettings.PrinterName = EasyPreferences.Settings.PrintersSettings.Trazados;
                foreach (PaperSource source in pDocument.PrinterSettings.PaperSources)
                {
                    if (source.SourceName.Equals(EasyPreferences.Settings.PrintersSettings.TrazadosPaperSource))
                    {
                        pDocument.DefaultPageSettings.PaperSource = source;
                        isPaperSourceAvailable = true;
                        break;
                    }
                }
            }

            var result = System.Windows.Forms.DialogResult.OK;
            if (!(isPrinterAvailable && isPaperSourceAvailable) || isCustomRequired)
            {
                if (!isCustomRequired)
                {
                    CustomMessage.Show("Compruebe la impresora",
                                       "La impresora seleccionada para trazados no está disponible",
                                       MessageBoxButton.OK,
                                       CustomMessageType.Error, "", null, true);
                }

                var printDialog = new PrintDialog
                {
                    AllowSomePages = false,
                    AllowPrintToFile = false,
                    AllowCurrentPage = false
                };
                pDocument.PrinterSettings = printDialog.PrinterSettings;
                pDocument.DefaultPageSettings = printDialog.PrinterSettings.DefaultPageSettings;
                result = printDialog.ShowDialog();
            }
            return result;
        }

        /// <summary>
        /// Appends the selected Tablas pages to _pagesForPrint in SelectedImages' enumeration
        /// order, which is also the preview order.
        /// </summary>
        private void SelectTablas()
        {
            foreach (var page in SelectedImages.Keys)
            {
                if (page.TypeImpresion == TypeImpresion.Normal)
                {
                    _pagesForPrint.Add(page);
                }
            }
            Log.AddEntry("Tablas Seleccionadas", LogType.Info, VerboseMode.Medium);
        }

        /// <summary>
        /// Appends the selected Trazados pages in preview order, in the same way as SelectTablas.
        /// </summary>
        private void SelectTrazados()
        {
            foreach (var page in SelectedImages.Keys)
            {
                if (page.TypeImpresion == TypeImpresion.Trasparencia)
                {
                    _pagesForPrint.Add(page);
                }
            }
            Log.AddEntry("Trazados Seleccionados", LogType.Info, VerboseMode.Medium);
        }
        /// <summary>
        /// Draws one queued page per call and turns horizontal pages when the paper is portrait.
        /// PrintableArea is in hundredths of an inch, so dividing by 100 gives inches before
        /// ConvertInchTo_mm.
        /// </summary>
        private void pDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            Log.AddEntry("pDocument_PrintPage clicked ReportDialog", LogType.Info, VerboseMode.High);

            // Reinicio
            e.PageSettings.Margins = new Margins(0, 0, 0, 0);
            // The transform is reset so that each call starts from an untransformed Graphics
            // before the offsets below are applied.
            e.Graphics.ResetTransform();

            // A horizontal page on a printable region that is taller than it is wide gets rotated
            // to fill the sheet.
            if (_pagesForPrint[_printingNumberPage].Orientation == Orientation.Horizontal &&
                e.Graphics.VisibleClipBounds.Height > e.Graphics.VisibleClipBounds.Width)
            {
                // Moves the origin to the right edge of the printable region, adjusted by the
                // PrintableArea offsets, then rotates 90 degrees so the page's x-axis runs down
                // the sheet.
                e.Graphics.TranslateTransform(e.Graphics.VisibleClipBounds.Width + e.PageSettings.PrintableArea.Left,
                        -e.PageSettings.PrintableArea.Top);
                e.Graphics.RotateTransform(90);

                // Width and height swap because of the rotation: on an 850 x 1100 printable area,
                // sizeX comes from 11 inches and sizeY from 8.5.
                var sizeX = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Height/100);
                var sizeY = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Width/100);
                _pagesForPrint[_printingNumberPage].Print(e.Graphics, 0, 0, sizeX, sizeY);
            }
            else
            {
                // Without rotation, the origin moves back by the printable-area offsets, towards
                // the sheet's corner.
                e.Graphics.TranslateTransform(-e.PageSettings.PrintableArea.Left,
                        -e.PageSettings.PrintableArea.Top);   
                
                var sizeX = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Width / 100);
                var sizeY = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Height / 100);
                _pagesForPrint[_printingNumberPage].Print(e.Graphics, 0, 0, sizeX, sizeY);
            }

            // Advances the cursor and requests another page until it reaches the count: with 3
            // queued pages, the calls for indices 0 and 1 return true and the call for index 2
            // ends the job.
            e.HasMorePages = _pagesForPrint.Count != ++_printingNumberPage;

        }

        #endregion

        #region Redraw

        /// <summary>
        /// Rebuilds every page, list item and button while keeping the page number, zoom and scroll
        /// position. These are captured first because FillListViewAnalysis clears the viewer and
        /// InsertPage resets the shared scale to 1.
        /// </summary>
        private void Redraw()
        {
            try
            {
                Cargando.MostrarVentanaCargando("Generando estudio de nuevo");
                var page = _actualPage;
                var zoom = _zoom;
                var offsetX = scrollviewerPaginas.HorizontalOffset;

                var offsetY = scrollviewerPaginas.VerticalOffset;
                ((GiocondaMainWindow)GiocondaMenu.ParentWindow).IsModifiedCase = true;
                // Every page is rendered again, so a change in the header fields reaches all
                // pages.
                FillListViewAnalysis();
                // The page is restored by number; SetPage clamps it if fewer pages are selected
                // now.
                SetPage(page);
                SetZoom(zoom);
                scrollviewerPaginas.ScrollToHorizontalOffset(offsetX);
                scrollviewerPaginas.ScrollToVerticalOffset(offsetY);
            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }
        }

        #endregion

        #endregion

        #region ListView Methods
        /// <summary>
        /// Keeps the list selection, button visibility, _paginasSeleccionadas and the two image
        /// dictionaries in step. It relies on list order, where each header item is followed by its
        /// own page items.
        /// </summary>
        private void listViewReports_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (var item in e.AddedItems)
            {
                // Selecting a header selects all page items up to the next header. The handler
                // stays attached, so each page added re-enters this method as an ItemPage and
                // moves its image into SelectedImages.
                if (item is ItemReport)
                {
                    var reportAnalysis = (ItemReport)item;
                    var listButtonPage = WrapPanel_ButtonPages.Children.OfType<ButtonPage>().Where(el => el.ReportId == reportAnalysis.ReportId).ToList();
                    foreach (var buttonPage in listButtonPage)
                    {
                        buttonPage.Visibility = Visibility.Visible;
                    }

                    for (var i = listViewReports.Items.IndexOf(item) + 1;
                         i < listViewReports.Items.Count && !(listViewReports.Items.GetItemAt(i) is ItemReport); i++)
                    {
                        var itemPage = listViewReports.Items.GetItemAt(i) as ItemPage;
                        listViewReports.SelectedItems.Add(itemPage);
                        if (!_paginasSeleccionadas.Contains(itemPage.PageId))
                        {
                            _paginasSeleccionadas.Add(itemPage.PageId);
                        }
                    }
                }
                // Selecting a page also selects its header: the walk goes back to the nearest
                // ItemReport and selects it with the handler detached, so the report's other pages
                // are not selected as well.
                if (item is ItemPage)
                {
                    var reportPage = (ItemPage) item;
                    WrapPanel_ButtonPages.Children.OfType<ButtonPage>().FirstOrDefault(el => el.Page.Guid == reportPage.PageId).Visibility = Visibility.Visible;
                    _paginasSeleccionadas.Add(reportPage.PageId);
                    var searchingHeader = true;
                    var indexAdd = listViewReports.Items.IndexOf(item) - 1;
                    while (searchingHeader && !(indexAdd < 0))
                    {
                        if (listViewReports.Items.GetItemAt(indexAdd) is ItemReport)
                        {
                            if (!listViewReports.SelectedItems.Contains(listViewReports.Items.GetItemAt(indexAdd)))
                            {
                                listViewReports.SelectionChanged -= listViewReports_SelectionChanged;
                                listViewReports.SelectedItems.Add(listViewReports.Items.GetItemAt(indexAdd));
                                listViewReports.SelectionChanged += listViewReports_SelectionChanged;
                            }
                            searchingHeader = false;
                        }
                        indexAdd--;
                    }

                    // First throws if the page has no image in _unSelectedImages.
                    var imageAdd = _unSelectedImages.First(x => x.Key.BoundTaxonomyPage.Guid.Equals(reportPage.PageId));
                    _unSelectedImages.Remove(imageAdd.Key);
                    SelectedImages.Add(imageAdd.Key, imageAdd.Value);
                }

            }

            foreach (var item in e.RemovedItems)
            {
                // Deselecting a header collapses its buttons and deselects its pages; each removal
                // re-enters this method as an ItemPage and moves that image back.
                if (item is ItemReport)
                {
                    var reportAnalysis = (ItemReport)item;
                    var listButtonPage = WrapPanel_ButtonPages.Children.OfType<ButtonPage>().Where(el => el.ReportId == reportAnalysis.ReportId).ToList();
                    foreach (var buttonPage in listButtonPage)
                    {
                        buttonPage.Visibility = Visibility.Collapsed;
                    }

                    for (var i = listViewReports.Items.IndexOf(item) + 1;
                         i < listViewReports.Items.Count && !(listViewReports.Items.GetItemAt(i) is ItemReport); i++)
                    {
                        var itemPage = listViewReports.Items.GetItemAt(i) as ItemPage;
                        listViewReports.SelectedItems.Remove(itemPage);
                        _paginasSeleccionadas.Remove(itemPage.PageId);
                    }
                }
                // When a page is deselected, its siblings are searched backwards and then forwards
                // for one still selected; if none is found, the header is deselected too, with the
                // handler detached so the header branch does not run.
                if (item is ItemPage)
                {
                    var reportPage = (ItemPage) item;
                    WrapPanel_ButtonPages.Children.OfType<ButtonPage>().FirstOrDefault(el => el.Page.Guid == reportPage.PageId).Visibility = Visibility.Collapsed;
                    _paginasSeleccionadas.Remove(reportPage.PageId);
                    var noSiblingSelected = true;
                    var indexRemoveReport = listViewReports.Items.IndexOf(item);
                    var iAux = indexRemoveReport - 1;
                    // The backward walk stops at a selected page or at the header. Because every
                    // page follows its header, iAux then points at that header, which lastItem
                    // takes when no selected sibling is found.
                    while (listViewReports.Items.GetItemAt(iAux) is ItemPage && noSiblingSelected && !(iAux < 0) ) 
                    {
                        if (listViewReports.SelectedItems.Contains(listViewReports.Items.GetItemAt(iAux)))
                        {
                            noSiblingSelected = false;
                        }
                        else
                        {
                            iAux--;
                        }
                    }

                    var lastItem = listViewReports.Items.GetItemAt(iAux);
                    iAux = indexRemoveReport + 1;

                    // The forward walk stops at a selected page, at the next header or at the end
                    // of the list.
                    while (iAux < listViewReports.Items.Count && noSiblingSelected && listViewReports.Items.GetItemAt(iAux) is ItemPage)
                    {
                        if (listViewReports.SelectedItems.Contains(listViewReports.Items.GetItemAt(iAux)))
                        {
                            noSiblingSelected = false;
                        }
                        else
                        {
                            iAux++;
                        }    
                    }
                    if (noSiblingSelected)
                    {
                        listViewReports.SelectionChanged -= listViewReports_SelectionChanged;
                        listViewReports.SelectedItems.Remove(lastItem);
                        listViewReports.SelectionChanged += listViewReports_SelectionChanged;
                    }

                    var imageRemove = SelectedImages.First(x => x.Key.BoundTaxonomyPage.Guid.Equals(reportPage.PageId));
                    SelectedImages.Remove(imageRemove.Key);
                    _unSelectedImages.Add(imageRemove.Key, imageRemove.Value);
                }
            }

            // Clamps the shown position to the new number of selected pages: if page 4 of 4 was
            // shown and two pages are deselected, page 2 is shown.
            SetPage(_actualPage);
        }


        #endregion
        #region Previews

        /// <summary>
        /// Releases every rendered page: unselected ones are merged into SelectedImages first, so
        /// one loop disposes them all. Image sources and transforms are dropped and each
        /// NewPageEntity is disposed. Both dictionaries end up null, so FillListViewAnalysis
        /// recreates them before anything reads them.
        /// </summary>
        private void ClearImages()
        {
            
            scrollviewerPaginas.Content = null;
            if (SelectedImages != null)
            {
                while (_unSelectedImages.Count() > 0)
                {
                    var item = _unSelectedImages.First();
                    SelectedImages.Add(item.Key, item.Value);
                    _unSelectedImages.Remove(item.Key);
                }
                _unSelectedImages.Clear();
                _unSelectedImages = null;
                // j only counts the iterations; element 0 is taken each time because the previous
                // entry has been removed.
                for (var j = SelectedImages.Count - 1; j >= 0; j--)
                {
                    var item = SelectedImages.ElementAt(0);
                    item.Value.Source = null;
                    item.Value.LayoutTransform = null;
                    SelectedImages[item.Key] = null;
                    SelectedImages.Remove(item.Key);
                    item.Key.Dispose();
                }
                SelectedImages.Clear();
                SelectedImages = null;
                Log.AddEntry("Imagenes borradas", LogType.Info, VerboseMode.Medium);
            }
        }

        #endregion

        public override void InitializeHeader()
        {
            var parent = ParentWindow as GiocondaMainWindow;
            // The header is configured only when the host window is a GiocondaMainWindow;
            // otherwise nothing changes.
            if (parent == null) return;

            parent.Header.Initialize(true, PanelesVentanas.Report, false, false, false, false, true);
            parent.Header.SetStyleIVolverButton("btnVolverVTO");
            parent.Header.InitializeSubHeader(false, null, null, default(Color), true, null, null, default(Color), null, false);
        }

        public override void Volver()
        {
            ShowPreviousPanel();
        }

        public override bool CerrarEstudio()
        {
            // Switches to the initial panel only when the base method returns true, and returns
            // its result.
            bool canClose = base.CerrarEstudio();
            if (canClose)
            {
                ShowOtherPanel(false, PanelesVentanas.MenuInicial);
            }
            
            return canClose;
            
        }

        public override void Dispose()
        {
            // The event handlers are detached and the rendered images are released by
            // ClearImages.
            Unloaded -= ReportDialog_Unloaded;
            listViewReports.SelectionChanged -= listViewReports_SelectionChanged;
            ClearImages();
        }

        private void NombrePaciente_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Both TextBlockSampled fields share this handler, and any loss of focus triggers a
            // full Redraw that renders every page again.
            Redraw();
        }
    }
}
