using MessagePack;

namespace GeckoNet.Common.Packets.Transfer.Status;

[MessagePackObject]
[PacketImplemention(3)]
public class TransferMetadataUpdate : IPacket
{
    [Key(0)] public int TransactionId { get; set; }
    [Key(1)] public int TotalSize { get; set; }
    [Key(2)] public string Filename { get; set; }

    public TransferMetadataUpdate()
    {
    }

    public TransferMetadataUpdate(TransferMetadata metadata)
    {
        TransactionId = metadata.TransactionId;
        TotalSize = metadata.TotalSize;
        Filename = metadata.Filename;
    }
}
