using System;
using System.IO;
using System.Text;

namespace osu_common.Helpers
{
    /// <summary>
    /// Reads what a SerializationWriter writes.
    /// </summary>
    public class SerializationReader : BinaryReader
    {
        public SerializationReader(Stream s)
            : base(s, Encoding.UTF8)
        {
        }

        public override string ReadString()
        {
            if (ReadByte() == 0)
                return null;
            return base.ReadString();
        }

        public byte[] ReadByteArray()
        {
            int len = ReadInt32();
            if (len < 0)
                return null;
            return ReadBytes(len);
        }

        public DateTime ReadDateTime()
        {
            return new DateTime(ReadInt64(), DateTimeKind.Utc);
        }
    }
}
