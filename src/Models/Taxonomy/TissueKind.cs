/*
 * Distinguishes soft tissue from hard tissue.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum TissueKind
    {
        Soft,
        Hard
    }
}
