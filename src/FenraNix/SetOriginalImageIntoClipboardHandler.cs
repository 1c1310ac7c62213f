/*
 * Raised by any Ficha (the static Ficha.SetOriginalImageIntoClipboard) with the card's AssociatedId
 * and its displayed image, so that the subscriber puts the original image on the clipboard.
 */
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public delegate void SetOriginalImageIntoClipboardHandler(string id, BitmapSource bitmapSource);
}
