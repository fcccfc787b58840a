namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        /// <summary>
        /// The beatmap's own hitsounds are left out. The program plays only the game's own samples, so nothing is left
        /// out yet; the visual settings keep the choice.
        /// </summary>
        internal static bool IgnoreBeatmapSamples;
    }
}
