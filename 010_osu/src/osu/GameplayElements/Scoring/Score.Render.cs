/*
 * What replay rendering and analysis ask of a score: its replay as stored (scores of this client keep their
 * frames in memory from the play that made them, so there is no stored form to load or read), the random
 * seed the play ran with, a downloaded score's online id and HP graph, the replay file it writes, and a checksum
 * that names the score's analysis file.
 */
using System.Security.Cryptography;
using System.Text;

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

        internal void LoadLocalData()
        {
        }

        internal void ReadReplayData()
        {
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
