/*
 * The song list: every beatmap that is available to play, and the one that is current.
 */
using System.Collections.Generic;

namespace osu.GameplayElements.Beatmaps
{
    public static partial class BeatmapManager
    {
        public static List<Beatmap> BeatmapAvailable = new List<Beatmap>();

        private static Beatmap current;

        /// <summary>
        /// The beatmap the game is on; setting it is where a change of song is known.
        /// </summary>
        public static Beatmap Current
        {
            get => current;
            set => current = value;
        }

        public static Beatmap GetBeatmapByChecksum(string checksum)
        {
            return BeatmapAvailable.Find(b => b.BeatmapChecksum == checksum);
        }
    }
}
