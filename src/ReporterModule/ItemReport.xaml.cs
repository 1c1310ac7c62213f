/*
 * A list view row that carries the identifier of a report, so a selected item can be traced back
 * to that report.
 */
using System.Windows.Controls;
using System;

namespace Zenvidor.Panacea.Gioconda.ReporterModule
{
    /// <summary>
    /// Interaction logic for ItemReport.xaml
    /// </summary>
    public partial class ItemReport : ListViewItem
    {
        public ItemReport(Guid reportId)
        {
            InitializeComponent();
            ReportId = reportId;
        }

        public Guid ReportId { get; set; }
    }
}
