// Stand-in for the Un4seen BASS audio library: the flags, attributes, channel kinds, file callbacks and
// channel information that the client passes to and reads from BASS, and the kind of data it asks of a channel.
using System;

namespace Un4seen.Bass
{
    [Flags]
    public enum BASSFlag
    {
        BASS_DEFAULT = 0,
        BASS_SAMPLE_LOOP = 1,
        BASS_STREAM_PRESCAN = 2,
        BASS_STREAM_DECODE = 4
    }

    public enum BASSAttribute
    {
        BASS_ATTRIB_FREQ = 1,
        BASS_ATTRIB_VOL,
        BASS_ATTRIB_PAN,
        BASS_ATTRIB_NORAMP,
        BASS_ATTRIB_TEMPO,
        BASS_ATTRIB_TEMPO_OPTION_USE_QUICKALGO,
        BASS_ATTRIB_TEMPO_OPTION_OVERLAP_MS,
        BASS_ATTRIB_TEMPO_OPTION_SEQUENCE_MS
    }

    public enum BASSActive
    {
        BASS_ACTIVE_STOPPED = 0,
        BASS_ACTIVE_PLAYING,
        BASS_ACTIVE_STALLED,
        BASS_ACTIVE_PAUSED
    }

    public enum BASSChannelType
    {
        BASS_CTYPE_UNKNOWN = 0,
        BASS_CTYPE_SAMPLE,
        BASS_CTYPE_STREAM,
        BASS_CTYPE_STREAM_OGG,
        BASS_CTYPE_STREAM_MP2,
        BASS_CTYPE_STREAM_MP3,
        BASS_CTYPE_STREAM_WAV,
        BASS_CTYPE_STREAM_WAV_PCM,
        BASS_CTYPE_STREAM_WAV_FLOAT
    }

    public enum BASSData
    {
        BASS_DATA_FFT2048 = unchecked((int)0x80000003)
    }

    public enum BASSStreamSystem
    {
        STREAMFILE_NOBUFFER = 0,
        STREAMFILE_BUFFER,
        STREAMFILE_BUFFERPUSH
    }

    public delegate void FILECLOSEPROC(IntPtr user);

    public delegate long FILELENPROC(IntPtr user);

    public delegate int FILEREADPROC(IntPtr buffer, int length, IntPtr user);

    public delegate bool FILESEEKPROC(long offset, IntPtr user);

    public sealed class BASS_FILEPROCS
    {
        public FILECLOSEPROC close;
        public FILELENPROC length;
        public FILEREADPROC read;
        public FILESEEKPROC seek;

        public BASS_FILEPROCS(FILECLOSEPROC closeCallback, FILELENPROC lengthCallback, FILEREADPROC readCallback, FILESEEKPROC seekCallback)
        {
            close = closeCallback;
            length = lengthCallback;
            read = readCallback;
            seek = seekCallback;
        }
    }

    public sealed class BASS_CHANNELINFO
    {
        public int freq;
        public int chans;
        public BASSFlag flags;
        public BASSChannelType ctype;
    }
}
