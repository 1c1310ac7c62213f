/*
 * Builds the property menu for one structure in the drawing. It stacks a properties drop-down and
 * a discardable-points drop-down, both initialised from the same StructureDraw, and then
 * initialises the base menu with that drawing under the "Estructura" title. Requests from the
 * discardable drop-down to associate a point are passed on through this menu's own event, so
 * callers subscribe here and not to the inner drop-down.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    /// <summary>
    /// Menu que visualiza todas las propiedades de una estructura 
    /// </summary>
    public class StructureDrawMenu : GenericMenu
    {
        /// <summary>
        /// Define el evento que hace que un menu, capture el asociar discardable point
        /// </summary>
        public event AssociatedDiscadablePointHandler AssociatedDiscadablePoint;

        /// <summary>
        /// referencia del elemento que ha sido seleccionado en el editor
        /// </summary>
        private readonly StructureDraw _referenceStructureDraw;

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="StructureDrawMenu"/>.
        /// </summary>
        /// <param name="referenceStructureDraw">Edicion de la estructura del dibujo.</param>
        /// <param name="isNew">Crear una nueva.</param>
        /// <param name="isInSketch">if set to <c>true</c> [is in sketch].</param>
        public StructureDrawMenu(StructureDraw referenceStructureDraw, bool isNew, bool isInSketch)
        {
            _referenceStructureDraw = referenceStructureDraw;

            // The add button is made visible only outside sketch mode; otherwise it keeps the
            // visibility it already has.
            if (!isInSketch)
            {
                HideButtonAnadir.Visibility = System.Windows.Visibility.Visible;
            }

            var propertiesMenu = new StructurePropertiesDropDownMenu();
            propertiesMenu.Initialize(referenceStructureDraw);
            this.AddDropDownMenu(propertiesMenu);

            var discardableDropDownMenu = new DiscardableStructureDropDownMenu();
            discardableDropDownMenu.Initialize(referenceStructureDraw.NewStructure);
            discardableDropDownMenu.AssociatedDiscadablePoint += discardableStructureDropDownMenu_AssociatedDiscadablePoint;
            this.AddDropDownMenu(discardableDropDownMenu);

            this.Initialize(_referenceStructureDraw, "Estructura", isNew);
        }
        void discardableStructureDropDownMenu_AssociatedDiscadablePoint(object sender, NewStructure structure)
        {
            // Forwards the inner sender and structure unchanged. With no subscriber the event is
            // null and this call throws a NullReferenceException, so a handler must be attached
            // before the discardable menu raises it.
            AssociatedDiscadablePoint(sender, structure);
        }
    }
}
