/*
 * Finds the beatmaps in the Songs folder under the user's path: every .osu file in it or its subfolders
 * that can be read, and, as audio-only entries with no beatmap, the audio files of folders without one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace osu.GameplayElements.Beatmaps
{
    public static partial class BeatmapManager
    {
        private static readonly string[] audioExtensions = { @".mp3", @".ogg", @".wav" };
        private static string lastScan;

        public static string SongsDirectory => Path.Combine(OsuMain.UserPath, @"Songs");

        public static List<Beatmap> Beatmaps => BeatmapAvailable;

        /// <summary>
        /// The folders whose beatmaps are new or changed in the last scan.
        /// </summary>
        internal static readonly List<string> ChangedFolders = new List<string>();

        /// <summary>
        /// How many of the available entries are audio only, with no beatmap to play.
        /// </summary>
        internal static int TotalAudioOnly => BeatmapAvailable.Count(b => !b.BeatmapPresent);

        public static Beatmap GetBeatmapById(int id)
        {
            return id <= 0 ? null : BeatmapAvailable.Find(b => b.BeatmapId == id);
        }

        /// <summary>
        /// Imports the files lying loose in the Songs folder (packages unpacked, audio and .osu files moved into
        /// folders of their own), then tells whether the files of the Songs folder changed since the last scan.
        /// </summary>
        internal static bool CheckNewFiles()
        {
            if (Directory.Exists(SongsDirectory) && Directory.GetFiles(SongsDirectory).Length > 0)
                Helpers.Forms.ProcessBeatmaps.Check();
            return scanSignature() != lastScan;
        }

        /// <summary>
        /// Rebuilds the list of available beatmaps from the Songs folder, keeping the current one if it is still there.
        /// </summary>
        internal static void ProcessBeatmaps()
        {
            string songs = SongsDirectory;
            Directory.CreateDirectory(songs);
            lastScan = scanSignature();
            string currentChecksum = Current?.BeatmapChecksum;
            HashSet<string> known = new HashSet<string>(BeatmapAvailable.Select(b => b.BeatmapChecksum).Where(c => c != null));

            BeatmapAvailable.Clear();
            ChangedFolders.Clear();
            foreach (string folder in new[] { songs }.Concat(Directory.GetDirectories(songs, @"*", SearchOption.AllDirectories)))
            {
                string[] osuFiles = Directory.GetFiles(folder, @"*.osu");
                foreach (string file in osuFiles)
                {
                    Beatmap b = new Beatmap { ContainingFolder = folder, Filename = Path.GetFileName(file) };
                    try
                    {
                        ProcessHeaders(b);
                    }
                    catch (Exception e) when (e is OsuFileUnreadableException || e is IOException || e is UnauthorizedAccessException)
                    {
                        continue;
                    }
                    BeatmapAvailable.Add(b);
                    if (!known.Contains(b.BeatmapChecksum) && !ChangedFolders.Contains(folder))
                        ChangedFolders.Add(folder);
                }

                if (osuFiles.Length > 0)
                    continue;
                foreach (string file in Directory.GetFiles(folder).Where(f => audioExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())))
                    BeatmapAvailable.Add(new Beatmap { ContainingFolder = folder, AudioFilename = Path.GetFileName(file), Title = Path.GetFileNameWithoutExtension(file) });
            }

            Current = currentChecksum == null ? null : GetBeatmapByChecksum(currentChecksum);
        }

        /// <summary>
        /// Reads a beatmap's file for the song list: its checksum, settings, timing and object counts.
        /// </summary>
        internal static void ProcessHeaders(Beatmap b)
        {
            using (MD5 md5 = MD5.Create())
                b.BeatmapChecksum = BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(b.FilenameFull))).Replace(@"-", string.Empty).ToLowerInvariant();
            b.ApplySections(b.ReadSections());
        }

        /// <summary>
        /// A difficulty setting (0 to 10) mapped onto a range: min at 0, mid at 5, max at 10, linear between.
        /// </summary>
        internal static double MapDifficultyRange(double difficulty, double min, double mid, double max)
        {
            if (difficulty > 5)
                return mid + (max - mid) * (difficulty - 5) / 5;
            if (difficulty < 5)
                return mid - (mid - min) * (5 - difficulty) / 5;
            return mid;
        }

        private static string scanSignature()
        {
            if (!Directory.Exists(SongsDirectory))
                return string.Empty;
            return string.Join(@"|", Directory.GetFiles(SongsDirectory, @"*", SearchOption.AllDirectories)
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => f + @"@" + File.GetLastWriteTimeUtc(f).Ticks));
        }
    }
}
