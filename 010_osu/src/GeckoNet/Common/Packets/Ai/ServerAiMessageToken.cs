/*
 * Server packet that carries one piece of text for a conversation id. It is serialized as the int,
 * then the string through BinaryUtil.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Ai;

[PacketImplemention(5)]
public sealed class ServerAiMessageToken : IPacket
{
	public PacketId PacketId => PacketId.ServerAiMessageToken;
	public int ConversationId;

	/// <summary>
	/// Starts empty rather than null, so it holds text before any assignment or Read.
	/// </summary>
	public string Token = string.Empty;


	public void Write(BinaryWriter writer)
	{
		writer.Write(ConversationId);
		BinaryUtil.WriteString(writer,Token);
	}

	public void Read(BinaryReader reader)
	{
		ConversationId = reader.ReadInt32();
		Token = BinaryUtil.ReadString(reader);
	}
}
