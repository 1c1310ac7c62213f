/*
 * Raised by any Ficha when its view button is pressed (the static Ficha.ViewFicha).
 */
namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public delegate void ViewFichaHandler(Ficha ficha);
}
