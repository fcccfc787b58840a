using osu_common.Helpers;

namespace osu_common.Bancho.Objects
{
    /// <summary>
    /// Who a connected player is: id, name, permissions and where they play from.
    /// </summary>
    public class bUserPresence : bSerializable
    {
        public int userId;
        public string username;
        public byte timezone;
        public byte countryCode;
        public Permissions permission;
        public PlayModes playMode;
        public float longitude;
        public float latitude;
        public int rank;

        public bUserPresence()
        {
        }

        public bUserPresence(SerializationReader sr)
        {
            ReadFromStream(sr);
        }

        public void ReadFromStream(SerializationReader sr)
        {
            userId = sr.ReadInt32();
            username = sr.ReadString();
            timezone = sr.ReadByte();
            countryCode = sr.ReadByte();
            permission = (Permissions)sr.ReadByte();
            playMode = (PlayModes)sr.ReadByte();
            longitude = sr.ReadSingle();
            latitude = sr.ReadSingle();
            rank = sr.ReadInt32();
        }

        public void WriteToStream(SerializationWriter sw)
        {
            sw.Write(userId);
            sw.Write(username);
            sw.Write(timezone);
            sw.Write(countryCode);
            sw.Write((byte)permission);
            sw.Write((byte)playMode);
            sw.Write(longitude);
            sw.Write(latitude);
            sw.Write(rank);
        }
    }
}
