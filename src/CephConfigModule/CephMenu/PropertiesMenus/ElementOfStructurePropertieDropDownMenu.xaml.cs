/*
 * Lists the points that belong to a structure, with one SimpleDependentElement row per point in
 * the order of the given list. Validate always returns true, so the panel never blocks its caller.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using System.Windows.Media.Effects;
using ComboBox = System.Windows.Controls.ComboBox;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Interaction logic for ElementOfStructurePropertieDropDownMenu.xaml
    /// </summary>
    public partial class ElementOfStructurePropertieDropDownMenu : DropDownMenu
    {

        public ElementOfStructurePropertieDropDownMenu()
        {
            InitializeComponent();
        }

        public void Initialize(List<NewDistinctivePoint> listaDependants)
        {
            // Clearing first makes each Initialize replace the rows instead of adding to them; an
            // empty list leaves the panel empty.
            PanelElementos.Children.Clear();
            foreach (var point in listaDependants)
            {
                var nuevoItem = new SimpleDependentElement();
                nuevoItem.Initialize(point);
                PanelElementos.Children.Add(nuevoItem);
            }
            
        }

        #region Public Methods

        public override bool Validate()
        {
            return true;
        }
        #endregion Methods
    }
}
