/*
 * Whether a structure is built step by step or all at once.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum StructureKind
    {
        ByStep,
        AtOnce,
    }
}
