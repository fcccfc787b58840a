using osu.Configuration;

namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        /// <summary>
        /// The player's audio offset in milliseconds.
        /// </summary>
        internal static int Offset => ConfigManager.sOffset;
    }
}
