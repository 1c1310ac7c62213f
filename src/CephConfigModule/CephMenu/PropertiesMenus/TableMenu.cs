/*
 * Builds the properties menu for a table from two drop-downs, column layout and table style, both
 * bound to the same TableElement. The layout drop-down's ShowStylePanel event shows or collapses
 * the style drop-down. Because the handler is attached before the layout drop-down's Initialize
 * raises the event with true, the style drop-down starts visible.
 */
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

// ReSharper disable InconsistentNaming

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public class TableMenu : GenericMenu
    {
        private readonly TableElement _tabla;

        public TableMenu(TableElement tabla, bool isNew)
        {
            _tabla = tabla;
            var tableProperties = new TablePropertiesDropDownMenu();

            var styleTableProperties = new StyleTableDropDownMenu();
            tableProperties.ShowStylePanel += show =>
            {
                if (show)
                {
                    styleTableProperties.Visibility = Visibility.Visible;
                }
                else
                {
                    styleTableProperties.Visibility = Visibility.Collapsed;
                }
            };
            tableProperties.Initialize(_tabla);
            AddDropDownMenu(tableProperties);

            styleTableProperties.Initialize(_tabla);
            AddDropDownMenu(styleTableProperties);

            base.Initialize(_tabla, "Tabla", isNew, false);
        }
    }
}
