using System;
using MessagePack;

namespace GeckoNet.Common.Packets.Transfer;

[MessagePackObject]
[PacketImplemention(2)]
public class TransferMetadata
{
    [Key(0)] public int TransactionId { get; set; }
    [Key(1)] public TransferType Type { get; set; }
    [Key(2)] public TransferDirection Direction { get; set; }
    [Key(3)] public int TotalSize { get; set; }
    [Key(4)] public string Filename { get; set; }
    [Key(5)] public int? InitiatorUserId { get; set; }
    [Key(6)] public int? TargetUserId { get; set; }
    [IgnoreMember] public int? SourceUserId => Direction == TransferDirection.Download ? InitiatorUserId : TargetUserId;
    [IgnoreMember] public int? DestinationUserId => Direction == TransferDirection.Download ? TargetUserId : InitiatorUserId;
}
