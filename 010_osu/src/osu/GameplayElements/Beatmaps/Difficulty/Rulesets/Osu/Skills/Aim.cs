/*
 * Aim: how hard the cursor's moves are, from the flow of each jump (speed, turns, changes of rhythm and
 * pace) and the agility its distance over time asks for; slider paths count when IncludeSliders.
 */
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Evaluators.Aim;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Skills
{
    internal sealed class Aim : OsuStrainSkill
    {
        public readonly bool IncludeSliders;

        public Aim(Mods mods, bool includeSliders) : base(mods)
        {
            IncludeSliders = includeSliders;
        }

        protected override double SkillMultiplier => 9;

        protected override double StrainDecayBase => 0.15;

        protected override double StrainValueOf(DifficultyHitObject current) =>
            FlowAimEvaluator.EvaluateDifficultyOf(current, IncludeSliders) + AgilityEvaluator.EvaluateDifficultyOf(current) * 0.1;
    }
}
