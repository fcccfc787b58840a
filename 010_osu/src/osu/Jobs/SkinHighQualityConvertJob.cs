/*
 * Downscales every @2x PNG and JPG under the current skin's folder to half size and writes each
 * result beside its source without the @2x suffix. The constructor fills a concurrent queue of
 * source paths once. One worker per processor core then takes paths from that queue until it is
 * empty. While the workers run, a loop refreshes a status line from the shared completed count
 * about every 16 milliseconds. Disposal writes the final count and then disposes the status.
 */
using GeckoEngine;
using osu.Graphics.Notifications;
using osu.Graphics.Skinning;
using osu.Overlays;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace osu.Jobs
{
    public class SkinHighQualityConvertJob : IDisposable
    {
        private readonly Status _status;

        private readonly ConcurrentQueue<string> _assetQueue = [];

        private Skin _skin;

        private readonly int _totalAssets;

        /// <summary>
        /// Workers increment this through Interlocked, and the progress loop reads it. Failed
        /// conversions are counted too, so it reaches the total once the queue is empty.
        /// </summary>
        private volatile int _completedAssets;

        private SkinHighQualityConvertJob(Skin skin)
        {
            _skin = skin;

            foreach (var file in Directory.GetFiles(skin.Directory, "*.*", SearchOption.AllDirectories))
            {
                if (file.EndsWith("@2x.png", StringComparison.OrdinalIgnoreCase) || file.EndsWith("@2x.jpg", StringComparison.OrdinalIgnoreCase) || file.EndsWith("@2x.jpeg", StringComparison.OrdinalIgnoreCase))
                {
                    _assetQueue.Enqueue(file);
                }
            }

            // Taken before any worker starts, so it stays a fixed denominator while the queue
            // shrinks.
            _totalAssets = _assetQueue.Count;
            _status = new Status(GameBase.Status, $"Converting... 0/{_totalAssets} done");
        }

        public static async Task RunJobAsync()
        {
            var skin = SkinManager.Current;

            if (skin.IsDefault)
            {
                NotificationManager.ShowMessageMassive("Cannot downscale images from the default skin.", 3000);
                return;
            }

            // The using declaration disposes the job only after RunAsync completes, so the final
            // count is shown once every worker has finished.
            using var job = new SkinHighQualityConvertJob(skin);
            await job.RunAsync();
        }

        private async Task RunAsync()
        {
            int coreCount = Environment.ProcessorCount;
            var workers = new List<Task>(coreCount);

            // Each worker runs synchronously on this thread until its first await, so this loop
            // converts one file per worker before it moves on.
            for (int i = 0; i < coreCount; i++)
            {
                workers.Add(RunInternalAsync());
            }

            while (workers.Any(t => !t.IsCompleted))
            {
                if (_status is not null)
                {
                    _status.Text = $"Converting... {_completedAssets}/{_totalAssets} done";
                }

                await Task.Delay(16);
            }
        }

        private async Task RunInternalAsync()
        {
            while (_assetQueue.TryDequeue(out string? path))
            {
                try
                {
                    string extension = Path.GetExtension(path);
                    string fileName = System.Text.RegularExpressions.Regex.Replace(Path.GetFileNameWithoutExtension(path), "@2x", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    string outputPath = Path.Combine(Path.GetDirectoryName(path) ?? "", fileName + extension);

                    GameBase.Instance.Logger.LogTrace(GeckoCategory.AssetLoading, $"Converting {path} -> {outputPath}");

                    using var source = NetVips.Image.NewFromFile(path);
                    using var image = source.Resize(0.5d, NetVips.Enums.Kernel.Lanczos3); // better quality
                    // Q is the save quality option, and the output format follows the file
                    // extension.
                    image.WriteToFile(outputPath, new NetVips.VOption { { "Q", 99 } });
                }
                catch (Exception e)
                {
                    GameBase.Instance.Logger.LogWarning(GeckoCategory.AssetLoading, $"Failed to convert {path}: {e}");
                }

                Interlocked.Increment(ref _completedAssets);

                // This is where a worker first gives up the calling thread, and its remaining
                // files continue wherever the await resumes.
                await Task.Yield();
            }
        }

        public void Dispose()
        {
            if (_status is not null)
            {
                _status.Text = $"Converted {_completedAssets} assets.";
            }

            _status?.Dispose();

            GC.SuppressFinalize(this);
        }
    }
}
