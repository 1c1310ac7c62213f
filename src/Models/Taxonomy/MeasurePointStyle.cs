/*
 * Style for drawing a point: distinctive, measure or generic point.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum MeasurePointStyle
    {
        DistinctivePoint,
        MeasurePoint,
        GenericPoint,
    }
}
