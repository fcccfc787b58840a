/*
 * Fills a beatmap's per-mode star rating tables by passing the raw beatmap file bytes to the
 * native calculator, once per relevant mod combination. If the native path is unsupported, the
 * beatmap switches to fallback stars and nothing is computed. A map whose own mode is Osu is
 * calculated for every mode index, while a map of any other mode computes only its own mode. A
 * single failed entry is filled from the beatmap's existing difficulty values. The whole beatmap
 * reverts to fallback stars only when no entry succeeds.
 */
using System.Collections.Generic;
using osu_common;

namespace osu.GameplayElements.Beatmaps.Calculation
{
    public class OsuNativeStarRatingCalculator : StarRatingCalculator
    {
        internal override void CalculateStarRatings(Beatmap b)
        {
            if (!LocalLazerStars.SupportsOsuNative)
            {
                DebugStarRatingLog("LazerStars is not supported. Using fallback stars.");
                b.UseFallbackStars();
                return;
            }

            // Each mode gets a fresh dictionary, so entries from an earlier calculation do not
            // survive.
            for (int i = 0; i < b.StarRatings.Length; ++i)
            {
                b.StarRatings[i] = new Dictionary<uint, double>();
            }

            PlayModes primaryMode = b.PlayMode;
            bool successfulComputation = false;

            for (int i = 0; i < b.StarRatings.Length; ++i)
            {
                PlayModes modeToCompute = (PlayModes)i;
                // For example, a mania map skips every index except mania's, whereas an Osu map
                // computes all indices.
                if (primaryMode != PlayModes.Osu && modeToCompute != primaryMode)
                    continue;

                DebugStarRatingLog($"Calculating stars for map in mode {modeToCompute}");

                List<uint> relevantMods = GetRelevantMods(modeToCompute);
                byte[] fileBytes = b.GetFileBytes(b.Filename);

                foreach (uint mods in relevantMods)
                {
                    double[] starRatingBuff = new double[1];
                    // The loop index i is passed as the ruleset id, so the numeric PlayModes value
                    // doubles as the native ruleset number.
                    LazerStarsError error = LocalLazerStars.ComputeDifficulty_FromText(fileBytes, i, mods, starRatingBuff);

                    if (error == LazerStarsError.Success)
                    {
                        b.StarRatings[i][mods] = starRatingBuff[0];
                        successfulComputation = true;
                        DebugStarRatingLog($"Success: {starRatingBuff[0]} stars for mode {modeToCompute}, mods {mods}");
                    }
                    else
                    {
                        DebugStarRatingLog($"Failed: Error {error} for mode {modeToCompute}, mods {mods}");
                        // A failed mania entry takes DifficultyBemaniStars; any other mode takes
                        // DifficultyEyupStars.
                        b.StarRatings[i][mods] = modeToCompute == PlayModes.OsuMania
                            ? b.DifficultyBemaniStars
                            : b.DifficultyEyupStars;
                    }
                }
            }

            // Reached only if not a single mode and mod combination returned Success.
            if (!successfulComputation)
            {
                DebugStarRatingLog("Star rating calculation failed for all modes. Using fallback stars.");
                b.UseFallbackStars();
            }

            b.StarsType = StarRatingType.Lazer;
        }
    }
}
