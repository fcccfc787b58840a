// Stand-in for the XNA framework: Keyboard, the state of the keyboard as seen by the window's message loop.
// Key messages (WM_KEYDOWN/WM_KEYUP and their SYS forms) are read through a WinForms message filter on the thread
// that first asks for the state, so it works wherever that thread runs a WinForms loop (Windows or Mono).
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        private static KeyboardState state;
        private static bool listening;

        public static KeyboardState GetState()
        {
            if (!listening)
            {
                listening = true;
                Application.AddMessageFilter(new KeyMessageFilter());
            }
            return state;
        }

        private sealed class KeyMessageFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                switch (m.Msg)
                {
                    case 0x100: // WM_KEYDOWN
                    case 0x104: // WM_SYSKEYDOWN
                        setKey((int)m.WParam.ToInt64() & 0xFF, true);
                        break;
                    case 0x101: // WM_KEYUP
                    case 0x105: // WM_SYSKEYUP
                        setKey((int)m.WParam.ToInt64() & 0xFF, false);
                        break;
                }
                return false;
            }

            private static void setKey(int vk, bool down)
            {
                // Windows reports the generic shift/control/alt codes; XNA names the left and right keys.
                switch (vk)
                {
                    case 16: vk = (int)Keys.LeftShift; break;
                    case 17: vk = (int)Keys.LeftControl; break;
                    case 18: vk = (int)Keys.LeftAlt; break;
                }
                if (down)
                    state.AddPressedKey(vk);
                else
                    state.RemovePressedKey(vk);
            }
        }
    }
}
