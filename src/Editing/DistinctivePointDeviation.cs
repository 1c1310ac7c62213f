/*
 * Pairs two AnchorShiftDeviation results for a distinctive point as plain settable properties,
 * with no validation; either may be left null.
 */
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
namespace Zenvidor.Panacea.Gioconda.Editing
{
    public class DistinctivePointDeviation
    {
        public AnchorShiftDeviation Shift1Deviation { set; get; }
        public AnchorShiftDeviation Shift2Deviation { set; get; }
    }
}
