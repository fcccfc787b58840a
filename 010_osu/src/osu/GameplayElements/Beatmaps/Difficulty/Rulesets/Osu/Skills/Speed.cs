/*
 * Speed: how fast the notes must be tapped.
 */
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Evaluators.Speed;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Skills
{
    internal sealed class Speed : OsuStrainSkill
    {
        public Speed(Mods mods) : base(mods)
        {
        }

        protected override double SkillMultiplier => 0.4;

        protected override double StrainDecayBase => 0.3;

        protected override double StrainValueOf(DifficultyHitObject current) => SpeedEvaluator.EvaluateDifficultyOf(current);
    }
}
