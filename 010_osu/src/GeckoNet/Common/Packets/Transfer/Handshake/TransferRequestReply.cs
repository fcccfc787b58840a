/*
 * Defines the answer to a transfer request: the transaction id it refers to and a reply code.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Transfer.Handshake {
    [PacketImplemention(2)]
    public sealed class TransferRequestReply : IPacket {
        public int TransactionId;
        public TransferReplyType Reply;

        public TransferRequestReply() { }

        public TransferRequestReply(int transactionId, TransferReplyType reply) {
            TransactionId = transactionId;
            Reply = reply;
        }

        public PacketId PacketId {
            get { return PacketId.TransferRequestReply; }
        }

        public void Write(BinaryWriter writer) {
            writer.Write(TransactionId);
            // Reply is narrowed to one byte, so its values must fit 0 to 255. Read casts the byte
            // straight back, so an unknown byte arrives as an unnamed enum value.
            writer.Write((byte)Reply);
        }

        public void Read(BinaryReader reader) {
            TransactionId = reader.ReadInt32();
            Reply = (TransferReplyType)reader.ReadByte();
        }
    }
}
