/*
 * Chooses whether a chart shows one measure or a measure group.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum ChartType
    {
        MeasureChart,
        MeasureGroupChart,
    }
}
