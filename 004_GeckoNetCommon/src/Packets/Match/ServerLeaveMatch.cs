using MessagePack;

namespace GeckoNet.Common.Packets.Match;

[PacketImplemention(1)]
[MessagePackObject]
public class ServerLeaveMatch : IPacket
{
    [Key(0)] public int UserId { get; set; }
}
