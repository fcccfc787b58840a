using System;
using System.IO;
using System.Text;
using osu_common.Bancho;

namespace osu_common.Helpers
{
    /// <summary>
    /// A BinaryWriter that also writes null strings, byte arrays, dates and serializable objects.
    /// </summary>
    public class SerializationWriter : BinaryWriter
    {
        public SerializationWriter(Stream s)
            : base(s, Encoding.UTF8)
        {
        }

        /// <summary>
        /// A string is a flag byte (0 for null, 11 otherwise) followed by the BinaryWriter form.
        /// </summary>
        public override void Write(string str)
        {
            if (str == null)
            {
                Write((byte)0);
                return;
            }

            Write((byte)11);
            base.Write(str);
        }

        /// <summary>
        /// A byte array is its length (-1 for null) followed by its bytes.
        /// </summary>
        public void WriteByteArray(byte[] b)
        {
            if (b == null)
            {
                Write(-1);
                return;
            }

            Write(b.Length);
            Write(b);
        }

        public void Write(DateTime d)
        {
            Write(d.ToUniversalTime().Ticks);
        }

        public void Write(bSerializable obj)
        {
            obj.WriteToStream(this);
        }
    }
}
