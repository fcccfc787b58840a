/*
 * What the score dialog of song select asks of the local scores: remove one (named by its beatmap and its
 * local checksum) and export one with its replay frames to the Replays folder, in the record form of scores.db
 * followed by the frame count and each frame's time, position and buttons.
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
            if (notify)
                NotificationManager.ShowMessage(path);
            return path;
        }
    }
}
