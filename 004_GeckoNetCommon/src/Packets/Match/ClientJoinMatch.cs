using MessagePack;

namespace GeckoNet.Common.Packets.Match;

[PacketImplemention(1)]
[MessagePackObject]
public class ClientJoinMatch : IPacket
{
    [Key(0)] public int MatchId { get; set; }
}
