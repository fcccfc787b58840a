/*
 * Describes one transfer: its id, content type, direction, declared size, an optional filename,
 * and optional initiator and target user ids. Write and Read serialize these in a fixed order,
 * with a bool ahead of each optional field. SourceUserId and DestinationUserId work out from
 * Direction which of the two users sends and which receives.
 */
using System;
using System.IO;

namespace GeckoNet.Common.Packets.Transfer {
    public sealed class TransferMetadata {
        public int TransactionId;
        public TransferType Type;
        public TransferDirection Direction;
        public int TotalSize;
        public string Filename;

        /// <summary>
        /// The flag gates the id on the wire. When it is false, the id is neither written nor read,
        /// and Read sets the id to 0.
        /// </summary>
        public bool HasInitiatorUserId;
        public int InitiatorUserId;

        public bool HasTargetUserId;
        public int TargetUserId;

        /// <summary>
        /// For Upload, the target is the source and the initiator is the destination; every other
        /// direction reverses this. Example: with initiator 7, target 9 and Upload, the source is 9
        /// and the destination is 7. A missing flag yields null.
        /// </summary>
        public int? SourceUserId =>
            Direction == TransferDirection.Upload
                ? (HasTargetUserId ? TargetUserId : (int?)null)
                : (HasInitiatorUserId ? InitiatorUserId : (int?)null);

        public int? DestinationUserId =>
            Direction == TransferDirection.Upload
                ? (HasInitiatorUserId ? InitiatorUserId : (int?)null)
                : (HasTargetUserId ? TargetUserId : (int?)null);

        public void Write(BinaryWriter writer) {
            writer.Write(TransactionId);
            // Type and Direction are each narrowed to one byte, so Read must take them back as
            // single bytes in this order.
            writer.Write((byte)Type);
            writer.Write((byte)Direction);
            writer.Write(TotalSize);

            bool hasFilename = Filename != null;
            writer.Write(hasFilename);
            if (hasFilename) {
                BinaryUtil.WriteString(writer, Filename);
            }

            writer.Write(HasInitiatorUserId);
            if (HasInitiatorUserId) {
                writer.Write(InitiatorUserId);
            }

            writer.Write(HasTargetUserId);
            if (HasTargetUserId) {
                writer.Write(TargetUserId);
            }
        }

        public void Read(BinaryReader reader) {
            TransactionId = reader.ReadInt32();
            Type = (TransferType)reader.ReadByte();
            Direction = (TransferDirection)reader.ReadByte();
            TotalSize = reader.ReadInt32();

            bool hasFilename = reader.ReadBoolean();
            Filename = hasFilename ? BinaryUtil.ReadString(reader) : null;

            HasInitiatorUserId = reader.ReadBoolean();
            // Ids that are absent are zeroed, so a reused instance carries no earlier value.
            InitiatorUserId = HasInitiatorUserId ? reader.ReadInt32() : 0;

            HasTargetUserId = reader.ReadBoolean();
            TargetUserId = HasTargetUserId ? reader.ReadInt32() : 0;
        }
    }
}
