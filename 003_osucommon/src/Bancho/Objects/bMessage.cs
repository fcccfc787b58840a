using osu_common.Helpers;

namespace osu_common.Bancho.Objects
{
    /// <summary>
    /// A chat message: who sent it (the server fills it in), to which channel or user, and the text.
    /// </summary>
    public class bMessage : bSerializable
    {
        public string sender;
        public string target;
        public string message;

        public bMessage(string sender, string target, string message)
        {
            this.sender = sender;
            this.target = target;
            this.message = message;
        }

        public bMessage(SerializationReader sr)
        {
            ReadFromStream(sr);
        }

        public void ReadFromStream(SerializationReader sr)
        {
            sender = sr.ReadString();
            message = sr.ReadString();
            target = sr.ReadString();
        }

        public void WriteToStream(SerializationWriter sw)
        {
            sw.Write(sender);
            sw.Write(message);
            sw.Write(target);
        }
    }
}
