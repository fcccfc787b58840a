/*
 * One kind of difficulty (aim, speed, ...) measured over a map: each difficulty object in order is
 * processed into a value, and the values are summed into one difficulty by the skill's own rule.
 */
using System.Collections.Generic;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Skills
{
    internal abstract class Skill
    {
        protected readonly Mods Mods;

        /// <summary>
        /// The value of every processed object, in order.
        /// </summary>
        protected List<double> ObjectDifficulties = new List<double>();

        protected Skill(Mods mods)
        {
            Mods = mods;
        }

        public void Process(DifficultyHitObject current)
        {
            ObjectDifficulties.Add(ProcessInternal(current));
        }

        protected abstract double ProcessInternal(DifficultyHitObject current);

        public abstract double DifficultyValue();

        /// <summary>
        /// What a strain graph shows of this skill.
        /// </summary>
        public virtual IEnumerable<double> GetCurrentStrainPeaks() => ObjectDifficulties;
    }
}
