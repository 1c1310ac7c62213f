/*
 * Stand-in for SharpDX.Direct3D9's Texture opened over a shared Direct3D 11 texture (see
 * Direct3DEx.cs). Without a Direct3D 9Ex device it cannot be opened, so creating one throws.
 */
using System;

namespace SharpDX.Direct3D9
{
    public class Texture : IDisposable
    {
        public Texture(DeviceEx device, int width, int height, int levelCount, Usage usage, Format format, Pool pool,
            ref IntPtr sharedHandle)
        {
            throw new NotSupportedException("Direct3D 9Ex is not available in this build (stand-in).");
        }

        public Surface GetSurfaceLevel(int level)
        {
            throw new NotSupportedException("Direct3D 9Ex is not available in this build (stand-in).");
        }

        public void Dispose()
        {
        }
    }
}
