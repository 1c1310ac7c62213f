/*
 * Printable element for a fixed image given by ImageUri. Clone copies the shared layout fields
 * with CloneCommons and then the URI, so the copy keeps the same Id.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class FixPrintableImage : PrintElement
    {
        public FixPrintableImage()
        {
            Type = PrintElementType.ImageFix;
        }
        public Uri ImageUri { get; set; }

        public override PrintElement Clone()
        {


            var cloneFixPrint = new FixPrintableImage();

            PrintElement.CloneCommons(this, cloneFixPrint);
            cloneFixPrint.ImageUri = ImageUri;

            return cloneFixPrint;
        }
    }
}
