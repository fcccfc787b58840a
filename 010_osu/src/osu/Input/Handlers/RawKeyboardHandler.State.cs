/*
 * What the raw keyboard handler keeps: the 256 virtual keys down now, the scan codes already
 * turned into virtual keys, and whether the keyboard is registered for raw input. Initialize
 * registers it and reads each record the window receives; user32 does the registering and the
 * scan-code mapping.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace osu.Input.Handlers
{
    internal sealed partial class RawKeyboardHandler
    {
        private readonly Dictionary<uint, uint> scanCodeToVkeyMap;
        private readonly bool[] keys;
        private bool isRegistered;

        internal override bool Initialize()
        {
            if (!base.Initialize())
                return false;

            Register();
            OnRawInput += handler;
            return true;
        }

        [DllImport("user32.dll")]
        private static extern uint MapVirtualKey(uint code, uint mapType);

        private static class Native
        {
            [DllImport("user32.dll")]
            internal static extern bool RegisterRawInputDevices(RawInputDevice[] devices, uint count, int size);
        }
    }
}
