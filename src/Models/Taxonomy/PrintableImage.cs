/*
 * Printable element that shows an image of a given ImageType. Clone copies the common fields and
 * shares the same ImageType reference instead of copying it.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class PrintableImage : PrintElement
    {
        public PrintableImage()
        {
            Type = PrintElementType.ImageType;
        }
        public ImageType ImageType { get; set; }

        public override PrintElement Clone()
        {


            var cloneImage = new PrintableImage();

            PrintElement.CloneCommons(this, cloneImage);
            cloneImage.ImageType = this.ImageType;
            return cloneImage;
        }
    }
}
