/*
 * Edits whether a structure can be discarded and which distinctive points are tied to it.
 * Initialize syncs the Si/No radio buttons to the structure and rebuilds the point list from it.
 * The radio handlers flip IsDiscardable and run Initialize again, and AddPoint appends a point and
 * does the same. Adding is a round trip: the Add button raises AssociatedDiscadablePoint with the
 * structure, and a point only reaches the structure through AddPoint. Deleting an item removes it
 * from both the panel and the structure's list, so the two stay in step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{

    /// <summary>
    /// Propiedades que se utilizan para configurarr modelos de estructuras descartables
    /// </summary>
    public partial class DiscardableStructureDropDownMenu : DropDownMenu
    {
        /// <summary>
        /// Raised by the Add button with the current structure; the panel itself never picks the
        /// point.
        /// </summary>
        public event AssociatedDiscadablePointHandler AssociatedDiscadablePoint;

        void OnAssociatedDiscadablePoint()
        {
            if (AssociatedDiscadablePoint != null)
                AssociatedDiscadablePoint(this, _structure);
        }

        /// <summary>
        /// Guarda la referencia a la estructura descartable sobre la que se está trabajando
        /// </summary>
        NewStructure _structure;
        public DiscardableStructureDropDownMenu()
        {
            Contract.Requires(this != null);
            InitializeComponent();
        }

        /// <summary>
        /// Must run before any handler, since every handler reads or writes _structure.
        /// </summary>
        public void Initialize(NewStructure newStructure)
        {
            Contract.Requires(newStructure != null);
            // Assigned before the IsChecked changes below, because those changes can fire
            // Si_Checked or No_Checked, which read _structure and call back here.
            _structure = newStructure;

            if (newStructure.IsDiscardable)
            {
                // The re-entrant call sets the same values, so no further Checked event fires and
                // the recursion stops after one extra pass.
                Si.IsChecked = true;
                No.IsChecked = false;
                DiscardablePanel.Visibility = System.Windows.Visibility.Visible;
                // Clearing first keeps the list from doubling when Initialize runs again after a
                // toggle or AddPoint.
                AssociatedPointToDiscard.Children.Clear();
                // Items are shown sorted by name; the structure's own list keeps its insertion
                // order.
                foreach (NewDistinctivePoint point in _structure.AssociatedPointToDiscard.OrderBy(e => e.Name))
                {
                    AssociatedPointItem item = new AssociatedPointItem();
                    item.NewDistinctivePoint = point;
                    // Each item reports its own removal through Deleted.
                    item.Deleted += AssociatedPointItemDeleted;
                    AssociatedPointToDiscard.Children.Add(item);
                }
                // A discardable structure opens the menu so its point list can be seen.
                this.IsExpanded = true;
            }
            else
            {
                Si.IsChecked = false;
                No.IsChecked = true;
                DiscardablePanel.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The sender must be the AssociatedPointItem that raised Deleted, or the cast fails; the
        /// item leaves the panel and the point leaves the model together.
        /// </summary>
        public void AssociatedPointItemDeleted(object sender, NewDistinctivePoint point)
        {
            Contract.Requires(sender as AssociatedPointItem != null);
            Contract.Requires(point!= null);
            AssociatedPointToDiscard.Children.Remove((AssociatedPointItem)sender);
            _structure.AssociatedPointToDiscard.Remove(point);
        }

        public override bool Validate()
        {
            return true;
        }

        private void Si_Checked(object sender, RoutedEventArgs e)
        {
            // The model changes first, then Initialize redraws the panel from it.
            _structure.IsDiscardable = true;
            this.Initialize(_structure);
        }

        private void No_Checked(object sender, RoutedEventArgs e)
        {
            _structure.IsDiscardable = false;
            this.Initialize(_structure);
        }

        private void AnadirButton_Click(object sender, RoutedEventArgs e)
        {
            Contract.Requires(AnadirButton != null);
            AssociatedDiscadablePoint(this, _structure);
        }

        internal void AddPoint(NewDistinctivePoint newDistinctivePoint)
        {
            Contract.Requires(newDistinctivePoint != null);

            // A point already in the list is refused with an info message instead of being added
            // twice.
            if (_structure.AssociatedPointToDiscard.Contains(newDistinctivePoint))
            {
                CustomMessage.Show(
                        "Punto ya introducido",
                        "El punto seleccionado ya ha sido asociado a la estructura. No se incluirá de nuevo.",
                        MessageBoxButton.OK,
                        CustomMessageType.Info);
            }
            else
            {
                _structure.AssociatedPointToDiscard.Add(newDistinctivePoint);
                // The whole list is rebuilt rather than one item appended, so the new point lands
                // in name order.
                this.Initialize(_structure);
            }
        }
    }
}
