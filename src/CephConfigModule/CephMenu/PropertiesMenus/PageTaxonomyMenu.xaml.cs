/*
 * Builds the property panel for a page from two dropdown sections: first orientation and print
 * mode, then header and footer. Each section gets the page before it is added. The base Initialize
 * runs last, once both sections are in place, with the title and the isNew flag.
 */
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Page = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Page;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public class PageMenu : GenericMenu
    {
        private readonly Page _pagina;

        public PageMenu(Page pagina, bool isNew)
        {
            _pagina = pagina;

            var menuPrincipal = new PagePropertiesDropDownMenu();
            menuPrincipal.Initialize(_pagina);
            AddDropDownMenu(menuPrincipal);

            var encabezadoPie = new EncabezadoPieDropDownMenu();
            encabezadoPie.Initialize(_pagina);
            AddDropDownMenu(encabezadoPie);

            Initialize(_pagina, "Página", isNew);
        }
    }
}
