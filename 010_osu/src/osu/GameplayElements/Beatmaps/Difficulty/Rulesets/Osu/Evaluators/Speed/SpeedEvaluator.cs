/*
 * Rates how hard a note is to tap quickly: shorter adjusted delta time means higher strain, with
 * an extra bonus above a tempo threshold, all scaled down by double-tap feasibility.
 */
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Utils;
using osu.GameplayElements.HitObjects;
using osu.Helpers;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Evaluators.Speed
{
    static class SpeedEvaluator
    {
        public static double EvaluateDifficultyOf(DifficultyHitObject current)
        {
            if (current.BaseObject is Spinner) return 0.0;

            OsuDifficultyHitObject osuCur = (OsuDifficultyHitObject)current;

            double strainTime = osuCur.AdjustedDeltaTime;

            double maximumTapFeasibility = 1.0 - osuCur.CalculateDoubleTapFeasibility((OsuDifficultyHitObject)osuCur.Next(0));

            // The clamped ratio can stretch short gaps by up to about 9%. For example, strainTime
            // 46 against a hit window of 100 gives 0.49, which clamps to 0.92, so strainTime
            // becomes 50.
            strainTime /= OsuMathHelper.Clamp((strainTime / osuCur.HitWindowGreat) / 0.93, 0.92, 1);

            double speedBonus = 0.0;

            if (DiffUtils.MillisecondsToBPM(strainTime, 4) > 200.0)
            {
                speedBonus = 0.75 * DiffUtils.Pow((DiffUtils.BPMToMilliseconds(200.0, 4) - strainTime) / 40, 2);
            }

            return (1 + speedBonus) * 1000 / strainTime * highBpmBonus(osuCur.AdjustedDeltaTime) * maximumTapFeasibility;
        }

        static double highBpmBonus(double ms)
        {
            // Falls toward 1 as ms grows; for example, 1000 ms gives 1/(1-0.3) ≈ 1.43.
            return 1 / (1 - DiffUtils.Pow(0.3, ms / 1000.0));
        }
    }
}
