/*
 * Server packet with the same fields as ClientSharedPosition plus a leading int user id. Its
 * payload is nine bytes, read in the order they are written.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Cursor;
[PacketImplemention(1)]
public sealed class ServerSharedPosition : IPacket {
    public PacketId PacketId => PacketId.ServerSharedPosition;
    public int UserId;
    public short X;
    public short Y;
    public SharedPositionType Type;
    public void Write(BinaryWriter writer) {
        writer.Write(UserId);
        writer.Write(X);
        writer.Write(Y);
        writer.Write((byte) Type);
    }
    public void Read(BinaryReader reader) {
        UserId = reader.ReadInt32();
        X = reader.ReadInt16();
        Y = reader.ReadInt16();
        Type = (SharedPositionType) reader.ReadByte();
    }
}
