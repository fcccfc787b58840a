/*
 * Window message hook signature and bit flags for touch and pointer records.
 */
using System;
using System.Windows.Forms;

namespace osu.Input.Handlers
{
    /// <summary>
    /// ref lets a handler change the caller's Message, such as its Result, not a copy.
    /// </summary>
    public delegate void WndProcDelegate(ref Message m);

    [Flags]
    public enum RawTouchFlags
    {
        None = 0x0,
        PrimaryContact = 0x1
    }

    public enum RawTouchMaskFlags
    {
        None = 0,
        ContactArea = 0x1,
        Orientation = 0x2,
        Pressure = 0x4
    }

    /// <summary>
    /// Flags combine with |, so a pressed primary contact reads PRIMARY | INCONTACT | DOWN =
    /// 0x12004; test bits with &amp;, not equality.
    /// </summary>
    [Flags]
    public enum RawPointerFlags
    {
        NONE = 0x00000000,
        NEW = 0x00000001,
        INRANGE = 0x00000002,
        INCONTACT = 0x00000004,
        FIRSTBUTTON = 0x00000010,
        SECONDBUTTON = 0x00000020,
        THIRDBUTTON = 0x00000040,
        FOURTHBUTTON = 0x00000080,
        PRIMARY = 0x00002000,
        CONFIDENCE = 0x00004000,
        CANCELED = 0x00008000,
        DOWN = 0x00010000,
        UPDATE = 0x00020000,
        UP = 0x00040000,
        WHEEL = 0x00080000,
        HWHEEL = 0x00100000,
        CAPTURECHANGED = 0x00200000,
        HASTRANSFORM = 0x00400000
    }
}
