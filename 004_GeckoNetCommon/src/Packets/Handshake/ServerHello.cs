using MessagePack;

namespace GeckoNet.Common.Packets.Handshake;

[PacketImplemention(1)]
[MessagePackObject]
public class ServerHello : IPacket
{
    [Key(0)] public string ServerName { get; set; } = string.Empty;
    [Key(1)] public int ProtocolVersion { get; set; }
    [Key(2)] public int SessionId { get; set; }
}
