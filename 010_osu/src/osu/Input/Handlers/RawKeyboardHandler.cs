/*
 * Tracks which keyboard keys are down from Windows raw input messages. Register attaches a
 * generic-keyboard raw input device to the game window, and Unregister, also run by Dispose,
 * removes it. Each raw keyboard record sent to handler marks both its reported virtual key and the
 * key mapped from its scan code, caching each scan code mapping in a dictionary. GetKeyboardState
 * turns the 256-entry table into an XNA KeyboardState on demand.
 */
using System;
using System.Collections.Generic;
using osu.Framework;
using Microsoft.Xna.Framework.Input;
using osu.Helpers;

namespace osu.Input.Handlers
{
    internal sealed partial class RawKeyboardHandler : WndProcInputHandler
    {

        public RawKeyboardHandler()
        {
            scanCodeToVkeyMap = new Dictionary<uint, uint>();
            // One entry per virtual key code, indexed directly by the code.
            keys = new bool[256];
        }

        /// <summary>
        /// Registers the raw input device for RawKeyboardHandler.
        /// </summary>
        public void Register()
        {
            // A second Register is a no-op; if registration throws, isRegistered stays false so a
            // later call tries again.
            if (!isRegistered)
            {
                try
                {
                    RawInputDevice rawInputDevice = getRawInputDevice();
                    rawInputDevice.Flags = RawInputDeviceFlags.NoHotKeys;
                    WindowsGameWindow window = GameBase.Instance.Window as WindowsGameWindow;
                    // If the window is not a WindowsGameWindow this throws, the catch absorbs it,
                    // and the device stays unregistered.
                    rawInputDevice.WindowHandle = window.Handle;
                    unsafe { Native.RegisterRawInputDevices(new[] { rawInputDevice }, 1, sizeof(RawInputDevice)); }
                    isRegistered = true;
                }
                catch { }
            }
        }

        /// <summary>
        /// Unregisters and cleans up anything for RawKeyboardHandler.
        /// </summary>
        public void Unregister()
        {
            if (isRegistered)
            {
                try
                {
                    RawInputDevice rawInputDevice = getRawInputDevice();
                    // The Remove flag with a zero window handle detaches the device.
                    rawInputDevice.Flags = RawInputDeviceFlags.Remove;
                    rawInputDevice.WindowHandle = IntPtr.Zero;
                    unsafe { Native.RegisterRawInputDevices(new[] { rawInputDevice }, 1, sizeof(RawInputDevice)); }
                    isRegistered = false;
                }
                catch { }
            }
        }


        private RawInputDevice getRawInputDevice() => new RawInputDevice { UsagePage = HIDUsagePage.Generic, Usage = HIDUsage.Keyboard };

        internal override void Dispose() { Unregister(); base.Dispose(); }

        private void handler(RawInput data)
        {
            RawKeyboard dataKeyboard = data.Keyboard;

            uint vk = (uint)dataKeyboard.VirtualKey;
            uint scancode = dataKeyboard.MakeCode;

            // WM_SYSKEYDOWN covers keys pressed with Alt; every other message counts as a release.
            bool pressedState = dataKeyboard.Message == WindowsMessages.WM_KEYDOWN ||
                dataKeyboard.Message == WindowsMessages.WM_SYSKEYDOWN;

            // Mode 3 of MapVirtualKey maps a scan code to a virtual key that tells left and right
            // keys apart.
            uint rvk;
            // Use a map for speed.
            if (!scanCodeToVkeyMap.TryGetValue(scancode, out rvk))
            {
                // Convert to real vkey.
                rvk = MapVirtualKey(scancode, 3);
                scanCodeToVkeyMap.Add(scancode, rvk);
            }

            keys[vk] = pressedState;

            // For left Shift the generic Shift key and the left-specific key are both updated, so
            // either can be queried.
            if (vk != rvk)
                keys[rvk] = pressedState;
        }

        /// <summary>
        /// Returns the current state of all input devices through RawKeyboardHandler.
        /// </summary>
        public KeyboardState GetKeyboardState()
        {
            KeyboardState t = new KeyboardState();

            for (int i = 0; i < keys.Length; i++)
                if (keys[i])
                    t.AddPressedKey(i);

            return t;
        }

        /// <summary>
        /// Nothing to poll; key state changes only when handler receives raw input.
        /// </summary>
        internal override void UpdateInput(bool isActive) { }

        internal override bool IsActive => false;

        internal override int Priority => 2;
    }
}
