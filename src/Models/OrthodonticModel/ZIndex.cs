/*
 * Named canvas z-index layers for entity shapes. Lowest is -1, the layer that lines and labels
 * already use, so a shape placed there draws beneath the points and markers left at 0 or above.
 */
namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public static class ZIndex
    {
        public const int Lowest = -1;
    }
}
