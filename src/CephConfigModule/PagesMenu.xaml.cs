/*
 * Builds the page editor for the report being edited. On construction it loads the example case's
 * cephalometry with sample points, structures, measures and guide lines drawn from the report. It
 * then builds one thumbnail and one navigation button per page, and six side panels listing
 * tables, sketches, image types, images, texts and text boxes. Selecting an element replaces the
 * side panels with a properties menu for that type in the same grid cell, and deleting from that
 * menu rebuilds every page view. Sample printing builds temporary page entities, splits them into
 * tables and tracings, and prints each set through a list and page index that the print-page
 * handler shares.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using PanelesVentanas = Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas;
using Page = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Page;
using Orientation = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Orientation;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{	
    public partial class PagesMenu : GiocondaMenu
    {
        /// <summary>
        /// Taken from ReportsMenu.EditingReport when the menu is built; every page, element and
        /// name created here is added to this report.
        /// </summary>
        private readonly Report _report;

        /// <summary>
        /// PageData whose element last opened a properties menu; menu_Hide removes deleted elements
        /// from it and, in single-page view, reopens its page.
        /// </summary>
        private PageData _lastPageData = null;
        /// <summary>
        /// The only element currently marked selected; every path that selects or hides first
        /// clears IsSelected on it, so at most one element is highlighted.
        /// </summary>
        private ISelectable _previousSelectedNewGiocondaDragImage;
        
        /// <summary>
        /// True while one page is shown enlarged in ScrollViewer_Page rather than the thumbnail
        /// grid; menu_Hide uses it to decide whether to reopen the page after a deletion.
        /// </summary>
        private bool isAmpliada = false;

        private GenericMenu _menu;
        private ImportacionMenu _menuImportacion;

        /// <summary>
        /// Holds page entities only while a sample print runs; ButtonImprimirMuestra fills it and
        /// always clears it in its finally block.
        /// </summary>
        private List<NewPageEntity> _samplePageEntities;
        
        /// <summary>
        /// Index into _pagesForPrint of the next page pDocument_PrintPage draws; reset to 0 before
        /// each print job.
        /// </summary>
        private int _printingNumberPage;

        /// <summary>
        /// Pages of the current print job, shared between ImprimirTablas/ImprimirTrazados, which
        /// fill it, and pDocument_PrintPage, which reads it page by page.
        /// </summary>
        private readonly List<NewPageEntity> _pagesForPrint = new List<NewPageEntity>();

        public PagesMenu(System.Windows.Window ventana)
            : base(ventana)
        {
            // Must be set before UpdateCephalometry, which filters points by this report's
            // projection and reads its dependants.
            _report = ReportsMenu.EditingReport;

            UpdateCephalometry();

            // InitializeComponent has to run before FillPageMenu and the panel setup, since they
            // use the named XAML elements.
            InitializeComponent();

            FillPageMenu();

            puntoPanelDcha.PreviewMouseLeftButtonDown += UserControl_PreviewMouseLeftButtonDown;

            // The six panels below are added in a fixed order; InitializeExpanders reaches them by
            // index 0 to 5 (tables, sketches, image types, images, texts, text boxes), so the
            // order must not change.
            WrapPanel_ObjetosInforme.Children.Clear();

            // The first two panels (tables and sketches) show no import or new buttons.
            var objecto = new InformationObjectPages 
            { 
                MostrarBotones = false
            };
            WrapPanel_ObjetosInforme.Children.Add(objecto);

            objecto = new InformationObjectPages 
            { 
                MostrarBotones = false
            };
            WrapPanel_ObjetosInforme.Children.Add(objecto);

            // Image-type panel: import opens the image-type import menu, new adds an ImageElement
            // named with the "_CI" suffix.
            objecto = new InformationObjectPages 
            { 
                MostrarBotones = true
            };            
            objecto.BottonClickImportar += new InformationObjectPages.BottonClickImportarHandler(ButtonImportarImagenes_Click);
            objecto.BottonClickNuevo += new InformationObjectPages.BottonClickNuevoHandler(ButtonNuevaImagenes_Click);
            WrapPanel_ObjetosInforme.Children.Add(objecto);

            // Image-element panel: it shares the image-type import handler, but its new button
            // adds an ImageElement named with the "_SI" suffix.
            objecto = new InformationObjectPages 
            { 
                MostrarBotones = true
            };            
            objecto.BottonClickImportar += new InformationObjectPages.BottonClickImportarHandler(ButtonImportarImagenes_Click);
            objecto.BottonClickNuevo += new InformationObjectPages.BottonClickNuevoHandler(ButtonNuevaImagenElement_Click);
            WrapPanel_ObjetosInforme.Children.Add(objecto);
            
            objecto = new InformationObjectPages 
            { 
                MostrarBotones = true
            };            
            objecto.BottonClickImportar += new InformationObjectPages.BottonClickImportarHandler(ButtonImportarTextos_Click);
            objecto.BottonClickNuevo += new InformationObjectPages.BottonClickNuevoHandler(ButtonNuevoTexto_Click);
            WrapPanel_ObjetosInforme.Children.Add(objecto);
            
            objecto = new InformationObjectPages 
            { 
                MostrarBotones = true
            };            
            objecto.BottonClickImportar += new InformationObjectPages.BottonClickImportarHandler(ButtonImportarCajaTextos_Click);
            objecto.BottonClickNuevo += new InformationObjectPages.BottonClickNuevoHandler(ButtonNuevoCajaTexto_Click);
            WrapPanel_ObjetosInforme.Children.Add(objecto);

            // Fills all six panels with the report's elements now that they exist.
            InitializeExpanders();
        }

        /// <summary>
        /// Loads every distinctive point, structure, measure and guide line the report uses into
        /// the example case's cephalometry, so pages can show sample tracings. Points come first,
        /// then structures, then calculated positions, and measures and guide lines come last, once
        /// those positions have been assigned.
        /// </summary>
        private void UpdateCephalometry()
        {
            // Sample points from the global model are kept only when their projection GUID matches
            // the report's projection.
            var samplePoints = NewGiocondaModel.GetNewGiocondaModel().DistinctivePoints.Where(e => e.GuidProjection.Equals(_report.GuidProjection)).ToList();
            var lastPoint = samplePoints.LastOrDefault();
            foreach (var point in samplePoints)
            {
                // Only the last point of each sequence is added with the recalculated flag set;
                // every earlier point passes false.
                bool isRecalculated = lastPoint == point;
                CreateSamplePoint(point, isRecalculated);
            }

            lastPoint = _report.GetDependants<NewDistinctivePoint>().LastOrDefault();
            foreach (var point in _report.GetDependants<NewDistinctivePoint>())
            {
                bool isRecalculated = lastPoint == point;
                CreateSamplePoint(point, isRecalculated);
            }

            foreach (var guideLine in _report.GetDependants<StructureDraw>())
            {
                CreateSampleStructure(guideLine);
            }

            foreach (var guideLine in _report.GetDependants<NewStructure>())
            {
                CreateSampleStructure(new StructureDraw(guideLine));
            }

            // Points that have already received a calculated position; each point is positioned at
            // most once.
            var structures = new List<DistinctivePointEntity>();

            // Starts at -1 so the loop runs at least once, even when no point can be positioned.
            int currentCount = -1;

            // Repeats full passes until a pass positions no new point, because a point whose
            // GetCalculatedPosition is still null may succeed in a later pass. For example, with
            // three calculated points, pass 1 might position two, pass 2 the third, and pass 3
            // adds none, so the loop stops. With N candidates this takes at most N+1 passes.
            while (currentCount != structures.Count)
			{
                currentCount = structures.Count;
                // Points are visited in ascending order of how many NewDistinctivePoint dependants
                // their bound element has.
                foreach (var distinctive in ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddedDistinctivePoints.OrderBy(e => e.BoundTaxonomyElement.GetDependants<NewDistinctivePoint>().Count()))
                {
                    var sample = distinctive.BoundTaxonomyElement as NewDistinctivePoint;
                    // Only points that have a Calculus or a ParentStructure are candidates; the
                    // Contains check skips points already positioned in an earlier pass.
                    if (((sample.Calculus != null) || (sample.ParentStructure != null)) && (!structures.Contains(distinctive)))
                    {
                        var distcalculus = distinctive.GetCalculatedPosition();
                        if (distcalculus != null && distcalculus.HasValue)
                        {
                            structures.Add(distinctive);
                            distinctive.Position = distcalculus.Value;
                        }
                    }
                }
			}


            // Only MeasureDraw and ReferenceLineDraw dependants are turned into entities; other
            // Draw types are ignored here.
            foreach (var draw in _report.GetDependants<Draw>())
            {
                if (draw is MeasureDraw)
                {
                    var measure = draw as MeasureDraw;
                    CreateSampleMeasure(measure, false);
                }
                else if (draw is ReferenceLineDraw)
                {
                    var guideLine = draw as ReferenceLineDraw;
                    CreateSampleGuideLine(guideLine, false);
                }
            }
        }

        /// <summary>
        /// Adds a NewDistinctivePoint at its SamplePosition unless an entity bound to it already
        /// exists. Other BasePoint types are ignored.
        /// </summary>
        private void CreateSamplePoint(BasePoint basePoint, bool isRecalculated)
        {
            if (basePoint is NewDistinctivePoint)
            {
                if (!ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddedDistinctivePoints.Any(e => e.BoundTaxonomyElement == basePoint))
                {
                    var sample = basePoint as NewDistinctivePoint;

                    var point = new DistinctivePointEntity(sample, sample.SamplePosition, ReportsMenu.ExampleCase.ActiveStudy.Cephalometry);

                    ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddDistinctivePointEntity(point, isRecalculated);
                }
            }
        }

        /// <summary>
        /// Adds a structure entity unless one is already bound to the same NewStructure. A
        /// structure without a script takes its sample point collection. A scripted one takes its
        /// sample control points, and only when they are not null.
        /// </summary>
        private void CreateSampleStructure(StructureDraw structureDraw)
        {
            if (!ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.GetStructureEntities().Any(e => (e.BoundTaxonomyElement as StructureDraw).NewStructure == structureDraw.NewStructure))
            {
                var structure = new StructureEntity(structureDraw, ReportsMenu.ExampleCase.ActiveStudy.Cephalometry);

                if (string.IsNullOrEmpty(structureDraw.NewStructure.Script))
                {
                    structure.PointCollection = structureDraw.NewStructure.SamplePointCollection;
                }
                else
                {
                    if (structureDraw.NewStructure.SampleControlPoints != null)
                    {
                        structure.ControlPoints = structureDraw.NewStructure.SampleControlPoints;
                    }
                }

                ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddStructureEntitiy(structure);
            }
        }

        /// <summary>
        /// Adds a guide-line entity only when the cephalometry has none for this ReferenceLineDraw,
        /// so repeated calls create no duplicates.
        /// </summary>
        private void CreateSampleGuideLine(ReferenceLineDraw newGuideLine, bool isRecalculated)
        {
            var currentCephalometry = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry;

            var guideLine = currentCephalometry.FindEntityFromGiocondaElement<GuidelineEntity>(newGuideLine);

            if (guideLine == null)
            {
                guideLine = new GuidelineEntity(null, newGuideLine, currentCephalometry);

                currentCephalometry.AddDrawEntitiy(guideLine, isRecalculated);
            }
        }

        /// <summary>
        /// Adds a measure entity only when none exists yet for this MeasureDraw; same
        /// lookup-then-create pattern as CreateSampleGuideLine.
        /// </summary>
        private void CreateSampleMeasure(MeasureDraw measure, bool isRecalculated)
        {
            var currentCephalometry = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry;

            var newMeasure = currentCephalometry.FindEntityFromGiocondaElement<MeasureDrawEntity>(measure);

            if (newMeasure == null)
            {
                newMeasure = new MeasureDrawEntity(null, measure, currentCephalometry);

                currentCephalometry.AddDrawEntitiy(newMeasure, isRecalculated);
            }
        }

        /// <summary>
        /// Leaves the editor through ReportsMenu.BackWithoutSave.
        /// </summary>
        public override void Volver()
        {
            ReportsMenu.BackWithoutSave();         
        }

        /// <summary>
        /// Detaches the handlers this menu attached, disposes each thumbnail's drag images, empties
        /// the page and button panels, and unhooks the header callbacks that InitializeHeader set.
        /// </summary>
        public override void Dispose()
        {
            foreach (var infoPage in WrapPanel_ObjetosInforme.Children.OfType<InformationObjectPages>())
            {                
                infoPage.BottonClickImportar -= new InformationObjectPages.BottonClickImportarHandler(ButtonImportarImagenes_Click);
                infoPage.BottonClickNuevo -= new InformationObjectPages.BottonClickNuevoHandler(ButtonNuevaImagenes_Click);
            }

            puntoPanelDcha.PreviewMouseLeftButtonDown -= UserControl_PreviewMouseLeftButtonDown;

            foreach (var pageData in WrapPanel_Pages.Children.OfType<PageData>())
            {   
                pageData.ShowProperties -= pageData_ShowProperties;
                pageData.HideProperties -= pageData_HideProperties;
                this.PageData.ShowProperties -= pageData_ShowProperties;
                this.PageData.HideProperties -= pageData_HideProperties;
                pageData.AmpliarPagina -= pageData_AmpliarPagina;                
                this.PageData.MouseDoubleClick -= PageData_MouseDoubleClick;
                pageData.DisposeNewGiocondaDragImage();
            }
            WrapPanel_Pages.Children.Clear();

            foreach (var pageData in WrapPanel_ButtonPages.Children.OfType<ButtonPage>())
            {   
                pageData.Click -= ButtonDirectPage_Click;                
            }
            WrapPanel_ButtonPages.Children.Clear();

            if (_menu != null)
            {
                _menu.Hide -= menu_Hide;
                _menu = null;
            }

            if (_menuImportacion != null)
            {
                _menuImportacion.SelectionChangedElementJerarquico -= MostrarElementoImportacionJerarquico;
                _menuImportacion.SelectionChangedElementLineal -= MostrarElementoImportacionLineal;
                _menuImportacion.HiddeImportacion -= ImportarElemento;
                _menuImportacion = null;
            }

            // Assumes the parent window is a GiocondaMainWindow; the cast result is used without a
            // null check.
            var main = GiocondaMenu.ParentWindow as GiocondaMainWindow;

            main.Header.ActionClick -= ReportsMenu.FinalizeReport_ActionClick;
            main.Header.SaveReportClick -= ReportsMenu.SaveReport_ActionClick;
        }

        #region Pages

        /// <summary>
        /// Each ButtonPage keeps its Page, so a click opens that page in the single-page view and
        /// keeps any open properties menu.
        /// </summary>
        private void ButtonDirectPage_Click(object sender, RoutedEventArgs e)
        {
            MostrarPagina(((ButtonPage)sender).Page,false);
        }

        /// <summary>
        /// Switches to single-page view by hiding the thumbnail grid and loading the page into the
        /// shared PageData. OcultarPropiedades also clears the properties menu and deselects the
        /// current element.
        /// </summary>
        private void MostrarPagina(Page pagina, bool OcultarPropiedades)
        {
            isAmpliada = true;
            ScrollViewer_TotalPages.Visibility = Visibility.Collapsed;            
            ScrollViewer_Page.Visibility = Visibility.Visible;
            
            PageData.Initialize(pagina);
            PageData.IsEnabled = true;

            if (OcultarPropiedades) pageData_HideProperties();
        }

        /// <summary>
        /// Returns to the thumbnail grid and re-initializes every thumbnail from its own Page, so
        /// changes made in the single-page view appear there.
        /// </summary>
        private void ButtonVerTodas_Click(object sender, RoutedEventArgs e)
        {
            isAmpliada = false;
            ScrollViewer_TotalPages.Visibility = Visibility.Visible;
            ScrollViewer_Page.Visibility = Visibility.Collapsed;
            
            foreach (PageData pageData in WrapPanel_Pages.Children)
            {
                pageData.Initialize(pageData.Page);
            }

            pageData_HideProperties();
        }

        /// <summary>
        /// New pages are portrait. They are named from the report name and the page count after
        /// adding; for example, a report "Ceph" with 2 pages gives "Ceph\nP.3".
        /// </summary>
        private void ButtonNewPage_Click(object sender, RoutedEventArgs e)
        {
            var newPage = new Page(_report.Projection.Guid, Orientation.Vertical);
            newPage.Name = _report.Name + "\nP." + (_report.Pages.Count + 1);
            _report.Pages.Add(newPage);

            CrearPagina(newPage);

            // Shows the thumbnail grid so the new page is visible at the end of it.
            ScrollViewer_TotalPages.Visibility = Visibility.Visible;
            ScrollViewer_Page.Visibility = Visibility.Collapsed;

            pageData_HideProperties();
        }

        private void ButtonImportar_Click(object sender, RoutedEventArgs e)
        {   
            MostrarPanelImportar(typeof(Page));
        }

        private void ButtonImportarImagenes_Click()
        {
            MostrarPanelImportar(typeof(NewImageType));
        }

        private void ButtonImportarTextos_Click()
        {
            MostrarPanelImportar(typeof(TextElement));
        }

        private void ButtonImportarCajaTextos_Click()
        {
            MostrarPanelImportar(typeof(TextBoxElement));
        }

        /// <summary>
        /// Prints a sample of every report page, filled with the example case's active study and
        /// with distinctive points shown. Tables are printed first, then tracings, and each asks
        /// for its own printer.
        /// </summary>
        private void ButtonImprimirMuestra(object sender, RoutedEventArgs e)
        {
            try
            {
                _samplePageEntities = new List<NewPageEntity>();

                foreach (var page in _report.Pages)
                {
                    // Each entity binds the example case's active study with no colour override
                    // (null) and passes 0 as its third argument.
                    var pageEntity = new NewPageEntity(page, new Dictionary<IStudiable, System.Windows.Media.Color?>
                            {
                                {
                                    ReportsMenu.ExampleCase.ActiveStudy, null
                                }                                
                            }, 0, _report);

                    _samplePageEntities.Add(pageEntity);

                    pageEntity.VisualizarPuntosDistintivos = true;
                }

                // false means each print uses the printer from preferences; the print dialog
                // appears only when that printer or tray is not found.
                ImprimirTablas(false);
                ImprimirTrazados(false);

                // Disposal happens only when both prints return; the finally block clears the list
                // in either case.
                foreach (var pageEntity in _samplePageEntities)
                {
                    pageEntity.Dispose();
                }
            }
            finally
            {
                _samplePageEntities.Clear();
            }
        }

        #endregion

        #region MenuDerecho

        /// <summary>
        /// Clicks on an empty Grid background in the page area close the properties menu and
        /// deselect the current element; clicks on page elements reach their own handlers.
        /// </summary>
        private void UserControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is Grid)
            {
                pageData_HideProperties();
            }
        }

        /// <summary>
        /// Deselects the current element, empties the properties cell and shows the side panels
        /// again. Always returns false, which is the bool the HidePropertiesMenuHandler delegate
        /// expects.
        /// </summary>
        private bool pageData_HideProperties()
        {
            if (_previousSelectedNewGiocondaDragImage != null)
            {
                _previousSelectedNewGiocondaDragImage.IsSelected = false;
                _previousSelectedNewGiocondaDragImage = null;
            }

            PropertiesGrid.Children.Clear();
            // BorderPanelIzq sits in the same grid cell as PropertiesGrid, on top of it, so making
            // it visible covers the properties area.
            BorderPanelIzq.Visibility = Visibility.Visible;                        

            return false;
        }

        /// <summary>
        /// Refreshes the side panel at the given index, or all six when expander is null. Each
        /// panel's list is cleared before Initialize so items are not listed twice. Indexes follow
        /// the order in the constructor: 0 tables, 1 sketches, 2 image types, 3 images, 4 texts, 5
        /// text boxes.
        /// </summary>
        private void InitializeExpanders(int? expander = null)
        {
            if (!expander.HasValue || expander == 0)
            {
                (WrapPanel_ObjetosInforme.Children[0] as InformationObjectPages).listViewDatos.Items.Clear();
                (WrapPanel_ObjetosInforme.Children[0] as InformationObjectPages).Initialize<Table>(_report);
                // For superposition reports the tables panel is collapsed.
                if (_report.IsSuperPosition) (WrapPanel_ObjetosInforme.Children[0] as InformationObjectPages).Visibility = Visibility.Collapsed;
            }
            if (!expander.HasValue || expander == 1)
            {
                (WrapPanel_ObjetosInforme.Children[1] as InformationObjectPages).listViewDatos.Items.Clear();
                (WrapPanel_ObjetosInforme.Children[1] as InformationObjectPages).Initialize<Sketch>(_report);
            }
            if (!expander.HasValue || expander == 2)
            {
                (WrapPanel_ObjetosInforme.Children[2] as InformationObjectPages).listViewDatos.Items.Clear();
                (WrapPanel_ObjetosInforme.Children[2] as InformationObjectPages).Initialize<NewImageType>(_report);
            }
            if (!expander.HasValue || expander == 3)
            {
                (WrapPanel_ObjetosInforme.Children[3] as InformationObjectPages).listViewDatos.Items.Clear();
                (WrapPanel_ObjetosInforme.Children[3] as InformationObjectPages).Initialize<ImageElement>(_report);
            }
            if (!expander.HasValue || expander == 4)
            {
                (WrapPanel_ObjetosInforme.Children[4] as InformationObjectPages).listViewDatos.Items.Clear();
                (WrapPanel_ObjetosInforme.Children[4] as InformationObjectPages).Initialize<TextElement>(_report);
            }
            if (!expander.HasValue || expander == 5)
            {
                (WrapPanel_ObjetosInforme.Children[5] as InformationObjectPages).listViewDatos.Items.Clear();
                (WrapPanel_ObjetosInforme.Children[5] as InformationObjectPages).Initialize<TextBoxElement>(_report);
            }
        }

        /// <summary>
        /// Adds an empty text element to the centre of the last page in the thumbnail grid and
        /// refreshes the texts panel. Does nothing when there are no pages.
        /// </summary>
        private void ButtonNuevoTexto_Click()
        {
            var text = new TextElement ();
            text.Name = "Nuevo Texto";
            text.Text.Value = "";

            if (WrapPanel_Pages.Children.Count > 0)
            {
                var pageData = WrapPanel_Pages.Children[WrapPanel_Pages.Children.Count - 1] as PageData;
                pageData.InsertCenteredElement(text);
                
                InitializeExpanders(4);
            }
        }

        /// <summary>
        /// Same as ButtonNuevoTexto_Click for a text box; refreshes panel 5.
        /// </summary>
        private void ButtonNuevoCajaTexto_Click()
        {
            var text = new TextBoxElement();
            text.Name = "Nueva Caja de Texto";
            text.Text.Value = "";

            if (WrapPanel_Pages.Children.Count > 0)
            {
                var pageData = WrapPanel_Pages.Children[WrapPanel_Pages.Children.Count - 1] as PageData;
                pageData.InsertCenteredElement(text);

                InitializeExpanders(5);
            }
        }

        /// <summary>
        /// Adds an ImageElement named with the "_CI" suffix to the centre of the last page and
        /// refreshes panel 2.
        /// </summary>
        private void ButtonNuevaImagenes_Click()
        {
            var imagen = new ImageElement();
            imagen.Name = "Nueva Imagen#_CI";

            if (WrapPanel_Pages.Children.Count > 0)
            {
                var pageData = WrapPanel_Pages.Children[WrapPanel_Pages.Children.Count - 1] as PageData;
                pageData.InsertCenteredElement(imagen);

                InitializeExpanders(2);
            }
        }

        /// <summary>
        /// Adds an ImageElement named with the "_SI" suffix to the centre of the last page; unlike
        /// the other new-element handlers, it refreshes no panel.
        /// </summary>
        private void ButtonNuevaImagenElement_Click()
        {
            var imagen = new ImageElement();

            imagen.Name = "Nueva Imagen#_SI";

            if (WrapPanel_Pages.Children.Count > 0)
            {
                var pageData = WrapPanel_Pages.Children[WrapPanel_Pages.Children.Count - 1] as PageData;
                pageData.InsertCenteredElement(imagen);
            }
        }
        
        /// <summary>
        /// Builds the thumbnails and page buttons for every report page and shows the thumbnail
        /// grid. The caller must empty both panels first, or pages are added twice.
        /// </summary>
        private void FillPageMenu()
        {            
            // A report never stays empty here: if it has no pages, a landscape page named "\nP.1"
            // after the report name is added. This also happens after the last page is deleted.
            if (!_report.Pages.Any())
            {
                var page = new Page(_report.Projection.Guid, Orientation.Horizontal);
                page.Name = _report.Name + "\nP." + (_report.Pages.Count + 1);
                _report.Pages.Add(page);
            }
            
            // Views are built in name order using NaturalStringComparer, not in the order of
            // _report.Pages.
            foreach (var page in _report.Pages.OrderBy(e => e.Name, new NaturalStringComparer()))
            {
                CrearPagina(page);
            }

            isAmpliada = false;
            ScrollViewer_TotalPages.Visibility = Visibility.Visible;
            ScrollViewer_Page.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Creates a thumbnail PageData and a ButtonPage for one page. The thumbnail's show/hide
        /// events go to this menu's properties handlers, and its enlarge request opens the page in
        /// the single-page view.
        /// </summary>
        private void CrearPagina(Page page)
        {
            var pageData = new PageData();
            pageData.ShowProperties += new PageData.ShowPropertiesMenuHandler(pageData_ShowProperties);
            pageData.HideProperties += new PageData.HidePropertiesMenuHandler(pageData_HideProperties);
            this.PageData.ShowProperties -= new PageData.ShowPropertiesMenuHandler(pageData_ShowProperties);
            this.PageData.ShowProperties += new PageData.ShowPropertiesMenuHandler(pageData_ShowProperties);
            this.PageData.HideProperties -= new PageData.HidePropertiesMenuHandler(pageData_HideProperties);
            this.PageData.HideProperties += new PageData.HidePropertiesMenuHandler(pageData_HideProperties);
            pageData.AmpliarPagina += new PageData.AmpliarPaginaMenuHandler(pageData_AmpliarPagina);
            this.PageData.MouseDoubleClick -= PageData_MouseDoubleClick;
            this.PageData.MouseDoubleClick += PageData_MouseDoubleClick;
            pageData.Initialize(page);
            WrapPanel_Pages.Children.Add(pageData);

            var pageButton = new ButtonPage();
            pageButton.Initialize(page);
            pageButton.Click += ButtonDirectPage_Click;
            WrapPanel_ButtonPages.Children.Add(pageButton);
        }
        /// <summary>
        /// Double-clicking the enlarged page returns to the thumbnail grid.
        /// </summary>
        private void PageData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ButtonVerTodas_Click(sender, e);
        }

        /// <summary>
        /// Opening a page from its thumbnail also closes any open properties menu.
        /// </summary>
        private void pageData_AmpliarPagina(Page page)
        {
            MostrarPagina(page,true);
        }
        #endregion

        #region Propiedades

        /// <summary>
        /// Selects the element that raised the event and shows the properties menu for its type in
        /// PropertiesGrid. Tables, texts, text boxes, images and pages get menus built from the
        /// element. Sketches get theirs from the sender cast to NewGiocondaDragImage. Always
        /// returns false.
        /// </summary>
        private bool pageData_ShowProperties(ISelectable sender, GiocondaElement element, bool isNew, PageData pageData)
        {
            _menu = null;
            // Remembered so that a later deletion from this menu knows which page view holds the
            // element.
            _lastPageData = pageData;

            if (_previousSelectedNewGiocondaDragImage != null)
            {
                _previousSelectedNewGiocondaDragImage.IsSelected = false;
                _previousSelectedNewGiocondaDragImage = null;
            }

            sender.IsSelected = true;
            _previousSelectedNewGiocondaDragImage = sender;

            PropertiesGrid.Children.Clear();


            if (element is TableElement)
            {
                _menu = new TableMenu(element as TableElement, isNew);
            }
            else if (element is SketchElement)
            {
                _menu = new SketchMenu(sender as NewGiocondaDragImage, isNew);
            }
            else if (element is TextElement)
            {
                _menu = new TextMenu(element as TextElement, isNew);
            }
            else if (element is TextBoxElement)
            {
                _menu = new TextBoxMenu(element as TextBoxElement, isNew);
            }
            else if (element is ImageElement)
            {
                _menu = new ImageMenu(element as ImageElement, isNew);
            }
            else if (element is Page)
            {
                _menu = new PageMenu(element as Page, isNew);
            }

            PropertiesGrid.Children.Add(_menu);

            // menu_Hide unsubscribes itself, so each menu raises Hide to this handler only once.
            _menu.Hide += menu_Hide;

            // Hidden rather than Collapsed keeps the layout unchanged while the properties menu
            // underneath shows through.
            BorderPanelIzq.Visibility = Visibility.Hidden;

            return false;
        }

        /// <summary>
        /// Runs when a properties menu closes. Any result other than HideResult.Hide deselects the
        /// element. Eliminar also deletes the element or page and rebuilds every view. Finally the
        /// menu is removed, the side panels come back when nothing else is shown, and all six
        /// panels are refreshed.
        /// </summary>
        public void menu_Hide(GenericMenu sender, GiocondaElement giocondaElement, GenericMenu.HideResult hideResult)
        {
            sender.Hide -= menu_Hide;

            if (_previousSelectedNewGiocondaDragImage != null && hideResult != GenericMenu.HideResult.Hide)
            {
                _previousSelectedNewGiocondaDragImage.IsSelected = false;
                _previousSelectedNewGiocondaDragImage = null;
            }

            if (hideResult == GenericMenu.HideResult.Eliminar)
            {
                Cargando.MostrarVentanaCargando("Eliminando objeto..");

                var refreshPageData = false;

                // A deleted page is removed only from the report, and the view rebuild below drops
                // its thumbnail and button. Any other element is removed from the page view it was
                // selected in.
                if (giocondaElement is Page)
                {
                    _report.Pages.Remove(giocondaElement as Page);
                }
                else
                {
                    if (_lastPageData != null)
                    {
                        _lastPageData.RemoveChild((Element)giocondaElement);

                        // In single-page view the remembered PageData is kept so its page can be
                        // reopened after the rebuild; otherwise it is cleared now.
                        if (isAmpliada)
                        {
                            refreshPageData = true;
                        }
                        else
                        {
                            _lastPageData = null;
                        }
                    }
                }

                // Both panels are emptied before FillPageMenu, which only adds views.
                WrapPanel_Pages.Children.Clear();
                WrapPanel_ButtonPages.Children.Clear();
                FillPageMenu();

                if (refreshPageData)
                {
                    // Reopens the page of the element that was deleted and closes any properties
                    // menu, leaving the user where they were.
                    MostrarPagina(_lastPageData.Page,true);
                    _lastPageData = null;
                }

                Cargando.OcultarVentanaCargando();
            }

            if (PropertiesGrid.Children.Contains(sender))
            {
                PropertiesGrid.Children.Remove(sender);
            }

            if (PropertiesGrid.Children.Count == 0)
            {
                BorderPanelIzq.Visibility = Visibility.Visible;
            }

            InitializeExpanders();
        }

        #endregion

        #region Importacion

        /// <summary>
        /// Shows a fresh import menu for the given element type in the properties cell, hides the
        /// side panels, and subscribes to its preview and close events; ImportarElemento
        /// unsubscribes them when the menu closes.
        /// </summary>
        protected void MostrarPanelImportar(Type tipoImportacion)
        {
            PropertiesGrid.Children.Clear();

            _menuImportacion = new ImportacionMenu();
            _menuImportacion.Initialize(_report.Projection.Guid, tipoImportacion, false);
            _menuImportacion.SelectionChangedElementJerarquico += MostrarElementoImportacionJerarquico;
            _menuImportacion.SelectionChangedElementLineal += MostrarElementoImportacionLineal;
            _menuImportacion.HiddeImportacion += ImportarElemento;            
            PropertiesGrid.Children.Add(_menuImportacion);

            BorderPanelIzq.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Previews a page chosen in the import menu's tree by opening it in single-page view and
        /// disabling it, so it cannot be edited while importing. Other selected types are ignored;
        /// the check compares the runtime type's full name with Page.
        /// </summary>
        protected void MostrarElementoImportacionJerarquico(RoutedPropertyChangedEventArgs<object> element)
        {
            if (element.NewValue.GetType().FullName == typeof(Page).FullName) 
            { 
                MostrarPagina(element.NewValue as Page,false);
                PageData.IsEnabled = false;
            }
        }

        /// <summary>
        /// Deselecting all in the import menu's list brings back the thumbnail grid; selecting a
        /// page opens a disabled preview of it.
        /// </summary>
        protected void MostrarElementoImportacionLineal(Page page, bool IsDeselecionarTodas)
        {
            if (IsDeselecionarTodas)
            {
                ScrollViewer_TotalPages.Visibility = Visibility.Visible;
                ScrollViewer_Page.Visibility = Visibility.Collapsed;

                foreach (PageData pageData in WrapPanel_Pages.Children)
                {
                    pageData.Initialize(pageData.Page);
                }
            }
            else
            {
                MostrarPagina(page, false);
                PageData.IsEnabled = false;
            }
        }

        /// <summary>
        /// Handles the close of the import menu. OK with at least one item imports according to the
        /// first item's type. Cancel hides the properties cell and returns to the thumbnail grid.
        /// Any other result changes nothing.
        /// </summary>
        protected void ImportarElemento(MessageBoxResult resultadoTipo, List<GiocondaElement> importedEement)
        {
            if (_menuImportacion != null)
            {
                _menuImportacion.SelectionChangedElementJerarquico -= MostrarElementoImportacionJerarquico;
                _menuImportacion.SelectionChangedElementLineal -= MostrarElementoImportacionLineal;
                _menuImportacion.HiddeImportacion -= ImportarElemento;
                _menuImportacion = null;
            }

            if (resultadoTipo == MessageBoxResult.OK && importedEement.Count > 0)
            {
                // The branch follows the first item's type, and each loop then casts every item to
                // that type, so a list that mixes types throws InvalidCastException.
                if (importedEement.First().GetType().FullName == typeof(Page).FullName)
                {
                    foreach (Page page in importedEement)
                    {
                        // Imported pages are cloned and renamed in sequence after the report's
                        // pages; for example, importing two pages into a report with 3 gives "P.4"
                        // and "P.5".
                        var newPage = (Page)page.Clone();

                        newPage.Name = _report.Name + "\nP." + (_report.Pages.Count + 1);
                        _report.Pages.Add(newPage);

                        CrearPagina(newPage);
                    }

                    ScrollViewer_TotalPages.Visibility = Visibility.Visible;
                    ScrollViewer_Page.Visibility = Visibility.Collapsed;
                }
                if (importedEement.First().GetType().FullName == typeof(NewImageType).FullName)
                {
                    foreach (NewImageType new_Image in importedEement)
                    {
                        // An image type is not inserted directly; it is wrapped in a new
                        // ImageElement that keeps the imported name and holds a clone of the type.
                        var newImage = new ImageElement();

                        newImage.Name = new_Image.Name;
                        newImage.AssociateImageType = (NewImageType)new_Image.Clone();
                        
                        // Imported images, texts and text boxes all go to the centre of the last
                        // page in the thumbnail grid and are skipped when there are no pages.
                        if (WrapPanel_Pages.Children.Count > 0)
                        {
                            var pageData = WrapPanel_Pages.Children[WrapPanel_Pages.Children.Count - 1] as PageData;
                            pageData.InsertCenteredElement(newImage);
                        }

                    }

                }
                if (importedEement.First().GetType().FullName == typeof(TextElement).FullName)
                {
                    foreach (TextElement new_Texto in importedEement)
                    {
                        var newTexto = (TextElement)new_Texto.Clone();

                        newTexto.Name = new_Texto.Name;

                        if (WrapPanel_Pages.Children.Count > 0)
                        {
                            var pageData = WrapPanel_Pages.Children[WrapPanel_Pages.Children.Count - 1] as PageData;
                            pageData.InsertCenteredElement(newTexto);
                        }
                    }
                }
                if (importedEement.First().GetType().FullName == typeof(TextBoxElement).FullName)
                {
                    foreach (TextBoxElement new_CajaTexto in importedEement)
                    {
                        var newCajaTexto = (TextBoxElement)new_CajaTexto.Clone();

                        newCajaTexto.Name = new_CajaTexto.Name;

                        if (WrapPanel_Pages.Children.Count > 0)
                        {
                            var pageData = WrapPanel_Pages.Children[WrapPanel_Pages.Children.Count - 1] as PageData;
                            pageData.InsertCenteredElement(newCajaTexto);
                        }
                    }
                }

                // Refreshes all panels so the imported items are listed, then closes the
                // properties cell.
                InitializeExpanders();
                pageData_HideProperties();
            }

            if (resultadoTipo == MessageBoxResult.Cancel)
            {
                pageData_HideProperties();
                
                ScrollViewer_TotalPages.Visibility = Visibility.Visible;
                ScrollViewer_Page.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        /// <summary>
        /// Sets the main window header's finish and save callbacks to ReportsMenu's handlers and
        /// sets the header and sub-header for page editing.
        /// </summary>
        public override void InitializeHeader()
        {
            var main = GiocondaMenu.ParentWindow as GiocondaMainWindow;
            main.Header.ActionClick = ReportsMenu.FinalizeReport_ActionClick;
            main.Header.SaveReportClick = ReportsMenu.SaveReport_ActionClick;
            main.Header.Initialize(true, PanelesVentanas.Presentation, false, false, false, true, true);
            main.Header.InitializeSubHeader(true, "Modifique o cree las páginas del informe", "Creación del informe.");

        }

        /// <summary>
        /// Draws one page of the current job each time PrintDocument asks, using
        /// _printingNumberPage to pick the entity from _pagesForPrint. It sets HasMorePages so
        /// printing continues until every page is drawn.
        /// </summary>
        private void pDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            Log.AddEntry("pDocument_PrintPage clicked ReportDialog", LogType.FUNCTIONAL_LOG, VerboseMode.LIGHTPRODUCTION);

            var margins = e.MarginBounds;
            // Margins are set to zero here; the transforms below position the drawing using
            // PrintableArea instead.
            e.PageSettings.Margins = new Margins(0, 0, 0, 0);

            // Each page starts from an identity transform, so transforms from the previous page
            // are not carried over.
            e.Graphics.ResetTransform();

            int rightFooter;
            int topFooter;

            double heightMm, widthMm;

            // A landscape page on a clip area taller than wide is rotated 90 degrees. The
            // translation by the clip width plus the printable left offset moves the rotated
            // drawing back onto the sheet. Because of the rotation, width and height in
            // millimetres come from PrintableArea height and width swapped.
            if (_pagesForPrint[_printingNumberPage].Orientation == Orientation.Horizontal && e.Graphics.VisibleClipBounds.Height > e.Graphics.VisibleClipBounds.Width)
            {
                e.Graphics.TranslateTransform(e.Graphics.VisibleClipBounds.Width + e.PageSettings.PrintableArea.Left, -e.PageSettings.PrintableArea.Top);
                e.Graphics.RotateTransform(90);

                // PrintableArea is in hundredths of an inch, so dividing by 100 gives inches
                // before converting to millimetres; for example, 827 gives 8.27 in, about 210 mm.
                widthMm = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Height / 100d);
                heightMm = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Width / 100d);

                // Footer position in millimetres on the rotated page, converted to page pixels
                // when drawn.
                rightFooter = 227;
                topFooter = 195;

            }
            else
            {
                // No rotation: only the printable area's left and top offsets are undone so the
                // page origin sits at the sheet's corner.
                e.Graphics.TranslateTransform(-e.PageSettings.PrintableArea.Left, -e.PageSettings.PrintableArea.Top);

                widthMm = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Width / 100d);
                heightMm = NewPageEntity.ConvertInchTo_mm(e.PageSettings.PrintableArea.Height / 100d);

                // Footer position in millimetres for an unrotated page.
                rightFooter = 140;
                topFooter = 277;

            }

            _pagesForPrint[_printingNumberPage].Print(e.Graphics, 0, 0, widthMm, heightMm);

            // Reads the application's AssemblyTitleAttribute; the footer text is drawn only when
            // that title does not contain the marker string checked below.
            object[] customAttributes = System.Windows.Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            string titleAssembly = ((AssemblyTitleAttribute)customAttributes[0]).Title;

            if (!titleAssembly.Contains("DBO"))
            {
                // Font height: 10 points converted to millimetres, then to page pixels vertically,
                // so the footer keeps its size on any paper.
                var fontPie = new System.Drawing.Font("Segoe UI", (float)_pagesForPrint[_printingNumberPage].Convert_mmToPagePixelsY(NewPageEntity.ConvertPointToMM(10)), GraphicsUnit.Pixel);

                e.Graphics.DrawString("powered by Gioconda OrthoCeph", fontPie, System.Drawing.Brushes.LightGray, (float)_pagesForPrint[_printingNumberPage].Convert_mmToPagePixelsX(rightFooter), (float)_pagesForPrint[_printingNumberPage].Convert_mmToPagePixelsY(topFooter));
            }

            // Moves to the next page and continues while pages remain; for 3 pages the index goes
            // 1, 2, 3 and the third call stops the job.
            e.HasMorePages = (_pagesForPrint.Count != ++_printingNumberPage);
        }

        /// <summary>
        /// Prints the tracing pages of the sample entities. The printer comes from preferences, or
        /// from the print dialog when isCustom is true or the preferred printer or tray is missing.
        /// Nothing prints unless the result is OK and at least one tracing page exists.
        /// </summary>
        private void ImprimirTrazados(bool isCustom)
        {
            var pDocument = new PrintDocument();

            var dialogResult = SelectTrazadosPrinterSettings(ref pDocument, isCustom);

            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // List and index are reset before filling, because pDocument_PrintPage reads both
                // and another job may have left them in use.
                _pagesForPrint.Clear();
                _printingNumberPage = 0;
                SelectTrazados();
                if (_pagesForPrint.Count > 0)
                {
                    // The handler is attached only for this job and detached in finally, so the
                    // shared handler is never attached twice to one document.
                    pDocument.PrintPage += new PrintPageEventHandler(pDocument_PrintPage);
                    pDocument.DocumentName = _report.Name + " Trazados";

                    try
                    {
                        // PrintDocument.Print runs the whole page loop before returning, so the
                        // list and index are not changed during it.
                        pDocument.Print();
                        Log.AddEntry("Trazados impresos", LogType.FUNCTIONAL_LOG, VerboseMode.VERBOSE);
                        Log.AddEntry("PrinterName: " + pDocument.PrinterSettings.PrinterName + "\n Bandeja: " + pDocument.PrinterSettings.PaperSources, LogType.FUNCTIONAL_LOG, VerboseMode.VERBOSE);


                    }
                    catch (Exception e)
                    {
                        CustomMessage.Show("Error de impresión", "No se pudo imprimir. ¿La impresora está funcionando correctamente?.", MessageBoxButton.OK, CustomMessageType.Error);                            
                        Log.AddError("Error al imprimir en " + pDocument.PrinterSettings.PrinterName, e);
                    }
                    finally
                    {
                        pDocument.PrintPage -= new PrintPageEventHandler(pDocument_PrintPage);
                    }
                }

                pDocument = null;
            }
        }

        /// <summary>
        /// Same flow as ImprimirTrazados for table pages, using the tables printer settings; a
        /// failure is shown as a warning rather than an error.
        /// </summary>
        private void ImprimirTablas(bool isCustom)
        {
            var pDocument = new PrintDocument();

            var dialogResult = SelectTablasPrinterSettings(ref pDocument, isCustom);

            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
                _pagesForPrint.Clear();
                _printingNumberPage = 0;
                SelectTablas();
                if (_pagesForPrint.Count > 0)
                {
                    pDocument.PrintPage += new PrintPageEventHandler(pDocument_PrintPage);
                    pDocument.DocumentName = _report.Name + " Tablas";

                    try
                    {
                        pDocument.Print();
                        Log.AddEntry("Tablas impresas", LogType.FUNCTIONAL_LOG, VerboseMode.VERBOSE);
                        Log.AddEntry("PrinterName: " + pDocument.PrinterSettings.PrinterName + "\n Bandeja: " + pDocument.PrinterSettings.PaperSources, LogType.FUNCTIONAL_LOG, VerboseMode.VERBOSE);

                    }
                    catch (Exception e)
                    {
                        CustomMessage.Show("Error de impresión", "No se pudo imprimir. ¿La impresora está funcionando correctamente?", MessageBoxButton.OK, CustomMessageType.Warning);                        
                        Log.AddError("Error al imprimir en " + pDocument.PrinterSettings.PrinterName, e);
                    }
                    finally
                    {
                        pDocument.PrintPage -= new PrintPageEventHandler(pDocument_PrintPage);
                    }
                }

                pDocument = null;
            }
        }

        /// <summary>
        /// Applies the tables printer and paper tray from preferences to the document. Returns OK
        /// without a dialog when both are found and no custom choice is required; otherwise it
        /// returns the print dialog's result.
        /// </summary>
        private System.Windows.Forms.DialogResult SelectTablasPrinterSettings(ref PrintDocument pDocument, bool isCustomRequired)
        {
            bool isPrinter = false;
            bool isPaperSource = false;

            // Exact, case-sensitive match of the preferred name against installed printers.
            foreach (string printerName in PrinterSettings.InstalledPrinters)
            {
                if (printerName.Equals(EasyPreferences.Settings.PrintersSettings.Tablas))
                {
                    isPrinter = true;
                    break;
                }
            }

            if (isPrinter)
            {
                pDocument.PrinterSettings.PrinterName = EasyPreferences.Settings.PrintersSettings.Tablas;

                // The tray is searched only on the preferred printer, matching SourceName exactly;
                // if none matches, the dialog is used.
                foreach (PaperSource paperSource in pDocument.PrinterSettings.PaperSources)
                {
                    if (paperSource.SourceName.Equals(EasyPreferences.Settings.PrintersSettings.TablasPaperSource))
                    {
                        pDocument.DefaultPageSettings.PaperSource = paperSource;
                        isPaperSource = true;
                        break;
                    }
                }
            }

            System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.OK;

            // An error message appears only when the preferred printer or tray is missing, not
            // when the user asked to choose.
            if (!isPrinter || !isPaperSource || isCustomRequired)
            {
                if (!isCustomRequired) CustomMessage.Show("Compruebe la impresora", "La impresora seleccionada para tablas no está disponible", MessageBoxButton.OK, CustomMessageType.Error);

                var pdInstance = new System.Windows.Forms.PrintDialog();
                pdInstance.AllowSomePages = false;
                pdInstance.AllowPrintToFile = false;
                pdInstance.AllowCurrentPage = false;
                // The document takes the dialog's PrinterSettings object, so the printer chosen in
                // the dialog is the one the document prints to.
                pDocument.PrinterSettings = pdInstance.PrinterSettings;
                pDocument.DefaultPageSettings = pdInstance.PrinterSettings.DefaultPageSettings;

                result = pdInstance.ShowDialog();
            }
            return result;
        }

        /// <summary>
        /// Same as SelectTablasPrinterSettings, but uses the tracings printer and tray from
        /// preferences and its own error text.
        /// </summary>
        private System.Windows.Forms.DialogResult SelectTrazadosPrinterSettings(ref PrintDocument pDocument, bool isCustomRequired)
        {
            bool isPrinter = false;
            bool isPaperSource = false;

            foreach (string printerName in PrinterSettings.InstalledPrinters)
            {
                if (printerName.Equals(EasyPreferences.Settings.PrintersSettings.Trazados))
                {
                    isPrinter = true;
                    break;
                }
            }

            if (isPrinter)
            {
                pDocument.PrinterSettings.PrinterName = EasyPreferences.Settings.PrintersSettings.Trazados;

                foreach (PaperSource paperSource in pDocument.PrinterSettings.PaperSources)
                {
                    if (paperSource.SourceName.Equals(EasyPreferences.Settings.PrintersSettings.TrazadosPaperSource))
                    {
                        pDocument.DefaultPageSettings.PaperSource = paperSource;
                        isPaperSource = true;
                        break;
                    }
                }
            }

            System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.OK;

            if (!isPrinter || !isPaperSource || isCustomRequired)
            {
                if (!isCustomRequired) CustomMessage.Show("Compruebe la impresora", "La impresora seleccionada para trazados no está disponible", MessageBoxButton.OK, CustomMessageType.Error);

                var pdInstance = new System.Windows.Forms.PrintDialog();
                pdInstance.AllowSomePages = false;
                pdInstance.AllowPrintToFile = false;
                pdInstance.AllowCurrentPage = false;
                pDocument.PrinterSettings = pdInstance.PrinterSettings;
                pDocument.DefaultPageSettings = pdInstance.PrinterSettings.DefaultPageSettings;

                result = pdInstance.ShowDialog();
            }
            return result;
        }

        /// <summary>
        /// Adds to the print job, in report page order, every sample entity whose print type is
        /// Normal. It relies on _samplePageEntities being filled, which happens only during
        /// ButtonImprimirMuestra.
        /// </summary>
        private void SelectTablas()
        {
            foreach (var pageEntity in _samplePageEntities)
            {
                if (pageEntity.TypeImpresion == TypeImpresion.Normal)
                {
                    _pagesForPrint.Add(pageEntity);
                }
            }

            Log.AddEntry("Tablas Seleccionadas", LogType.FUNCTIONAL_LOG, VerboseMode.PRODUCTION);
        }

        /// <summary>
        /// Adds every sample entity whose print type is Trasparencia, in report page order, with the
        /// same reliance on _samplePageEntities as SelectTablas.
        /// </summary>
        private void SelectTrazados()
        {
            foreach (var pageEntity in _samplePageEntities)
            {
                if (pageEntity.TypeImpresion == TypeImpresion.Trasparencia)
                {
                    _pagesForPrint.Add(pageEntity);
                }
            }

            Log.AddEntry("Trazados Seleccionados", LogType.FUNCTIONAL_LOG, VerboseMode.PRODUCTION);
        }
    }
}
