/*
 * The editor's checks and tools read the beatmap's timing points, inherited ones included, as
 * ControlPoints, and the tags of the song's audio file (its bitrate), or null where none can be read.
 */
using System.Collections.Generic;
using Un4seen.Bass.AddOn.Tags;

namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        internal static List<ControlPoint> ControlPoints => TimingPoints;

        internal static TAG_INFO GetAudioTagInfo(string filename)
        {
            return BassTags.BASS_TAG_GetFromFile(filename);
        }
    }
}
