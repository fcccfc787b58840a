/*
 * Defines a packet telling the client that its session has ended, with an optional reason string.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Handshake {
    [PacketImplemention(1)]
    public sealed class ServerSessionInvalidated : IPacket {
        public string Reason;

        public ServerSessionInvalidated() {
        }

        public ServerSessionInvalidated(string reason) {
            Reason = reason;
        }

        public PacketId PacketId {
            get { return PacketId.ServerSessionInvalidated; }
        }

        public void Write(BinaryWriter writer) {
            // A leading bool marks whether a reason follows. This lets a null Reason arrive as
            // null rather than as an empty string.
            bool hasReason = Reason != null;
            writer.Write(hasReason);
            if (hasReason) {
                BinaryUtil.WriteString(writer, Reason);
            }
        }

        public void Read(BinaryReader reader) {
            // When the flag is false, Reason is reset to null, so a reused instance keeps no
            // earlier text.
            if (reader.ReadBoolean()) {
                Reason = BinaryUtil.ReadString(reader);
            } else {
                Reason = null;
            }
        }
    }
}
