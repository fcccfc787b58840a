/*
 * Collects the game's input once a frame. The main window reports its keys and mouse as they happen; the
 * registered input drivers (a tablet or Wiimote ticked in the options, a plug-in's device) are polled, and
 * an active touch handler, else the active driver of highest priority, takes the cursor, the buttons or the
 * wheel from the window's mouse. The handlers (keyboard, joystick, raw keyboard, touch, an Elo touchscreen when
 * sEloTouchscreen is set) start where their device or platform is there and decline elsewhere.
 * Key presses, repeats and releases then reach KeyboardHandler's events in the order they happened, and the
 * cursor and buttons reach MouseManager (the window's mouse moving the cursor by the input options' sensitivity). In ReplayMode the game's cursor and buttons follow the replay (InputManager.Play).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GeckoEngine.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Configuration;
using osu.Input.Handlers;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace osu.Input
{
    internal static partial class InputManager
    {
        /// <summary>
        /// The keys held down, in the order they were pressed.
        /// </summary>
        internal static readonly List<Keys> PressedKeys = new List<Keys>();

        internal static KeyboardState keyboard;

        /// <summary>
        /// When false, input still updates the state but raises no events.
        /// </summary>
        internal static bool HandleInput = true;

        internal static bool ReplayMode;

        /// <summary>
        /// The cursor in window pixels.
        /// </summary>
        internal static Vector2 CursorPosition;

        internal static ButtonState leftButton;
        internal static ButtonState rightButton;
        internal static bool leftButtonLastBool;
        internal static bool rightButtonLastBool;

        private static readonly List<InputHandler> handlers = new List<InputHandler>();
        private static readonly List<InputDriver> drivers = new List<InputDriver>();
        private static readonly Queue<KeyValuePair<Keys, bool>> keyEvents = new Queue<KeyValuePair<Keys, bool>>();

        private static Form window;
        internal static Vector2 windowMouse;
        private static bool windowMouseInside;
        private static bool windowLeft, windowRight;
        private static bool windowLeftClicked, windowRightClicked;
        private static int windowWheel;

        internal static Point CursorPoint => new Point((int)CursorPosition.X, (int)CursorPosition.Y);

        /// <summary>
        /// Listens to the keys and mouse of the game's main window and starts the input handlers.
        /// </summary>
        internal static void Initialize(Form form)
        {
            window = form;
            form.KeyDown += (sender, e) => keyEvent(e.KeyCode, true);
            form.KeyUp += (sender, e) => keyEvent(e.KeyCode, false);
            form.KeyPress += (sender, e) => textEvent(e.KeyChar);
            // A key held when another window (a dialog) takes the keys is let go: its release goes to that window.
            form.LostFocus += (sender, e) => PressedKeys.ForEach(k => keyEvents.Enqueue(new KeyValuePair<Keys, bool>(k, false)));
            form.MouseMove += (sender, e) =>
            {
                windowMouse = new Vector2(e.X, e.Y - GameBase.MenuHeight);
                windowMouseInside = true;
            };
            form.MouseLeave += (sender, e) => windowMouseInside = false;
            form.MouseDown += (sender, e) => mouseButton(e.Button, true);
            form.MouseUp += (sender, e) => mouseButton(e.Button, false);
            form.MouseWheel += (sender, e) => windowWheel += e.Delta / SystemInformation.MouseWheelScrollDelta;
            form.Resize += (sender, e) => handlers.ForEach(h => h.OnResolutionChange());

            AddHandler(new KeyboardHandler());
            AddHandler(new JoystickHandler());
            // Raw keyboard and touch read the window's own messages, which only Windows sends; elsewhere they decline.
            AddHandler(new RawKeyboardHandler());
            AddHandler(new TouchHandler());
            if (ConfigManager.sEloTouchscreen)
                AddHandler(new EloTouchscreenHandler());

            // The devices ticked in the options are started again with the game.
            if (ConfigManager.gTabletEnabled)
                TabletHandler.InitialiseTablet();
            if (ConfigManager.sWiimote)
                RegisterDriver(new WiimoteHandler());
        }

        internal static void AddHandler(InputHandler handler)
        {
            try
            {
                if (!handler.Initialize())
                    return;
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // The device's library is not on this machine: the game goes on without the handler.
                return;
            }

            handlers.Add(handler);
            handlers.Sort(new InputHandlerComparer());
        }

        /// <summary>
        /// Adds an input driver once it initialises; false when it does not.
        /// </summary>
        internal static bool RegisterDriver(InputDriver driver)
        {
            if (!driver.Initialize())
                return false;

            drivers.Add(driver);
            return true;
        }

        internal static void UnregisterDriver<T>() where T : InputDriver
        {
            foreach (T driver in drivers.OfType<T>().ToList())
            {
                drivers.Remove(driver);
                driver.Dispose();
            }
        }

        internal static T DriverOfType<T>() where T : InputDriver
        {
            return drivers.OfType<T>().FirstOrDefault();
        }

        private static Vector2 pointerLast, cursorLast;
        private static bool pointerWasInside;

        /// <summary>
        /// The window's mouse under the input options' sensitivity (sMouseSpeed): the game's cursor moves that
        /// many times as far as the system's pointer did since the last frame, within the window, and the
        /// pointer is put under it again.
        /// </summary>
        private static Vector2 sensitiveCursor()
        {
            Vector2 cursor = windowMouse;
            if (ConfigManager.sMouseSpeed != 1 && windowMouseInside && pointerWasInside)
            {
                Vector2 moved = cursorLast + (windowMouse - pointerLast) * (float)ConfigManager.sMouseSpeed;
                cursor = new Vector2(MathHelper.Clamp(moved.X, 0, GameBase.WindowWidth - 1), MathHelper.Clamp(moved.Y, 0, GameBase.WindowHeight - 1));
                if (window != null && window.Visible)
                {
                    windowMouse = new Vector2((int)cursor.X, (int)cursor.Y);
                    Cursor.Position = window.PointToScreen(new System.Drawing.Point((int)windowMouse.X, (int)windowMouse.Y + GameBase.MenuHeight));
                }
            }

            pointerWasInside = windowMouseInside;
            pointerLast = windowMouse;
            return cursorLast = cursor;
        }

        private static void keyEvent(System.Windows.Forms.Keys key, bool down)
        {
            Keys k;
            switch (key)
            {
                case System.Windows.Forms.Keys.ShiftKey:
                    k = Keys.LeftShift;
                    break;
                case System.Windows.Forms.Keys.ControlKey:
                    k = Keys.LeftControl;
                    break;
                case System.Windows.Forms.Keys.Menu:
                    k = Keys.LeftAlt;
                    break;
                default:
                    // XNA's keys carry the same virtual-key codes as the window's.
                    k = (Keys)(int)(key & System.Windows.Forms.Keys.KeyCode);
                    break;
            }

            keyEvents.Enqueue(new KeyValuePair<Keys, bool>(k, down));
        }

        private static void mouseButton(System.Windows.Forms.MouseButtons button, bool down)
        {
            if (button == System.Windows.Forms.MouseButtons.Left)
            {
                windowLeft = down;
                windowLeftClicked |= down;
            }
            else if (button == System.Windows.Forms.MouseButtons.Right)
            {
                windowRight = down;
                windowRightClicked |= down;
            }
            else if (button == System.Windows.Forms.MouseButtons.Middle)
                MouseManager.mouseMiddle = down ? ButtonState.Pressed : ButtonState.Released;
        }

        /// <summary>
        /// Takes in the input that came since the last frame and raises its events.
        /// </summary>
        internal static void UpdateFrame()
        {
            bool active = window == null || window.ContainsFocus;
            foreach (InputHandler h in handlers)
                h.UpdateInput(active);

            keysPressedThisFrame.Clear();
            while (keyEvents.Count > 0)
            {
                KeyValuePair<Keys, bool> e = keyEvents.Dequeue();
                if (e.Value)
                {
                    bool repeat = PressedKeys.Contains(e.Key);
                    if (!repeat)
                        PressedKeys.Add(e.Key);
                    keysPressedThisFrame.Add(e.Key);
                    keyboard.AddPressedKey((int)e.Key);

                    if (!HandleInput)
                        continue;
                    if (repeat)
                        KeyboardHandler.DoOnKeyRepeat(e.Key, false);
                    else
                        KeyboardHandler.DoKeyPressed(e.Key);
                }
                else
                {
                    PressedKeys.Remove(e.Key);
                    keyboard = new KeyboardState();
                    foreach (Keys k in PressedKeys)
                        keyboard.AddPressedKey((int)k);

                    if (HandleInput)
                        KeyboardHandler.DoKeyReleased(e.Key);
                }
            }

            Vector2 cursor = sensitiveCursor();
            // A press and release between two frames still counts as pressed for one frame.
            bool left = windowLeft || windowLeftClicked;
            bool right = windowRight || windowRightClicked;
            UpdateButtonKeys(ref left, ref right);
            int wheel = windowWheel;
            windowLeftClicked = windowRightClicked = false;
            windowWheel = 0;

            bool hasCursor = false, hasClick = false, hasScroll = false;
            // An active touch handler takes the cursor and the buttons, before the drivers.
            foreach (InputHandler h in handlers)
            {
                if (hasCursor || !(h is CursorInputHandler touch) || !h.IsActive)
                    continue;

                hasCursor = hasClick = true;
                cursor = touch.Position;
                left = touch.Left == ButtonState.Pressed;
                right = touch.Right == ButtonState.Pressed;
            }

            foreach (InputDriver driver in drivers.OrderByDescending(d => d.Priority))
            {
                driver.Poll();
                if (!driver.IsActive)
                    continue;

                if (!hasCursor && (driver.Type & InputType.Cursor) > 0)
                {
                    hasCursor = true;
                    cursor = new Vector2(driver.CursorPosition.X, driver.CursorPosition.Y);
                }

                if (!hasClick && (driver.Type & InputType.Click) > 0)
                {
                    hasClick = true;
                    MouseButtonState buttons = driver.ButtonState;
                    left = buttons.Left == ButtonState.Pressed;
                    right = buttons.Right == ButtonState.Pressed;
                }

                if (!hasScroll && (driver.Type & InputType.Scroll) > 0)
                {
                    hasScroll = true;
                    wheel = (int)Math.Round(driver.ScrollDelta);
                }
            }

            int time = AudioEngine.Time;
            if (!ReplayMode)
            {
                leftButtonLastBool = leftButton == ButtonState.Pressed;
                rightButtonLastBool = rightButton == ButtonState.Pressed;
                CursorPosition = cursor;
                leftButton = left && !(MouseButtonInstantRelease && MouseManager.MouseLeft == ButtonState.Pressed) ? ButtonState.Pressed : ButtonState.Released;
                rightButton = right && !(MouseButtonInstantRelease && MouseManager.MouseRight == ButtonState.Pressed) ? ButtonState.Pressed : ButtonState.Released;
            }
            else
                UpdateReplay(ref left, ref right);

            MouseManager.Update(cursor, windowMouseInside || hasCursor, left ? ButtonState.Pressed : ButtonState.Released,
                right ? ButtonState.Pressed : ButtonState.Released, wheel, HandleInput);
            // a replay's press is judged at the time it was made (UpdateReplay); the rest of the frame runs at the song's time
            if (ReplayMode && AudioEngine.Time < time)
                AudioEngine.Time = time;
        }
    }
}
