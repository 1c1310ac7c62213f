/*
 * Shows an element as a plain UserControl, with its name between two copies of its icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for ElementReport.xaml
    /// </summary>
    public partial class ElementReport : UserControl
    {
        #region Constructor

        public ElementReport()
        {
            InitializeComponent();
        } 

        #endregion Constructor        
        
        #region Methods

        /// <summary>
        /// Stores the element and uses its Icon for both images.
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
        /// Setting this directly leaves the display unchanged, because only Initialize updates it.
        /// </summary>
        public GiocondaElement Element
        {
            get;
            set;
        }

        #endregion Properties
    }
}
