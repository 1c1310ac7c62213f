/*
 * Lined base for polygons that adds an optional AlternativeFillColor. The property only stores the
 * value, and nothing here applies it to the shape's Fill.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class PolygonEntity : LinedEntity
    {
        protected PolygonEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, opacityAndColors)
        {
        }

        protected PolygonEntity(OpacityAndColors opacityAndColors)
            : base(opacityAndColors)
        {
        }

        public Color? AlternativeFillColor { get; set; }
    }
}
