/*
 * Turns the component values from OfficialPPCalculator into a house-rule total. Each component is
 * reweighted depending on whether Relax is set, and the sum is scaled by 1.25. The result is then
 * multiplied by the NerfedMapsData factor, a high-CS Relax cut, a length tier and the fraction of
 * objects judged so far. Every later step is a plain multiplication, so their order does not
 * change the result; only the NaN/infinity guard and the three-decimal rounding must come last.
 */
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using System;

namespace osu.Helpers
{
    internal static class CustomPPCalculator
    {
        public static double Calculate(SimplifiedOsuDifficultyAttributes attributes, Beatmap beatmap, osu_common.Mods mods, double accuracy, int combo, int count300, int count100, int count50, int countMiss)
        {
            // Only its components are reweighted; its combined PP is read only by the Relax
            // fallbacks below.
            PPResult officialResult = OfficialPPCalculator.Calculate(attributes, mods, accuracy, combo, count300, count100, count50, countMiss);

            bool isRelax = (mods & osu_common.Mods.Relax) != 0;

            double aimMultiplier;
            double speedMultiplier;
            double accuracyMultiplier;

            double flashlightMultiplier;

            if (isRelax)
            {
                aimMultiplier = 1.35;
                speedMultiplier = 1.10;
                accuracyMultiplier = 1.25;

                flashlightMultiplier = 0.75;
            }
            else
            {
                aimMultiplier = 1.10;
                speedMultiplier = 1.20;
                accuracyMultiplier = 1.20;

                flashlightMultiplier = 0.70;
            }

            double adjustedAimPP = officialResult.PPAim * aimMultiplier;
            double adjustedSpeedPP = officialResult.PPSpeed * speedMultiplier;
            double adjustedAccuracyPP = officialResult.PPAccuracy * accuracyMultiplier;

            double adjustedFlashlightPP = officialResult.PPFlashlight * flashlightMultiplier;

            if (isRelax)
            {
                // Under Relax OfficialPPCalculator always returns zero speed and accuracy, so both
                // fallbacks always apply: speed becomes 0.30 × 1.10 = 0.33 of the official total
                // and accuracy 0.20 × 1.25 = 0.25 of it.
                if (officialResult.PPSpeed == 0)
                {
                    adjustedSpeedPP = officialResult.PP * 0.30 * speedMultiplier;
                }

                if (officialResult.PPAccuracy == 0)
                {
                    adjustedAccuracyPP = officialResult.PP * 0.20 * accuracyMultiplier;
                }
            }

            // The components are added linearly here, not merged with the 1.1-power mean
            // OfficialPPCalculator uses for its own total.
            double ppValue = adjustedAimPP + adjustedSpeedPP + adjustedAccuracyPP + adjustedFlashlightPP;

            ppValue *= 1.25;

            double nerfMultiplier = NerfedMapsData.ShouldNerfMap(beatmap.Title ?? "", beatmap.Artist ?? "", beatmap.Creator ?? "", (int)mods);
            ppValue *= nerfMultiplier;

            // High CS Relax Nerf
            if (isRelax && beatmap.DifficultyCircleSize > 6.0f)
            {
                ppValue *= 0.75; // 25% nerf for high CS Relax
            }

            int totalLength = beatmap.TotalLength;
            // Only one tier applies. For example 200 falls in the 1.05 tier, while exactly 60
            // matches no branch and leaves the value unchanged.
            if (totalLength < 60)
            {
                ppValue *= 0.90; // 10% nerf for Under 60 Seconds
            }
            else if (totalLength >= 300)
            {
                ppValue *= 1.15; // 15% boost for Over 5 minutes
            }
            else if (totalLength >= 240)
            {
                ppValue *= 1.1; // 10% boost for 4-5 minutes
            }
            else if (totalLength >= 180)
            {
                ppValue *= 1.05; // 5% boost for 3-4 minutes
            }

            int actualHits = count300 + count100 + count50 + countMiss;
            int totalObjects = attributes.HitCircleCount + attributes.SliderCount + attributes.SpinnerCount;

            // During a play fewer hits than objects have been judged, so the value scales with
            // progress: 250 of 500 objects gives ×0.5. Once hits reach the object count this
            // factor is skipped.
            if (totalObjects > 0 && actualHits < totalObjects)
            {
                double progressRatio = (double)actualHits / totalObjects;
                ppValue *= progressRatio;
            }

            // Sanity check
            if (double.IsNaN(ppValue) || double.IsInfinity(ppValue))
            {
                // Returns 0 so that NaN or infinity never reaches rounding or the display.
                return 0;
            }

            return Math.Round(ppValue, 3);
        }
    }
}
