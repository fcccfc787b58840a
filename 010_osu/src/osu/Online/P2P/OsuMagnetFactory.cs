/*
 * Handles OsuMagnet files for peer-to-peer beatmap downloads: loading one from disk, fetching one
 * from the server, and producing magnet and torrent files from a local .osz2 package. A download
 * is parsed into an OsuMagnet first, then its bytes are written into the unfinished-magnets folder
 * under the magnet's internal name, guarded by a folder-containment check. A separate request
 * fetches a set's body and header hashes and returns them through the game scheduler. Loading and
 * downloading report failure by returning or passing null.
 */
using System;
using System.IO;
using osu.Configuration;
using osu_common.Helpers;
using osu.Helpers;
using osu_common.Libraries.Osz2;

namespace osu.Online.P2P
{
    internal static class OsuMagnetFactory
    {
        /// <summary>
        /// Parsing errors of any kind are turned into a user message and a null result.
        /// </summary>
        internal static OsuMagnet LoadCheckSaneCases(string pathFile)
        {
            var pathFinal = Path.GetFileName(pathFile);

            // This is plain string equality against the unfinished-magnets folder, so a different
            // spelling of the same folder is not matched.
            if (Path.GetDirectoryName(pathFile) == Osup2pManager.magnetsPathUnfinished)
            {
                Osup2pManager.showMessage("You are already downloading this beatmap");
                return null;
            }

            try
            {
                return new OsuMagnet(pathFile);
            }
            catch (Exception)
            {
                Osup2pManager.showMessage("the osuMagnet file " + pathFinal + " seems to be corruped, please redownload.");
                return null;
            }
        }

        internal static void DownloadOsuMagnet(int beatmapID, bool noVideo, GotOsuMagnet callWhenReceived)
        {
            // Sends the set ID, a 1/0 flag for the no-video variant, and the configured username
            // and password, each escaped for the query string.
            pWebRequest request = new pWebRequest(
                $"https://game.server.example/web/osu-magnet.php?s={beatmapID}&v={(noVideo ? 1 : 0)}&u={Uri.EscapeDataString(ConfigManager.sUsername)}&p={Uri.EscapeDataString(ConfigManager.sPassword)}");

            // Unlike WebGetOz2Hashes, this handler calls the callback directly instead of going
            // through GameBase.Scheduler.
            request.Finished += (r, E) =>
            {
                byte[] responseData = r.ResponseData;
                if (responseData == null || E != null)
                {
                    // error
                    callWhenReceived(null);
                    return;
                }
                try
                {
                    OsuMagnet outMagnet;
                    string tempFilePath;
                    using (var stream = new MemoryStream(responseData, false))
                        outMagnet = new OsuMagnet(stream);

                    tempFilePath = Path.Combine(Osup2pManager.magnetsPathUnfinished, outMagnet.InternalMagnetName);
                    // InternalMagnetName comes from the downloaded data, so the combined path is
                    // resolved and must lie under the unfinished folder. A name such as "..\x"
                    // resolves outside it and yields null.
                    if (!isInsideFolder(Osup2pManager.magnetsPathUnfinished, tempFilePath))
                    {
                        callWhenReceived(null);
                        return;
                    }

                    // The raw response bytes are stored as received. FileMode.Create overwrites an
                    // existing file of the same name.
                    using (var fileStream = new FileStream(tempFilePath, FileMode.Create))
                        fileStream.Write(responseData, 0, responseData.Length);

                    // PathFile is set only after the write succeeds, so the callback receives a
                    // magnet backed by a file on disk.
                    outMagnet.PathFile = tempFilePath;
                    callWhenReceived(outMagnet);
                }
                catch
                {
                    callWhenReceived(null);
                }
            };

            request.Perform();
        }

        internal static void GenerateMagnetsAndTorrent(string osz2File)
        {
            var fullPath = Path.GetFullPath(osz2File);
            var packageToHash = new MapPackage(fullPath, null, false, true); // creating a mappackage is the quickest way to generate a hash
            bool hasVideo =
                !string.IsNullOrEmpty(packageToHash.GetMetadata(MapMetaType.VideoDataLength));

            // Outputs go to the finished-magnets folder, named after the package: "set.osz2" gives
            // "set.osz2.OsuMagnet" and "set.osz2.torrent".
            var destinationPath = Path.Combine(Osup2pManager.magnetsPathFinished, Path.GetFileName(osz2File));
            streamToFile(OsuMagnet.Create(fullPath, false), destinationPath + ".OsuMagnet");
            streamToFile(OsuMagnet.CreateTorrent(fullPath), destinationPath + ".torrent");

            Console.WriteLine(BitConverter.ToString(packageToHash.hash_body));

            // The no-video magnet name swaps ".osz2" for "-novid.osz2", giving
            // "set-novid.osz2.OsuMagnet".
            if (hasVideo)   // only write the novideo magnet if there is a video to strip
                streamToFile(OsuMagnet.Create(fullPath, true),
                    destinationPath.Replace(".osz2", "-novid.osz2") + ".OsuMagnet");
        }

        private static bool isInsideFolder(string folder, string path)
        {
            // An empty folder falls back to the working directory. The trailing separator stops a
            // sibling such as "unfinished2" from passing the prefix test for "unfinished". The
            // comparison ignores case.
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private static void streamToFile(Stream input, string outputPathFile)
        {
            using (Stream fileStream = new FileStream(outputPathFile, FileMode.Create))
            {
                // The buffer is sized from input.Length, so the stream must support Length. The
                // bytes are written after a single Read call.
                byte[] b = new byte[input.Length];
                input.Read(b, 0, b.Length);

                fileStream.Write(b, 0, b.Length);
            }
        }

        public static void WebGetOz2Hashes(int beatmapID, GotOsz2Hashes callWhenReceived)
        {
            pWebRequest request = new pWebRequest($"https://game.server.example/web/osu-gethashes.php?s={beatmapID}");
            request.Finished += delegate (pWebRequest r, Exception E)
            {
                // On an error or an empty response, the split is empty, so the checks below reject
                // it.
                string[] responseSplit = E != null || string.IsNullOrEmpty(r.ResponseString) ? new string[0] : r.ResponseString.Split('|');

                // A valid response starts with '1' and has exactly three '|'-separated fields, the
                // second being 32 characters long. Anything else delivers (null, null).
                if (string.IsNullOrEmpty(r.ResponseString) || r.ResponseString[0] != '1' || responseSplit.Length != 3 ||
                    responseSplit[1].Length != 32)
                {
                    GameBase.Scheduler.Add(() => {
                        callWhenReceived(null, null);
                    });

                    return;
                }

                string hashBody = responseSplit[1];
                string hashHeader = responseSplit[2];

                // Each pair of hex characters becomes one byte, so 32 characters fill 16 bytes.
                // For example, "0aff" gives 0x0A then 0xFF.
                byte[] bodyHash = new byte[16];
                byte[] headerHash = new byte[16];
                for (int j = 0; j < 32; j += 2)
                {
                    bodyHash[j / 2] = Convert.ToByte(hashBody.Substring(j, 2), 16);
                    headerHash[j / 2] = Convert.ToByte(hashHeader.Substring(j, 2), 16);
                }

                // Both the success and the failure result are delivered through
                // GameBase.Scheduler, not from inside the request handler.
                GameBase.Scheduler.Add(() => {
                    callWhenReceived(bodyHash, headerHash);
                });
            };

            request.Perform();
        }
    }
}
