using MessagePack;

namespace GeckoNet.Common.Packets.Bell;

[PacketImplemention(5)]
[MessagePackObject]
public class ServerBellRung : IPacket
{
    [Key(0)] public int? SenderId { get; set; }
    [Key(1)] public bool Flip { get; set; }
    [Key(2)] public ulong RingCount { get; set; }
}
