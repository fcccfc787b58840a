/*
 * The state of a track played through BASS: the data it reads, the decoding stream and the forward (tempo)
 * and backward streams made from it, one of which is the stream that plays.
 */
using Un4seen.Bass;
using osu.Framework.Sound;

namespace osu.Audio
{
    internal sealed partial class AudioTrackBass
    {
        private readonly BASS_FILEPROCS procs;
        private byte[] ac_ReadBuffer;
        private AsyncBufferStream DataStream;

        private int audioStreamPrefilter;
        private int audioStreamForwards;
        private int audioStreamBackwards;
        private int audioStream;

        private float volume;
        private float initialAudioFrequency;
        private float currentAudioFrequency;

        /// <summary>
        /// The output level of the playing stream: left in the low word, right in the high word.
        /// </summary>
        internal int Level => Bass.BASS_ChannelGetLevel(audioStream);

        internal override void SetDirection(bool reverse)
        {
            if (reverse == reversed || Preview)
                return;

            bool playing = IsPlaying;
            double seconds = Position / 1000;
            Bass.BASS_ChannelPause(audioStream);

            reversed = reverse;
            audioStream = reverse ? audioStreamBackwards : audioStreamForwards;
            Bass.BASS_ChannelSetPosition(audioStream, seconds);
            if (playing)
                Bass.BASS_ChannelPlay(audioStream, false);
        }
    }
}
