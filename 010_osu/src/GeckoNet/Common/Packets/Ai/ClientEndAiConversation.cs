/*
 * Client packet whose only payload is a conversation id, written as one 32-bit int. Read takes
 * exactly the four bytes that Write produces.
 */
using System.IO;
using GeckoNet.Common.Data.Ai;

namespace GeckoNet.Common.Packets.Ai;

[PacketImplemention(5)]
public sealed class ClientEndAiConversation : IPacket
{
    public PacketId PacketId => PacketId.ClientEndAiConversation;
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
