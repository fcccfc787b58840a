/*
 * Routes keyboard events to three static subscriber lists: press, release and repeat. Each
 * dispatch walks a list from the newest subscriber to the oldest and stops at the first handler
 * that returns true. Holding Control and Shift together flips that order. A press is first offered
 * to the repeat handlers with first set to true, and it reaches the press handlers only if none of
 * them claims it. Key-down state is read from InputManager.PressedKeys, while the handler's own
 * lifecycle members do no work.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Input;

using osu.GameplayElements;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace osu.Input.Handlers
{
    internal sealed class KeyboardHandler : InputHandler
    {
        /// <summary>
        /// A handler returns true to consume the key, so handlers later in the walk never see it.
        /// </summary>
        internal delegate bool KeyEventHandler(object sender, Keys key);

        internal static event KeyEventHandler OnKeyPressed;
        internal static event KeyEventHandler OnKeyReleased;

        /// <summary>
        /// first is true when the call comes from an initial press through DoKeyPressed.
        /// </summary>
        internal delegate bool RepeatKeyEventHandler(object sender, Keys key, bool first);

        internal static event RepeatKeyEventHandler OnKeyRepeat;

        internal static bool DoKeyPressed(Keys k)
        {
            // Repeat handlers get the first look at a fresh press; if one returns true, the press
            // handlers are skipped and the press counts as handled.
            if (DoOnKeyRepeat(k, true)) return true;

            if (OnKeyPressed != null)
            {
                var handlers = OnKeyPressed.GetInvocationList();
                // With both Control and Shift held, the list is reversed so the backward loop
                // below visits handlers in subscription order instead of newest first.
                if (ControlPressed && ShiftPressed)
                {
                    List<Delegate> reversed = new List<Delegate>(handlers);
                    reversed.Reverse();
                    handlers = reversed.ToArray();
                }

                if (handlers.Length == 0)
                    return false;

                // Example: subscribers A then B give the list [A, B], so B runs first and A runs
                // only if B returns false.
                for (int i = handlers.Length - 1; i >= 0; i--)
                {
                    KeyEventHandler handler = handlers[i] as KeyEventHandler;
                    if (handler != null && (bool)handler.DynamicInvoke(null, k))
                        return true;
                }
            }
            return false;
        }

        internal static void DoKeyReleased(Keys k)
        {
            if (OnKeyReleased != null)
            {
                var handlers = OnKeyReleased.GetInvocationList();
                if (ControlPressed && ShiftPressed)
                {
                    List<Delegate> reversed = new List<Delegate>(handlers);
                    reversed.Reverse();
                    handlers = reversed.ToArray();
                }

                if (handlers.Length == 0)
                    return;
                for (int i = handlers.Length - 1; i >= 0; i--)
                {
                    KeyEventHandler handler = handlers[i] as KeyEventHandler;

                    // Unlike the press path, the result is not returned; a true result only stops
                    // the remaining handlers.
                    if (handler != null && (bool)handler.DynamicInvoke(null, k))
                        break;
                }
            }
        }

        internal static bool DoOnKeyRepeat(Keys k, bool first)
        {
            if (OnKeyRepeat != null)
            {
                var handlers = OnKeyRepeat.GetInvocationList();

                if (ControlPressed && ShiftPressed)
                {
                    List<Delegate> reversed = new List<Delegate>(handlers);
                    reversed.Reverse();
                    handlers = reversed.ToArray();
                }

                if (handlers.Length == 0)
                    return false;
                for (int i = handlers.Length - 1; i >= 0; i--)
                {
                    RepeatKeyEventHandler handler = handlers[i] as RepeatKeyEventHandler;
                    if (handler != null && (bool)handler.DynamicInvoke(null, k, first))
                        return true;
                }
            }
            return false;
        }

        internal static bool IsKeyDown(Keys key)
        {
            // Keys.None is never reported as down, whatever PressedKeys contains.
            if (key == Keys.None)
                return false;
            return InputManager.PressedKeys.Contains(key);
        }

        internal override bool Initialize()
        {
            return true;
        }

        internal override void Dispose()
        {
        }

        internal override void UpdateInput(bool isActive)
        {
        }

        /// <summary>
        /// Reported inactive, and UpdateInput does nothing, so input reaches subscribers only
        /// through the static Do methods.
        /// </summary>
        internal override bool IsActive
        {
            get
            {
                return false;
            }
        }

        internal override int Priority
        {
            get
            {
                return 2;
            }
        }
    }
}
