using MessagePack;

namespace GeckoNet.Common.Packets.Transfer.Handshake;

[MessagePackObject]
[PacketImplemention(2)]
public class TransferBegin(TransferMetadata metadata) : IPacket
{
    [Key(0)] public TransferMetadata Metadata { get; set; } = metadata;
}
