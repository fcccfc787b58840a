// Stand-in for the Un4seen BASS tags add-on (Bass.Net's BassTags): the tags of an audio file. It reads the
// file as the stand-in device does to learn its length, and gives the file's average bitrate in kbps;
// for a file that is missing or not audio it gives null, as the add-on does when it reads no tags.
using System;
using System.IO;

namespace Un4seen.Bass.AddOn.Tags
{
    public class TAG_INFO
    {
        public string filename = string.Empty;
        public int bitrate;
    }

    public static class BassTags
    {
        public static TAG_INFO BASS_TAG_GetFromFile(string file)
        {
            if (!File.Exists(file))
                return null;

            byte[] data = File.ReadAllBytes(file);
            int sample = Bass.BASS_SampleLoad(data, 0, data.Length, 1, BASSFlag.BASS_DEFAULT);
            if (sample == 0)
                return null;

            int channel = Bass.BASS_SampleGetChannel(sample, false);
            double seconds = Bass.BASS_ChannelBytes2Seconds(channel, Bass.BASS_ChannelGetLength(channel));
            Bass.BASS_SampleFree(sample);
            if (seconds <= 0)
                return null;

            return new TAG_INFO { filename = file, bitrate = (int)Math.Round(data.Length * 8 / seconds / 1000) };
        }
    }
}
