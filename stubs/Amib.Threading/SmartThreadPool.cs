/*
 * Stand-in for the Amib.Threading library's SmartThreadPool: work items wait in a queue and up to
 * MaxThreads threads of the pool run them; when the last one is done the pool is idle and says so.
 * After Shutdown no work is taken.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Amib.Threading
{
    public delegate object WorkItemCallback(object state);

    public delegate void OnIdleHandler(SmartThreadPool pool);

    public class SmartThreadPool : IDisposable
    {
        private readonly Queue<KeyValuePair<WorkItemCallback, object>> queue = new Queue<KeyValuePair<WorkItemCallback, object>>();
        private int running;
        private int threads;
        private bool shutdown;

        public int MaxThreads { get; set; } = Environment.ProcessorCount;

        public event OnIdleHandler OnIdle;

        /// <summary>
        /// Work items queued or running.
        /// </summary>
        public int CurrentWorkItemsCount
        {
            get
            {
                lock (queue)
                    return queue.Count + running;
            }
        }

        public void QueueWorkItem(WorkItemCallback callback, object state)
        {
            lock (queue)
            {
                if (shutdown)
                    throw new QueueRejectedException(@"The pool has been shut down.");

                queue.Enqueue(new KeyValuePair<WorkItemCallback, object>(callback, state));
                if (threads < Math.Max(1, MaxThreads))
                {
                    threads++;
                    new Thread(work) { IsBackground = true, Name = @"SmartThreadPool" }.Start();
                }
            }
        }

        private void work()
        {
            while (true)
            {
                KeyValuePair<WorkItemCallback, object> item;
                lock (queue)
                {
                    if (shutdown || queue.Count == 0)
                    {
                        threads--;
                        return;
                    }
                    item = queue.Dequeue();
                    running++;
                }

                try
                {
                    item.Key(item.Value);
                }
                catch (Exception)
                {
                }

                bool nowIdle;
                lock (queue)
                {
                    running--;
                    nowIdle = running == 0 && queue.Count == 0;
                }

                if (nowIdle)
                    OnIdle?.Invoke(this);
            }
        }

        public void Shutdown()
        {
            lock (queue)
            {
                shutdown = true;
                queue.Clear();
            }
        }

        public void Dispose()
        {
            Shutdown();
        }
    }
}
