/*
 * List entry that holds the id of one report, which its constructor requires and stores once the
 * XAML layout is built.
 */
using System;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.Editing.SuperpositionTreatments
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

        /// <summary>
        /// Id del reporte asociado
        /// </summary>
        public Guid ReportId { get; set; }
    }
}
