/*
 * Scores the overall strain of one piano-style note by looking back at earlier notes that may
 * still be held. Each earlier note can mark the current one as overlapped, raise a shared hold
 * factor, and shrink the gap between the current release and the nearest other release. If the
 * note is overlapped, that gap sets an extra addition, and the result is (1 + addition) × factor.
 */
using System;
using osu.GameplayElements.Beatmaps.Difficulty.Utils;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Mania.Preprocessing;
using osu.Helpers;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Mania.Evaluators
{
    internal static class OverallStrainEvaluator
    {
        public static double EvaluateDifficultyOf(DifficultyHitObject current)
        {
            // The cast throws if a non-mania object is passed in.
            ManiaDifficultyHitObject maniaCurrent = (ManiaDifficultyHitObject)current;
            double endTime = maniaCurrent.StartTime;
            double holdEndTime = maniaCurrent.EndTime;

            bool isOverlapping = false;
            // For example, a hold from 1000 to 1500 starts this at 500, and a previous release at
            // 1480 lowers it to 20.
            double closestEndTime = Math.Abs(holdEndTime - endTime); // Lowest value we can assume with the current information
            double holdFactor = 1.0; // Factor to all additional strains in case something else is held
            double holdAddition = 0; // Addition to the current note in case it's a hold and has to be released awkwardly

            // Loop over previous hit objects and check if they're still being held
            foreach (ManiaDifficultyHitObject maniaPrev in maniaCurrent.PreviousHitObjects)
            {
                // Empty slots are skipped rather than ending the loop.
                if (maniaPrev == null)
                    continue;

                // The current note is overlapped if a previous note started before it and ends between its start and its end
                isOverlapping |= Precision.DefinitelyBigger(maniaPrev.EndTime, endTime, 1) && Precision.DefinitelyBigger(holdEndTime, maniaPrev.EndTime, 1) && Precision.DefinitelyBigger(endTime, maniaPrev.StartTime, 1);

                // We give a slight bonus to everything if something is held meanwhile
                if (Precision.DefinitelyBigger(maniaPrev.EndTime, holdEndTime, 1) && Precision.DefinitelyBigger(endTime, maniaPrev.StartTime, 1))
                    holdFactor = 1.25;

                // Every previous note narrows the gap here, but the gap only matters when some
                // note caused an overlap.
                closestEndTime = Math.Min(closestEndTime, Math.Abs(holdEndTime - maniaPrev.EndTime));
            }

            // The hold addition is given if there was an overlap, scaled by how close the nearest other release is

            if (isOverlapping)
                holdAddition = DiffUtils.Logistic(closestEndTime, 30, 0.27, 1); // Decaying function to supply the hold addition

            // For example, with no overlap and nothing held this gives 1.0, and with something
            // held across the whole note it gives 1.25.
            return (1 + holdAddition) * holdFactor;
        }
    }
}
