using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Evaluators;
using osu.GameplayElements.Beatmaps.Difficulty.Skills;

using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Skills
{
    /// <summary>
    /// Represents the complexity of the colour skill.
    /// </summary>
    internal sealed class Colour : StrainDecaySkill
    {
        /// <summary>
        /// The compulsory constructor of this skill.
        /// </summary>
        /// <param name="mods">The total set of mods of this play.</param>
        public Colour(Mods mods)
            : base(mods) { }

        protected override double SkillMultiplier { get { return 0.12; } }

        protected override double StrainDecayBase { get { return 0.8; } }

        protected override double StrainValueOf(DifficultyHitObject current) => ColourEvaluator.EvaluateDifficultyOf(current);
    }
}
