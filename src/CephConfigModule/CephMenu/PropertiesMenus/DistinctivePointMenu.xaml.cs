/*
 * Builds the property panel for a distinctive point. The panel adds its own points dropdown first.
 * The shared GenericMenu setup then appends the dependants dropdown after it. The points
 * dropdown's calculus and parent-structure choices are raised again as this panel's own events,
 * always carrying the panel's point.
 */
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public class DistinctivePointMenu : GenericMenu
    {
        private readonly NewDistinctivePoint _newDistinctivePoint;
        public DistinctivePointMenu(NewDistinctivePoint newDistinctivePoint, bool isNew)
        {
            _newDistinctivePoint = newDistinctivePoint;
            // With no abbreviation the container starts empty, so the points dropdown added below
            // lands at index 0.
            if (_newDistinctivePoint.Abbreviation == "")
            {
                MenuContainer.Children.Clear();
            }
            var distintivePointProperties = new DistinctivePropertiesDropDownMenu();
            distintivePointProperties.Initialize(_newDistinctivePoint);
            distintivePointProperties.SelectCalculus += distintivePointProperties_SelectCalculus;
            distintivePointProperties.SelectParentStructure += distintivePointProperties_SelectParentStructure;
            AddDropDownMenu(distintivePointProperties);
            Initialize(newDistinctivePoint, "Punto Distintivo", isNew);
            // Initialize has just appended the dependants dropdown at index 1. A point whose
            // abbreviation is empty or holds only that single invisible character gets no
            // dependants section.
            if (_newDistinctivePoint.Abbreviation == "" || _newDistinctivePoint.Abbreviation == "\uFEFF")
            {
                MenuContainer.Children.RemoveAt(1);
            }
        }

        public event SelectCalculusHandler SelectCalculus;
        public event SelectCalculusHandler SelectParentStructure;

        private void distintivePointProperties_SelectParentStructure(NewDistinctivePoint newDistinctivePoint)
        {
            OnSelectParentStructure();
        }

        /// <summary>
        /// Raised when the inner dropdown reports a calculus choice. Listeners always receive this
        /// panel's point, not the argument the dropdown passed.
        /// </summary>
        public void OnSelectCalculus()
        {
            SelectCalculusHandler handler = SelectCalculus; 
            if (handler != null)
            {
                SelectCalculus.Invoke(_newDistinctivePoint);
            }
        }

        public void OnSelectParentStructure()
        {
            SelectCalculusHandler handler = SelectParentStructure;
            if (handler != null)
            {
                SelectParentStructure.Invoke(_newDistinctivePoint);
            }
        }

        private void distintivePointProperties_SelectCalculus(NewDistinctivePoint newDistinctivePoint)
        {
            OnSelectCalculus();
        }
    }
}
