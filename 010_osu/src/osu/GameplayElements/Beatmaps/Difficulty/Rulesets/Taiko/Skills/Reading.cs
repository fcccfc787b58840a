/*
 * Scores the taiko reading skill as a decaying strain fed only by normal hit objects. For each
 * such note, the running strain is scaled by a factor that depends on the note's place in its mono
 * streak. It is then decayed by StrainDecayBase, and the reading evaluator's difficulty is added.
 */
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Evaluators;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Skills;
using osu.GameplayElements.Beatmaps.Difficulty.Utils;
using osu.GameplayElements.HitObjects;

using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Skills
{
    /// <summary>
    /// Represents the complexity of the reading skill.
    /// </summary>
    internal sealed class Reading : StrainDecaySkill
    {
        /// <summary>
        /// The compulsory constructor of this skill.
        /// </summary>
        /// <param name="mods">The total set of mods of this play.</param>
        public Reading(Mods mods)
            : base(mods) { }

        protected override double SkillMultiplier { get { return 1.0; } }

        protected override double StrainDecayBase { get { return 0.4; } }

        protected override double StrainValueOf(DifficultyHitObject current)
        {
            // Other object types return 0 and leave currentStrain untouched.
            if (!current.BaseObject.IsType(HitObjectType.Normal)) return 0;

            TaikoDifficultyHitObject curRhythm = (TaikoDifficultyHitObject)current;
            // The note's index within its mono streak, or 0 when it has no streak.
            int monoStreakCount = curRhythm.ColourData.MonoStreak?.HitObjects.IndexOf(curRhythm) ?? 0;
            currentStrain *= DiffUtils.Logistic(monoStreakCount, 4, -0.04, 0.5) + 0.5;
            currentStrain *= StrainDecayBase;
            // With SkillMultiplier at 1.0, the evaluator's value is added unscaled.
            currentStrain += ReadingEvaluator.EvaluateDifficultyOf(curRhythm) * SkillMultiplier;
            return currentStrain;
        }
    }
}
