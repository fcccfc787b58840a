using osu_common.Helpers;

namespace osu_common.Bancho.Objects
{
    /// <summary>
    /// The running score of a play at one moment, as spectators and match players receive it.
    /// </summary>
    public class bScoreFrame : bSerializable
    {
        public int time;
        public byte id;
        public ushort count300;
        public ushort count100;
        public ushort count50;
        public ushort countGeki;
        public ushort countKatu;
        public ushort countMiss;
        public int totalScore;
        public ushort maxCombo;
        public ushort currentCombo;
        public bool perfect;
        public byte currentHp;
        public bool pass;

        // Kept beside the frame for the multiplayer server's score frames; not part of the bancho stream.
        public byte tagByte;
        public bool usingScoreV2;
        public double comboPortion;
        public double bonusPortion;

        public bScoreFrame()
        {
        }

        public bScoreFrame(SerializationReader sr)
        {
            ReadFromStream(sr);
        }

        public void ReadFromStream(SerializationReader sr)
        {
            time = sr.ReadInt32();
            id = sr.ReadByte();
            count300 = sr.ReadUInt16();
            count100 = sr.ReadUInt16();
            count50 = sr.ReadUInt16();
            countGeki = sr.ReadUInt16();
            countKatu = sr.ReadUInt16();
            countMiss = sr.ReadUInt16();
            totalScore = sr.ReadInt32();
            maxCombo = sr.ReadUInt16();
            currentCombo = sr.ReadUInt16();
            perfect = sr.ReadBoolean();
            currentHp = sr.ReadByte();
            pass = sr.ReadBoolean();
        }

        public void WriteToStream(SerializationWriter sw)
        {
            sw.Write(time);
            sw.Write(id);
            sw.Write(count300);
            sw.Write(count100);
            sw.Write(count50);
            sw.Write(countGeki);
            sw.Write(countKatu);
            sw.Write(countMiss);
            sw.Write(totalScore);
            sw.Write(maxCombo);
            sw.Write(currentCombo);
            sw.Write(perfect);
            sw.Write(currentHp);
            sw.Write(pass);
        }
    }
}
