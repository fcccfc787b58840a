/*
 * Estimates a play's performance from simplified difficulty attributes. Aim, speed, accuracy and
 * flashlight values are computed separately, merged by a 1.1-power mean, scaled by a base
 * multiplier, then adjusted for NoFail and SpunOut. Under Relax, 100s and 50s are first converted
 * into extra effective misses weighted by overall difficulty, and that count feeds aim, speed and
 * flashlight. Speed and accuracy are zero under Relax, aim is zero under Relax2, and flashlight is
 * zero unless Flashlight is set.
 */
using System;
using System.Linq;

namespace osu.Helpers
{
    /// <summary>
    /// Stateless; every result depends only on the arguments passed in.
    /// </summary>
    internal static class OfficialPPCalculator
    {
        /// <summary>
        /// Scales the merged total, and under Perfect it also multiplies the accuracy component.
        /// </summary>
        private const double PERFORMANCE_BASE_MULTIPLIER = 1.14;

        public static PPResult Calculate(SimplifiedOsuDifficultyAttributes attributes, osu_common.Mods mods, double accuracy, int combo, int count300, int count100, int count50, int countMiss)
        {
            // Accuracy arrives as a percentage, so 98.5 becomes 0.985.
            double accuracyRatio = accuracy / 100.0;
            int totalHits = count300 + count100 + count50 + countMiss;

            // With nothing judged yet, all values are zero, but star values are still passed
            // through for display.
            if (totalHits == 0)
            {
                return new PPResult
                {
                    PP = 0,
                    PPAim = 0,
                    PPSpeed = 0,
                    PPAccuracy = 0,
                    PPFlashlight = 0,
                    Stars = attributes.StarRating,
                    AimStars = attributes.AimDifficulty,
                    SpeedStars = attributes.SpeedDifficulty,
                    EffectiveMissCount = 0
                };
            }

            double effectiveMissCount = countMiss;

            bool relax = (mods & osu_common.Mods.Relax) != 0;

            // Check if NoFail mod is applied
            bool noFail = (mods & osu_common.Mods.NoFail) != 0;

            if (relax)
            {
                // Worked example at OD 6.665: okMultiplier = 0.75 × (1 − 0.5) = 0.375 and
                // mehMultiplier = 1 − 0.5^5 = 0.96875. At OD 0 or below both factors fall back to
                // 0.75 and 1. The sum is capped at totalHits.
                double okMultiplier = 0.75 * Math.Max(0, attributes.OverallDifficulty > 0 ? 1 - attributes.OverallDifficulty / 13.33 : 1);
                double mehMultiplier = Math.Max(0, attributes.OverallDifficulty > 0 ? 1 - Math.Pow(attributes.OverallDifficulty / 13.33, 5) : 1);
                effectiveMissCount = Math.Min(effectiveMissCount + count100 * okMultiplier + count50 * mehMultiplier, totalHits);
            }

            double aimValue = ComputeAimValue(attributes, mods, accuracyRatio, combo, effectiveMissCount, totalHits);
            double speedValue = ComputeSpeedValue(attributes, mods, accuracyRatio, combo, effectiveMissCount, totalHits, count300, count100, count50);
            double accuracyValue = ComputeAccuracyValue(attributes, mods, count300, count100, count50, countMiss);
            double flashlightValue = ComputeFlashlightValue(attributes, mods, accuracyRatio, combo, effectiveMissCount, totalHits);

            // 0.90909… is 1/1.1, so a single nonzero component passes through unchanged: aim 100
            // with the rest zero gives 100 × 1.14 = 114.
            double totalValue =
                Math.Pow(
                    Math.Pow(aimValue, 1.1) +
                    Math.Pow(speedValue, 1.1) +
                    Math.Pow(accuracyValue, 1.1) +
                    Math.Pow(flashlightValue, 1.1), 0.9090909090909091) * PERFORMANCE_BASE_MULTIPLIER;

            if (noFail)
            {
                // Costs 2% per effective miss with a floor of 0.9, so five or more misses all give
                // ×0.9.
                totalValue *= Math.Max(0.9, 1.0 - 0.02 * effectiveMissCount);
            }

            bool spunOut = (mods & osu_common.Mods.SpunOut) != 0;
            if (spunOut && totalHits > 0)
            {
                // For example, 10 spinners over 1000 hits gives 1 − 0.01^0.85 ≈ 0.98.
                totalValue *= 1.0 - Math.Pow((double)attributes.SpinnerCount / totalHits, 0.85);
            }

            return new PPResult
            {
                PP = totalValue,
                PPAim = aimValue,
                PPSpeed = speedValue,
                PPAccuracy = accuracyValue,
                PPFlashlight = flashlightValue,
                Stars = attributes.StarRating,
                AimStars = attributes.AimDifficulty,
                SpeedStars = attributes.SpeedDifficulty,
                EffectiveMissCount = effectiveMissCount
            };
        }

