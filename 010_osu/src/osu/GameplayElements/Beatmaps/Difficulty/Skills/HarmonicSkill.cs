/*
 * Turns per-object difficulty values into one rating by a weighted sum. Values are sorted largest
 * first, non-positive ones are dropped, and each weight shrinks with rank. Subclasses supply the
 * per-object value and may reshape the list before weighting.
 */
using System.Collections.Generic;
using System.Linq;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Utils;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Skills
{
    internal abstract class HarmonicSkill : Skill
    {
        protected HarmonicSkill(Mods mods) : base(mods)
        {
        }

        protected virtual double HarmonicScale => 1;

        protected virtual double DecayExponent => 0.9;

        protected sealed override double ProcessInternal(DifficultyHitObject current)
        {
            return ObjectDifficultyOf(current);
        }

        protected abstract double ObjectDifficultyOf(DifficultyHitObject current);

        /// <summary>
        /// Hook for subclasses to rescale or filter the whole list before ranking; by default it
        /// returns the list unchanged.
        /// </summary>
        protected virtual List<double> ApplyDifficultyTransformation(List<double> difficulties)
        {
            return difficulties;
        }

        public override double DifficultyValue()
        {
            if (ObjectDifficulties.Count == 0)
                return 0;

            var difficulties = ObjectDifficulties;
            if (difficulties.Count == 0)
                return 0;

            difficulties = ApplyDifficultyTransformation(difficulties);

            double difficulty = 0;
            var i = 0;

            foreach (var d in difficulties.OrderByDescending(d => d).Where(v => v > 0))
            {
                // Weight for rank i. If DiffUtils.Pow raises i to DecayExponent, the defaults give
                // 2/2 = 1 for the top value and 1.5/2.5 = 0.6 for the second.
                double factor = (1 + HarmonicScale / (1 + i)) / (DiffUtils.Pow(i, DecayExponent) + 1 + HarmonicScale / (1 + i));
                difficulty += d * factor;
                i++;
            }


            return difficulty;
        }

        /// <summary>
        /// Scales the cube of the rating by 4, so a rating of 2 gives 32 if Pow is a plain power.
        /// </summary>
        public static double DifficultyToPerformance(double difficulty)
        {
            return 4.0 * DiffUtils.Pow(difficulty, 3);
        }
    }
}
