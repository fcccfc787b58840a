using System.IO;
using System.Linq;

namespace osu.GameplayElements.Beatmaps
{
    public static partial class BeatmapManager
    {
        /// <summary>
        /// Deletes the beatmap's file from disk and takes it off the song list; with emptyFolder, its folder goes
        /// too once no beatmap is left in it.
        /// </summary>
        internal static void DeleteBeatmap(Beatmap beatmap, bool emptyFolder)
        {
            if (File.Exists(beatmap.FilenameFull))
                File.Delete(beatmap.FilenameFull);
            BeatmapAvailable.Remove(beatmap);
            if (Current == beatmap)
                Current = null;

            string folder = beatmap.ContainingFolder;
            if (emptyFolder && folder != SongsDirectory && Directory.Exists(folder) && !Directory.GetFiles(folder, @"*.osu").Any())
            {
                Directory.Delete(folder, true);
                BeatmapAvailable.RemoveAll(b => b.ContainingFolder == folder);
            }
        }
    }
}
