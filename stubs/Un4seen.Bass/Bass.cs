// Stand-in for the Un4seen BASS audio library: Bass, the sound device. Nothing is played. A stream or sample is
// read once to learn its format and length, and each channel keeps a position that advances with the time it
// plays, scaled by its frequency and tempo (backwards for a reversed stream), as a channel on a device would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using NAudio.Wave;
using NLayer;
using NVorbis;

namespace Un4seen.Bass
{
    [Flags]
    public enum BASSInit
    {
        BASS_DEVICE_DEFAULT = 0
    }

    public static class Bass
    {
        private static readonly Dictionary<int, Channel> channels = new Dictionary<int, Channel>();
        private static readonly Dictionary<int, Sample> samples = new Dictionary<int, Sample>();
        private static int lastHandle;
        private static int device = -1;

        public static bool BASS_Init(int device, int freq, BASSInit flags, IntPtr win)
        {
            Bass.device = device;
            return true;
        }

        public static int BASS_StreamCreateFileUser(BASSStreamSystem system, BASSFlag flags, BASS_FILEPROCS procs, IntPtr user)
        {
            MemoryStream data = new MemoryStream();
            byte[] chunk = new byte[32768];
            IntPtr buffer = Marshal.AllocHGlobal(chunk.Length);
            try
            {
                int read;
                while ((read = procs.read(buffer, chunk.Length, user)) > 0)
                {
                    Marshal.Copy(buffer, chunk, 0, read);
                    data.Write(chunk, 0, read);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
                procs.close(user);
            }

            Format format = Format.Read(data.ToArray());
            return format == null ? 0 : add(new Channel(format, flags));
        }

        public static int BASS_SampleLoad(byte[] memory, long offset, int length, int max, BASSFlag flags)
        {
            byte[] data = new byte[length];
            Array.Copy(memory, offset, data, 0, length);

            Format format = Format.Read(data);
            if (format == null)
                return 0;

            int handle = ++lastHandle;
            samples[handle] = new Sample(format, Math.Max(1, max), flags);
            return handle;
        }

        /// <summary>
        /// A channel to play the sample on: a stopped channel of the sample, a new one while fewer than the
        /// sample's maximum exist, or else the oldest one.
        /// </summary>
        public static int BASS_SampleGetChannel(int handle, bool onlyNew)
        {
            if (!samples.TryGetValue(handle, out Sample sample))
                return 0;

            foreach (int c in sample.Channels)
                if (channels[c].Active == BASSActive.BASS_ACTIVE_STOPPED)
                    return c;

            if (sample.Channels.Count >= sample.Max)
            {
                int oldest = sample.Channels[0];
                sample.Channels.RemoveAt(0);
                sample.Channels.Add(oldest);
                channels[oldest].Stop();
                return oldest;
            }

            int channel = add(new Channel(sample.Format, sample.Flags));
            sample.Channels.Add(channel);
            return channel;
        }

        public static bool BASS_SampleFree(int handle)
        {
            if (!samples.TryGetValue(handle, out Sample sample))
                return false;

            foreach (int c in sample.Channels)
                channels.Remove(c);
            return samples.Remove(handle);
        }

        public static bool BASS_StreamFree(int handle) => channels.Remove(handle);

        public static bool BASS_ChannelPlay(int handle, bool restart)
        {
            Channel c = get(handle);
            if (c == null || c.Decode)
                return false;

            c.Play(restart);
            return true;
        }

        public static bool BASS_ChannelPause(int handle)
        {
            Channel c = get(handle);
            if (c == null || c.Active != BASSActive.BASS_ACTIVE_PLAYING)
                return false;

            c.Pause();
            return true;
        }

        public static bool BASS_ChannelStop(int handle)
        {
            Channel c = get(handle);
            c?.Stop();
            return c != null;
        }

        public static BASSActive BASS_ChannelIsActive(int handle) => get(handle)?.Active ?? BASSActive.BASS_ACTIVE_STOPPED;

        public static bool BASS_ChannelSetAttribute(int handle, BASSAttribute attrib, float value)
        {
            Channel c = get(handle);
            c?.SetAttribute(attrib, value);
            return c != null;
        }

        public static bool BASS_ChannelGetAttribute(int handle, BASSAttribute attrib, ref float value)
        {
            Channel c = get(handle);
            if (c == null)
                return false;

            value = c.GetAttribute(attrib);
            return true;
        }

        public static bool BASS_ChannelSetPosition(int handle, double seconds)
        {
            Channel c = get(handle);
            if (c == null || seconds < 0 || seconds > c.Format.Length)
                return false;

            c.Position = seconds;
            return true;
        }

        public static long BASS_ChannelGetPosition(int handle)
        {
            Channel c = get(handle);
            return c == null ? -1 : c.Format.ToBytes(c.Position);
        }

        public static long BASS_ChannelGetLength(int handle)
        {
            Channel c = get(handle);
            return c == null ? -1 : c.Format.ToBytes(c.Format.Length);
        }

        public static double BASS_ChannelBytes2Seconds(int handle, long pos)
        {
            Channel c = get(handle);
            return c == null || pos < 0 ? -1 : (double)pos / c.Format.BytesPerSecond;
        }

        public static bool BASS_ChannelSetDevice(int handle, int device)
        {
            Channel c = get(handle);
            if (c != null)
                c.Device = device;
            return c != null;
        }

        public static BASS_CHANNELINFO BASS_ChannelGetInfo(int handle)
        {
            Channel c = get(handle);
            if (c == null)
                return null;

            return new BASS_CHANNELINFO { freq = c.Format.Frequency, chans = c.Format.Channels, flags = c.Flags, ctype = c.Format.Type };
        }

        /// <summary>
        /// The peak level of the channel's output, left in the low word and right in the high word. The device
        /// outputs no sound, so a channel's level is that of silence.
        /// </summary>
        public static int BASS_ChannelGetLevel(int handle) => get(handle) == null ? -1 : 0;

        internal static int CreateFrom(int source, BASSFlag flags, bool reverse)
        {
            Channel c = get(source);
            if (c == null || !c.Decode)
                return 0;

            return add(new Channel(c.Format, flags) { Reverse = reverse, Position = reverse ? c.Format.Length : 0 });
        }

        private static Channel get(int handle) => channels.TryGetValue(handle, out Channel c) ? c : null;

        private static int add(Channel channel)
        {
            channel.Device = device;
            channels[++lastHandle] = channel;
            return lastHandle;
        }

        private sealed class Sample
        {
            internal readonly Format Format;
            internal readonly int Max;
            internal readonly BASSFlag Flags;
            internal readonly List<int> Channels = new List<int>();

            internal Sample(Format format, int max, BASSFlag flags)
            {
                Format = format;
                Max = max;
                Flags = flags;
            }
        }

        /// <summary>
        /// The kind, sample rate, channel count and length in seconds of encoded audio.
        /// </summary>
        private sealed class Format
        {
            internal BASSChannelType Type;
            internal int Frequency;
            internal int Channels;
            internal double Length;

            internal int BytesPerSecond => Frequency * Channels * 2;

            internal long ToBytes(double seconds) => (long)(seconds * BytesPerSecond);

            internal static Format Read(byte[] data)
            {
                MemoryStream stream = new MemoryStream(data, false);
                try
                {
                    if (startsWith(data, "RIFF"))
                    {
                        using (WaveFileReader wav = new WaveFileReader(stream))
                        {
                            BASSChannelType type = wav.WaveFormat.Encoding == WaveFormatEncoding.Pcm ? BASSChannelType.BASS_CTYPE_STREAM_WAV_PCM
                                : wav.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat ? BASSChannelType.BASS_CTYPE_STREAM_WAV_FLOAT
                                : BASSChannelType.BASS_CTYPE_STREAM_WAV;
                            return new Format { Type = type, Frequency = wav.WaveFormat.SampleRate, Channels = wav.WaveFormat.Channels, Length = wav.TotalTime.TotalSeconds };
                        }
                    }

                    if (startsWith(data, "OggS"))
                    {
                        using (VorbisReader ogg = new VorbisReader(stream, false))
                            return new Format { Type = BASSChannelType.BASS_CTYPE_STREAM_OGG, Frequency = ogg.SampleRate, Channels = ogg.Channels, Length = ogg.TotalTime.TotalSeconds };
                    }

                    using (MpegFile mpeg = new MpegFile(stream))
                    {
                        if (mpeg.SampleRate > 0 && mpeg.Duration > TimeSpan.Zero)
                            return new Format { Type = BASSChannelType.BASS_CTYPE_STREAM_MP3, Frequency = mpeg.SampleRate, Channels = mpeg.Channels, Length = mpeg.Duration.TotalSeconds };
                    }
                }
                catch (Exception)
                {
                }

                // Not audio in a format BASS reads.
                return null;
            }

            private static bool startsWith(byte[] data, string magic)
            {
                if (data.Length < magic.Length)
                    return false;
                for (int i = 0; i < magic.Length; i++)
                    if (data[i] != magic[i])
                        return false;
                return true;
            }
        }

        private sealed class Channel
        {
            internal readonly Format Format;
            internal readonly BASSFlag Flags;
            internal bool Reverse;
            internal int Device;

            private readonly Dictionary<BASSAttribute, float> attributes = new Dictionary<BASSAttribute, float>();
            private readonly Stopwatch clock = new Stopwatch();
            private BASSActive active;
            private float frequency;
            private double position;

            internal Channel(Format format, BASSFlag flags)
            {
                Format = format;
                Flags = flags;
                frequency = format.Frequency;
                attributes[BASSAttribute.BASS_ATTRIB_VOL] = 1;
            }

            internal bool Decode => (Flags & BASSFlag.BASS_STREAM_DECODE) > 0;

            private bool loop => (Flags & BASSFlag.BASS_SAMPLE_LOOP) > 0;

            /// <summary>
            /// Seconds of audio played per second of time.
            /// </summary>
            private double rate
            {
                get
                {
                    attributes.TryGetValue(BASSAttribute.BASS_ATTRIB_TEMPO, out float tempo);
                    return frequency / Format.Frequency * (1 + tempo / 100) * (Reverse ? -1 : 1);
                }
            }

            internal BASSActive Active
            {
                get
                {
                    updatePosition();
                    return active;
                }
            }

            internal double Position
            {
                get
                {
                    updatePosition();
                    return position;
                }
                set
                {
                    position = value;
                    if (active == BASSActive.BASS_ACTIVE_PLAYING)
                        clock.Restart();
                }
            }

            internal void Play(bool restart)
            {
                updatePosition();
                if (restart || active == BASSActive.BASS_ACTIVE_STOPPED && position == (Reverse ? 0 : Format.Length))
                    position = Reverse ? Format.Length : 0;
                active = BASSActive.BASS_ACTIVE_PLAYING;
                clock.Restart();
            }

            internal void Pause()
            {
                updatePosition();
                active = BASSActive.BASS_ACTIVE_PAUSED;
                clock.Reset();
            }

            internal void Stop()
            {
                updatePosition();
                active = BASSActive.BASS_ACTIVE_STOPPED;
                clock.Reset();
            }

            internal void SetAttribute(BASSAttribute attrib, float value)
            {
                // The time played so far counts at the old rate.
                updatePosition();

                if (attrib == BASSAttribute.BASS_ATTRIB_FREQ)
                    frequency = value == 0 ? Format.Frequency : value;
                else
                    attributes[attrib] = value;
            }

            internal float GetAttribute(BASSAttribute attrib)
            {
                if (attrib == BASSAttribute.BASS_ATTRIB_FREQ)
                    return frequency;
                attributes.TryGetValue(attrib, out float value);
                return value;
            }

            private void updatePosition()
            {
                if (active != BASSActive.BASS_ACTIVE_PLAYING)
                    return;

                position += clock.Elapsed.TotalSeconds * rate;
                clock.Restart();

                if (position >= 0 && position < Format.Length)
                    return;

                if (loop && Format.Length > 0)
                {
                    position %= Format.Length;
                    if (position < 0)
                        position += Format.Length;
                    return;
                }

                // The end (or, reversed, the start) is reached and the channel stops there.
                position = Math.Max(0, Math.Min(Format.Length, position));
                active = BASSActive.BASS_ACTIVE_STOPPED;
                clock.Reset();
            }
        }
    }
}
