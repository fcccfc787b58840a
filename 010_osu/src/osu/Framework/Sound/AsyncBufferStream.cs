/*
 * A read-only stream over another stream, which a background thread copies into memory block by block so
 * that reading can begin before the whole source is loaded. A read of bytes not loaded yet waits for them.
 * With blocksToReadAhead at -1 the whole source is loaded; otherwise loading keeps at most that many
 * blocks ahead of the read position. The source stream is closed once it is read to its end.
 */
using System;
using System.IO;
using System.Threading;

namespace osu.Framework.Sound
{
    internal sealed class AsyncBufferStream : Stream
    {
        private const int block_size = 32768;

        private readonly object sync = new object();
        private readonly byte[] data;
        private readonly int blocksToReadAhead;
        private readonly Action loadComplete;
        private Stream source;
        private int loaded;
        private bool finished;
        private bool disposed;
        private long position;

        internal AsyncBufferStream(Stream stream, int blocksToReadAhead, Action loadComplete)
        {
            source = stream;
            data = new byte[stream.Length];
            this.blocksToReadAhead = blocksToReadAhead;
            this.loadComplete = loadComplete;

            new Thread(load) { IsBackground = true, Name = "AsyncBufferStream" }.Start();
        }

        private void load()
        {
            try
            {
                while (true)
                {
                    lock (sync)
                    {
                        while (!disposed && blocksToReadAhead >= 0 && loaded >= position + (long)blocksToReadAhead * block_size)
                            Monitor.Wait(sync);
                        if (disposed || loaded == data.Length)
                            break;
                    }

                    int read = source.Read(data, loaded, Math.Min(block_size, data.Length - loaded));

                    lock (sync)
                    {
                        if (read <= 0)
                            break;
                        loaded += read;
                        Monitor.PulseAll(sync);
                    }
                }
            }
            finally
            {
                lock (sync)
                {
                    finished = true;
                    source.Dispose();
                    source = null;
                    Monitor.PulseAll(sync);
                }
            }

            loadComplete?.Invoke();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (sync)
            {
                count = (int)Math.Max(0, Math.Min(count, data.Length - position));
                while (!finished && loaded < position + count)
                {
                    // The loader may be waiting for the reader to move on.
                    Monitor.PulseAll(sync);
                    Monitor.Wait(sync);
                }

                count = (int)Math.Max(0, Math.Min(count, loaded - position));
                Array.Copy(data, position, buffer, offset, count);
                position += count;
                Monitor.PulseAll(sync);
                return count;
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            lock (sync)
            {
                switch (origin)
                {
                    case SeekOrigin.Begin:
                        position = offset;
                        break;
                    case SeekOrigin.Current:
                        position += offset;
                        break;
                    case SeekOrigin.End:
                        position = data.Length + offset;
                        break;
                }

                Monitor.PulseAll(sync);
                return position;
            }
        }

        public override bool CanRead => !disposed;

        public override bool CanSeek => !disposed;

        public override bool CanWrite => false;

        public override long Length => data.Length;

        public override long Position
        {
            get { return position; }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override void Flush()
        {
        }

        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            lock (sync)
            {
                disposed = true;
                Monitor.PulseAll(sync);
            }

            base.Dispose(disposing);
        }
    }
}
