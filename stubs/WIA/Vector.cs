/*
 * Stand-in for WIA's Vector (see CommonDialogClass.cs): BinaryData is the byte array of an
 * ImageFile.
 */
namespace WIA
{
    public class Vector
    {
        public object BinaryData { get; set; }
    }
}
