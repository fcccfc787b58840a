/*
 * Stamina: the hands alternate, so each hand strikes every second object. From 0.5 for slow playing,
 * the value grows as the time since the same hand's last strike shrinks.
 */
using System;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Evaluators
{
    internal static class StaminaEvaluator
    {
        public static double EvaluateDifficultyOf(DifficultyHitObject current)
        {
            DifficultyHitObject sameHand = current.Previous(1);
            if (sameHand == null)
                return 0.5;

            return 0.5 + 10 / Math.Max(current.StartTime - sameHand.StartTime, 20);
        }
    }
}
