/*
 * Holds one pointer event record, a mouse, touch or pen event according to Type, and a callback
 * type that receives it by value.
 */
using System;
using System.Drawing;

namespace osu.Input.Handlers
{
    delegate void RawPointerDelegate(RawPointerInput data);

    public struct RawPointerInput
    {
        public RawPointerType Type;
        public Int32 ID;
        public UInt32 FrameID;
        public RawPointerFlags Flags;
        public IntPtr SourceDevice;
        public IntPtr TargetWindow;
        /// <summary>
        /// Each location is kept in both pixel and himetric units, with separate Raw copies of
        /// both.
        /// </summary>
        public Point PixelLocation;
        public Point HimetricLocation;
        public Point PixelLocationRaw;
        public Point HimetricLocationRaw;
        public Int32 Time;
        public UInt32 HistoryCount;
        public Int32 InputData;
        public UInt32 KeyStates;
        public UInt64 PerformanceCount;
        public RawPointerButtonType ButtonChangeType;
    }
}
