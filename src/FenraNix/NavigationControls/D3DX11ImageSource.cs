/*
 * Bridges Direct3D 11 rendering into WPF by wrapping a shared D3D11 texture in a Direct3D 9Ex
 * texture. The top surface of that texture becomes the D3DImage back buffer. A static D3D9Ex
 * device is created once, when the type is first used, and all instances share it. A static
 * nullable flag caches whether the graphics stack passed a probe. Both the static setup and the
 * probe set that flag to false on failure and show a notice that a stored preference limits to one
 * showing. Callers set a target with SetRenderTargetDX11, draw into it with D3D11, then call
 * InvalidateD3DImage; passing null releases the back buffer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D11;
using SharpDX.Direct3D9;
using Device = SharpDX.Direct3D11.Device;

namespace Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls
{
    public sealed class D3DX11ImageSource : D3DImage, IDisposable
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = false)]
        private static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// Probes once per process. It compiles the "VS" entry of the embedded Morphing.fx as
        /// vs_4_0 and creates a D3D11 device on the first adapter. When mainSource is given, it
        /// then runs the same shared-texture path SetRenderTargetDX11 uses, with a 1000 by 900
        /// B8G8R8A8 texture. Any exception shows the notice and caches false.
        /// </summary>
        public static bool IsDirectxRightInstalled(BitmapSource mainSource = null)
        {

            // The cached result short-circuits every later call, including a false set earlier by
            // StartD3D9.
            if (!_isDirectxRightInstalled.HasValue)
            {
                try
                {
                    var effectCode = GetBytesFromResource("NavigationControls/Morphing.fx");
                    var effect = ShaderBytecode.Compile(effectCode, "VS", "vs_4_0");
                    var factory = new SharpDX.DXGI.Factory1();
                    Device device = new Device(factory.Adapters[0]);
                    if (mainSource != null)
                    {
                        // The flag is set to true before the sharing test runs; if a later step
                        // throws, the catch replaces it with false.
                        _isDirectxRightInstalled = true;
                        byte[] sourceBuffer = null;
                        using (var stream = new MemoryStream())
                        {
                            var encoder = new BmpBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(mainSource));
                            encoder.Save(stream);
                            sourceBuffer = stream.ToArray();
                        }
                        var pt2d = new Texture2DDescription
                        {
                            BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                            Format = SharpDX.DXGI.Format.B8G8R8A8_UNorm,
                            Width = 1000,
                            Height = 900,
                            MipLevels = 1,
                            SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0),
                            Usage = ResourceUsage.Default,
                            OptionFlags = ResourceOptionFlags.Shared,
                            CpuAccessFlags = CpuAccessFlags.None,
                            ArraySize = 1
                        };

                        using (var texture = new Texture2D(device, pt2d))
                        {
                            if (!IsShareable(texture))
                                throw new ArgumentException("Texture must be created with ResourceOptionFlags.Shared");

                            Format format = TranslateFormat(texture);
                            if (format == Format.Unknown)
                                throw new ArgumentException("Texture format is not compatible with OpenSharedResource");

                            IntPtr sharedHandle = GetSharedHandle(texture);
                            if (sharedHandle == IntPtr.Zero)
                                throw new ArgumentNullException("Handle");

                            // Opening the D3D11 shared handle as a D3D9 render-target texture on
                            // the static device is the real compatibility test here; success means
                            // WPF could display such a texture.
                            using (
                                var RenderTarget3D9 = new Texture(D3D9Device, 1000, 900, 1, Usage.RenderTarget, format,
                                    Pool.Default,
                                    ref sharedHandle))
                            {
                                RenderTarget3D9.Dispose();
                            }
                            texture.Dispose();
                        }
                    }
                    effect.Dispose();
                    device.Dispose();
                    factory.Dispose();
                }
                catch
                {
                    ShowVerifiedDx();
                    _isDirectxRightInstalled = false;
                }
            }
            // The flag is still null only when mainSource was null and nothing threw, so that case
            // reports true and the next call probes again.
            return _isDirectxRightInstalled ?? true;
        }

        /// <summary>
        /// Shows the notice only while the NotifiedWrongDirectX attribute converts to false. The
        /// attribute is set to True and the preferences are written before the message appears, so
        /// the notice is shown at most once across runs.
        /// </summary>
        public static void ShowVerifiedDx()
        {
            if (!Convert.ToBoolean(EasyPreferences.Settings.GetNode("VerifiedDirectX").GetAttribute("NotifiedWrongDirectX")))
            {
                EasyPreferences.Settings.GetNode("VerifiedDirectX").SetAttribute("NotifiedWrongDirectX", bool.TrueString);
                EasyPreferences.Settings.WriteXML();
                CustomMessage.Show(
                    "Visualización no disponible",
                    "No podrá ver el Morphing y el Warping porque no se puede utilizar DirectX11 por uno de los siguientes motivos: " +
                     "\r\n- No está instalado DirectX11 correctamente (ruta de descarga: http://www.microsoft.com/es-es/download/details.aspx?id=35)" +
                     "\r\n- Los drivers de su tarjeta gráfica no están actualizados" +
                     "\r\n- Su tarjeta gráfica no es compatible con Pixel Shader 4" +
                     "\r\n\r\nSi desea asistencia para saber si su ordenador es compatible y/o como configurarlo llámenos al servicio técnico Tlfno(900 000 000)" +
                     "\r\n\r\nEsta notificación no se volverá a mostrar.\r\n\r\nDisculpe las molestias.",
                    MessageBoxButton.OK, CustomMessageType.Informacion
                    , "", null, true);
            }
        }

        /// <summary>
        /// Builds a pack URI from the executing assembly's short name and the relative resource
        /// path, then reads the stream into memory.
        /// </summary>
        public static byte[] GetBytesFromResource(string name)
        {
            string asm = Assembly.GetExecutingAssembly().GetName().Name;

            using (BinaryReader stream = new BinaryReader(Application.GetResourceStream(new Uri("pack://application:,,,/" + asm + ";component/" + name, UriKind.Absolute)).Stream))
            {
                var bufferWrite = new byte[16 * 1024];
                using (var ms = new MemoryStream())
                {
                    int read;
                    // Copies in 16 KB chunks until Read returns 0, so resources of any size are
                    // read whole.
                    while ((read = stream.Read(bufferWrite, 0, bufferWrite.Length)) > 0)
                    {
                        ms.Write(bufferWrite, 0, read);
                    }

                    return ms.ToArray();
                }
            }
        }

        private static Direct3DEx D3D9Context;
        private static DeviceEx D3D9Device;

        /// <summary>
        /// The D3D9 view of the current shared D3D11 target; it is null when no target is set or
        /// when opening one failed.
        /// </summary>
        private Texture RenderTarget3D9;
        /// <summary>
        /// A null value means no probe has finished yet; true or false is the cached outcome.
        /// </summary>
        private static bool? _isDirectxRightInstalled = null;

        /// <summary>
        /// Runs before the type is first used, so the D3D9 device exists, or its failure is
        /// recorded, before any probe or render target needs it.
        /// </summary>
        static D3DX11ImageSource()
        {
            StartD3D9();
        }

        public D3DX11ImageSource()
        {
        }

        /// <summary>
        /// Creates a windowed hardware D3D9Ex device on adapter 0. The desktop window serves as the
        /// device window because rendering only goes to textures. FpuPreserve keeps Direct3D from
        /// lowering the floating-point precision the rest of the app relies on.
        /// </summary>
        static void StartD3D9()
        {
            try
            {
                D3D9Context = new Direct3DEx();
                PresentParameters d3DPP = new PresentParameters();
                d3DPP.Windowed = true;
                d3DPP.SwapEffect = SwapEffect.Discard;
                d3DPP.DeviceWindowHandle = GetDesktopWindow();
                d3DPP.PresentationInterval = PresentInterval.Default;
                D3D9Device = new DeviceEx(D3D9Context, 0, DeviceType.Hardware, IntPtr.Zero, CreateFlags.Multithreaded | CreateFlags.FpuPreserve | CreateFlags.HardwareVertexProcessing, d3DPP);
            }
            catch
            {
                ShowVerifiedDx();
                _isDirectxRightInstalled = false;
            }
        }

        /// <summary>
        /// Any previous target is released first. The back buffer is cleared under Lock before the
        /// old D3D9 texture is disposed, so WPF never keeps a pointer to a freed surface. A null
        /// argument stops right after that release.
        /// </summary>
        public void SetRenderTargetDX11(SharpDX.Direct3D11.Texture2D renderTarget)
        {
            if (RenderTarget3D9 != null)
            {
                Lock();
                SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                Unlock();

                RenderTarget3D9.Dispose();
                RenderTarget3D9 = null;
            }

            if (renderTarget == null)
                return;

            // The three checks mirror the probe: the texture must be created with the Shared flag,
            // have a format D3D9 can open, and yield a non-zero shared handle.
            if (!IsShareable(renderTarget))
                throw new ArgumentException("Texture must be created with ResourceOptionFlags.Shared");

            Format format = TranslateFormat(renderTarget);
            if (format == Format.Unknown)
                throw new ArgumentException("Texture format is not compatible with OpenSharedResource");

            IntPtr sharedHandle = GetSharedHandle(renderTarget);
            if (sharedHandle == IntPtr.Zero)
                throw new ArgumentNullException("Handle");

            // Failures while opening the shared texture are swallowed. RenderTarget3D9 then stays
            // null, the check below returns, and no back buffer is set.
            try
            {
                RenderTarget3D9 = new Texture(D3D9Device, renderTarget.Description.Width, renderTarget.Description.Height, 1, Usage.RenderTarget, format, Pool.Default, ref sharedHandle);
            }
            catch { }

            if (RenderTarget3D9 == null)
                return;

            // Level 0 of the single-level texture is passed as an IDirect3DSurface9 pointer; the
            // using block releases only this managed wrapper afterwards.
            using (var surface = RenderTarget3D9.GetSurfaceLevel(0))
            {
                Lock();
                SetBackBuffer(D3DResourceType.IDirect3DSurface9, surface.NativePointer);
                Unlock();
            }
        }

        /// <summary>
        /// Reads the handle through the texture's DXGI resource interface, which is where the
        /// shared handle is exposed.
        /// </summary>
        static IntPtr GetSharedHandle(Texture2D texture)
        {
            IntPtr sharedHandle;
            using (SharpDX.DXGI.Resource resource = texture.QueryInterface<SharpDX.DXGI.Resource>())
            {
                sharedHandle = resource.SharedHandle;
                resource.Dispose();
            }
            return sharedHandle;
        }

        static bool IsShareable(Texture2D Texture)
        {
            return (Texture.Description.OptionFlags & ResourceOptionFlags.Shared) != 0;
        }

        /// <summary>
        /// Marks the whole image dirty so WPF recomposites the frame just drawn by D3D11. It does
        /// nothing when no target is set, because then no back buffer exists.
        /// </summary>
        public void InvalidateD3DImage()
        {
            if (RenderTarget3D9 != null)
            {
                Lock();
                AddDirtyRect(new Int32Rect(0, 0, PixelWidth, PixelHeight));
                Unlock();
            }
        }

        /// <summary>
        /// Maps DXGI formats to D3D9 formats with the same memory layout. D3D9 names list channels
        /// from the most significant bit, so R10G10B10A2_UNorm becomes A2B10G10R10 and
        /// B8G8R8A8_UNorm becomes A8R8G8B8. Every other format gives Unknown, which the callers
        /// reject.
        /// </summary>
        static Format TranslateFormat(Texture2D Texture)
        {
            switch (Texture.Description.Format)
            {
                case SharpDX.DXGI.Format.R10G10B10A2_UNorm:
                    return Format.A2B10G10R10;
                case SharpDX.DXGI.Format.R16G16B16A16_Float:
                    return Format.A16B16G16R16F;
                case SharpDX.DXGI.Format.B8G8R8A8_UNorm:
                    return Format.A8R8G8B8;
                default:
                    return Format.Unknown;
            }
        }

        /// <summary>
        /// Releases the current target first, clearing the back buffer before its D3D9 texture is
        /// freed. Then uses reflection to dispose every instance field whose type implements
        /// IDisposable, and sets reference-typed instance fields to null. Static fields are
        /// skipped, so the shared D3D9 device stays available to other instances.
        /// </summary>
        public void Dispose()
        {
            SetRenderTargetDX11(null);
            foreach (var field in this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
            {
                if (!field.IsStatic && field.FieldType.GetInterfaces().Contains(typeof(IDisposable)))
                {
                    IDisposable iUnknown = field.GetValue(this) as IDisposable;
                    if (null != iUnknown)
                        iUnknown.Dispose();
                }
                if (!field.IsStatic && field.FieldType.IsClass)
                {
                    field.SetValue(this, null);
                }
            }
            // GetProperties also returns public properties inherited from D3DImage, so they go
            // through the same dispose and set-to-null steps as this class's own properties.
            foreach (var property in this.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.PropertyType.GetInterfaces().Contains(typeof(IDisposable)))
                {
                    IDisposable iUnknown = property.GetValue(this, null) as IDisposable;
                    if (null != iUnknown)
                        iUnknown.Dispose();
                }
                if (property.CanWrite && property.PropertyType.IsClass)
                {
                    property.SetValue(this, null, null);
                }
            }
        }
    }
}
