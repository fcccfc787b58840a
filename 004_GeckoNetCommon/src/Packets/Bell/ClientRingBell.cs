using MessagePack;

namespace GeckoNet.Common.Packets.Bell;

[PacketImplemention(5)]
[MessagePackObject]
public class ClientRingBell : IPacket
{
    [Key(0)] public int? UserId { get; set; }
}
