/*
 * Server packet that carries only a conversation id. Unlike ServerAiMessageToken it has no text,
 * so its packet id alone is the signal.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Ai;

[PacketImplemention(5)]
public sealed class ServerAiMessageComplete : IPacket
{
    public PacketId PacketId => PacketId.ServerAiMessageComplete;
    
    public int ConversationId;

    public void Write(BinaryWriter writer)
    {
        writer.Write(ConversationId);
    }

    public void Read(BinaryReader reader)
    {
        ConversationId = reader.ReadInt32();
    }
}
