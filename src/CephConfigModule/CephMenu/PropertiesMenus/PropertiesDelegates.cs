/*
 * Declares the callback signatures used by the property menus. They cover showing the style panel,
 * showing help with a title, description and icon, associating a structure, adding a measure to a
 * complex measure, reporting a measure change, selecting a calculus, and cancelling a GenericMenu.
 */
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public delegate void ShowStylePanelHandler(bool show);

    public delegate void AddMeasureToComplexMeasureHandler(StadisticMeasurePropertieDropDownMenu sender);
    
    public delegate void ShowHelpHandler(object sender, string tittle, string description, BitmapSource icon);

    public delegate void AssociatedDiscadablePointHandler(object sender, NewStructure structure);

    public delegate void MeasureChangedHandler();

    public delegate void SelectCalculusHandler(NewDistinctivePoint newDistinctivePoint);

    public delegate void CancelHandler(GenericMenu sender);
}
