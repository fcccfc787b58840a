/*
 * Runs a Scheduler's Update on a background thread of its own, which starts in the constructor.
 * The thread sleeps runInterval milliseconds, 50 by default, between runs and stops once Dispose
 * sets the flag.
 */
using System.Runtime.InteropServices;
using Zallevan.Engine.Scheduler;

namespace osu_common.Helpers
{
    [ComVisible(false)]
    public sealed class ThreadedScheduler : Scheduler
    {
        private System.Threading.Thread workerThread;

        private bool isDisposed;

        public ThreadedScheduler(int runInterval = 50)
        {
            workerThread = new System.Threading.Thread(() =>
            {
                while(!isDisposed)
                {
                    Update();
                    System.Threading.Thread.Sleep(runInterval);
                }
            })
            {
                // As a background thread, it does not keep the process alive on exit.
                IsBackground = true
            };
            workerThread.Start();
        }

        protected override void Dispose(bool disposing)
        {
            // The worker reads this flag only at the top of its loop. An Update already running
            // finishes first, and the loop ends within about one interval.
            isDisposed = true;
            base.Dispose(disposing);
        }

        protected override bool isMainThread
        {
            // Returns false whatever thread asks, since queued work runs on the worker thread.
            get { return false; }
        }

    }
}
