using System;
using MessagePack;

namespace GeckoNet.Common.Packets.Transfer.Transmission;

[MessagePackObject]
[PacketImplemention(2)]
public class TransferRequestSlice : IPacket
{
    [Key(0)] public int TransactionId { get; set; }
    [Key(1)] public int Offset { get; set; }
    [Key(2)] public int Length { get; set; }

    public TransferRequestSlice(int transactionId, TransferSlice slice)
        : this(transactionId, slice.Offset, slice.Data.Length)
    {
    }

    public TransferRequestSlice(int transactionId, int offset, int length)
    {
        if (length > GeckoNetConstants.MAX_SLICE_SIZE)
            throw new Exception($"Cannot request a slice of data larger than {GeckoNetConstants.MAX_SLICE_SIZE:N0} bytes.");
        TransactionId = transactionId;
        Offset = offset;
        Length = length;
    }
}
