/*
 * Builds the context menu for a text box element. It creates a properties drop-down and a border
 * drop-down, initializes both with the same element, adds them in that order, and then initializes
 * the base menu with the element, the title "Caja de Texto", isNew and false.
 */
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Menu contextual del texto que anyadimos
    /// </summary>
    public class TextBoxMenu : GenericMenu
    {
        /// <summary>
        /// TextBoxElement relacionado con el Menu.
        /// </summary>
        private readonly TextBoxElement _text;

        /// <summary>
        /// Constructor del Menu
        /// </summary>
        public TextBoxMenu(TextBoxElement texto, bool isNew)
        {

            _text = texto;
            TextBoxPropertiesDropDownMenu propertyDropDown = new TextBoxPropertiesDropDownMenu();
            TextBoxBorderPropertiesDropDownMenu propertyBorderDropDown = new TextBoxBorderPropertiesDropDownMenu();
  
            //Inicializamos los menus
            propertyDropDown.Initialize(texto);
            // Both drop-downs share texto, so edits made in either one apply to the same element.
            propertyBorderDropDown.Initialize(texto);
            
            //Aniadimos el menu
            AddDropDownMenu(propertyDropDown);
            AddDropDownMenu(propertyBorderDropDown);
            
            //Lo Iniciailzamos
            Initialize( _text, "Caja de Texto", isNew, false);
        
        }
    }
}
