/*
 * Hosts the table list of one cephalometry. Initialize fills an editable combo box from the
 * cephalometry's tables, and each selection builds a fresh TableData that is shown in the lower
 * border. Events raised by that TableData are re-raised as this control's own events, so outer
 * code subscribes once here instead of to every TableData that selection creates. Measure and
 * subtable calls from outside go to whichever TableData is current. Initialize must run before the
 * add button or AddTable is used, because both write to the list it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{

    /// <summary>
    /// Interaction logic for TablesData.xaml
    /// </summary>
    public partial class TablesData : UserControl
    {
        /// <summary>
        /// Set by Initialize; the add button reads its projection guid and name for each new table.
        /// </summary>
        private BaseCephalometry _ceph;
        /// <summary>
        /// The list read from ceph.Tables; AddTable and DeleteTable change this list object.
        /// </summary>
        private List<Table> _tables;

        public TablesData()
        {
            InitializeComponent();
        }

        public TablesData(BaseCephalometry ceph):this()
        {
            Initialize(ceph);
        }

        /// <summary>
        /// The TableData placed in the border by the selection handler, or null when no table is
        /// selected.
        /// </summary>
        public TableData SelectedTableData
        {
            get
            {
                return (TableData)TableDataContainer.Child;
            }
        }

        /// <summary>
        /// Needs a selected table: with none, SelectedTableData is null and this getter throws.
        /// </summary>
        public Measure SelectedMeasure
        {
            get { return SelectedTableData.SelectedMeasure; }
        }

        public event TableHandler EraseTable;
        /// <summary>
        /// Asks subscribers whether the table may be erased; with no subscriber the answer is
        /// false, and with several the last handler's result wins.
        /// </summary>
        public bool onEraseTable(Table table)
        {
            bool toReturn = false;
            var eraseHandler = EraseTable;
            if (eraseHandler != null)
            {
                toReturn = eraseHandler(table);
            }
            return toReturn;
        }

        public event AssociateDrawHandler DeleteMeasureTable;
        public void onDeleteMeasure(MeasureData measureData)
        {
            var handler = DeleteMeasureTable;
            if (handler != null)
            {
                handler(measureData);
            }
        }

        public event TablesDataHandler AssociateDraw;
        public void onAssociateDraw()
        {
            var handler = AssociateDraw;
            if (handler != null)
            {
                handler(this);
            }
        }

        public event MeasureDataHandler ViewProperitesDraw;
        public void onViewProperitesDraw(MeasureData measureData)
        {
            var handler = ViewProperitesDraw;
            if (handler != null)
            {
                handler(measureData);
            }
        }

        public event IluminateMeasureHandler IluminationDraw;
        public MeasureDraw onIluminateDraw(Measure measure, bool isSelected)
        {
            MeasureDraw toReturn = null;
            var handler = IluminationDraw;
            if (handler != null)
            {
                toReturn = handler(measure, isSelected);
            }
            return toReturn;
        }

        public event DeleteSketchMeasureHandler DeleteMeasureSkecth;
        public void onDeleteMeasureSkecth(Measure measure)
        {
            var handler = DeleteMeasureSkecth;
            if (handler != null)
            {
                handler(measure);
            }
        }

        public event ImportHandler Importar;
        public void onImportar(Type type)
        {
            var handler = Importar;
            if (handler != null)
            {
                handler(type);
            }
        }

        public void Initialize(BaseCephalometry ceph)
        {
            _ceph = ceph;
            _tables = ceph.Tables;

            // A null or empty list leaves the combo box empty, and no TableData is built.
            if (_tables != null && _tables.Any())
            {
                foreach (var table in _tables)
                {
                    ComboBoxContainer.Items.Add(table);
                }

                // Setting the index raises SelectionChanged, which builds the TableData for the
                // first table.
                ComboBoxContainer.SelectedIndex = 0;
            }
        }

        public void AddMeasure(Measure measure)
        {
            if (SelectedTableData != null)
            {
                SelectedTableData.AddMeasure(measure);
            }
        }

        /// <summary>
        /// Like AddMeasure, does nothing when no table is selected; isAsociateMeasure is passed on
        /// unchanged.
        /// </summary>
        public void RemoveMeasure(Measure measure, bool isAsociateMeasure = false)
        {
            if (SelectedTableData != null)
            {
                SelectedTableData.RemoveMeasure(measure, isAsociateMeasure);
            }
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // The new table takes the cephalometry's projection guid and name; AddTable then
            // selects it.
            var table = new Table(_ceph.GuidProjection, _ceph.Name);
            AddTable(table);
        }

        internal void AddTable(Table table)
        {
            _tables.Add(table);
            ComboBoxContainer.Items.Add(table);
            // Selecting the new item raises SelectionChanged, so the new table's TableData
            // replaces the one shown.
            ComboBoxContainer.SelectedItem = table;

        }

        internal void AddSubTable(SubTable subtable)
        {
            if (SelectedTableData != null)
            {
                SelectedTableData.AddSubtable(subtable);
            }
        }

        private void ComboBoxContainer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each selection builds a new TableData and wires its events to the forwarders below;
            // the previous one is simply replaced in the border.
            if (ComboBoxContainer.SelectedItem != null)
            {
                var newTableData = new TableData((Table)ComboBoxContainer.SelectedItem);
                newTableData.AssociateDraw += newTableData_AssociateDraw;
                newTableData.ViewPropiertiesDraw += newTableData_ViewPropiertiesDraw;
                newTableData.IluminationDraw += newTableData_IluminationDraw;
                newTableData.Importar += newTableData_Importar;
                newTableData.DeleteMeasureTable += newTableData_DeleteMeasureTable;
                TableDataContainer.Child = newTableData;
            }
            else
            {
                TableDataContainer.Child = null;
            }

            // Marks the routed event handled so it does not bubble further up to parent controls.
            e.Handled = true;
        }

        /// <summary>
        /// These forwarders re-raise the current TableData's events through this control's own
        /// events.
        /// </summary>
        void newTableData_DeleteMeasureTable(MeasureData sender)
        {
            onDeleteMeasure(sender);
        }

        void newTableData_ViewPropiertiesDraw(MeasureData sender)
        {
            onViewProperitesDraw(sender);
        }

        MeasureDraw newTableData_IluminationDraw(Measure sender, bool isSelected)
        {
            return onIluminateDraw(sender, isSelected);
        }

        void newTableData_Importar(Type type)
        {
            onImportar(type);
        }

        /// <summary>
        /// Passes this control, not the TableData, to AssociateDraw subscribers.
        /// </summary>
        void newTableData_AssociateDraw(TableData sender)
        {
            onAssociateDraw();
        }

        private bool ComboBoxContainer_DeletedItem(object sender, object deletedItem)
        {
            // A deleted item that is not a Table reaches subscribers as null; the bool result goes
            // back to the combo box.
            return onEraseTable(deletedItem as Table);

        }

        internal void DeleteTable(Table table)
        {
            _tables.Remove(table);
        }

        private void ImportarTableButton_Click(object sender, RoutedEventArgs e)
        {
            // Sends the import request through the same Importar event that the TableData
            // forwarders use.
            onImportar(typeof(Table));
        }

        internal void DeleteMeasure(MeasureData measure)
        {
            // Expects a table to be selected; SelectedTableData is used here without a null check.
            SelectedTableData.DeleteMeasure(measure);
        }
    }
}
