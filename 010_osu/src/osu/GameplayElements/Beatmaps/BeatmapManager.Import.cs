using System;

namespace osu.GameplayElements.Beatmaps
{
    public static partial class BeatmapManager
    {
        /// <summary>
        /// Raised when an import has changed the song list.
        /// </summary>
        internal static event EventHandler NewBeatmapInfo;

        internal static void InvokeNewBeatmapInfo() => NewBeatmapInfo?.Invoke(null, EventArgs.Empty);
    }
}
