/*
 * A strain skill of the standard mode, with the curve that turns its difficulty into performance.
 */
using System;
using osu.GameplayElements.Beatmaps.Difficulty.Skills;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Skills
{
    internal abstract class OsuStrainSkill : StrainDecaySkill
    {
        protected OsuStrainSkill(Mods mods) : base(mods)
        {
        }

        /// <summary>
        /// Performance grows with the cube of the difficulty; 0.0675 (one star step) and below gives 0.01.
        /// </summary>
        public static double DifficultyToPerformance(double difficulty) => Math.Pow(5 * Math.Max(1, difficulty / 0.0675) - 4, 3) / 100000;
    }
}
