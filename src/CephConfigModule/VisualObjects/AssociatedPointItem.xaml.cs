/*
 * Shows one distinctive point as an icon and a name next to a delete button, and tells its owner
 * about a deletion through the Deleted event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for AssociatedPointItem.xaml
    /// </summary>
    public partial class AssociatedPointItem : UserControl
    {
        #region Attributes

        /// <summary>
        /// Holds the point last assigned through the property, which is what a delete click
        /// reports.
        /// </summary>
        private NewDistinctivePoint _newDistinctivePoint;

        #endregion Attributes

		#region Events

        public event AssociatedPointItemDeletedHandler Deleted; 

		#endregion Events

        #region Constructor
        public AssociatedPointItem()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        public NewDistinctivePoint NewDistinctivePoint
        {
            get { return _newDistinctivePoint; }
            // Assigning a point refreshes the label and the icon at once, so the row always shows
            // the point last assigned.
            set
            {
                _newDistinctivePoint = value;
                Nombre_punto.Text = _newDistinctivePoint.Name;
                ImagenElemento.Source = _newDistinctivePoint.Icon;
            }
        }

        #endregion Properties

        /// <summary>
        /// A click raises Deleted with this control and the current point, so the owner can remove
        /// both the row and the point it stands for.
        /// </summary>
        private void BorrarButton_Click(object sender, RoutedEventArgs e)
        {
            Deleted(this,_newDistinctivePoint);
        }
    }
}
