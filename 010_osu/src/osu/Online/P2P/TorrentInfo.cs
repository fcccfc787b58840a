/*
 * Holds one torrent's state, name, progress, speeds, byte totals, size and update flag, with its
 * TorrentManager and a state-change event that starts as an empty delegate.
 */
using System;
using MonoTorrent.Common;
using MonoTorrent.Client;

namespace osu.Online.P2P
{
    public class TorrentInfo
    {
        internal TorrentState State;
        internal String Key;
        internal String Name;
        internal double Progress;
        internal int DownloadSpeed;
        internal int UploadSpeed;
        internal long UploadTotal;
        internal long DownloadTotal;
        internal bool Updating;
        internal long FileSize;
        internal TorrentManager UnsafeTorrentReference;
        internal TorrentEventHandler StateChanged = delegate { };
    }
}
