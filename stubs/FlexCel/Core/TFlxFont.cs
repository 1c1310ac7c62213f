/*
 * Stand-in for FlexCel's FlexCel.Core.TFlxFont: font color and size (Size20 is in 1/20 of a
 * point, so 220 is 11 points).
 */
namespace FlexCel.Core
{
    public class TFlxFont
    {
        public TExcelColor Color = TExcelColor.Automatic;
        public int Size20 = 220;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
