/*
 * Wraps a BASS sample handle, gets a playback channel from it only when needed, and pushes volume,
 * pan and frequency to that channel. Each property setter stores its value and calls Update, which
 * writes all three attributes once a channel exists. The Channel getter creates the channel on
 * first access, records its native frequency and applies the current settings. Changing Sample, or
 * passing newChannel to Play, drops the handle so that the next access gets a fresh channel.
 * Played combines a started flag with BASS activity, so callers can tell when a started sample has
 * finished.
 */
using System;
using osu.GameModes.Play.Rulesets;
using osu.Helpers;
using Un4seen.Bass;

namespace osu.Audio
{
    /// <summary>
    /// Holds a digital sample which can be played.
    /// </summary>
    internal sealed class AudioSample : IDisposable
    {
        internal bool Disposed;

        private float balance;

        private int channel;

        private float inputBalanceWeight;

        private float initialFrequency;

        private float volume = 1;

        private float playbackRate = 1;

        public bool FreeSample;

        internal AudioSample(int sampleId)
        {
            Sample = sampleId;
        }

        public float Volume
        {
            get { return volume; }
            set
            {
                if (value == volume) return;
                volume = value;

                Update();
            }
        }

        public float Balance
        {
            get { return balance; }
            set
            {
                if (value == balance) return;
                // Pan is kept in the -1 (left) to 1 (right) range, so setting 3 stores 1.
                balance = OsuMathHelper.Clamp(value, -1, 1);

                Update();
            }
        }

        public float InputBalanceWeight
        {
            get { return inputBalanceWeight; }
            set
            {
                if (value == inputBalanceWeight) return;
                inputBalanceWeight = value;

                Update();
            }
        }

        public float PlaybackRate
        {
            get { return playbackRate; }
            set
            {
                if (value == playbackRate) return;
                playbackRate = value;
                Update();
            }
        }

        internal void Update()
        {
            if (!hasChannel)
                return;

            // A positive weight replaces the stored balance with one taken from the horizontal
            // cursor position. That position is mapped to -0.5..0.5 across the 512-wide playfield,
            // or across the window when no ruleset exists. For example, X=384 gives
            // 384/512-0.5=0.25, and a weight of 2 turns it into 0.5.
            if (inputBalanceWeight > 0)
            {
                if (Ruleset.Instance != null)
                    balance = Ruleset.Instance.MousePosition.X / 512 - 0.5f;
                else
                    balance = Input.InputManager.CursorPosition.X / GameBase.WindowManager.Ratio / GameBase.WindowManager.WidthScaled - 0.5f;

                balance *= inputBalanceWeight;
            }

            // Volume is scaled by the engine's effect volume divided by 100, so a volume of 1 with
            // an effect volume of 50 gives 0.5.
            Bass.BASS_ChannelSetAttribute(channel, BASSAttribute.BASS_ATTRIB_VOL, volume * AudioEngine.VolumeEffectAdjusted / 100f);
            Bass.BASS_ChannelSetAttribute(channel, BASSAttribute.BASS_ATTRIB_PAN, balance);
            // Frequency is relative to the native rate read when the channel was created, so a
            // playbackRate of 1.5 on a 44100 Hz channel gives 66150.
            Bass.BASS_ChannelSetAttribute(channel, BASSAttribute.BASS_ATTRIB_FREQ, initialFrequency * playbackRate);
        }

        private bool hasChannel
        {
            get { return channel != 0; }
        }

        public int Channel
        {
            get
            {
                if (!hasChannel)
                {
                    channel = Bass.BASS_SampleGetChannel(Sample, false);
                    Bass.BASS_ChannelSetAttribute(channel, BASSAttribute.BASS_ATTRIB_NORAMP, 1);
                    // The native frequency must be stored before Update runs, or the frequency
                    // attribute would be set to 0 times the rate.
                    Bass.BASS_ChannelGetAttribute(channel, BASSAttribute.BASS_ATTRIB_FREQ, ref initialFrequency);
                    Update();
                }

                return channel;
            }
        }

        private bool hasSample
        {
            get { return Sample != 0 && Sample != -1; }
        }

        int sample;

        public int Sample
        {
            get { return sample; }
            set
            {
                if (value == sample) return;
                sample = value;
                resetChannel();
            }
        }

        /// <summary>
        /// This only forgets the handle and does not stop the old channel; the next Channel access
        /// requests a new one.
        /// </summary>
        private void resetChannel()
        {
            channel = 0;
        }

        internal void Play(bool restart, bool newChannel)
        {
            if (Disposed) return;

            // With no loaded sample (0 or -1), the sample is still marked as started, so Played
            // reports true at once.
            if (!hasSample)
            {
                wasStarted = true;
                return;
            }

            if (newChannel)
                resetChannel();

            // Reading Channel creates the channel if needed, and Update then reapplies the
            // settings, including cursor-based pan, at the moment of playing.
            int c = Channel;

            Update();

            Bass.BASS_ChannelPlay(c, restart);

            wasStarted = true;
        }

        internal void Stop(bool cleanup)
        {
            if (!hasChannel)
                return;
            
            Bass.BASS_ChannelStop(channel);
        }

        ~AudioSample()
        {
            Dispose(false);
        }

        /// <summary>
        /// The Disposed flag makes repeated calls do nothing, and suppressing finalisation avoids a
        /// second Stop from the finalizer.
        /// </summary>
        public void Dispose()
        {
            if (!Disposed)
            {
                Disposed = true;
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        protected void Dispose(bool disposing)
        {
            Stop(true);
        }

        public bool Playing
        {
            get
            {
                return hasChannel && Bass.BASS_ChannelIsActive(channel) != 0;
            }
        }

        /// <summary>
        /// Whether this sample has been started since it was last played (Playing is false).
        /// </summary>
        internal bool Played
        {
            // Played is true once the sample was started and BASS no longer reports the channel
            // active; without a valid sample, only the flag counts.
            get { return (!hasSample || Bass.BASS_ChannelIsActive(channel) == 0) && wasStarted; }
        }

        /// <summary>
        /// Tracks whether this sample has been started since it was last played (Playing is false).
        /// </summary>
        bool wasStarted;

        internal void Pause()
        {
            if (!Playing || !hasChannel)
                return;

            Bass.BASS_ChannelPause(channel);
        }
    }
}
