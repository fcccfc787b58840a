/*
 * Defines four match packets. The client asks to join a match by id or asks to leave, and the
 * server announces which user joined or left.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Match {
    [PacketImplemention(1)]
    public sealed class ClientJoinMatch : IPacket {
        public int MatchId;

        public PacketId PacketId => PacketId.ClientJoinMatch;

        public void Write(BinaryWriter writer) {
            writer.Write(MatchId);
        }

        public void Read(BinaryReader reader) {
            MatchId = reader.ReadInt32();
        }
    }

    /// <summary>
    /// Carries no payload. Unlike the join request, it names no match id.
    /// </summary>
    [PacketImplemention(1)]
    public sealed class ClientLeaveMatch : IPacket {
        public PacketId PacketId => PacketId.ClientLeaveMatch;
        public void Write(BinaryWriter writer) { }
        public void Read(BinaryReader reader) { }
    }

    [PacketImplemention(1)]
    public sealed class ServerJoinMatch : IPacket {
        /// <summary>
        /// Identifies the user who joined, sent as a single 32-bit integer.
        /// </summary>
        public int UserId;

        public PacketId PacketId => PacketId.ServerJoinMatch;

        public void Write(BinaryWriter writer) {
            writer.Write(UserId);
        }

        public void Read(BinaryReader reader) {
            UserId = reader.ReadInt32();
        }
    }

    [PacketImplemention(1)]
    public sealed class ServerLeaveMatch : IPacket {
        /// <summary>
        /// Uses the same layout as ServerJoinMatch, a single 32-bit user id. Read must stay in step
        /// with Write.
        /// </summary>
        public int UserId;

        public PacketId PacketId => PacketId.ServerLeaveMatch;

        public void Write(BinaryWriter writer) {
            writer.Write(UserId);
        }

        public void Read(BinaryReader reader) {
            UserId = reader.ReadInt32();
        }
    }
}
