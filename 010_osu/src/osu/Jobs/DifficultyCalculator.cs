/*
 * Computes star ratings for beatmaps in the background through a native library and stores them in
 * each beatmap's per-mode dictionary, keyed by mods. DifficultyCalculator keeps a locked queue of
 * jobs and a single runner thread, which takes a job, starts it, polls until it stops, disposes it
 * and moves on. Each BackgroundDifficultyCalculationJob spreads its own queue of maps over up to
 * one worker thread per processor. Workers skip maps that already hold a rating other than -1,
 * store -1 when a calculation throws, and ask the song-select list to refresh the item. Worker 0
 * also reports progress and, once the queue is empty, calls Stop, which clears the running flag
 * the runner waits on.
 */
#nullable enable

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using osu;
using osu.Native.Bindings;
using GeckoEngine;
using OsuMode = osu_common.PlayModes;
using osu_common;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Overlays;

namespace osu.Jobs;

public class BackgroundDifficultyCalculationJob : IDisposable
{
    /// <summary>
    /// Count taken at construction and used as the denominator of the progress text; done is this
    /// minus what is still queued, so with 50 maps and 12 left the text shows 38/50.
    /// </summary>
    private readonly int _total;
    private readonly ConcurrentQueue<Beatmap> _mapsToCalculate;
    private bool _running;
    private readonly Lock _statusLock = new();
    private readonly OsuMode _mode;
    private readonly Mods _mods;
    /// <summary>
    /// Created only by worker 0 and only after the job has run for more than a second, so short
    /// jobs show no status; it is read and replaced only under _statusLock.
    /// </summary>
    private volatile Status? _status;
    private readonly Stopwatch _stopwatch;

    internal BackgroundDifficultyCalculationJob(IEnumerable<Beatmap> mapsToCalculate, OsuMode mode, Mods mods)
    {
        _mapsToCalculate = new ConcurrentQueue<Beatmap>(mapsToCalculate);
        _mode = mode;
        _mods = mods;
        _total = _mapsToCalculate.Count;
        _stopwatch = new Stopwatch();
    }

    public void Start()
    {
        // An empty job never sets _running, so WaitForCompletion returns at once for it.
        if (_mapsToCalculate.Count <= 0)
            return;

        _running = true;
        _stopwatch.Start();

        // One thread per processor but never more than the number of maps: 8 processors and 3 maps
        // start 3 threads, and a single map starts only thread 0, the thread that ends by calling
        // Stop.
        var threads = Math.Clamp(Environment.ProcessorCount, 1, _mapsToCalculate.Count);
        for (var i = 0; i < threads; i++)
        {
            StartThread(i);
        }
    }

    public void Stop(bool cancel)
    {
        // Clearing the queue makes each worker's next TryDequeue fail so it leaves its loop; a map
        // that is already being computed still finishes.
        _mapsToCalculate.Clear();
        _running = false;
        using (_statusLock.EnterScope())
        {
            if (_status == null) return;

            // Milliseconds are integer-divided, so 1999 ms reads as 1 second.
            _status.Text = cancel ? "Cancelled." : $"Difficulty calculated in {_stopwatch.ElapsedMilliseconds / 1000} seconds!";
            _status.Dispose();
            _status = null;
        }
    }

    public void WaitForCompletion()
    {
        // Polls every 10 ms until Stop clears the flag; the job runner thread blocks here while a
        // job runs.
        while (_running)
        {
            Thread.Sleep(10);
        }
    }

    private void StartThread(int index = 0)
    {
        new Thread(() => ThreadLoop(index))
        {
            Name = "Difficulty Calculation Thread " + index
        }.Start();
    }

    private void ThreadLoop(int index)
    {
        while (_running)
        {
            if (!_mapsToCalculate.TryDequeue(out var map))
                break;

            // Picks the dictionary for the job's mode; any mode other than these four throws out
            // of the worker thread.
            var dictionary = (_mode == OsuMode.OsuStandard
                ? map.ModsToOsuDifficultyStars
                : _mode == OsuMode.Taiko
                    ? map.ModsToTaikoDifficultyStars
                    : _mode == OsuMode.CatchTheBeat
                        ? map.ModsToCatchDifficultyStars
                        : _mode == OsuMode.OsuMania
                            ? map.ModsToManiaDifficultyStars
                            : throw new ArgumentOutOfRangeException());

            // A stored value other than -1 means this mod combination is already computed, so the
            // map is skipped but its list item is still refreshed.
            if (dictionary.TryGetValue(_mods, out var stars) && stars != -1)
            {
                ScheduleStarRefresh(map);
                continue;
            }

            // Only worker 0 touches the status, so progress updates come from one thread.
            if (index == 0)
            {
                UpdateStatus();
            }

            try
            {
                // Populate the dictionary
                dictionary[_mods] = DifficultyCalculator.CalculateDifficulty(map, _mode, _mods);
            }
            catch
            {
                // -1 marks a failed or unavailable rating, including the osz2 exception from
                // CalculateDifficulty; because the skip check ignores -1, a later job computes it
                // again.
                dictionary[_mods] = -1;
            }
            ScheduleStarRefresh(map);
        }
        // Stop is called only from worker 0, once it finds the queue empty; that clears _running
        // so WaitForCompletion returns.
        if (index == 0)
            Stop(false);
    }

