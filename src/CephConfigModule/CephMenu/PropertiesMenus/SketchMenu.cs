/*
 * Builds the properties menu for a sketch from its drag image. A sketch-properties drop-down is
 * always added, and a superposition drop-down only when the report being edited is a
 * superposition.
 */
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public class SketchMenu : GenericMenu
    {
        private readonly SketchElement _sketch;

        public SketchMenu(NewGiocondaDragImage giocondaImage, bool isNew)
        {
            _sketch = giocondaImage.Elemento as SketchElement;
            var propertiesMenu = new SketchPropertiesDropDownMenu();
            propertiesMenu.Initialize(giocondaImage);
            AddDropDownMenu(propertiesMenu);
            // The extra drop-down depends on the report being edited when the menu is built, not
            // on the sketch itself.
            if (ReportsMenu.EditingReport.IsSuperPosition)
            {
                var superPropertiesMenu = new SuperpositionSketchPropertiesDropDownMenu();
                superPropertiesMenu.Initialize(giocondaImage);
                AddDropDownMenu(superPropertiesMenu);
            }
            base.Initialize(_sketch, "Dibujo", isNew, false);
        }
    }
}
