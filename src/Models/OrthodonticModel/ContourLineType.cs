/*
 * Names the kinds of contour line: two shift lines and a Bezier contour line.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public enum ContourLineType 
    { 
        FirstShift, SecondShift,
        FirstBezierContourLine 
    };
}
