/*
 * Stand-in for the WIA enumerations the scanner dialog takes (see CommonDialogClass.cs): the
 * members the caller names.
 */
namespace WIA
{
    public enum WiaDeviceType
    {
        UnspecifiedDeviceType
    }

    public enum WiaImageIntent
    {
        ColorIntent
    }

    public enum WiaImageBias
    {
        MaximizeQuality
    }
}
