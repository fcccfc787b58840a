/*
 * What replay rendering and analysis ask of a score: its replay as stored (the frames, deflated: a local score's
 * replay is kept in Data/r/<beatmap checksum>-<date ticks>.osr of the user folder, beside scores.db, when the score
 * is kept), the random seed the play ran with, a downloaded score's online id and HP graph, the replay file it
 * writes, and a checksum that names the score's analysis file.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using osu_common.Bancho.Objects;

namespace osu.GameplayElements.Scoring
{
    public partial class Score
    {
        internal byte[] rawReplayCompressed;
        internal int Seed;
        internal int onlineId;
        internal string rawGraph;

        /// <summary>
        /// Writes the score and its frames in the form of a replay file.
        /// </summary>
        internal void WriteToStream(osu_common.Helpers.SerializationWriter sw)
        {
            ScoreManager.WriteReplay(sw, this);
        }

        /// <summary>
        /// Where the replay of a kept local score lies.
        /// </summary>
        internal string LocalReplayPath => Path.Combine(OsuMain.UserPath, @"Data", @"r", fileChecksum + @"-" + date.Ticks + @".osr");

        /// <summary>
        /// Reads the stored replay of a local score, as it is stored.
        /// </summary>
        internal void LoadLocalData()
        {
            rawReplayCompressed = ScoreManager.ReadReplayFromFile(LocalReplayPath, false)?.rawReplayCompressed;
        }

        /// <summary>
        /// The frames of the stored replay; a score with none stored keeps those it holds.
        /// </summary>
        internal void ReadReplayData()
        {
            if (rawReplayCompressed == null)
                return;
            List<bReplayFrame> frames = new List<bReplayFrame>();
            using (BinaryReader r = new BinaryReader(new DeflateStream(new MemoryStream(rawReplayCompressed), CompressionMode.Decompress)))
                for (int count = r.ReadInt32(); count > 0; count--)
                    frames.Add(new bReplayFrame(r.ReadInt32(), r.ReadSingle(), r.ReadSingle(), (pButtonState)r.ReadByte()));
            replay = frames;
        }

        /// <summary>
        /// The frames in their stored form: the count, then each frame's time, position and buttons, deflated.
        /// </summary>
        internal byte[] CompressReplay()
        {
            MemoryStream data = new MemoryStream();
            using (BinaryWriter w = new BinaryWriter(new DeflateStream(data, CompressionMode.Compress)))
            {
                w.Write(replay.Count);
                foreach (bReplayFrame f in replay)
                {
                    w.Write(f.time);
                    w.Write(f.mouseX);
                    w.Write(f.mouseY);
                    w.Write((byte)f.buttonState);
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// MD5 of the beatmap, player, result and date of the play, as hex.
        /// </summary>
        internal string LocalScoreChecksum
        {
            get
            {
                string key = fileChecksum + playerName + totalScore + maxCombo + count300 + count100 + count50 + countGeki + countKatu + countMiss + (int)enabledMods + date.Ticks;
                using (MD5 md5 = MD5.Create())
                {
                    StringBuilder hex = new StringBuilder();
                    foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(key)))
                        hex.Append(b.ToString(@"x2"));
                    return hex.ToString();
                }
            }
        }
    }
}
