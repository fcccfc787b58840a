/*
 * Defines the packet that moves a transfer into the active state. Its wire form is exactly one
 * TransferMetadata, written and read in place.
 */
namespace GeckoNet.Common.Packets.Transfer.Handshake {
    [PacketImplemention(2)]
    public sealed class TransferBegin : IPacket {
        /// <summary>
        /// Read fills this instance in place, so a packet built with the parameterless constructor
        /// already has Metadata ready to receive into.
        /// </summary>
        public TransferMetadata Metadata = new TransferMetadata();

        public TransferBegin() { }

        public TransferBegin(TransferMetadata metadata) {
            Metadata = metadata;
        }

        public PacketId PacketId {
            get { return PacketId.TransferBegin; }
        }

        public void Write(System.IO.BinaryWriter writer) {
            Metadata.Write(writer);
        }

        public void Read(System.IO.BinaryReader reader) {
            Metadata.Read(reader);
        }
    }
}
