/*
 * A colour change is hard at the first hit of each mono streak: the shorter the streak before it, the
 * faster the hands switch, and a streak as long as the one before that repeats a known pattern.
 */
using System;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Preprocessing;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Evaluators
{
    internal static class ColourEvaluator
    {
        public static double EvaluateDifficultyOf(DifficultyHitObject current)
        {
            var taikoCurrent = (TaikoDifficultyHitObject)current;
            MonoStreak streak = taikoCurrent.ColourData.MonoStreak;

            if (streak == null || streak.HitObjects[0] != taikoCurrent || streak.Previous == null)
                return 0;

            MonoStreak previous = streak.Previous;
            double difficulty = 1 / Math.Sqrt(previous.HitObjects.Count);

            if (previous.Previous != null && previous.Previous.HitObjects.Count == previous.HitObjects.Count)
                difficulty *= 0.5;

            return difficulty;
        }
    }
}
