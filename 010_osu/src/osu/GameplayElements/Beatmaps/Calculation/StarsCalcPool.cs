/*
 * Runs star rating calculations for beatmaps on a background thread pool sized to the processor
 * count, halved on battery power. Enqueue flips an idle flag under a lock and raises PoolActivated
 * for the first job after an idle period. The pool's OnIdle handler sets the flag back and raises
 * WorkFinished, so each busy period produces one start notification and one finish notification.
 * Workers share one calculator and report the remaining job count through OnProgress after each
 * beatmap.
 */
using System;
using System.Windows.Forms;
using Amib.Threading;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Notifications;
using osu.Input;
using osu_common.Helpers;

namespace osu.GameplayElements.Beatmaps.Calculation
{
    class StarsCalcPool : IDisposable
    {
        public delegate void ProgressCallback(object sender, int unfinishedJobCount);

        public event EventHandler PoolActivated;
        public event EventHandler WorkFinished;
        public event ProgressCallback OnProgress;

        readonly            Amib.Threading.SmartThreadPool Pool = new Amib.Threading.SmartThreadPool();
        /// <summary>
        /// RosuStarRatingCalculator has no instance fields, so sharing one instance across workers
        /// shares no calculation state.
        /// </summary>
        private readonly RosuStarRatingCalculator calc = new RosuStarRatingCalculator();
        readonly internal int  MaxJobCount;
        internal readonly bool UsingBatteryPower;

        internal int UnfinishedJobCount => Pool.CurrentWorkItemsCount;

        /// <summary>
        /// True between busy periods. It is read and written only under _isIdleLock, because
        /// Enqueue and the OnIdle handler can run on different threads.
        /// </summary>
        bool _isIdle = true;
        readonly object _isIdleLock = new object();

        internal StarsCalcPool()
        {
            MaxJobCount = Environment.ProcessorCount;
            // WinForms reads the power status on Windows alone; elsewhere it is unknown.
            PowerLineStatus powerMode = Environment.OSVersion.Platform == PlatformID.Win32NT ? SystemInformation.PowerStatus.PowerLineStatus : PowerLineStatus.Unknown;
            UsingBatteryPower = powerMode == PowerLineStatus.Offline;
            // For example, 8 processors give 4 threads, and with 1 processor the result 1 / 2 = 0
            // is raised to 1.
            if(UsingBatteryPower)
                MaxJobCount = Math.Max(1, MaxJobCount / 2); //Real senpai will run it on high performance anyway

            Pool.MaxThreads = MaxJobCount;

            // The flag is reset before WorkFinished is raised, so the next Enqueue announces a new
            // busy period.
            Pool.OnIdle += delegate
            {
                lock (_isIdleLock)
                    _isIdle = true;

                WorkFinished?.Invoke(this, null);
            };

            PoolActivated += delegate
            {
                NotificationManager.ShowMessage($"Star rating calculation is in progress. Performance might be degraded. Using {MaxJobCount} threads.", Color.Yellow, 5000);
                if(UsingBatteryPower)
                    NotificationManager.ShowMessage($"You are running on battery power. Star rating calculator is using half of the threads!", Color.Red, 5000);
            };
            WorkFinished += delegate { NotificationManager.ShowMessage($"Star rating calculation complete!", Color.Green, 5000); };
        }

        internal void Enqueue(Beatmap beatmap)
        {
            //We haven't got any other calc jobs. Send notification
            lock (_isIdleLock)
            {
                // Only the change out of idle raises PoolActivated, and it does so inside the
                // lock. Further jobs queued while the pool is busy raise nothing.
                if (_isIdle)
                {
                    _isIdle = false;
                    PoolActivated?.Invoke(this, null);
                }
            }

            // Queued after the lock is released, so the lock never waits on the pool.
            Pool.QueueWorkItem(CalculateWorker, beatmap);
        }

        internal void Stop()
        {
            Pool.Shutdown();
        }

        /// <summary>
        /// The beatmap is returned unchanged as the work item's result. Progress is reported after
        /// this beatmap's calculation finishes.
        /// </summary>
        object CalculateWorker(object state)
        {
            Beatmap beatmap = state as Beatmap;
            calc.CalculateStarRatings(beatmap);
            
            OnProgress?.Invoke(this, UnfinishedJobCount);

            return state;
        }

        /// <summary>
        /// The pool is shut down before it is disposed.
        /// </summary>
        public void Dispose()
        {
            Stop();
            Pool?.Dispose();
        }
    }
}
