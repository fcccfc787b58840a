/*
 * Defines the packet that proposes a transfer. Its payload is the full TransferMetadata.
 */
namespace GeckoNet.Common.Packets.Transfer.Handshake {
    [PacketImplemention(2)]
    public sealed class TransferRequest : IPacket {
        public TransferMetadata Metadata = new TransferMetadata();

        public TransferRequest() { }

        public TransferRequest(TransferMetadata metadata) {
            // A null argument is replaced with empty metadata, so Write has an object to
            // serialize.
            Metadata = metadata ?? new TransferMetadata();
        }

        public PacketId PacketId {
            get { return PacketId.TransferRequest; }
        }

        public void Write(System.IO.BinaryWriter writer) {
            Metadata.Write(writer);
        }

        public void Read(System.IO.BinaryReader reader) {
            Metadata.Read(reader);
        }
    }
}
