using GeckoNet.Common.Data.User;
using MessagePack;

namespace GeckoNet.Common.Packets.Presence;

[MessagePackObject]
[PacketImplemention(3)]
public class ServerUserStatusUpdate : IPacket
{
    [Key(0)] public int UserId { get; set; }
    [Key(1)] public UserClientInformation? ClientInformation { get; set; }
    [IgnoreMember] public bool Online => ClientInformation != null;
}
