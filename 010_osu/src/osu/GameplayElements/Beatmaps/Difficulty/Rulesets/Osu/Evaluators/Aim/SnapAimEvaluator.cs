/*
 * Shared angle measure of the aim evaluators.
 */
using System;
using osu.GameplayElements.Beatmaps.Difficulty.Utils;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Evaluators.Aim
{
    internal static class SnapAimEvaluator
    {
        /// <summary>
        /// 1 for a full turn back (angle 0), 0 for going on straight (angle π), eased between.
        /// </summary>
        public static double CalcAngleAcuteness(double angle) => 1 - DiffUtils.Smoothstep(angle, 0, Math.PI);
    }
}
