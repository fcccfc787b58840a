/*
 * Keeps a table of TorrentInfo snapshots keyed by torrent name, guarded by one lock, alongside
 * engine-wide speed and connection totals. AddTorrent inserts or replaces an entry built from a
 * TorrentManager. Update refreshes the totals and each entry's progress and transfer figures from
 * its manager, then raises DisplayInfoUpdated, which download entries subscribe to. StateChanged
 * passes non-stopped transitions to the matching entry's handler. The constructor calls Update at
 * once, so the engine must already exist.
 */
using MonoTorrent.Client;
using MonoTorrent.Common;
using System;
using System.Collections.Generic;

namespace osu.Online.P2P
{
    public class Osup2pDisplay
    {
        readonly ClientEngine engine;
        List<TorrentManager> torrents;
        Dictionary<string, TorrentInfo> Torrents;

        /// <summary>
        /// This reads the shared manager list, not the table. It is true if any manager is not
        /// Stopped and false for an empty list.
        /// </summary>
        internal bool DownloadsActive { get { return torrents.Exists(m => m.State != TorrentState.Stopped); } }
        internal int TotalDownloadSpeed { get; private set; }
        internal int TotalUploadSpeed { get; private set; }
        internal int OpenConnections { get; private set; }
        private object TorrentsLock = new object();
        /// <summary>
        /// The empty default handler means Update can raise the event even when no one has
        /// subscribed.
        /// </summary>
        internal DisplayInfoUpdated DisplayInfoUpdated = delegate { };
        
        internal Osup2pDisplay(List<TorrentManager> TorrentCollection, ClientEngine Engine)
        {
            engine = Engine;
            torrents = TorrentCollection;
            Torrents = new Dictionary<string, TorrentInfo>();
            Update();
        }
        internal TorrentInfo AddTorrent(TorrentManager t, bool updating)
        {
            // The entry's key is the torrent name, but its shown Name is the torrent comment.
            // FileSize comes from the first file only.
            TorrentInfo newinfo = new TorrentInfo() { 
                State = t.State,
                Key = t.Torrent.Name, 
                Name = t.Torrent.Comment, 
                Progress = t.Progress, 
                DownloadSpeed = t.Monitor.DownloadSpeed, 
                UploadSpeed = t.Monitor.UploadSpeed, 
                DownloadTotal = t.Monitor.DataBytesDownloaded, 
                UploadTotal = t.Monitor.DataBytesUploaded, 
                Updating = updating,
                FileSize = t.Torrent.Files[0].Length,
                UnsafeTorrentReference =t
                
            };
            lock (TorrentsLock)
            {
                // Indexer assignment overwrites an existing entry of the same name, so re-adding a
                // torrent replaces its snapshot and returns the new one.
                return Torrents[t.Torrent.Name] = newinfo;
            }
        }
        internal void RemoveTorrent(TorrentManager t)
        {
            lock (TorrentsLock)
            {
                Torrents.Remove(t.Torrent.Name);
            }
        }
        internal TorrentInfo GetTorrent(string name)
        {
            TorrentInfo value = null;
            lock (TorrentsLock)
            {
                Torrents.TryGetValue(name, out value);
               
            }
            // A missing key raises KeyNotFoundException rather than returning null, so callers
            // such as StateChanged throw for an unknown torrent.
            if (value == null)
                throw new KeyNotFoundException();
            return value;
        }
        internal void StateChanged(string torrent,TorrentState oldS, TorrentState newS)
        {
            // A move to Stopped is not forwarded, and the entry keeps its previous state.
            if (newS != TorrentState.Stopped)
            {
                TorrentInfo value = GetTorrent(torrent);
                value.State = newS;
                value.StateChanged(oldS, value);
            }
        }
        internal void Update()
        {
            TotalDownloadSpeed = engine.TotalDownloadSpeed;
            TotalUploadSpeed = engine.TotalUploadSpeed;
            OpenConnections = engine.ConnectionManager.OpenConnections;
            lock (TorrentsLock)
            {
                // The loop runs while the lock is held, so AddTorrent and RemoveTorrent cannot
                // change the table during iteration.
                Dictionary<string, TorrentInfo>.ValueCollection.Enumerator enumerator = Torrents.Values.GetEnumerator();
                int len = Torrents.Count;
                for (int i = 0; i < len; i++)
                {
                    enumerator.MoveNext();

                    TorrentInfo info = enumerator.Current;
                    // The stored reference is cast back to its manager to read live progress and
                    // monitor figures.
                    TorrentManager t = (TorrentManager)info.UnsafeTorrentReference;
                    info.Progress = t.Progress;
                    ConnectionMonitor m = t.Monitor;
                    info.DownloadSpeed = m.DownloadSpeed;
                    info.UploadSpeed = m.UploadSpeed;
                    info.DownloadTotal = m.DataBytesDownloaded;
                    info.UploadTotal = m.DataBytesUploaded;
                }
            }
            // The event is raised after the lock is released, so its handlers run without holding
            // the table lock.
            this.DisplayInfoUpdated();
        }
    }
    public delegate void DisplayInfoUpdated();
}
