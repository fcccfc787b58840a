/*
 * The taiko star rating: the hit objects as the file gives them (circles are hits, sliders drum rolls,
 * spinners swells), rated for colour changes, rhythm changes and reading, the three summed as a 1.5
 * power mean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Skills;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Utils;
using osu.GameplayElements.Beatmaps.Difficulty.Skills;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko
{
    internal struct TaikoDifficultyAttributes : DifficultyAttributes
    {
        public double StarRating { get; set; }
        public Mods Mods { get; set; }
    }

    internal sealed class TaikoDifficultyCalculator : DifficultyCalculator
    {
        public TaikoDifficultyCalculator(Beatmap beatmap)
            : base(beatmap)
        {
        }

        protected override PlayModes PlayMode => PlayModes.Taiko;

        public override Mod[] ModCombinations => new Mod[]
        {
            new SingleMod(Mods.DoubleTime),
            new SingleMod(Mods.HalfTime),
            new SingleMod(Mods.Easy),
            new SingleMod(Mods.HardRock),
        };

        internal override HitObjectManager NewHitObjectManager() => new HitObjectManagerOsu(false);

        protected override bool ModsRequireReload(Mods mods) => ((HitObjectManager.ActiveMods ^ mods) & (Mods.HardRock | Mods.Easy)) > 0;

        protected override double ComputeDifficulty(Dictionary<string, string> categoryDifficulty)
        {
            var attributes = (TaikoDifficultyAttributes)Calculate();

            if (categoryDifficulty != null)
            {
                categoryDifficulty.Add(@"Star Rating", attributes.StarRating.ToString(@"0.00", GameBase.nfi));
                categoryDifficulty.Add(@"Hit Window", (HitObjectManager.HitWindow300 / TimeRate).ToString(@"0.00", GameBase.nfi));
            }

            return attributes.StarRating;
        }

        protected override Skill[] CreateSkills(Mods mods) => new Skill[]
        {
            new Colour(mods),
            new Rhythm(mods, HitObjectManager.HitWindow300 / TimeRate),
            new Reading(mods)
        };

        protected override DifficultyAttributes CreateDifficultyAttributes(Skill[] skills)
        {
            if (HitObjects.Count == 0)
                return new TaikoDifficultyAttributes { Mods = HitObjectManager.ActiveMods };

            double colour = skills.OfType<Colour>().Single().DifficultyValue();
            double rhythm = skills.OfType<Rhythm>().Single().DifficultyValue();
            double reading = skills.OfType<Reading>().Single().DifficultyValue();

            double total = Math.Pow(Math.Pow(colour, 1.5) + Math.Pow(rhythm, 1.5) + Math.Pow(reading, 1.5), 1 / 1.5);

            return new TaikoDifficultyAttributes
            {
                StarRating = Math.Sqrt(total) * 0.5,
                Mods = HitObjectManager.ActiveMods
            };
        }

        protected override IEnumerable<DifficultyHitObject> CreateDifficultyHitObjects()
        {
            var objects = new List<DifficultyHitObject>();
            var taikoObjects = new List<TaikoDifficultyHitObject>();

            for (int i = 1; i < HitObjects.Count; i++)
            {
                var h = new TaikoDifficultyHitObject(HitObjects[i], HitObjects[i - 1], TimeRate, objects, objects.Count);
                objects.Add(h);
                taikoObjects.Add(h);
            }

            // Hits of one colour in a row form a mono streak; a drum roll or swell between them does not break it.
            MonoStreak streak = null;
            foreach (TaikoDifficultyHitObject h in taikoObjects.Where(h => h.IsHit))
            {
                if (streak == null || streak.HitObjects[0].IsKat != h.IsKat)
                    streak = new MonoStreak { Previous = streak };

                streak.HitObjects.Add(h);
                h.ColourData.MonoStreak = streak;
            }

            foreach (KeyValuePair<TaikoDifficultyHitObject, double> normalised in DeltaTimeNormaliser.Normalise(taikoObjects, 2))
                normalised.Key.NormalisedDeltaTime = normalised.Value;

            return objects;
        }
    }
}
