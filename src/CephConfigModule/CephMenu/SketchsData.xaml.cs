/*
 * Hosts the drawings of one cephalometry in an editable combo box and shows the selected drawing's
 * editor, a SketchData, in a container below it. Every selection change builds a fresh SketchData,
 * wires its events back through this control and initializes it, so most internal calls just
 * forward to whichever editor is current. The static _lastInstance lets other code read the
 * table/drawing/both choice through SelectedCreation. Initialize must run before the add, delete
 * or forwarding methods, because they use the sketch list and the current editor it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu {
    /// <summary>
    /// Interaction logic for SketchsData.xaml
    /// </summary>
    public sealed partial class SketchsData : UserControl {
        private BaseCephalometry _ceph;
        /// <summary>
        /// Set by every constructor, so it always points to the most recently built panel, not
        /// necessarily the visible one.
        /// </summary>
        internal static SketchsData _lastInstance;

        /// <summary>
        /// Reads the radio buttons of the last built panel, so one must have been constructed
        /// first. Table wins over Sketch, and anything else, including a null IsChecked, gives
        /// Both.
        /// </summary>
        public static SketchData.SelectedCreationType SelectedCreation {
            get {

                SketchData.SelectedCreationType selectedCreation;
                if (_lastInstance.RadioButtonCalculo.IsChecked.HasValue && _lastInstance.RadioButtonCalculo.IsChecked.Value) {
                    selectedCreation = SketchData.SelectedCreationType.Table;
                }
                else if (_lastInstance.RadioButtonDibujo.IsChecked.HasValue && _lastInstance.RadioButtonDibujo.IsChecked.Value) {
                    selectedCreation = SketchData.SelectedCreationType.Sketch;
                }
                else {
                    selectedCreation = SketchData.SelectedCreationType.Both;
                }

                return selectedCreation;
            }
        }

        /// <summary>
        /// Leaves the panel empty; Initialize must be called later before the sketch list is used.
        /// </summary>
        public SketchsData()
            : this(null) {

        }

        public SketchsData(BaseCephalometry ceph) {
            // Registered before InitializeComponent, so SelectedCreation already sees this
            // instance while the XAML loads.
            _lastInstance = this;
            InitializeComponent();
            _report = ReportsMenu.EditingReport;
            // For superposition reports the scope radio buttons are hidden, but they still keep
            // their layout space, and the choice stays at whatever Initialize set.
            if (_report.IsSuperPosition) {
                DibujoCuadroAmbito.Visibility = Visibility.Hidden;
            }
            if (ceph != null) {
                this.Initialize(ceph);
            }
        }

        /// <summary>
        /// The sketch currently chosen in the combo box, or null when nothing is selected.
        /// </summary>
        public Sketch SelectedSketch {
            get {
                return (Sketch)this.ComboBoxContainer.SelectedItem;
            }
        }
        /// <summary>
        /// Null when no drawing is shown; every forwarding method below relies on this value.
        /// </summary>
        public SketchData SelectedSketchData {
            get {
                return (SketchData)this.SketchDataContainer.Child;
            }
        }


        public event ShowPropiertiesMenuHandler ShowPropiertiesMenu;
        /// <summary>
        /// Returns false when nobody is subscribed, otherwise whatever the handler answers.
        /// </summary>
        private bool OnShowPropiertiesMenu(GiocondaElement giocondaElement, bool isNew) {
            var dele = this.ShowPropiertiesMenu;
            bool res = false;
            if (dele != null) {
                res = dele(giocondaElement, isNew);
            }
            return res;
        }

        public event MeasureInTableHandler MeasureInTable;
        public event MeasureInTableHandler MeasureOutTable;

        public event PropertiesMenus.CancelHandler CancelProperties;
        private void OnCancelProperties(PropertiesMenus.GenericMenu sender) {
            var dele = this.CancelProperties;
            if (dele != null) {
                dele(sender);
            }
        }

        #region Importar
        public event ImportHandler Importar;
        private void OnImportar(Type type) {
            var dele = this.Importar;
            if (dele != null) {
                dele(type);
            }
        }
        #endregion

        /// <summary>
        /// Keeps a reference to the cephalometry's own list, so adding or deleting here changes
        /// ceph.Sketches as well. Setting SelectedIndex to 0 fires SelectionChanged, which builds
        /// the editor for the first drawing; with a null or empty list nothing is selected and no
        /// editor exists.
        /// </summary>
        public void Initialize(BaseCephalometry ceph) {
            this._ceph = ceph;
            this._skecths = ceph.Sketches;
            if (this._skecths != null && this._skecths.Any()) {
                foreach (var sketch in _skecths) {
                    ComboBoxContainer.Items.Add(sketch);

                }
                ComboBoxContainer.SelectedIndex = 0;
            }
            RadioButtonAmbos.IsChecked = true;
        }

        #region boton añadir
        private void Button_Click(object sender, RoutedEventArgs e) {
            // New drawings take the projection and name of the current cephalometry.
            Sketch sketch = new Sketch(_ceph.GuidProjection, _ceph.Name);
            this.AddSketch(sketch);
            // Sends a null sender to CancelProperties listeners, so any open properties menu is
            // cancelled after adding.
            OnCancelProperties(null);
        }
        #endregion


        private void ComboBoxContainer_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (ComboBoxContainer.SelectedItem != null) {
                // A new editor is created on every selection, so state inside the previous
                // SketchData is dropped along with it.
                SketchData newSketchData = new SketchData((Sketch)ComboBoxContainer.SelectedItem);
                newSketchData.ShowPropiertiesMenu += OnShowPropiertiesMenu;
                // Adding this control's own events subscribes the handlers attached at this
                // moment; handlers added to MeasureInTable or MeasureOutTable later are not
                // forwarded to the editor.
                newSketchData.MeasureInTable += MeasureInTable;
                newSketchData.MeasureOutTable += MeasureOutTable;
                newSketchData.CancelProperties += newSketchData_CancelProperties;
                newSketchData.Importar += newSketchData_Importar;
                // The editor is placed in the container before Initialize, so it is already in the
                // visual tree while it loads the drawing.
                this.SketchDataContainer.Child = newSketchData;
                newSketchData.Initialize((Sketch)ComboBoxContainer.SelectedItem);
            }
            else {
                SketchDataContainer.Child = null;
            }
            // Stops the routed SelectionChanged from bubbling up to any parent selector.
            e.Handled = true;
        }

        private void newSketchData_Importar(Type type) {
            this.OnImportar(type);
        }

        private void newSketchData_CancelProperties(GenericMenu sender) {
            OnCancelProperties(sender);
        }

        /// <summary>
        /// With no drawing shown, the two actions that need one show a message instead; every other
        /// hide result is ignored.
        /// </summary>
        public void HideProperties(PropertiesMenus.GenericMenu sender, GiocondaElement giocondaElement, PropertiesMenus.GenericMenu.HideResult hideResult) {
            if (SketchDataContainer.Child != null) {
                ((SketchData)SketchDataContainer.Child).HideProperties(sender, giocondaElement, hideResult);
            }
            else {
                if (hideResult == PropertiesMenus.GenericMenu.HideResult.AddMeasureToSketch) {
                    CustomMessage.Show("Añadir medida al dibujo", "Para añadir una medida al dibujo es necesario tener un dibujo, Añada un nuevo dibujo y vuelve a repetir la acción");
                }
                else if (hideResult == PropertiesMenus.GenericMenu.HideResult.Eliminar) {
                    CustomMessage.Show("Eliminar medida", "No exixte dibujo, para eliminar la medida eliminela directamente de la tabla");
                }
            }
        }

        /// <summary>
        /// Returns null when no drawing is shown, otherwise the draw the editor highlighted for the
        /// measure.
        /// </summary>
        internal MeasureDraw IluminateMeasureDraw(Measure measure, bool isSelected, bool isCloseProperties) {
            if (SelectedSketchData != null) {
                return this.SelectedSketchData.IluminateMeasureDraw(measure, isSelected, isCloseProperties); ;
            }
            return null;
        }
        internal void IluminationReferenceLineDraw(ReferenceLineDraw sender, bool isSelected) {
            if (SelectedSketchData != null) {
                this.SelectedSketchData.IluminationReferenceLineDraw(sender, isSelected);
            }
        }

        public List<Sketch> Skecths {
            get {
                return _skecths;
            }
        }

        /// <summary>
        /// Unlike the two methods below, this one checks for a current editor and warns instead.
        /// </summary>
        internal void AssociatingMeasure(Measure measure) {
            if (this.SketchDataContainer.Child != null) {
                ((SketchData)this.SketchDataContainer.Child).AssociatingMeasure(measure);
            }
            else {
                CustomMessage.Show("Asociar medida", "Para asociar una medida es necesario que exista un dibujo");
            }
        }

        internal void AssociatingCalculus(NewDistinctivePoint newDistinctivePoint) {
            ((SketchData)this.SketchDataContainer.Child).AssociatingCalculus(newDistinctivePoint);
        }

        internal void AssociatingParentStructure(NewDistinctivePoint newDistinctivePoint) {
            ((SketchData)this.SketchDataContainer.Child).AssociatingParentStructure(newDistinctivePoint);
        }

        private readonly Report _report;

        private List<Sketch> _skecths;

        /// <summary>
        /// Clears every draw entity and every structure entity from the example case's active
        /// cephalometry, copying each collection with ToList because items are removed while
        /// looping. The false argument is passed to each removal, and dependants of draws and then
        /// of points are recalculated only once, after all removals. Finally the sketch leaves the
        /// shared list; the method returns true in every case.
        /// </summary>
        private bool ComboBoxContainer_DeletedItem(object sender, object deletedItem) {
            Cargando.MostrarVentanaCargando("Eliminado dibujo...");
            foreach (BoundEntity entity in ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.DrawEntities.ToList()) {
                ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.RemoveDrawEntitiy(entity, false);
            }
            foreach (StructureEntity entity in ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.GetStructureEntities().ToList()) {
                ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.RemoveStructureEntitiy(entity, false);
            }
            ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.CalculateDrawDependants();
            ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.CalculatePointDependants();
            _skecths.Remove(deletedItem as Sketch);
            Cargando.OcultarVentanaCargando();
            return true;
        }

        internal void AddMeasure(Measure measure, bool isOnlyMeasure = true) {
            this.SelectedSketchData.AddMeasure(measure, isOnlyMeasure);
        }
        internal void DeleteMeasure(Measure measure) {
            this.SelectedSketchData.DeleteMeasure(measure);
        }

        internal void AddStructure(StructureDraw structure, bool isSelectedStructure) {
            this.SelectedSketchData.AddStructure(structure, isSelectedStructure);
        }

        internal void AddReferenceLineDraw(ReferenceLineDraw referenceLineDraw) {
            this.SelectedSketchData.AddReferenceLineDraw(referenceLineDraw);
        }

        /// <summary>
        /// Adds to the shared list and the combo box, and selecting the new item fires
        /// SelectionChanged, which builds its editor. The scope is then reset to Both.
        /// </summary>
        internal void AddSketch(Sketch sketch) {
            _skecths.Add(sketch);
            ComboBoxContainer.Items.Add(sketch);
            ComboBoxContainer.SelectedItem = sketch;
            RadioButtonAmbos.IsChecked = true;
        }

        /// <summary>
        /// The owner receives typeof(Sketch) and decides what to import.
        /// </summary>
        private void ImportarDibujoButton_Click(object sender, RoutedEventArgs e) {
            OnImportar(typeof(Sketch));
        }

        internal void SustituirParameter(
            Measure measure, CalculatedParameter parameter) {
            this.SelectedSketchData.SustituirParameter(
                measure, parameter);
        }

        internal void SustituirPunto(
            NewGuideLine guideLine, BasePoint basePoint) {
            this.SelectedSketchData.SustituirPunto(
                guideLine, basePoint);
        }

        internal void AddMeasureToComplexMeasure(StadisticMeasurePropertieDropDownMenu sender) {
            this.SelectedSketchData.AddMeasureToComplexMeasure(sender);
        }

        internal void AssociateDiscadablePoint(PropertiesMenus.DiscardableStructureDropDownMenu discardableStructureDropDownMenu, NewStructure structure) {
            this.SelectedSketchData.AssociateDiscadablePoint(
                discardableStructureDropDownMenu, structure);
        }
    }
}
