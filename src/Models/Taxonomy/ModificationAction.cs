/*
 * Records how an element changed: deleted, inserted, updated or not at all.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum ModificationAction
    {
        Deleted,
        Inserted,
        Updated,
        None,
    }
}
