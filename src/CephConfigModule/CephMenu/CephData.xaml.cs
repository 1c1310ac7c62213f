/*
 * Code-behind for one cephalometry tab: it joins a tables panel and a sketches panel so that
 * actions in one are carried out in the other. Column 0 holds two borders that swap visibility.
 * The tables border shows by default. The properties border shows whenever PropertiesGrid holds a
 * menu, which is either an import menu or a menu for a point, measure, guide line or structure.
 * Deletions and imports ask the user through CustomMessage, and the import path passes
 * confirmation and close flags by ref from element to element. Use the two-argument constructor,
 * or call Initialize later: only that path stores the report, binds the header and subscribes to
 * the sketch panel's events. Closing the last menu brings the tables border back, except in a
 * superposition report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus;
using System.Windows.Media.Animation;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
    /// <summary>
    /// Cefalometria del estudio
    /// </summary>
    public partial class CephData : TabItem
    {
        /// <summary>
        /// Assigned only by the two-argument constructor. Importar reads its Projection.Guid, and
        /// CloseProperties reads IsSuperPosition to decide which border to show once the properties
        /// grid is empty, so both need it set first.
        /// </summary>
        internal Report _report;
        /// <summary>
        /// Backing field for Cefalometria. Initialize sets it and hands it to both panels, so
        /// tables and sketches always work on the same cephalometry.
        /// </summary>
        BaseCephalometry _cephalometry;
        MeasureDraw _measureForHover;
        Report _parentReport;

        /// <summary>
        /// Read-only from outside; stays null until Initialize runs.
        /// </summary>
        public BaseCephalometry Cefalometria
        {
            get { return _cephalometry; }
            private set { _cephalometry = value; }
        }

        /// <summary>
        /// Raised only from BorrarCefalometria_Click, after the user answers Yes, with this tab as
        /// the argument; the subscriber does the actual removal.
        /// </summary>
        public event BorrarCefalometriaHandler BottonClickBorrarCefalometria;

        public event IluminateMeasureHandler IluminateMeasure;
        public event DeleteSketchMeasureHandler DeleteMeasureSkecth;

        /// <summary>
        /// Initializes a new instance of the <see cref="CephData"/> class.
        /// </summary>
        public CephData()
        {
            InitializeComponent();
            // Subscribes to the tables panel only; the sketch panel's events and the header
            // binding wait for Initialize.
            AddHandlers();
            if (this._report != null && this._report.IsSuperPosition)
            {
                this.BorderTablesData.Visibility = System.Windows.Visibility.Collapsed;
                this.Background = null;
                this.BorderBrush = null;
                this.Foreground = null;
                this.Width = 0;
                this.Height = 0;
                this.Margin = new Thickness(-20.0);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CephData"/> class.
        /// </summary>
        /// <param name="cephalometry">The cefalometria.</param>
        /// <param name="report">The report.</param>
        public CephData(BaseCephalometry cephalometry, Report report)
        {
            InitializeComponent();
            // Stored before AddHandlers and Initialize, so that handlers fired later (Importar,
            // CloseProperties) find the report in place.
            this._report = report;
            AddHandlers();
            Initialize(cephalometry, report);
        }

        /// <summary>
        /// Subscribes to the tables panel. Each call adds another set of handlers, so calling it
        /// twice makes every table event run twice; the constructors each call it exactly once.
        /// </summary>
        public void AddHandlers()
        {
            tablesData.AssociateDraw += new TablesDataHandler(tablesData_AssociateDraw);
            tablesData.ViewProperitesDraw += new MeasureDataHandler(tablesData_ViewProperitesDraw);
            tablesData.IluminationDraw += new IluminateMeasureHandler(tablesData_IluminationDraw);
            tablesData.DeleteMeasureSkecth += new DeleteSketchMeasureHandler(tablesData_DeleteMeasureSkecth);

            // Import requests from both panels go to the same Importar, so one import menu serves
            // tables and sketches alike.
            tablesData.Importar += new ImportHandler(Importar);
            skecthsData.Importar += new ImportHandler(Importar);

            // Removing a measure from a table goes through a confirmation in
            // tablesData_DeleteMeasureTable, while DeleteMeasureSkecth removes the drawing without
            // asking.
            tablesData.DeleteMeasureTable += new AssociateDrawHandler(tablesData_DeleteMeasureTable);

            tablesData.EraseTable += new TableHandler(tablesData_EraseTable);
        }

        /// <summary>
        /// Tablaviews the datas_ erase table.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns></returns>
        private bool tablesData_EraseTable(Table sender)
        {
            string mensaje = "";
            bool soloTabla = false;
            bool confirm = false;

            // soloTabla is passed by ref; it starts false and becomes true only when the sketch
            // panel is in Table mode.
            mensaje = mensajePopUpDelete(sender, ref soloTabla);

            if (MessageBoxResult.Yes == CustomMessage.Show("Eliminar elemento",
                mensaje + "¿Está seguro que desea eliminar el elemento?", MessageBoxButton.YesNo, CustomMessageType.Confirm))
            {
                confirm = true;
                if (soloTabla)
                    tablesData.DeleteTable(sender);
                else
                {
                    tablesData.DeleteTable(sender);
                    foreach (GiocondaElement child in sender.Children)
                    {
                        if (child is Measure)
                        {
                            Measure measureChild = child as Measure;
                        }
                    }
                }
            }
            return confirm;
        }

        /// <summary>
        /// Builds a warning prefix from the shared creation mode and the kind of element. Example:
        /// mode Both with a MeasureData gives "Va a eliminar la medida de la tabla y del dibujo.\n"
        /// and leaves soloTabla false, while mode Table with a Table sets soloTabla true. Any other
        /// element type gives an empty string.
        /// </summary>
        private string mensajePopUpDelete(object elemento, ref bool soloTabla)
        {
            string mensaje = "";
            // Without a selected sketch data no branch runs, so the message stays empty and
            // soloTabla stays false, and callers then take the table-and-drawing path.
            if (this.skecthsData.SelectedSketchData != null)
            {
                // SelectedCreation is read from the SketchsData type, not from this tab's
                // instance, so the mode is shared. It holds one value, so at most one of the three
                // blocks matches.
                if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Table)
                {
                    if (elemento is Table)
                    {
                        mensaje = "Va a eliminar la tabla.\n";
                        soloTabla = true;
                    }
                    else if (elemento is MeasureData)
                    {
                        mensaje = "Va a eliminar la medida de la tabla.\n";
                        soloTabla = true;
                    }
                }
                if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Sketch)
                {
                    if (elemento is Table)
                    {
                        mensaje = "Va a eliminar la tabla y los dibujos de las medidas de la tabla\na pesar de estar seleccionado \"Sólo Dibujo\" en representación de medida.\n";
                    }
                    else if (elemento is MeasureData)
                    {
                        mensaje = "Va a eliminar la medida de la tabla y del dibujo\na pesar de estar seleccionado \"Sólo Dibujo\" en representación de medida.\n";
                    }
                }
                if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Both)
                {
                    if (elemento is Table)
                    {
                        mensaje = "Va a eliminar la tabla y los dibujos de las medidas de la tabla.\n";
                    }
                    else if (elemento is MeasureData)
                    {
                        mensaje = "Va a eliminar la medida de la tabla y del dibujo.\n";
                    }
                }
            }
            return mensaje;
        }

        /// <summary>
        /// Tablaviews the datas_ delete measure table.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void tablesData_DeleteMeasureTable(MeasureData sender)
        {
            string mensaje = "";
            bool soloTabla = false;
            mensaje = mensajePopUpDelete(sender, ref soloTabla);
            if (MessageBoxResult.Yes == CustomMessage.Show("Eliminar elemento",
                mensaje + "¿Está seguro que desea eliminar el elemento?", MessageBoxButton.YesNo, CustomMessageType.Confirm))
            {
                if (soloTabla)
                    tablesData.DeleteMeasure(sender);
                else
                {
                    tablesData.DeleteMeasure(sender);
                    skecthsData.DeleteMeasure(sender.Measure);
                }
            }
        }

        /// <summary>
        /// Deletes the drawing straight away, with no confirmation, unlike removal from a table.
        /// </summary>
        private void tablesData_DeleteMeasureSkecth(Measure sender)
        {
            skecthsData.DeleteMeasure(sender);
        }

        /// <summary>
        /// Opens the properties of the measure behind a table row as an existing element (isNew
        /// false), which swaps the tables border for the properties border.
        /// </summary>
        private void tablesData_ViewProperitesDraw(MeasureData sender)
        {
            OnShowPropiertiesMenu(sender.Measure, false);
        }

        /// <summary>
        /// Returns null and leaves the highlight alone in one case only: a MeasureMenu for this
        /// same measure is open and the call is an unselect. Example: with the menu open for
        /// measure A, moving off A's row keeps A lit, while moving off B's row is passed to the
        /// sketch panel. Every select is passed on.
        /// </summary>
        private MeasureDraw tablesData_IluminationDraw(Measure sender, Boolean isSelected)
        {
            MeasureMenu measureMenu = null;
            if (this.PropertiesGrid.Children.Count > 0)
                measureMenu = this.PropertiesGrid.Children[0] as MeasureMenu;

            if (measureMenu == null || measureMenu.MeasureElement != sender || isSelected)
                return this.skecthsData.IluminateMeasureDraw(sender, isSelected, false);
            else
                return null;
        }

        /// <summary>
        /// Replaces whatever menu is open with an import menu for the requested element type,
        /// scoped by the report projection's Guid. It needs _report, so only a tab built with a
        /// report can import.
        /// </summary>
        private void Importar(Type type)
        {
            this.PropertiesGrid.Children.Clear();
            ImportacionMenu importacionMenu = new ImportacionMenu();

            importacionMenu.Initialize(_report.Projection.Guid, type, true);

            // When the import menu hides, ImportarElemento receives the dialog result and the
            // chosen elements. The two illumination hooks light up candidates in the sketch while
            // the user browses.
            importacionMenu.HiddeImportacion += new ImportacionMenu.ImportacionHideHandler(ImportarElemento);
            importacionMenu.IluminationDraw += new Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects.IluminateMeasureHandler(menuImportacion_IluminationDraw);
            importacionMenu.IluminationReferenceLineDraw += new IluminateReferenceLineDrawHandler(menuImportacion_IluminationReferenceLineDraw);
            this.PropertiesGrid.Children.Add(importacionMenu);
            this.BorderTablesData.Visibility = System.Windows.Visibility.Hidden;
            this.BorderProperties.Visibility = System.Windows.Visibility.Visible;
        }

        private void menuImportacion_IluminationReferenceLineDraw(ReferenceLineDraw sender, bool isSelected)
        {
            this.skecthsData.IluminationReferenceLineDraw(sender, isSelected);
        }

        /// <summary>
        /// The MeasureDraw returned by the sketch panel is not needed here, so it is discarded.
        /// </summary>
        private void menuImportacion_IluminationDraw(Measure sender, Boolean isSelected)
        {
            this.skecthsData.IluminateMeasureDraw(sender, isSelected, false);
        }

        protected void MostrarElementoImportacion(RoutedPropertyChangedEventArgs<object> element)
        {
        }

        /// <summary>
        /// Builds the import warning. Types are compared exactly with GetType, so a subclass gets
        /// no text. Structure and guide-line checks come last and override the mode-based text.
        /// Table mode leaves measures and tables with an empty message. Example: a Measure in
        /// Sketch mode gives "Va a importar la medida en dibujo.\n".
        /// </summary>
        private string mensajePopUpImport(object elemento)
        {
            string mensaje = "";

            if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Table)
            {
            }
            if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Sketch)
            {
                if (elemento.GetType() == typeof(Measure))
                    mensaje = "Va a importar la medida en dibujo.\n";
                else if (elemento.GetType() == typeof(Table))
                    mensaje = "Va a importar la tabla en dibujo.\n";
            }
            if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Both)
            {
                if (elemento.GetType() == typeof(Measure))
                    mensaje = "Va a importar la medida en tabla y en dibujo.\n";
                else if (elemento.GetType() == typeof(Table))
                    mensaje = "Va a importar la tabla en dibujo y en formato tabla.\n";
            }

            if (elemento.GetType() == typeof(StructureDraw))
            {
                mensaje = "Va a importar la estructura.\n";
            }

            if (elemento.GetType() == typeof(NewGuideLine) || elemento.GetType() == typeof(ReferenceLineDraw))
            {
                mensaje = "Va a importar la linea guia.\n";
            }

            return mensaje;
        }

        /// <summary>
        /// Picks the import path from the exact type of the first element, so lists must be
        /// uniform, except that SubTable lists may also carry Measures. IsSinConfirmar is shared by
        /// ref: after one Yes, later elements skip the prompt, and a No leaves it false so the loop
        /// stops. importOne starts true only for a single element and is cleared whenever the panel
        /// should close. Example: three measures in Sketch mode with Yes on the first are all
        /// added, and the panel closes because importOne began false.
        /// </summary>
        protected void ImportarElemento(MessageBoxResult resultadoTipo, List<GiocondaElement> importedEement)
        {
            bool existMeasure = false;
            string mensajePopUp = "";
            try
            {
                // The loading window opens before any dialog, and the finally block hides it even
                // if an import throws.
                Panacea.Gioconda.FenraNix.Cargando.MostrarVentanaCargando("Importando elementos...");

                // A result other than OK, or an empty list, only closes the import menu.
                if (resultadoTipo == System.Windows.MessageBoxResult.OK && importedEement.Count > 0)
                {
                    bool importOne = (importedEement.Count == 1);
                    bool IsSinConfirmar = false;
                    if (importedEement.First().GetType() == typeof(Measure) || importedEement.First().GetType() == typeof(MeasureDraw))
                    {
                        foreach (GiocondaElement original in importedEement)
                        {
                            ImportarMeasure(original, ref existMeasure, ref mensajePopUp, ref importOne, ref IsSinConfirmar);
                            // In Table mode ImportarMeasure sets IsSinConfirmar itself without
                            // asking, so the loop keeps going; in other modes a No ends it.
                            if (IsSinConfirmar == false)
                                break;
                        }
                    }
                    // These are separate if statements rather than an else-if chain, but the first
                    // element has one type, so at most one path runs.
                    if (importedEement.First().GetType() == typeof(NewGuideLine) || importedEement.First().GetType() == typeof(ReferenceLineDraw))
                    {
                        foreach (GiocondaElement original in importedEement)
                        {
                            ImportarNewGuideLine(original, ref existMeasure, ref mensajePopUp, ref importOne, ref IsSinConfirmar);
                            if (IsSinConfirmar == false)
                                break;
                        }
                    }
                    if (importedEement.First().GetType() == typeof(StructureDraw) || importedEement.First().GetType() == typeof(NewStructure))
                    {
                        foreach (GiocondaElement original in importedEement)
                        {
                            ImportarStructureDraw(original, ref existMeasure, ref mensajePopUp, ref importOne, ref IsSinConfirmar);
                            if (IsSinConfirmar == false)
                                break;
                        }
                    }
                    else if (importedEement.First().GetType() == typeof(SubTable))
                    {
                        foreach (var original in importedEement)
                        {
                            if (original.GetType() == typeof(SubTable))
                            {
                                // The clone is what goes into the tables panel, not the source
                                // report's element.
                                SubTable subTable = (SubTable)original.Clone();
                                this.tablesData.AddSubTable(subTable);
                            }
                            else if (original.GetType() == typeof(Measure))
                            {
                                ImportarMeasure(original, ref existMeasure, ref mensajePopUp, ref importOne, ref IsSinConfirmar);
                                if (IsSinConfirmar == false)
                                    break;
                            }
                        }
                        // A subtable import never leaves a properties menu open, so the panel
                        // always closes afterwards.
                        importOne = false;
                    }
                    else if (importedEement.First().GetType() == typeof(Sketch))
                    {
                        // Every element is cast to Sketch, so a mixed list throws
                        // InvalidCastException here.
                        foreach (Sketch sketch in importedEement)
                        {
                            var clonedSketch = (Sketch)sketch.Clone();
                            skecthsData.AddSketch(clonedSketch);
                        }
                        importOne = false;
                    }
                    else if (importedEement.First().GetType() == typeof(Table))
                    {
                        foreach (Table originalTable in importedEement)
                        {
                            Table table = (Table)originalTable.Clone(true,true);
                            mensajePopUp = mensajePopUpImport(originalTable);
                            // Table mode adds the table with no prompt. Other modes ask once, and
                            // after a Yes the later tables go straight through.
                            if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Table)
                            {
                                tablesData.AddTable(table);
                                importOne = false;
                            }
                            else if (IsSinConfirmar ||
                                MessageBoxResult.Yes == CustomMessage.Show("Importar elemento",
                                    mensajePopUp + "¿Está seguro que desea importar el elemento?", MessageBoxButton.YesNo, CustomMessageType.Confirm))
                            {
                                IsSinConfirmar = true;
                                if (skecthsData.SelectedSketch != null)
                                {
                                    // Each Measure of the source table is compared with the
                                    // selected sketch's existing MeasureDraws by reference. Only
                                    // those not yet drawn are cloned into the sketch, with the
                                    // flag false.
                                    foreach (Measure measure in originalTable.Children.OfType<Measure>())
                                    {
                                        if (!skecthsData.SelectedSketch.Children.OfType<MeasureDraw>().Any(e=>e.Measure == measure))
                                        {
                                            Measure importedMeasure = (Measure)measure.Clone();
                                            skecthsData.AddMeasure(importedMeasure, false);
                                        }
                                    }
                                }
                                // The table itself joins the tables panel only in Both mode;
                                // Sketch mode adds just the drawings.
                                if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Both)
                                {
                                    tablesData.AddTable(table);
                                    importOne = false;
                                }
                                importOne = false;
                            }
                            else
                                importOne = false;
                        }
                    }
                    // importOne still true means a single element whose handling may have left a
                    // menu open, for example a guide line's properties. Otherwise the import menu
                    // is closed.
                    if (importOne == false)
                        CloseProperties(null);
                }
                else
                {
                    CloseProperties(null);
                }
            }
            finally
            {
                Panacea.Gioconda.FenraNix.Cargando.OcultarVentanaCargando();
            }
        }

        /// <summary>
        /// Accepts a NewStructure, wrapped in a new StructureDraw, or a StructureDraw as it is.
        /// After confirmation, a clone is added to the selected sketch unless a StructureDraw with
        /// the same NewStructure is already there, in which case the user is told and the panel
        /// closes. With no selected sketch nothing is added and importOne is cleared.
        /// </summary>
        private void ImportarStructureDraw(GiocondaElement importedEement, ref bool existStructureDraw, ref string mensaje, ref bool importOne, ref bool IsSinConfirmar)
        {
            StructureDraw importedStructureDraw = null;
            if (importedEement is NewStructure)
            {
                importedStructureDraw = new StructureDraw(importedEement as NewStructure);
            }
            else
            {
                importedStructureDraw = importedEement as StructureDraw;
            }
            mensaje = mensajePopUpImport(importedStructureDraw);
            if (IsSinConfirmar ||
                MessageBoxResult.Yes == CustomMessage.Show("Importar elemento",
                    mensaje + "¿Está seguro que desea importar el elemento?", MessageBoxButton.YesNo, CustomMessageType.Confirm))
            {
                IsSinConfirmar = true;
                StructureDraw structure = (StructureDraw)importedStructureDraw.Clone();
                if (skecthsData.SelectedSketch != null)
                {
                    existStructureDraw = skecthsData.SelectedSketch.Children.OfType<StructureDraw>().Any(e => e.NewStructure == structure.NewStructure);
                    if (!existStructureDraw)
                    {
                        // importOne is passed along with the clone, so the sketch panel can tell a
                        // single import from a batch.
                        skecthsData.AddStructure(structure, importOne);
                    }
                    else
                    {
                        CustomMessage.Show("Importar elemento",
                            "La estructura " + structure.Name + " no se puede importar. Ya existe una estructura igual.");
                        CloseProperties(null);
                    }
                    // Reset because the flag is shared by ref, so the next element starts its
                    // duplicate check from false.
                    existStructureDraw = false;
                }
                else
                {
                    importOne = false;
                }
            }
        }

        /// <summary>
        /// Accepts a NewGuideLine, wrapped in a ReferenceLineDraw and made visible, or a
        /// ReferenceLineDraw. Duplicates are found by GuideLine reference in the selected sketch.
        /// When this is the only element, its properties menu opens as new, which replaces the
        /// import menu.
        /// </summary>
        private void ImportarNewGuideLine(GiocondaElement importedEement, ref bool existReferenceLineDraw, ref string mensaje, ref bool importOne, ref bool IsSinConfirmar)
        {
            ReferenceLineDraw importedReferenceLineDraw = null;
            if (importedEement is NewGuideLine)
            {
                importedReferenceLineDraw = new ReferenceLineDraw(importedEement as NewGuideLine);
                importedReferenceLineDraw.IsVisible = true;
            }
            else
            {
                importedReferenceLineDraw = importedEement as ReferenceLineDraw;
            }
            mensaje = mensajePopUpImport(importedReferenceLineDraw);
            if (IsSinConfirmar ||
                MessageBoxResult.Yes == CustomMessage.Show("Importar elemento",
                    mensaje + "¿Está seguro que desea importar el elemento?", MessageBoxButton.YesNo, CustomMessageType.Confirm))
            {
                IsSinConfirmar = true;
                ReferenceLineDraw referenceLineDraw = (ReferenceLineDraw)importedReferenceLineDraw.Clone();
                if (skecthsData.SelectedSketch != null)
                {
                    existReferenceLineDraw = skecthsData.SelectedSketch.Children.OfType<ReferenceLineDraw>().Any(e => e.GuideLine == referenceLineDraw.GuideLine);
                    if (!existReferenceLineDraw)
                    {
                        skecthsData.AddReferenceLineDraw(referenceLineDraw);
                        if (importOne)
                        {
                            // Opening this menu keeps importOne true, so ImportarElemento does not
                            // close the panel afterwards.
                            OnShowPropiertiesMenu(referenceLineDraw, true);
                        }
                    }
                    else
                    {
                        CustomMessage.Show("Importar elemento",
                            "La linea guia " + referenceLineDraw.Name + " no se puede importar. Ya existe una linea guia igual.");
                        CloseProperties(null);
                    }
                    // Cleared so the shared by-ref flag does not mark the next guide line as a
                    // duplicate.
                    existReferenceLineDraw = false;
                }
                else
                {
                    importOne = false;
                }
            }
        }

        /// <summary>
        /// A MeasureDraw is unwrapped to its Measure, and the import works on a Clone(true) copy.
        /// Table mode adds to the selected table with no prompt. Sketch mode asks and then draws.
        /// Both mode asks, then adds to the table and draws. In every mode a duplicate gets a
        /// message instead of being added.
        /// </summary>
        private void ImportarMeasure(GiocondaElement importedEement, ref bool existMeasure, ref string mensaje, ref bool importOne, ref bool IsSinConfirmar)
        {
            Measure importedMeasure = null;
            if (importedEement is MeasureDraw)
            {
                importedMeasure = ((MeasureDraw)importedEement).Measure;
            }
            else
            {
                importedMeasure = importedEement as Measure;
            }
            mensaje = mensajePopUpImport(importedMeasure);
            Measure measure = (Measure)importedMeasure.Clone(true);
            // Table mode scans the selected table's children for an element equal to the clone;
            // with no selected table nothing is added.
            if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Table)
            {
                if (tablesData.SelectedTableData != null)
                {
                    foreach (GiocondaElement child in tablesData.SelectedTableData.Table.Children)
                    {
                        if (child == measure)
                        {
                            existMeasure = true;
                        }
                    }
                    if (!existMeasure)
                    {
                        this.tablesData.AddMeasure(measure);
                    }
                    else
                    {
                        CustomMessage.Show("Importar elemento",
                            "La medida " + measure.Name + " no se puede importar en la tabla. Ya existe una medida igual.");
                    }
                }
                // Counted as confirmed so the caller's loop goes on without prompting, and
                // importOne is cleared so the panel closes at the end.
                IsSinConfirmar = true;
                existMeasure = false;
                importOne = false;
            }
            else if (IsSinConfirmar ||
                MessageBoxResult.Yes == CustomMessage.Show("Importar elemento",
                    mensaje + "¿Está seguro que desea importar el elemento?", MessageBoxButton.YesNo, CustomMessageType.Confirm))
            {
                IsSinConfirmar = true;
                if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Sketch)
                {
                    if (skecthsData.SelectedSketch != null)
                    {
                        // The duplicate check compares the selected sketch's MeasureDraws with the
                        // clone; the true flag marks this as a measure import into the sketch.
                        existMeasure = skecthsData.SelectedSketch.Children.OfType<MeasureDraw>().Any(e=>e.Measure == measure);
                        if (!existMeasure)
                            skecthsData.AddMeasure(measure, true);
                        else
                        {
                            CustomMessage.Show("Importar elemento",
                                "La medida " + measure.Name + " no se puede importar en el dibujo. Ya existe una medida igual.");
                            CloseProperties(null);
                        }
                        existMeasure = false;
                    }
                    else
                    {
                        importOne = false;
                    }
                }
                else if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Both)
                {
                    // In Both mode the table half is skipped when no table is selected, and the
                    // drawing half still runs.
                    if (tablesData.SelectedTableData != null)
                    {
                        foreach (GiocondaElement child in tablesData.SelectedTableData.Table.Children)
                        {
                            if (child == measure)
                            {
                                existMeasure = true;
                            }
                        }
                        if (!existMeasure)
                        {
                            this.tablesData.AddMeasure(measure);
                        }
                        else
                        {
                            CustomMessage.Show("Importar elemento",
                                "La medida " + measure.Name + " no se puede importar en la tabla. Ya existe una medida igual.");
                            CloseProperties(null);
                        }
                    }
                    existMeasure = false;
                    // The drawing half needs both a selected sketch and a Calculus on the measure.
                    // Otherwise only the table row, if any, is added and importOne is cleared so
                    // the panel closes.
                    if (skecthsData.SelectedSketch != null && measure.Calculus != null)
                    {
                        if (skecthsData.SelectedSketch != null)
                        {
                            existMeasure = skecthsData.SelectedSketch.Children.OfType<MeasureDraw>().Any(e => e.Measure == measure);
                            if (!existMeasure)
                                skecthsData.AddMeasure(measure, true);
                            else
                            {
                                CustomMessage.Show("Importar elemento",
                                    "La medida " + measure.Name + " no se puede importar en el dibujo. Ya existe una medida igual.");
                                CloseProperties(null);
                            }
                            existMeasure = false;
                        }
                    }
                    else
                    {
                        importOne = false;
                    }
                }
            }
            else
            {
                importOne = false;
            }
        }

        /// <summary>
        /// Initializes the specified cephalometry.
        /// </summary>
        /// <param name="cephalometry">The cephalometry.</param>
        /// <param name="report">The report.</param>
        public void Initialize(BaseCephalometry cephalometry, Report report)
        {
            if (report.IsSuperPosition)
            {
                this.HeaderTabItem.Visibility = System.Windows.Visibility.Collapsed;
                this.BorderTablesData.Visibility = System.Windows.Visibility.Collapsed;
                this.Header = null;
            }
            _cephalometry = cephalometry;
            Binding textBinding = new Binding("Name");
            textBinding.Source = cephalometry;
            textBinding.Mode = BindingMode.TwoWay;
            this.HeaderTextBox.SetBinding(FenraNix.TextBoxSampled.TextProperty, textBinding);
            this.skecthsData.ShowPropiertiesMenu += new ShowPropiertiesMenuHandler(OnShowPropiertiesMenu);
            this.skecthsData.MeasureInTable += new MeasureInTableHandler(skecthsData_MeasureInTable);
            this.skecthsData.MeasureOutTable += new MeasureInTableHandler(skecthsData_MeasureOutTable);
            this.skecthsData.CancelProperties += new CancelHandler(skecthsData_CancelProperties);
            tablesData.Initialize(_cephalometry);
            skecthsData.Initialize(_cephalometry);
        }

        /// <summary>
        /// Closes only the menu that asked to cancel; CloseProperties then restores the tables
        /// border if the grid is empty.
        /// </summary>
        private void skecthsData_CancelProperties(GenericMenu sender)
        {
            CloseProperties(sender);
        }

        /// <summary>
        /// When isAssociatingCalculus is true the measure is added with no duplicate check and
        /// SelectedTableData is not read, because || stops early. Otherwise a table must be
        /// selected, and a measure that already has a row there is rejected with a message.
        /// </summary>
        private void skecthsData_MeasureInTable(Measure measure, bool isAssociatingCalculus)
        {
            if (isAssociatingCalculus || !tablesData.SelectedTableData.MeasuresPanel.Children.OfType<MeasureData>().Any(e => e.Measure == measure))
                tablesData.AddMeasure(measure);
            else
            {
                CustomMessage.Show("Importar elemento",
                    "La medida " + measure.Name + " no se puede importar en la tabla. Ya existe una medida igual.");
            }
        }

        /// <summary>
        /// The flag is passed on unchanged, so the tables panel decides how an associated measure
        /// is removed.
        /// </summary>
        private void skecthsData_MeasureOutTable(Measure measure, bool isAssociateMeasure)
        {
            tablesData.RemoveMeasure(measure, isAssociateMeasure);
        }

        /// <summary>
        /// Called when [show propierties menu].
        /// </summary>
        /// <param name="giocondaElement">The gioconda element.</param>
        private bool OnShowPropiertiesMenu(GiocondaElement giocondaElement, bool isNew)
        {
            this.BorderTablesData.Visibility = System.Windows.Visibility.Hidden;
            this.BorderProperties.Visibility = System.Windows.Visibility.Visible;
            GenericMenu menu = null;
            if (this.PropertiesGrid.Children.Count > 0)
                this.PropertiesGrid.Children.Clear();
            if (giocondaElement is NewDistinctivePoint)
            {
                DistinctivePointMenu distinctivePointMenu = new DistinctivePointMenu((NewDistinctivePoint)giocondaElement, isNew);
                distinctivePointMenu.SelectCalculus += new SelectCalculusHandler(menuPoint_SelectCalculus);
                distinctivePointMenu.SelectParentStructure += new SelectCalculusHandler(menuPoint_SelectParentStructure);
                menu = distinctivePointMenu;
            }
            else if (giocondaElement is Measure)
            {
                Measure measure = giocondaElement as Measure;
                // Lights up the measure's drawing. If a drawing is returned, the menu gets it,
                // plus a flag that is true when its Guid is not empty. If not, the menu gets a
                // null drawing and false. Both paths read measure.Calculus, so it must not be
                // null.
                MeasureDraw draw = this.skecthsData.IluminateMeasureDraw(measure, true, true);
                if (draw != null)
                {
                    MeasureMenu measurePropertieDropDownMenu = new MeasureMenu(skecthsData.SelectedSketch, draw, measure, isNew, (draw.Guid != Guid.Empty), skecthsData.SelectedSketchData);
                    measurePropertieDropDownMenu.SustituirParameter += new Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects.SustituirParameterHanler(measureMenu_SustituirParameter);
                    // Only measures whose calculus Operation is Estadistico get the hook for
                    // adding measures to a complex measure.
                    if (measure.Calculus.Operation == Operation.Estadistico)
                        measurePropertieDropDownMenu.AddMeasureToComplexMeasure += new AddMeasureToComplexMeasureHandler(measureMenu_AddMeasureToComplexMeasure);
                    menu = measurePropertieDropDownMenu;
                }
                else
                {
                    MeasureMenu measurePropertieDropDownMenu = new MeasureMenu(skecthsData.SelectedSketch, null, measure, isNew, false, skecthsData.SelectedSketchData);
                    measurePropertieDropDownMenu.SustituirParameter += new Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects.SustituirParameterHanler(measureMenu_SustituirParameter);
                    if (measure.Calculus.Operation == Operation.Estadistico)
                        measurePropertieDropDownMenu.AddMeasureToComplexMeasure += new AddMeasureToComplexMeasureHandler(measureMenu_AddMeasureToComplexMeasure);
                    menu = measurePropertieDropDownMenu;
                }
            }
            else if (giocondaElement is MeasureDraw)
            {
                MeasureDraw measureData = (MeasureDraw)giocondaElement;
                // A new MeasureDraw passes false as the last argument to IluminateMeasureDraw and
                // an existing one passes true; the menu then always treats it as having a drawing.
                if (isNew)
                    this.skecthsData.IluminateMeasureDraw(measureData.Measure, true, false);
                else
                    this.skecthsData.IluminateMeasureDraw(measureData.Measure, true, true);
                MeasureMenu measurePropertieDropDownMenu = new MeasureMenu(skecthsData.SelectedSketch, measureData, measureData.Measure, isNew, true,
                    skecthsData.SelectedSketchData);
                measurePropertieDropDownMenu.SustituirParameter += new Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects.SustituirParameterHanler(measureMenu_SustituirParameter);
                if (measureData.Measure.Calculus.Operation == Operation.Estadistico)
                    measurePropertieDropDownMenu.AddMeasureToComplexMeasure += new AddMeasureToComplexMeasureHandler(measureMenu_AddMeasureToComplexMeasure);
                menu = measurePropertieDropDownMenu;
            }
            else if (giocondaElement is ReferenceLineDraw)
            {
                ReferenceLineDraw guideLine = (ReferenceLineDraw)giocondaElement;
                ReferenceLineDrawMenu menuSustituccion = new ReferenceLineDrawMenu(guideLine, isNew);
                menuSustituccion.SustituirPunto += new Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects.SustituirPuntorHanler(measureMenu_SustituirPunto);
                menu = menuSustituccion;
            }
            else if (giocondaElement is StructureDraw)
            {
                StructureDraw structureDraw = (StructureDraw)giocondaElement;
                // True when the selected sketch already contains this StructureDraw; this needs a
                // selected sketch.
                bool isPreview = this.skecthsData.SelectedSketch.Children.OfType<StructureDraw>().Contains(structureDraw);
                StructureDrawMenu menuDiscardablePointStructure = new StructureDrawMenu(structureDraw, isNew, isPreview);
                menuDiscardablePointStructure.AssociatedDiscadablePoint += new AssociatedDiscadablePointHandler(structureDrawMenu_AssociatedDiscadablePoint);
                menu = menuDiscardablePointStructure;
            }
            if (menu != null)
            {
                this.PropertiesGrid.Children.Add(menu);
                menu.Hide += new GenericMenu.HideHandler(menu_Hide);
                menu.ShowDependent += new ShowDependentHanler(menu_ShowDependent);
            }
            return false;
        }

        /// <summary>
        /// The sender is cast to DiscardableStructureDropDownMenu, so only that menu type may raise
        /// this event.
        /// </summary>
        private void structureDrawMenu_AssociatedDiscadablePoint(object sender, NewStructure structure)
        {
            this.skecthsData.AssociateDiscadablePoint((DiscardableStructureDropDownMenu)sender, structure);
        }

        private void measureMenu_AddMeasureToComplexMeasure(StadisticMeasurePropertieDropDownMenu sender)
        {
            this.skecthsData.AddMeasureToComplexMeasure(sender);
        }

        /// <summary>
        /// Opens the related element's properties, which replaces the menu that raised the event.
        /// </summary>
        private void menu_ShowDependent(GiocondaElement element)
        {
            OnShowPropiertiesMenu(element, false);
        }

        private void menuPoint_SelectParentStructure(NewDistinctivePoint newDistinctivePoint)
        {
            this.skecthsData.AssociatingParentStructure(newDistinctivePoint);
        }

        /// <summary>
        /// Sustituirs the punto.
        /// </summary>
        /// <param name="guideLine">The guide line.</param>
        /// <param name="basePoint">The base point.</param>
        private void measureMenu_SustituirPunto(NewGuideLine guideLine, BasePoint basePoint)
        {
            skecthsData.SustituirPunto(guideLine, basePoint);
        }

        /// <summary>
        /// Sustituirs the parameter.
        /// </summary>
        /// <param name="measure">The measure.</param>
        /// <param name="parameter">The parameter.</param>
        private void measureMenu_SustituirParameter(Measure measure, CalculatedParameter parameter)
        {
            this.skecthsData.SustituirParameter(measure, parameter);
        }

        /// <summary>
        /// Menus the point_ select calculus.
        /// </summary>
        /// <param name="newDistinctivePoint">The new distinctive point.</param>
        private void menuPoint_SelectCalculus(NewDistinctivePoint newDistinctivePoint)
        {
            this.skecthsData.AssociatingCalculus(newDistinctivePoint);
        }

        /// <summary>
        /// Focusing the name box also selects this tab. The cast expects the tab's Parent to be a
        /// TabControl.
        /// </summary>
        private void HeaderTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            //Seleccionamos la pestana
            ((TabControl)this.Parent).SelectedItem = this;
        }

        /// <summary>
        /// Does nothing, and leaves the menu open, while ReportsMenu.ExampleCase is null. Otherwise
        /// it removes the sender and, only if the grid is then empty, lets the sketch panel react
        /// to the hide result. It also clears the measure highlight or deletes the drawing, and
        /// releases a point's entity.
        /// </summary>
        public void menu_Hide(GenericMenu sender, GiocondaElement giocondaElement, GenericMenu.HideResult hideResult)
        {
            if (ReportsMenu.ExampleCase == null)
                return;

            if (CloseProperties(sender))
            {
                this.skecthsData.HideProperties(sender, giocondaElement, hideResult);
            }
            if (giocondaElement != null)
            {
                // The exact type is compared, so subclasses of Measure skip the drawing refresh.
                if (giocondaElement.GetType() == typeof(Measure))
                {
                    bool refreshMeasureDraws = true;
                    // Children still present after CloseProperties means the grid holds a menu.
                    // The refresh is skipped only when that sender is a MeasureMenu for this same
                    // measure and the result is not AddMeasureToSketch, which keeps its drawing as
                    // it is.
                    if (this.PropertiesGrid.Children.Count > 0)
                    {
                        MeasureMenu measureMenu = sender as MeasureMenu;
                        if (measureMenu != null && measureMenu.MeasureElement == giocondaElement && hideResult != GenericMenu.HideResult.AddMeasureToSketch)
                            refreshMeasureDraws = false;
                    }
                    if (refreshMeasureDraws)
                    {
                        if (hideResult == GenericMenu.HideResult.Eliminar)
                        {
                            this.skecthsData.DeleteMeasure((Measure)giocondaElement);
                        }
                        else
                        {
                            this.skecthsData.IluminateMeasureDraw((Measure)giocondaElement, false, true);
                        }
                    }
                }
                // The point's entity in the active study is deselected and fixed only when it is
                // not the sketch's last selected point. Example: hiding the menu of the point just
                // clicked leaves that point selected.
                if (giocondaElement is NewDistinctivePoint)
                {
                    if (skecthsData.SelectedSketchData.UltimoPuntoSeleccionado == null ||
                        skecthsData.SelectedSketchData.UltimoPuntoSeleccionado.BoundTaxonomyElement != giocondaElement)
                    {
                        NewDistinctivePoint newDistinctivePoint = giocondaElement as NewDistinctivePoint;
                        DistinctivePointEntity distincitvePoint = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.FindPointEntityFromDistinctivePoint(newDistinctivePoint);
                        if (distincitvePoint != null)
                        {
                            distincitvePoint.IsSelected = false;
                            distincitvePoint.IsFix = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tablaviews the datas_ associate draw.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void tablesData_AssociateDraw(TablesData sender)
        {
            this.skecthsData.AssociatingMeasure(sender.SelectedMeasure);
        }

        /// <summary>
        /// A null sender clears every menu, and a non-null sender removes just that menu if
        /// present. Returns true only when the grid ends up empty, and then restores the tables
        /// border, except for superposition reports, where tables stay collapsed. With no _report
        /// it still returns true but leaves visibility unchanged.
        /// </summary>
        public bool CloseProperties(Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus.GenericMenu sender)
        {
            bool isClosed = false;
            if (this.PropertiesGrid != null && this.PropertiesGrid.Children != null)
            {
                if (this.PropertiesGrid.Children.Count > 0)
                {
                    if (sender == null)
                        this.PropertiesGrid.Children.Clear();
                    else
                    {
                        if (this.PropertiesGrid.Children.Contains(sender))
                        {
                            this.PropertiesGrid.Children.Remove(sender);
                        }
                    }
                }
                if (this.BorderTablesData != null && this.PropertiesGrid.Children.Count == 0)
                {
                    if (_report != null)
                    {
                        if (this._report.IsSuperPosition)
                        {
                            this.BorderTablesData.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            this.BorderTablesData.Visibility = System.Windows.Visibility.Visible;
                            this.BorderProperties.Visibility = System.Windows.Visibility.Hidden;
                        }
                    }
                    isClosed = true;
                }
            }
            return isClosed;
        }

        private void BorrarCefalometria_Click(object sender, RoutedEventArgs e)
        {
            // A Warning dialog; the tab only raises BottonClickBorrarCefalometria and removes
            // nothing itself.
            MessageBoxResult resultado = CustomMessage.Show("Borrar Cefalometria",
             "¿Esta seguro que desea eliminar la cefalometria?",
             MessageBoxButton.YesNo, CustomMessageType.Warning);
            if (resultado == MessageBoxResult.Yes)
            {
                // Copying the delegate to a local first means a subscriber leaving between the
                // null check and the call cannot cause a NullReferenceException.
                BorrarCefalometriaHandler eventHandler = BottonClickBorrarCefalometria;
                if (eventHandler != null)
                {
                    eventHandler(this);
                }
            }
        }
    }
}
