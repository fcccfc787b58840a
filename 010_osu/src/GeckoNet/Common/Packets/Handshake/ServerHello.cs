/*
 * Defines the server's handshake reply, which carries its name, protocol version and session id.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Handshake {
    [PacketImplemention(1)]
    public sealed class ServerHello : IPacket {
        public string ServerName;
        public int ProtocolVersion;
        public int SessionId;

        public PacketId PacketId => PacketId.ServerHello;

        public void Write(BinaryWriter writer) {
            BinaryUtil.WriteString(writer, ServerName);
            writer.Write(ProtocolVersion);
            writer.Write(SessionId);
        }

        /// <summary>
        /// The field order mirrors Write: one string, then two 32-bit integers, which take eight
        /// bytes after the string.
        /// </summary>
        public void Read(BinaryReader reader) {
            ServerName = BinaryUtil.ReadString(reader);
            ProtocolVersion = reader.ReadInt32();
            SessionId = reader.ReadInt32();
        }
    }
}
