using System;
using System.IO;
using System.IO.Compression;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Notifications;
using osu.Integrations;
using osu.Online;
using Zallevan.Engine.Logging;
using Zallevan.Multiplayer.Common.Data;
using Zallevan.Multiplayer.Common.Packets.Share;

namespace osu
{
    public partial class GameBase
    {
        /// <summary>
        /// The device link while one is set up; nothing in the client sets it up, so it stays null.
        /// </summary>
        internal static BPIntegration BP;

        /// <summary>
        /// Logs an exception of a background job and lets the game go on.
        /// </summary>
        internal static void softHandle(Exception e)
        {
            Zallevan.Engine.Logging.Logger.Log(e.ToString(), LogLevel.Error);
        }

        /// <summary>
        /// Zips a beatmap or skin folder on a background thread and sends it to the user who asked for it.
        /// </summary>
        internal static void PackageAndShare(string name, string path, int userId, PackageType type)
        {
            RunBackgroundThread(() =>
            {
                MemoryStream stream = new MemoryStream();
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                        zip.CreateEntryFromFile(file, file.Substring(path.Length).TrimStart(Path.DirectorySeparatorChar).Replace('\\', '/'));
                }

                ZallevanMultiplayerClient.UploadPackage(userId, type, stream, name);
            });
        }

        /// <summary>
        /// Unzips a shared beatmap into a folder of Songs, or a skin into a folder of Skins, named after the package.
        /// </summary>
        internal static void ReceiveSharedPackage(ServerSharePackage package)
        {
            string root = package.PackageType == PackageType.Skin ? SkinDirectory : Path.Combine(OsuMain.UserPath, "Songs");
            string folder = Path.Combine(root, WindowsFilenameStrip(package.Name));
            using (ZipArchive zip = new ZipArchive(new MemoryStream(package.PackageData)))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string target = Path.Combine(folder, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
            }

            Scheduler.Add(() => NotificationManager.ShowMessage($"Imported '{package.Name}'.", Color.YellowGreen, 3000));
        }
    }
}
