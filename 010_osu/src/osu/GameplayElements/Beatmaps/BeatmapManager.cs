/*
 * The song list: every beatmap that is available to play, and the one that is current.
 */
using System.Collections.Generic;

namespace osu.GameplayElements.Beatmaps
{
    public static partial class BeatmapManager
    {
        public static List<Beatmap> BeatmapAvailable = new List<Beatmap>();

        public static Beatmap Current;

        public static Beatmap GetBeatmapByChecksum(string checksum)
        {
            return BeatmapAvailable.Find(b => b.BeatmapChecksum == checksum);
        }
    }
}
