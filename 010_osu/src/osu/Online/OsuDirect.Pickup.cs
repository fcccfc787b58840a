using osu.GameplayElements.Beatmaps;
using osu.Configuration;
using osu_common.Helpers;

namespace osu.Online
{
    internal static partial class OsuDirect
    {
        /// <summary>
        /// The set id in the web API's answer about a beatmap.
        /// </summary>
        private class BeatmapLookup
        {
            public int set_id = 0;
        }

        /// <summary>
        /// Fetches the set of the beatmap with this checksum: the web API names the set, which is then downloaded
        /// into the Songs folder. onComplete runs in the game's thread once it is there; onFail when the beatmap is
        /// unknown or the download fails.
        /// </summary>
        internal static void HandlePickup(string checksum, VoidDelegate onComplete, VoidDelegate onFail)
        {
            pWebRequest<BeatmapLookup> lookup = new pWebRequest<BeatmapLookup>(ConfigManager.sWebHost + @"/api/beatmaps/lookup?checksum={0}", checksum);
            lookup.Finished += (request, e) =>
            {
                int setId = e == null ? lookup.ResponseObject.set_id : 0;
                OsuDirectDownload download = new OsuDirectDownload(setId, setId + @".osz", checksum, false, 0);
                download.onFinish += succeeded => GameBase.Scheduler.Add(() => (succeeded ? onComplete : onFail)?.Invoke());
                if (setId == 0 || !StartDownload(download))
                    GameBase.Scheduler.Add(() => onFail?.Invoke());
            };
            lookup.Perform();
        }
    }
}
