using MessagePack;

namespace GeckoNet.Common.Packets.Cursor;

[PacketImplemention(1)]
[MessagePackObject]
public class ServerSharedPosition : IPacket
{
    [Key(0)] public int UserId { get; set; }
    [Key(1)] public short X { get; set; }
    [Key(2)] public short Y { get; set; }
    [Key(3)] public SharedPositionType Type { get; set; }
}
