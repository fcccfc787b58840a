using MessagePack;

namespace GeckoNet.Common.Packets.Ai;

[PacketImplemention(5)]
[MessagePackObject]
public class ServerAiMessageToken : IPacket
{
    [Key(0)] public int ConversationId { get; set; }
    [Key(1)] public string? Token { get; set; }
}
