using System;
using System.Security.Cryptography;
using MessagePack;

namespace GeckoNet.Common.Packets.Transfer;

[MessagePackObject]
public struct TransferSlice
{
    public TransferSlice(int offset, byte[] data)
    {
        if (data.Length > GeckoNetConstants.MAX_SLICE_SIZE)
            throw new Exception($"Cannot create a slice of data larger than {GeckoNetConstants.MAX_SLICE_SIZE:N0} bytes.");
        Offset = offset;
        Data = data;
        Sha1 = SHA1.HashData(data);
    }

    [Key(0)] public int Offset { get; set; }
    [Key(1)] public byte[] Data { get; set; }
    [Key(2)] public byte[] Sha1 { get; set; }

    public bool IsValid()
    {
        return SHA1.HashData(Data).SequenceEqual(Sha1);
    }
}
