namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        /// <summary>
        /// Plays a sound of the game's resources by name at a playback rate (1: as recorded); -1 when there is no such sound.
        /// </summary>
        internal static int PlaySamplePitch(string name, int volume, float pitch = 1)
        {
            if (!namedSamples.TryGetValue(name, out int sample))
                namedSamples[name] = sample = loadSample(name.Replace('-', '_'));
            if (sample == 0)
                return -1;

            if (!samples.TryGetValue(sample, out AudioSample s))
                samples[sample] = s = new AudioSample(sample);
            s.PlaybackRate = pitch;
            playSample(sample, volume, 0, false);
            return sample;
        }
    }
}
