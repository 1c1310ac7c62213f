/*
 * Shows a table's measurements and subtables as rows in MeasuresPanel, one MeasureData or
 * SubTableData per child, and keeps the table's Children list in step as rows are added, filled or
 * removed. Row requests to associate a drawing, view properties, highlight or delete a measure go
 * out through this control's events, so the owner decides what happens. A pending association
 * stores the requesting row, and the next AddMeasure fills that row instead of adding one. On
 * unload the table's children are rebuilt from the rows in panel order.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu {
    /// <summary>
    /// Interaction logic for TableData.xaml
    /// </summary>
    public partial class TableData : UserControl {
        /// <summary>
        /// Shared by all TableData instances. AddMeasure ignores a measure that matches this value,
        /// so adding the same measure twice in a row adds it once; RemoveMeasure resets it, which
        /// allows that measure to be added again.
        /// </summary>
        public static Measure _lastMeasureImported;

        public TableData() {
            this.InitializeComponent();
        }

        /// <summary>
        /// The row that asked to be associated with a drawing; cleared once AddMeasure has filled
        /// it.
        /// </summary>
        private MeasureData _associatingMeasureData;

        public TableData(Table table) {
            this.InitializeComponent();
            this.Initialize(table);
        }

        private Table _table;
        public Table Table {
            get {
                return _table;
            }
        }

        public string ReportName {
            get {
                return Table.Name;
            }
        }

        /// <summary>
        /// Gives the measure of the row waiting for association, or null when none is pending.
        /// </summary>
        public Measure SelectedMeasure {
            get {
                Measure measure = null;
                if (_associatingMeasureData != null) {
                    measure = _associatingMeasureData.Measure;
                }
                return measure;
            }
        }


        #region associateDraw
        public event TableDataHandler AssociateDraw;
        public void onAssociateDraw() {
            var dele = this.AssociateDraw;
            if (dele != null) {
                dele(this);
            }
        }

        public event MeasuresDataHandler ViewPropiertiesDraw;
        public void onViewPropiertiesDraw(MeasureData measuareData) {
            var dele = this.ViewPropiertiesDraw;
            if (dele != null) {
                dele(measuareData);
            }
        }

        public event IluminateMeasureHandler IluminationDraw;
        public MeasureDraw onIluminationDraw(Measure measuare, bool isSelected) {
            var dele = this.IluminationDraw;
            MeasureDraw res = null;
            if (dele != null) {
                res = dele(measuare, isSelected);
            }
            return res;
        }
        #endregion

        #region Delete AssociationDraw Measure
        public event AssociateDrawHandler DeleteMeasureTable;
        public void onDeleteMeasure(MeasureData measureData) {
            var dele = this.DeleteMeasureTable;
            if (dele != null) {
                dele(measureData);
            }
        }
        #endregion

        #region Importar
        public event ImportHandler Importar;
        public void onImportar(Type type) {
            var dele = this.Importar;
            if (dele != null) {
                dele(type);
            }
        }
        #endregion

        /// <summary>
        /// Each Measure child becomes a row with the same four handlers that AddMeasure wires; any
        /// other child is treated as a subtable. The Unloaded handler is subscribed here, so the
        /// parameterless constructor leaves it unsubscribed until Initialize is called.
        /// </summary>
        public void Initialize(Table table) {
            this._table = table;
            foreach (GiocondaElement tableChild in _table.Children) {
                Measure measure = tableChild as Measure;
                if (measure != null) {
                    MeasureData measureData = new MeasureData(measure);
                    measureData.AssociateDraw += measureData_AssociateDraw;
                    measureData.DeleteMeasure += measureData_DeleteMeasure;
                    measureData.ViewPropertiesMeasure += measureData_ViewPropertiesMeasure;
                    measureData.IluminationDraw += measureData_IluminationAssociateDraw;
                    this.MeasuresPanel.Children.Add(measureData);
                }
                else {
                    SubTable subTable = tableChild as SubTable;
                    SubTableData measureDataTable = new SubTableData(subTable);
                    measureDataTable.DeleteSubTable += measureData_DeleteSubTable;
                    this.MeasuresPanel.Children.Add(measureDataTable);
                }
            }
            this.Unloaded += TableData_Unloaded;
        }

        /// <summary>
        /// Stores the row first so that the owner, reacting to AssociateDraw, can read it through
        /// SelectedMeasure.
        /// </summary>
        void measureData_AssociateDraw(MeasureData sender) {
            this._associatingMeasureData = sender;
            this.onAssociateDraw();
        }

        /// <summary>
        /// Rebuilds Children from the panel, so after unload the table holds exactly the rows that
        /// were shown, in their panel order.
        /// </summary>
        void TableData_Unloaded(object sender, RoutedEventArgs e) {
            _table.Children.Clear();
            foreach (object measureDataObject in MeasuresPanel.Children) {

                MeasureData measureData = measureDataObject as MeasureData;
                if (measureData != null) {
                    _table.Children.Add(measureData.Measure);
                }
                else {
                    SubTableData subTableData = measureDataObject as SubTableData;
                    _table.Children.Add(subTableData.SubTable);
                }
            }
        }

        /// <summary>
        /// With no pending association the measure is appended to the table and a new row is added.
        /// Otherwise the waiting row takes the measure's name and the measure itself, and is marked
        /// as associated. Unlike a new measure, that measure is not added to Children here; the
        /// Unloaded rebuild puts it there.
        /// </summary>
        public void AddMeasure(Measure measure) {
            if (_lastMeasureImported != measure) {
                _lastMeasureImported = measure;
                if (_associatingMeasureData == null) {
                    _table.Children.Add(measure);
                    MeasureData newMeasureData = new MeasureData(measure);
                    newMeasureData.AssociateDraw += measureData_AssociateDraw;
                    newMeasureData.DeleteMeasure += measureData_DeleteMeasure;
                    newMeasureData.ViewPropertiesMeasure += measureData_ViewPropertiesMeasure;
                    newMeasureData.IluminationDraw += measureData_IluminationAssociateDraw;
                    MeasuresPanel.Children.Add(newMeasureData);
                }
                else {
                    _associatingMeasureData.Name.Text = measure.Name;
                    _associatingMeasureData.Measure = measure;
                    _associatingMeasureData.MedidaAsociada();
                    _associatingMeasureData = null;
                }
            }
        }

        void measureData_ViewPropertiesMeasure(MeasureData sender) {
            this.onViewPropiertiesDraw(sender);
        }

        MeasureDraw measureData_IluminationAssociateDraw(Measure sender, bool isSelected) {
            return this.onIluminationDraw(sender, isSelected);
        }

        public void AddSubtable(SubTable subTable) {
            _table.Children.Add(subTable);
            SubTableData measureDataTable = new SubTableData(subTable);
            measureDataTable.DeleteSubTable += measureData_DeleteSubTable;
            MeasuresPanel.Children.Add(measureDataTable);
        }

        /// <summary>
        /// The first row holding the measure either keeps its place with Calculus cleared, when
        /// isAsociateMeasure is true, or is removed. The measure leaves Children in both cases,
        /// even when no row matched.
        /// </summary>
        public void RemoveMeasure(Measure measure, bool isAsociateMeasure = false) {
            var measureData = MeasuresPanel.Children.OfType<MeasureData>().FirstOrDefault(e => e.Measure == measure);
            if (measureData != null) {
                if (isAsociateMeasure) {
                    measureData.Measure.Calculus = null;
                }
                else {
                    MeasuresPanel.Children.Remove(measureData);
                }
            }
            _table.Children.Remove(measure);
            _lastMeasureImported = null;
        }

        /// <summary>
        /// Only raises the event; the row stays until the owner calls DeleteMeasure.
        /// </summary>
        void measureData_DeleteMeasure(MeasureData sender) {
            this.onDeleteMeasure(sender);
        }

        /// <summary>
        /// Removes both the row and its measure from the table.
        /// </summary>
        internal void DeleteMeasure(MeasureData sender) {
            this.MeasuresPanel.Children.Remove(sender);
            _table.Children.Remove(sender.Measure);
        }

        /// <summary>
        /// Subtable deletion is handled here directly, without asking the owner.
        /// </summary>
        void measureData_DeleteSubTable(SubTableData sender) {
            MeasuresPanel.Children.Remove(sender);
            _table.Children.Remove(sender.SubTable);
        }

        /// <summary>
        /// Shared by both add-measure buttons; new measures take the table's projection.
        /// </summary>
        private void AddMeasure_Click(object sender, RoutedEventArgs e) {
            var measure = new Measure(Table.GuidProjection);
            this.AddMeasure(measure);
        }

        /// <summary>
        /// A new subtable is always followed by a new measure, which comes after it in the table
        /// unless an association is pending, in which case that measure fills the waiting row
        /// instead.
        /// </summary>
        private void AddSubtableButton_Click(object sender, RoutedEventArgs e) {
            var subTable = new SubTable(Table.GuidProjection);
            this.AddSubtable(subTable);
            Measure measure = new Measure(Table.GuidProjection);
            this.AddMeasure(measure);
        }

        /// <summary>
        /// Both import buttons share this handler; only ImportMeasureButton asks for a Measure, any
        /// other sender asks for a SubTable.
        /// </summary>
        private void ImportMeasureButton_Click(object sender, RoutedEventArgs e) {
            string tag = ((Button)sender).Name;
            if (tag.Equals("ImportMeasureButton")) {
                this.onImportar(typeof(Measure));
            }
            else {
                this.onImportar(typeof(SubTable));
            }
        }
    }
}
