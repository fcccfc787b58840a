/*
 * Small maths the difficulty evaluators share.
 */
using System;

namespace osu.GameplayElements.Beatmaps.Difficulty.Utils
{
    internal static class DiffUtils
    {
        public static double Pow(double x, double y) => Math.Pow(x, y);

        /// <summary>
        /// 0 at or below start, 1 at or above end, an S-curve between.
        /// </summary>
        public static double Smoothstep(double x, double start, double end)
        {
            x = Math.Max(0, Math.Min(1, (x - start) / (end - start)));
            return x * x * (3 - 2 * x);
        }

        /// <summary>
        /// As Smoothstep, with a flatter start and end.
        /// </summary>
        public static double Smootherstep(double x, double start, double end)
        {
            x = Math.Max(0, Math.Min(1, (x - start) / (end - start)));
            return x * x * x * (x * (6 * x - 15) + 10);
        }

        /// <summary>
        /// The BPM at which notes delimiter to a beat lie ms apart.
        /// </summary>
        public static double MillisecondsToBPM(double ms, int delimiter = 4) => 60000 / (ms * delimiter);

        public static double BPMToMilliseconds(double bpm, int delimiter = 4) => 60000 / (bpm * delimiter);

        /// <summary>
        /// maxValue / 2 at x = midpointOffset, falling towards 0 as x grows for a positive multiplier (rising for a negative one).
        /// </summary>
        public static double Logistic(double x, double midpointOffset, double multiplier, double maxValue = 1) => maxValue / (1 + Math.Exp(multiplier * (x - midpointOffset)));
    }
}
