/*
 * Public entry point for a live estimate. It builds SimplifiedOsuDifficultyAttributes from the
 * beatmap's own difficulty calculator and rate- and mod-adjusted AR, OD, CS and HP, caches them
 * per map checksum and mod set, and passes them to CustomPPCalculator. Aim, speed and flashlight
 * difficulty are fixed fractions of the star rating, and combo, strain and note counts are
 * estimated from object counts. Any exception or missing data yields 0 instead of propagating.
 */
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu_common;
using System;
using System.Collections.Generic;


namespace osu.Helpers
{
    /// <summary>
    /// Filled only by GetDifficultyAttributes; several counts and factors here are estimates or
    /// constants, not measured from hit objects.
    /// </summary>
    internal class SimplifiedOsuDifficultyAttributes
    {
        public double StarRating { get; set; }
        public double AimDifficulty { get; set; }
        public double SpeedDifficulty { get; set; }
        public double FlashlightDifficulty { get; set; }
        public double ApproachRate { get; set; }
        public double OverallDifficulty { get; set; }
        public double DrainRate { get; set; }
        public int HitCircleCount { get; set; }
        public int SliderCount { get; set; }
        public int SpinnerCount { get; set; }
        public int MaxCombo { get; set; }

        public double SliderFactor { get; set; }
        public int AimDifficultSliderCount { get; set; }
        public int SpeedNoteCount { get; set; }
        public double AimDifficultStrainCount { get; set; }
        public double SpeedDifficultStrainCount { get; set; }
        public double AimTopWeightedSliderFactor { get; set; }
        public double SpeedTopWeightedSliderFactor { get; set; }
    }

    public static class PPCalculator
    {
        /// <summary>
        /// Shared by every call, with no lock around it. It is emptied entirely once it holds more
        /// than 100 entries.
        /// </summary>
        private static Dictionary<string, SimplifiedOsuDifficultyAttributes> difficultyCache
        = new Dictionary<string, SimplifiedOsuDifficultyAttributes>();

