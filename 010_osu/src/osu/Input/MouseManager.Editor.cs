/*
 * What the editor asks of the mouse beside clicks and drags: a second click soon after the first
 * (OnDoubleClick), a held button (OnClickRepeat), the left button's state, the system cursor shown
 * over the window and its shape.
 */
using System;
using System.Windows.Forms;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace osu.Input
{
    internal static partial class MouseManager
    {
        internal static event EventHandler OnDoubleClick;
        internal static event EventHandler OnClickRepeat;

        internal static ButtonState mouseLeft => MouseLeft;

        private static int lastClickTime = -1000;
        private static int nextRepeatTime;

        /// <summary>
        /// A press within a quarter second of the one before is a double click; holding a button
        /// repeats after 300 ms, every 100 ms.
        /// </summary>
        private static void editorClick()
        {
            if (GameBase.Time - lastClickTime < 250)
            {
                lastClickTime = -1000;
                OnDoubleClick?.Invoke(null, EventArgs.Empty);
            }
            else
                lastClickTime = GameBase.Time;
            nextRepeatTime = GameBase.Time + 300;
        }

        private static void editorHeld()
        {
            if (GameBase.Time < nextRepeatTime)
                return;
            nextRepeatTime = GameBase.Time + 100;
            OnClickRepeat?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the system cursor over the window instead of the game's own.
        /// </summary>
        internal static void WindowsMouse(bool show)
        {
            if (GameBase.Instance != null)
                GameBase.Instance.IsMouseVisible = show;
        }

        /// <summary>
        /// The shape of the system cursor over the window; none gives the default arrow.
        /// </summary>
        internal static void ChangeCursor(Cursor cursor = null)
        {
            if (GameBase.Form != null && GameBase.Form.Cursor != (cursor ?? Cursors.Default))
                GameBase.Form.Cursor = cursor ?? Cursors.Default;
        }
    }
}
