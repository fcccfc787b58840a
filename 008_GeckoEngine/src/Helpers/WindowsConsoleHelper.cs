/*
 * Opens a console window for the process on Windows through a kernel32 call and records that it
 * did so. OpenedConsole is set after the call whatever AllocConsole returns.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace GeckoEngine.Helpers;

internal static class WindowsConsoleHelper
{
    internal static bool OpenedConsole { get; private set; }
    [SupportedOSPlatform("windows")]
    internal static void AllocateConsole()
    {
        AllocConsole();
        
        OpenedConsole = true;
    }
    
    [SupportedOSPlatform("windows")]
    [DllImport("kernel32.dll")]
    [return: MarshalAs(UnmanagedType.I4)]
    private static extern int AllocConsole();
}
