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

        /// <summary>
        /// Drops the loaded sounds so that each is loaded again when it next plays, after a change of skin or of the
        /// skin-samples setting.
        /// </summary>
        internal static void LoadAllSamples(bool force)
        {
            foreach (int sample in namedSamples.Values)
            {
                samples.Remove(sample);
                Un4seen.Bass.Bass.BASS_SampleFree(sample);
            }
            namedSamples.Clear();
        }

        /// <summary>
        /// Loads the beatmap's music and plays it from the start.
        /// </summary>
        internal static void LoadAudio(GameplayElements.Beatmaps.Beatmap beatmap, bool quick, bool loop)
        {
            LoadAndPreviewMp3(beatmap.AudioFilename, false);
        }

        /// <summary>
        /// Loads the beatmap's music and plays it from its preview point.
        /// </summary>
        internal static void LoadAudioForPreview(GameplayElements.Beatmaps.Beatmap beatmap, bool quick, bool loop)
        {
            LoadAndPreviewMp3(beatmap.AudioFilename, true);
        }
    }
}
