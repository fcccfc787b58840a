/*
 * Server packet for a bell ring. It holds an optional sender id (a flag plus an int), a Flip
 * boolean and a 64-bit RingCount, and Read takes them in the same order that Write writes them.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Bell;

[PacketImplemention(5)]
public sealed class ServerBellRung : IPacket
{
    public PacketId PacketId => PacketId.ServerBellRung;

    public int? SenderId;
    public bool Flip;
    public ulong RingCount;

    public void Write(BinaryWriter writer)
    {
        if (SenderId.HasValue)
        {
            writer.Write(true);
            writer.Write(SenderId.Value);
        }
        else
            writer.Write(false);
        
        // Comes after the optional sender, so it sits at byte 1 or byte 5, depending on whether
        // SenderId is set.
        writer.Write(Flip);
        writer.Write(RingCount);
    }

    public void Read(BinaryReader reader)
    {
        if (reader.ReadBoolean())
            SenderId = reader.ReadInt32();
        else
            SenderId = null;

        Flip = reader.ReadBoolean();
        RingCount = reader.ReadUInt64();
    }
}
