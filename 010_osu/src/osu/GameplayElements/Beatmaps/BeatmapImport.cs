/*
 * Brings new files of the Songs folder into the song list: BeatmapManager.CheckNewFiles imports the files
 * lying loose in Songs (ProcessBeatmaps), then the folder is read again and NewBeatmapInfo tells the
 * screens. ForceFullRefresh (or a full refresh asked of ForceRun) asks for the song list to be rebuilt even when nothing came.
 */
namespace osu.GameplayElements.Beatmaps
{
    internal static partial class BeatmapImport
    {
        internal static bool ForceFullRefresh;

        internal static void ForceRun(bool fullRefresh = false)
        {
            bool refresh = ForceFullRefresh || fullRefresh;
            ForceFullRefresh = false;
            if (!BeatmapManager.CheckNewFiles() && !refresh)
                return;

            BeatmapManager.ProcessBeatmaps();
            BeatmapManager.InvokeNewBeatmapInfo();
        }
    }
}
