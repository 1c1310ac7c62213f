/*
 * Builds the properties menu for an image element: an image-properties drop-down bound to the
 * element and its new flag, then the shared menu setup titled Imagen.
 */
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public class ImageMenu : GenericMenu
    {
        private readonly ImageElement _imagen;

        public ImageMenu(ImageElement imagen, bool isNew)
        {
            _imagen = imagen;

            var imageProperties = new ImagePropertiesDropDownMenu();
            imageProperties.Initialize(imagen, isNew);
            AddDropDownMenu(imageProperties);

            base.Initialize(_imagen, "Imagen", isNew, false);
        }
    }
}
