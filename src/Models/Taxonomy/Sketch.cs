/*
 * Print element referring to an analysis or superimposition area, with a four-byte RGBA colour, a
 * measure-visibility flag and optional image size values.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class Sketch : PrintElement
    {

        private byte[] _colorRGBA = new byte[4];
        public Sketch()
        {
            Type = PrintElementType.Sketch;
        }
        public byte[] ColorRGBA
        {
            get { return _colorRGBA; }
            // An array whose length is not exactly 4 throws IndexOutOfRangeException and keeps the
            // old colour; a null array throws NullReferenceException at Length.
            set
            {
                if (value.Length == 4)
                {
                    _colorRGBA = value;
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }
        public Analysis Analysis { get; set; }
        public SuperImpositionArea SuperImpositionArea { get; set; }
        public bool MeasureVisible { get; set; }

        public double? MMImageHeight { get; set; }
        public double? MMImageWidth { get; set; }

        /// <summary>
        /// The clone receives the same colour array instance, so writing one sketch's bytes shows
        /// in the other; Analysis and SuperImpositionArea are shared references.
        /// </summary>
        public override PrintElement Clone()
        {
            Sketch clon = new Sketch();

            CloneCommons(this, clon);

            clon.Analysis = this.Analysis;
            clon.SuperImpositionArea = this.SuperImpositionArea;
            clon.MeasureVisible = this.MeasureVisible;
            clon.ColorRGBA = this.ColorRGBA;
            clon.MMImageHeight = this.MMImageHeight;
            clon.MMImageWidth = this.MMImageWidth;

            return clon;
        }


    }
}
