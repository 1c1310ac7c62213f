/*
 * Two kinds of contour point, Shift and Anchor, with the implicit values 0 and 1.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public enum ContourPointType { Shift, Anchor };
}
