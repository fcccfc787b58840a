using System;
using osu_common.Bancho.Objects;
using osu_common.Helpers;

namespace osu.Online
{
    sealed class PresenceCacheItem : osu_common.Bancho.bSerializable
    {
        internal bUserPresence Presence;
        internal DateTime LastUpdate;

        public PresenceCacheItem()
        { }

        public void ReadFromStreamData(SerializationReader sr)
        {
            Presence = new bUserPresence(sr);
            LastUpdate = sr.ReadDateTime();
        }

        public void WriteToStreamData(SerializationWriter sw)
        {
            Presence.WriteToStreamData(sw);
            sw.Write(LastUpdate);
        }
    }
}
