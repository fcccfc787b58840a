/*
 * The base of the menu's music visualisations: a component that, when it needs one, reads the frequency
 * spectrum of the playing track each update into data (1024 bands, low to high), scaled by its epicness.
 */
using System;
using Microsoft.Xna.Framework;
using osu.Audio;
using Un4seen.Bass;

namespace osu.GameModes.Menus
{
    internal abstract class Visualisation : DrawableGameComponent
    {
        protected bool NeedsFrequencySpectrum;
        protected float epicness = 1;
        protected readonly float[] data = new float[1024];

        protected Visualisation()
            : base(GameBase.Instance)
        {
        }

        public override void Update()
        {
            if (!NeedsFrequencySpectrum)
                return;

            // No track, or one that is not playing: the spectrum is silence.
            if (AudioEngine.audioStream == 0 || Bass.BASS_ChannelGetData(AudioEngine.audioStream, data, (int)BASSData.BASS_DATA_FFT2048) < 0)
            {
                Array.Clear(data, 0, data.Length);
                return;
            }

            for (int i = 0; i < data.Length; i++)
                data[i] *= epicness;
        }
    }
}
