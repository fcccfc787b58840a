// Stand-in for the Un4seen BASS audio library: Bass, the sound device. Nothing is played. A stream or sample is
// read once to learn its format and length, and each channel keeps a position that advances with the time it
// plays, scaled by its frequency and tempo (backwards for a reversed stream), as a channel on a device would.
// Asked for a channel's frequency spectrum, it decodes the samples around that position and transforms them.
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

        /// <summary>
        /// The frequency spectrum of what the channel plays now: the magnitudes of a Hann-windowed FFT of the 2048
        /// samples (its channels mixed) around its position, 1024 bands from 0 Hz up to half the sample rate.
        /// Answers the bytes of audio read, or -1 for an unknown channel, a stopped one or other data.
        /// </summary>
        public static int BASS_ChannelGetData(int handle, float[] buffer, int length)
        {
            const int size = 2048;
            Channel c = get(handle);
            if (c == null || length != (int)BASSData.BASS_DATA_FFT2048 || !c.Decode && c.Active == BASSActive.BASS_ACTIVE_STOPPED)
                return -1;

            float[] samples = new float[size];
            int read = c.Format.ReadMono(c.Position - size / 2.0 / c.Format.Frequency, samples);
            fft(samples, buffer);
            return read * c.Format.Channels * 2;
        }

        private static void fft(float[] samples, float[] magnitudes)
        {
            int n = samples.Length;
            double[] re = new double[n];
            double[] im = new double[n];

            // Windowed samples in bit-reversed order, then the butterflies of a radix-2 transform.
            for (int i = 0; i < n; i++)
            {
                int j = 0;
                for (int bit = 1, rev = n >> 1; bit < n; bit <<= 1, rev >>= 1)
                    if ((i & bit) != 0)
                        j |= rev;
                re[j] = samples[i] * (0.5 - 0.5 * Math.Cos(2 * Math.PI * i / (n - 1)));
            }

            for (int len = 2; len <= n; len <<= 1)
            {
                double angle = -2 * Math.PI / len;
                for (int start = 0; start < n; start += len)
                {
                    for (int k = 0; k < len / 2; k++)
                    {
                        double wr = Math.Cos(angle * k), wi = Math.Sin(angle * k);
                        int a = start + k, b = a + len / 2;
                        double tr = re[b] * wr - im[b] * wi, ti = re[b] * wi + im[b] * wr;
                        re[b] = re[a] - tr;
                        im[b] = im[a] - ti;
                        re[a] += tr;
                        im[a] += ti;
                    }
                }
            }

            for (int k = 0; k < n / 2 && k < magnitudes.Length; k++)
                magnitudes[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) * 2 / n);
        }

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
            internal byte[] Data;

            private Func<double, float[], int> decoder;

            internal int BytesPerSecond => Frequency * Channels * 2;

            internal long ToBytes(double seconds) => (long)(seconds * BytesPerSecond);

            /// <summary>
            /// Decodes the audio from the given time into samples, its channels mixed into one; what lies past
            /// the end is silence. Answers the count of samples decoded.
            /// </summary>
            internal int ReadMono(double seconds, float[] samples)
            {
                if (decoder == null)
                    decoder = openDecoder();

                float[] frames = new float[samples.Length * Channels];
                int read = decoder(Math.Max(0, Math.Min(Length, seconds)), frames) / Channels;
                for (int i = 0; i < samples.Length; i++)
                {
                    float sum = 0;
                    if (i < read)
                        for (int c = 0; c < Channels; c++)
                            sum += frames[i * Channels + c];
                    samples[i] = sum / Channels;
                }
                return read;
            }

            /// <summary>
            /// A decoder of the audio that seeks to a time and fills a buffer with the interleaved samples from there.
            /// </summary>
            private Func<double, float[], int> openDecoder()
            {
                MemoryStream stream = new MemoryStream(Data, false);
                switch (Type)
                {
                    case BASSChannelType.BASS_CTYPE_STREAM_OGG:
                        VorbisReader ogg = new VorbisReader(stream, true);
                        return (seconds, buffer) =>
                        {
                            ogg.TimePosition = TimeSpan.FromSeconds(seconds);
                            return readAll(ogg.ReadSamples, buffer);
                        };
                    case BASSChannelType.BASS_CTYPE_STREAM_MP3:
                        MpegFile mpeg = new MpegFile(stream);
                        return (seconds, buffer) =>
                        {
                            mpeg.Time = TimeSpan.FromSeconds(seconds);
                            return readAll(mpeg.ReadSamples, buffer);
                        };
                    default:
                        WaveFileReader wav = new WaveFileReader(stream);
                        ISampleProvider provider = wav.ToSampleProvider();
                        return (seconds, buffer) =>
                        {
                            wav.CurrentTime = TimeSpan.FromSeconds(seconds);
                            return readAll(provider.Read, buffer);
                        };
                }
            }

            private static int readAll(Func<float[], int, int, int> read, float[] buffer)
            {
                int total = 0, count;
                while (total < buffer.Length && (count = read(buffer, total, buffer.Length - total)) > 0)
                    total += count;
                return total;
            }

            internal static Format Read(byte[] data)
            {
                Format format = readFormat(data);
                if (format != null)
                    format.Data = data;
                return format;
            }

            private static Format readFormat(byte[] data)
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
