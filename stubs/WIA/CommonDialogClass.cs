/*
 * Stand-in for the WIA scripting library's common dialog (Windows Image Acquisition, the scanner
 * and camera device layer; no registry serves it). A device is not rebuilt: this one finds no
 * scanner, so ShowAcquireImage fails as WIA does when no device is connected and the caller
 * takes its own "no scanner" branch.
 */
using System.Runtime.InteropServices;

namespace WIA
{
    public class CommonDialogClass
    {
        public ImageFile ShowAcquireImage(WiaDeviceType deviceType, WiaImageIntent intent, WiaImageBias bias,
            string formatId, bool alwaysSelectDevice, bool useCommonUI, bool cancelError)
        {
            throw new COMException("No scanner or camera is connected.");
        }
    }
}
