/*
 * Stand-in for WIA's ImageFile (see CommonDialogClass.cs): the acquired image, whose FileData
 * holds the encoded bytes. The stand-in acquires none, so nothing creates one.
 */
namespace WIA
{
    public class ImageFile
    {
        public Vector FileData { get; set; }
    }
}
