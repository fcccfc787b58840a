using GeckoNet.Common.Data.Cursor;
using MessagePack;

namespace GeckoNet.Common.Packets.Cursor;

[MessagePackObject]
[PacketImplemention(3)]
public class ClientCursorMetadata(CursorMetadata metadata) : IPacket
{
    [Key(0)] public CursorMetadata Metadata { get; set; } = metadata;
}
