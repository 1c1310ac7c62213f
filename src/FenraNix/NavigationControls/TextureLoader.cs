/*
 * Loads an encoded picture (the bytes of a JPEG, PNG, BMP, ... file) into a Direct3D 11 texture that
 * the morphing and warping shaders sample. WPF's decoders read the picture, which is converted to
 * 32-bit BGRA and handed to a single-level, shader-readable texture of the picture's own size.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SharpDX;
using SharpDX.Direct3D11;
using Device = SharpDX.Direct3D11.Device;

namespace Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls
{
    internal static class TextureLoader
    {
        public static Texture2D FromMemory(Device device, byte[] imageBytes)
        {
            BitmapSource picture;
            using (var stream = new MemoryStream(imageBytes))
            {
                var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                picture = new FormatConvertedBitmap(decoder.Frames[0], PixelFormats.Bgra32, null, 0);
            }
            int stride = picture.PixelWidth * 4;
            var pixels = new byte[stride * picture.PixelHeight];
            picture.CopyPixels(pixels, stride, 0);

            var description = new Texture2DDescription
            {
                Width = picture.PixelWidth,
                Height = picture.PixelHeight,
                MipLevels = 1,
                ArraySize = 1,
                Format = SharpDX.DXGI.Format.B8G8R8A8_UNorm,
                SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0),
                Usage = ResourceUsage.Immutable,
                BindFlags = BindFlags.ShaderResource,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            };
            var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            try
            {
                return new Texture2D(device, description, new DataRectangle(handle.AddrOfPinnedObject(), stride));
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
