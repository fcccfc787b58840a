/*
 * What the score dialog of song select asks of the local scores: remove one (named by its beatmap and its
 * local checksum) and export one with its replay frames to the Replays folder, in the record form of scores.db
 * followed by the length and bytes of its stored replay (Score.CompressReplay); and read such a replay file back.
 */
using System.IO;
using osu.Graphics.Notifications;

namespace osu.GameplayElements.Scoring
{
    internal static partial class ScoreManager
    {
        internal static void RemoveScore(string beatmapChecksum, string localScoreChecksum)
        {
            if (listFor(beatmapChecksum).RemoveAll(s => s.LocalScoreChecksum == localScoreChecksum) > 0)
                Save();
        }

        /// <summary>
        /// Writes the score and its replay to Replays/&lt;player&gt; - &lt;checksum&gt;.osr and returns the path;
        /// with notify set a notification names the file.
        /// </summary>
        internal static string ExportReplay(Score score, bool notify)
        {
            string folder = Path.Combine(OsuMain.UserPath, @"Replays");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, score.playerName + @" - " + score.LocalScoreChecksum + @".osr");
            writeReplayFile(path, score);
            if (notify)
                NotificationManager.ShowMessage(path);
            return path;
        }

        private static void writeReplayFile(string path, Score score)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
                WriteReplay(w, score);
        }

        internal static void WriteReplay(BinaryWriter w, Score score)
        {
            w.Write(version);
            writeScore(w, score);
            byte[] raw = score.rawReplayCompressed ?? score.CompressReplay();
            w.Write(raw.Length);
            w.Write(raw);
        }

        /// <summary>
        /// The score of a replay file as WriteReplay writes it, with its frames unless withFrames is unset; null when
        /// the file is of another form or cannot be read.
        /// </summary>
        internal static Score ReadReplayFromFile(string path, bool withFrames = true)
        {
            try
            {
                using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
                {
                    if (r.ReadInt32() != version)
                        return null;
                    Score score = readScore(r);
                    score.rawReplayCompressed = r.ReadBytes(r.ReadInt32());
                    if (withFrames)
                        score.ReadReplayData();
                    return score;
                }
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
