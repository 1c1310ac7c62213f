/*
 * Holds one anchor's shift result as plain settable values: degrees, optional absolute degrees, a
 * scale and a displacement vector, with no logic of its own.
 */
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
namespace Zenvidor.Panacea.Gioconda.Editing
{
    public class AnchorShiftDeviation
    {
        public double? AbsoluteDegrees { set; get; }
        public double Degrees { set; get; }
        public double Scale { set; get; }
        public Vector Deviation { set; get; }
    }
}
