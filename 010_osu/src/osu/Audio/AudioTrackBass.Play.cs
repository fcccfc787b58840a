namespace osu.Audio
{
    internal sealed partial class AudioTrackBass
    {
        /// <summary>
        /// The BASS stream that plays now.
        /// </summary>
        internal int Stream => audioStream;
    }
}
