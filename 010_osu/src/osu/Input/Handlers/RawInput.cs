/*
 * Plain structs for raw input device registration, input headers and keyboard records, plus a
 * callback type that receives RawInput.
 */
using System;

namespace osu.Input.Handlers
{
    delegate void RawInputDelegate(RawInput data);

    /// <summary>
    /// Structs default to sequential layout, so field order decides how a native buffer maps onto
    /// these fields.
    /// </summary>
    public struct RawInputDevice
    {
        public HIDUsagePage UsagePage;
        public HIDUsage Usage;
        public RawInputDeviceFlags Flags;
        public IntPtr WindowHandle;
    }

    public struct RawInputHeader
    {
        public RawInputType Type;
        public int Size;
        public IntPtr Device;
        public IntPtr wParam;
    }

    /// <summary>
    /// One raw input record as the window receives it: the header, then the device's data (only
    /// keyboards are registered).
    /// </summary>
    public struct RawInput
    {
        public RawInputHeader Header;
        public RawKeyboard Keyboard;
    }

    //http://msdn.microsoft.com/en-us/library/windows/desktop/ms645553%28v=vs.85%29.aspx
    public struct RawKeyboard
    {
        public ushort MakeCode;
        public RawKeyboardFlags Flags;
        public short Reserved;
        public VirtualKeys VirtualKey;
        public WindowsMessages Message;
        public int ExtraInformation;
    }
}
