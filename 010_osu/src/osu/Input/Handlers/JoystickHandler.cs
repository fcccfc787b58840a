/*
 * Polls up to 16 joysticks and turns one device's buttons, axis deflections and hat directions
 * into Keys values counted from Joy1. A device scan runs at start and is scheduled again later; it
 * records which slots have inputs and keeps each device's state at connection as the resting
 * baseline for its axes. Each UpdateInput chooses a device, fills a 78-slot array indexed by key −
 * Joy1, raises OnButtonDown for held keys and OnButtonPressed for newly pressed ones, and moves
 * the static KeyDown list into LastKeyDown before replacing it.
 */
using Microsoft.Xna.Framework.Input;
using OpenTK.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using osu_common.Helpers;

namespace osu.Input.Handlers
{
    /// <summary>
    /// Handles input events from a JoyStick.
    /// </summary>
    internal sealed partial class JoystickHandler : InputHandler
    {
        public JoystickHandler()
            : base()
        {
            // Slot i stands for key Joy1 + i; axis and hat keys are stored at their offset from
            // Joy1.
            buttons    = new bool[78];
            lastButtons = new bool[78];

            deviceIsConnected = new bool[16];
            lastCapabilities  = new JoystickCapabilities[16];
            firstState        = new JoystickState[16];
            lastState         = new JoystickState[16];
            // -1 means no device has been chosen.
            deviceIndex       = -1;
            // Axis baselines are rounded to the nearest multiple of deadZoneRound, so a resting
            // value of -0.98 becomes -1.
            deadZoneRound = 1.0f;
            deadZone      = 0.25f;
            inputThresholdFraction = 0.5f;
        }

        static JoystickHandler()
        {
            KeyDown  = new List<Keys>(78);
            LastKeyDown = new List<Keys>(78);
        }

        internal static event JoyStickHandler OnButtonPressed;
        internal static event JoyStickHandler OnButtonDown;

        internal static bool IsKeyDown(Keys key)
        {
            // Keys.None never counts as down.
            return key != Keys.None && KeyDown.Contains(key);
        }

        internal static bool IsLastKeyDown(Keys key)
        {
            return LastKeyDown.Contains(key);
        }

        internal override bool Initialize()
        {
            // Scans once right away so devices are known before the first UpdateInput.
            updateDevices();

            GameBase.Scheduler.AddDelayed(updateDevices, 1000, true);

            return true;
        }

        internal override void Dispose()
        { }

        private void updateDevices()
        {
            for(int i = 0; i < 16; i++)
            {
                JoystickCapabilities caps = Joystick.GetCapabilities(i);
                // Connected devices with no buttons, axes or hats are ignored.
                if (caps.IsConnected && (caps.ButtonCount + caps.AxisCount + caps.HatCount > 0))
                {
                    // The baseline is captured only on a new connection or a change in
                    // capabilities, not on every rescan.
                    if(!deviceIsConnected[i] || !caps.Equals(lastCapabilities[i]))
                    {
                        firstState[i] = Joystick.GetState(i);
                        lastCapabilities[i] = caps;
                    }
                    deviceIsConnected[i] = true;
                }
                else
                {
                    deviceIsConnected[i] = false;
                }
            }
        }

        internal override void UpdateInput(bool isActive)
        {
            // No joystick input is read while the game window is inactive.
            if (!GameBase.IsActive) return;

            int connected = -1;
            int updated = -1;
            for (int i = 0; i < 16; i++)
            {
                if (!deviceIsConnected[i]) continue;

                JoystickState state = Joystick.GetState(i);
                if (state.IsConnected)
                {
                    // The first device whose state changed since the last frame wins; otherwise
                    // the device used last frame is kept if still connected, else the lowest
                    // connected slot.
                    if (updated == -1 && !state.Equals(lastState[i]))
                        updated = i;
                    if (i == deviceIndex || connected == -1)
                        connected = i;
                }

                lastState[i] = state;
            }

            deviceIndex = updated != -1 ? updated : connected;

            if (deviceIndex != -1)
                updateDevice(ref lastCapabilities[deviceIndex], ref lastState[deviceIndex], ref firstState[deviceIndex]);
        }

