/*
 * Supplies OpenXR function addresses to Silk.NET through SDL's OpenXR loader. SdlNativeContext
 * fetches SDL's instance lookup function once, then resolves each requested name against the
 * current Instance handle.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Silk.NET.OpenXR;
using Result = Silk.NET.OpenXR.Result;

namespace GeckoEngine.OpenXR;

internal class SdlNativeContext : Silk.NET.Core.Contexts.INativeContext
{
    private readonly XrCustomInterop.XRGetInstanceProcAddr _getProcAddr = XrCustomInterop.SDL_OpenXR_GetXrGetInstanceProcAddr()!;
    /// <summary>
    /// While this is 0 there is no instance, so only the functions OpenXR allows without one can be
    /// found; set it to the instance handle once the instance exists.
    /// </summary>
    internal ulong Instance;

    public nint GetProcAddress(string proc, int? slot = null)
    {
        if (!TryGetProcAddress(proc, out nint ret, slot))
            throw new Exception("Failed to find proc address for " + proc);

        return ret;
    }

    public bool TryGetProcAddress(string proc, out nint addr, int? slot = null)
    {
        // The slot argument is ignored. Anything other than Success counts as not found, and
        // GetProcAddress then throws.
        return _getProcAddr(Instance, proc, out addr) == Result.Success;
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}

internal static partial class XrCustomInterop
{
    [DllImport("SDL3")]
    internal static extern SDL3.SDL.SDLBool SDL_OpenXR_LoadLibrary();

    [DllImport("SDL3")]
    internal static extern XRGetInstanceProcAddr? SDL_OpenXR_GetXrGetInstanceProcAddr();

    /// <summary>
    /// Cdecl delegate for the native lookup; the function name is marshalled as an ANSI string.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate Result XRGetInstanceProcAddr(ulong instance, [MarshalAs(UnmanagedType.LPStr)] string name, out nint function);
}
