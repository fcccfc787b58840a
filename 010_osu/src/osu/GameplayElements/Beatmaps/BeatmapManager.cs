/*
 * The song list: every beatmap that is available to play, and the one that is current.
 */
using System.Collections.Generic;
using osu.PluginSupport;
using RetroGecko.PluginSdk;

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
            set
            {
                bool changed = current != value;
                current = value;
                if (changed)
                    PluginLoader.FireEvent(GameEvent.SongChange);
            }
        }

        public static Beatmap GetBeatmapByChecksum(string checksum)
        {
            return BeatmapAvailable.Find(b => b.BeatmapChecksum == checksum);
        }
    }
}
