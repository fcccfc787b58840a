using osu.GameModes.Play.Rulesets.Catch;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch.Skills;
using osu.GameplayElements.Beatmaps.Difficulty.Skills;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Fruits;
using osu_common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch
{
    /// <summary>
    /// A structure to hold metadata about the difficulty calculation for osu!ctb.
    /// </summary>
    internal struct CatchDifficultyAttributes : DifficultyAttributes
    {
        public double StarRating { get; set; }
        public Mods Mods { get; set; }
    }

    /// <summary>
    /// A difficulty calculator object for osu!ctb.
    /// </summary>
    internal sealed class CatchDifficultyCalculator : DifficultyCalculator
    {
        /// <summary>
        /// Create a new osu!ctb difficulty calculator.
        /// </summary>
        /// <param name="beatmap">The beatmap to calculate for.</param>
        public CatchDifficultyCalculator(Beatmap beatmap)
            : base(beatmap)
        {
        }

        protected override PlayModes PlayMode => PlayModes.CatchTheBeat;

        /// <summary>
        /// Mods that can be combined in an exclusive way.
        /// </summary>
        public override Mod[] ModCombinations =>
            new Mod[]
            {
                new SingleMod(Mods.DoubleTime),
                new SingleMod(Mods.HalfTime),
                new SingleMod(Mods.Easy),
                new SingleMod(Mods.HardRock),
            };

        /// <summary>
        /// Mods that are relevant to difficulty calculation of osu!ctb.
        /// </summary>
        public static Mods RelevantMods =>
            Mods.Easy | Mods.HardRock | Mods.DoubleTime | Mods.HalfTime;

        internal override HitObjectManager NewHitObjectManager() => new HitObjectManagerFruits(false);

        protected override double ComputeDifficulty(Dictionary<string, string> categoryDifficulty)
        {
            CatchDifficultyAttributes attributes = (CatchDifficultyAttributes)Calculate();

            if (categoryDifficulty != null)
            {
                categoryDifficulty.Add("Star Rating", attributes.StarRating.ToString(@"0.00", GameBase.nfi));
                double Preempt = HitObjectManager.PreEmpt / TimeRate;
                double CS = Preempt > 1200 ? (-(Preempt - 1800)) / 120 : -(Preempt - 1200) / 150 + 5;
                categoryDifficulty.Add("Approach Rate", CS.ToString(@"0.00", GameBase.nfi));
                categoryDifficulty.Add("Hit Objects", HitObjects.Count.ToString(GameBase.nfi));
            }

            return attributes.StarRating;
        }

        protected override Skill[] CreateSkills(Mods mods) => new Skill[] { new Movement(mods, CatchDifficultyHitObject.NormalizedHitObjectRadius, TimeRate) };

        protected override DifficultyAttributes CreateDifficultyAttributes(Skill[] skills)
        {
            if (HitObjects.Count == 0)
                return new CatchDifficultyAttributes { Mods = (Mods)HitObjectManager.ActiveMods };

            return new CatchDifficultyAttributes
            {
                StarRating = Math.Sqrt(skills.OfType<Movement>().Single().DifficultyValue()) * 4.59,
                Mods = (Mods)HitObjectManager.ActiveMods
            };
        }

        protected override bool ModsRequireReload(Mods mods) => ((((Mods)HitObjectManager.ActiveMods) ^ mods) & (Mods.HardRock | Mods.Easy)) > 0;

        protected override IEnumerable<DifficultyHitObject> CreateDifficultyHitObjects()
        {
            float scalingFactor;
            List<DifficultyHitObject> difficultyHitObjects = new List<DifficultyHitObject>(HitObjects.Count);
            HitObject lastHitObject = null;

            // The catcher's 305 pixel art at 0.7, scaled with the circles as the 128 pixel circle is: HitObjectRadius / 64 units a pixel.
            float spawnDistance = 305f * HitObjectManager.HitObjectRadius / 64 * 0.7f;
            ((HitObjectManagerFruits)this.HitObjectManager).InitializeHyperDash(spawnDistance);
            scalingFactor = spawnDistance / 2;

            scalingFactor *= 0.8f; // Reduced AR 5 circle size for osu!ctb (AR 0 will be half the screen)

            // Circle sizes of >5.5 make the catcher spaz out due to weird Hyper Dash behaviour
            scalingFactor *= 1f - Math.Max(0f, Beatmap.DifficultyCircleSize - 5.5f) / 16;

            foreach (HitObject currentHitObject in HitObjects)
            {
                if (currentHitObject is HitCircleFruitsSpin || currentHitObject is HitCircleFruitsTickTiny)
                    continue;

                if (lastHitObject != null)
                    difficultyHitObjects.Add(new CatchDifficultyHitObject(currentHitObject, lastHitObject, TimeRate, scalingFactor, difficultyHitObjects, difficultyHitObjects.Count));

                lastHitObject = currentHitObject;
            }

            return difficultyHitObjects;
        }
    }
}
