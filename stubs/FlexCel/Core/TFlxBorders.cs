/*
 * Stand-in for FlexCel's FlexCel.Core.TFlxBorders: the four borders of a cell format.
 */
namespace FlexCel.Core
{
    public class TFlxBorders
    {
        public TFlxOneBorder Left = new TFlxOneBorder();
        public TFlxOneBorder Right = new TFlxOneBorder();
        public TFlxOneBorder Top = new TFlxOneBorder();
        public TFlxOneBorder Bottom = new TFlxOneBorder();

        public TFlxBorders Clone()
        {
            return new TFlxBorders { Left = Left.Clone(), Right = Right.Clone(), Top = Top.Clone(), Bottom = Bottom.Clone() };
        }
    }
}
