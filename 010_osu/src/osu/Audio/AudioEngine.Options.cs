namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        /// <summary>
        /// Byte position where the sound of a loaded sample begins. The Bass stand-in keeps no
        /// sample data to scan, so a sample is taken to sound from its start.
        /// </summary>
        internal static long FindSilence(int sample)
        {
            return 0;
        }
    }
}
