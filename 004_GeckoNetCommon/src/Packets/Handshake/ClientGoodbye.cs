using MessagePack;

namespace GeckoNet.Common.Packets.Handshake;

[PacketImplemention(2)]
[MessagePackObject]
public class ClientGoodbye : IPacket;
