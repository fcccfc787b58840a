using MessagePack;

namespace GeckoNet.Common.Packets.Ai;

[PacketImplemention(5)]
[MessagePackObject]
public class ServerAiMessageComplete : IPacket
{
    [Key(0)] public int ConversationId { get; set; }
}
