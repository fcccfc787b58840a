using System;
using System.IO;

namespace osu_common.Osz
{
    /// <summary>
    /// read-only window over the data of one file packed in an osz;
    /// audio data is stored XORed with 0xEC and is restored while reading
    /// </summary>
    internal class OsuStream : Stream
    {
        private readonly FileStream _file;
        private readonly FileInfo _info;
        private long _position;

        public OsuStream(string path, FileInfo fi)
        {
            _file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            _info = fi;
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return true; } }
        public override bool CanWrite { get { return false; } }
        public override long Length { get { return _info.datasize; } }

        public override long Position
        {
            get { return _position; }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            count = (int)Math.Min(count, Length - _position);

            if (count <= 0)
                return 0;

            _file.Seek(_info.dataoffset + _position, SeekOrigin.Begin);
            int read = _file.Read(buffer, offset, count);

            if (_info.audio)
                for (int i = offset; i < offset + read; i++)
                    buffer[i] ^= 0xEC;

            _position += read;
            return read;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Current:
                    offset += _position;
                    break;
                case SeekOrigin.End:
                    offset += Length;
                    break;
            }

            _position = offset;
            return _position;
        }

        public override void Flush()
        {
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _file.Dispose();

            base.Dispose(disposing);
        }
    }
}
