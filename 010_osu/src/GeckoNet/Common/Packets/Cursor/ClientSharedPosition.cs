/*
 * Client packet that sends a 16-bit X and Y plus a SharedPositionType byte, five bytes in all.
 * Write and Read use the same field order.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Cursor;

[PacketImplemention(1)]
public sealed class ClientSharedPosition : IPacket {
    public PacketId PacketId => PacketId.ClientSharedPosition;
    public short X;
    public short Y;
    public SharedPositionType Type;
    public void Write(BinaryWriter writer) {
        writer.Write(X);
        writer.Write(Y);
        writer.Write((byte) Type);
    }
    public void Read(BinaryReader reader) {
        X = reader.ReadInt16();
        Y = reader.ReadInt16();
        Type = (SharedPositionType) reader.ReadByte();
    }
    /// <summary>
    /// Returns false for null. Otherwise two packets match when X, Y and Type are all equal,
    /// whatever their references.
    /// </summary>
    public bool Equals(ClientSharedPosition other) {
        if(other == null) {
            return false;
        }
        return X == other.X && Y == other.Y && Type == other.Type;
    }
}
