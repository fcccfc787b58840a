using osu_common.Helpers;

namespace osu_common.Bancho.Objects
{
    /// <summary>
    /// A packet payload of one number (a user or match id, a login reply, permissions).
    /// </summary>
    public class bInt : bSerializable
    {
        public int number;

        public bInt(int number)
        {
            this.number = number;
        }

        public bInt(SerializationReader sr)
        {
            ReadFromStream(sr);
        }

        public void ReadFromStream(SerializationReader sr)
        {
            number = sr.ReadInt32();
        }

        public void WriteToStream(SerializationWriter sw)
        {
            sw.Write(number);
        }
    }
}
