/*
 * A list view row that carries the identifier of a page and, optionally, of the report it belongs
 * to, so a selected item can be traced back to them.
 */
using System.Windows.Controls;
using System;

namespace Zenvidor.Panacea.Gioconda.ReporterModule
{
    /// <summary>
    /// Interaction logic for ItemPage.xaml
    /// </summary>
    public partial class ItemPage : ListViewItem
    {
        public ItemPage(Guid pageId, Guid? reportId = null)
        {
            InitializeComponent();
            PageId = pageId;
            ReportId = reportId;
        }

        public Guid PageId { get; set; }
        public Guid? ReportId { get; set; }
    }
}
