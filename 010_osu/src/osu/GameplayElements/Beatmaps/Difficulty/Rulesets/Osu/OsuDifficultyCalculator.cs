/*
 * Computes a standard-mode star rating from aim, speed and optional flashlight skill values. The
 * base calculator first loads hit objects through HitObjectManagerOsu and calls
 * PreprocessHitObjects to settle slider endpoints. It then builds one difficulty object per hit
 * object after the first, and runs the skills returned by CreateSkills over them.
 * CreateDifficultyAttributes scales each skill value, adjusts it for Touch Device, Relax and
 * Autopilot, converts it to performance, and merges the results into the star rating.
 * ComputeDifficulty returns that rating and can also fill a display dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Skills;
using osu.GameplayElements.Beatmaps.Difficulty.Skills;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.Localisation;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu
{
    internal sealed class OsuDifficultyCalculator : DifficultyCalculator
    {
        public OsuDifficultyCalculator(Beatmap beatmap)
            : base(beatmap)
        {
        }

        protected override PlayModes PlayMode => PlayModes.Osu;

        /// <summary>
        /// Only these mods change the result; MaskRelevantMods filters every other mod out.
        /// </summary>
        private static Mods relevantMods => Mods.Easy | Mods.Hidden | Mods.HardRock | Mods.DoubleTime | Mods.HalfTime | Mods.Flashlight;

        public override Mod[] ModCombinations => new Mod[]
        {
            new SingleMod(Mods.HalfTime),
            new SingleMod(Mods.DoubleTime),
            new SingleMod(Mods.Easy),
            new SingleMod(Mods.HardRock),
            new SingleMod(Mods.Flashlight),
            new MultiMod(Mods.Flashlight, Mods.Hidden)
        };

        public static Mods MaskRelevantMods(Mods enabledMods)
        {
            // Example: Hidden|DoubleTime|NoFail gives Hidden|DoubleTime here, and the Hidden bit
            // is then dropped because Flashlight is absent, leaving DoubleTime.
            var mods = relevantMods & enabledMods;

            //hidden is only relevant together with flashlight
            if ((enabledMods & Mods.Flashlight) == 0)
                mods &= ~Mods.Hidden;

            return mods;
        }

        internal override HitObjectManager NewHitObjectManager() => new HitObjectManagerOsu(false);

        /// <summary>
        /// XOR gives the mods that differ between the loaded objects and the requested set. A
        /// reload is needed only when Easy or HardRock would switch on or off, since those two
        /// change the objects themselves.
        /// </summary>
        protected override bool ModsRequireReload(Mods mods) => (((Mods)HitObjectManager.ActiveMods ^ mods) & (Mods.Easy | Mods.HardRock)) > 0;

        protected override void PreprocessHitObjects()
        {
            foreach (HitObject hitObject in HitObjects)
            {
                // Only sliders need their path endpoint recomputed with ExtendedEnd cleared; every
                // other object is skipped.
                if (!(hitObject is SliderOsu slider))
                    continue;

                slider.Path.ExtendedEnd = false;
                slider.Path.calculateEndpoint();
            }
        }

        protected override double ComputeDifficulty(Dictionary<string, string> categoryDifficulty)
        {
            var attr = Calculate() as OsuDifficultyAttributes;

            // The dictionary is optional. Dictionary.Add throws if a key is already present, so
            // the caller should pass an empty one.
            if (categoryDifficulty != null)
            {
                categoryDifficulty.Add(LocalisationManager.GetString(OsuString.DifficultyStars), attr.StarRating.ToString("0.00", GameBase.nfi));
                // The 300 hit window is divided by TimeRate, so a faster rate gives a smaller
                // shown window.
                categoryDifficulty.Add(LocalisationManager.GetString(OsuString.DifficultyMaxScore), (HitObjectManager.HitWindow300 / TimeRate).ToString("0.00", GameBase.nfi));
            }

            return attr.StarRating;
        }

        protected override DifficultyAttributes CreateDifficultyAttributes(Skill[] skills)
        {
            // An empty map returns attributes with only Mods set, before any Single() call below
            // could fail.
            if (HitObjects.Count == 0)
                return new OsuDifficultyAttributes {Mods = (Mods) HitObjectManager.ActiveMods};

            // Only the Aim skill that includes sliders is used. Single() throws unless exactly one
            // such Aim, and exactly one Speed, is in the array.
            var aim = Math.Sqrt(skills.OfType<Aim>().Single(a => a.IncludeSliders).DifficultyValue()) * 0.0675;
            var speed = Math.Sqrt(skills.OfType<Speed>().Single().DifficultyValue()) * 0.0675;
            // A Flashlight skill exists only when CreateSkills got the Flashlight mod, so it is
            // otherwise null and rated 0.
            var flashlight = skills.OfType<Flashlight>().SingleOrDefault();
            var flashlightRating = flashlight == null ? 0 : Math.Sqrt(flashlight.DifficultyValue()) * 0.0675;

            // A power of 0.8 shrinks ratings above 1, so Touch Device lowers aim and flashlight.
            if (((Mods)HitObjectManager.ActiveMods & Mods.TouchDevice) > 0)
            {
                aim = Math.Pow(aim, 0.8);
                flashlightRating = Math.Pow(flashlightRating, 0.8);
            }

            // Relax takes precedence. When both Relax and Autopilot are active, only the Relax
            // branch runs.
            if (((Mods)HitObjectManager.ActiveMods & Mods.Relax) > 0)
            {
                aim *= 0.9;
                speed = 0;
                flashlightRating *= 0.7;
            }
            else if (((Mods)HitObjectManager.ActiveMods & Mods.Autopilot) > 0)
            {
                speed *= 0.5;
                aim = 0;
                flashlightRating *= 0.4;
            }

            var baseAimPerformance = OsuStrainSkill.DifficultyToPerformance(aim);
            var baseSpeedPerformance = OsuStrainSkill.DifficultyToPerformance(speed);
            double baseFlashlightPerformance = 0;

            // The flashlight rating counts only when Flashlight is active on the manager, even if
            // a Flashlight skill was passed in.
            if (((Mods)HitObjectManager.ActiveMods & Mods.Flashlight) > 0)
                baseFlashlightPerformance = Flashlight.DifficultyToPerformance(flashlightRating);

            // This is a 1.1-power sum, so the total is close to the largest part. With aim
            // performance 100 and the other two 0, the total is exactly 100.
            var basePerformance =
                Math.Pow(
                    Math.Pow(baseAimPerformance, 1.1) +
                    Math.Pow(baseSpeedPerformance, 1.1) +
                    Math.Pow(baseFlashlightPerformance, 1.1), 1.0 / 1.1);

            // Tracing a total of 100: 100000/2^(1/1.1) is about 53248, and times 100 its cube root
            // is about 174.6. Adding 4 gives 178.6, and times cbrt(1.15)*0.027 gives about 5.05
            // stars. The guard is needed because the +4 would otherwise give about 0.11 stars to
            // an empty total.
            var starRating = basePerformance > 0.00001
                ? Cbrt(1.15) * 0.027 * (Cbrt(100000 / Math.Pow(2, 1 / 1.1) * basePerformance) + 4)
                : 0;

            return new OsuDifficultyAttributes
            {
                StarRating = starRating,
                Mods = (Mods)HitObjectManager.ActiveMods
            };
        }

        protected override IEnumerable<DifficultyHitObject> CreateDifficultyHitObjects()
        {
            var objects = new List<DifficultyHitObject>();

            // Create difficulty objects for all non-first hitobjects
            for (int i = 1; i < HitObjects.Count; i++)
            {
                // The second object has no object before its predecessor, so it gets null here.
                HitObject beforeLast = i > 1 ? HitObjects[i - 2] : null;

                // The object receives the current list length as its index and the list itself, so
                // it can refer to earlier difficulty objects in the same list.
                objects.Add(new OsuDifficultyHitObject(HitObjects[i], HitObjects[i - 1], beforeLast, TimeRate, HitObjectManager.HitWindow300, HitObjectManager.HitObjectRadius, HitObjectManager.PreEmpt, objects.Count, objects));
            }

            return objects;
        }

        protected override Skill[] CreateSkills(Mods mods)
        {
            var skills = new List<Skill>
            { 
                new Aim(mods, true),
                new Speed(mods)
            };

            if ((mods & Mods.Flashlight) > 0)
                skills.Add(new Flashlight(mods));

            return skills.ToArray();
        }

        /// <summary>
        /// Called only with positive values here; Math.Pow returns NaN for a negative base with
        /// this exponent.
        /// </summary>
        private static double Cbrt(double x) => Math.Pow(x, 1.0 / 3.0);
    }
}
