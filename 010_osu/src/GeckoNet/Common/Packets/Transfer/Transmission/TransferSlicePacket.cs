/*
 * Carries one chunk of a transfer: the transaction id, the offset, the length-prefixed data and
 * the length-prefixed Sha1 bytes of that chunk.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Transfer.Transmission {
    [PacketImplemention(2)]
    public sealed class TransferSlicePacket : IPacket {
        public int TransactionId;
        public TransferSlice Slice;

        public TransferSlicePacket() { }

        public TransferSlicePacket(int transactionId, TransferSlice slice) {
            TransactionId = transactionId;
            Slice = slice;
        }

        public PacketId PacketId {
            get { return PacketId.TransferSlicePacket; }
        }

        public void Write(BinaryWriter writer) {
            writer.Write(TransactionId);
            writer.Write(Slice.Offset);

            // A null Data or Sha1 is written as length 0 with no bytes, so the reader gets empty
            // arrays rather than null.
            int dataLength = Slice.Data == null ? 0 : Slice.Data.Length;
            writer.Write(dataLength); // Data length
            if (dataLength > 0) {
                writer.Write(Slice.Data);
            }

            int hashLength = Slice.Sha1 == null ? 0 : Slice.Sha1.Length;
            writer.Write(hashLength); // Hash length
            if (hashLength > 0) {
                writer.Write(Slice.Sha1);
            }
        }

        public void Read(BinaryReader reader) {
            TransactionId = reader.ReadInt32();

            var slice = new TransferSlice();
            slice.Offset = reader.ReadInt32();

            int dataLength = reader.ReadInt32();
            // Lengths outside 0 to 32768 become 0 and give an empty Data array. For example, a
            // declared 40000 leads to no data bytes being read.
            if (dataLength < 0 || dataLength > GeckoNetConstants.MAX_SLICE_SIZE) // never allow more than 32KB per slice packet.
                dataLength = 0;
            // BinaryReader.ReadBytes returns fewer bytes if the stream ends early, so Data can be
            // shorter than dataLength.
            slice.Data = dataLength > 0 ? reader.ReadBytes(dataLength) : new byte[0];

            int hashLength = reader.ReadInt32();
            // Hash lengths are capped at 64 bytes. Any value outside 0 to 64 gives an empty Sha1.
            if (hashLength < 0 || hashLength > 64)
                hashLength = 0;
            slice.Sha1 = hashLength > 0 ? reader.ReadBytes(hashLength) : new byte[0];

            Slice = slice;
        }
    }
}
