/*
 * Announces a new status for one transaction id, written as a 32-bit id followed by the status as
 * a single byte.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Transfer.Status {
    [PacketImplemention(2)]
    public sealed class TransferStatusUpdate : IPacket {
        public int TransactionId;
        public TransferStatus NewStatus;

        public TransferStatusUpdate() { }

        public TransferStatusUpdate(int transactionId, TransferStatus newStatus) {
            TransactionId = transactionId;
            NewStatus = newStatus;
        }

        public PacketId PacketId {
            get { return PacketId.TransferStatusUpdate; }
        }

        public void Write(BinaryWriter writer) {
            writer.Write(TransactionId);
            writer.Write((byte)NewStatus);
        }

        public void Read(BinaryReader reader) {
            TransactionId = reader.ReadInt32();
            // The byte is cast back directly, so a value outside the enum's named members arrives
            // as an unnamed status.
            NewStatus = (TransferStatus)reader.ReadByte();
        }
    }
}
