/*
 * Runs a MonoTorrent engine with DHT that downloads beatmap archives described by .OsuMagnet files
 * and seeds finished ones from the songs folder. Initialize lays out the OsuP2P folders and starts
 * the engine, which reloads unfinished magnets as leech torrents together with any saved
 * fast-resume data. Activate then starts every manager and runs MainLoop on its own thread. A
 * leech torrent that reaches Seeding is stopped and queued; MainLoop moves its files into songs,
 * moves its magnet into the cache and turns it into a seed, while also picking random cached
 * magnets to seed. Work queued on runMainThread runs inside MainLoop, and Shutdown stops
 * everything and saves DHT nodes and fast-resume data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MonoTorrent.BEncoding;
using MonoTorrent.Client;
using MonoTorrent.Client.Tracker;
using MonoTorrent.Common;
using System.Net;
using System.Threading;
using MonoTorrent.Dht;
using MonoTorrent.Dht.Listeners;
using System.IO;
using osu_common.Helpers;
using osu.Helpers;
using System.Diagnostics;
using osu.Graphics.Notifications;
using osu.GameModes.Play;
using osu.GameModes.Menu;
using osu.GameplayElements.Beatmaps;

namespace osu.Online.P2P
{
    public static class Osup2pManager
    {
        /// <summary>
        /// Leech managers save into downloadsPath with LeechSettings; seed managers serve from
        /// songsfolder with SeedSettings.
        /// </summary>
        private static TorrentSettings LeechSettings = new TorrentSettings();
        private static TorrentSettings SeedSettings = new TorrentSettings();

        private static string dhtNodeFile;
        private static string basePath;
        private static string fastResumeFile;

        /// <summary>
        /// Unfinished holds the magnets of beatmaps still downloading; MagnetCache holds the
        /// magnets of finished beatmaps, which are the candidates for seeding.
        /// </summary>
        private static string magnetsPathUnfinished;
        private static string magnetsPathFinished;
        internal static string downloadsPath
        {
            get;
            private set;
        }
        internal static string songsfolder
        {
            get;
            private set;
        }

        private static ClientEngine engine;
        private static List<TorrentManager> leechTorrents;
        private static List<TorrentManager> seedTorrents;
        /// <summary>
        /// Bare file names (not full paths) of cached magnets that are not yet being seeded or
        /// leeched; an entry is removed when it is picked for seeding or its beatmap is being
        /// downloaded again.
        /// </summary>
        private static List<string> possibleShares;
        /// <summary>
        /// Finished leech managers waiting to reach Stopped before their files are moved; the
        /// state-change handler adds to it and MainLoop drains it, both under moveQueueLock.
        /// </summary>
        private static List<TorrentManager> moveQueue;
        private static List<TorrentManager> removeQueue;
        private static readonly object moveQueueLock = new object();

        internal static readonly Random random = new Random();

        internal static Osup2pDisplay Info
        {
            get;
            private set;
        }
        internal static bool Activated
        {
            get;
            private set;
        }
        private static P2PSettings settings;
        /// <summary>
        /// Delegates added here run when MainLoop calls Update, so queued work runs on the download
        /// thread and only while the loop is running.
        /// </summary>
        private static Scheduler runMainThread = new Scheduler();
        internal static TorrentEventHandler TorrentStatusChanged = delegate { };

        internal static void Initialize(P2PSettings setup)
        {
            // All folders are resolved against the process's current directory at the time
            // Initialize runs.
            basePath = Path.Combine(Environment.CurrentDirectory, "OsuP2P");
            magnetsPathUnfinished = Path.Combine(basePath, "Unfinished");
            magnetsPathFinished = Path.Combine(basePath, "MagnetCache");
            downloadsPath = Path.Combine(magnetsPathUnfinished, "Downloads");
			fastResumeFile = Path.Combine(basePath, "ResumeIndex.dat");
			dhtNodeFile = Path.Combine(basePath, "DhtNodes.dat");
			songsfolder = Path.Combine(Environment.CurrentDirectory, "songs");

			if (!Directory.Exists(magnetsPathFinished))
				Directory.CreateDirectory(magnetsPathFinished);
			// Creating downloadsPath also creates its parents, Unfinished and OsuP2P, which
			// StartEngine later lists.
			if (!Directory.Exists(downloadsPath))
				Directory.CreateDirectory(downloadsPath);
			if (!Directory.Exists(songsfolder))
				Directory.CreateDirectory(songsfolder);

            leechTorrents = new List<TorrentManager>();
            seedTorrents = new List<TorrentManager>();
            moveQueue = new List<TorrentManager>();
            settings = setup;

            var Settings = settings.EngineSettings;

            // TimeSpan(0, 0, 500) is 500 seconds (8 min 20 s) for leeches, against 100 seconds for
            // seeds.
            LeechSettings.TimeToWaitUntilIdle = new TimeSpan(0, 0, 500); //It may take a while to download the metadata
            LeechSettings.EnablePeerExchange = true;

            SeedSettings.TimeToWaitUntilIdle = new TimeSpan(0, 0, 100);

            Activated = false;

            // Several of these triggers can fire in turn; Shutdown's interlocked flag makes any
            // call after the first return at once.
            AppDomain.CurrentDomain.ProcessExit += delegate { Shutdown(); };
            AppDomain.CurrentDomain.UnhandledException += delegate(object sender, UnhandledExceptionEventArgs e)
            {
                showMessage(e.ExceptionObject.ToString()); Shutdown();
            };
            Thread.GetDomain().UnhandledException += delegate(object sender, UnhandledExceptionEventArgs e)
            {
                showMessage(e.ExceptionObject.ToString()); Shutdown();
            };

            // If this specific local archive exists, a magnet is built from it and written into
            // MagnetCache in 4096-byte chunks, so it becomes a seeding candidate.
            if (File.Exists(@"C:\Documents and Settings\player\My Documents\osu!old\osu!\osu!\bin\x86\Debug\3oh!3 - I Can't Do It Alone.osz2"))
            using (Stream s = new FileStream(Path.Combine(magnetsPathFinished, "3oh!3 - I Can't Do It Alone.osz2.torrent"), FileMode.Create))
            {
                Stream originalMagnet = OsuMagnet.Create(@"C:\Documents and Settings\player\My Documents\osu!old\osu!\osu!\bin\x86\Debug\3oh!3 - I Can't Do It Alone.osz2");
                byte[] buffer = new byte[4096];
                int read;
                while ((read = originalMagnet.Read(buffer, 0, buffer.Length)) > 0)
                {
                    s.Write(buffer, 0, read);
                }
            }

            // StartEngine depends on the paths, lists and settings assigned above, so it has to
            // come last.
            StartEngine();
        }

        private static void StartEngine()
        {
            Torrent torrent = null;
            // Each read of settings.EngineSettings builds a new object with a freshly drawn random
            // port, so the engine's port is chosen here.
            engine = new ClientEngine(settings.EngineSettings);
            //Listen to all network interfaces, similar to IPAddress.Any
            engine.ChangeListenEndpoint(new IPEndPoint(IPAddress.Any, engine.Settings.ListenPort));

            Info = new Osup2pDisplay(leechTorrents, engine);

            byte[] nodes = null;
            try
            {
                // A missing or unreadable node file leaves nodes null, and DHT starts without
                // saved nodes.
                nodes = File.ReadAllBytes(dhtNodeFile);
            }
            catch
            {
                showMessage("No existing dht nodes could be loaded");
            }

            // DHT listens on the same port as the peer listener, taken from the engine's settings.
            DhtListener dhtListener = new DhtListener(new IPEndPoint(IPAddress.Any, engine.Settings.ListenPort));
            DhtEngine dht = new DhtEngine(dhtListener);
            engine.RegisterDht(dht);
            dhtListener.Start();
            engine.DhtEngine.Start(nodes);

            BEncodedDictionary fastResume;
            try {
                // Fast-resume entries are keyed by the info hash in hex, the same key Shutdown
                // writes; a missing or undecodable file falls back to an empty dictionary so every
                // torrent rehashes.
                fastResume = BEncodedValue.Decode<BEncodedDictionary>(File.ReadAllBytes(fastResumeFile));
            } catch {
                showMessage("could not load fastResume file");
                fastResume = new BEncodedDictionary();
            }
            
            TorrentManager manual = null;
            possibleShares = new List<string>(Directory.GetFiles(magnetsPathFinished, "*.OsuMagnet"));
            possibleShares = possibleShares.ConvertAll(delegate(string S) { return Path.GetFileName(S); });

            // Every .osumagnet in Unfinished (extension matched in any case) is rebuilt as a leech
            // manager; files that fail to decode are skipped.
            foreach (string s in Directory.GetFiles(magnetsPathUnfinished))
            {
                if (s.ToLower().EndsWith(".osumagnet"))
                {
                    try
                    {
                        torrent = new OsuMagnet(s).InternalTorrent;
                        showMessage(torrent.InfoHash.ToString());
                    }
                    catch (Exception e)
                    {
                        Console.Write("Couldn't decode {0}: ", s);
                        showMessage(e.Message);
                        continue;
                    }
                    manual = new TorrentManager(torrent, downloadsPath, LeechSettings);
                    if (fastResume.ContainsKey(torrent.InfoHash.ToHex()))
                        manual.LoadFastResume(new FastResume((BEncodedDictionary)fastResume[torrent.InfoHash.ToHex()]));
                    engine.Register(manual);
                    leechTorrents.Add(manual);
                    // Keeps a beatmap that is being downloaded from also being picked for seeding
                    // by MainLoop.
                    possibleShares.Remove(torrent.Name + ".OsuMagnet");
                    Info.AddTorrent(manual, false);
                    manual.PeersFound += ManagerPeersFound;
                    // Each resumed download is also registered with OsuDirect as a P2P download.
                    OsuDirect.StartDownload(new P2PDirectDownload(torrent.Name, false));
                }
            }
        }

        /// <summary>
        /// Queues the load on runMainThread and reports through the callback: (true, beatmap file
        /// name) on success, (false, "") on any rejection or failure.
        /// </summary>
        public static void LoadMagnet(string pathFile, MagnetLoadSucceeded CallbackFinished)
        {
            runMainThread.Add(delegate
            {
                OsuMagnet magn = loadMagnet(pathFile);
                if (magn != null) {
                    CallbackFinished(true, magn.BeatmapFilename);
                } else {
                    CallbackFinished(false, "");
                }
            });
        }
     
        /// <summary>
        /// Returns the loaded magnet after copying it into Unfinished and registering a leech
        /// torrent, or null after showing a message explaining the rejection.
        /// </summary>
        private static OsuMagnet loadMagnet(string pathFile)
        {
            string filename = Path.GetFileName(pathFile);
            bool updating = false;
            // Directory names are compared as exact strings, so only a magnet path naming one of
            // these folders the same way is caught here.
            if (Path.GetDirectoryName(pathFile) == magnetsPathFinished)
            {
                showMessage("This beatmap already has been downloaded");
                return null;
            }
            if (Path.GetDirectoryName(pathFile) == magnetsPathUnfinished)
            {
                showMessage("You are already downloading this beatmap");
                return null;
            }
            OsuMagnet potentialDownload = null;
            try
            {
                potentialDownload = new OsuMagnet(pathFile);
            }
            catch {
                showMessage("the osuMagnet file " + filename + " seems to be corruped, please redownload.");
                return null;
            }

            // A beatmap counts as already downloading if a leech manager holds the same Torrent
            // object or a torrent with the beatmap's file name.
            if (leechTorrents.Exists(delegate(TorrentManager T)
            {
                return T.Torrent == potentialDownload.InternalTorrent || T.Torrent.Name == potentialDownload.BeatmapFilename;
            })) {
                showMessage("You are already downloading this beatmap");
                return null;
            }

            if (potentialDownload.BeatmapInstalled)
            {
                // An installed beatmap whose magnet is out of sync is treated as an update: the
                // installed file is copied into downloadsPath, its seed is torn down, and updating
                // is set.
                if (potentialDownload.BeatmapMagnetSynced)
                {
                    showMessage("You already have a newer version of this beatmap.");
                    return null;
                }
                else {
                    try
                    {
                        // combineInside throws if the file name would leave its folder, and
                        // File.Copy throws if the target already exists; either lands in the catch
                        // below.
                        File.Copy(combineInside(songsfolder, potentialDownload.BeatmapFilename), combineInside(downloadsPath, potentialDownload.BeatmapFilename));
                        possibleShares.Remove(possibleShares.Find(delegate(string S)
                        {
                            return string.Equals(S, potentialDownload.InternalTorrent.Name + ".OsuMagnet", StringComparison.OrdinalIgnoreCase);
                        }));
                        TorrentManager outdatedSeed = seedTorrents.Find(delegate(TorrentManager T)
                        {
                            return T.Torrent == potentialDownload.InternalTorrent || T.Torrent.Name == potentialDownload.BeatmapFilename;
                        });
                        if (outdatedSeed != null)
                        {
                            seedTorrents.Remove(outdatedSeed);
                            if (outdatedSeed.State != TorrentState.Stopped)
                                outdatedSeed.Stop();
                            // Unregistering is only done once the manager has fully stopped,
                            // polling every 20 ms.
                            while (outdatedSeed.State != TorrentState.Stopped)
                                Thread.Sleep(20);
                            engine.Unregister(outdatedSeed);
                        }
                        updating = true;
                    }
                    catch
                    {
                        showMessage("Beatmap update failed: could not copy original beatmap file");
                        return null;
                    }
                }
            }

            try
            {

                // An existing magnet with the same name in Unfinished is replaced.
                string destination = combineInside(magnetsPathUnfinished, potentialDownload.InternalMagnetName);
                if (File.Exists(destination))
                    File.Delete(destination);

                File.Copy(pathFile, destination);
            }
            catch
            {
                showMessage("OsuMagnet file could not be copied over, do you have UAC disabled?");
                return null;
            }
            addLeechTorrent(potentialDownload.InternalTorrent, true, updating);
            return potentialDownload;
        }

        private static bool updateMagnet(string pathFile)
        {
            return false;
        }

        /// <summary>
        /// Resolves name inside folder and throws if the result escapes it; e.g. folder "songs"
        /// with name "..\x.osz" resolves beside songs and throws. The trailing separator on
        /// baseFull stops a sibling such as "songs2" from passing the prefix test.
        /// </summary>
        private static string combineInside(string folder, string name)
        {
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(folder, name));
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Path is outside of its folder: " + name);
            return full;
        }

        /// <summary>
        /// The manager is built before the duplicate check, which compares Torrent objects by
        /// reference across leech and seed lists and throws on a match. When not yet Activated, no
        /// state handler is attached and nothing is started; Activate attaches and starts later.
        /// </summary>
        static TorrentInfo addLeechTorrent(Torrent torrent, bool start, bool updating)
        {
            TorrentManager manager = new TorrentManager(torrent, downloadsPath, LeechSettings);
            if (torrentExists(torrent))
                throw new Exception("Cannot add same torrent twice");
            engine.Register(manager);
            leechTorrents.Add(manager);
            if (Activated)
                manager.TorrentStateChanged += onStateChanged;
            if (start && Activated)
                manager.Start();
            return Info.AddTorrent(manager, updating);
        }

        private static bool torrentExists(Torrent torrent)
        {
            return leechTorrents.Exists(delegate(TorrentManager t) { return t.Torrent == torrent; }) ||
                seedTorrents.Exists(delegate(TorrentManager t) { return t.Torrent == torrent; });
        }

        /// <summary>
        /// Queued on runMainThread: stops the manager if active, waits for Stopped, drops it from
        /// the leech list, the engine and the display, and with delete set removes its downloaded
        /// file, ignoring any error.
        /// </summary>
        internal static void removeLeechTorrent(TorrentManager torrentManager, bool delete)
        {
            runMainThread.Add(delegate
            {
                if (Activated)
                    torrentManager.Stop();
                while (torrentManager.State != TorrentState.Stopped)
                    Thread.Sleep(20);
                if (leechTorrents.Exists(delegate(TorrentManager t) { return t.Torrent == torrentManager.Torrent; }))
                {
                    leechTorrents.Remove(torrentManager);
                    engine.Unregister(torrentManager);
                    Info.RemoveTorrent(torrentManager);
                }
                if (delete)
                {
                    try
                    {
                        File.Delete(combineInside(torrentManager.SavePath, torrentManager.Torrent.Name));
                    }
                    catch { /*Do nothing if it fails*/ }
                }
            });
        }

        /// <summary>
        /// Safe to call again: a second call returns at once, and each handler is removed before
        /// being added so a manager never gets it twice.
        /// </summary>
        internal static void Activate()
        {
            if (Activated)
                return;
            // allTorrents is a shared scratch list that MainLoop also rebuilds on each pass.
            allTorrents.Clear();
            allTorrents.AddRange(leechTorrents);
            allTorrents.AddRange(seedTorrents);
            foreach (TorrentManager manager in allTorrents)
            {
                manager.PieceHashed -= onPieceHashed;
                manager.PieceHashed += onPieceHashed;
                manager.TorrentStateChanged -= onStateChanged;
                manager.TorrentStateChanged += onStateChanged;

                foreach (TrackerTier tier in manager.TrackerManager)
                    foreach (MonoTorrent.Client.Tracker.Tracker tracker in tier.Trackers)
                    {
                        tracker.AnnounceComplete -= onAnnounceComplete;
                        tracker.AnnounceComplete += onAnnounceComplete;
                    }

                manager.Start();
            }
            foreach (TorrentManager manager in seedTorrents)
            {
                manager.Start();
            }
            Activated = true;
            // The loop keeps running until Activated turns false, then clears downloadManager.
            downloadManager = new Thread(MainLoop);
            downloadManager.Start();
        }
        private static void onPieceHashed(object sender, PieceHashedEventArgs e)
        {
            showMessage(String.Format("Piece Hashed: {0} - {1}", e.PieceIndex, e.HashPassed ? "Pass" : "Fail"));
        }
        private static void onAnnounceComplete(object sender, AnnounceResponseEventArgs e)
        {
            showMessage(String.Format("{0}: {1}", e.Successful, e.Tracker));
        }
        /// <summary>
        /// Forwards leech state changes to the display on runMainThread, and when a leech first
        /// reaches Seeding, stops it and queues it for moving into the songs folder.
        /// </summary>
        private static void onStateChanged(object sender, TorrentStateChangedEventArgs e)
        {
            bool isLeechTorrent;
            if (isLeechTorrent = leechTorrents.Contains(e.TorrentManager))
                runMainThread.Add(delegate { Info.StateChanged(e.TorrentManager.Torrent.Name, e.OldState, e.NewState); });
            // Once MainLoop moves a manager to seedTorrents it is no longer in leechTorrents, so
            // later Seeding states do not queue it again.
            if (e.NewState == TorrentState.Seeding && isLeechTorrent /*ensures this only happens the first time it gets to this state*/)
            {
                TorrentManager manager = e.TorrentManager;
                manager.Stop();
                lock (moveQueueLock)
                {
                    moveQueue.Add(manager);
                }
            }
        }

        /// <summary>
        /// Setting Activated false lets MainLoop finish its current pass and exit. downloadManager
        /// starts as a non-null placeholder, so this runs even before Activate.
        /// </summary>
        internal static void Deactivate()
        {
            if (downloadManager == null)
                return;
            foreach (TorrentManager manager in leechTorrents)
            {
                manager.TorrentStateChanged -= onStateChanged;
                manager.Pause();
            }
            foreach (TorrentManager manager in seedTorrents)
            {
                manager.Pause();
            }
            Activated = false;
        }

        /// <summary>
        /// Each pass, about once a second, runs queued work, builds a status report, updates the
        /// display, moves finished downloads and may start one new seed.
        /// </summary>
        private static void MainLoop()
        {
            int i = 0;
            StringBuilder sb = new StringBuilder(1024);
            while (Activated)
            {
                runMainThread.Update();
                sb.Remove(0, sb.Length);
                AppendFormat(sb, "Total Download Rate: {0:0.00}kB/sec", engine.TotalDownloadSpeed / 1024.0);
                AppendFormat(sb, "Total Upload Rate:   {0:0.00}kB/sec", engine.TotalUploadSpeed / 1024.0);
                AppendFormat(sb, "Disk Read Rate:      {0:0.00} kB/s", engine.DiskManager.ReadRate / 1024.0);
                AppendFormat(sb, "Disk Write Rate:     {0:0.00} kB/s", engine.DiskManager.WriteRate / 1024.0);
                AppendFormat(sb, "Total Read:         {0:0.00} kB", engine.DiskManager.TotalRead / 1024.0);
                AppendFormat(sb, "Total Written:      {0:0.00} kB", engine.DiskManager.TotalWritten / 1024.0);
                AppendFormat(sb, "Open Connections:    {0}", engine.ConnectionManager.OpenConnections);

                allTorrents.Clear();
                allTorrents.AddRange(leechTorrents);
                allTorrents.AddRange(seedTorrents);

                foreach (TorrentManager manager in allTorrents)
                {
                    AppendSeperator(sb);
                    AppendFormat(sb, "State:           {0}", manager.State);
                    AppendFormat(sb, "Name:            {0}", manager.Torrent == null ? "MetaDataMode" : manager.Torrent.Name);
                    AppendFormat(sb, "Progress:           {0:0.00}", manager.Progress);
                    AppendFormat(sb, "Download Speed:     {0:0.00} kB/s", manager.Monitor.DownloadSpeed / 1024.0);
                    AppendFormat(sb, "Upload Speed:       {0:0.00} kB/s", manager.Monitor.UploadSpeed / 1024.0);
                    AppendFormat(sb, "Total Downloaded:   {0:0.00} MB", manager.Monitor.DataBytesDownloaded / (1024.0 * 1024.0));
                    AppendFormat(sb, "Total Uploaded:     {0:0.00} MB", manager.Monitor.DataBytesUploaded / (1024.0 * 1024.0));
                    MonoTorrent.Client.Tracker.Tracker tracker = manager.TrackerManager.CurrentTracker;
                    AppendFormat(sb, "Warning Message:    {0}", tracker == null ? "<no tracker>" : tracker.WarningMessage);
                    AppendFormat(sb, "Failure Message:    {0}", tracker == null ? "<no tracker>" : tracker.FailureMessage);
                    if (manager.PieceManager != null)
                        AppendFormat(sb, "Current Requests:   {0}", manager.PieceManager.CurrentRequestCount());

                    foreach (PeerId p in manager.GetPeers())
                        AppendFormat(sb, "\t{2} - {1:0.00}/{3:0.00}kB/sec - {0}",
                                                        p.Peer.ConnectionUri,
                                                        p.Monitor.DownloadSpeed / 1024.0,
                                                        p.AmRequestingPiecesCount,
                                                        p.Monitor.UploadSpeed / 1024.0);

                    AppendFormat(sb, "");

                    if ( manager.Torrent != null)
                    foreach (MonoTorrent.Common.TorrentFile file in manager.Torrent.Files)
                        AppendFormat(sb, "{1:0.00}% - {0}", file.Path, file.BitField.PercentComplete);

                    lock (lastFiveMessages)
                        foreach (String s in lastFiveMessages)
                            sb.AppendLine(s);
                }
                // i is advanced by the seeding loop's condition below, at least once per pass, so
                // the report is printed only on some passes.
                if (i % 10 == 0)
                    Console.Write(sb.ToString());

                Info.Update();

                //Move all items in the moveQueue to the SongDirectory.
                List<TorrentManager> queue;
                // The queue is copied under the lock and the stopped entries are removed; those
                // are processed below, while still-stopping ones stay queued for a later pass.
                lock (moveQueueLock)
                {
                    queue = new List<TorrentManager>(moveQueue);
                    moveQueue.RemoveAll(delegate(TorrentManager torrentManager2)
                    {
                        return torrentManager2.State == TorrentState.Stopped;
                    });
                }

                for (int j = queue.Count - 1; j >= 0; j--)
                {
                    TorrentManager T = queue[j];
                    if (T.State == TorrentState.Stopped)
                    {
                        try
                        {
                            // oldFile is the magnet's destination in MagnetCache; any older copy
                            // there is deleted so File.Move can succeed.
                            String oldFile = combineInside(magnetsPathFinished, T.Torrent.Name + ".OsuMagnet");
                            String sourceFile = combineInside(magnetsPathUnfinished, T.Torrent.Name + ".OsuMagnet");
                            // Moving the downloaded files into songs happens before the magnet is
                            // moved, so a failure here leaves the magnet in Unfinished.
                            T.MoveFiles(songsfolder, true);
                            if (File.Exists(oldFile))
                                File.Delete(oldFile);
                            File.Move(sourceFile, oldFile);
                            leechTorrents.Remove(T);
                            runMainThread.Add(delegate
                            {
                                Info.StateChanged(T.Torrent.Name, TorrentState.Stopping, TorrentState.Stopped);
                            });
                            Info.RemoveTorrent(T);
                            // The same manager becomes a seed and is restarted while active; a
                            // failure anywhere in this block only shows a message.
                            seedTorrents.Add(T);
                            if (Activated)
                                T.Start();
                        }
                        catch
                        {
                            showMessage("Failed to download beatmap: could not move files to songdirectory");
                        }
                    }
                }

                // i++ runs on every test, so after a seed is added the next test usually fails.
                // From i=0: test passes (i=1), one seed added; test fails (i=2); next pass fails
                // (i=3); the pass after passes again. This gives roughly one new seed per three
                // passes, capped at 60 seeds.
                while ((i++ % 3 == 0) && seedTorrents.Count < 60 && possibleShares.Count > 0  && engine.ConnectionManager.OpenConnections <= engine.ConnectionManager.MaxOpenConnections)
                {
                    // The chosen name is removed before decoding, so a bad magnet is not tried
                    // again.
                    int f = random.Next(0, possibleShares.Count);
                    string s = possibleShares[f];
                    possibleShares.RemoveAt(f);
                    Torrent torrent2 = null;
                    TorrentManager manager;
                    try
                    {
                        s = Path.Combine(magnetsPathFinished, s);
                        OsuMagnet fileNameTorrent = new OsuMagnet(s);
                        torrent2 = fileNameTorrent.InternalTorrent;
                        // A cached magnet whose beatmap is installed but out of sync is deleted
                        // and not seeded.
                        if (!fileNameTorrent.BeatmapMagnetSynced && fileNameTorrent.BeatmapInstalled)
                        {
                            File.Delete(s);
                            continue;
                        }
                        showMessage(torrent2.InfoHash.ToString());
                    }
                    catch (Exception e)
                    {
                        Console.Write("Couldn't decode {0}: ", s);
                        showMessage(e.Message);
                        continue;
                    }
                    // Seeds serve straight from songsfolder, where finished downloads were moved.
                    manager = new TorrentManager(torrent2, songsfolder, SeedSettings);
                    engine.Register(manager);
                    seedTorrents.Add(manager);
                    if (Activated)
                        manager.Start();
                }
                System.Threading.Thread.Sleep(1000);
            }
            // Clearing the field lets Shutdown's wait loop see that the loop has ended.
            downloadManager = null;
        }

        private static void ManagerPeersFound(object sender, PeersAddedEventArgs e)
        {
            showMessage(String.Format("Found {0} new peers and {1} existing peers", e.NewPeers, e.ExistingPeers));
        }

        /// <summary>
        /// An unstarted placeholder: IsAlive is false, so Shutdown does not wait on it before
        /// Activate runs.
        /// </summary>
        private static Thread downloadManager = new Thread(delegate() { });
        /// <summary>
        /// 0 until Shutdown first runs, then 1; switched with Interlocked.CompareExchange.
        /// </summary>
        private static int shutdownStarted;
        /// <summary>
        /// Starts with five null entries; showMessage drops the last and adds a new first, so it
        /// always holds five, newest first.
        /// </summary>
        private static LinkedList<String> lastFiveMessages = new LinkedList<string>(new String[5]);
        private static List<TorrentManager> allTorrents = new List<TorrentManager>();

        /// <summary>
        /// Records the message for the console report and schedules an on-screen notification on
        /// GameBase.Scheduler lasting Message.Length * 80 + 1000; e.g. 20 characters gives 2600.
        /// </summary>
        private static void showMessage(String Message)
        {
            lock (lastFiveMessages)
            {
                lastFiveMessages.RemoveLast();
                lastFiveMessages.AddFirst(Message);
            }
            GameBase.Scheduler.Add(delegate { NotificationManager.ShowMessageMassive(Message, Message.Length * 80 + 1000); });
        }

        private static void AppendSeperator(StringBuilder sb)
        {
            AppendFormat(sb, "");
            AppendFormat(sb, "- - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
            AppendFormat(sb, "");
        }

        /// <summary>
        /// Every entry ends with a line break, so each call adds one line to the report.
        /// </summary>
        private static void AppendFormat(StringBuilder sb, string str, params object[] formatting)
        {
            if (formatting != null)
                sb.AppendFormat(str, formatting);
            else
                // Even though we're not formatting stuff, we may still have some { or } characters used which
                // shouldn't be formatted
                // eg: AppendFormat(sb, "{ this message is important }");
                sb.Append(str);
            sb.AppendLine();
        }

        /// <summary>
        /// Only the first call does the work. It waits for MainLoop to exit, stops all managers,
        /// then polls every 500 ms until all have stopped, saving fast-resume data for stopped
        /// leeches only, and finally writes the DHT nodes and fast-resume file and disposes the
        /// engine.
        /// </summary>
        internal static void Shutdown()
        {
            if (Interlocked.CompareExchange(ref shutdownStarted, 1, 0) != 0)
                return;
            Activated = false;
            Thread loopThread;
            while ((loopThread = downloadManager) != null && loopThread.IsAlive)
                Thread.Sleep(1);

            BEncodedDictionary fastResume = new BEncodedDictionary();
            foreach (TorrentManager manager in leechTorrents)
                manager.Stop();
            foreach (TorrentManager manager in seedTorrents)
                manager.Stop();
            // This local count hides the static allTorrents list of the same name.
            int allTorrents = leechTorrents.Count + seedTorrents.Count;
            int stoppedTorrents = 0;
            while (allTorrents != stoppedTorrents)
            {
                stoppedTorrents = 0;
                for (int i = 0; i < leechTorrents.Count; i++)
                {
                    if (leechTorrents[i].State != TorrentState.Stopped)
                        showMessage(String.Format("{0} is {1}", leechTorrents[i].Torrent.Name, leechTorrents[i].State));
                    else{
                        stoppedTorrents++;
                        // Each poll rewrites the entry for every leech that has stopped, so the
                        // final pass holds the complete set keyed by info hash hex.
                        fastResume[leechTorrents[i].Torrent.InfoHash.ToHex()] = leechTorrents[i].SaveFastResume().Encode();
                    }
                }
                foreach (TorrentManager manager in seedTorrents)
                {
                    if (manager.State == TorrentState.Stopped)
                        stoppedTorrents++;
                }
                Thread.Sleep(500);
            }
            File.WriteAllBytes(dhtNodeFile, engine.DhtEngine.SaveNodes());
            File.WriteAllBytes(fastResumeFile, fastResume.Encode());
            engine.Dispose();
            Thread.Sleep(2000);
        }
    }

    /// <summary>
    /// Holds fixed limits and builds MonoTorrent EngineSettings from them on each read.
    /// </summary>
    public class P2PSettings
    {
        internal EngineSettings EngineSettings
        {
            get
            {
                // With the defaults: save path downloadsPath, a random port, 200 connections,
                // max(200 / 20, 10) = 10 half-open connections, and disk read and write rates of
                // 32767.
                return new EngineSettings(
                    Osup2pManager.downloadsPath,
                    Osup2pManager.random.Next(portRangeMin, portRangeMax),
                    maxConnections,
                    Math.Max(maxConnections / 20, 10), //Max half-open connections
                    maxDownload,
                    maxUpload,
                    encryptionMode == EncryptionMode.Disallowed? MonoTorrent.Client.Encryption.EncryptionTypes.None
                    : (encryptionMode == EncryptionMode.Enabled) ?
                        MonoTorrent.Client.Encryption.EncryptionTypes.RC4Full
                        : MonoTorrent.Client.Encryption.EncryptionTypes.All)
                        { PreferEncryption = encryptionMode != EncryptionMode.Disallowed, MaxReadRate = maxIOBandwidth, MaxWriteRate = maxIOBandwidth};
            }
        }
        private readonly int maxUpload;
        private readonly int maxDownload;
        private readonly EncryptionMode encryptionMode;
        private readonly int maxConnections;
        private readonly int portRangeMin;
        private readonly int portRangeMax;
        private readonly int maxIOBandwidth;

        internal P2PSettings()
        {
            maxUpload = 0;
            maxDownload = 0;
            maxIOBandwidth = 32767;
            maxConnections = 200;
            portRangeMin = 5000;
            portRangeMax = 10000;
            encryptionMode = EncryptionMode.Passive;
        }
    }
}
