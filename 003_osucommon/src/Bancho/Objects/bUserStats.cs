using osu_common.Helpers;

namespace osu_common.Bancho.Objects
{
    /// <summary>
    /// A player's status and statistics, sent whenever either changes.
    /// </summary>
    public class bUserStats : bSerializable
    {
        public int userId;
        public bStatusUpdate status = new bStatusUpdate();
        public long rankedScore;
        public float accuracy;
        public int playcount;
        public long totalScore;
        public int rank;
        public int level;
        public short performance;

        public bUserStats()
        {
        }

        public bUserStats(SerializationReader sr)
        {
            ReadFromStream(sr);
        }

        public void ReadFromStream(SerializationReader sr)
        {
            userId = sr.ReadInt32();
            status = new bStatusUpdate(sr);
            rankedScore = sr.ReadInt64();
            accuracy = sr.ReadSingle();
            playcount = sr.ReadInt32();
            totalScore = sr.ReadInt64();
            rank = sr.ReadInt32();
            level = sr.ReadInt32();
            performance = sr.ReadInt16();
        }

        public void WriteToStream(SerializationWriter sw)
        {
            sw.Write(userId);
            status.WriteToStream(sw);
            sw.Write(rankedScore);
            sw.Write(accuracy);
            sw.Write(playcount);
            sw.Write(totalScore);
            sw.Write(rank);
            sw.Write(level);
            sw.Write(performance);
        }
    }
}
