using System.Collections.Generic;
using osu.Configuration;
using Un4seen.Bass;

namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        /// <summary>
        /// The length of the last frames in milliseconds, averaged.
        /// </summary>
        internal static double FrameAverage;

        private static int sliderSlide = -1, sliderWhistle = -1;

        /// <summary>
        /// The channels of the sounds a slider makes while it is followed, plain or with a whistle.
        /// </summary>
        internal static int ch_sliderSlide => slideChannel(ref sliderSlide, @"normal-sliderslide");
        internal static int ch_sliderWhistle => slideChannel(ref sliderWhistle, @"normal-sliderwhistle");

        private static int slideChannel(ref int channel, string name)
        {
            if (channel < 0)
                channel = Bass.BASS_SampleGetChannel(loadSample(name.Replace('-', '_')), false);
            return channel;
        }

        /// <summary>
        /// The player's audio offset in milliseconds.
        /// </summary>
        internal static int Offset => ConfigManager.sOffset;

        /// <summary>
        /// The song position and length in seconds.
        /// </summary>
        internal static double audioTime => Time / 1000.0;
        internal static double audioLength => AudioLength / 1000.0;

        /// <summary>
        /// The playback rate in percent.
        /// </summary>
        internal static int audioRate
        {
            get { return (int)CurrentPlaybackRate; }
            set { CurrentPlaybackRate = value; }
        }

        /// <summary>
        /// The song's title and artist from its tags; the audio back-end reads none, so they are empty.
        /// </summary>
        internal static string audioTitle => string.Empty;
        internal static string audioArtist => string.Empty;

        /// <summary>
        /// The bar of the timing section in force now.
        /// </summary>
        internal static TimeSignatures timeSignature
        {
            get
            {
                ControlPoint p = timingSectionAt(Time);
                return p == null ? TimeSignatures.SimpleQuadruple : (TimeSignatures)p.timeSignature;
            }
        }

        /// <summary>
        /// The beats per minute that the tapped beat length gives.
        /// </summary>
        internal static float calculateBpm()
        {
            return beatLength > 0 ? (float)(60000 / beatLength) : 0;
        }

        /// <summary>
        /// The last timing change at or before the time, else the first one.
        /// </summary>
        private static ControlPoint timingSectionAt(double time)
        {
            ControlPoint found = null;
            foreach (ControlPoint p in TimingPoints)
            {
                if (!p.timingChange)
                    continue;
                if (found != null && p.offset > time)
                    break;
                found = p;
            }
            return found;
        }

        internal static double beatLengthAt(double time)
        {
            ControlPoint p = timingSectionAt(time);
            return p == null ? beatLength : p.beatLength;
        }

        internal static double beatOffsetAt(double time)
        {
            ControlPoint p = timingSectionAt(time);
            return p == null ? beatOffset : p.offset;
        }

        /// <summary>
        /// The offset of the section in force, moved back by whole beats to the first beat at or after 0.
        /// </summary>
        internal static double beatOffseActualtAt(double time)
        {
            double offset = beatOffsetAt(time);
            double length = beatLengthAt(time);
            return length > 0 ? offset % length : offset;
        }
    }
}
