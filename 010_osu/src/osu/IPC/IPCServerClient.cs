/*
 * Reads newline-separated commands from one accepted pipe connection on a low-priority background
 * thread. The kill command switches the game to quit mode. The load command passes the path that
 * follows it to the game and switches to the mode it returns, unless that mode is Unknown. Other
 * text is ignored.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace osu.IPC
{
    public class IPCServerClient : IDisposable
    {
        private NamedPipeServerStream? _stream = null;

        private StreamReader? _reader = null;

        public IPCServerClient(NamedPipeServerStream stream)
        {
            _stream = stream;
            _reader = new StreamReader(stream);

            var readThread = new Thread(ReadLoop)
            {
                Name = "IPC Client",
                Priority = ThreadPriority.Lowest,
                IsBackground = true,
            };

            readThread.Start();
        }

        private void ReadLoop()
        {
            // Dispose nulls both fields, and that is what ends this loop.
            while (_stream is not null && _reader is not null)
            {
                string? msg = _reader.ReadLine();

                if (msg is not null)
                {
                    if (msg == "kill")
                    {
                        GameBase.ChangeMode(OsuModes.Quit);
                    }
                    else if (msg.StartsWith("load "))
                    {
                        // Takes everything after the five-character prefix, spaces included, so
                        // "load my song.zip" gives "my song.zip".
                        string filename = msg[5..];

                        var mode = GameBase.ReceiveFile(filename);

                        if (mode != OsuModes.Unknown)
                        {
                            GameBase.ChangeMode(mode, true);
                        }
                    }

                    // Waits 100 milliseconds after each command, which limits handling to about
                    // ten commands per second.
                    Thread.Sleep(100);
                }
                else
                {
                    // ReadLine returns null once the sending side closes its end, so the
                    // connection is released here.
                    Dispose();
                }
            }
        }

        public void Dispose()
        {
            _stream?.Dispose();
            _stream = null;

            _reader?.Dispose();
            _reader = null;

            GC.SuppressFinalize(this);
        }
    }
}
