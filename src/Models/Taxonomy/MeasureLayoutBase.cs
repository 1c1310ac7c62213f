/*
 * Holds how one measure is drawn: a distance, a radius, the decimal places shown in the sketch,
 * and a colour stored as four bytes. Brush and AssignBrush convert between those bytes and a WPF
 * SolidColorBrush.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class MeasureLayoutBase
    {

        public double Distance { get; set; }
        public Calculation Measure { get; set; }
        public double Radius { get; set; }

        public int DecimalPositionsInSkecth { get; set; }

        public byte[] ColorRGBA { get; set; }

        /// <summary>
        /// Bytes are stored in R, G, B, A order, so alpha at index 3 is passed first to FromArgb.
        /// An array that is not exactly four bytes long yields null.
        /// </summary>
        public System.Windows.Media.SolidColorBrush Brush()
        {
            if (ColorRGBA != null && ColorRGBA.Length == 4)
            {
                System.Windows.Media.Color c = System.Windows.Media.Color.FromArgb(ColorRGBA[3], ColorRGBA[0], ColorRGBA[1], ColorRGBA[2]);

                System.Windows.Media.SolidColorBrush s = new System.Windows.Media.SolidColorBrush(c);

                return s;
            }

            return null;
        }
        public void AssignBrush(System.Windows.Media.SolidColorBrush brush)
        {
            this.ColorRGBA = new byte[4];
            ColorRGBA[0] = brush.Color.R;
            ColorRGBA[1] = brush.Color.G;
            ColorRGBA[2] = brush.Color.B;
            ColorRGBA[3] = brush.Color.A;
        }
    }
}
