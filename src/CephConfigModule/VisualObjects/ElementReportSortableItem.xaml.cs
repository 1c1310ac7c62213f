/*
 * Shows an element as a sortable report row, with its name between two copies of its icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for ElementReportSortableItem.xaml
    /// </summary>
    public partial class ElementReportSortableItem : SortableItem
    {
        #region Constructor

        public ElementReportSortableItem()
        {
            InitializeComponent();
        } 

        #endregion Constructor        
        
        #region Methods

        /// <summary>
        /// Stores the element and paints the same icon on both sides of the name.
        /// </summary>
        public void Initialize(GiocondaElement giocondaElement)
        {
            Element = giocondaElement;
			ImagePrimera.Source = Element.Icon;
			ImageSegunda.Source = Element.Icon;
			Nombre.Content = Element.Name; 
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Setting this directly does not refresh the icons or the name, because only Initialize
        /// does that.
        /// </summary>
        public GiocondaElement Element
        {
            get;
            set;
        }

        #endregion Properties
    }
}
