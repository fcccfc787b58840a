/*
 * A single touch contact record and a callback type that receives it by value.
 */
using System;
using System.Windows.Forms;
using osu_common.Bancho;

namespace osu.Input.Handlers
{
    delegate void RawTouchDelegate(RawTouchInput data);

    public struct RawTouchInput
    {
        public int X;
        public int Y;
        public IntPtr Source;
        public int ID;
        public RawTouchFlags Flags;
        /// <summary>
        /// ContactArea is the only mask bit with matching fields here, AreaWidth and AreaHeight.
        /// </summary>
        public RawTouchMaskFlags Mask;
        public int Time;
        public int ExtraInfo;
        public uint AreaWidth;
        public uint AreaHeight;
    }
}
