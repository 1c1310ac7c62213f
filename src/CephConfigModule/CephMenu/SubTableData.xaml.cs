/*
 * Shows one sub-table as a sortable list row whose text box edits the sub-table's Name through a
 * two-way binding, and whose button asks the owner to delete it. The row only reports the request
 * through DeleteSubTable, so removing the row and the sub-table is up to whoever subscribes.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
    using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for SubTableData.xaml
    /// </summary>
    public partial class SubTableData : SortableItem
    {
        /// <summary>
        /// This constructor leaves SubTable null, so a row built this way needs Initialize before
        /// its delete event carries a sub-table.
        /// </summary>
        public SubTableData()
        {
            this.InitializeComponent();
        }
        public SubTableData(SubTable subTable)
        {
            this.InitializeComponent();
            this.Initialize(subTable);
            System.Windows.Data.Binding myBinding = new Binding("Name");
            myBinding.Source = subTable;
            myBinding.Mode = BindingMode.TwoWay;
            this.Name.SetBinding(Zenvidor.Panacea.Gioconda.FenraNix.TextBoxSampled.TextProperty, myBinding);
            // Focus puts the caret in the name box so the user can type the name straight away.
            RoutedEventHandler focusOnLoad = null;
            focusOnLoad = (s, e) => { this.Loaded -= focusOnLoad; this.Name.Focus(); };
            this.Loaded += focusOnLoad;
        }
		
		        /// <summary>
        /// This field contain a subtable.
        /// </summary>
        private SubTable _subTable;

        /// <summary>
        /// Get a subTable.
        /// </summary>
        public SubTable SubTable
        {
            get { return _subTable; }
        }

        /// <summary>
        /// This event occur when the delete button is pressed
        /// </summary>
        public event SubTableDataHandler DeleteSubTable;
        public void onDeleteSubTable()
        {
            // With no subscriber, the delete click does nothing.
            if (DeleteSubTable != null)
            {
                DeleteSubTable(this);
            }
        }

        /// <summary>
        /// Initialize the user control
        /// </summary>
        /// <param name="subTable"></param>
        public void Initialize(SubTable subTable)
        {
            _subTable = subTable;
        }
		
		
        private void BorrarSubTable_Click(object sender, RoutedEventArgs e)
        {
            onDeleteSubTable();
        }
    }
}
