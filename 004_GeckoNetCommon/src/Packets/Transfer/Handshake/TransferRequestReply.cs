using MessagePack;

namespace GeckoNet.Common.Packets.Transfer.Handshake;

[MessagePackObject]
[PacketImplemention(2)]
public class TransferRequestReply(int transactionId, TransferReplyType reply) : IPacket
{
    [Key(0)] public int TransactionId { get; set; } = transactionId;
    [Key(1)] public TransferReplyType Reply { get; set; } = reply;
}
