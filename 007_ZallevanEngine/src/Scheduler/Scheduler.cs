using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Zallevan.Engine.Scheduler
{
    /// <summary>
    /// Runs work on the thread that created it: queued work runs at its next <see cref="Update"/>.
    /// </summary>
    public class Scheduler : IDisposable
    {
        private readonly int mainThreadId = Thread.CurrentThread.ManagedThreadId;
        private readonly ConcurrentQueue<Action> queue = new();

        /// <summary>
        /// Adds work. Unless <paramref name="forceScheduled"/> is set, work added from the scheduler's own thread runs at once.
        /// </summary>
        /// <returns>Whether the work ran at once.</returns>
        public bool Add(Action task, bool forceScheduled = false)
        {
            if (!forceScheduled && isMainThread)
            {
                task();
                return true;
            }

            queue.Enqueue(task);
            return false;
        }

        /// <summary>
        /// Runs the work queued so far.
        /// </summary>
        /// <returns>Whether any work ran.</returns>
        public bool Update()
        {
            bool ran = false;

            while (queue.TryDequeue(out Action task))
            {
                ran = true;

                try
                {
                    task();
                }
                catch (Exception e)
                {
                    Console.WriteLine($"Exception in scheduled delegate: {e}");
                }
            }

            return ran;
        }

        /// <summary>
        /// Whether the caller is on the thread whose work runs at once; a scheduler with a worker thread of its own answers false.
        /// </summary>
        protected virtual bool isMainThread => Thread.CurrentThread.ManagedThreadId == mainThreadId;

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
