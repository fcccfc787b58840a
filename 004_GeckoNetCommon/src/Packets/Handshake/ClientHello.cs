using MessagePack;

namespace GeckoNet.Common.Packets.Handshake;

[PacketImplemention(1)]
[MessagePackObject]
public class ClientHello : IPacket
{
    [Key(0)] public string ClientName { get; set; }
    [Key(1)] public int ProtocolVersion { get; set; }
    [Key(2)] public int UserId { get; set; }
    [Key(3)] public string ServerDomain { get; set; }
}
