/*
 * Client packet with an optional user id, encoded as a presence flag followed by the id only when
 * one is set.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Bell;

[PacketImplemention(5)]
public sealed class ClientRingBell : IPacket
{
    public PacketId PacketId => PacketId.ClientRingBell;
    public int? UserId;


    public void Write(BinaryWriter writer)
    {
        // For example, 42 writes true followed by four bytes, five bytes in total, while null
        // writes only the single false byte.
        if (UserId.HasValue)
        {
            writer.Write(true);
            writer.Write(UserId.Value);
        }
        else
            writer.Write(false);
    }

    public void Read(BinaryReader reader)
    {
        if (reader.ReadBoolean())
            UserId = reader.ReadInt32();
        else
            UserId = null;
    }
}
