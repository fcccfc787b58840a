/*
 * Pairs a user presence with the time it was last updated and serializes both in a fixed order.
 */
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

        public void ReadFromStream(SerializationReader sr)
        {
            Presence = new bUserPresence(sr);
            // Reads must follow the same order as WriteToStream, presence first and then
            // timestamp, or the fields will be read from the wrong bytes.
            LastUpdate = sr.ReadDateTime();
        }

        public void WriteToStream(SerializationWriter sw)
        {
            Presence.WriteToStream(sw);
            sw.Write(LastUpdate);
        }
    }
}
