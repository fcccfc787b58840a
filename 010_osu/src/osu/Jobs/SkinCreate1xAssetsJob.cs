/*
 * Creates half-size copies of the @2x PNG and JPEG images in the current skin's folder tree, saved
 * next to each source under the name without the @2x marker. A static entry point starts one
 * background thread, which builds the job; the constructor fills a queue of matching files and
 * fixes the total. That thread then starts one worker per processor. Workers take paths from the
 * shared queue under a lock, skip any file whose smaller counterpart already exists, and resize
 * the rest. Once every worker has ended, disposing the job shows a notification with the number of
 * files processed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using osu.Graphics.Notifications;
using osu.Graphics.Skinning;

namespace osu.Jobs
{
    /// <summary>
    /// Dedicated asset identifier for @2x and its non @2x counterpart.
    /// Backround jobs can be based off of this.
    /// </summary>
    public class SkinCreate1xAssetsJob : IDisposable
    {
		/// <summary>
		/// Fixed at construction as the number of queued files. Zero makes RunAsync return without
		/// starting any worker.
		/// </summary>
		readonly int _totalAssets;
		    /// <summary>
		    /// Incremented by workers through Interlocked, and counts conversions that finished or
		    /// threw. Files skipped because their output already exists reach continue before the
		    /// increment, so they are not counted. Dispose reads it once all workers have ended.
		    /// </summary>
		    int _completedAssets;

		/// <summary>
		/// Filled only in the constructor, before any worker starts, and then only drained. Every
		/// Dequeue happens while holding _queueLock, because Queue is not thread-safe.
		/// </summary>
		readonly Queue<string> _assetQueue = new Queue<string>();
		readonly object _queueLock = new object();

        private SkinCreate1xAssetsJob(Skin skin)
        {
            var allFiles = Directory.GetFiles(skin.Directory, "*.*", SearchOption.AllDirectories);
            // Find all images that need scaling down
            foreach (var file in allFiles)
            {
                if (file.EndsWith("@2x.png", StringComparison.OrdinalIgnoreCase)
                 || file.EndsWith("@2x.jpg", StringComparison.OrdinalIgnoreCase)
                 || file.EndsWith("@2x.jpeg", StringComparison.OrdinalIgnoreCase))
                {
                    _assetQueue.Enqueue(file);
                }
            }

            _totalAssets = _assetQueue.Count;
        }

        /// <summary>
        ///  Run the job in a background thread
        /// </summary>
        public static void RunJobAsync()
        {
            // The skin is read once here and captured by the thread, so switching skins later does
            // not redirect a running job.
            var skin = SkinManager.Current;
            if (skin.IsDefault)
            {
                NotificationManager.ShowMessageMassive("Cannot downscale images from the default skin.", 3000, NotificationManager.NotificationType.Info);
                return;
            }

            // Both the directory scan in the constructor and the conversion run off the calling
            // thread. IsBackground means this thread does not keep the process alive.
            new Thread(() =>
            {
                // When done, our Dispose function encapsulates showing notifications
                using (var job = new SkinCreate1xAssetsJob(skin))
                {
                    job.RunAsync();
                }
            })
            { IsBackground = true }.Start();
        }

        private void RunAsync()
        {
            if (_totalAssets <= 0)
                return;

            // Thread count
            int coreCount = Environment.ProcessorCount;
            if (coreCount < 1)
                coreCount = 1;

            var threads = new Thread[coreCount];

            // Warming up threads
            for (int i = 0; i < coreCount; i++)
            {
                // Every worker runs the same loop over the shared queue, so work is shared out as
                // it goes: a worker that finishes a small image simply takes the next path.
                threads[i] = new Thread(RunInternalAsync);
                threads[i].IsBackground = true;
                threads[i].Start();
            }

            // Keep main background thread alive until all assets processed.
            // We yield CPU runtime for other operations in the meantime too.
            while (true)
            {
                bool anyAlive = false;
                for (int i = 0; i < threads.Length; i++)
                {
                    var t = threads[i];
                    if (t != null && t.IsAlive)
                    {
                        anyAlive = true;
                        break;
                    }
                }

                if (!anyAlive)
                    break;

                // Liveness is checked about every 16 ms, and the loop ends once no worker reports
                // IsAlive.
                Thread.Sleep(16);
            }

            // Safe-safe
            for (int i = 0; i < threads.Length; i++)
            {
                var t = threads[i];
                if (t != null)
                    t.Join();
            }
        }

        private void RunInternalAsync()
        {
            while (true)
            {
                string file = null;
                lock (_queueLock)
                {
                    if (_assetQueue.Count > 0)
                        file = _assetQueue.Dequeue();
                }

                // A null path means the queue was empty, which ends this worker. Nothing is
                // enqueued after construction, so an empty queue stays empty.
                if (file == null)
                    break;

                try
                {
                    var ext = Path.GetExtension(file);
                    // 读取 @2x 取出的 name（去掉 @2x），比如 "button@2x.png" -> "button.png"
                    var name = System.Text.RegularExpressions.Regex.Replace(Path.GetFileNameWithoutExtension(file), "@2x", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    var outputPathFile = Path.Combine(Path.GetDirectoryName(file) ?? "", name + ext);
                    if (File.Exists(outputPathFile))
                        continue; // Already downscaled

                    ConvertHalfSize(file, outputPathFile);
                }
                catch (Exception e)
                {
                    // A failure on one file is reported and the worker moves on to the next path.
                    // The failed file still counts toward the final total.
                    NotificationManager.ShowMessage("Failed to convert " + file + ": " + e);
                }

                Interlocked.Increment(ref _completedAssets);

                // 让出CPU，给其他线程和UI更新留时间
                Thread.Sleep(0);
            }
        }

        private static void ConvertHalfSize(string srcFilename, string destFilename)
        {
            // The extension is lowercased so that ".JPG" and ".jpeg" both take the JPEG path.
            var ext = (Path.GetExtension(srcFilename) ?? "").ToLowerInvariant();

            using (Image src = Image.FromFile(srcFilename))
            {
                // Each side is halved with Math.Round, which rounds halves to even. Width 101
                // gives 50.5, rounded to 50. Width 103 gives 51.5, rounded to 52. Width 1 gives
                // 0.5, rounded to 0 and then raised to 1 by Math.Max.
                int newWidth = Math.Max(1, (int)Math.Round(src.Width * 0.5));
                int newHeight = Math.Max(1, (int)Math.Round(src.Height * 0.5));

                PixelFormat pf = PixelFormat.Format32bppArgb;
                // JPEG has no alpha channel, so JPEG sources get a 24-bit target. PNG keeps 32-bit
                // ARGB so transparency survives.
                if (ext == ".jpg" || ext == ".jpeg")
                    pf = PixelFormat.Format24bppRgb;

                using (var dst = new Bitmap(newWidth, newHeight, pf))
                {
                    try
                    {
                        // Copies the source DPI metadata. If GDI+ rejects the values, the bitmap
                        // keeps its default resolution and conversion continues.
                        dst.SetResolution(src.HorizontalResolution, src.VerticalResolution);
                    }
                    catch
                    {
                    }

                    using (var g = System.Drawing.Graphics.FromImage(dst))
                    {
                        using (var ia = new ImageAttributes())
                        {
                            // Mirroring pixels past the image edges gives the bicubic filter real
                            // neighbours at the border. Without it, edge pixels blend with empty
                            // space.
                            ia.SetWrapMode(WrapMode.TileFlipXY);

                            // SourceCopy writes the sampled colour and alpha directly rather than
                            // blending them over what is already in the bitmap.
                            g.CompositingMode = CompositingMode.SourceCopy;
                            g.CompositingQuality = CompositingQuality.HighQuality;
                            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            g.SmoothingMode = SmoothingMode.HighQuality;
                            g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                            if (pf == PixelFormat.Format32bppArgb)
                                g.Clear(Color.Transparent);

                            Rectangle destRect = new Rectangle(0, 0, newWidth, newHeight);
                            g.DrawImage(
                                src, destRect,
                                0, 0, src.Width, src.Height,
                                GraphicsUnit.Pixel,
                                ia
                            );
                        }
                    }

                    if (File.Exists(destFilename))
                        File.Delete(destFilename);

                    if (ext == ".png")
                    {
                        // PNG 本身无损压缩
                        dst.Save(destFilename, ImageFormat.Png);
                    }
                    else
                    {
                        // Only .jpg and .jpeg files reach this branch, because the constructor
                        // queues just PNG and JPEG files. Quality 100 keeps re-encoding loss low.
                        SaveJpeg(dst, destFilename, 100L);
                    }
                }
            }
        }

        private static void SaveJpeg(Image image, string filename, long quality)
        {
            // The encoder is looked up by MIME type because setting a quality parameter needs the
            // ImageCodecInfo overload of Save.
            ImageCodecInfo jpegCodec = null;
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < codecs.Length; i++)
            {
                if (codecs[i].MimeType == "image/jpeg")
                {
                    jpegCodec = codecs[i];
                    break;
                }
            }
            if (jpegCodec == null)
            {
                // Without a matching encoder, the image is saved with default JPEG settings and
                // the quality argument is ignored.
                image.Save(filename, ImageFormat.Jpeg);
                return;
            }

            using (EncoderParameters ep = new EncoderParameters(1))
            {
                ep.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                image.Save(filename, jpegCodec, ep);
            }
        }

        public void Dispose()
        {
            // Runs when the using block in RunJobAsync ends. This includes a skin with no @2x
            // files, which reports zero.
            NotificationManager.ShowMessage("Converted " + _completedAssets + " assets.", Microsoft.Xna.Framework.Graphics.Color.YellowGreen);
            GC.SuppressFinalize(this);
        }
    }
}
