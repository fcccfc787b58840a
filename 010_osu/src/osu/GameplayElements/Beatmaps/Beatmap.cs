/*
 * One difficulty of a song as the song list knows it: its titles, checksum and audio file.
 */
using System.IO;

namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        public string Artist = string.Empty;
        public string Title = string.Empty;
        public string Version = string.Empty;
        public string BeatmapChecksum;
        public string ContainingFolder;
        public string Filename;
        public string AudioFilename;

        public string SortTitle => Artist + " - " + Title;

        public bool AudioPresent => AudioFilename != null && File.Exists(Path.Combine(ContainingFolder ?? string.Empty, AudioFilename));
    }
}
