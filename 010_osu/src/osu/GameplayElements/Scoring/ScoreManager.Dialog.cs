/*
 * What the score dialog of song select asks of the local scores: remove one (named by its beatmap and its
 * local checksum) and export one with its replay frames to the Replays folder, in the record form of scores.db
 * followed by the frame count and each frame's time, position and buttons; and read such a replay file back.
 */
using System.IO;
using osu.Graphics.Notifications;
using osu_common.Bancho.Objects;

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
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
                WriteReplay(w, score);
            if (notify)
                NotificationManager.ShowMessage(path);
            return path;
        }

        internal static void WriteReplay(BinaryWriter w, Score score)
        {
            w.Write(version);
            writeScore(w, score);
            w.Write(score.replay.Count);
            foreach (bReplayFrame f in score.replay)
            {
                w.Write(f.time);
                w.Write(f.mouseX);
                w.Write(f.mouseY);
                w.Write((byte)f.buttonState);
            }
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
                    if (withFrames)
                        for (int count = r.ReadInt32(); count > 0; count--)
                            score.replay.Add(new bReplayFrame(r.ReadInt32(), r.ReadSingle(), r.ReadSingle(), (pButtonState)r.ReadByte()));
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
