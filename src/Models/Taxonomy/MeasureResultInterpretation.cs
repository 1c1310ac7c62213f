/*
 * Reading of a measure result: None, Braqui, Meso or Dolic.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum MeasureResultInterpretation
    {
        None,
        Braqui,
        Meso,
        Dolic
    }
}
