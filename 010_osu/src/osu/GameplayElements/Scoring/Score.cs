/*
 * One play of a beatmap: the judgements, combo and score it made, its mods and who played it when.
 * Accuracy weighs 300s, 100s and 50s by their value against all 300s, misses counting as nothing. The grade
 * goes by the share of 300s: X for all of them; S over 90% with no miss and at most 1% 50s; A over 80% with
 * no miss, or over 90%; B over 70% with no miss, or over 80%; C over 60%; else D. Hidden or Flashlight makes
 * X and S silver (XH, SH); a play that did not pass is F.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu_common;
using osu_common.Bancho.Objects;

namespace osu.GameplayElements.Scoring
{
    public partial class Score
    {
        internal string fileChecksum;
        internal string playerName;
        internal int totalScore;
        internal int maxCombo;
        internal int count300;
        internal int count100;
        internal int count50;
        internal int countGeki;
        internal int countKatu;
        internal int countMiss;
        internal Mods enabledMods;
        internal PlayModes playMode;
        internal DateTime date = DateTime.Now;
        internal bool pass;
        internal bool perfect;
        internal bool isOnline;
        internal List<Vector2> hpGraph = new List<Vector2>();
        internal List<bReplayFrame> replay = new List<bReplayFrame>();
        internal List<bool> scoringSectionResults = new List<bool>();

        /// <summary>
        /// Lets go of the health graph once the results showing it close.
        /// </summary>
        internal void DisposeHpGraph()
        {
            hpGraph = null;
        }

        internal Score(string fileChecksum, string playerName, int totalScore, int maxCombo)
        {
            this.fileChecksum = fileChecksum;
            this.playerName = playerName;
            this.totalScore = totalScore;
            this.maxCombo = maxCombo;
        }

        internal int totalHits => count300 + count100 + count50 + countMiss;

        internal virtual float accuracy => totalHits == 0 ? 1 : (count300 * 300 + count100 * 100 + count50 * 50) / (float)(totalHits * 300);

        internal virtual Rankings ranking
        {
            get
            {
                if (!pass)
                    return Rankings.F;
                int hits = totalHits;
                double ratio300 = hits == 0 ? 1 : count300 / (double)hits;
                double ratio50 = hits == 0 ? 0 : count50 / (double)hits;
                bool silver = (enabledMods & (Mods.Hidden | Mods.Flashlight)) > 0;

                if (ratio300 == 1)
                    return silver ? Rankings.XH : Rankings.X;
                if (ratio300 > 0.9 && ratio50 <= 0.01 && countMiss == 0)
                    return silver ? Rankings.SH : Rankings.S;
                if ((ratio300 > 0.8 && countMiss == 0) || ratio300 > 0.9)
                    return Rankings.A;
                if ((ratio300 > 0.7 && countMiss == 0) || ratio300 > 0.8)
                    return Rankings.B;
                if (ratio300 > 0.6)
                    return Rankings.C;
                return Rankings.D;
            }
        }
    }
}
