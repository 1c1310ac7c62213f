/*
 * Where a measure is placed: nowhere, at one DP, or between DPs.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum MeasureLocationType
    {
        None,
        AtDP,
        BetweenDPs
    }
}
