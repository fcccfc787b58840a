using osu.Audio;

namespace osu.GameplayElements.Beatmaps
{
    public static partial class BeatmapManager
    {
        /// <summary>
        /// Reads the song list from the Songs folder.
        /// </summary>
        internal static void Initialize()
        {
            ProcessBeatmaps();
        }

        /// <summary>
        /// Makes the beatmap current and loads its song.
        /// </summary>
        internal static void Load(Beatmap beatmap)
        {
            Current = beatmap;
            AudioEngine.LoadAudio(beatmap, false, false);
        }
    }
}
