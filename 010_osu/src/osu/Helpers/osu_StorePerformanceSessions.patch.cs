/*
 * Records frame-time, counter and garbage-collection statistics for one timed session by hooking
 * the profiler's frame-end and spike events from construction until Finish. Each processed frame
 * updates the min/max averages, the worst frame latency and a decaying per-category average. Each
 * spiked frame adds how far each category went above that average, plus the counters and
 * collections seen during the spike. Finish detaches the handlers once; only when the session
 * lasted at least 10000 time units and the FPS counter is enabled does it total the collections,
 * serialize the whole object to JSON, write it to the shared directory and post it to the server.
 * Any exception in Finish is swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace osu.Helpers
{
    [Serializable]
    public sealed class PerformanceSession
    {
        /// <summary>
        /// Per-category decaying average of frame time, refreshed every processed frame and used as
        /// the baseline that spiked frames are measured against.
        /// </summary>
        public Dictionary<FrameTimeType, double> RunningAverageTimes = new Dictionary<FrameTimeType, double>();

        /// <summary>
        /// Sum, over all spiked frames, of each category's excess above its running average; a
        /// category at or below its average adds zero, so entries never decrease.
        /// </summary>
        public Dictionary<FrameTimeType, double> SpikeAccumulatedTimes = new Dictionary<FrameTimeType, double>();

        /// <summary>
        /// Counter values summed over spiked frames only, not over normal frames.
        /// </summary>
        internal Dictionary<CounterType, int> SpikeCollectedCounters = new Dictionary<CounterType, int>();

        public Dictionary<string, string> Tags = new Dictionary<string, string>();

        /// <summary>
        /// Collections per generation (0 to 2) between construction and Finish; filled only when
        /// Finish gets past its duration and FPS-counter checks.
        /// </summary>
        public int[] TotalGarbageCollects = new int[3];

        /// <summary>
        /// Incremented by one per generation whenever a spike poll sees that generation's count
        /// changed, however many collections happened in between.
        /// </summary>
        public int[] SpikeGarbageCollects = new int[3];

        private int[] startGarbageCollects = new int[3];

        /// <summary>
        /// Last seen GC.CollectionCount per generation, refreshed by every poll so that a later
        /// poll can detect changes.
        /// </summary>
        private int[] currentGarbageCollects = new int[3];

        /// <summary>
        /// A null isValid never ends the session; a delegate that returns false makes the next
        /// frame end finish it as Invalid. Subscribing here means recording starts as soon as the
        /// object exists.
        /// </summary>
        public PerformanceSession(string identifier = null, Func<bool> isValid = null)
        {
            this.isValid = isValid;

            Identifier = identifier;

            profiler.OnProcessFrameEnd += handleProcessFrameEnd;
            profiler.OnSpikedFrame += handleSpikedFrame;

            StartTime = GameHost.Time;

            AimFrameRate = GameHost.FadeMultiplierForFpsRequested();

            Tags[StringTable.Get(325851229)] = Environment.OSVersion.VersionString;
            Tags[StringTable.Get(325851222)] = Environment.ProcessorCount.ToString();
            Tags[StringTable.Get(326052626)] = PlatformInfo.FrameSync.GetValue().ToString();
            Tags[StringTable.Get(326053156)] = PlatformInfo.Renderer.Value.ToString();
            Tags[StringTable.Get(325851202)] = PlatformInfo.RawInput.GetValue().ToString();
            Tags[StringTable.Get(326095527)] = DisplayInfo.GetResolution();
            Tags[StringTable.Get(325851254)] = PlatformInfo.FrameSync.GetValue().ToString();
            Tags[StringTable.Get(325851236)] = RuntimeInfo.Platform.ToString();
            Tags[StringTable.Get(325851153)] = ProcessInfo.GetBitness().ToString();

            // Poll before copying so the baseline holds the real counts; otherwise the totals
            // would include every collection since process start.
            pollGarbageCollects(false);
            Array.Copy(currentGarbageCollects, startGarbageCollects, startGarbageCollects.Length);
        }

        public string Identifier { get; }

        private Profiler profiler => GameHost.Profiler;

        public double StartTime;

        public double EndTime;

        public int ProcessedFrameCount;

        public int SpikeFrameCount;

        public double MaxSpikeFrameLength;

        public double? MinAverageFrameTime;

        public double MaxAverageFrameTime;

        public double MaxFrameTime;

        public double AimFrameRate;

        public EndCondition Completion;

        public void Finish(EndCondition endCondition)
        {
            // Finish is reached both from callers and from handleProcessFrameEnd, so repeated
            // calls must do nothing.
            if (completed)
                return;

            try
            {
                // Marked completed before anything that can throw, so a failure below still leaves
                // the session finished and unsubscribed.
                completed = true;

                profiler.OnProcessFrameEnd -= handleProcessFrameEnd;
                profiler.OnSpikedFrame -= handleSpikedFrame;

                EndTime = GameHost.Time;
                Completion = endCondition;

                // Short sessions still end and stop listening, but are neither saved nor sent.
                if (EndTime - StartTime < 10000)
                    return;

                if (!GameHost.EnableFpsCounter())
                    return;

                pollGarbageCollects(false);

                // Example: start {5,2,0} and current {12,3,1} give totals {7,1,1}.
                for (int i = 0; i < currentGarbageCollects.Length; i++)
                    TotalGarbageCollects[i] = currentGarbageCollects[i] - startGarbageCollects[i];

                // Serializes this whole object, Tags and spike dictionaries included, for both the
                // local file and the request.
                string serializedSession = JsonSerializer.SerializeToString(this);

                // Store locally.
                File.WriteAllText(Path.Combine(StoragePath.GetSharedDirectory(), StringTable.Get(325851150)), serializedSession);

                var request = new ApiRequest(StringTable.Get(325847899), new object[0])
                {
                    Timeout = 180000
                };

                request.SetMethod(0);
                request.AddData(StringTable.Get(325997518), (string)PlatformInfo.Username);
                request.AddData(StringTable.Get(326044900), PlatformInfo.Password.Get(HashType.Hashed));
                request.AddData(StringTable.Get(325847912), StringTable.Get(325851184));
                request.AddData(StringTable.Get(325851181), serializedSession);

                request.PerformRequest();
            }
            catch
            {
                // Don't crash the game if the performance tracking fails in any way.
            }
        }

        private void handleSpikedFrame()
        {
            // Spikes are ignored until 60 frames have been processed, while the running averages
            // are still built from only a few frames.
            if (ProcessedFrameCount < 60)
                return;

            SpikeFrameCount++;

            // The spike length is the sum of all category times of the current frame.
            double currentSpikeLength = profiler.CurrentFrameTimes.Sum(p => p.Value);

            if (currentSpikeLength > MaxSpikeFrameLength)
                MaxSpikeFrameLength = currentSpikeLength;

            foreach (KeyValuePair<FrameTimeType, double> frameTime in profiler.CurrentFrameTimes)
            {
                double averageFrameTime = RunningAverageTimes.TryGetValue(frameTime.Key, out double avg) ? avg : 0;

                // Example: average 4 and current 10 add 6; current 3 adds 0 instead of -1.
                double diff = Math.Max(0, frameTime.Value - averageFrameTime);

                if (!SpikeAccumulatedTimes.TryGetValue(frameTime.Key, out double spikeAccumulatedTime))
                    spikeAccumulatedTime = 0;

                SpikeAccumulatedTimes[frameTime.Key] = spikeAccumulatedTime + diff;
            }

            foreach (var counter in profiler.CurrentCounters)
            {
                if (!SpikeCollectedCounters.TryGetValue(counter.Key, out int spikeCountedCount))
                    spikeCountedCount = 0;

                SpikeCollectedCounters[counter.Key] = spikeCountedCount + counter.Value;
            }

            pollGarbageCollects(true);
        }

        private void handleProcessFrameEnd()
        {
            // True only when a delegate exists and returns false; a null delegate gives null,
            // which is not equal to false.
            if (isValid?.Invoke() == false)
            {
                Finish(EndCondition.Invalid);
                return;
            }

            // The HasValue check is needed because comparing with a null MinAverageFrameTime is
            // always false, so the first frame could never seed it.
            if (!MinAverageFrameTime.HasValue || profiler.AverageFrameTime < MinAverageFrameTime)
                MinAverageFrameTime = profiler.AverageFrameTime;

            if (profiler.AverageFrameTime > MaxAverageFrameTime)
                MaxAverageFrameTime = profiler.AverageFrameTime;

            if (GameHost.FrameLatency > MaxFrameTime)
                MaxFrameTime = GameHost.FrameLatency;

            ProcessedFrameCount++;
            totalFrameTime += GameHost.FrameLatency;

            pollGarbageCollects(false);

            foreach (KeyValuePair<FrameTimeType, double> frameTime in profiler.CurrentFrameTimes)
            {
                if (RunningAverageTimes.TryGetValue(frameTime.Key, out double avg))
                {
                    // The old average keeps weight 0.05^(latency/1000). Example: latency 16 gives
                    // about 0.953, so average 4 and current 10 become 0.953*4 + 0.047*10, about
                    // 4.28.
                    double multiplier = Math.Pow(0.05, GameHost.FrameLatency / 1000.0);
                    RunningAverageTimes[frameTime.Key] = multiplier * avg + (1 - multiplier) * frameTime.Value;
                }
                else
                    RunningAverageTimes[frameTime.Key] = frameTime.Value;
            }
        }

        private bool completed;

        /// <summary>
        /// With zero processed frames this divides 0.0 by 0 and yields NaN.
        /// </summary>
        public double AverageFrameTime => totalFrameTime / ProcessedFrameCount;

        private Func<bool> isValid;

        /// <summary>
        /// Compares each generation's count with the last one seen and stores the new value; only
        /// spike polls add to SpikeGarbageCollects.
        /// </summary>
        private void pollGarbageCollects(bool isSpike)
        {
            for (int gen = 0; gen < currentGarbageCollects.Length; gen++)
            {
                int count = GC.CollectionCount(gen);
                if (currentGarbageCollects[gen] != count)
                {
                    currentGarbageCollects[gen] = count;

                    if (isSpike)
                        SpikeGarbageCollects[gen]++;
                }
            }
        }

        private double totalFrameTime;
    }

    [Serializable]
    public enum EndCondition
    {
        Complete,
        Retry,
        Invalid
    }
}
