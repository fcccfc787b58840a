/*
 * Client packet that carries a message text for a conversation id. It is serialized as the int
 * first, then the string through BinaryUtil.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Ai;

[PacketImplemention(5)]
public sealed class ClientAiMessage : IPacket
{
    public PacketId PacketId => PacketId.ClientAiMessage;
    public int ConversationId;
    /// <summary>
    /// Starts empty rather than null, so it holds text before any assignment or Read.
    /// </summary>
    public string Message = string.Empty;


    public void Write(BinaryWriter writer)
    {
        writer.Write(ConversationId);
        BinaryUtil.WriteString(writer,Message);
    }

    public void Read(BinaryReader reader)
    {
        ConversationId = reader.ReadInt32();
        Message = BinaryUtil.ReadString(reader);
    }
}
