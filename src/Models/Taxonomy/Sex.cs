/*
 * Patient sex, which with race and age keys the norm tables.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum Sex
    {
        Male,
        Female,
    }
}