    private void UpdateStatus()
    {
        using (_statusLock.EnterScope())
        {
            if (_status == null)
            {
                // No status for the first second of a job; after that the status is created and
                // the method calls itself once to fill in the text straight away.
                if (_stopwatch.ElapsedMilliseconds > 1000)
                {
                    _status = new Status(GameBase.Status, "");
                    UpdateStatus();
                }
            }
            else
            {
                var done = _total - _mapsToCalculate.Count;
                _status.Text = $@"Calculating star ratings... {done:N0}/{_total:N0}";
            }
        }
    }

    private void ScheduleStarRefresh(Beatmap b)
    {
        var mode = GameBase.Mode;
        // Only the play, edit and multiplayer selection screens list beatmaps whose stars need
        // redrawing.
        if (mode is not (OsuModes.SelectPlay or OsuModes.SelectEdit or OsuModes.SelectMulti))
            return;

        if (BeatmapTreeManager.MenuItems == null)
            return;

        // Matched by reference, so only the exact Beatmap instance the job computed is refreshed.
        var selectionItem = BeatmapTreeManager.MenuItems.FirstOrDefault(i => ReferenceEquals(i.Beatmap, b));
        if (selectionItem == null)
            return;

        // The refresh is queued onto GameBase.Scheduler instead of running on the worker thread.
        GameBase.Scheduler.Add(() => selectionItem.RefreshStars(), true);
    }

    public void Dispose()
    {
        // Disposing always cancels, so a job disposed early reports "Cancelled."; the runner
        // disposes only after WaitForCompletion, when Stop has already nulled _status and this
        // call returns at once.
        Stop(true);
        GC.SuppressFinalize(this);
    }
}

public static class DifficultyCalculator
{
    /// <summary>
    /// Null when the native wrapper isn't available; both calculation methods then return their
    /// failure result without loading files.
    /// </summary>
    private static readonly Lazer? _native = LazerWrapper.Instance;

    private static readonly Queue<BackgroundDifficultyCalculationJob> _jobs = [];
    private static BackgroundDifficultyCalculationJob? _activeJob;
    /// <summary>
    /// True while a runner thread owns the job queue; it is written under _jobsLock, and the
    /// runner's loop condition also reads it.
    /// </summary>
    private static bool _jobsBeingProcessed;
    private static readonly Lock _jobsLock = new();

    private static void ProcessJobs()
    {
        using (_jobsLock.EnterScope())
        {
            // A runner that is already active will pick up the newly queued job itself.
            if (_jobsBeingProcessed) return;
            // Set before the runner starts, so that jobs scheduled meanwhile do not start a second one.
            _jobsBeingProcessed = true;
        }

        var thread = new Thread(ProcessJobThread)
        {
            Name = "Difficulty Calculation Job Runner"
        };

        thread.Start();
    }

    private static void ProcessJobThread()
    {
        try
        {
            while (_jobsBeingProcessed)
            {
                BackgroundDifficultyCalculationJob? job;
                using (_jobsLock.EnterScope())
                {
                    // The flag is cleared under the same lock as the dequeue, so a job enqueued
                    // after this point makes ProcessJobs start a new runner.
                    if (!_jobs.TryDequeue(out job))
                    {
                        _jobsBeingProcessed = false;
                        break;
                    }
                }

                // Jobs run one at a time; the next one starts only after this one has stopped.
                _activeJob = job;
                job.Start();
                job.WaitForCompletion();
                job.Dispose();
            }
        }
        catch (Exception e)
        {
            // After an exception the runner ends and resets the flag, so the next scheduled job
            // starts a new runner; jobs still queued wait until then.
            Console.WriteLine("Exception while processing beatmaps: " + e);
            using (_jobsLock.EnterScope())
                _jobsBeingProcessed = false;
        }
        finally
        {
            _activeJob = null;
        }
    }

