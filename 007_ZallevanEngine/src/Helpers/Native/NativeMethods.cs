/*
 * Binds user32's GetDpiForWindow so a window's DPI can be read from its native handle.
 */
using System.Runtime.InteropServices;

namespace Zallevan.Engine.Helpers.Native
{
    public static class NativeWindowing
    {
        [DllImport("user32.dll")]
        public static extern uint GetDpiForWindow(nint handle);
    }

    /// <summary>
    /// The default sequential layout keeps the fields in Win32 RECT edge order.
    /// </summary>
    public struct RectStruct
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
