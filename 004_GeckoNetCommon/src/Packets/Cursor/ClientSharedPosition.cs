using MessagePack;

namespace GeckoNet.Common.Packets.Cursor;

[PacketImplemention(1)]
[MessagePackObject]
public class ClientSharedPosition : IPacket
{
    [Key(0)] public short X { get; set; }
    [Key(1)] public short Y { get; set; }
    [Key(2)] public SharedPositionType Type { get; set; }

    public bool Equals(ClientSharedPosition? other)
    {
        if (other == null)
            return false;
        return X == other.X && Y == other.Y;
    }
}
