/*
 * Adds dash styles to entities drawn as lines. Setting PenStyle rewrites the shape's dash pattern
 * from fixed dash, dot and gap lengths.
 */
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public abstract class LinedEntity : FreeEntity
    {
        #region Constants

        /// <summary>
        /// WPF measures dash entries in multiples of StrokeThickness, so at a stroke of 2.5 a dash
        /// of 5 is 12.5 units long.
        /// </summary>
        private const int LongitudRaya = 5;
        private const int LongitudEspacio = 2;
        private const int LongitudPunto = 2;
        #endregion

        private PenStyle _penStyle;
        protected LinedEntity(OpacityAndColors opacityAndColors) : base(opacityAndColors)
        {
            
        }

        protected LinedEntity()
        {
            
        }

        protected LinedEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors) : base(inkCanvasParent, opacityAndColors)
        {
            
        }

        protected LinedEntity(Canvas inkCanvasParent) : base(inkCanvasParent)
        {
            
        }


        #region PenStyle

        public virtual PenStyle PenStyle
        {
            get { return _penStyle; }
            set
            {
                // Requires bx to exist, because its dash array is cleared and refilled directly.
                // The pattern is rebuilt on every set, even when the style is unchanged. Solid
                // leaves the array empty, which WPF draws as a solid line.
                _penStyle = value;
                bx.StrokeDashArray.Clear();
                switch (PenStyle)
                {
                    case PenStyle.Dash:
                        bx.StrokeDashArray.Add(LongitudRaya);
                        bx.StrokeDashArray.Add(LongitudEspacio);
                        break;
                    case PenStyle.Point:
                        bx.StrokeDashArray.Add(LongitudPunto);
                        bx.StrokeDashArray.Add(LongitudEspacio);
                        break;
                    // Dot, gap, dash, gap, repeated along the stroke.
                    case PenStyle.PointDash:
                        bx.StrokeDashArray.Add(LongitudPunto);
                        bx.StrokeDashArray.Add(LongitudEspacio);
                        bx.StrokeDashArray.Add(LongitudRaya);
                        bx.StrokeDashArray.Add(LongitudEspacio);
                        break;
                        case PenStyle.Solid:
                        break;
                }
            }
        }


        #endregion
    }
}
