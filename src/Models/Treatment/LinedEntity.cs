/*
 * Adds pen dash patterns to FreeEntity. Setting PenStyle rebuilds g's StrokeDashArray from fixed
 * lengths.
 */
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public abstract class LinedEntity : FreeEntity
    {
        #region Constructors

        protected LinedEntity(OpacityAndColors opacityAndColors)
            : base(opacityAndColors)
        {

        }

        protected LinedEntity()
        {
        }

        protected LinedEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, opacityAndColors)
        {

        }

        protected LinedEntity(Canvas inkCanvasParent)
            : base(inkCanvasParent)
        { }

        #endregion

        #region DashArray generator
        // Longitudes de las líneas para formar un trazado.

        const int LongitudRaya = 5;

        const int LongitudEspacio = 2;

        const int LongitudPunto = 2;

        #endregion

        private PenStyle _penStyle;

        /// <summary>
        /// g must already be assigned, because the dash array is cleared unconditionally. In WPF,
        /// dash lengths are multiples of the stroke thickness.
        /// </summary>
        public virtual PenStyle PenStyle
        {
            get
            {
                return _penStyle;
            }
            set
            {
                _penStyle = value;
                g.StrokeDashArray.Clear();

                // Entries alternate on and off. Dash is 5 on, 2 off. Point is 2 on, 2 off.
                // PointDash is 2 on, 2 off, 5 on, 2 off. Solid and unknown styles leave the array
                // empty, which draws a continuous line.
                switch (PenStyle)
                {
                    case PenStyle.Dash:
                        g.StrokeDashArray.Add(LongitudRaya);
                        g.StrokeDashArray.Add(LongitudEspacio);
                        break;

                    case PenStyle.Point:
                        g.StrokeDashArray.Add(LongitudEspacio);
                        g.StrokeDashArray.Add(LongitudPunto);
                        break;

                    case PenStyle.PointDash:
                        g.StrokeDashArray.Add(LongitudEspacio);
                        g.StrokeDashArray.Add(LongitudPunto);
                        g.StrokeDashArray.Add(LongitudRaya);
                        g.StrokeDashArray.Add(LongitudEspacio);
                        break;

                    case PenStyle.Solid:
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
