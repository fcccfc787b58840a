/*
 * A download entry for an osu!direct listing that fetches a .osuMagnet file and passes it to the
 * P2P manager instead of downloading the beatmap directly. Once the manager reports the magnet
 * loaded, req_onStart finds its TorrentInfo and subscribes req_onUpdate to the display's refresh
 * event. Each refresh then updates the progress sprites and listeners until progress reaches 100,
 * when req_onFinish unsubscribes and reports success. Abort removes the torrent and reports
 * failure.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameModes.Select.Drawable;
using osu.Graphics.UserInterface;
using osu.Online.P2P;
using osu_common.Libraries.NetLib;
using System;
using System.IO;

namespace osu.Online
{
    public class P2PDirectDownload : OsuDirectDownload
    {
        private Osup2pDisplay P2PData;
        private TorrentInfo RelatedTorrent;

        /// <summary>
        /// The expected size is the no-video size when video is skipped.
        /// </summary>
        public P2PDirectDownload(OnlineBeatmap ob, bool noVideo)
            : this(ob.setid, ob.filename, ob.title, noVideo, noVideo ? ob.filesize_novideo : ob.filesize)
        {
            beatmap = ob;
        }

        public P2PDirectDownload(int setId, string filename, string title, bool noVideo, int filesize)
        {
            P2PData = Osup2pManager.Info;
            filename += ".osuMagnet";
            if (filename.Contains("../"))
                filename = filename.Replace("../", "");

            this.filename = filename;
            this.filesize = filesize;
            this.title = title;

            if (!Directory.Exists("Temp"))
                Directory.CreateDirectory("Temp");

            localFilename = filename;
            // Only text after the first slash is kept, so "123/a.osuMagnet" becomes "a.osuMagnet".
            // A slash at index 0 does not match this check.
            if (localFilename.IndexOf('/') > 0)
                localFilename = localFilename.Substring(filename.IndexOf('/') + 1);

            string destination = "Temp\\" + localFilename;
            try
            {
                string tempFolder = Path.GetFullPath("Temp") + Path.DirectorySeparatorChar;
                // If the destination resolves outside Temp, or the old file cannot be deleted, the
                // constructor returns without creating a request.
                if (!Path.GetFullPath(destination).StartsWith(tempFolder, StringComparison.OrdinalIgnoreCase))
                    return;
                File.Delete(destination);
            }
            catch
            {
                return;
            }

            request = new FileNetRequest(destination, string.Format("http://files.example/{0}", filename));
            request.onFinish += (location, e) =>
            {
                // Completed is also set by Abort, so a download cancelled while fetching does not
                // load the magnet.
                if (Status == DownloadStatus.Completed)
                    return;
                // LoadMagnet reports back through req_onStart with a success flag and the torrent
                // key.
                Osup2pManager.LoadMagnet(destination, req_onStart);
            };

            NetManager.AddRequest(request);
        }

        public P2PDirectDownload(string OsuMagnet, bool external)
        {
            P2PData = Osup2pManager.Info;
            if (external)
            {
                Osup2pManager.LoadMagnet(OsuMagnet, req_onStart);
                return;
            }
            // When not external, the argument is treated as a key that is already loaded.
            req_onStart(true, OsuMagnet);
        }

        private void req_onUpdate()
        {
            if (Status == DownloadStatus.Completed)
                return;

            // Progress is a percentage. The bar scale is progress × 1.1, so 50% gives 55. The text
            // follows the bar end but stops 88 past its start, so 90% (scale 99) places the text
            // at 88.
            float progress = (float)RelatedTorrent.Progress;
            if (SpriteCollection != null)
            {
                s_progressText.Text = string.Format("{0:0.0}", progress);
                s_progressBar.VectorScale.X = progress * 110f / 100f;
                s_progressText.CurrentPosition = new Vector2(s_progressBar.StartPosition.X + Math.Min(s_progressBar.VectorScale.X, 88f), s_progressText.CurrentPosition.Y);
                s_progressText.StartPosition = s_progressText.CurrentPosition;
            }

            onUpdate(RelatedTorrent.Progress);

            if (progress >= 100f)
                req_onFinish();
        }

        private void req_onFinish()
        {
            Status = DownloadStatus.Completed;
            // Unsubscribing stops later refreshes from calling this entry again.
            P2PData.DisplayInfoUpdated -= req_onUpdate;
            OsuDirect.UpdatePending = true;
            onFinish(true);
        }

        private void req_onStart(bool succeeded, string key)
        {
            if (!succeeded)
            {
                // A failed load aborts without a prompt. RelatedTorrent is still null, so no
                // torrent is removed.
                Abort(false);
                return;
            }

            // GetTorrent throws if the key is not in the table.
            RelatedTorrent = P2PData.GetTorrent(key);
            P2PData.DisplayInfoUpdated += req_onUpdate;
            // The title becomes the torrent comment, which is the name read from the magnet file.
            title = RelatedTorrent.Name;
            if (SpriteCollection != null)
                s_title.Text = title;

            onStart();
        }

        internal override void Abort(bool promptForConfirmation)
        {
            if (promptForConfirmation)
            {
                pDialog dialog = new pDialog("Would you like to cancel the download?", true);
                // Confirming calls Abort again without the prompt.
                dialog.AddOption("Yes, cancel this download.", Color.OrangeRed, (sender, e) => Abort(false));
                dialog.AddOption("No, keep downloading.", Color.YellowGreen, (sender, e) => { });
                GameBase.ShowDialog(dialog);
                return;
            }

            // Status is set first, so the pending fetch callback and req_onUpdate return early.
            Status = DownloadStatus.Completed;
            OsuDirect.UpdatePending = true;

            if (RelatedTorrent != null)
            {
                Osup2pManager.removeLeechTorrent(RelatedTorrent.UnsafeTorrentReference, true);
                P2PData.DisplayInfoUpdated -= req_onUpdate;
            }

            onUpdate(0.01);
            onFinish(false);
        }
    }
}
