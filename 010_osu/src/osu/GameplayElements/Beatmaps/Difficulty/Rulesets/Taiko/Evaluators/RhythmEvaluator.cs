/*
 * A rhythm change is hard when the gap before a hit differs from the gap before the one before it: a
 * halving or doubling counts fully, and a difference smaller than the great hit window hardly at all.
 */
using System;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Utils;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Evaluators
{
    internal static class RhythmEvaluator
    {
        public static double EvaluateDifficultyOf(DifficultyHitObject current, double greatHitWindow)
        {
            var taikoCurrent = (TaikoDifficultyHitObject)current;
            var taikoPrevious = (TaikoDifficultyHitObject)current.Previous(0);

            if (taikoPrevious == null || taikoCurrent.NormalisedDeltaTime <= 0 || taikoPrevious.NormalisedDeltaTime <= 0)
                return 0;

            double change = Math.Abs(Math.Log(taikoCurrent.NormalisedDeltaTime / taikoPrevious.NormalisedDeltaTime, 2));
            double noticeable = DiffUtils.Smoothstep(Math.Abs(taikoCurrent.NormalisedDeltaTime - taikoPrevious.NormalisedDeltaTime), 0, greatHitWindow);

            return Math.Min(change, 1) * noticeable;
        }
    }
}
