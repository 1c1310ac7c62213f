/*
 * Raised by a Ficha so that its owner hides the adjustment panels of the cards (Ficha.HidePanels).
 */
namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public delegate void HidePanelsHandler();
}
