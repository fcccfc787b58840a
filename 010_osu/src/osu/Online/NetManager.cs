/*
 * Runs web requests in the background, one after another in the order they were added.
 */
using System.Collections.Generic;
using System.Threading;

namespace osu.Online
{
    internal static class NetManager
    {
        private static readonly Queue<NetRequest> queue = new Queue<NetRequest>();
        private static Thread worker;

        internal static void AddRequest(NetRequest request)
        {
            lock (queue)
            {
                queue.Enqueue(request);
                if (worker != null)
                    return;
                worker = new Thread(run) { IsBackground = true, Name = "NetManager" };
                worker.Start();
            }
        }

        private static void run()
        {
            while (true)
            {
                NetRequest request;
                lock (queue)
                {
                    if (queue.Count == 0)
                    {
                        worker = null;
                        return;
                    }
                    request = queue.Dequeue();
                }
                request.Perform();
            }
        }
    }

    internal abstract class NetRequest
    {
        internal readonly string Url;

        protected NetRequest(string url)
        {
            Url = url;
        }

        internal abstract void Perform();
    }
}
