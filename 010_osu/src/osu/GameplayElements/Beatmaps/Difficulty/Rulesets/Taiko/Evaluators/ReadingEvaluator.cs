/*
 * Reading: hits close together crowd the playfield. The value grows as the time since the last object
 * shrinks: 0.5 at 100 ms, 1 at 50 ms, and no more below 25 ms.
 */
using System;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Preprocessing;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Evaluators
{
    internal static class ReadingEvaluator
    {
        public static double EvaluateDifficultyOf(TaikoDifficultyHitObject current) => 50 / Math.Max(current.DeltaTime, 25);
    }
}
