/*
 * Raised by a Ficha when its rename button is pressed (Ficha.RenameFichas).
 */
namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public delegate void RenameFichaHandler(Ficha ficha);
}