    internal static double CalculateDifficulty(Beatmap map, OsuMode mode, Mods mods)
    {
        // Beatmaps inside .osz2 packages are not supported; inside a job this exception is caught
        // by the worker and stored as -1.
        if (map.InOszContainer)
            throw new NotImplementedException("osz2 difficulty calculation unsupported");

        if (_native == null)
            return -1;

        double stars;
        try
        {
            // The editor saves the file under the same lock.
            lock (map)
            {
                using var fileBeatmap = _native.LoadDifficultyFromFile(new FileInfo(map.FilenameFull));
                // Mode and mods cross into native code as plain int and uint.
                stars = _native.ComputeDifficulty(fileBeatmap, (int)mode, (uint)mods);
            }
        }
        catch (Exception ex)
        {
            GameBase.Instance.Logger.LogError(GeckoCategory.BeatmapLoading, $"Difficulty calculation for '{map.DisplayTitleFull}' ({mode}, {mods}) failed: {ex}");
            // Failures are logged and reported as -1, the value the jobs treat as not yet
            // calculated.
            stars = -1;
        }
        return stars;
    }

    internal static Dictionary<string, double[]> CalculateStrain(Beatmap map, OsuMode mode)
    {
        if (map.InOszContainer)
            throw new NotImplementedException("osz2 strain calculation unsupported");

        // Without the native library the result is an empty dictionary instead of an error.
        if (_native == null)
            return [];

        try
        {
            lock (map)
            {
                using var fileBeatmap = _native.LoadDifficultyFromFile(new FileInfo(map.FilenameFull));
                return _native.ComputeStrain(fileBeatmap, (int)mode);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            return [];
        }
    }

    public static void CancelAllJobs()
    {
        using (_jobsLock.EnterScope())
        {
            // Clearing the flag makes the runner exit once its current job returns, and that job
            // is then stopped as cancelled, outside the lock.
            _jobsBeingProcessed = false;
            _jobs.Clear();
        }
        _activeJob?.Stop(true);
    }

    private static void ScheduleCalculationJob(IEnumerable<Beatmap> maps, OsuMode mode, Mods mods)
    {
        // Only mods that affect difficulty are kept, so mod sets that differ only in other mods
        // share one dictionary key.
        mods &= ModManager.ModsApplicableForDifficulty;
        using (_jobsLock.EnterScope())
            _jobs.Enqueue(new BackgroundDifficultyCalculationJob(maps, mode, mods));
        ProcessJobs();
    }

    internal static void ScheduleJobForMap(Beatmap map, OsuMode mode, Mods mods)
    {
        mods &= ModManager.ModsApplicableForDifficulty;
        using (_jobsLock.EnterScope())
            _jobs.Enqueue(new BackgroundDifficultyCalculationJob([map], mode, mods));
        ProcessJobs();
    }

    internal static void ScheduleJobForCurrentMap(OsuMode mode, Mods mods) => ScheduleJobForMap(BeatmapManager.Current, mode, mods);

    public static void ScheduleJobsForCurrentMapSet(OsuMode mode = OsuMode.OsuStandard, Mods mods = Mods.None)
    {
        var map = BeatmapManager.Current;
        if (map == null) return;

        // Every difficulty in the current map's folder, which is the whole set, is gathered into a
        // list before the job is queued.
        ScheduleCalculationJob(BeatmapManager.Beatmaps.Where(b => b.ContainingFolder == map.ContainingFolder).ToList(),
            mode, mods);
    }

    /// <summary>
    /// BeatmapManager.Beatmaps is enumerated once, when the job builds its queue.
    /// </summary>
    public static void ScheduleJobsForAllMaps(OsuMode mode = OsuMode.OsuStandard, Mods mods = Mods.None) =>
        ScheduleCalculationJob(BeatmapManager.Beatmaps, mode, mods);

    public static void ScheduleJobsForChangedMaps(OsuMode mode = OsuMode.OsuStandard, Mods mods = Mods.None)
    {
        List<Beatmap> changedContainers = [];
        foreach (var folder in BeatmapManager.ChangedFolders)
        {
            // Each changed folder adds every beatmap inside it.
            changedContainers.AddRange(BeatmapManager.Beatmaps.Where(b => b.ContainingFolder == folder));
        }

        ScheduleCalculationJob(changedContainers, mode, mods);
    }
}
