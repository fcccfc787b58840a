using MessagePack;

namespace GeckoNet.Common.Packets.Transfer.Status;

[MessagePackObject]
[PacketImplemention(2)]
public class TransferStatusUpdate(int transactionId, TransferStatus newStatus) : IPacket
{
    [Key(0)] public int TransactionId { get; set; } = transactionId;
    [Key(1)] public TransferStatus NewStatus { get; set; } = newStatus;
}
