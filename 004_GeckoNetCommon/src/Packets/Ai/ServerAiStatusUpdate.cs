using GeckoNet.Common.Data.Ai;
using MessagePack;

namespace GeckoNet.Common.Packets.Ai;

[PacketImplemention(5)]
[MessagePackObject]
public class ServerAiStatusUpdate : IPacket
{
    [Key(0)] public AiStatus Status { get; set; }
}
