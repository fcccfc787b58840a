/*
 * The base of the input handlers that read the game window's own messages. Initialize hooks the
 * window's message procedure: each WM_INPUT record (raw input from the devices registered for the
 * window) reaches OnRawInput, and each pointer message (touch, pen) reaches OnPointer with the
 * pointer's record. Raw input and pointer messages exist only on Windows: elsewhere (Mono's X11
 * WinForms) there is no user32 and Initialize declines.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using osu.Framework;

namespace osu.Input.Handlers
{
    internal abstract class WndProcInputHandler : InputHandler
    {
        private const uint RID_INPUT = 0x10000003;

        protected IntPtr windowHandle;

        private WindowsGameForm form;

        protected event RawInputDelegate OnRawInput;
        protected event RawPointerDelegate OnPointer;

        [DllImport("user32.dll")]
        private static extern int GetRawInputData(IntPtr rawInput, uint command, out RawInput data, ref int size, int headerSize);

        [DllImport("user32.dll")]
        private static extern bool GetPointerInfo(uint pointerId, out RawPointerInput info);

        internal override bool Initialize()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;

            form = GameBase.Instance.Window.Form;
            windowHandle = form.Handle;
            form.MessageReceived += wndProc;
            return true;
        }

        internal override void Dispose()
        {
            if (form != null)
                form.MessageReceived -= wndProc;
        }

        private void wndProc(ref Message m)
        {
            switch ((WindowsMessages)m.Msg)
            {
                case WindowsMessages.WM_INPUT:
                    int size = Marshal.SizeOf(typeof(RawInput));
                    if (OnRawInput != null && GetRawInputData(m.LParam, RID_INPUT, out RawInput data, ref size, Marshal.SizeOf(typeof(RawInputHeader))) > 0)
                        OnRawInput(data);
                    break;
                case WindowsMessages.WM_POINTERUPDATE:
                case WindowsMessages.WM_POINTERDOWN:
                case WindowsMessages.WM_POINTERUP:
                    // The pointer's id is the low word of wParam.
                    if (OnPointer != null && GetPointerInfo((uint)((long)m.WParam & 0xFFFF), out RawPointerInput info))
                        OnPointer(info);
                    break;
            }
        }
    }

    /// <summary>
    /// The window messages the raw input and pointer handlers read.
    /// </summary>
    public enum WindowsMessages : uint
    {
        WM_INPUT = 0x00FF,
        WM_KEYDOWN = 0x0100,
        WM_SYSKEYDOWN = 0x0104,
        WM_POINTERUPDATE = 0x0245,
        WM_POINTERDOWN = 0x0246,
        WM_POINTERUP = 0x0247
    }

    /// <summary>
    /// A Windows virtual-key code, as a raw keyboard record holds it; the handlers read it as a number.
    /// </summary>
    public enum VirtualKeys : ushort
    {
    }
}
