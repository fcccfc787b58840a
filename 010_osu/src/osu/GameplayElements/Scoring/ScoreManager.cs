/*
 * The local scores, kept on disk in scores.db under the user's path and listed under each beatmap's Scores,
 * best first. NewScore tells the place a play would take among its beatmap's scores (1 for the best; -1 when
 * it would not stand at all: no score, or not better than the last of a full list) and, unless only checking,
 * keeps it, with its replay beside the other kept replays (Score.LocalReplayPath).
 */
using System;
using System.Collections.Generic;
using System.IO;
using osu.GameplayElements.Beatmaps;
using osu_common;

namespace osu.GameplayElements.Scoring
{
    internal static partial class ScoreManager
    {
        private const int maxScoresPerBeatmap = 40;
        private const int version = 1;

        private static readonly Dictionary<string, List<Score>> localScores = new Dictionary<string, List<Score>>();

        internal static string ScoresFile => Path.Combine(OsuMain.UserPath, @"scores.db");

        /// <summary>
        /// Reads the kept scores and lists them under the available beatmaps.
        /// </summary>
        internal static void InitializeScoreManager()
        {
            localScores.Clear();
            if (File.Exists(ScoresFile))
            {
                try
                {
                    using (BinaryReader r = new BinaryReader(File.OpenRead(ScoresFile)))
                    {
                        if (r.ReadInt32() == version)
                            for (int count = r.ReadInt32(); count > 0; count--)
                            {
                                Score s = readScore(r);
                                listFor(s.fileChecksum).Add(s);
                            }
                    }
                }
                catch (EndOfStreamException)
                {
                }
            }

            foreach (Beatmap b in BeatmapManager.BeatmapAvailable)
                b.Scores = b.BeatmapChecksum != null && localScores.TryGetValue(b.BeatmapChecksum, out List<Score> list) ? list : new List<Score>();
        }

        internal static int NewScore(Score score, bool checkOnly)
        {
            if (score.totalScore <= 0)
                return -1;
            List<Score> list = listFor(score.fileChecksum);
            int position = list.FindIndex(s => score.totalScore > s.totalScore);
            if (position < 0)
                position = list.Count;
            if (position >= maxScoresPerBeatmap)
                return -1;
            if (checkOnly)
                return position + 1;

            list.Insert(position, score);
            if (list.Count > maxScoresPerBeatmap)
                list.RemoveAt(list.Count - 1);
            Beatmap b = BeatmapManager.GetBeatmapByChecksum(score.fileChecksum);
            if (b != null)
                b.Scores = list;
            Save();
            Directory.CreateDirectory(Path.GetDirectoryName(score.LocalReplayPath));
            writeReplayFile(score.LocalReplayPath, score);
            return position + 1;
        }

        private static List<Score> listFor(string checksum)
        {
            if (!localScores.TryGetValue(checksum, out List<Score> list))
                localScores[checksum] = list = new List<Score>();
            return list;
        }

        private static void Save()
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(ScoresFile)))
            {
                w.Write(version);
                int count = 0;
                foreach (List<Score> list in localScores.Values)
                    count += list.Count;
                w.Write(count);
                foreach (List<Score> list in localScores.Values)
                    foreach (Score s in list)
                        writeScore(w, s);
            }
        }

        private static Score readScore(BinaryReader r)
        {
            return new Score(r.ReadString(), r.ReadString(), r.ReadInt32(), r.ReadInt32())
            {
                count300 = r.ReadInt32(), count100 = r.ReadInt32(), count50 = r.ReadInt32(),
                countGeki = r.ReadInt32(), countKatu = r.ReadInt32(), countMiss = r.ReadInt32(),
                enabledMods = (Mods)r.ReadInt32(), playMode = (PlayModes)r.ReadInt32(),
                date = new DateTime(r.ReadInt64()), perfect = r.ReadBoolean(), pass = true
            };
        }

        private static void writeScore(BinaryWriter w, Score s)
        {
            w.Write(s.fileChecksum);
            w.Write(s.playerName ?? string.Empty);
            w.Write(s.totalScore);
            w.Write(s.maxCombo);
            w.Write(s.count300);
            w.Write(s.count100);
            w.Write(s.count50);
            w.Write(s.countGeki);
            w.Write(s.countKatu);
            w.Write(s.countMiss);
            w.Write((int)s.enabledMods);
            w.Write((int)s.playMode);
            w.Write(s.date.Ticks);
            w.Write(s.perfect);
        }
    }
}
