using osu_common.Helpers;

namespace osu_common.Bancho.Objects
{
    /// <summary>
    /// What a player is doing now, on which beatmap and with which mods.
    /// </summary>
    public class bStatusUpdate : bSerializable
    {
        public bStatus status;
        public string statusText = string.Empty;
        public string beatmapChecksum = string.Empty;
        public int beatmapId;
        public Mods currentMods;
        public PlayModes playMode;

        public bStatusUpdate()
        {
        }

        public bStatusUpdate(SerializationReader sr)
        {
            ReadFromStream(sr);
        }

        public void ReadFromStream(SerializationReader sr)
        {
            status = (bStatus)sr.ReadByte();
            statusText = sr.ReadString();
            beatmapChecksum = sr.ReadString();
            currentMods = (Mods)sr.ReadInt32();
            playMode = (PlayModes)sr.ReadByte();
            beatmapId = sr.ReadInt32();
        }

        public void WriteToStream(SerializationWriter sw)
        {
            sw.Write((byte)status);
            sw.Write(statusText);
            sw.Write(beatmapChecksum);
            sw.Write((int)currentMods);
            sw.Write((byte)playMode);
            sw.Write(beatmapId);
        }
    }
}
