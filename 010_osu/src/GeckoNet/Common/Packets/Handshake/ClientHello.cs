/*
 * Defines the client's opening handshake packet, serialized as client name, protocol version, user
 * id and server domain.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Handshake {
    [PacketImplemention(1)]
    public sealed class ClientHello : IPacket {
        public string ClientName;
        public int ProtocolVersion;
        public int UserId;
        public string ServerDomain;

        public PacketId PacketId => PacketId.ClientHello;

        public void Write(BinaryWriter writer) {
            BinaryUtil.WriteString(writer, ClientName);
            writer.Write(ProtocolVersion);
            writer.Write(UserId);
            BinaryUtil.WriteString(writer, ServerDomain);
        }

        /// <summary>
        /// Read must consume the fields in the same order that Write emits them. Reordering either
        /// side shifts every field that comes after.
        /// </summary>
        public void Read(BinaryReader reader) {
            ClientName = BinaryUtil.ReadString(reader);
            ProtocolVersion = reader.ReadInt32();
            UserId = reader.ReadInt32();
            ServerDomain = BinaryUtil.ReadString(reader);
        }
    }
}
