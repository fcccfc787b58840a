namespace osu.GameplayElements.Scoring
{
    internal static partial class ModManager
    {
        /// <summary>
        /// Beatmap videos are left out, whatever the video setting; a screen that previews beatmaps sets it while it is open.
        /// </summary>
        internal static bool ModNoVideo;
    }
}
