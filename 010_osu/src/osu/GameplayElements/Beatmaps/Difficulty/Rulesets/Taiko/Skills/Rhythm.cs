/*
 * Rates rhythm difficulty for the taiko ruleset as a decaying strain, with decay base 0.4 and
 * multiplier 1.
 */
using osu.GameplayElements.Beatmaps.Difficulty.Skills;
using osu_common;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Evaluators;
using osu.GameplayElements.Beatmaps.Difficulty.Utils;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Skills
{
    internal sealed partial class Rhythm : StrainDecaySkill
    {
        public Rhythm(Mods mods, double greatHitWindow) : base(mods)
        {
            this.greatHitWindow = greatHitWindow;
        }

        protected override double SkillMultiplier => 1;
        protected override double StrainDecayBase => .4;

        protected override double StrainValueOf(DifficultyHitObject current)
        {
            double res = RhythmEvaluator.EvaluateDifficultyOf(current, greatHitWindow);
            // Stamina difficulty is shifted down by 0.5 and passed through a logistic curve, and
            // that weight scales the rhythm evaluator's result for the same object.
            double xy = StaminaEvaluator.EvaluateDifficultyOf(current) - .5;
            return res * DiffUtils.Logistic(xy, 1.0 / 15.0, 50.0, 1.0);
        }
    }
}