        private void updateDevice(ref JoystickCapabilities caps, ref JoystickState state, ref JoystickState defaultState)
        {
            // Cleared each frame so only inputs held now are marked.
            for (int i = 0; i < 78; i++)
                buttons[i] = false;

            List<Keys> down = new List<Keys>(78);

            for (int i = 0; i < caps.ButtonCount; i++)
            {
                if (state.IsButtonDown((JoystickButton)i))
                {
                    buttons[i] = true;
                    down.Add((Keys)(Keys.Joy1 + i));
                }
            }

            for (int i = 0; i < caps.AxisCount; i++)
            {
                JoystickAxis axis = (JoystickAxis)i;
                float value = state.GetAxis(axis);
                float defaultValue = (float)Math.Round(defaultState.GetAxis(axis) / deadZoneRound) * deadZoneRound;
                
                // If the JoyStick is connected and the value is zero we will get input on startup
                float minThreshold = defaultValue + (-1.0f - defaultValue) * inputThresholdFraction;
                // With baseline 0 the thresholds are -0.5 and 0.5; with a resting value of -1 they
                // are -1 and 0, so only the positive direction can ever trigger.
                float maxThreshold = defaultValue + (1.0f - defaultValue) * inputThresholdFraction;

                // State isn't relevant
                if (Math.Abs(value - defaultValue) < deadZone)
                    continue;

                if (value < minThreshold)
                {
                    // Each axis owns two consecutive keys: the first for the negative direction,
                    // the next for the positive one.
                    int key = (int)Keys.JoyAxis0A + i * 2;
                    buttons[key - (int)Keys.Joy1] = true;
                    down.Add((Keys)key);
                }
                else if (value > maxThreshold)
                {
                    int key = (int)Keys.JoyAxis0A + i * 2 + 1;
                    buttons[key - (int)Keys.Joy1] = true;
                    down.Add((Keys)key);
                }
            }

            // At least one hat is read even when the device reports none.
            for (int i = 0; i < Math.Max(1, caps.HatCount); i++)
            {
                JoystickHatState hat = state.GetHat((JoystickHat)i);

                if (hat.IsUp)
                {
                    // Each hat owns four consecutive keys.
                    int key = (int)Keys.JoyHat0Up + i * 4;
                    buttons[key - (int)Keys.Joy1] = true;
                    down.Add((Keys)key);
                }
                if (hat.IsRight)
                {
                    int key = (int)Keys.JoyHat0Right + i * 4;
                    buttons[key - (int)Keys.Joy1] = true;
                    down.Add((Keys)key);
                }
                if (hat.IsDown)
                {
                    int key = (int)Keys.JoyHat0Down + i * 4;
                    buttons[key - (int)Keys.Joy1] = true;
                    down.Add((Keys)key);
                }
                if (hat.IsLeft)
                {
                    int key = (int)Keys.JoyHat0Left + i * 4;
                    buttons[key - (int)Keys.Joy1] = true;
                    down.Add((Keys)key);
                }
            }

            if (OnButtonDown != null && down.Count > 0)
                OnButtonDown(null, down);

            if (OnButtonPressed != null)
            {
                List<Keys> pressed = new List<Keys>(78);
                for (int i = 0; i < 78; i++)
                {
                    // A key counts as pressed only on the frame it changes from up to down.
                    if (!lastButtons[i] && buttons[i])
                        pressed.Add((Keys)(Keys.Joy1 + i));
                }
                if (pressed.Count > 0)
                    OnButtonPressed(null, pressed);
            }

            // LastKeyDown must take KeyDown's old contents before KeyDown is replaced.
            LastKeyDown.Clear();
            LastKeyDown.AddRange(KeyDown);

            KeyDown.Clear();
            KeyDown.AddRange(down);

            // Kept for the next frame's press detection.
            buttons.CopyTo(lastButtons, 0);
        }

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
