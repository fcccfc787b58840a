/*
 * Plays a music track through BASS, feeding it bytes from a .NET Stream through user file
 * callbacks. The constructor wraps the input in an AsyncBufferStream and opens a BASS stream whose
 * reads, seeks and length queries come back through ac_Read, ac_Seek and ac_Length. It rejects
 * anything but OGG, MP2, MP3 or WAV, and for non-preview tracks it layers tempo and reverse
 * channels over that decoding stream. Playback, seeking and rate calls then act on audioStream,
 * which is either the plain stream (preview) or the tempo channel. Dispose stops and frees the
 * non-zero handles before disposing the data stream and unregistering from AudioEngine.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Un4seen.Bass;
using Un4seen.Bass.AddOn.Fx;
using osu.Helpers;
using osu.Framework.Sound;

namespace osu.Audio
{
    internal sealed partial class AudioTrackBass : AudioTrack
    {
        internal AudioTrackBass(Stream data, bool quick = false, bool loop = false)
        {
            // Starting read buffer, 32768 bytes; ac_Read grows it whenever BASS asks for more in
            // one call.
            ac_ReadBuffer = new byte[32768];
            // -1 differs from any volume a caller sets, so the first Volume assignment gets past
            // the equality check and reaches BASS.
            volume = -1f;
            // 100 means normal speed; updatePlaybackRate divides by 100 or subtracts 100 from this
            // value.
            playbackRate = 100;

            Preview = quick;
            Looping = loop;

            // Preview streams play directly; full tracks are opened as decode-only, prescanned
            // sources so the tempo and reverse channels can pull from them.
            BASSFlag flags = Preview ? BASSFlag.BASS_DEFAULT : BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_STREAM_PRESCAN;

            // Assigned to a member rather than a local so the callback delegates stay reachable
            // while native BASS keeps calling them.
            procs = new BASS_FILEPROCS(ac_Close, ac_Length, ac_Read, ac_Seek);

            if (data == null)
                throw new AudioNotLoadedException();

            DataStream = data as AsyncBufferStream;
            // Preview tracks pass 8 as the second argument and full tracks pass -1.
            if (DataStream == null)
            {
                //check if this stream already was an AsyncBufferStream before casting it.
                DataStream = new AsyncBufferStream(data, quick ? 8 : -1, null);
            }

            // With STREAMFILE_NOBUFFER BASS pulls data on demand through ac_Read; a return of 0
            // means the stream could not be opened.
            audioStreamPrefilter = Bass.BASS_StreamCreateFileUser(BASSStreamSystem.STREAMFILE_NOBUFFER, flags, procs, IntPtr.Zero);

            if (audioStreamPrefilter == 0)
            {
                DataStream?.Dispose();
                throw new AudioNotLoadedException();
            }

            BASSChannelType ctype = Bass.BASS_ChannelGetInfo(audioStreamPrefilter).ctype;
            // Only OGG, MP2, MP3 and the WAV variants are accepted; any other type frees the new
            // stream and throws.
            if (ctype != BASSChannelType.BASS_CTYPE_STREAM_OGG && ctype != BASSChannelType.BASS_CTYPE_STREAM_MP2 &&
                ctype != BASSChannelType.BASS_CTYPE_STREAM_MP3 &&
                ctype != BASSChannelType.BASS_CTYPE_STREAM_WAV && ctype != BASSChannelType.BASS_CTYPE_STREAM_WAV_PCM &&
                ctype != BASSChannelType.BASS_CTYPE_STREAM_WAV_FLOAT)
            {
                Bass.BASS_StreamFree(audioStreamPrefilter);
                DataStream?.Dispose();
                throw new AudioNotLoadedException();
            }

            if (Preview)
            {
                // In preview all handles refer to the single file stream and no reverse channel is
                // created.
                audioStream = audioStreamForwards = audioStreamPrefilter;
            }
            else
            {
                // The tempo channel wraps the decoder; the loop flag is applied only here.
                audioStream = audioStreamForwards = BassFx.BASS_FX_TempoCreate(audioStreamPrefilter, loop ? BASSFlag.BASS_SAMPLE_LOOP : BASSFlag.BASS_DEFAULT);
                audioStreamBackwards = BassFx.BASS_FX_ReverseCreate(audioStreamPrefilter, 5f, BASSFlag.BASS_DEFAULT);

                // Tempo processing settings for the tempo channel.
                Bass.BASS_ChannelSetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_TEMPO_OPTION_USE_QUICKALGO, 1f);
                Bass.BASS_ChannelSetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_TEMPO_OPTION_OVERLAP_MS, 4f);
                Bass.BASS_ChannelSetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_TEMPO_OPTION_SEQUENCE_MS, 30f);
            }

            // Length is in milliseconds: a 180.5 s stream gives 180500.
            Length = Bass.BASS_ChannelBytes2Seconds(audioStream, Bass.BASS_ChannelGetLength(audioStream)) * 1000;

            // The native sample rate is kept so rate changes scale from it and Reset can restore
            // it.
            Bass.BASS_ChannelGetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_FREQ, ref initialAudioFrequency);
            currentAudioFrequency = initialAudioFrequency;

            AudioEngine.RegisterTrack(this);
        }

        /// <summary>
        /// Complete resets this track and prepares it for being re-used
        /// </summary>
        internal override void Reset()
        {
            // Reset writes volume and tempo to BASS straight from AudioEngine without touching the
            // volume or playbackRate fields; an engine rate of 150 gives tempo +50.
            Bass.BASS_ChannelSetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_VOL, AudioEngine.volumeMusicFadeCalculated);
            Bass.BASS_ChannelSetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_FREQ, initialAudioFrequency);
            Bass.BASS_ChannelSetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_TEMPO, (float)(AudioEngine.CurrentPlaybackRate - 100));
            currentAudioFrequency = initialAudioFrequency;

            base.Reset();
        }

        protected override void Dispose(bool disposing)
        {
            // Stop before freeing; zeroing the handles afterwards makes a repeated Dispose skip
            // the BASS calls.
            if (audioStream != 0) Bass.BASS_ChannelStop(audioStream);
            if (audioStreamForwards != 0) Bass.BASS_StreamFree(audioStreamForwards);
            if (audioStreamBackwards != 0) Bass.BASS_StreamFree(audioStreamBackwards);
            if (audioStreamPrefilter != 0) Bass.BASS_StreamFree(audioStreamPrefilter);
            audioStream = 0;
            audioStreamForwards = 0;
            audioStreamBackwards = 0;
            audioStreamPrefilter = 0;

            State = AudioStates.Stopped;

            if (DataStream != null)
                DataStream.Dispose();
            DataStream = null;

            AudioEngine.UnregisterTrack(this);

            base.Dispose(disposing);
        }

        internal override bool IsDummyDevice => false;

        internal override void Pause()
        {
            if (IsPlaying)
                TogglePause();
        }

        /// <summary>
        /// Returns true only when this call paused the track; resuming or a disposed track returns
        /// false.
        /// </summary>
        internal bool TogglePause()
        {
            if (IsDisposed)
                return false;

            if (IsPlaying)
            {
                Bass.BASS_ChannelPause(audioStream);
                State = AudioStates.Stopped;
                return true;
            }
            else
            {
                // restart false resumes from the paused position.
                Bass.BASS_ChannelPlay(audioStream, false);
                State = AudioStates.Playing;
                return false;
            }
        }

        internal override void Play(bool restart = true)
        {
            State = AudioStates.Playing;
            Bass.BASS_ChannelPlay(audioStream, restart);
        }

        internal override void Seek(double seek)
        {
            // BASS takes seconds here, so 2500 ms becomes 2.5.
            seek /= 1000;
            Bass.BASS_ChannelSetPosition(audioStream, seek);
        }

        /// <summary>
        /// Nothing to release here; DataStream is disposed in Dispose.
        /// </summary>
        void ac_Close(IntPtr user)
        {
        }

        /// <summary>
        /// BASS asks for the total size; a missing stream or any exception reports 0.
        /// </summary>
        long ac_Length(IntPtr user)
        {
            try
            {
                if (DataStream != null)
                    return DataStream.Length;
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// Called by BASS to fill its unmanaged buffer; returning 0 tells BASS no data was read.
        /// </summary>
        int ac_Read(IntPtr buffer, int length, IntPtr user)
        {
            if (DataStream == null)
                return 0;

            try
            {
                // The buffer only grows, to the largest request seen.
                if (length > ac_ReadBuffer.Length) ac_ReadBuffer = new byte[length];
            }
            catch
            {
                return 0;
            }

            int realReadLen;

            try
            {
                if (!DataStream.CanRead)
                    return 0;

                // Read may return fewer bytes than requested; only that count is copied and
                // returned.
                realReadLen = DataStream.Read(ac_ReadBuffer, 0, length);

                Marshal.Copy(ac_ReadBuffer, 0, buffer, realReadLen);
            }
            catch { return 0; }

            return realReadLen;
        }

        bool ac_Seek(long offset, IntPtr user)
        {
            try
            {
                if (DataStream == null)
                    return false;
                // Succeeds only if the stream landed exactly on the requested offset.
                return DataStream.Seek(offset, SeekOrigin.Begin) == offset;
            }
            catch
            {
            }

            return false;
        }

        internal override double Position => Bass.BASS_ChannelBytes2Seconds(audioStream, Bass.BASS_ChannelGetPosition(audioStream)) * 1000;

        public override bool IsPlaying
        {
            get
            {
                BASSActive active = Bass.BASS_ChannelIsActive(audioStream);
                // A stalled channel, one waiting for data, still counts as playing.
                return active == BASSActive.BASS_ACTIVE_PLAYING || active == BASSActive.BASS_ACTIVE_STALLED;
            }
        }

        internal override float Volume
        {
            get { return volume; }
            set
            {
                if (volume == value)
                    return;

                volume = value;
                Bass.BASS_ChannelSetAttribute(audioStreamForwards, BASSAttribute.BASS_ATTRIB_VOL, volume);
                Bass.BASS_ChannelSetAttribute(audioStreamBackwards, BASSAttribute.BASS_ATTRIB_VOL, volume);
            }
        }

        public override void Update()
        {
        }

        public override bool FrequencyLock
        {
            get { return base.FrequencyLock; }
            set
            {
                // The rate is reapplied whenever the lock changes so the pitch mode switches at
                // once.
                base.FrequencyLock = value;
                updatePlaybackRate();
            }
        }

        public override double PlaybackRate
        {
            get { return playbackRate; }
            set
            {
                if (value == playbackRate)
                    return;

                playbackRate = value;
                updatePlaybackRate();
            }
        }

        /// <summary>
        /// Without the lock, speed changes pitch: 44100 Hz at rate 150 becomes 66150 Hz with tempo
        /// 0. With the lock, frequency stays put and tempo is rate minus 100, so 150 gives +50.
        /// </summary>
        private void updatePlaybackRate()
        {
            if (!FrequencyLock)
            {
                Bass.BASS_ChannelSetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_FREQ, (float)(currentAudioFrequency * playbackRate / 100));
                Bass.BASS_ChannelSetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_TEMPO, 0f);
                return;
            }

            Bass.BASS_ChannelSetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_FREQ, (float)currentAudioFrequency);
            Bass.BASS_ChannelSetAttribute(audioStream, BASSAttribute.BASS_ATTRIB_TEMPO, (float)(playbackRate - 100));
        }

        internal void ChangeDevice(int device)
        {
            Bass.BASS_ChannelSetDevice(audioStreamPrefilter, device);

            // In preview all three handles are the same, so the device is set only once.
            if (audioStreamPrefilter != audioStreamForwards)
            {
                Bass.BASS_ChannelSetDevice(audioStreamForwards, device);
                Bass.BASS_ChannelSetDevice(audioStreamBackwards, device);
            }
        }
    }
}
