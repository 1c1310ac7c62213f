/*
 * List entry that carries a page id and an optional report id, and stores both once its XAML
 * layout is built.
 */
using System;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.Editing.SuperpositionTreatments
{
    /// <summary>
    /// Interaction logic for ItemPage.xaml
    /// </summary>
    public partial class ItemPage : ListViewItem
    {
        /// <summary>
        /// Id de la página
        /// </summary>
        public Guid PageId { get; set; }

        /// <summary>
        /// Id del reporte asociado
        /// </summary>
        public Guid? ReportId { get; set; }

        /// <summary>
        /// reportId defaults to null, so a page entry can be created with no linked report.
        /// </summary>
        public ItemPage(Guid pageId, Guid? reportId = null)
        {
            InitializeComponent();
            PageId = pageId;
            ReportId = reportId;
        }
    }
}
