/*
 * Flashlight: how hard the map is to read through the small lit circle. Each object counts the
 * distance to the objects shortly before it, which cannot all be seen at once; Hidden makes it harder.
 * Memory is needed over the whole map, so every section counts in full.
 */
using System;
using System.Linq;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Skills;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Preprocessing;
using osu.GameplayElements.HitObjects;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Skills
{
    internal sealed class Flashlight : StrainDecaySkill
    {
        public Flashlight(Mods mods) : base(mods)
        {
        }

        protected override double SkillMultiplier => 1.5;

        protected override double StrainDecayBase => 0.15;

        protected override double StrainValueOf(DifficultyHitObject current)
        {
            if (current.BaseObject is Spinner)
                return 0;

            var osuCurrent = (OsuDifficultyHitObject)current;
            double result = 0;

            for (int i = 0; i < Math.Min(current.Index, 10); i++)
            {
                var previous = (OsuDifficultyHitObject)current.Previous(i);
                double elapsed = current.StartTime - previous.StartTime;
                if (previous.BaseObject is Spinner || elapsed > osuCurrent.PreEmpt)
                    break;

                double distance = (current.BaseObject.Position - previous.LazyEndPosition).Length() * 50 / osuCurrent.CircleRadius;
                result += distance / Math.Max(elapsed, 25);
            }

            if ((Mods & Mods.Hidden) > 0)
                result *= 1.2;

            return result * result;
        }

        public override double DifficultyValue() => GetCurrentStrainPeaks().Sum();

        public static double DifficultyToPerformance(double difficulty) => 25 * Math.Pow(difficulty, 2);
    }
}
