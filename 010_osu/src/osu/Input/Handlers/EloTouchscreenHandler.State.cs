/*
 * What the Elo touchscreen handler keeps and the Elo driver it reads. Its thread turns each raw
 * touch into a position in window pixels through the calibration (raw = offset + position * ratio),
 * found from two touches near opposite corners of the window; UpdateInput turns touches into
 * alternating button presses. The driver's library answers the screen's bounds and its touches;
 * where it is not installed its first call throws and the handler is not added.
 */
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace osu.Input.Handlers
{
    sealed partial class EloTouchscreenHandler
    {
        internal bool Calibrated;

        private Vector2 rawRatio;
        private Vector2 rawOffset;

        /// <summary>
        /// The raw and window positions of the calibration's first (top left) and second (bottom
        /// right) touch.
        /// </summary>
        private Point ratioBase1, ratioBase2, ratioBase1S, ratioBase2S;

        private int pendingX, pendingY;
        private bool pendingTouch;
        private ButtonState state;

        /// <summary>
        /// Whether the last touch pressed the left button.
        /// </summary>
        private bool left;
        private ButtonState leftState, rightState;
        private bool isActive;

        [DllImport("EloPubIf.dll")]
        private static extern int EloGetScreenInfo(uint[] screenInfo, out int screenCount);

        [DllImport("EloPubIf.dll")]
        private static extern unsafe int EloGetTouch(TouchPoint* point, bool translated, GetPointsCode code, ref uint time);
    }

    internal enum GetPointsCode
    {
    }

    internal enum GetPointsStatus
    {
        Contact = 1
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct TouchPoint
    {
        public int X;
        public int Y;
        public int Z;
        public GetPointsStatus Status;
    }
}
