/*
 * Stand-in for SharpDX.Direct3D9's Surface (see Direct3DEx.cs): the pointer D3DImage takes as
 * its back buffer. The stand-in never yields one.
 */
using System;

namespace SharpDX.Direct3D9
{
    public class Surface : IDisposable
    {
        public IntPtr NativePointer { get; private set; }

        public void Dispose()
        {
        }
    }
}
