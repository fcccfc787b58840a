using MessagePack;

namespace GeckoNet.Common.Packets.Transfer.Transmission;

[MessagePackObject]
[PacketImplemention(2)]
public class TransferSlicePacket(int transactionId, TransferSlice slice) : IPacket
{
    [Key(0)] public int TransactionId { get; set; } = transactionId;
    [Key(1)] public TransferSlice Slice { get; set; } = slice;
}
