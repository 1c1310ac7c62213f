/*
 * Lets the user pick elements of the current reports for import, after Initialize has fixed the
 * target element type and projection and built the hierarchical view. The radio buttons rebuild
 * one of three views over the same model: the hierarchical tree (report > cephalometry > sketch or
 * table > element, or report > page > element), the associative tree (distinctive point >
 * dependent measure, structure or guide line), or a flat multi-select list of the target type.
 * Tree clicks toggle elements in a private selection list, and list clicks toggle the ListBox's
 * SelectedItems. The OK and Cancel buttons collect whichever selection belongs to the current
 * view, expanding each subtable into itself plus its recorded measures, and raise
 * HiddeImportacion. Hovering tree nodes or list items raises the illumination events for measures
 * and reference lines, remembers what is lit so it can be switched off later, and shows a tooltip
 * with the measure's deviations and norms.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Threading;
    using Zenvidor.Panacea.Gioconda.Commons;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
    using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
    using Page = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Page;

    /// <summary>
    /// Logica de interacion para ImportacionMenu.xaml
    /// </summary>
    public partial class ImportacionMenu : UserControl, IComponentConnector
    {
        /// <summary>
        /// Guid de la proyección cuyos elementos se muestran.
        /// </summary>
        private Guid _guidProjection;

        /// <summary>
        /// últimos elementos seleccionados en vista jerarquica
        /// </summary>
        private readonly List<GiocondaElement> _giocondosElementos = new List<GiocondaElement>();

        /// <summary>
        /// Última medida iluminada.
        /// </summary>
        private Measure _previousIluminated = null;

        /// <summary>
        /// Tipo de elemento a importar.
        /// </summary>
        private Type _typeElement;

        /// <summary>
        /// Nos indica que tipo de vista es la actual.
        /// </summary>
        private ImportacionType _tipoImportacion = ImportacionType.Jerarquica;

        /// <summary>
        /// Lista con los elementos seleccionados en vista lineal y asociativa.
        /// </summary>
        private List<GiocondaElement> elementosImportacion = new List<GiocondaElement>();

        /// <summary>
        /// Arbol de importacion principal.
        /// </summary>
        private TreeViewItem treePrincipal = new TreeViewItem();

        /// <summary>
        /// Diccionario de subtablas, va conectado a medidas.
        /// </summary>
        private Dictionary<SubTable, List<Measure>> _subtablaMedidas = new Dictionary<SubTable, List<Measure>>();

        /// <summary>
        /// Ultimo ReferenceLineDraw que se haya ilumidado
        /// </summary>
        private ReferenceLineDraw _previousIluminatedReferencelinedraw = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ImportacionMenu()
        {
            // InitializeComponent wires the XAML handlers; nothing useful is shown until
            // Initialize is called, because every view builder reads _typeElement.FullName or
            // compares against _typeElement.
            this.InitializeComponent();
        }

        /// <summary>
        /// Enumerado para determinar el tipo de control de importacion.
        /// </summary>
        public enum ImportacionType
        {
            /// <summary>
            /// Jerarquica is the default and the view Initialize always builds first; the current
            /// value decides which selection OcultarImportacion reads.
            /// </summary>
            Jerarquica,
            /// <summary>
            /// Lineal reads its selection from listViewDatos.SelectedItems instead of the tree
            /// selection list.
            /// </summary>
            Lineal,
            /// <summary>
            /// Asociativa shares the tree and the _giocondosElementos selection with Jerarquica;
            /// only the way the tree is grouped differs.
            /// </summary>
            Asociativa
        }

        /// <summary>
        /// Evento para indicarle a la clase de configuracion que oculte el control.
        /// </summary>
        /// <param name="resultadoTipo"> Id de la accion del resultado</param>
        /// <param name="importedEement">Elementos a importar</param>
        public delegate void ImportacionHideHandler(MessageBoxResult resultadoTipo, List<GiocondaElement> importedEement);

        /// <summary>
        /// Delegado de SelectionChanged en vista jerarquica
        /// </summary>
        /// <param name="element"></param>
        public delegate void SelectionChangeElementJerarquicoHandler(RoutedPropertyChangedEventArgs<object> element);

        /// <summary>
        /// Delegado de SelectionChanged en vista lineal
        /// </summary>
        /// <param name="page"></param>
        /// <param name="isDeselecionarTodas"></param>
        public delegate void SelectionChangeElementLinealHandler(Page page, bool isDeselecionarTodas);

        /// <summary>
        /// Evento para indicarle a la clase de configuracion que oculte el control.
        /// </summary>
        public event ImportacionHideHandler HiddeImportacion;

        /// <summary>
        /// Evento de cambio de selección en vista jerárquica.
        /// </summary>
        public event SelectionChangeElementJerarquicoHandler SelectionChangedElementJerarquico;

        /// <summary>
        /// Evento de cambio de selección en vista lineal.
        /// </summary>
        public event SelectionChangeElementLinealHandler SelectionChangedElementLineal;

        /// <summary>
        /// Indica que se debe iluminar una medida.
        /// </summary>
        public event IluminateMeasureHandler IluminationDraw;

        /// <summary>
        /// Indica que se debe iluminar una línea de referencia.
        /// </summary>
        public event IluminateReferenceLineDrawHandler IluminationReferenceLineDraw;

        /// <summary>
        /// Indica que se debe iluminar el Draw asociado a la medida 
        /// </summary>
        /// <param name="measure"></param>
        /// <param name="isSelected"></param>
        public void onIluminationAssociateDraw(Measure measure, bool isSelected)
        {
            // The null check is needed because raising an event with no subscribers throws
            // NullReferenceException; with no listener the request is dropped. IluminateMeasure
            // passes true on hover and false when the pointer moves away.
            if (this.IluminationDraw != null)
                this.IluminationDraw.Invoke(measure, isSelected);
        }

        /// <summary>
        /// Indica que se debe iluminar el Draw asociado a la referenceLineDraw 
        /// </summary>
        /// <param name="referenceLineDraw"></param>
        /// <param name="isSelected"></param>
        public void onIluminationAssociateReferenceLineDraw(ReferenceLineDraw referenceLineDraw, bool isSelected)
        {
            // Same guard as onIluminationAssociateDraw; IluminateReferenceLineDraw only calls this
            // with a non-null line.
            if (this.IluminationReferenceLineDraw != null)
            {
                IluminationReferenceLineDraw(referenceLineDraw, isSelected);
            }
        }

        /// <summary>
        /// Determina si el tipo es perteneciente o no.
        /// </summary>
        /// <param name="tipoElemento"></param>
        /// <returns></returns>
        protected bool IsPerteneciente(string tipoElemento)
        {
            // Answers whether a node of the given level ("Cephalometry", "Sketch" or "Table") can
            // hold, at some depth, an element of _typeElement, so GenerarVistaJerarquica knows
            // which branches to walk. Any other string returns false.
            var pertenece = false;

            switch (tipoElemento)
            {
                // Example: with _typeElement Measure this level is true, "Sketch" is true
                // (measures are reached through MeasureDraw) and "Table" is true, so measures are
                // offered both under sketches and under tables.
                case "Cephalometry":
                    if (this._typeElement == typeof(BaseCephalometry)
                        || this._typeElement == typeof(Sketch)
                        || this._typeElement == typeof(MeasureDraw)
                        || this._typeElement == typeof(ReferenceLineDraw)
                        || this._typeElement == typeof(StructureDraw)
                        || this._typeElement == typeof(Table)
                        || this._typeElement == typeof(Measure)
                        || this._typeElement == typeof(SubTable)
                        || this._typeElement == typeof(Norm))
                    {
                        pertenece = true;
                    }

                    break;
                // Sketch levels only ever contain draws, so table-only types such as Table,
                // SubTable or Norm return false here and no sketch nodes are built for them.
                case "Sketch":
                    if (this._typeElement == typeof(Sketch)
                        || this._typeElement == typeof(Measure)
                        || this._typeElement == typeof(MeasureDraw)
                        || this._typeElement == typeof(ReferenceLineDraw)
                        || this._typeElement == typeof(StructureDraw))
                    {
                        pertenece = true;
                    }

                    break;
                // For Page, TextElement, TextBoxElement or NewImageType all three levels return
                // false, which sends GenerarVistaJerarquica into its report-level branches instead
                // of the cephalometry walk.
                case "Table":
                    if (this._typeElement == typeof(Table)
                        || this._typeElement == typeof(SubTable)
                        || this._typeElement == typeof(Measure)
                        || this._typeElement == typeof(Norm))
                    {
                        pertenece = true;
                    }

                    break;
            }

            return pertenece;
        }

        /// <summary>
        /// Indica que se debe de ocultar el panel de importacion y enviar los elementos seleccionados.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OcultarImportacion_Click(object sender, RoutedEventArgs e)
        {
            // The button's Name decides the result: only ButtonAceptar yields OK, and any other
            // EvviFen wired to this handler yields Cancel. The cast throws if the sender is not
            // a EvviFen.
            var btn = (Zenvidor.Panacea.Gioconda.FenraNix.EvviFen)sender;

            var nombreBoton = btn.Name;

            var resultadoAccion = MessageBoxResult.Cancel;

            if (nombreBoton.Equals("ButtonAceptar"))
            {
                resultadoAccion = MessageBoxResult.OK;
            }

            // Without a subscriber nothing is collected or cleared, so the panel keeps its state.
            if (this.HiddeImportacion != null)
            {
                // Cleared first so that a previous call's result is not carried into this one.
                this.elementosImportacion.Clear();

                switch (this._tipoImportacion)
                {
                    case ImportacionType.Jerarquica:

                        // The tree views keep their selection in _giocondosElementos, toggled by
                        // arbolImportacion_SelectedItemChanged, not in the TreeView's own
                        // SelectedItem, which that handler resets after every click.
                        if (resultadoAccion == MessageBoxResult.OK && this._giocondosElementos.Count == 0)
                        {
                            CustomMessage.Show("Importación", "Debe seleccionar algún elemento para realizar la importación",
                                MessageBoxButton.OK,
                                CustomMessageType.Warning);
                            return;
                        }
                        else
                        {
                            // A subtable is expanded into itself followed by its measures as
                            // recorded by AsociarMedidas_Subtablas; for example, selecting
                            // subtable A with recorded measures M1 and M2 gives [A, M1, M2]. The
                            // lookup relies on the map built by the last GenerarVistaJerarquica.
                            if (_typeElement == typeof(SubTable))
                            {
                                foreach (var el in this._giocondosElementos)
                                {
                                    this.elementosImportacion.Add(el);

                                    foreach (var measure in _subtablaMedidas[el as SubTable])
                                    {
                                        elementosImportacion.Add(measure);
                                    }
                                }
                            }
                            else
                            {
                                // The tree selection list itself is handed on, not a copy of it.
                                this.elementosImportacion = _giocondosElementos;
                            }
                        }

                        break;
                    case ImportacionType.Lineal:
                        // With SelectionMode Multiple, SelectedItem is the first selected item, so
                        // it is null exactly when nothing is selected.
                        if (resultadoAccion == MessageBoxResult.OK && this.listViewDatos.SelectedItem == null)
                        {
                            CustomMessage.Show("Importación", "Debe seleccionar algún elemento para realizar la importación",
                                MessageBoxButton.OK,
                                CustomMessageType.Warning);
                            return;
                        }
                        else
                        {
                            // Elements are returned in SelectedItems order, which is not
                            // necessarily the order shown in the list.
                            foreach (var ele in this.listViewDatos.SelectedItems)
                            {
                                if (_typeElement == typeof(SubTable))
                                {
                                    // Subtables absent from _subtablaMedidas are left out
                                    // entirely; GenerarVistaLineal records every subtable it
                                    // lists, so normally all are present.
                                    if (_subtablaMedidas.ContainsKey(ele as SubTable))
                                    {
                                        // The subtable comes first and its measures follow it, the
                                        // same layout the hierarchical branch produces.
                                        this.elementosImportacion.Add((GiocondaElement)ele);

                                        foreach (var measure in _subtablaMedidas[ele as SubTable])
                                        {
                                            elementosImportacion.Add(measure);
                                        }
                                    }
                                }
                                else
                                {
                                    this.elementosImportacion.Add((GiocondaElement)ele);
                                }
                            }
                        }

                        break;
                    case ImportacionType.Asociativa:
                        // The associative view never lists subtables, so its selection is passed
                        // on without expansion.
                        if (resultadoAccion == MessageBoxResult.OK && this._giocondosElementos.Count == 0)
                        {
                            CustomMessage.Show("Importación", "Debe seleccionar algún elemento para realizar la importación",
                                MessageBoxButton.OK,
                                CustomMessageType.Warning);
                            return;
                        }
                        else
                        {
                            this.elementosImportacion = _giocondosElementos;
                        }

                        break;
                }

                // The subtable map is dropped once the result is built; every view generation
                // rebuilds it as needed.
                _subtablaMedidas.Clear();

                // Listeners receive OK or Cancel plus the collected list; the list is built on
                // Cancel as well, so the result code is what tells an accepted import apart.
                this.HiddeImportacion(resultadoAccion, this.elementosImportacion);
            }
        }

        /// <summary>
        /// Corrige el comportamiento de los nodos del arbol.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void arbolImportacion_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // HoverBrush marks a toggled-in node; since the tree's own selection is reset below,
            // this background is the only visible mark of what is selected.
            var menuColorSelected = this.Resources["HoverBrush"] as System.Windows.Media.Brush;

            // Detached because the IsSelected changes below raise SelectedItemChanged again, which
            // would re-enter this method and toggle the element back.
            this.arbolImportacion.SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(arbolImportacion_SelectedItemChanged);

            // Items added as data objects get generated containers, so NewValue is the model
            // element; nodes built explicitly as TreeViewItem report the TreeViewItem itself.
            // Leaves are accepted when their exact type name matches _typeElement, or when they
            // are NewGuideLine or Measure, which the associative view shows in place of
            // ReferenceLineDraw or MeasureDraw targets.
            if ((e.NewValue.GetType().FullName == _typeElement.FullName)
                || (e.NewValue.GetType().FullName == typeof(NewGuideLine).FullName)
                || (e.NewValue.GetType().FullName == typeof(Measure).FullName))
            {
                // Subscribers get the raw event args, so they see the clicked element in NewValue
                // before the toggle below is applied.
                if (this.SelectionChangedElementJerarquico != null)
                {
                    this.SelectionChangedElementJerarquico(e);
                }

                // The data object alone does not give its visual node, so the header of the
                // focused node is taken when that node holds this element (a click or keyboard
                // navigation focuses it), else the node under the pointer is looked up; its parent
                // is the header Border Bd of TreeViewItemStyleKey, which gets the highlight.
                var focusedItem = Keyboard.FocusedElement as TreeViewItem;
                var element = focusedItem != null && focusedItem.DataContext == e.NewValue
                    ? focusedItem.Template.FindName("PART_Header", focusedItem) as FrameworkElement
                    : GetElementMouseOverTreeView();

                var elementSeleccionado = e.NewValue as GiocondaElement;

                // Each click toggles: the first adds the element and paints its header, a second
                // click on the same element removes it and clears the background. Afterwards the
                // container is selected and then deselected, so the TreeView holds no selection
                // and the next click on the same node raises SelectedItemChanged again.
                if (!this._giocondosElementos.Contains(elementSeleccionado))
                {
                    this._giocondosElementos.Add(elementSeleccionado);

                    ((Border)(element.Parent)).Background = menuColorSelected;
                }
                else
                {
                    // Removal relies on element equality, so the same model object clicked twice
                    // cancels itself out.
                    this._giocondosElementos.Remove(elementSeleccionado);

                    ((Border)(element.Parent)).Background = null;
                }

                ((TreeViewItem)((FrameworkElement)element.TemplatedParent)).IsSelected = true;
                ((TreeViewItem)((FrameworkElement)element.TemplatedParent)).IsSelected = false;
            }
            else
            {
                ((TreeViewItem)e.NewValue).IsSelected = false;
                ((TreeViewItem)e.NewValue).IsExpanded = false;
            }

            // Reattached after both branches; the other branch, taken for grouping nodes built as
            // TreeViewItem, deselects and collapses the clicked node so groups are never selected.
            this.arbolImportacion.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(arbolImportacion_SelectedItemChanged);
        }

        /// <summary>
        /// Obtiene el Border debajo del mouse.
        /// </summary>
        /// <returns></returns>
        private static FrameworkElement GetElementMouseOverTreeView()
        {
            // Starts from Mouse.DirectlyOver; a content element is mapped to its logical Parent
            // because only FrameworkElements carry the TemplatedParent used below. With the
            // pointer over nothing, null is returned.
            FrameworkElement mouseOverElement = null;

            if (Mouse.DirectlyOver != null)
            {
                mouseOverElement = (Mouse.DirectlyOver as FrameworkElement) ?? (Mouse.DirectlyOver as FrameworkContentElement).Parent as FrameworkElement;
            }

            FrameworkElement ele = mouseOverElement;

            // Walks up through TemplatedParent, falling back to the logical Parent, until it
            // reaches an element created by a TreeViewItem template. Over a header's TextBlock
            // that is the PART_Header ContentPresenter, whose TemplatedParent is the TreeViewItem
            // and whose Parent is the Border Bd. Outside any tree node the walk ends in null.
            while (ele != null && !(ele.TemplatedParent is TreeViewItem))
            {
                ele = ele.TemplatedParent as FrameworkElement ?? ele.Parent as FrameworkElement;
            }

            return ele;
        }

        /// <summary>
        /// Se cambia el tipo de visualizacion de la medida.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The sender's Name picks the view. Every click rebuilds that view from the model, so
            // the previous selection is discarded. Tree and list share grid row 1, so exactly one
            // of them is made visible.
            var nombreRadio = ((RadioButton)sender).Name;

            switch (nombreRadio)
            {
                case "Jerarquica":
                    this._tipoImportacion = ImportacionType.Jerarquica;
                    this.Jerarquica.IsChecked = true;
                    GenerarVistaJerarquica();
                    this.arbolImportacion.Visibility = Visibility.Visible;
                    this.Panel_VistaLineal.Visibility = Visibility.Collapsed;
                    break;
                case "Asociativa":
                    this._tipoImportacion = ImportacionType.Asociativa;
                    this.Asociativa.IsChecked = true;
                    GenerarVistaAsociativa();
                    this.arbolImportacion.Visibility = Visibility.Visible;
                    this.Panel_VistaLineal.Visibility = Visibility.Collapsed;
                    break;
                case "Lineal":
                    this._tipoImportacion = ImportacionType.Lineal;
                    this.Lineal.IsChecked = true;
                    GenerarVistaLineal();
                    this.arbolImportacion.Visibility = Visibility.Collapsed;
                    this.Panel_VistaLineal.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Genera la vista jerárquica de los elementos.
        /// </summary>
        private void GenerarVistaJerarquica()
        {
            // Selection events are detached while the tree is rebuilt so that clearing and adding
            // nodes cannot toggle elements into _giocondosElementos; the selection and the
            // subtable map start empty.
            arbolImportacion.SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(arbolImportacion_SelectedItemChanged);
            arbolImportacion.Items.Clear();
            _giocondosElementos.Clear();
            _subtablaMedidas.Clear();

            var newGiocondaModel = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel();

            var currentReport = newGiocondaModel.GetCurrentReports();

            // Text, text box and image targets are taken from all current reports; every other
            // target only from reports whose projection Guid equals _guidProjection.
            if (_typeElement != typeof(TextElement) && _typeElement != typeof(TextBoxElement)
                && _typeElement != typeof(ImageElement) && _typeElement != typeof(NewImageType))
            {
                currentReport = currentReport.Where(e => e.Projection.Guid == this._guidProjection).ToList();
            }

            // Each report gets a root node, and itemReportNoSeleccionado stays true until some
            // matching element is added below it; a report still marked true at the end is
            // removed. The flags itemCephalometryNoSeleccionado, itemSketchNoSeleccionado,
            // itemPageNoSeleccionado and itemTableNoSeleccionado prune empty cephalometry,
            // sketch, page and table nodes the same way.
            foreach (var report in currentReport.OrderBy(e => e.Name))
            {
                var itemReportNoSeleccionado = true;

                var itemReport = new TreeViewItem();

                itemReport.Header = report;
                // Grouping nodes are not focusable, so keyboard focus never lands on them.
                itemReport.IsSelected = false;
                itemReport.Focusable = false;

                this.arbolImportacion.Items.Add(itemReport);
                // Explicit nodes get TreeViewItemStyleKey directly; data leaves get it through the
                // implicit TreeViewItem style in the resources.
                itemReport.Style = this.Resources["TreeViewItemStyleKey"] as Style;

                // Example: with _typeElement Sketch the walk goes report > cephalometry > sketch
                // with sketches as leaves, and tables are skipped because IsPerteneciente("Table")
                // is false for Sketch.
                if (IsPerteneciente("Cephalometry"))
                {
                    foreach (var cephalometry in report.Cephalometries.OrderBy(e => e.Name))
                    {
                        var itemCephalometry = new TreeViewItem();

                        bool itemCephalometryNoSeleccionado = true;

                        // When cephalometries are the target they become leaves of the report and
                        // nothing deeper is built.
                        if (this._typeElement == typeof(BaseCephalometry))
                        {
                            itemReport.Items.Add(cephalometry);
                            itemReportNoSeleccionado = false;
                            itemCephalometryNoSeleccionado = false;
                        }
                        else
                        {
                            itemCephalometry.Header = cephalometry;
                            itemCephalometry.IsSelected = false;
                            itemCephalometry.Focusable = false;

                            itemCephalometry.Style = this.Resources["TreeViewItemStyleKey"] as Style;
                            itemReport.Items.Add(itemCephalometry);

                            if (IsPerteneciente("Sketch"))
                            {
                                foreach (var sketch in cephalometry.Sketches.OrderBy(e => e.Name))
                                {
                                    var itemSketch = new TreeViewItem();
                                    bool itemSketchNoSeleccionado = true;

                                    // Sketch target: sketches become leaves under the cephalometry
                                    // node and their draws are not walked.
                                    if (this._typeElement == typeof(Sketch))
                                    {
                                        itemCephalometry.Items.Add(sketch);

                                        itemReportNoSeleccionado = false;
                                        itemCephalometryNoSeleccionado = false;
                                        itemSketchNoSeleccionado = false;
                                    }
                                    else
                                    {
                                        itemSketch.Header = sketch;
                                        itemSketch.IsSelected = false;
                                        itemSketch.Focusable = false;

                                        itemSketch.Style = this.Resources["TreeViewItemStyleKey"] as Style;
                                        itemCephalometry.Items.Add(itemSketch);

                                        // Children are matched by exact runtime type; a
                                        // MeasureDraw child is shown as its Measure when the
                                        // target is Measure, so the leaf has the type the
                                        // selection handler accepts.
                                        foreach (var draw in sketch.Children.OrderBy(e => e.Name))
                                        {
                                            if (draw.GetType() == _typeElement)
                                            {
                                                itemSketch.Items.Add(draw);

                                                itemReportNoSeleccionado = false;
                                                itemCephalometryNoSeleccionado = false;
                                                itemSketchNoSeleccionado = false;
                                            }
                                            else if (this._typeElement == typeof(Measure) && draw is MeasureDraw)
                                            {
                                                // Several draws of one measure within a sketch each
                                                // add the same Measure as a separate leaf.
                                                itemSketch.Items.Add((draw as MeasureDraw).Measure);

                                                itemReportNoSeleccionado = false;
                                                itemCephalometryNoSeleccionado = false;
                                                itemSketchNoSeleccionado = false;
                                            }
                                            else if (this._typeElement == typeof(StructureDraw) && draw is StructureDraw)
                                            {
                                                itemSketch.Items.Add((draw as StructureDraw).NewStructure);

                                                itemReportNoSeleccionado = false;
                                                itemCephalometryNoSeleccionado = false;
                                                itemSketchNoSeleccionado = false;
                                            }
                                        }

                                        // A sketch node with no matching child is removed again,
                                        // so empty sketches do not appear.
                                        if (itemSketchNoSeleccionado)
                                        {
                                            itemCephalometry.Items.Remove(itemSketch);
                                        }
                                    }
                                }
                            }

                            if (IsPerteneciente("Table"))
                            {
                                foreach (var table in cephalometry.Tables.OrderBy(e => e.Name))
                                {
                                    bool itemTableNoSeleccionado = true;
                                    var itemTable = new TreeViewItem();
                                    // Table target: tables become leaves of the cephalometry node.
                                    if (this._typeElement == typeof(Table))
                                    {
                                        itemCephalometry.Items.Add(table);
                                        itemReportNoSeleccionado = false;
                                        itemCephalometryNoSeleccionado = false;
                                        itemTableNoSeleccionado = false;
                                    }
                                    else
                                    {
                                        itemTable.Header = table;
                                        itemTable.IsSelected = false;
                                        itemTable.Focusable = false;

                                        itemTable.Style = this.Resources["TreeViewItemStyleKey"] as Style;
                                        itemCephalometry.Items.Add(itemTable);

                                        if (this._typeElement != typeof(Table))
                                        {
                                            // Generados automáticamente en la ImportacionMenu
                                            if (this._typeElement == typeof(SubTable))
                                            {
                                                // Subtables come from AsociarMedidas_Subtablas,
                                                // which also records each subtable's following
                                                // measures in _subtablaMedidas for
                                                // OcultarImportacion; a subtable already recorded is
                                                // not returned a second time.
                                                var subtablasRelegadas = AsociarMedidas_Subtablas(table);

                                                foreach (var ele in subtablasRelegadas.OrderBy(e => e.Name))
                                                {
                                                    if (ele.GetType() == _typeElement)
                                                    {
                                                        itemTable.Items.Add(ele);

                                                        itemReportNoSeleccionado = false;
                                                        itemCephalometryNoSeleccionado = false;
                                                        itemTableNoSeleccionado = false;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Other table targets, Measure and Norm, are the
                                                // table's direct children of exactly that type.
                                                foreach (var ele in table.Children.OrderBy(e => e.Name))
                                                {
                                                    if (ele.GetType() == _typeElement)
                                                    {
                                                        itemTable.Items.Add(ele);

                                                        itemReportNoSeleccionado = false;
                                                        itemCephalometryNoSeleccionado = false;
                                                        itemTableNoSeleccionado = false;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (itemTableNoSeleccionado)
                                    {
                                        itemCephalometry.Items.Remove(itemTable);
                                    }
                                }
                            }
                        }

                        // A cephalometry node with nothing kept below it is removed from the
                        // report.
                        if (itemCephalometryNoSeleccionado)
                        {
                            itemReport.Items.Remove(itemCephalometry);
                        }
                    }
                }
                else if (this._typeElement == typeof(NewImageType))
                {
                    // Image types are listed per report as the projection node holding its MainRx
                    // and, when present, its MainPhoto; such a report is always kept.
                    TreeViewItem tableImagen = new TreeViewItem();

                    tableImagen.Header = report.Projection;
                    tableImagen.IsSelected = false;
                    tableImagen.Focusable = false;
                    tableImagen.Style = this.Resources["TreeViewItemStyleKey"] as Style;

                    itemReport.Items.Add(tableImagen);

                    tableImagen.Items.Add(report.Projection.MainRx);

                    if (report.Projection.MainPhoto != null)
                    {
                        tableImagen.Items.Add(report.Projection.MainPhoto);
                    }

                    itemReportNoSeleccionado = false;
                }
                else if (this._typeElement == typeof(Page))
                {
                    // Pages are leaves directly under the report; a report without pages keeps
                    // itemReportNoSeleccionado true and is removed.
                    foreach (var page in report.Pages.OrderBy(e => e.Name))
                    {
                        itemReport.Items.Add(page);

                        itemReportNoSeleccionado = false;
                    }
                }
                else if (this._typeElement == typeof(TextElement))
                {
                    foreach (var page in report.Pages.OrderBy(e => e.Name))
                    {
                        var itemPageNoSeleccionado = true;

                        var itemPage = new TreeViewItem();

                        itemPage.Header = page;
                        itemPage.IsSelected = false;
                        itemPage.Focusable = false;

                        itemPage.Style = this.Resources["TreeViewItemStyleKey"] as Style;
                        itemReport.Items.Add(itemPage);

                        // Text elements are picked by their full type name, so only elements of
                        // exactly type TextElement are listed.
                        var elementos = page.Children.FindAll(ele => ele.GetType().FullName.Equals("Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextElement"));

                        foreach (var element in elementos.OrderBy(e => e.Name))
                        {
                            itemPage.Items.Add(element);
                            itemPageNoSeleccionado = false;

                            itemReportNoSeleccionado = false;
                        }

                        // Pages with no text element are removed from the report.
                        if (itemPageNoSeleccionado)
                        {
                            itemReport.Items.Remove(itemPage);
                        }
                    }
                }
                else if (this._typeElement == typeof(TextBoxElement))
                {
                    // Same layout as the TextElement branch, matching exactly TextBoxElement by
                    // full type name.
                    foreach (var page in report.Pages.OrderBy(e => e.Name))
                    {
                        var itemPageNoSeleccionado = true;

                        var itemPage = new TreeViewItem();

                        itemPage.Header = page;
                        itemPage.IsSelected = false;
                        itemPage.Focusable = false;

                        itemPage.Style = this.Resources["TreeViewItemStyleKey"] as Style;
                        itemReport.Items.Add(itemPage);

                        var elementos = page.Children.FindAll(ele => ele.GetType().FullName.Equals("Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextBoxElement"));

                        foreach (var element in elementos.OrderBy(e => e.Name))
                        {
                            itemPage.Items.Add(element);
                            itemPageNoSeleccionado = false;
                            itemReportNoSeleccionado = false;
                        }

                        if (itemPageNoSeleccionado)
                        {
                            itemReport.Items.Remove(itemPage);
                        }
                    }
                }
                else
                {
                    // Any target not covered above, such as ImageElement or NewStructure, ends
                    // here; because Initialize always builds this view, such a target makes
                    // Initialize throw.
                    throw new Exception("Es necesario un  tipo correcto de importacion");
                }

                // Reports that gained no matching element are dropped, as described for the root
                // node above.
                if (itemReportNoSeleccionado)
                {
                    this.arbolImportacion.Items.Remove(itemReport);
                }
            }

            // Reattached only once the build completes.
            this.arbolImportacion.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(arbolImportacion_SelectedItemChanged);
        }

        /// <summary>
        ///  Asocia las medidas a las subtablas.
        /// </summary>
        /// <param name="table">La tabla padre</param>
        private List<GiocondaElement> AsociarMedidas_Subtablas(Table table)
        {
            // Relies on the order of table.Children: each measure belongs to the nearest subtable
            // before it. For example, children [A, M1, M2, B, M3] give A→{M1, M2} and B→{M3}, and
            // measures before the first subtable are ignored.
            List<GiocondaElement> subtablasRelegadas = new List<GiocondaElement>();

            // Tables without any subtable return an empty list and leave the map untouched.
            if (table.Children.Any(e => e.GetType() == typeof(SubTable)))
            {
                SubTable cual = null;

                foreach (var ele in table.Children)
                {
                    if (ele.GetType() == typeof(SubTable))
                    {
                        // A subtable already in the map from an earlier call since the last clear
                        // is neither returned nor extended: cual becomes null, so the measures
                        // after it are skipped.
                        if (!_subtablaMedidas.ContainsKey(ele as SubTable))
                        {
                            subtablasRelegadas.Add(ele);

                            _subtablaMedidas.Add(ele as SubTable, new List<Measure>());
                            cual = ele as SubTable;
                        }
                        else
                        {
                            cual = null;
                        }
                    }
                    else if (ele.GetType() == typeof(Measure) && cual != null)
                    {
                        // Children that are neither SubTable nor Measure are skipped without
                        // ending the current subtable's run; for example [A, N, M1] still gives
                        // A→{M1}.
                        _subtablaMedidas[cual].Add(ele as Measure);
                    }
                }
            }

            return subtablasRelegadas;
        }

        /// <summary>
        /// Genera vista lineal de los elementos.
        /// </summary>
        private void GenerarVistaLineal()
        {
            // Detached so clearing and refilling the list raise no SelectionChanged, which would
            // reach SelectionChangedElementLineal for page targets.
            listViewDatos.SelectionChanged -= new SelectionChangedEventHandler(listViewDatos_SelectionChanged);
            listViewDatos.Items.Clear();
            _subtablaMedidas.Clear();

            IEnumerable<GiocondaElement> lista;

            // The switch is on the full type name. Most cases keep only elements whose
            // GuidProjection equals _guidProjection; image, text, text box and image-type elements
            // are taken from the whole model.
            switch (_typeElement.FullName)
            {
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Table":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<Table>().Where(e => e.GuidProjection == this._guidProjection).OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Sketch":

                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<Sketch>().Where(e => e.GuidProjection == this._guidProjection).OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.ImageElement":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<ImageElement>().OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextElement":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<TextElement>().OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextBoxElement":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<TextBoxElement>().OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewImageType":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<NewImageType>().OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Measure":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<Measure>().Where(e => e.GuidProjection == this._guidProjection).OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewDistinctivePoint":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<NewDistinctivePoint>().Where(e => e.GuidProjection == this._guidProjection).OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewStructure":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<NewStructure>().Where(e => e.GuidProjection == this._guidProjection).OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Cephalometry":
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.BaseCephalometry":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<BaseCephalometry>().Where(e => e.GuidProjection == this._guidProjection).OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report":

                    // Reports are filtered by projection, as in the hierarchical view.
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetCurrentReports().Where(e => e.Projection.Guid == this._guidProjection).OfType<GiocondaElement>();

                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Page":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<Page>().Where(e => e.GuidProjection == this._guidProjection).OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.SubTable":
                    // Every table of the projection is scanned with AsociarMedidas_Subtablas,
                    // which both yields the subtables and fills _subtablaMedidas for
                    // OcultarImportacion; the map was cleared above, so each subtable appears
                    // once.
                    var tablasPertenecientes = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<Table>().Where(e => e.GuidProjection == this._guidProjection).OfType<GiocondaElement>();

                    List<GiocondaElement> elementosRelegados = new List<GiocondaElement>();

                    foreach (var ele in tablasPertenecientes)
                    {
                        elementosRelegados.AddRange(this.AsociarMedidas_Subtablas(ele as Table));
                    }

                    lista = elementosRelegados.AsQueryable();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.ReferenceLineDraw":
                    // Draw types are reduced to one entry per underlying element: grouped by
                    // GuideLine, NewStructure or Measure, keeping the first draw of each group.
                    // For example, three MeasureDraws of one measure on different sketches are
                    // listed once.
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<ReferenceLineDraw>().Where(e => e.GuidProjection == this._guidProjection).GroupBy(e => e.GuideLine).Select(e => e.FirstOrDefault()).OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.StructureDraw":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<StructureDraw>().Where(e => e.NewStructure.GuidProjection == this._guidProjection).GroupBy(e => e.NewStructure).Select(e => e.FirstOrDefault()).OfType<GiocondaElement>();
                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.MeasureDraw":
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<MeasureDraw>().Where(e => e.Measure.GuidProjection == this._guidProjection).GroupBy(e => e.Measure).Select(e => e.FirstOrDefault()).OfType<GiocondaElement>();
                    break;
                default:
                    // Any other type falls back to all current reports, without projection
                    // filtering.
                    lista = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetCurrentReports().OfType<GiocondaElement>();
                    break;
            }

            // Sorted by Name; the Contains check skips an element equal to one already added, so
            // each appears once.
            foreach (var ele in lista.OrderBy(e => e.Name))
            {
                if (!listViewDatos.Items.Contains(ele))
                {
                    this.listViewDatos.Items.Add(ele);
                }
            }

            // The list starts with no selection, and this reset happens before the handler is
            // reattached so it is not reported.
            this.listViewDatos.SelectedItems.Clear();
            this.listViewDatos.SelectionChanged += new SelectionChangedEventHandler(listViewDatos_SelectionChanged);
        }

        /// <summary>
        /// Genera vista asociativa de los elementos.
        /// </summary>
        private void GenerarVistaAsociativa()
        {
            // Built like the hierarchical tree but grouped by distinctive point: each point of the
            // projection becomes a root whose children are the measures, structures or guide lines
            // that depend on it. _subtablaMedidas is not touched because no subtables are listed
            // here.
            arbolImportacion.SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(arbolImportacion_SelectedItemChanged);
            arbolImportacion.Items.Clear();
            _giocondosElementos.Clear();

            // Each dictionary maps an element to the distinctive points it depends on, obtained
            // through GetDependants; only the one matching _typeElement is filled.
            var diccionarioDots = new Dictionary<Measure, List<NewDistinctivePoint>>();
            var diccionarioDotsEstructure = new Dictionary<NewStructure, List<NewDistinctivePoint>>();
            var diccionarioDotsGuideLine = new Dictionary<NewGuideLine, List<NewDistinctivePoint>>();

            switch (_typeElement.FullName)
            {
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.StructureDraw":
                    foreach (var newStructure in Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().NewStructures.Where(e => e.GuidProjection == this._guidProjection))
                    {
                        diccionarioDotsEstructure.Add(newStructure, newStructure.GetDependants<NewDistinctivePoint>());
                    }

                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Measure":
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.MeasureDraw":
                    // Measure and MeasureDraw targets both list measures, which the selection
                    // handler accepts for either.
                    foreach (var newMeasure in Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().Measures.Where(e => e.GuidProjection == this._guidProjection))
                    {
                        diccionarioDots.Add(newMeasure, newMeasure.GetDependants<NewDistinctivePoint>());
                    }

                    break;
                case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.ReferenceLineDraw":

                    // Guide lines are taken from all model elements of exact type NewGuideLine;
                    // only their dependent points are filtered by projection, so a guide line with
                    // no point in this projection ends up under no root.
                    foreach (NewGuideLine newGuideLine in Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GiocondaElements.Where(e => e.GetType() == typeof(NewGuideLine)))
                    {
                        diccionarioDotsGuideLine.Add(newGuideLine, newGuideLine.GetDependants<NewDistinctivePoint>().Where(e => e.GuidProjection == this._guidProjection).ToList());
                    }

                    break;
            }

            // Roots are all distinctive points of the projection, sorted by name. For example, a
            // measure depending on points S, N and A is listed under each of those three roots.
            var listaDots = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetElements<NewDistinctivePoint>().Where(e => e.GuidProjection == this._guidProjection).OrderBy(e => e.Name);

            // Reset for every point; it stays true until a child is added, and a point left
            // without children is removed from the tree.
            bool eseEleNoExisteEnElimportacion = true;

            foreach (var dot in listaDots)
            {
                eseEleNoExisteEnElimportacion = true;

                var itemDot = new TreeViewItem();

                itemDot.Header = dot;
                itemDot.IsSelected = false;
                itemDot.Focusable = false;

                this.arbolImportacion.Items.Add(itemDot);
                itemDot.Style = this.Resources["TreeViewItemStyleKey"] as Style;

                switch (_typeElement.FullName)
                {
                    case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.MeasureDraw":
                    case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Measure":

                        foreach (KeyValuePair<Measure, List<NewDistinctivePoint>> objetoImportacion in diccionarioDots.OrderBy(e => e.Key.Name))
                        {
                            if (objetoImportacion.Value.Contains(dot))
                            {
                                // Children are deduplicated by Name, so of two measures with the
                                // same Name under one point only the first in name order is shown.
                                if (itemDot.Items.OfType<Measure>().FirstOrDefault(e => e.Name == objetoImportacion.Key.Name) == null)
                                {
                                    itemDot.Items.Add(objetoImportacion.Key);

                                    eseEleNoExisteEnElimportacion = false;
                                }
                            }
                        }

                        if (eseEleNoExisteEnElimportacion)
                        {
                            this.arbolImportacion.Items.Remove(itemDot);
                        }

                        break;
                    case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.StructureDraw":

                        foreach (KeyValuePair<NewStructure, List<NewDistinctivePoint>> objetoImportacion in diccionarioDotsEstructure.OrderBy(e => e.Key.Name))
                        {
                            if (objetoImportacion.Value.Contains(dot))
                            {
                                // Structures under a point are deduplicated by Name in the same
                                // way.
                                if (itemDot.Items.OfType<NewStructure>().FirstOrDefault(e => e.Name == objetoImportacion.Key.Name) == null)
                                {
                                    itemDot.Items.Add(objetoImportacion.Key);

                                    eseEleNoExisteEnElimportacion = false;
                                }
                            }
                        }

                        if (eseEleNoExisteEnElimportacion)
                        {
                            this.arbolImportacion.Items.Remove(itemDot);
                        }

                        break;
                    case "Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.ReferenceLineDraw":

                        foreach (KeyValuePair<NewGuideLine, List<NewDistinctivePoint>> objetoImportacion in diccionarioDotsGuideLine.OrderBy(e => e.Key.Name))
                        {
                            if (objetoImportacion.Value.Contains(dot))
                            {
                                // Guide lines under a point are deduplicated by Name in the same
                                // way.
                                if (itemDot.Items.OfType<NewGuideLine>().FirstOrDefault(e => e.Name == objetoImportacion.Key.Name) == null)
                                {
                                    itemDot.Items.Add(objetoImportacion.Key);

                                    eseEleNoExisteEnElimportacion = false;
                                }
                            }
                        }

                        if (eseEleNoExisteEnElimportacion)
                        {
                            this.arbolImportacion.Items.Remove(itemDot);
                        }

                        break;
                }
            }

            // Reattached only after the whole tree is built, as in GenerarVistaJerarquica.
            this.arbolImportacion.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(arbolImportacion_SelectedItemChanged);
        }

        /// <summary>
        /// Se activa la seleccion en modo multiple.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panelDataTemplateItems_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Toggles the list selection by hand: releasing the left button on an item adds it to
            // SelectedItems if absent and removes it if present. The DockPanel's TemplatedParent
            // is the ListBoxItem container, whose DataContext is the listed element.
            var panel = sender as DockPanel;
            var element = (ListBoxItem)panel.TemplatedParent;

            var currentDataContext = element.DataContext;

            if (this.listViewDatos.SelectedItems.Contains(currentDataContext))
            {
                this.listViewDatos.SelectedItems.Remove(currentDataContext);
            }
            else
            {
                this.listViewDatos.SelectedItems.Add(currentDataContext);
            }
        }

        /// <summary>
        /// Detecta el cambio de seleccion en vista lineal.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewDatos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only page targets report list selection changes; for other types the list selection
            // is read only when a button is pressed.
            if (_typeElement.FullName == typeof(Page).FullName)
            {
                var listEventHandler = SelectionChangedElementLineal;
                // One page is reported per change: the page just added, or after a removal the
                // last entry still in SelectedItems, or (null, true) when none is left. For
                // example, select P1 then P2 → P2; deselect P2 → P1; deselect P1 → (null, true).
                if (((ListBox)sender).SelectedItems.Count > 0)
                {
                    if (e.AddedItems.Count > 0)
                    {
                        if (listEventHandler != null)
                        {
                            listEventHandler.Invoke(((Page)e.AddedItems[0]), false);
                        }
                    }
                    else
                    {
                        if (listEventHandler != null)
                        {
                            listEventHandler.Invoke((Page)((ListBox)sender).SelectedItems[((ListBox)sender).SelectedItems.Count - 1], false);
                        }
                    }
                }
                else
                {
                    if (listEventHandler != null)
                    {
                        listEventHandler.Invoke(null, true);
                    }
                }
            }

            // Marked handled so the routed SelectionChanged does not bubble on to parent
            // selectors.
            e.Handled = true;
        }

        /// <summary>
        /// Al entrar un elemento iluminamos sus estructuras.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Measure_MouseEnter(object sender, MouseEventArgs e)
        {
            // The handler sits on the ListBoxItem of the item template, whose DataContext is the
            // listed element. A measure comes directly or from a MeasureDraw; a reference line
            // comes from a ReferenceLineDraw or, for a NewGuideLine, from a new ReferenceLineDraw
            // wrapped around it.
            var lstItem = sender as ListBoxItem;
            Measure measureObject = null;
            ReferenceLineDraw referenceLineDraw = null;

            if (lstItem.DataContext is Measure)
            {
                measureObject = lstItem.DataContext as Measure;
            }
            else if (lstItem.DataContext is MeasureDraw)
            {
                measureObject = (lstItem.DataContext as MeasureDraw).Measure;
            }
            else if (lstItem.DataContext is ReferenceLineDraw)
            {
                referenceLineDraw = lstItem.DataContext as ReferenceLineDraw;
            }
            else if (lstItem.DataContext is NewGuideLine)
            {
                referenceLineDraw = new ReferenceLineDraw(lstItem.DataContext as NewGuideLine);
            }

            if (measureObject != null)
            {
                // The tooltip is set only for measures and rebuilt on every entry from the
                // measure's current norms.
                lstItem.ToolTip = CrearTooltipMeasure(measureObject);
                IluminateMeasure(measureObject, true);
            }

            // Called even with null, so that _previousIluminatedReferencelinedraw records the line
            // now lit, or none.
            IluminateReferenceLineDraw(referenceLineDraw, true);
        }

        /// <summary>
        /// Al salir de un elemento dejamos de iluminar sus estructuras.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Measure_MouseLeave(object sender, MouseEventArgs e)
        {
            // Mirrors Measure_MouseEnter to find what to switch off; IluminateMeasure ignores
            // null, and IluminateReferenceLineDraw with null only clears the remembered line.
            var lstItem = sender as ListBoxItem;
            Measure measureObject = null;
            ReferenceLineDraw referenceLineDraw = null;

            if (lstItem.DataContext is Measure)
            {
                measureObject = lstItem.DataContext as Measure;
            }
            else if (lstItem.DataContext is MeasureDraw)
            {
                measureObject = (lstItem.DataContext as MeasureDraw).Measure;
            }
            else if (lstItem.DataContext is ReferenceLineDraw)
            {
                referenceLineDraw = lstItem.DataContext as ReferenceLineDraw;
            }
            else if (lstItem.DataContext is NewGuideLine)
            {
                referenceLineDraw = new ReferenceLineDraw(lstItem.DataContext as NewGuideLine);
            }

            IluminateMeasure(measureObject, false);
            IluminateReferenceLineDraw(referenceLineDraw, false);
        }

        /// <summary>
        /// Iluminacion de la medida.
        /// </summary>
        /// <param name="measure">Measure.</param>
        private void IluminateMeasure(Measure measure, bool iluminate)
        {
            // Only measures with a Calculus are forwarded; others are never lit or unlit.
            if (measure != null)
            {
                if (measure.Calculus != null)
                {
                    onIluminationAssociateDraw(measure, iluminate);
                }
            }
        }

        /// <summary>
        /// Ilumimacion de la Linea del Dibujo de la medida.
        /// </summary>
        /// <param name="referenceLineDraw">ReferenceLineDraw.</param>
        private void IluminateReferenceLineDraw(ReferenceLineDraw referenceLineDraw, bool iluminate)
        {
            // Remembers the argument, null included, as the currently lit line;
            // arbolImportacion_MouseMove compares against it.
            if (referenceLineDraw != null)
            {
                onIluminationAssociateReferenceLineDraw(referenceLineDraw, iluminate);
            }

            _previousIluminatedReferencelinedraw = referenceLineDraw;
        }

        /// <summary>
        /// Actualiza el tooltip mientras se recorre el mouse en las medidas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void arbolImportacion_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs on every mouse move over the tree: finds the hovered node's header, its
            // TreeViewItem, and then the measure or reference line the node stands for.
            FrameworkElement element = GetElementMouseOverTreeView();

            TreeViewItem treeViewItem = element == null ? null : ((FrameworkElement)element.TemplatedParent) as TreeViewItem;

            Measure measure = null;
            ReferenceLineDraw matchingReferneceLinedraw = null;

            if (treeViewItem != null)
            {
                // For generated containers DataContext is the model element the node shows, so
                // leaves resolve to their element here.
                if (treeViewItem.DataContext is Measure)
                {
                    measure = treeViewItem.DataContext as Measure;
                }
                else if (treeViewItem.DataContext is MeasureDraw)
                {
                    measure = (treeViewItem.DataContext as MeasureDraw).Measure;
                }
                else if (treeViewItem.DataContext is ReferenceLineDraw)
                {
                    matchingReferneceLinedraw = treeViewItem.DataContext as ReferenceLineDraw;
                }
                else if (treeViewItem.DataContext is NewGuideLine)
                {
                    matchingReferneceLinedraw = new ReferenceLineDraw(treeViewItem.DataContext as NewGuideLine);
                }

                if (measure != null)
                {
                    // Rebuilt on every move over a measure, so it always reflects the current
                    // norms.
                    treeViewItem.ToolTip = CrearTooltipMeasure(measure);
                }
            }

            // Lighting changes only when the hovered measure changes: the old one is switched off
            // before the new one is switched on, and moving off all measures (measure null) just
            // switches the old one off.
            if (_previousIluminated != measure)
            {
                IluminateMeasure(_previousIluminated, false);
                IluminateMeasure(measure, true);

                _previousIluminated = measure;
            }

            // Order matters: the off call stores the old line as remembered, then the on call
            // overwrites it, so afterwards the new line, or null, is the remembered one.
            if (_previousIluminatedReferencelinedraw != matchingReferneceLinedraw)
            {
                IluminateReferenceLineDraw(_previousIluminatedReferencelinedraw, false);
                IluminateReferenceLineDraw(matchingReferneceLinedraw, true);
            }
        }

        /// <summary>
        /// Crea el tooltip de la medida.
        /// </summary>
        /// <param name="measure"></param>
        /// <returns></returns>
        private string CrearTooltipMeasure(Measure measure)
        {
            // The text is a header line with both deviations, "*" standing for null, followed by
            // one line per norm.
            var tooltip = "";

            var normas = measure.Norms;

            var desNeg = measure.DesviacionNegativa == null ? "*" : measure.DesviacionNegativa;
            var desPos = measure.DesviacionPositiva == null ? "*" : measure.DesviacionPositiva;

            // Example: a positive deviation of 2 and a null negative one give "Desviación positiva
            // = 2  Desviación Negativa = *" followed by a newline.
            tooltip = "Desviación positiva = " + desPos + "  Desviación Negativa = " + desNeg + "\n";

            foreach (var norma in normas)
            {
                // Null age, race, sex or deviation print as "*"; StandardValue is always printed
                // as is.
                var age = norma.Age == null ? "*" : norma.Age.ToString();
                var race = norma.NewRace == null ? "*" : norma.NewRace.ToString();
                var sex = norma.NewSex == null ? "*" : norma.NewSex.ToString();
                var dev = norma.Deviation == null ? "*" : norma.Deviation.ToString();
                var vstand = norma.StandardValue.ToString();
                tooltip = tooltip + " --> Edad=" + age + "  Raza=" + race + "  Sexo=" + sex + "  Desviación=" + dev + "  Valor Estandar=" + vstand;

                // A newline separates norms but is not added after the last; with no norms the
                // tooltip ends with the header's newline.
                if (norma != normas.Last())
                {
                    tooltip += "\n";
                }
            }

            return tooltip;
        }

        #region PUBLIC METHODS

        /// <summary>
        /// Inicializa el control para el tipo de elemento y la proyección indicados.
        /// </summary>
        public void Initialize(Guid guidProjeccion, Type typeElement, bool isMultiselect)
        {
            // The fields are stored before validation, so a rejected call still leaves the new
            // type and projection in place.
            this._typeElement = typeElement;
            this._guidProjection = guidProjeccion;
            // Checking the radio in code does not raise its Click, so the view is built explicitly
            // at the end.
            this.Jerarquica.IsChecked = true;

            if (this._typeElement == null)
            {
                throw new Exception("Siempre se tiene que exportar algo");
            }

            if (this._typeElement == typeof(Report))
            {
                throw new Exception("No se puede exportar un report entero, para eso se duplica el report");
            }

            // The associative option is offered only for ReferenceLineDraw, Measure and
            // MeasureDraw targets; for all others its radio button is collapsed.
            if (typeElement == typeof(ReferenceLineDraw) || typeElement == typeof(Measure) || typeElement == typeof(MeasureDraw))
            {
                this.Asociativa.Visibility = Visibility.Visible;
            }
            else
            {
                this.Asociativa.Visibility = Visibility.Collapsed;
            }

            // The hierarchical view is always shown first, and it throws for targets it cannot
            // build.
            this.GenerarVistaJerarquica();
        }

        #endregion
    }
}
