/*
 * Reads a saved magnet file holding three things in order: serialized torrent bytes, a stored hash
 * and a display name. It points the torrent at a single announce tracker and uses the name as the
 * torrent's comment. It then tries to open the matching .osz2 package in the songs folder and
 * compares that package's body hash with the stored hash, which sets the installed and in-sync
 * flags. Create builds a new torrent for a beatmap file and returns it in memory, positioned at
 * its start.
 */
using MonoTorrent.Client;
using MonoTorrent.Common;
using osu.Online;
using osu_common.Helpers;
using osu_common.Libraries.Osz2;
using System;
using System.Collections.Generic;
using System.IO;

namespace osu.Online.P2P
{
    public class OsuMagnet
    {
        internal Torrent InternalTorrent { get; private set; }
        internal Boolean BeatmapInstalled { get; private set; }
        internal Boolean BeatmapMagnetSynced { get; private set; }
        internal byte[] MagnetHash { get; private set; }
        internal byte[] BeatmapHash { get; private set; }
        internal string BeatmapFilename { get; private set; }
        internal string BeatmapName { get; private set; }
        internal MapPackage InternalBeatmap { get; private set; }
        /// <summary>
        /// The .OsuMagnet suffix is added to the torrent name, so the torrent must be loaded before
        /// this is read.
        /// </summary>
        internal string InternalMagnetName { get { return InternalTorrent.Name + @".OsuMagnet"; } }

        internal OsuMagnet(string pathFile)
        {
            using (FileStream f = new FileStream(pathFile, FileMode.Open, FileAccess.Read))
            {
                SerializationReader sr = new SerializationReader(f);
                InternalTorrent = Torrent.Load(sr.ReadByteArray());

                // The announce list is cleared before the new tracker is added, so any trackers in
                // the file are ignored.
                InternalTorrent.AnnounceUrls.Clear();
                InternalTorrent.AnnounceUrls.Add(new MonoTorrentCollection<string>() { "http://tracker.example:13382/announce" });

                if (InternalTorrent.Files.Length == 0)
                    //shouldn't happen, check just in case
                    throw new System.Exception("osuMagnet should have more than one file stored");

                // The reads follow the file's layout: torrent bytes, then the hash, then the name.
                // Moving any of them would misread the rest.
                MagnetHash = sr.ReadByteArray();
                BeatmapFilename = InternalTorrent.Name;
                // This starts true and is cleared on the first mismatch. For example, a 16-byte
                // hash against a 20-byte hash fails the length check, and the loop then never
                // runs.
                BeatmapMagnetSynced = true;

                try
                {
                    // The file name keeps its base and swaps its extension, so "x.osuMagnet"
                    // becomes "x.osz2" inside the songs folder.
                    string temp = Path.Combine(Osup2pManager.songsfolder, Path.ChangeExtension(Path.GetFileName(pathFile),"osz2")); ;
                    InternalBeatmap = new MapPackage(temp, false, true);

                    BeatmapHash = InternalBeatmap.hash_body;
                    BeatmapInstalled = true;

                    if (BeatmapHash.Length != MagnetHash.Length)
                        BeatmapMagnetSynced = false;
                    for (int i = 0; BeatmapMagnetSynced && i < BeatmapHash.Length; i++)
                    {
                        if (BeatmapHash[i] != MagnetHash[i])
                        {
                            BeatmapMagnetSynced = false;
                            break;
                        }
                    }
                }
                catch
                {
                    // Any failure to open or hash the package, such as a missing file, marks the
                    // beatmap both not installed and not synced.
                    BeatmapMagnetSynced = false;
                    BeatmapInstalled = false;
                }
                // The name is read after the try block because the reader is unaffected by a
                // package failure, so a magnet without an installed beatmap still gets its display
                // name.
                BeatmapName = ((BinaryReader)sr).ReadString();
                InternalTorrent.Comment = BeatmapName;

            }
        }

        private void ProcessRelatedBeatmapinfo()
        {
            BeatmapFilename = "";
        }
        internal static Stream Create(string beatmapPathFile)
        {
            TorrentCreator c = new TorrentCreator();
            // The piece length must be set before Create, which builds the piece hashes from it.
            c.PieceLength = c.RecommendedPieceSize();
            c.Path = beatmapPathFile;

            c.Announces.Add(new System.Collections.Generic.List<string> { "http://tracker.example:13382/announce" });
            Stream s = new MemoryStream();
            c.Create(s);

            // The stream is rewound so the caller reads the torrent from its first byte.
            s.Seek(0, SeekOrigin.Begin);
            return s;
        }
    }
}
