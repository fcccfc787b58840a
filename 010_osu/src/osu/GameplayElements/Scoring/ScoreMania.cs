/*
 * Computes accuracy, hit totals and letter grade for this mode on top of the shared Score base.
 * Every constructor sets the play mode after the base constructor runs. Rank reads Accuracy, which
 * divides by TotalHits, so all three use the same judgement counters.
 */
using osu.GameModes.Play.Components;
using osu.GameplayElements.Beatmaps;
using osu_common;
using osu_common.Bancho.Objects;

namespace osu.GameplayElements.Scoring
{
    sealed partial class ScoreMania : Score
    {
        internal ScoreMania()
        {
            PlayMode = PlayModes.OsuMania;
        }
        internal ScoreMania(bScoreFrame frame, string name)
            : base(frame, name)
        {
            PlayMode = PlayModes.OsuMania;
        }
        
        internal ScoreMania(Beatmap beatmap, string name)
            : base(beatmap, name)
        {
            PlayMode = PlayModes.OsuMania;
        }

        internal ScoreMania(string input, Beatmap beatmap)
            : base(input, beatmap)
        {
            PlayMode = PlayModes.OsuMania;
        }

        internal override bool AllowFrameSkipping
        {
            get { return false; }
        }

        internal override float Accuracy
        {
            get
            {
                // With no judgements, accuracy reads as full, which also avoids dividing by zero.
                if (TotalHits == 0)
                    return 1;
                // Under ScoreV2 with a processor, geki is worth 305 out of 305 per hit, so only
                // all-geki plays reach 1; e.g. one 300 and one geki give 605/610 ≈ 0.992.
                if (Processor != null && ((EnabledMods & Mods.ScoreV2) > 0))
                {
                    return (float)(Count50 * 50 + Count100 * 100 + CountKatu * 200 + Count300 * 300 + CountGeki * 305) / (TotalHits * 305);
                }
                // Otherwise geki and 300 both weigh 300; e.g. one 300 and one 100 give 400/600 ≈
                // 0.667.
                return (float)(Count50 * 50 + Count100 * 100 + CountKatu * 200 + (Count300 + CountGeki) * 300) / (TotalHits * 300);
            }
        }

        internal override int TotalHits
        {
            get
            {
                return Count50 + Count100 + Count300 + CountMiss + CountGeki + CountKatu;
            }
        }

        internal override int TotalSuccessfulHits
        {
            get
            {
                return Count50 + Count100 + Count300 + CountGeki + CountKatu;
            }
        }

        internal override Rankings Rank
        {
            get
            {
                float acc = Accuracy;
                // A failed play is F whatever the accuracy. The thresholds are strict, so exactly
                // 0.95 gives A. Hidden, Flashlight or FadeIn turn X and S into XH and SH.
                if (!Pass)
                    return Rankings.F;
                else if (acc == 1)
                    return ((EnabledMods & (Mods.Hidden | Mods.Flashlight | Mods.FadeIn)) > 0) ? Rankings.XH : Rankings.X;
                else if (acc > 0.95)
                    return ((EnabledMods & (Mods.Hidden | Mods.Flashlight | Mods.FadeIn)) > 0) ? Rankings.SH : Rankings.S;
                else if (acc > 0.9)
                    return Rankings.A;
                else if (acc > 0.8)
                    return Rankings.B;
                else if (acc > 0.7)
                    return Rankings.C;
                else
                    return Rankings.D;
            }
        }
    }
}
