/*
 * Stand-in for SharpDX.Direct3D9's DeviceEx (see Direct3DEx.cs): a device needs a Direct3DEx,
 * which the stand-in never yields, so creating one throws.
 */
using System;

namespace SharpDX.Direct3D9
{
    public class DeviceEx : IDisposable
    {
        public DeviceEx(Direct3DEx direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle,
            CreateFlags createFlags, PresentParameters presentParameters)
        {
            throw new NotSupportedException("Direct3D 9Ex is not available in this build (stand-in).");
        }

        public void Dispose()
        {
        }
    }
}
