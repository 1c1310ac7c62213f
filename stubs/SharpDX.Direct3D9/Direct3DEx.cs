/*
 * Stand-in for SharpDX.Direct3D9's Direct3DEx (the Direct3D 9Ex renderer that WPF's D3DImage shows
 * Direct3D 11 textures through), which no registry serves. It holds only the members the program
 * calls. There is no Direct3D 9Ex behind it, so creating it throws, and D3DX11ImageSource takes its
 * own "DirectX not available" path: it shows its one-time notice and hides morphing.
 */
using System;

namespace SharpDX.Direct3D9
{
    public class Direct3DEx : IDisposable
    {
        public Direct3DEx()
        {
            throw new NotSupportedException("Direct3D 9Ex is not available in this build (stand-in).");
        }

        public void Dispose()
        {
        }
    }
}
