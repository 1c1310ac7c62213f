/*
 * Lined base for path shapes. Its constructors only pass the canvas and colours on to LinedEntity.
 */
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class PathEntity : LinedEntity
    {
        protected PathEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, opacityAndColors)
        {
        }

        protected PathEntity(Canvas inkCanvasParent)
            : base(inkCanvasParent)
        {
        }

        protected PathEntity()
        {

        }
    }
}
