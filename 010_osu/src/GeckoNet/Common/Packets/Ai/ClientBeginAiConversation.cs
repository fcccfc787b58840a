/*
 * Client packet with no payload. Its packet id is the whole message, so Write and Read handle no
 * bytes.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Ai;

[PacketImplemention(5)]
public sealed class ClientBeginAiConversation : IPacket
{
    public PacketId PacketId => PacketId.ClientBeginAiConversation;

    public void Write(BinaryWriter writer)
    {
    }

    public void Read(BinaryReader reader)
    {
    }
    
}
