/*
 * Stand-in for SharpDX.Direct3D9's PresentParameters (see Direct3DEx.cs): the settings
 * D3DX11ImageSource fills in for its device.
 */
using System;

namespace SharpDX.Direct3D9
{
    public class PresentParameters
    {
        public bool Windowed { get; set; }
        public SwapEffect SwapEffect { get; set; }
        public IntPtr DeviceWindowHandle { get; set; }
        public PresentInterval PresentationInterval { get; set; }
    }
}
