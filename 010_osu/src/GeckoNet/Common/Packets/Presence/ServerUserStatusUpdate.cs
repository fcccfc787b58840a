/*
 * Holds one user's presence; a null ClientInformation means offline, which is what Online reports.
 * The binary Write and Read both throw NotSupportedException, so this packet cannot travel through
 * a binary path.
 */
using System;
using System.IO;

namespace GeckoNet.Common.Packets.Presence {
    [PacketImplemention(3)]
    public sealed class ServerUserStatusUpdate : IPacket {
        public int UserId;
        public Data.User.UserClientInformation ClientInformation;

        public bool Online => ClientInformation != null;

        public PacketId PacketId => PacketId.ServerUserStatusUpdate;

        public void Write(BinaryWriter writer) {
            throw new NotSupportedException("ServerUserStatusUpdate is MessagePack-only in this client.");
        }

        public void Read(BinaryReader reader) {
            throw new NotSupportedException("ServerUserStatusUpdate is MessagePack-only in this client.");
        }
    }
}
