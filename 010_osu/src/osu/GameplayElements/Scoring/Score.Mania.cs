/*
 * A score as the mode scores (ScoreMania) see it: its counts, mods, mode and pass under their later
 * names, with accuracy, hit totals and grade that a mode reckons its own way. A score may be made for a
 * beatmap, from a spectated player's score frame, or from a line of its fields separated by '|' (name,
 * total, max combo, 300s, 100s, 50s, gekis, katus, misses, mods).
 */
using System;
using osu.GameplayElements.Beatmaps;
using osu_common;
using osu_common.Bancho.Objects;

namespace osu.GameplayElements.Scoring
{
    public partial class Score
    {
        internal Score()
            : this(null, null, 0, 0)
        {
        }

        internal Score(Beatmap beatmap, string name)
            : this(beatmap.BeatmapChecksum, name, 0, 0)
        {
        }

        internal Score(bScoreFrame frame, string name)
            : this(null, name, frame.totalScore, frame.maxCombo)
        {
            count300 = frame.count300;
            count100 = frame.count100;
            count50 = frame.count50;
            countGeki = frame.countGeki;
            countKatu = frame.countKatu;
            countMiss = frame.countMiss;
            perfect = frame.perfect;
            pass = frame.pass;
        }

        internal Score(string input, Beatmap beatmap)
            : this(beatmap.BeatmapChecksum, null, 0, 0)
        {
            string[] fields = input.Split('|');
            if (fields.Length < 10)
                throw new FormatException(@"A score line has ten fields.");
            playerName = fields[0];
            totalScore = int.Parse(fields[1]);
            maxCombo = int.Parse(fields[2]);
            count300 = int.Parse(fields[3]);
            count100 = int.Parse(fields[4]);
            count50 = int.Parse(fields[5]);
            countGeki = int.Parse(fields[6]);
            countKatu = int.Parse(fields[7]);
            countMiss = int.Parse(fields[8]);
            enabledMods = (Mods)int.Parse(fields[9]);
            pass = true;
        }

        internal PlayModes PlayMode { get => playMode; set => playMode = value; }
        internal Mods EnabledMods => enabledMods;
        internal bool Pass => pass;

        internal virtual int Count300 => count300;
        internal virtual int Count100 => count100;
        internal int Count50 => count50;
        internal int CountGeki => countGeki;
        internal int CountKatu => countKatu;
        internal int CountMiss => countMiss;

        internal virtual int TotalSuccessfulHits => totalHits - countMiss;

        internal virtual Rankings Rank => ranking;

        /// <summary>
        /// Whether a replay of the score may leave out frames in which nothing changes.
        /// </summary>
        internal virtual bool AllowFrameSkipping => true;
    }
}
