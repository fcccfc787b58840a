using MessagePack;

namespace GeckoNet.Common.Packets.Ping;

[PacketImplemention(1)]
[MessagePackObject]
public class ServerPing : IPacket;