        /// <summary>
        /// The combo shortfall enters twice: once through the slider nerf on difficulty, and again
        /// as estimated slider breaks added to the miss count.
        /// </summary>
        private static double ComputeAimValue(SimplifiedOsuDifficultyAttributes attributes, osu_common.Mods mods,
            double accuracyRatio, int combo, double effectiveMissCount, int totalHits)
        {
            bool autopilot = (mods & osu_common.Mods.Relax2) != 0;
            if (autopilot)
                return 0.0;

            double aimDifficulty = attributes.AimDifficulty;

            // Slider nerf
            if (attributes.SliderCount > 0 && attributes.AimDifficultSliderCount > 0)
            {
                // The shortfall is zero when combo meets or exceeds the estimated MaxCombo.
                int comboShortfall = Math.Max(0, attributes.MaxCombo - combo);

                // Assumes half of the missing combo comes from broken difficult sliders, capped at
                // their count.
                double estimatedSliderBreaksFallback = Math.Min(comboShortfall * 0.5, attributes.AimDifficultSliderCount);
                // Blends between 1 (no breaks) and SliderFactor (all difficult sliders broken);
                // with SliderFactor 0.9 and half broken it gives 0.1 × 0.125 + 0.9 = 0.9125.
                double sliderNerfFactor = (1 - attributes.SliderFactor) *
                                        Math.Pow(1 - estimatedSliderBreaksFallback / attributes.AimDifficultSliderCount, 3) +
                                        attributes.SliderFactor;

                aimDifficulty *= sliderNerfFactor;
            }

            double aimValue = DifficultyToPerformance(aimDifficulty);

            // Examples: 1000 hits gives 0.95 + 0.2 = 1.15, 2000 gives 1.35, and 4000 gives 1.35 +
            // 0.5 × log10 2 ≈ 1.50.
            double lengthBonus = 0.95 + 0.4 * Math.Min(1.0, totalHits / 2000.0) +
                               (totalHits > 2000 ? Math.Log10(totalHits / 2000.0) * 0.5 : 0.0);
            aimValue *= lengthBonus;

            if (effectiveMissCount > 0)
            {
                // Imperfect hits are derived from the accuracy ratio, truncated: 0.97 over 500
                // hits gives 500 − 485 = 15.
                int totalImperfectHits = totalHits - (int)(accuracyRatio * totalHits);
                double estimatedSliderBreaksFallback = CalculateEstimatedSliderBreaks(attributes.AimTopWeightedSliderFactor, attributes, combo, totalImperfectHits);
                // The combined miss estimate never exceeds the imperfect-hit count.
                double missCountForAim = Math.Min(effectiveMissCount + estimatedSliderBreaksFallback, totalImperfectHits);

                aimValue *= CalculateMissPenalty(missCountForAim, attributes.AimDifficultStrainCount);
            }

            bool perfect = (mods & osu_common.Mods.Perfect) != 0;
            if (perfect)
            {
                // This multiplies the whole aim value, so a Perfect play always gets at least 1.3
                // × (1 − 0.003 × HP²) here.
                aimValue *= 1.3 + (totalHits *
                    (0.0016 / (1 + 2 * effectiveMissCount)) *
                    Math.Pow(accuracyRatio, 16)) *
                    (1 - 0.003 * attributes.DrainRate * attributes.DrainRate);
            }

            // Applied last, so aim scales linearly with accuracy after every other factor.
            aimValue *= accuracyRatio;

            return aimValue;
        }

