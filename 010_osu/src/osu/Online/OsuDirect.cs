/*
 * Beatmap set downloads: a set is fetched from the web host's download path ("/d/" and the set id, "n"
 * after it for the set without its video) into the Songs folder under its file name, where the beatmap
 * import finds it. A set that is downloading already is not started again.
 */
using System.Collections.Generic;
using System.IO;
using osu.Configuration;
using osu.GameplayElements.Beatmaps;

namespace osu.Online
{
    internal delegate void DirectDownloadFinished(bool succeeded);

    internal class OsuDirectDownload
    {
        internal readonly int setId;
        internal readonly string filename;
        internal readonly string title;
        internal readonly bool noVideo;
        internal readonly int filesize;

        internal event DirectDownloadFinished onFinish;

        internal OsuDirectDownload(int setId, string filename, string title, bool noVideo, int filesize)
        {
            this.setId = setId;
            this.filename = Path.GetFileName(filename);
            this.title = title;
            this.noVideo = noVideo;
            this.filesize = filesize;
        }

        internal void Finish(bool succeeded) => onFinish?.Invoke(succeeded);
    }

    internal static partial class OsuDirect
    {
        private static readonly List<int> downloading = new List<int>();

        /// <summary>
        /// Starts the download; false when the set is downloading already.
        /// </summary>
        internal static bool StartDownload(OsuDirectDownload download)
        {
            lock (downloading)
            {
                if (downloading.Contains(download.setId))
                    return false;
                downloading.Add(download.setId);
            }

            Directory.CreateDirectory(BeatmapManager.SongsDirectory);
            FileNetRequest request = new FileNetRequest(Path.Combine(BeatmapManager.SongsDirectory, download.filename),
                ConfigManager.sWebHost + "/d/" + download.setId + (download.noVideo ? "n" : string.Empty));
            request.onFinish += (location, e) =>
            {
                lock (downloading)
                    downloading.Remove(download.setId);
                if (e != null)
                    File.Delete(location);
                download.Finish(e == null);
            };
            NetManager.AddRequest(request);
            return true;
        }
    }
}
