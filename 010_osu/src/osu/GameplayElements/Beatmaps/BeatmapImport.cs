/*
 * Brings new files of the Songs folder into the song list: each beatmap package (.osz) there is unpacked
 * into a folder of its name and removed, then the folder is read again and NewBeatmapInfo tells the
 * screens. ForceFullRefresh (or a full refresh asked of ForceRun) asks for the song list to be rebuilt even when no package came.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace osu.GameplayElements.Beatmaps
{
    internal static partial class BeatmapImport
    {
        internal static bool ForceFullRefresh;

        internal static void ForceRun(bool fullRefresh = false)
        {
            Directory.CreateDirectory(BeatmapManager.SongsDirectory);
            bool imported = ForceFullRefresh || fullRefresh;
            foreach (string package in Directory.GetFiles(BeatmapManager.SongsDirectory, @"*.osz"))
            {
                try
                {
                    ZipFile.ExtractToDirectory(package, Path.Combine(BeatmapManager.SongsDirectory, Path.GetFileNameWithoutExtension(package)));
                    File.Delete(package);
                    imported = true;
                }
                catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException)
                {
                    // Not a package that can be read (or its folder exists already): it stays where it is.
                }
            }

            ForceFullRefresh = false;
            if (!imported && !BeatmapManager.CheckNewFiles())
                return;

            BeatmapManager.ProcessBeatmaps();
            BeatmapManager.InvokeNewBeatmapInfo();
        }
    }
}
