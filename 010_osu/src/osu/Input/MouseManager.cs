/*
 * The mouse as the game sees it, in window pixels, and its events. InputManager hands it the cursor and
 * buttons once a frame: pressing a button raises OnClick, holding it raises OnDrag every following frame,
 * and releasing it raises OnClickUp (and OnEndDrag after a drag). Each wheel step raises OnMouseWheelUp or
 * OnMouseWheelDown. OnDrag and the wheel events go to the latest handler first and stop at the first that
 * handles them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace osu.Input
{
    internal static partial class MouseManager
    {
        internal static event EventHandler OnClick;
        internal static event EventHandler OnClickUp;
        internal static event MouseClickDelegate OnDrag;
        internal static event EventHandler OnEndDrag;
        internal static event MouseWheelDelegate OnMouseWheelUp;
        internal static event MouseWheelDelegate OnMouseWheelDown;

        internal static Vector2 MousePosition;

        internal static bool MouseInWindow;

        internal static ButtonState MouseLeft;
        internal static ButtonState MouseRight;

        private static bool dragging;

        internal static Point MousePoint => new Point((int)MousePosition.X, (int)MousePosition.Y);

        /// <summary>
        /// The system's pointer over the window in window pixels, whichever input drives the game's cursor.
        /// </summary>
        internal static Point GetNativePosition() => new Point((int)InputManager.windowMouse.X, (int)InputManager.windowMouse.Y);

        internal static bool MouseDown => MouseLeft == ButtonState.Pressed || MouseRight == ButtonState.Pressed;

        internal static void Update(Vector2 position, bool inWindow, ButtonState left, ButtonState right, int wheel, bool handleInput)
        {
            bool wasDown = MouseDown;

            MousePosition = position;
            MouseInWindow = inWindow;
            MouseLeft = left;
            MouseRight = right;

            if (!handleInput)
                return;

            if (MouseDown && !wasDown)
            {
                dragging = false;
                OnClick?.Invoke(null, EventArgs.Empty);
                editorClick();
            }
            else if (MouseDown)
            {
                dragging = true;
                invoke(OnDrag);
                editorHeld();
            }
            else if (wasDown)
            {
                OnClickUp?.Invoke(null, EventArgs.Empty);
                if (dragging)
                    OnEndDrag?.Invoke(null, EventArgs.Empty);
                dragging = false;
            }

            for (; wheel > 0; wheel--)
                invoke(OnMouseWheelUp);
            for (; wheel < 0; wheel++)
                invoke(OnMouseWheelDown);
        }

        private static void invoke(Delegate handlers)
        {
            if (handlers == null)
                return;

            Delegate[] list = handlers.GetInvocationList();
            for (int i = list.Length - 1; i >= 0; i--)
                if ((bool)list[i].DynamicInvoke(null, EventArgs.Empty))
                    return;
        }
    }
}
