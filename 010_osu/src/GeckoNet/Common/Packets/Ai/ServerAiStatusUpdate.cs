/*
 * Server packet that sends one AiStatus value as a single byte.
 */
using System.IO;
using GeckoNet.Common.Data.Ai;

namespace GeckoNet.Common.Packets.Ai;

[PacketImplemention(5)]
public sealed class ServerAiStatusUpdate : IPacket
{
    public PacketId PacketId => PacketId.ServerAiStatusUpdate;
    public AiStatus Status;

    public void Write(BinaryWriter writer)
    {
        // Only values from 0 to 255 survive the byte cast and the round trip.
        writer.Write((byte) Status);
    }

    public void Read(BinaryReader reader)
    {
        // The byte is cast back without any check that it names a defined AiStatus.
        Status = (AiStatus) reader.ReadByte();
    }
}
