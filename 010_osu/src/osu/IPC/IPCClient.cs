/*
 * Connects to the running instance's named pipe as a write-only client and sends one-line text
 * commands: kill to close it, or load followed by a file path. The constructor waits up to 2500
 * milliseconds for a server and throws if none answers in that time.
 */
using System;
using System.IO;
using System.IO.Pipes;

namespace osu.IPC
{
    public class IPCClient : IDisposable
    {
        private NamedPipeClientStream? _client;
        private StreamWriter? _writer;

        public IPCClient()
        {
            _client = new NamedPipeClientStream(
                ".",
                "RetroGecko",
                PipeDirection.Out
            );

            _client.Connect(2500);
            _writer = new StreamWriter(_client);
        }

        public void Kill()
        {
            _writer.WriteLine("kill");

            if (_client.IsConnected)
            {
                _writer.Flush();
            }
        }

        public void LoadFile(string filename)
        {
            _writer.WriteLine($"load {filename}");
            _writer.Flush();
        }

        public void Dispose()
        {
            _client?.Dispose();
            _client = null;

            // The pipe is already disposed here, so disposing the writer can throw while it
            // flushes into the closed stream, and that exception is swallowed.
            try {
                _writer?.Dispose();
                _writer = null;
            }
            catch
            {}

            GC.SuppressFinalize(this);
        }
    }
}
