/*
 * Value sets for raw pointer kinds, button transitions, keyboard record flags, device registration
 * flags, raw input record types and HID usage codes. Device registration pairs an HIDUsagePage
 * with an HIDUsage, such as Generic with Joystick.
 */
using System;
using OpenTK.Input;

namespace osu.Input.Handlers
{
    public enum RawPointerType
    {
        NONE,
        MOUSE,
        TOUCH,
        PEN
    }

    public enum RawPointerButtonType
    {
        NONE,
        UP,
        DOWN
    }

    /// <summary>
    /// KeyMake is zero, so a key-down is the absence of KeyBreak; other bits can be set alongside
    /// it, so test KeyBreak with &amp; rather than comparing to KeyMake.
    /// </summary>
    public enum RawKeyboardFlags : ushort
    {
        /// <summary>
        /// The key is down.
        /// </summary>
        KeyMake = 0,

        /// <summary>
        /// The key is up.
        /// </summary>
        KeyBreak = 1,

        /// <summary>
        /// The scan code has the E0 prefix.
        /// </summary>
        KeyE0 = 2,

        /// <summary>
        /// The scan code has the E1 prefix.
        /// </summary>
        KeyE1 = 4,

        TerminalServer = 0x8,

        KeyAltEmulated = 0x10
    }

    /// <summary>
    /// Bits combine with |, for example InputSink | DeviceNotify = 0x2100.
    /// </summary>
    [Flags]
    public enum RawInputDeviceFlags
    {
        Remove = 0x1,
        Exclude = 0x10,
        PageOnly = 0x20,
        NoLegacy = 0x30,
        InputSink = 0x100,
        CaptureMouse = 0x200,
        NoHotKeys = 0x200,
        AppKeys = 0x400,
        ExInputSink = 0x1000,
        DeviceNotify = 0x2000
    }

    public enum RawInputType
    {
        Mouse = 0,
        Keyboard = 1,
        HID = 2,
        Scan = 3
    }

    /// <summary>
    /// Page values are explicit and not contiguous; 0x06 and 0x0E have no member.
    /// </summary>
    public enum HIDUsagePage : ushort
    {
        Generic = 0x01,
        Simulation = 0x02,
        VR = 0x03,
        Sport = 0x04,
        Game = 0x05,
        Keyboard = 0x07,
        LED = 0x08,
        Button = 0x09,
        Ordinal = 0x0A,
        Telephony = 0x0B,
        Consumer = 0x0C,
        Digitizer = 0x0D,
        PID = 0x0F,
        Unicode = 0x10
    };

    public enum HIDUsage : ushort
    {
        Pointer = 0x01,
        Mouse = 0x02,
        Joystick = 0x04,
        GamePad = 0x05,
        Keyboard = 0x06,
    }
}
