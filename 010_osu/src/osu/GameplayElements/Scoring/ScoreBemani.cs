/*
 * Scores a mania play. Accuracy weights the judgement counts at 50, 100, 200 for katu and 300 for
 * both 300 and geki, against 300 for each judged hit. The ranking maps that accuracy to a grade,
 * and Hidden, Flashlight or FadeIn turn X and S into their H forms. Each constructor sets playMode
 * to OsuMania after the base constructor runs.
 */
using osu.Graphics;
namespace osu.GameplayElements.Scoring
{
    internal class ScoreBemani : Score
    {
        internal override bool replayAllowFrameSkip => false;
        internal override float accuracy
        {
            get
            {
                // With no judged hits accuracy is 1. One 300 and one 100 give 400 / 600 = 0.667.
                if (totalHits == 0) return 1f;
                return (count50 * 50 + count100 * 100 + countKatu * 200 + (count300 + countGeki) * 300) / (float)(totalHits * 300);
            }
        }
        internal override int totalHits => count50 + count100 + count300 + countMiss + countGeki + countKatu;
        internal override int totalSuccessfulHits => count50 + count100 + countKatu + count300 + countGeki;
        internal override osu_common.Rankings ranking
        {
            get
            {
                float acc = accuracy;

                // A failed play ranks F whatever its accuracy.
                if (!pass)
                    return osu_common.Rankings.F;

                if (acc == 1)
                    return ModManager.CheckActive(enabledMods, osu_common.Mods.Hidden | osu_common.Mods.Flashlight | osu_common.Mods.FadeIn) ? osu_common.Rankings.XH : osu_common.Rankings.X;

                // The thresholds are strict, so exactly 0.95 ranks A and exactly 0.9 ranks B.
                if (acc > 0.95)
                    return ModManager.CheckActive(enabledMods, osu_common.Mods.Hidden | osu_common.Mods.Flashlight | osu_common.Mods.FadeIn) ? osu_common.Rankings.SH : osu_common.Rankings.S;
                if (acc > 0.9)
                    return osu_common.Rankings.A;
                if (acc > 0.8)
                    return osu_common.Rankings.B;
                if (acc > 0.7)
                    return osu_common.Rankings.C;
                return osu_common.Rankings.D;
            }
        }
        /// <summary>
        /// Unlike accuracy, the denominator here scales with objectCount, and the judged-hit total
        /// is passed separately as count.
        /// </summary>
        internal override float GetDisplayModeAccuracy(int objectCount)
        {
            if (totalHits <= 0) return 1.00f;
            float numerator = (count50 * 50 + count100 * 100 + countKatu * 200 + (count300 + countGeki) * 300);
            float denom = objectCount * 300f;
            int count = totalHits * 300;
            return CalculateDisplayModeAccuracy(numerator, denom, count);
        }
        internal ScoreBemani()
        {
            playMode = osu_common.PlayModes.OsuMania;
        }
        internal ScoreBemani(osu_common.Bancho.Objects.bScoreFrame frame, string name)
            : base(frame, name)
        {
            playMode = osu_common.PlayModes.OsuMania;
        }
        internal ScoreBemani(string checksum, string name)
            : base(checksum, name, 0, 0)
        {
            playMode = osu_common.PlayModes.OsuMania;
        }
        internal ScoreBemani(string input, Beatmaps.Beatmap beatmap)
            : base(input, beatmap)
        {
            playMode = osu_common.PlayModes.OsuMania;
        }
    }
}
