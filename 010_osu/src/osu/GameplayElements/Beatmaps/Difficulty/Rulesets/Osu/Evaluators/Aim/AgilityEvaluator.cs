/*
 * Scores aim agility for one object: the movement into it, capped and scaled to 0 to 1, is divided
 * by its adjusted time gap. The result is multiplied by a small-circle bonus and by a bonus that
 * grows as the gap shrinks, and spinners score zero.
 */
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Utils;
using osu.GameplayElements.HitObjects;
using System;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Evaluators.Aim
{
    /// <summary>
    /// Evaluator for calculating aim agility bonus.
    /// Calculates constant bonus for faster acceleration
    /// </summary>
    internal static class AgilityEvaluator
    {
        /// <summary>
        /// Evaluates the difficulty of aiming at the current object, based on the object's distance from the previous object as well as the BPM.
        /// </summary>
        public static double EvaluateDifficultyOf(DifficultyHitObject current)
        {
            if (current.BaseObject is Spinner)
                return 0;

            OsuDifficultyHitObject cOsu = (OsuDifficultyHitObject)current;
            // Previous is only called after the first object; on the first object last stays null
            // and prevTD becomes 0.
            OsuDifficultyHitObject last = current.Index > 0 ? (OsuDifficultyHitObject)current.Previous(0) : null;

            // get TD of combination of current and previous object
            double prevTD = last?.LazyTravelDistance ?? 0;

            // With prevTD 20, jump 40, 100 ms and a bonus of 1: 60/120 = 0.5, then ×1000/100 = 5,
            // then ×highBpmBonus(100) ≈ 6.7, giving about 33.6; distances above 120 add nothing
            // more.
            return (Math.Min(prevTD + cOsu.LazyJumpDistance, 120) / 120) * 1000 / cOsu.AdjustedDeltaTime * DiffUtils.Pow(cOsu.SmallCircleBonus, 1.5) * highBpmBonus(cOsu.AdjustedDeltaTime);
        }

        /// <summary>
        /// Near 1 for long gaps (1/(1-0.2) = 1.25 at 1000 ms) and rising steeply as the gap
        /// shortens (about 6.7 at 100 ms).
        /// </summary>
        private static double highBpmBonus(double ms) => 1 / (1 - DiffUtils.Pow(0.2, ms / 1000));
    }
}
