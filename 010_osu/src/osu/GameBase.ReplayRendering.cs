/*
 * Replay rendering drives the game loop: while it renders, the game clock moves one millisecond a tick,
 * however long the tick takes, and a tick is drawn only when the render wants a frame (FastFrame marks the
 * ticks between frames). Once the render stops the clock carries on from where the render left it.
 */
using System;

namespace osu
{
    public partial class GameBase
    {
        internal static bool RenderingMode;
        internal static bool AnalysisMode;
        internal static bool FastFrame;
        internal static bool KnockoutMode;

        /// <summary>
        /// A knockout render's manager, updated and drawn over the play, which the render controller disposes of when
        /// the render stops.
        /// </summary>
        internal static ReplayRendering.KnockoutManager knockoutManager;

        private static int renderTimingStart;
        private static int renderTicks;
        private static bool renderClock;
        private static double clockOffset;

        /// <summary>
        /// The render's clock starts at the current game time.
        /// </summary>
        internal static void BeginReplayRenderTiming()
        {
            renderTimingStart = Time;
            renderTicks = 0;
        }

        /// <summary>
        /// The game time of this tick: the render's millisecond steps, else the wall clock.
        /// </summary>
        private double nextTickTime()
        {
            if (renderClock != RenderingMode)
            {
                renderClock = RenderingMode;
                if (!renderClock)
                    clockOffset = Time - clock.Elapsed.TotalMilliseconds;
            }

            return renderClock ? renderTimingStart + ++renderTicks : clock.Elapsed.TotalMilliseconds + clockOffset;
        }
    }
}
