/*
 * Computes star rating and summary figures for osu!mania beatmaps. CreateDifficultyHitObjects
 * turns each hit object after the first into a ManiaDifficultyHitObject linked to its predecessor
 * and to per-column lists. CreateSkills supplies one Strain skill sized to the column count, and
 * CreateDifficultyAttributes scales its value into stars. ComputeDifficulty runs Calculate and,
 * when given a dictionary, adds formatted figures. Key-count mods appear among the combinations
 * only for converted beatmaps, and ModsRequireReload reports true when the key mods differ from
 * the active ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using osu_common;
using osu.Audio;
using osu.GameplayElements.HitObjects.Mania;
using osu.GameModes.Play.Rulesets.Mania;
using osu.GameplayElements.Beatmaps.Difficulty.Skills;
using osu.GameplayElements.Scoring;
using JetBrains.Annotations;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Mania.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Mania.Skills;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Mania
{
    /// <summary>
    /// A structure to hold metadata about the difficulty calculation for osu!mania.
    /// </summary>
    struct ManiaDifficultyAttributes : DifficultyAttributes
    {
        public double StarRating { get; set; }
        public Mods Mods { get; set; }
    }

    /// <summary>
    /// A difficulty calculator object for osu!mania.
    /// </summary>
    internal sealed class ManiaDifficultyCalculator : DifficultyCalculator
    {
        /// <summary>
        /// Create a new osu!mania difficulty calculator.
        /// </summary>
        /// <param name="beatmap">The beatmap to calculate for.</param>
        public ManiaDifficultyCalculator(Beatmap beatmap)
            : base(beatmap)
        {
        }

        protected override PlayModes PlayMode => PlayModes.OsuMania;

        /// <summary>
        /// A beatmap whose own mode is not mania counts as a convert, which adds key-count
        /// variants.
        /// </summary>
        public override Mod[] ModCombinations =>
            difficultyAdjustmentMods(Beatmap.PlayMode != PlayModes.OsuMania);

        /// <summary>
        /// Mods which aren't escalated difficulty adjustment.
        /// </summary>
        private static Mod[] baseMods =>
            new Mod[]
            {
                new SingleMod(Mods.DoubleTime),
                new SingleMod(Mods.HalfTime),
                new SingleMod(Mods.Easy),
                new SingleMod(Mods.HardRock),
            };

        /// <summary>
        /// Mods that are relevant in osu!mania.
        /// </summary>
        public static Mods RelevantMods =>
            Mods.Easy | Mods.HardRock | Mods.DoubleTime | Mods.HalfTime | Mods.Key4 | Mods.Key5 | Mods.Key6 | Mods.Key7 | Mods.Key8 | Mods.Key9;

        /// <summary>
        /// Builds <see cref="ModCombinations"/>.
        /// </summary>
        /// <param name="isConvert">Whether the beatmap is a convert.</param>
        /// <returns>All difficulty adjustment mods.</returns>
        private static Mod[] difficultyAdjustmentMods(bool isConvert)
        {
            // Copied to a list so the base set can be extended without altering it.
            var mods = baseMods.ToList();

            if (!isConvert)
                return mods.ToArray();

            // Each key count from 4 to 9 appears alone and paired with KeyCoop: 4 base mods plus
            // 12 gives 16 combinations for converts.
            return mods.Concat(new Mod[]
            {
                new SingleMod(Mods.Key4),
                new MultiMod(Mods.Key4, Mods.KeyCoop),
                new SingleMod(Mods.Key5),
                new MultiMod(Mods.Key5, Mods.KeyCoop),
                new SingleMod(Mods.Key6),
                new MultiMod(Mods.Key6, Mods.KeyCoop),
                new SingleMod(Mods.Key7),
                new MultiMod(Mods.Key7, Mods.KeyCoop),
                new SingleMod(Mods.Key8),
                new MultiMod(Mods.Key8, Mods.KeyCoop),
                new SingleMod(Mods.Key9),
                new MultiMod(Mods.Key9, Mods.KeyCoop)
            }).ToArray();
        }

        internal override HitObjectManager NewHitObjectManager() => new HitObjectManagerMania(false);

        protected override double ComputeDifficulty(Dictionary<string, string> categoryDifficulty)
        {
            var attributes = (ManiaDifficultyAttributes)Calculate();

            if (categoryDifficulty != null)
            {
                categoryDifficulty.Add(@"Star Rating", attributes.StarRating.ToString(@"0.00", GameBase.nfi));
                // Dividing by TimeRate reflects rate mods; e.g. 40 at a rate of 1.5 gives 26.67,
                // rounded up to 27.00.
                categoryDifficulty.Add(@"Hit Window", Math.Ceiling(HitObjectManager.HitWindow300 / TimeRate).ToString(@"0.00", GameBase.nfi));
                // Hidden, HardRock, DoubleTime, Flashlight and FadeIn are masked out first, so
                // they do not affect the multiplier shown.
                categoryDifficulty.Add(@"Score Multiplier", ModManager.ScoreMultiplier((Mods)HitObjectManager.ActiveMods & ~(Mods.Hidden | Mods.HardRock | Mods.DoubleTime | Mods.Flashlight | Mods.FadeIn), PlayModes.OsuMania, Beatmap).ToString(@"0.00", GameBase.nfi));
            }

            return attributes.StarRating;
        }

        protected override DifficultyAttributes CreateDifficultyAttributes(Skill[] skills)
        {
            // An empty beatmap keeps the default star rating of 0 and never reads the skill.
            if (HitObjects.Count == 0)
                return new ManiaDifficultyAttributes { Mods = (Mods)HitObjectManager.ActiveMods };

            // The Strain value times 0.018; e.g. 250 gives 4.5 stars. Single throws unless exactly
            // one Strain is present.
            return new ManiaDifficultyAttributes
            {
                StarRating = skills.OfType<Strain>().Single().DifficultyValue() * 0.018,
                Mods = (Mods)HitObjectManager.ActiveMods
            };
        }

        protected override Skill[] CreateSkills(Mods mods) => new Skill[] { new Strain(mods, StageMania.ColumnsWithMods(Beatmap, mods)) };

        /// <summary>
        /// Only the key-count and KeyCoop bits are compared; a change in DoubleTime alone returns
        /// false.
        /// </summary>
        protected override bool ModsRequireReload(Mods mods) => ((Mods)HitObjectManager.ActiveMods & (Mods.Key1 | Mods.Key2 | Mods.Key3 | Mods.Key4 | Mods.Key5 | Mods.Key6 | Mods.Key7 | Mods.Key8 | Mods.Key9 | Mods.KeyCoop)) != (mods & (Mods.Key1 | Mods.Key2 | Mods.Key3 | Mods.Key4 | Mods.Key5 | Mods.Key6 | Mods.Key7 | Mods.Key8 | Mods.Key9 | Mods.KeyCoop));

        [NotNull]
        protected override IEnumerable<DifficultyHitObject> CreateDifficultyHitObjects()
        {
            // Uses the active mods, so the column count matches the loaded hit objects.
            int columns = StageMania.ColumnsWithMods(Beatmap, (Mods)HitObjectManager.ActiveMods);

            List<DifficultyHitObject> difficultyHitObjects = new List<DifficultyHitObject>(HitObjects.Count);

            // One list per column, so each object can reach earlier objects in its own column.
            List<DifficultyHitObject>[] columnElements = new List<DifficultyHitObject>[columns];
            for (int i = 0; i < columns; ++i)
                columnElements[i] = new List<DifficultyHitObject>();

            // Starts at 1 because each entry needs the previous hit object, so n objects give n -
            // 1 entries.
            for (int i = 1; i < HitObjects.Count; i++)
            {
                var maniaCurrent = (HitCircleMania)HitObjects[i];

                // The list count before adding is the new object's own index.
                ManiaDifficultyHitObject currentObject = new ManiaDifficultyHitObject(HitObjects[i], HitObjects[i - 1], TimeRate, difficultyHitObjects, columnElements, difficultyHitObjects.Count, (int)maniaCurrent.Column);
                difficultyHitObjects.Add(currentObject);

                // Column must lie between 0 and columns - 1, or this index throws.
                columnElements[currentObject.Column].Add(currentObject);
            }

            return difficultyHitObjects;
        }
    }
}
