/*
 * Stand-in for FlexCel's FlexCel.Core.TFlxOneBorder: style and color of one side of a cell.
 */
namespace FlexCel.Core
{
    public class TFlxOneBorder
    {
        public TFlxBorderStyle Style = TFlxBorderStyle.None;
        public TExcelColor Color = TExcelColor.Automatic;

        public TFlxOneBorder Clone()
        {
            return (TFlxOneBorder)MemberwiseClone();
        }
    }
}
