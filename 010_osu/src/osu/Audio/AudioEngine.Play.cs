/*
 * What the player asks of the audio beside the track: the playing BASS stream and its frequency (the
 * fail slow-down), the beatmap's timing points and the one active now, the sample set of the hit sounds,
 * and sounds queued to play at a song time (the countdown, section pass and fail), dropped when the music is
 * rewound for a new play.
 */
using System.Collections.Generic;
using osu.GameplayElements.Beatmaps;
using Un4seen.Bass;

namespace osu.Audio
{
    internal class SampleCacheItem
    {
        internal readonly int Time;
        internal readonly int Sample;

        internal SampleCacheItem(int time, int sample)
        {
            Time = time;
            Sample = sample;
        }
    }

    internal static partial class AudioEngine
    {
        /// <summary>
        /// Sounds to play once the song reaches their time.
        /// </summary>
        internal static readonly List<SampleCacheItem> SampleCache = new List<SampleCacheItem>();

        /// <summary>
        /// The sample set the hit sounds play in.
        /// </summary>
        internal static SampleSet CurrentSampleSet = SampleSet.Normal;

        internal static int audioStream => (AudioTrack as AudioTrackBass)?.Stream ?? 0;

        internal static float audioFrequency
        {
            get
            {
                float frequency = 44100;
                Bass.BASS_ChannelGetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_FREQ, ref frequency);
                return frequency;
            }
        }

        internal static List<ControlPoint> TimingPoints => BeatmapManager.Current?.ControlPoints ?? new List<ControlPoint>();

        /// <summary>
        /// The index of the timing point in force at the current time; -1 before the first.
        /// </summary>
        internal static int activeTimingPoint
        {
            get
            {
                List<ControlPoint> points = TimingPoints;
                int active = -1;
                for (int i = 0; i < points.Count && points[i].offset <= Time; i++)
                    active = i;
                return active;
            }
        }

        /// <summary>
        /// Follows the beatmap's timing: the beat length and offset of the last timing change at or before
        /// the current time (the first one before it), whether the beat is known (a timing change exists),
        /// and kiai, the hit sounds' sample set and their volume from the point in force.
        /// </summary>
        private static void updateTimingPoint()
        {
            List<ControlPoint> points = TimingPoints;
            ControlPoint timing = null;
            ControlPoint active = null;
            foreach (ControlPoint p in points)
            {
                if (p.offset > Time && timing != null)
                    break;
                if (p.timingChange && p.beatLength > 0)
                    timing = p;
                if (p.offset <= Time)
                    active = p;
            }

            if (active != null)
            {
                LoadSampleSet(active.sampleSet);
                VolumeSample = active.volume;
            }

            beatSync = timing != null;
            timingPoint = timing;
            if (timing == null)
                return;
            beatLength = timing.beatLength;
            beatOffset = timing.offset;
            KiaiEnabled = active != null && active.kiaiMode;
        }

        internal static void LoadSampleSet(SampleSet sampleSet)
        {
            CurrentSampleSet = sampleSet == SampleSet.None || sampleSet == SampleSet.All ? SampleSet.Normal : sampleSet;
        }

        /// <summary>
        /// Takes the queued sounds whose time the music has reached off the queue, playing those it reached by
        /// playing rather than by a seek past them.
        /// </summary>
        private static void updateSampleCache()
        {
            for (int i = 0; i < SampleCache.Count; i++)
            {
                SampleCacheItem item = SampleCache[i];
                if (item.Time > Time)
                    continue;
                if (item.Time > TimeLastFrame)
                    PlaySample(item.Sample);
                SampleCache.RemoveAt(i--);
            }
        }
    }
}
