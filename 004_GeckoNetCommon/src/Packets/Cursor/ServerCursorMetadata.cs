using GeckoNet.Common.Data.Cursor;
using MessagePack;

namespace GeckoNet.Common.Packets.Cursor;

[PacketImplemention(3)]
[MessagePackObject]
public class ServerCursorMetadata : IPacket
{
    [Key(0)] public int UserId { get; set; }
    [Key(1)] public CursorMetadata Metadata { get; set; }
}