        private static double ComputeSpeedValue(SimplifiedOsuDifficultyAttributes attributes, osu_common.Mods mods,
            double accuracyRatio, int combo, double effectiveMissCount, int totalHits, int count300, int count100, int count50)
        {
            bool relax = (mods & osu_common.Mods.Relax) != 0;
            if (relax)
                return 0.0;

            // CalculateSpeedDeviation always returns null, so the deviation nerf below is always
            // 1.0.
            double? speedDeviation = CalculateSpeedDeviation(attributes);
            double speedValue = DifficultyToPerformance(attributes.SpeedDifficulty);

            double lengthBonus = 0.95 + 0.4 * Math.Min(1.0, totalHits / 2000.0) +
                               (totalHits > 2000 ? Math.Log10(totalHits / 2000.0) * 0.5 : 0.0);
            speedValue *= lengthBonus;

            if (effectiveMissCount > 0)
            {
                // Unlike aim, imperfect hits here are every judgement that is not a 300.
                int totalImperfectHits = totalHits - count300;
                double estimatedSliderBreaks = CalculateEstimatedSliderBreaks(attributes.SpeedTopWeightedSliderFactor, attributes, combo, totalImperfectHits);
                double missCountForSpeed = Math.Min(effectiveMissCount + estimatedSliderBreaks, totalImperfectHits);

                speedValue *= CalculateMissPenalty(missCountForSpeed, attributes.SpeedDifficultStrainCount);
            }

            bool perfect = (mods & osu_common.Mods.Perfect) != 0;
            if (perfect)
            {
                speedValue *= 1.12;
            }

            double speedHighDeviationNerf = CalculateSpeedHighDeviationNerf(attributes, speedDeviation);
            speedValue *= speedHighDeviationNerf;

            double relevantTotalDiff = attributes.SpeedNoteCount;

            double relevantAccuracyMult;
            // With no speed notes the relevant accuracy counts as 0, which halves the averaged
            // accuracy below.
            if (relevantTotalDiff == 0)
            {
                relevantAccuracyMult = 0.0;
            }
            else
            {
                // Judgements beyond the speed-note count are treated as misses taken from 300s
                // first, then 100s, then 50s. With 100 hits, 70 speed notes and 90 300s, 30 are
                // removed, leaving 60 300s over 70 notes.
                double relevantCountMiss = Math.Max(0, totalHits - relevantTotalDiff);
                double relevantCount300 = Math.Max(0, count300 - relevantCountMiss);
                double relevantCount100 = Math.Max(0, count100 - Math.Max(0, relevantCountMiss - count300));
                double relevantCount50 = Math.Max(0, count50 - Math.Max(0, relevantCountMiss - count300 - count100));

                relevantAccuracyMult = (relevantCount300 * 6.0 + relevantCount100 * 2.0 + relevantCount50) / (relevantTotalDiff * 6.0);
            }

            // The exponent grows as OD falls: OD 8 gives (14.5 − 8) / 2 = 3.25, applied to the
            // mean of overall and speed-note accuracy.
            speedValue *= Math.Pow((accuracyRatio + relevantAccuracyMult) / 2.0, (14.5 - attributes.OverallDifficulty) / 2.0);

            return speedValue;
        }

        private static double ComputeAccuracyValue(SimplifiedOsuDifficultyAttributes attributes, osu_common.Mods mods,
            int count300, int count100, int count50, int countMiss)
        {
            bool relax = (mods & osu_common.Mods.Relax) != 0;
            if (relax)
                return 0.0;

            int totalHits = count300 + count100 + count50 + countMiss;

            double betterAccuracyPercentage;
            int amountHitObjectsWithAccuracy = attributes.HitCircleCount + attributes.SliderCount;

            if (amountHitObjectsWithAccuracy > 0)
            {
                // Judgements beyond circles plus sliders are assumed to be 300s on spinners and
                // are removed from the 300 count before weighting 6/2/1 per judgement.
                betterAccuracyPercentage = ((count300 - Math.Max(totalHits - amountHitObjectsWithAccuracy, 0)) * 6 +
                                         count100 * 2 +
                                         count50) / (double)(amountHitObjectsWithAccuracy * 6);
            }
            else
            {
                betterAccuracyPercentage = 0;
            }

            // Clamped because removing spinner 300s can push the weighted sum below zero.
            if (betterAccuracyPercentage < 0)
                betterAccuracyPercentage = 0;

            double accuracyValue = Math.Pow(1.52163, attributes.OverallDifficulty) *
                                 Math.Pow(betterAccuracyPercentage, 24) * 2.83;

            // 1000 such objects gives 1.0; the 1.15 cap is reached at about 1594 objects.
            accuracyValue *= Math.Min(1.15, Math.Pow(amountHitObjectsWithAccuracy / 1000.0, 0.3));

            bool hidden = (mods & osu_common.Mods.Hidden) != 0;
            if (hidden)
            {
                // Min 11.5 and max 10 are reversed on purpose in ReverseLerp: AR 10 or below earns
                // the full 8%, AR 10.75 earns 4%, and 11.5 or above earns nothing.
                accuracyValue *= 1.0 + 0.08 * ReverseLerp(attributes.ApproachRate, 11.5, 10.0);
            }

            bool perfect = (mods & osu_common.Mods.Perfect) != 0;
            if (perfect)
            {
                accuracyValue *= PERFORMANCE_BASE_MULTIPLIER;
            }

            bool flashlight = (mods & osu_common.Mods.Flashlight) != 0;
            if (flashlight)
            {
                accuracyValue *= 1.02;
            }

            double accuracyBonus = 1.0;

            // Tiers are checked from highest to lowest so that only the first match applies; below
            // 97 no bonus is given.
            if (betterAccuracyPercentage * 100 >= 100)
                accuracyBonus = 1.33;
            else if (betterAccuracyPercentage * 100 >= 99)
                accuracyBonus = 1.31;
            else if (betterAccuracyPercentage * 100 >= 98)
                accuracyBonus = 1.27;
            else if (betterAccuracyPercentage * 100 >= 97)
                accuracyBonus = 1.24;
            accuracyValue *= accuracyBonus;

            return accuracyValue;
        }

