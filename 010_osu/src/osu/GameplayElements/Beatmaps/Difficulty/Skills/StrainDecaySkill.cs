/*
 * A skill whose strain builds up with every object and decays with time: each object adds its value
 * times SkillMultiplier to the strain, which falls to StrainDecayBase of itself every second. The map is
 * cut into sections of SectionLength ms; the highest strain of each section counts, the hardest fully
 * and every next one DecayWeight times less.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Skills
{
    internal abstract class StrainDecaySkill : Skill
    {
        protected StrainDecaySkill(Mods mods) : base(mods)
        {
        }

        protected abstract double SkillMultiplier { get; }

        protected abstract double StrainDecayBase { get; }

        protected virtual double DecayWeight => 0.9;

        protected virtual int SectionLength => 400;

        protected double currentStrain;

        private readonly List<double> strainPeaks = new List<double>();
        private double currentSectionPeak;
        private double currentSectionEnd;
        private double lastTime;

        protected abstract double StrainValueOf(DifficultyHitObject current);

        private double strainDecay(double ms) => Math.Pow(StrainDecayBase, ms / 1000);

        protected override double ProcessInternal(DifficultyHitObject current)
        {
            if (current.Index == 0)
                currentSectionEnd = Math.Ceiling(current.StartTime / SectionLength) * SectionLength;

            while (current.StartTime > currentSectionEnd)
            {
                strainPeaks.Add(currentSectionPeak);
                // The next section starts from what is left of the strain at its start.
                currentSectionPeak = currentStrain * strainDecay(currentSectionEnd - lastTime);
                currentSectionEnd += SectionLength;
            }

            currentStrain *= strainDecay(current.DeltaTime);
            // A skill may work on the decayed strain itself while it values the object (taiko reading does).
            double value = StrainValueOf(current) * SkillMultiplier;
            currentStrain += value;
            currentSectionPeak = Math.Max(currentStrain, currentSectionPeak);
            lastTime = current.StartTime;

            return currentStrain;
        }

        public override IEnumerable<double> GetCurrentStrainPeaks() => strainPeaks.Append(currentSectionPeak);

        public override double DifficultyValue()
        {
            double difficulty = 0;
            double weight = 1;

            foreach (double strain in GetCurrentStrainPeaks().Where(p => p > 0).OrderByDescending(p => p))
            {
                difficulty += strain * weight;
                weight *= DecayWeight;
            }

            return difficulty;
        }
    }
}
