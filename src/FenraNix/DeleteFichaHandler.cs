/*
 * Raised by a Ficha when its delete button is pressed (Ficha.ActualizeFichas).
 */
namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public delegate void DeleteFichaHandler(Ficha ficha);
}
