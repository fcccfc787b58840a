using osu_common.Helpers;

namespace osu_common.Bancho.Objects
{
    /// <summary>
    /// A packet payload of one string (a channel name).
    /// </summary>
    public class bString : bSerializable
    {
        public string text;

        public bString(string text)
        {
            this.text = text;
        }

        public bString(SerializationReader sr)
        {
            ReadFromStream(sr);
        }

        public void ReadFromStream(SerializationReader sr)
        {
            text = sr.ReadString();
        }

        public void WriteToStream(SerializationWriter sw)
        {
            sw.Write(text);
        }
    }
}
