/*
 * Stand-in for FlexCel's FlexCel.Core.TFlxFillPattern: a cell's fill. With a solid pattern the
 * cell shows FgColor.
 */
namespace FlexCel.Core
{
    public class TFlxFillPattern
    {
        public TFlxPatternStyle Pattern = TFlxPatternStyle.None;
        public TExcelColor FgColor = TExcelColor.Automatic;
        public TExcelColor BgColor = TExcelColor.Automatic;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
