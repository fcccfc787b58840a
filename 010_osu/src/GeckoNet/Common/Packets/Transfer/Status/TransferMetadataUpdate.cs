/*
 * Carries a revised total size and filename for an existing transaction id. The values are either
 * copied from a TransferMetadata or read off the wire.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Transfer.Status {
    [PacketImplemention(3)]
    public class TransferMetadataUpdate : IPacket {
        public int TransactionId;
        public int TotalSize;
        public string Filename;

        public TransferMetadataUpdate() { }

        /// <summary>
        /// Copies only the id, size and filename. The type, direction and user ids are not part of
        /// this packet.
        /// </summary>
        public TransferMetadataUpdate(TransferMetadata metadata) {
            TransactionId = metadata.TransactionId;
            TotalSize = metadata.TotalSize;
            Filename = metadata.Filename;
        }

        public PacketId PacketId {
            get { return PacketId.TransferMetadataUpdate; }
        }

        public void Write(BinaryWriter writer) {
            writer.Write(TransactionId);
            writer.Write(TotalSize);
            // The presence flag lets a null Filename arrive as null. When the flag is false, Read
            // resets Filename to null, so a reused instance drops its old name.
            writer.Write(Filename != null);
            if (Filename != null) {
                BinaryUtil.WriteString(writer, Filename);
            }
        }

        public void Read(BinaryReader reader) {
            TransactionId = reader.ReadInt32();
            TotalSize = reader.ReadInt32();
            bool hasFilename = reader.ReadBoolean();
            Filename = hasFilename ? BinaryUtil.ReadString(reader) : null;
        }
    }
}
