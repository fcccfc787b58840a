/*
 * The mania strain: every note adds its column's own strain, which builds up with quick notes in one
 * column and falls to an eighth of itself each second, and the overall strain of the note (holds that
 * overlap it); the sum decays to 0.3 of itself each second.
 */
using System;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Mania.Evaluators;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Mania.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Skills;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Mania.Skills
{
    internal sealed class Strain : StrainDecaySkill
    {
        private const double individual_decay_base = 0.125;

        private readonly double[] individualStrains;
        private readonly double[] lastColumnTimes;

        public Strain(Mods mods, int totalColumns) : base(mods)
        {
            individualStrains = new double[totalColumns];
            lastColumnTimes = new double[totalColumns];
        }

        protected override double SkillMultiplier => 1;

        protected override double StrainDecayBase => 0.3;

        protected override double StrainValueOf(DifficultyHitObject current)
        {
            var maniaCurrent = (ManiaDifficultyHitObject)current;
            int column = maniaCurrent.Column;

            individualStrains[column] *= Math.Pow(individual_decay_base, (maniaCurrent.StartTime - lastColumnTimes[column]) / 1000);
            individualStrains[column] += 2;
            lastColumnTimes[column] = maniaCurrent.StartTime;

            return individualStrains[column] + OverallStrainEvaluator.EvaluateDifficultyOf(current);
        }
    }
}
