/*
 * Runs a background thread that keeps creating inbound pipe server instances under the shared
 * name. It waits for a client on each one and hands the connected pipe to an IPCServerClient,
 * which reads commands on its own thread. Up to 10 instances may exist at once, and a static flag
 * starts and stops the loop.
 */
using System.IO.Pipes;
using System.Threading;

namespace osu.IPC
{
    internal static class IPCServer
    {
        private static bool _shouldBeListening = false;

        internal static void AcceptConnections()
        {
            try
            {
                _shouldBeListening = true;

                var listeningThread = new Thread(AcceptThreadLoop)
                {
                    Name = "IPC Server",
                    Priority = ThreadPriority.Lowest,
                    IsBackground = true,
                };

                listeningThread.Start();
            }
            catch
            {
                _shouldBeListening = false;
            }
        }

        internal static void StopAcceptingConnections()
        {
            // The flag is checked only between connections, so a thread blocked in
            // WaitForConnection keeps waiting until one more client connects.
            _shouldBeListening = false;
        }

        private static void AcceptThreadLoop()
        {
            while (_shouldBeListening)
            {
                var pipe = new NamedPipeServerStream("RetroGecko", PipeDirection.In, 10);

                pipe.WaitForConnection();

                // The handler is not stored, because its own read thread keeps it running.
                var _ = new IPCServerClient(pipe);

                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Sends kill to an already running instance and returns false if connecting or writing
        /// throws, for example when no server answers within the client's timeout.
        /// </summary>
        internal static bool killOtherOsu()
        {
            try
            {
                using (var client = new IPCClient())
                    client.Kill();

                return true;
            }
            catch {}

            return false;
        }
    }
}
