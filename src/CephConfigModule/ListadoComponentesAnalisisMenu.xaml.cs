/*
 * Shows the contents of the report being edited in one of three modes that share one layout: a
 * summary list, a global ordering of points and structures, and a list of measures with their
 * norms. Each mode changes the visibility of the same panels and rebuilds
 * WrapPanel_ObjetosInforme. The report is read once from ReportsMenu.EditingReport in the
 * constructor, and every mode and the Excel export read from it. Ordering mode saves through the
 * static listOrdenElement, and the norms view opens a MeasureMenu in the left grid whose Hide
 * event refreshes the list. ExportarExcel_Click asks for a path, CreateFile fills four sheets
 * through PrintHeaderPointsXLS and StyleXls, and CreateAndSaveFile saves the workbook and offers
 * to open it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System.Drawing;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System.Windows.Media.Effects;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus;
using System.Linq;
using Zenvidor.Panacea.Gioconda.FenraNix;
using FlexCel.XlsAdapter;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Windows.Controls;
using System.Drawing.Printing;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
    /// <summary>
    /// Interaction logic for ListadoComponentesAnalisisMenu.xaml
    /// </summary>
    public partial class ListadoComponentesAnalisisMenu : GiocondaMenu
    {


        /// <summary>
        /// Read only in the norms view, where true hides the Guardar button, so in master mode that
        /// view can only be left with Volver.
        /// </summary>
        readonly bool _isMaster;
        /// <summary>
        /// Taken from the static ReportsMenu.EditingReport when the screen is built, so that static
        /// must already hold the report; this screen never reads it again.
        /// </summary>
        readonly Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report _report;
        /// <summary>
        /// Measures cached by botonVerNormas_Click; InitializeNorms rebuilds from this list without
        /// querying the report again, so it must be set before InitializeNorms runs.
        /// </summary>
        List<Measure> _medidasReport;

        #region CONSTRUCTORS

        public ListadoComponentesAnalisisMenu(Window ventana, bool isMaster = false) : base(ventana)
        {
            // The report and the flag are assigned before InitializeComponent and Inicialize
            // because Inicialize reads _report to fill the summary.
            _report = ReportsMenu.EditingReport;
            _isMaster = isMaster;
            InitializeComponent();
            Inicialize();
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Puts the screen in summary mode: it hides the ordering buttons, the left editing grid
        /// and the norms header, then builds one InformationObjectReport for each element type in a
        /// fixed order (tables, sketches, measures, points, structures, guide lines, image types,
        /// image elements). Both Volver and Guardar call it to leave ordering or norms mode, which
        /// is why it resets every panel those modes change.
        /// </summary>
        public void Inicialize()
        {
            PanelBotonesOrdenacion.Visibility = Visibility.Collapsed;
            PanelBotonesDerecha.Visibility = Visibility.Visible;
            WrapPanel_Izquierda.Visibility = Visibility.Collapsed;
            GridCabedceraNormas.Visibility = Visibility.Collapsed;

            LabelInformacion.Content = "Listado de los contenidos del informe";
            // The list is rebuilt from scratch on every call, so calling Inicialize again never
            // duplicates sections.
            WrapPanel_ObjetosInforme.Children.Clear();
            var panelPuntos = new InformationObjectReport();
            // Passing the report with the false flag lists the elements of this report; ordering
            // mode instead passes null, true and the projection Guid.
            panelPuntos.Initialize<Table>(_report, false, null);
            // A section is added only when its panel produced children, so element types the
            // report lacks leave no empty heading.
            if (panelPuntos.WrapPanel_Objetos.Children.Count > 0) WrapPanel_ObjetosInforme.Children.Add(panelPuntos);

            panelPuntos = new InformationObjectReport();
            panelPuntos.Initialize<Sketch>(_report, false, null);
            if (panelPuntos.WrapPanel_Objetos.Children.Count > 0) WrapPanel_ObjetosInforme.Children.Add(panelPuntos);

            panelPuntos = new InformationObjectReport();
            panelPuntos.Initialize<Measure>(_report, false, null);
            if (panelPuntos.WrapPanel_Objetos.Children.Count > 0) WrapPanel_ObjetosInforme.Children.Add(panelPuntos);
            
            panelPuntos = new InformationObjectReport();
            panelPuntos.Initialize<NewDistinctivePoint>(_report, false, null);
            if (panelPuntos.WrapPanel_Objetos.Children.Count > 0) WrapPanel_ObjetosInforme.Children.Add(panelPuntos);

            panelPuntos = new InformationObjectReport();
            panelPuntos.Initialize<NewStructure>(_report, false, null);
            if (panelPuntos.WrapPanel_Objetos.Children.Count > 0) WrapPanel_ObjetosInforme.Children.Add(panelPuntos);
            
            panelPuntos = new InformationObjectReport();
            panelPuntos.Initialize<NewGuideLine>(_report, false, null);
            if (panelPuntos.WrapPanel_Objetos.Children.Count > 0) WrapPanel_ObjetosInforme.Children.Add(panelPuntos);

            
            panelPuntos = new InformationObjectReport();
            panelPuntos.Initialize<NewImageType>(_report, false, null);
            if (panelPuntos.WrapPanel_Objetos.Children.Count > 0) WrapPanel_ObjetosInforme.Children.Add(panelPuntos);

            panelPuntos = new InformationObjectReport();
            panelPuntos.Initialize<ImageElement>(_report, false, null);
            if (panelPuntos.WrapPanel_Objetos.Children.Count > 0) WrapPanel_ObjetosInforme.Children.Add(panelPuntos);

            // Exactly one of the "no components" message and the information label is shown,
            // depending on whether any section was added.
            if (WrapPanel_ObjetosInforme.Children.Count > 0)
            {
                PanelSinObjetos.Visibility = Visibility.Collapsed;
                PanelConObjetos.Visibility = Visibility.Visible;
            }
            else
            {
                PanelSinObjetos.Visibility = Visibility.Visible;
                PanelConObjetos.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Leaves the screen through ReportsMenu without saving the report.
        /// </summary>
        public override void Volver()
        {
            ReportsMenu.BackWithoutSave();
        }

        /// <summary>
        /// Metodo usado como validador
        /// </summary>
        /// <returns>si el estado es positivo (podemos continuar)</returns>
        public override bool Validate()
        {
                // Nothing on this screen blocks moving on, so validation always passes.
                return true;        
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Evento que desactiva la ordenacion
        /// </summary>
        private void botonVolverOrdenacion_Click(object sender, RoutedEventArgs e)
        {
            // Ordering is discarded: the summary is rebuilt and the shared list is replaced with a
            // new empty one, so nothing collected so far can be saved later.
            Inicialize();
            listOrdenElement = new List<GiocondaElement>();
        }

        /// <summary>
        /// Evento que desactiva la ordenacion y guarda los cambios
        /// </summary>
        private void botonGuardarOrdenacion_Click(object sender, RoutedEventArgs e)
        {
            // The static list can hold elements of several types. Only its NewDistinctivePoint
            // entries are passed to the model, and the model is not called when there are none.
            if (listOrdenElement != null)
            {
                var listaPuntos = listOrdenElement.OfType<NewDistinctivePoint>();
                // Any() enumerates the OfType filter once to check for points;
                // SetDistinctivePoints then receives the same lazy sequence.
                if (listaPuntos.Any())
                    NewGiocondaModel.GetNewGiocondaModel(false).SetDistinctivePoints(listaPuntos);
                    
            }
            // Whether or not anything was saved, the summary is rebuilt and the list reset, so a
            // second Guardar with no new ordering writes nothing.
            Inicialize();
            listOrdenElement = new List<GiocondaElement>();
        }

        /// <summary>
        /// Evento que activa la ordenacion
        /// </summary>
        private void botonOrdenar_Click(object sender, RoutedEventArgs e)
        {
            // Enters ordering mode: the right-hand buttons are replaced by Volver/Guardar, and the
            // label says the order applies to all cephalometries.
            PanelSinObjetos.Visibility = Visibility.Collapsed;
            PanelConObjetos.Visibility = Visibility.Visible;
            PanelBotonesOrdenacion.Visibility = Visibility.Visible;
            PanelBotonesDerecha.Visibility = Visibility.Collapsed;
            WrapPanel_Izquierda.Visibility = Visibility.Collapsed;
            botonGuardarrOrdenacion.Visibility = Visibility.Visible;
            LabelInformacion.Content = "Ordenación global de puntos y estructuras (Para todas las cefalometrias)";
            // CleanWrapPanel is used instead of a plain Clear so that norms panels left from an
            // earlier view drop this screen's click handler first.
            CleanWrapPanel();

            var panelPuntos = new InformationObjectReport();
            // Ordering panels get no report and the true flag, and receive the report's projection
            // Guid. The first two are both NewDistinctivePoint panels and differ only by the extra
            // true argument on the second.
            panelPuntos.Initialize<NewDistinctivePoint>(null, true, _report.Projection.Guid);
            if (panelPuntos.WrapPanel_Objetos.Children.Count > 0) WrapPanel_ObjetosInforme.Children.Add(panelPuntos);

            panelPuntos = new InformationObjectReport();
            panelPuntos.Initialize<NewDistinctivePoint>(null, true, _report.Projection.Guid, true);
            if (panelPuntos.WrapPanel_Objetos.Children.Count > 0) WrapPanel_ObjetosInforme.Children.Add(panelPuntos);

            panelPuntos = new InformationObjectReport();
            panelPuntos.Initialize<NewStructure>(null, true, _report.Projection.Guid);
            if (panelPuntos.WrapPanel_Objetos.Children.Count > 0) WrapPanel_ObjetosInforme.Children.Add(panelPuntos);
        }

        /// <summary>
        /// Evento que muestra las normas, sus medidas y las muestra
        /// </summary>
        private void botonVerNormas_Click(object sender, RoutedEventArgs e)
        {
            // Queried again on every click, so the norms view includes measures added since the
            // screen opened.
            _medidasReport = _report.GetDependants<Measure>();
            // With no measures the screen stays as it was, and only a message pointing to step 2
            // is shown.
            if (_medidasReport.Count > 0)
            {
                PanelSinObjetos.Visibility = Visibility.Collapsed;
                PanelConObjetos.Visibility = Visibility.Visible;
                PanelBotonesOrdenacion.Visibility = Visibility.Visible;
                PanelBotonesDerecha.Visibility = Visibility.Collapsed;
                WrapPanel_Izquierda.Visibility = Visibility.Collapsed;

                if (_isMaster) botonGuardarrOrdenacion.Visibility = Visibility.Collapsed;

                LabelInformacion.Content = "Listado de medidas y normas asociadas";
                // The column header grid is shown only in this mode; Inicialize collapses it
                // again.
                GridCabedceraNormas.Visibility = Visibility.Visible;
                InitializeNorms();
            }
            else CustomMessage.Show("No existen medidas en esta cefalometria", "Antes de poder visualizar las medidas y normas es necesario crearlas en el paso 2");

        }

        #region PANEL NORMAS
        /// <summary>
        /// Rebuilds the norms list with one InformationObjectNorms per cached measure, sorted by
        /// Name, each wired to open the MeasureMenu. The scroll offset is saved before the rebuild
        /// and restored after it, so a refresh after editing a measure keeps the user at the same
        /// place in a long list.
        /// </summary>
        private void InitializeNorms()
        {
            var guardar = ScrollNormas.VerticalOffset;
            CleanWrapPanel();

            // OrderBy sorts only what is displayed; _medidasReport keeps the order the report
            // returned.
            foreach (var measure in _medidasReport.OrderBy(ele => ele.Name))
            {
                var panelElementosInforme = new InformationObjectNorms();
                panelElementosInforme.Initialize(measure);
                // CleanWrapPanel detaches this handler on the next rebuild; every panel added here
                // must stay subscribed through this method so it can be detached there.
                panelElementosInforme.BottonClickNormas += expanderObjectsOrdenacion_BottonClickNormas;
                WrapPanel_ObjetosInforme.Children.Add(panelElementosInforme);
            }
            ScrollNormas.ScrollToVerticalOffset(guardar);
        }
        /// <summary>
        /// Shows a MeasureMenu for the clicked measure in the left grid, with delete, add and the
        /// element section hidden and the norms section expanded.
        /// </summary>
        private void expanderObjectsOrdenacion_BottonClickNormas(Measure measure)
        {
            // A measure with no Calculus is treated as incomplete: no menu is built, and an alert
            // sends the user to step 2.
            if (measure.Calculus!=null)
            {
                // Kept in a field so that Dispose can detach measureMenu_Hide if the screen closes
                // while the menu is open.
                _measureMenu = new CephMenu.PropertiesMenus.MeasureMenu(null, null, measure, false, false, null);
                _measureMenu.HideButtonEliminar.Visibility=Visibility.Collapsed;
                _measureMenu.HideButtonAnadir.Visibility = Visibility.Collapsed;
                _measureMenu.MenuNormas.IsExpanded =true;
                _measureMenu.MenuElementosMedida.Visibility = Visibility.Collapsed;
                _measureMenu.Hide += measureMenu_Hide;
                // Any earlier menu is removed first, so the left grid shows at most one
                // MeasureMenu at a time.
                WrapPanel_Izquierda.Children.Clear();
                WrapPanel_Izquierda.Visibility = Visibility.Visible;
                WrapPanel_Izquierda.Children.Add(_measureMenu);
            }
            else CustomMessage.Show("Elemento incompleto", "Necesita completar los datos de la medida asociándola en el 'Paso 2'", MessageBoxButton.OK, CustomMessageType.Alerta);
        }
        #endregion
        /// <summary>
        /// Runs when the MeasureMenu closes. The handler removes itself so the closed menu no
        /// longer calls back, then the list is rebuilt so edited norms appear.
        /// </summary>
        private void measureMenu_Hide(GenericMenu sender, GiocondaElement giocondaElement, GenericMenu.HideResult hideResult)
        {
            sender.Hide -= measureMenu_Hide;
            if (hideResult == GenericMenu.HideResult.Deseleccionar)
            {
                // Hidden, unlike Collapsed, keeps the grid's layout space while hiding the menu;
                // for other hide results the grid stays visible.
                WrapPanel_Izquierda.Visibility = Visibility.Hidden;
            }
            // Rebuilt for every hide result, with the scroll position kept by InitializeNorms.
            InitializeNorms();
        }

        private  void ExportarExcel_Click(object sender, RoutedEventArgs e)
        {
            // Only .xls is offered. AddExtension appends the extension when the user omits it, and
            // OverwritePrompt asks before an existing file is replaced.
            var saveDialog = new SaveFileDialog {
                Filter = "Excel files (*.xls)|*.xls",
                AddExtension = true,
                FilterIndex = 2,
                RestoreDirectory = true,
                OverwritePrompt = true,
                Title = "Exportar a Excel el tratamiento de Gioconda (.xls)",

            };

            // Cancelling the dialog ends the export with nothing written.
            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                string caminoRuta = saveDialog.FileName;

                // The whole workbook is built and saved on the UI thread, so the screen waits
                // until the file is written.
                CreateAndSaveFile(caminoRuta);

            }
        }



        /// <summary>
        /// Builds the workbook in memory through CreateFile, saves it to the given path and then
        /// asks whether to open it. Exceptions from building or saving are not caught here and
        /// reach the caller.
        /// </summary>
        public void CreateAndSaveFile(string ruta)
        {
            XlsFile xls = new XlsFile(true);
            CreateFile(xls);

            //Select the first sheet. This will be the first file shown when opening the file in Excel.
            xls.ActiveSheet = 1;

            // The active sheet is set to 1 just before saving, so the file opens on the measures
            // sheet whatever sheet CreateFile wrote last.
            xls.Save(ruta);
            

            if (CustomMessage.Show("Abrir excel", "¿Desea abrir el archivo excel recién creado?", MessageBoxButton.YesNo, CustomMessageType.Alerta)
                == MessageBoxResult.Yes)
            {
                // Process.Start with a file path opens it with the program associated with its
                // extension.
                Process.Start(ruta);
            }


        }
        /// <summary>
        /// Fills the workbook: opens an embedded empty template, adds three sheets, then writes
        /// measures to sheet 1, distinctive points to sheet 2, structures to sheet 3 and guide
        /// lines to sheet 4. Each sheet gets its header from PrintHeaderPointsXLS, then one styled
        /// row per element, with multi-valued cells joined by line breaks. Sketches and tables are
        /// fetched once and scanned for every row to list where each element appears.
        /// </summary>
        public void CreateFile(FlexCel.Core.ExcelFile xls)
        {
            //creamos un libro xls
            MemoryStream xlsxStream = new MemoryStream(CephConfigModule.Resources.Excels.MelrofenEmptyWorkbook2007);
            // Opening the template replaces anything the ExcelFile held, so every export starts
            // from the same workbook.
            xls.Open(xlsxStream);

            // Sheets 1 to 4 are written below, so after these additions the workbook must have at
            // least four sheets.
            xls.AddSheet();
            xls.AddSheet();
            xls.AddSheet();

            // StyleXls sets this same default width again for data cells and for the grouped
            // header.
            xls.DefaultColWidth = 2925;



            // Fetched once and shared by all four sheets: the sketch list feeds the "shown in
            // drawings" columns, and the table list, held in panelTablas, feeds the "shown in
            // tables" column of the measures sheet.
            var panelBoceto = _report.GetDependants<Sketch>();
            var panelTablas = _report.GetDependants<Table>();

            #region HOJA NORMS

            xls.ActiveSheet = 1;
            // Each section selects its sheet by index before naming it, because SheetName and
            // SetCellValue act on the active sheet.
            xls.SheetName = "Medidas";


            // The measures header takes rows 1 and 2, so measure data starts at row 3.
            PrintHeaderPointsXLS<Measure>(xls);

            var medidas = _report.GetDependants<Measure>();
            // These strings are reused as scratch buffers by every sheet below and are reset
            // before each use.
            string nombresBocetos, nombresTablas;
            string splitterLine = "";
            for (int row = 0; row < medidas.Count; row++)
            {
                // Element 0 goes to sheet row 3, below the two header rows. Columns then advance
                // from 1 to 12 in the order PrintHeaderPointsXLS laid out.
                int ftIdRow = row + 3;
                int ftIdColumn = 1;

                // Style 3 is applied before each value, so every data cell gets borders, wrapping
                // and the alternating row fill, even when it ends up blank.
                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, medidas[row].Name);
                ftIdColumn++;


                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, medidas[row].Description);
                ftIdColumn++;

                nombresBocetos = "";
                foreach (Sketch item in panelBoceto)
                {
                    // A measure counts as shown in a sketch when that sketch has a MeasureDraw
                    // whose Measure has the same Guid. Each matching sketch name is followed by a
                    // line break.
                    if (item.Children.OfType<MeasureDraw>().Any(e => e.Measure.Guid == medidas[row].Guid))
                        nombresBocetos += item.Name + "\n";
                }
                // Drops the trailing line break: "A\nB\n" becomes "A\nB", and an empty string
                // stays empty, so the cell is blank.
                nombresBocetos = nombresBocetos.Length > 1 ? nombresBocetos.Remove(nombresBocetos.Length - 1) : nombresBocetos;
                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, nombresBocetos);
                ftIdColumn++;

                nombresTablas = "";
                foreach (Table item in panelTablas)
                {
                    // Tables hold measures directly, so a match uses the measure's own Guid.
                    if (item.Children.OfType<Measure>().Any(e => e.Guid == medidas[row].Guid))
                        nombresTablas += item.Name + "\n";
                }
                nombresTablas = nombresTablas.Length > 1 ? nombresTablas.Remove(nombresTablas.Length - 1) : nombresTablas;
                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, nombresTablas);
                ftIdColumn++;




                // One builder per norm column. Each norm appends exactly one line to every
                // builder, so line n of each cell describes the same norm.
                var ages = new StringBuilder();
                var tipoRaza = new StringBuilder();
                var sex = new StringBuilder();
                var normName = new StringBuilder();
                var desvi = new StringBuilder();
                var minimo = new StringBuilder();
                var maximo = new StringBuilder();

                // Norms are sorted by race, then sex, then age. The default comparer for nullable
                // values puts missing values first within each key.
                foreach (var norm in medidas[row].Norms.OrderBy(e => e.NewRace).ThenBy(e => e.NewSex).ThenBy(e => e.Age))
                {
                    // Missing optional values are written as "-" so the lines stay aligned across
                    // the seven columns.
                    if (norm.NewRace.HasValue)
                        tipoRaza.Append(norm.NewRace);
                    else
                        tipoRaza.Append("-");
                    tipoRaza.Append("\n");

                    if (norm.NewSex.HasValue)
                        sex.Append(norm.NewSex);
                    else
                        sex.Append("-");
                    sex.Append("\n");

                    if (norm.Age.HasValue)
                        ages.Append(norm.Age);
                    else
                        ages.Append("-");
                    ages.Append("\n");

                    // StandardValue has no HasValue check and is always appended as it is.
                    normName.Append(norm.StandardValue);
                    normName.Append("\n");

                    if (norm.Deviation.HasValue)
                        desvi.Append(norm.Deviation);
                    else
                        desvi.Append("-");
                    desvi.Append("\n");

                    if (norm.ValorMinimo.HasValue)
                        minimo.Append(norm.ValorMinimo);
                    else
                        minimo.Append("-");
                    minimo.Append("\n");

                    if (norm.ValorMaximo.HasValue)
                        maximo.Append(norm.ValorMaximo);
                    else
                        maximo.Append("-");
                    maximo.Append("\n");
                }

                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                // An empty builder means the measure has no norms, and the styled cell is left
                // without a value. Otherwise the last line break is removed: ages null and 12
                // build "-\n12\n", and the cell gets "-\n12".
                if (ages.ToString().CompareTo("") != 0)
                    xls.SetCellValue(ftIdRow, ftIdColumn, ages.ToString().Remove(ages.ToString().Length - 1));
                ftIdColumn++;

                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                if (tipoRaza.ToString().CompareTo("") != 0)
                    xls.SetCellValue(ftIdRow, ftIdColumn, tipoRaza.ToString().Remove(tipoRaza.ToString().Length - 1));
                ftIdColumn++;

                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                if (sex.ToString().CompareTo("") != 0)
                    xls.SetCellValue(ftIdRow, ftIdColumn, sex.ToString().Remove(sex.ToString().Length - 1));
                ftIdColumn++;

                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                if (normName.ToString().CompareTo("") != 0)
                    xls.SetCellValue(ftIdRow, ftIdColumn, normName.ToString().Remove(normName.ToString().Length - 1));
                ftIdColumn++;

                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                if (desvi.ToString().CompareTo("") != 0)
                    xls.SetCellValue(ftIdRow, ftIdColumn, desvi.ToString().Remove(desvi.ToString().Length - 1));
                ftIdColumn++;

                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                if (minimo.ToString().CompareTo("") != 0)
                    xls.SetCellValue(ftIdRow, ftIdColumn, minimo.ToString().Remove(minimo.ToString().Length - 1));
                ftIdColumn++;

               
                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                if (maximo.ToString().CompareTo("") != 0)
                    xls.SetCellValue(ftIdRow, ftIdColumn, maximo.ToString().Remove(maximo.ToString().Length - 1));
                ftIdColumn++;

                splitterLine = "";
                // Only points, measures and guide lines among the measure's dependants are listed;
                // other element types are skipped.
                var elementoGiocondaList = medidas[row].GetDependants();
                foreach (GiocondaElement item in elementoGiocondaList)
                {
                    if (item is NewDistinctivePoint || item is Measure || item is NewGuideLine)
                    {
                        splitterLine += item.Name + "\n";
                    }

                }
                // Trimmed like the other lists, so a measure with no listed dependants gets an
                // empty cell.
                splitterLine = splitterLine.Length > 1 ? splitterLine.Remove(splitterLine.Length - 1) : splitterLine;
                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, splitterLine);
            }

            #endregion

            #region HOJA puntos
            // Points, structures and guide lines have a one-row header, so their data starts at
            // row 2.
            xls.ActiveSheet = 2;
            xls.SheetName = "Puntos Distintivos";
            PrintHeaderPointsXLS<NewDistinctivePoint>(xls);

            // Rows follow the order GetDependants returns; this sheet is not sorted by name,
            // unlike the on-screen norms list.
            var puntosDistintivos = _report.GetDependants<NewDistinctivePoint>();
            for (int row = 0; row < puntosDistintivos.Count; row++)
            {
                // Element 0 lands on sheet row 2, which is even, so style 3 gives the first data
                // row the fixed RGB fill and the second the theme background.
                int ftIdRow = row + 2;
                int ftIdColumn = 1;

                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, puntosDistintivos[row].Name);
                ftIdColumn++;

                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, puntosDistintivos[row].Abbreviation);
                ftIdColumn++;

                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, puntosDistintivos[row].Description);
                ftIdColumn++;
                   
                nombresBocetos = "";
                foreach (Sketch item in panelBoceto)
                {
                    // A point counts as shown in a sketch when the sketch holds the point itself
                    // as a child, matched by Guid.
                    if (item.Children.OfType<NewDistinctivePoint>().Any(e => e.Guid == puntosDistintivos[row].Guid))
                        nombresBocetos += item.Name + "\n";
                }
                nombresBocetos = nombresBocetos.Length > 1 ? nombresBocetos.Remove(nombresBocetos.Length - 1) : nombresBocetos;
                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, nombresBocetos);
            }
            #endregion

            #region HOJA Estructura
            xls.ActiveSheet = 3;
            xls.SheetName = "Estructuras";
            PrintHeaderPointsXLS<NewStructure>(xls);

            // Same layout as the points sheet, without the abbreviation column.
            var estructuras = _report.GetDependants<NewStructure>();
            for (int row = 0; row < estructuras.Count; row++)
            {
                int ftIdRow = row + 2;
                int ftIdColumn = 1;

                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, estructuras[row].Name);
                ftIdColumn++;

                
                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, estructuras[row].Description);
                ftIdColumn++;

                
                nombresBocetos = "";
                foreach (Sketch item in panelBoceto)
                {
                    // Structures are matched through StructureDraw children, by comparing the
                    // draw's NewStructure with ==, not by Guid.
                    if (item.Children.OfType<StructureDraw>().Any(e => e.NewStructure == estructuras[row]))
                        nombresBocetos += item.Name + "\n";
                }
                nombresBocetos = nombresBocetos.Length > 1 ? nombresBocetos.Remove(nombresBocetos.Length - 1) : nombresBocetos;
                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, nombresBocetos);
            }

            #endregion

            #region HOJA LINEAS DE REFERENCIA
            // The guide line sheet writes its dependants column before the drawings column,
            // following the header order.
            xls.ActiveSheet = 4;
            xls.SheetName = "Planos";
            PrintHeaderPointsXLS<NewGuideLine>(xls);

            var lineasDeReferenciaListado = _report.GetDependants<NewGuideLine>();
            for (int row = 0; row < lineasDeReferenciaListado.Count; row++)
            {
                int ftIdRow = row + 2;
                int ftIdColumn = 1;

                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, lineasDeReferenciaListado[row].Name);
                ftIdColumn++;


                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, lineasDeReferenciaListado[row].Description);
                ftIdColumn++;

                splitterLine = "";
                // Dependants are filtered the same way as on the measures sheet: only points,
                // measures and guide lines are named.
                var elementoGiocondaList = lineasDeReferenciaListado[row].GetDependants();
                foreach (GiocondaElement item in elementoGiocondaList)
                {
                    if (item is NewDistinctivePoint || item is Measure || item is NewGuideLine)
                    {
                        splitterLine += item.Name + "\n";
                    }

                }
                splitterLine = splitterLine.Length > 1 ? splitterLine.Remove(splitterLine.Length - 1) : splitterLine;
                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, splitterLine);
                ftIdColumn++;



                nombresBocetos = "";
                foreach (Sketch item in panelBoceto)
                {
                    // Only ReferenceLineDraw entries with IsVisible set count, so a guide line
                    // drawn but hidden in a sketch is not listed for that sketch.
                    if (item.Children.OfType<ReferenceLineDraw>().Any(e => e.GuideLine == lineasDeReferenciaListado[row] && e.IsVisible))
                        nombresBocetos += item.Name + "\n";
                }
                nombresBocetos = nombresBocetos.Length > 1 ? nombresBocetos.Remove(nombresBocetos.Length - 1) : nombresBocetos;
                StyleXls(xls, ftIdRow, ftIdColumn, 3);
                xls.SetCellValue(ftIdRow, ftIdColumn, nombresBocetos);
            }
            #endregion

        }

        /// <summary>
        /// Writes the header of the active sheet for element type T, chosen by T's full type name;
        /// a type not named in the switch gets no header. The column order here must match the
        /// order in which the data loops in CreateFile write their cells, or values end up under
        /// the wrong labels.
        /// </summary>
        private  void PrintHeaderPointsXLS<T>(FlexCel.Core.ExcelFile xls) where T : GiocondaElement
        {

            int xlsColum = 1;
            int xlsRow = 1;

            switch (typeof(T).FullName)
            {
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewDistinctivePoint":

                    StyleXls(xls, xlsRow, xlsColum, 4);
                    // Uses the literal row 1, which equals xlsRow at this point.
                    xls.SetCellValue(1, xlsColum, "Nombre");
                    xlsColum++;

                    StyleXls(xls, xlsRow, xlsColum, 4);
                    xls.SetCellValue(xlsRow, xlsColum, "Abreviatura");
                    xlsColum++;

                    StyleXls(xls, xlsRow, xlsColum, 4);
                    xls.SetCellValue(xlsRow, xlsColum, "Descripción");
                    xlsColum++;
                
                    StyleXls(xls, xlsRow, xlsColum, 4);
                    xls.SetCellValue(xlsRow, xlsColum, "Dibujos en que se muestra");

                    break;
                // Measures use a two-row header. Style 1 merges rows 1 and 2 of a single column,
                // and style 2 merges row 1 across seven columns for the "Valor" group, whose
                // sub-labels go in row 2.
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Measure":

                    StyleXls(xls, xlsRow, xlsColum, 1);
                    xls.SetCellValue(1, xlsColum, "Nombre");
                    xlsColum++;

                    StyleXls(xls, xlsRow, xlsColum, 1);
                    xls.SetCellValue(xlsRow, xlsColum, "Descripción");
                    xlsColum++;

                    StyleXls(xls, xlsRow, xlsColum, 1);
                    xls.SetCellValue(xlsRow, xlsColum, "Dibujos en que se muestra");                        
                    xlsColum++;

                    StyleXls(xls, xlsRow, xlsColum, 1);
                    xls.SetCellValue(xlsRow, xlsColum, "Tablas en que se muestra");                        
                    xlsColum++;

                    // Trace: columns 1 to 4 are done, so "Valor" spans columns 5 to 11 of row 1.
                    // xlsRow then moves to 2, and Edad, Raza, Sexo, Normas, Desviación, Minimo and
                    // Maximo fill columns 5 to 11, matching the norm columns written for each
                    // measure.
                    StyleXls(xls, xlsRow, xlsColum, 2);
                    xls.SetCellValue(xlsRow, xlsColum, "Valor"); xlsRow++;
                    // The sub-label cells are not styled one by one, because style 2 on column 5
                    // has already formatted row 2 of columns 5 to 11.
                    xls.SetCellValue(xlsRow, xlsColum, "Edad");                    
                    xlsColum++;

                    xls.SetCellValue(xlsRow, xlsColum, "Raza");
                    xlsColum++;

                    xls.SetCellValue(xlsRow, xlsColum, "Sexo");
                    xlsColum++;

                    xls.SetCellValue(xlsRow, xlsColum, "Normas");
                    xlsColum++;

                    xls.SetCellValue(xlsRow, xlsColum, "Desviación");
                    xlsColum++;

                    xls.SetCellValue(xlsRow, xlsColum, "Minimo");
                    xlsColum++;

                    // xlsRow returns to 1, so column 12 gets the same merged two-row style as the
                    // first four columns.
                    xls.SetCellValue(xlsRow, xlsColum, "Maximo"); xlsRow--;
                    xlsColum++;


                    StyleXls(xls, xlsRow, xlsColum, 1);
                    xls.SetCellValue(xlsRow, xlsColum, "Elementos que intervienen");
                    break;
                // Structures get three single-row header cells with style 4: name, description and
                // drawings.
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewStructure":

                    StyleXls(xls, xlsRow, xlsColum, 4);
                    xls.SetCellValue(1, xlsColum, "Nombre");
                    xlsColum++;

                    StyleXls(xls, xlsRow, xlsColum, 4);
                    xls.SetCellValue(xlsRow, xlsColum, "Descripción");
                    xlsColum++;

                    StyleXls(xls, xlsRow, xlsColum, 4);
                    xls.SetCellValue(xlsRow, xlsColum, "Dibujos en que se muestra");

                    break;
                // Guide lines get four single-row header cells, with dependants before drawings,
                // as in their data loop.
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGuideLine":

                    StyleXls(xls, xlsRow, xlsColum, 4);
                    xls.SetCellValue(1, xlsColum, "Nombre");
                    xlsColum++;

                    StyleXls(xls, xlsRow, xlsColum, 4);
                    xls.SetCellValue(xlsRow, xlsColum, "Descripción");
                    xlsColum++;

                    StyleXls(xls, xlsRow, xlsColum, 4);
                    xls.SetCellValue(xlsRow, xlsColum, "Elementos que intervienen");
                    xlsColum++;

                    StyleXls(xls, xlsRow, xlsColum, 4);
                    xls.SetCellValue(xlsRow, xlsColum, "Dibujos en que se muestra");
                    break;
            }

        }
        /// <summary>
        /// Applies one of four cell styles chosen by tipo: 1 is a two-row merged header cell, 2 is
        /// the seven-column "Valor" group, 3 is a data cell and 4 is a one-row header cell. Each
        /// branch reads the cell's current visible format, changes it, registers it with AddFormat
        /// and assigns the returned index with SetCellFormat. The header branches also set column
        /// width and row heights and select the header cell; other tipo values change nothing.
        /// </summary>
        private void StyleXls(FlexCel.Core.ExcelFile xls, int xlsRow, int xlsColum, int tipo)
        {

            FlexCel.Core.TFlxFormat format;
            // Tint arguments for TExcelColor.FromTheme on the Background1 theme color. borderColor
            // and Color1 hold the same value, so header and data borders share one color.
            double borderColor = -0.349986266670736;
            double Color1 = -0.349986266670736;
            double Color2 = -0.149998474074526;
            double Color3 = -0.249977111117893;

            switch (tipo)
            {
                // The column's rows 1 and 2 are merged, and both cells are formatted so the block
                // has a full outline: the top cell has no bottom border and the bottom cell has no
                // top border.
                case 1:
                    xls.SetColWidth(xlsColum, 6582);
                    // The heights of rows 1 and 2 are set on every call, and each header column
                    // sets the same values again.
                    xls.SetRowHeight(1, 799);
                    xls.SetRowHeight(2, 315);

                    // MergeCells takes first row, first column, last row and last column, so this
                    // merges rows 1 and 2 of one column.
                    xls.MergeCells(1, xlsColum, 2, xlsColum);

                    //encabezado 1º fila
                    format = xls.GetCellVisibleFormatDef(1, xlsColum);
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Right.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Right.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color2);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(1, xlsColum, xls.AddFormat(format));

                    //encabezado 2º fila
                    format = xls.GetCellVisibleFormatDef(2, xlsColum);
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Right.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Right.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color2);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(2, xlsColum, xls.AddFormat(format));
                    // Selecting the header cell with no scrolling only moves the sheet's
                    // selection.
                    xls.SelectCell(1, xlsColum, false);
                    break;
                // Builds the group header starting at xlsColum: row 1 is merged across seven
                // columns, and each column gets a top cell and a sub-label cell formatted in turn.
                case 2:
                    xls.DefaultColWidth = 2925;
                    // Automatic height is turned off for both header rows so the heights set by
                    // style 1 are kept.
                    xls.SetAutoRowHeight(1, false);
                    xls.SetAutoRowHeight(2, false);

                    // With xlsColum 5 this merges row 1 from column 5 to column 11.
                    xls.MergeCells(1, xlsColum, 1, xlsColum+6);

                    //encabezado 1º fila
                    format = xls.GetCellVisibleFormatDef(1, xlsColum);
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color2);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(1, xlsColum, xls.AddFormat(format));

                    //encabezado 2ª fila
                    #region fila 2
                    format = xls.GetCellVisibleFormatDef(2, xlsColum);
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color3);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(2, xlsColum, xls.AddFormat(format));

                    // Inner cells of the merged row 1 get only top and bottom borders. The left
                    // edge comes from the first cell and the right edge from column xlsColum+6.
                    format = xls.GetCellVisibleFormatDef(1, xlsColum+1);                    
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color2);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(1, xlsColum+1, xls.AddFormat(format));

                    format = xls.GetCellVisibleFormatDef(2, xlsColum+1);
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color3);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(2, xlsColum+1, xls.AddFormat(format));

                    format = xls.GetCellVisibleFormatDef(1, xlsColum+2);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color2);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(1, xlsColum +2, xls.AddFormat(format));

                    format = xls.GetCellVisibleFormatDef(2, xlsColum+2);
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color3);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(2, xlsColum + 2, xls.AddFormat(format));

                    format = xls.GetCellVisibleFormatDef(1, xlsColum+3);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color2);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(1, xlsColum + 3, xls.AddFormat(format));

                    format = xls.GetCellVisibleFormatDef(2, xlsColum + 3);
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color3);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(2, xlsColum + 3, xls.AddFormat(format));

                    format = xls.GetCellVisibleFormatDef(1, xlsColum + 4);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color2);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(1, xlsColum +4, xls.AddFormat(format));

                    format = xls.GetCellVisibleFormatDef(2, xlsColum + 4);
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color3);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(2, xlsColum + 4, xls.AddFormat(format));

                    format = xls.GetCellVisibleFormatDef(1, xlsColum + 5);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color2);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(1, xlsColum + 5, xls.AddFormat(format));

                    format = xls.GetCellVisibleFormatDef(2, xlsColum + 5);
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color3);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(2, xlsColum + 5, xls.AddFormat(format));

                    // The last cell of the row 1 band takes the right border that closes the
                    // group.
                    format = xls.GetCellVisibleFormatDef(1, xlsColum + 6);
                    format.Borders.Right.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Right.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color2);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(1, xlsColum + 6, xls.AddFormat(format));

                    // The last sub-label also gets a right border, closing the outline of row 2.
                    format = xls.GetCellVisibleFormatDef(2, xlsColum + 6);
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Right.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Right.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color3);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(2, xlsColum + 6, xls.AddFormat(format));

                    xls.SelectCell(1, xlsColum, false);

                    #endregion
                    break;
                // Data cell: text wraps and is aligned left and top, so multi-line cells read from
                // their first line, with a thin border on all four sides.
                case 3:
                    xls.DefaultColWidth = 2925;
                    xls.SetAutoRowHeight(1, false);

                    //formato de datos
                    format = xls.GetCellVisibleFormatDef(xlsRow, xlsColum);
                    format.WrapText = true;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.left;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.top;
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Thin;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, borderColor);
                    format.Borders.Right.Style = FlexCel.Core.TFlxBorderStyle.Thin;
                    format.Borders.Right.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, borderColor);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Thin;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, borderColor);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Thin;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, borderColor);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    // Fill alternates with row parity: even rows get the fixed RGB color and odd
                    // rows the theme background, so rows 2 and 4 differ from rows 3 and 5.
                    format.FillPattern.FgColor = xlsRow % 2 == 0 ? (FlexCel.Core.TExcelColor)System.Drawing.Color.FromArgb(243, 252, 255) : FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    xls.SetCellFormat(xlsRow, xlsColum, xls.AddFormat(format));
                    break;
                // One-row header cell with a medium outline on all sides, used for the points,
                // structures and guide line sheets. It sets only row 1's height, to 1114, where
                // style 1 sets rows 1 and 2 to 799 and 315.
                case 4:
                    xls.SetColWidth(xlsColum, 6582);
                    xls.SetRowHeight(1, 1114);

                    //encabezado 1º fila
                    format = xls.GetCellVisibleFormatDef(1, xlsColum);
                    format.Borders.Left.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Left.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Right.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Right.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Top.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Top.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.Borders.Bottom.Style = FlexCel.Core.TFlxBorderStyle.Medium;
                    format.Borders.Bottom.Color = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color1);
                    format.FillPattern.Pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                    format.FillPattern.FgColor = FlexCel.Core.TExcelColor.FromTheme(FlexCel.Core.TThemeColor.Background1, Color2);
                    format.FillPattern.BgColor = FlexCel.Core.TExcelColor.Automatic;
                    format.HAlignment = FlexCel.Core.THFlxAlignment.center;
                    format.VAlignment = FlexCel.Core.TVFlxAlignment.center;
                    xls.SetCellFormat(1, xlsColum, xls.AddFormat(format));
                    xls.SelectCell(1, xlsColum, false);
                    break;
            }


        }

        /// <summary>
        /// Sets up the shared header for this screen and routes its finalize and save actions to
        /// the ReportsMenu handlers. It assumes ParentWindow is a GiocondaMainWindow.
        /// </summary>
        public override void InitializeHeader()
        {
            var window = ParentWindow as GiocondaMainWindow;
            window.Header.Initialize(true, Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas.OpcionC, false, false, false);
            window.Header.InitializeSubHeader(true,
                "Visualize y modifique los componentes del estudio",
                "Listado de los componentes del estudio.");
            // Dispose sets these callbacks back to null, so they hold only while this screen is
            // shown.
            window.Header.ActionClick = ReportsMenu.FinalizeReport_ActionClick;
            window.Header.SaveReportClick = ReportsMenu.SaveReport_ActionClick;
        }

        #endregion METHODS

        private void Imprimir_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Limpia los paneles de items
        /// </summary>
        private void CleanWrapPanel()
        {
            // Detaches this screen's handler from every norms panel before the panels are removed,
            // so removed panels no longer call back into this screen. Only InformationObjectNorms
            // panels are subscribed, so other panels are just cleared.
            foreach (InformationObjectNorms option in WrapPanel_ObjetosInforme.Children.OfType<InformationObjectNorms>())
            {
                option.BottonClickNormas -= expanderObjectsOrdenacion_BottonClickNormas;
            }
            WrapPanel_ObjetosInforme.Children.Clear();
        }

        /// <summary>
        /// Releases what this screen attached: the norms panel handlers, the MeasureMenu Hide
        /// handler and the header callbacks set in InitializeHeader.
        /// </summary>
        public override void Dispose()
        {
            CleanWrapPanel();
            if (_measureMenu != null)
            {
                _measureMenu.Hide -= measureMenu_Hide;
                _measureMenu = null;
            }

            // Uses the same cast as InitializeHeader and assumes the same window type.
            var window = ParentWindow as GiocondaMainWindow;
            window.Header.ActionClick = null;
            window.Header.SaveReportClick = null;
            
        }

        /// <summary>
        /// The last MeasureMenu opened from the norms view, or null; each click on a norms button
        /// replaces it.
        /// </summary>
        MeasureMenu _measureMenu;
        /// <summary>
        /// Static, so the collected order is shared by every instance of this screen. This class
        /// reads it only in Guardar and replaces it with a new empty list after Volver or Guardar.
        /// </summary>
        public static List<GiocondaElement> listOrdenElement=new List<GiocondaElement>();



    }


}
