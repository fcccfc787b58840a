/*
 * Carries a match id and password as a serializable struct, written as an Int32 followed by a
 * string. It can be read only through the constructors, because ReadFromStream throws.
 */
using System;
using osu_common.Bancho.Enums;
using osu_common.Helpers;
using System.IO;

namespace osu_common.Bancho.Objects
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct bMatchJoin : bSerializable
    {
        public readonly int MatchId;
        public readonly string Password;

        public bMatchJoin(int matchId, string password)
        {
            MatchId = matchId;
            Password = password;
        }

        public bMatchJoin(Stream s)
            : this(new SerializationReader(s))
        { }

        /// <summary>
        /// Reads the fields in the same order WriteToStream writes them; changing one order without
        /// the other misaligns the fields.
        /// </summary>
        public bMatchJoin(SerializationReader sr)
        {
            MatchId = sr.ReadInt32();
            Password = sr.ReadString();
        }

        #region ISerializable Members

        public void ReadFromStream(SerializationReader sr)
        {
            throw new NotSupportedException();
        }

        public void WriteToStream(SerializationWriter sw)
        {
            sw.Write(MatchId);
            sw.Write(Password);
        }

        #endregion
    }
}
