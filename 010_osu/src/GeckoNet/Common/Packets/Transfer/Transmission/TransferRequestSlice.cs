/*
 * Asks the peer to send a byte range of one transaction, written as id, offset and length in three
 * 32-bit integers.
 */
using System;
using System.IO;

namespace GeckoNet.Common.Packets.Transfer.Transmission {
    [PacketImplemention(2)]
    public sealed class TransferRequestSlice : IPacket {
        public int TransactionId;
        public int Offset;
        public int Length;

        public TransferRequestSlice() { }

        public TransferRequestSlice(int transactionId, TransferSlice slice)
            : this(transactionId, slice.Offset, slice.Data?.Length ?? 0) {
        }

        public TransferRequestSlice(int transactionId, int offset, int length) {
            TransactionId = transactionId;
            Offset = offset;
            Length = length;

            // The check runs after the fields are assigned, so construction throws for any length
            // above 32768. The slice overload passes the slice's data length, or 0 when Data is
            // null.
            if (length > GeckoNetConstants.MAX_SLICE_SIZE)
                throw new Exception("Cannot request a slice larger than " + GeckoNetConstants.MAX_SLICE_SIZE + " bytes.");
        }

        public PacketId PacketId {
            get { return PacketId.TransferRequestSlice; }
        }

        public void Write(BinaryWriter writer) {
            writer.Write(TransactionId);
            writer.Write(Offset);
            writer.Write(Length);
        }

        public void Read(BinaryReader reader) {
            TransactionId = reader.ReadInt32();
            Offset = reader.ReadInt32();
            Length = reader.ReadInt32();
            // A received length that is negative or above the cap becomes 0 rather than throwing.
            // Offset is not range-checked here.
            if (Length < 0 || Length > GeckoNetConstants.MAX_SLICE_SIZE)
                Length = 0;
        }
    }
}
