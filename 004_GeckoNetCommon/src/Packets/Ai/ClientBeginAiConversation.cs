using MessagePack;

namespace GeckoNet.Common.Packets.Ai;

[PacketImplemention(5)]
[MessagePackObject]
public class ClientBeginAiConversation : IPacket;