        private static double ComputeFlashlightValue(SimplifiedOsuDifficultyAttributes attributes, osu_common.Mods mods,
            double accuracyRatio, int combo, double effectiveMissCount, int totalHits)
        {
            bool flashlight = (mods & osu_common.Mods.Flashlight) != 0;
            if (!flashlight)
                return 0.0;

            double flashlightValue = DifficultyToPerformance(attributes.FlashlightDifficulty);

            if (effectiveMissCount > 0)
            {
                // The penalty deepens with both the miss ratio and the absolute miss count, and
                // the extra 0.97 factor applies to any miss at all.
                flashlightValue *= 0.97 * Math.Pow(1 - Math.Pow(effectiveMissCount / totalHits, 0.775), Math.Pow(effectiveMissCount, 0.875));
            }

            flashlightValue *= GetComboScalingFactor(attributes, combo);

            // Maps accuracy 0..1 onto a factor of 0.5..1.
            flashlightValue *= 0.5 + accuracyRatio / 2.0;

            return flashlightValue;
        }

        private static double DifficultyToPerformance(double difficulty)
        {
            // Difficulty at or below 0.0675 yields the floor of 1/100000. Difficulty 2.0 gives (5
            // × 29.63 − 4)³ / 100000 ≈ 29.95.
            return Math.Pow(5.0 * Math.Max(1.0, difficulty / 0.0675) - 4.0, 3.0) / 100000.0;
        }

        private static double CalculateMissPenalty(double missCount, double difficultStrainCount)
        {
            // The penalty falls as misses rise relative to the difficult-strain count: with a
            // count of 5 the denominator term is about 6.26, so 6.26 misses gives 0.96 / 2 = 0.48.
            // The strain counts built in PPCalculator are never below 5.
            return 0.96 / (missCount / (4.0 * Math.Pow(Math.Log(difficultStrainCount), 0.94)) + 1);
        }

        private static double GetComboScalingFactor(SimplifiedOsuDifficultyAttributes attributes, int combo)
        {
            if (attributes.MaxCombo > 0)
            {
                // Combo at or above MaxCombo is capped at 1; half of MaxCombo gives 0.5^0.8 ≈
                // 0.57.
                return Math.Min(Math.Pow(combo, 0.8) / Math.Pow(attributes.MaxCombo, 0.8), 1.0);
            }
            return 1.0;
        }

        private static double ReverseLerp(double value, double min, double max)
        {
            // Also works when min > max; the result is always clamped to 0..1.
            double result = (value - min) / (max - min);
            return Math.Max(0.0, Math.Min(1.0, result));
        }

        private static double CalculateEstimatedSliderBreaks(double topWeightedSliderFactor,
            SimplifiedOsuDifficultyAttributes attributes, int combo, int totalImperfectHits)
        {
            if (attributes.SliderCount <= 0 || attributes.MaxCombo <= 0)
                return 0.0;

            int comboShortfall = Math.Max(0, attributes.MaxCombo - combo);
            // For example, a shortfall of 40 with factor 0.3 gives 6 estimated breaks, capped at
            // the imperfect-hit count.
            double estimatedSliderBreaks = comboShortfall * topWeightedSliderFactor * 0.5;
            return Math.Min(estimatedSliderBreaks, totalImperfectHits);
        }

        private static double? CalculateSpeedDeviation(SimplifiedOsuDifficultyAttributes attributes)
        {
            return null;
        }

        private static double CalculateSpeedHighDeviationNerf(SimplifiedOsuDifficultyAttributes attributes, double? speedDeviation)
        {
            // Because CalculateSpeedDeviation returns null, this is the only branch ever taken.
            if (!speedDeviation.HasValue)
                return 1.0;

            double deviation = speedDeviation.Value;

            if (deviation > 0.1)
            {
                double nerfFactor = 1.0 - (deviation - 0.1) * 0.5;
                // Each 0.1 of deviation above 0.1 costs 5%, floored at ×0.8.
                return Math.Max(0.8, nerfFactor);
            }

            return 1.0;
        }
    }

    /// <summary>
    /// Carries the total and each component so CustomPPCalculator can reweight them; the star
    /// fields are copied unchanged from the attributes.
    /// </summary>
    internal class PPResult
    {
        public double PP { get; set; }
        public double PPAim { get; set; }
        public double PPSpeed { get; set; }
        public double PPAccuracy { get; set; }
        public double PPFlashlight { get; set; }
        public double Stars { get; set; }
        public double AimStars { get; set; }
        public double SpeedStars { get; set; }
        public double EffectiveMissCount { get; set; }
    }
}
