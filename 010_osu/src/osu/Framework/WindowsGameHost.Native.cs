/*
 * The native part of WindowsGameHost: the exit flag and the two user32 calls of its message loop.
 * Away from Windows (Mono's X11 WinForms) there is no user32; there PeekMessage lets WinForms
 * handle what is queued and answers whether the loop must hand control back (an exit was asked
 * for, the window closed, or a modal dialog runs its own loop, which then takes its messages itself:
 * handled here, its close would go unseen), and GetForegroundWindow answers with the active form.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace osu.Framework
{
    internal partial class WindowsGameHost
    {
        private bool exitRequested;

        private static readonly bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeMessage
        {
            public IntPtr Handle;
            public uint Message;
            public IntPtr WParam;
            public IntPtr LParam;
            public uint Time;
            public System.Drawing.Point Location;
        }

        [DllImport("user32.dll", EntryPoint = "PeekMessage")]
        private static extern bool PeekMessageNative(out NativeMessage message, IntPtr handle, uint filterMin, uint filterMax, uint flags);

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindowNative();

        private bool PeekMessage(out NativeMessage message, IntPtr handle, uint filterMin, uint filterMax, uint flags)
        {
            if (isWindows)
                return PeekMessageNative(out message, handle, filterMin, filterMax, flags);

            message = default;
            if (exitRequested || Application.OpenForms.Cast<Form>().Any(f => f.Modal))
                return true;

            Application.DoEvents();
            return Window.Form.IsDisposed || Window.Form.OwnedForms.Length > 0 || !Window.Form.Enabled;
        }

        private static IntPtr GetForegroundWindow()
        {
            if (isWindows)
                return GetForegroundWindowNative();

            return Form.ActiveForm?.Handle ?? IntPtr.Zero;
        }
    }
}
