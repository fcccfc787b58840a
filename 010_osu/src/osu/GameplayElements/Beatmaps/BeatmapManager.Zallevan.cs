namespace osu.GameplayElements.Beatmaps
{
    public static partial class BeatmapManager
    {
        /// <summary>
        /// The beatmap with this checksum, else the one with this online id, else null.
        /// </summary>
        public static Beatmap GetBeatmapByChecksumOrId(string checksum, int? id)
        {
            return GetBeatmapByChecksum(checksum) ?? (id.HasValue ? GetBeatmapById(id.Value) : null);
        }
    }
}
