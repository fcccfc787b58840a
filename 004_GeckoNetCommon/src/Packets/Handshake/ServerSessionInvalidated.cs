using MessagePack;

namespace GeckoNet.Common.Packets.Handshake;

[PacketImplemention(1)]
[MessagePackObject]
public class ServerSessionInvalidated(string? reason = null) : IPacket
{
    [Key(0)] public string? Reason { get; set; } = reason;
}
