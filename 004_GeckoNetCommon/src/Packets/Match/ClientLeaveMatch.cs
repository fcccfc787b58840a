using MessagePack;

namespace GeckoNet.Common.Packets.Match;

[PacketImplemention(1)]
[MessagePackObject]
public class ClientLeaveMatch : IPacket;
