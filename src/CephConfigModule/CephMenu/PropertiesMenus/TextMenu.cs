/*
 * Builds the properties menu for a text element: a text-properties drop-down bound to the element,
 * then the shared menu setup titled Texto.
 */
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public class TextMenu : GenericMenu
    {
        private readonly TextElement _text;

        public TextMenu(TextElement texto, bool isNew)
        {
            _text = texto;

            var textProperties = new TextPropertiesDropDownMenu();
            textProperties.Initialize(texto);
            AddDropDownMenu(textProperties);

            Initialize(_text, "Texto", isNew, false);
        }
    }
}
