// Stand-in for the XNA framework: Mouse, read through WinForms (cursor position and buttons; wheel messages through a
// message filter on the thread that first asks for the state). Positions are relative to WindowHandle when it is set.
using System;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    public static class Mouse
    {
        private static int scrollWheel;
        private static bool listening;

        public static IntPtr WindowHandle { get; set; }

        public static MouseState GetState()
        {
            if (!listening)
            {
                listening = true;
                Application.AddMessageFilter(new WheelMessageFilter());
            }

            System.Drawing.Point position = toClient(Control.MousePosition);
            MouseButtons buttons = Control.MouseButtons;
            return new MouseState(position.X, position.Y, scrollWheel,
                state(buttons, MouseButtons.Left), state(buttons, MouseButtons.Middle), state(buttons, MouseButtons.Right));
        }

        public static void SetPosition(int x, int y)
        {
            Control window = WindowHandle == IntPtr.Zero ? null : Control.FromHandle(WindowHandle);
            Cursor.Position = window == null ? new System.Drawing.Point(x, y) : window.PointToScreen(new System.Drawing.Point(x, y));
        }

        private static System.Drawing.Point toClient(System.Drawing.Point screen)
        {
            Control window = WindowHandle == IntPtr.Zero ? null : Control.FromHandle(WindowHandle);
            return window == null ? screen : window.PointToClient(screen);
        }

        private static ButtonState state(MouseButtons buttons, MouseButtons button) =>
            (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;

        private sealed class WheelMessageFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg == 0x20A) // WM_MOUSEWHEEL: the delta is the signed high word of wParam
                    scrollWheel += (short)((m.WParam.ToInt64() >> 16) & 0xFFFF);
                return false;
            }
        }
    }
}
