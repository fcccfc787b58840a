using System.IO.Compression;

namespace GeckoNet.Common.Data;

public class CompressedData
{
    private int _originalLength;

    public byte[] RawData { get; private set; } = [];

    public void Compress(byte[] data)
    {
        _originalLength = data.Length;

        using MemoryStream ms = new MemoryStream(data.Length);

        // use 'using' to dispose GZipStream, it is the only way to ensure GZipStream header+CRC+footer tags are written
        using (GZipStream gs = new GZipStream(ms, CompressionMode.Compress, true)) // true = keep ms open after gs.Dispose()
        {
            gs.Write(data);
            gs.Flush(); // ensure all compressed data has been pushed from inner buffers into ms instance
        }

        RawData = ms.ToArray();
    }

    public byte[] Decompress()
    {
        // early return, decompression stream will yield 0 bytes output from 0 bytes input but not 100% sure how to handle that efficiently
        if (RawData.Length == 0)
            return [];

        using MemoryStream msDecompress = new MemoryStream(RawData, false); // false = cannot write to underlying RawData array
        using MemoryStream msOriginal = new MemoryStream(_originalLength); // pre-allocate for efficiency
        using GZipStream gs = new GZipStream(msDecompress, CompressionMode.Decompress);

        gs.CopyTo(msOriginal);
        gs.Flush();
        msOriginal.Flush();

        return msOriginal.ToArray();
    }
}
