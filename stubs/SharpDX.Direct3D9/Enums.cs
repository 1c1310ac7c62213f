/*
 * Stand-in for the SharpDX.Direct3D9 enumerations that D3DX11ImageSource names (see
 * Direct3DEx.cs), with only the members it uses.
 */
using System;

namespace SharpDX.Direct3D9
{
    public enum SwapEffect { Discard = 1 }

    public enum PresentInterval { Default = 0 }

    public enum DeviceType { Hardware = 1 }

    [Flags]
    public enum CreateFlags { FpuPreserve = 0x2, Multithreaded = 0x4, HardwareVertexProcessing = 0x40 }

    [Flags]
    public enum Usage { RenderTarget = 0x1 }

    public enum Format { Unknown = 0, A8R8G8B8 = 21, A2B10G10R10 = 31, A16B16G16R16F = 113 }

    public enum Pool { Default = 0 }
}
