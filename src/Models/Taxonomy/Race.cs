/*
 * Race categories that, with sex and age, key the norm tables.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum Race
    {
        Blanca,
        Negra,
        Amarilla,
        Other,
        Asiatica,
        Mora
    }
}