        public static double Calculate(Beatmap beatmap, Mods mods, double accuracy, int combo,
    int count300, int count100, int count50, int countMiss)
        {
            // Returns 0 both for a null map and for any failure below, so the display shows 0
            // instead of throwing.
            if (beatmap == null) return 0;

            try
            {
                SimplifiedOsuDifficultyAttributes attributes = GetDifficultyAttributes(beatmap, mods);
                if (attributes == null) return 0;

                double pp = CustomPPCalculator.Calculate(attributes, beatmap, mods, accuracy, combo,
                    count300, count100, count50, countMiss);

                return pp;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private static SimplifiedOsuDifficultyAttributes GetDifficultyAttributes(Beatmap beatmap, Mods mods)
        {
            // Mods are keyed by their integer value, so each distinct mod combination on the same
            // checksum gets its own entry.
            string cacheKey = String.Format("{0}_{1}", beatmap.BeatmapChecksum, (int)mods);

            if (difficultyCache.ContainsKey(cacheKey))
                return difficultyCache[cacheKey];

            try
            {
                var calculator = beatmap.CreateDifficultyCalculator(beatmap.PlayMode);
                Dictionary<string, string> dictionary = new Dictionary<string, string>();

                // A negative star rating is treated as failure: the calculator is disposed and
                // null is returned, which makes Calculate return 0.
                double starRating = calculator.GetDifficulty(mods, dictionary, null);

                if (starRating < 0)
                {
                    calculator.Dispose();
                    return null;
                }

                double clockRate = 1.0;
                // DoubleTime is checked first, so it wins if both rate mods are set.
                if ((mods & Mods.DoubleTime) != 0)
                    clockRate = 1.5;
                else if ((mods & Mods.HalfTime) != 0)
                    clockRate = 0.75;

                // HardRock or Easy is applied first, and the rate then adjusts the resulting
                // AR and OD.
                double appliedAR = beatmap.DifficultyApproachRate;
                double appliedOD = beatmap.DifficultyOverall;
                double appliedCS = beatmap.DifficultyCircleSize;
                double appliedHP = beatmap.DifficultyHpDrainRate;

                if ((mods & Mods.HardRock) != 0)
                {
                    // Each value is capped at 10; HardRock takes precedence over Easy.
                    appliedAR = Math.Min(appliedAR * 1.4, 10.0);
                    appliedOD = Math.Min(appliedOD * 1.4, 10.0);
                    appliedCS = Math.Min(appliedCS * 1.3, 10.0);
                    appliedHP = Math.Min(appliedHP * 1.4, 10.0);
                }
                else if ((mods & Mods.Easy) != 0)
                {
                    appliedAR *= 0.5;
                    appliedOD *= 0.5;
                    appliedCS *= 0.5;
                    appliedHP *= 0.5;
                }

                appliedAR = CalculateRateAdjustedAR(appliedAR, clockRate);
                appliedOD = CalculateRateAdjustedOD(appliedOD, clockRate);

                // Aim, speed and flashlight are fixed shares of the star rating rather than
                // separate measurements.
                double aimDifficulty = starRating * 0.735;
                double speedDifficulty = starRating * 0.64;
                double flashlightDifficulty = starRating * 0.59;

                int totalObjects = beatmap.ObjectCount;
                // For example, 400 objects gives an estimated MaxCombo of 600.
                int estimatedMaxCombo = (int)(totalObjects * 1.5);

                // Never below 5; for example, 400 objects gives 10.
                double aimDifficultStrainCount = Math.Max(5, totalObjects / 40.0);
                double speedDifficultStrainCount = Math.Max(5, totalObjects / 40.0);
                int speedNoteCount = (int)(totalObjects * 0.7);

                SimplifiedOsuDifficultyAttributes result = new SimplifiedOsuDifficultyAttributes()
                {
                    StarRating = starRating,
                    AimDifficulty = aimDifficulty,
                    SpeedDifficulty = speedDifficulty,
                    FlashlightDifficulty = flashlightDifficulty,
                    ApproachRate = appliedAR,
                    OverallDifficulty = appliedOD,
                    DrainRate = appliedHP,
                    HitCircleCount = beatmap.countNormal,
                    SliderCount = beatmap.countSlider,
                    SpinnerCount = beatmap.countSpinner,
                    MaxCombo = estimatedMaxCombo,

                    SliderFactor = 0.9,
                    AimDifficultSliderCount = (int)(beatmap.countSlider * 0.5),
                    SpeedNoteCount = speedNoteCount,
                    AimDifficultStrainCount = aimDifficultStrainCount,
                    SpeedDifficultStrainCount = speedDifficultStrainCount,
                    AimTopWeightedSliderFactor = 0.3,
                    SpeedTopWeightedSliderFactor = 0.3
                };

                calculator.Dispose();


                // The check runs before insertion, so the cache can reach 101 entries before it is
                // cleared.
                if (difficultyCache.Count > 100)
                {
                    difficultyCache.Clear();
                }
                difficultyCache[cacheKey] = result;
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static double CalculateRateAdjustedAR(double ar, double clockRate)
        {
            // Converts AR to an approach time in ms, divides it by the rate, and converts back. AR
            // 9 gives 600 ms, DoubleTime gives 400 ms, and that maps back to 5 + 800/150 ≈ 10.33.
            double durationMs = ar <= 5 ? 1800 - ar * 120 : 1200 - (ar - 5) * 150;

            durationMs /= clockRate;

            if (durationMs > 1200)
            {
                return (1800 - durationMs) / 120;
            }

            return 5 + (1200 - durationMs) / 150;
        }

        private static double CalculateRateAdjustedOD(double od, double clockRate)
        {
            // Uses an 80 − 6·OD window: OD 8 gives 32 ms, DoubleTime gives 21.33 ms, and that maps
            // back to OD ≈ 9.78.
            double hitWindow = 80 - 6 * od;

            hitWindow /= clockRate;

            return (80 - hitWindow) / 6;
        }
    }
}
