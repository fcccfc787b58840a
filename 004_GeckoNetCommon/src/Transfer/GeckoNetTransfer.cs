using System;
using System.IO;
using GeckoNet.Common.Packets.Transfer;

namespace GeckoNet.Common.Transfer;

public class GeckoNetTransfer
{
    public readonly TransferMetadata Metadata;

    public TransferStatus Status;

    private readonly TransferManager _manager;
    private readonly MemoryStream _stream;
    private int _sequentialOffset;

    public int Id => Metadata.TransactionId;

    public GeckoNetTransfer(TransferManager manager, TransferMetadata metadata)
    {
        _manager = manager;
        Metadata = metadata;
        _stream = new MemoryStream(metadata.TotalSize);
    }

    public void Initialize(byte[] data)
    {
        lock (_stream)
        {
            _stream.Write(data);
            _stream.Position = 0;
        }

        Metadata.TotalSize = data.Length;
    }

    public void WriteSlice(TransferSlice slice)
    {
        lock (_stream)
        {
            _stream.Position = slice.Offset;
            _stream.Write(slice.Data);
        }
    }

    private int RemainingSequentialBytes
    {
        get
        {
            lock (_stream)
                return (int)(_stream.Length - _sequentialOffset);
        }
    }

    public byte[] ToArray()
    {
        lock (_stream)
            return _stream.ToArray();
    }

    public Stream Stream
    {
        get
        {
            if (Status != TransferStatus.Complete)
                throw new InvalidOperationException("The transfer must be complete to use the stream.");

            lock (_stream)
            {
                _stream.Position = 0;
                return _stream;
            }
        }
    }

    public bool IsComplete => RemainingSequentialBytes <= 0;

    public TransferSlice ReadSlice(int offset, int length)
    {
        var buffer = new byte[length];

        lock (_stream)
        {
            _stream.Position = offset;
            _stream.ReadExactly(buffer, 0, length);
        }

        return new TransferSlice(offset, buffer);
    }

    public TransferSlice ReadSliceSequential()
    {
        var slice = ReadSlice(_sequentialOffset, Math.Min(GeckoNetConstants.MAX_SLICE_SIZE, RemainingSequentialBytes));
        _sequentialOffset += slice.Data.Length;
        return slice;
    }
}
