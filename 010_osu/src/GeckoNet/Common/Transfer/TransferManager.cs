/*
 * Tracks the transfers of one connection in two lists. Queued transfers are created locally by
 * RequestTransfer and wait for a TransferBegin; active transfers move slices. HandlePacket routes
 * each incoming transfer packet to its handler. Update, called repeatedly, pushes one sequential
 * slice for each active transfer that this side is not receiving, then drops finished ones. Status
 * updates remove ended transfers and raise CompletedTransfer when a transfer completes, and
 * Dispose reports every remaining active transfer as failed.
 */
using System;
using System.Collections.Generic;
using GeckoNet.Common.Packets;
using GeckoNet.Common.Packets.Transfer;
using GeckoNet.Common.Packets.Transfer.Handshake;
using GeckoNet.Common.Packets.Transfer.Transmission;
using GeckoNet.Common.Packets.Transfer.Status;
using osu.Helpers;

namespace GeckoNet.Common.Transfer {
    public class TransferManager : IDisposable {
        protected readonly GeckoNetSender Sender;

        /// <summary>
        /// Active transfers move slices, while queued ones wait for a TransferBegin. Apart from
        /// Dispose, a transfer leaves the queue only through GetQueuedTransferById.
        /// </summary>
        private readonly List<GeckoNetTransfer> _activeTransfers = new List<GeckoNetTransfer>();
        private readonly List<GeckoNetTransfer> _queuedTransfers = new List<GeckoNetTransfer>();

        /// <summary>
        /// This identity decides whether this side is a transfer's destination. While HasUserId is
        /// false, RequestTransfer records no initiator, and Update sends slices for every active
        /// transfer.
        /// </summary>
        public bool HasUserId;
        public int UserId;

        public TransferManager(GeckoNetSender sender) {
            Sender = sender;
        }

        public GeckoNetTransfer GetActiveTransferById(int transactionId) {
            for (int i = 0; i < _activeTransfers.Count; i++) {
                if (_activeTransfers[i].Id == transactionId)
                    return _activeTransfers[i];
            }
            return null;
        }

        /// <summary>
        /// Unlike the active lookup, this removes the match from the queue before returning it, so
        /// a second call with the same id returns null.
        /// </summary>
        public GeckoNetTransfer GetQueuedTransferById(int transactionId) {
            for (int i = 0; i < _queuedTransfers.Count; i++) {
                if (_queuedTransfers[i].Id == transactionId) {
                    GeckoNetTransfer transfer = _queuedTransfers[i];
                    _queuedTransfers.RemoveAt(i);
                    return transfer;
                }
            }
            return null;
        }

        protected void AddActiveTransfer(GeckoNetTransfer transfer) {
            _activeTransfers.Add(transfer);
        }

        /// <summary>
        /// Types missing from the table have a limit of 0, so only a size of 0 passes for them. A
        /// negative size always fails.
        /// </summary>
        private static bool IsTotalSizeWithinLimit(TransferType type, int totalSize) {
            return totalSize >= 0 && totalSize <= GeckoNetConstants.GetMaxTransferTypeSize(type);
        }

        /// <summary>
        /// Follows the same rule as TransferMetadata.DestinationUserId: for Upload the initiator
        /// receives, otherwise the target does. Returns false when metadata is null or the needed
        /// id is absent.
        /// </summary>
        private bool TryGetDestinationUserId(TransferMetadata m, out int destUserId) {
            destUserId = 0;
            if (m == null) return false;
            if (m.Direction == TransferDirection.Upload) {
                if (!m.HasInitiatorUserId)
                    return false;
                destUserId = m.InitiatorUserId;
                return true;
            } else {
                if (!m.HasTargetUserId)
                    return false;
                destUserId = m.TargetUserId;
                return true;
            }
        }

        /// <summary>
        /// Returns true when the packet is a transfer packet handled here and false for any other
        /// type. A TransferRequestReply is claimed with no further action.
        /// </summary>
        public bool HandlePacket(IPacket packet) {
            if (packet is TransferRequest readyPacket) {
                HandleIncomingRequest(readyPacket);
                return true;
            } else if (packet is TransferRequestReply spcPacket) {
                return true;
            } else if (packet is TransferBegin spcfPacket) {
                HandleIncomingBegin(spcfPacket);
                return true;
            } else if (packet is TransferSlicePacket spPacket) {
                HandleIncomingSlice(spPacket);
                return true;
            } else if (packet is TransferRequestSlice srPacket) {
                HandleIncomingRequestSlice(srPacket);
                return true;
            } else if (packet is TransferStatusUpdate suPacket) {
                HandleStatusUpdate(suPacket);
                return true;
            } else if (packet is TransferMetadataUpdate metaPacket) {
                HandleIncomingMetadataUpdate(metaPacket);
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Queues a locally built transfer and announces it with a TransferRequest. It becomes
        /// active only when a TransferBegin with the same id arrives. Null data becomes an empty
        /// array, which makes TotalSize 0.
        /// </summary>
        public void RequestTransfer(byte[] data, TransferType type, TransferDirection direction, string filenameOrNull, int? targetUserIdOrNull = null) {
            if (data == null) { data = new byte[0]; }

            TransferMetadata metadata = new TransferMetadata();
            // The transaction id is drawn at random. It is the key that every later packet and
            // lookup uses to find this transfer.
            metadata.TransactionId = RNG.Next(int.MinValue, int.MaxValue);
            metadata.Type = type;
            metadata.Direction = direction;
            metadata.TotalSize = data.Length;
            metadata.Filename = filenameOrNull;

            if (HasUserId) {
                metadata.HasInitiatorUserId = true;
                metadata.InitiatorUserId = UserId;
            }
            if (targetUserIdOrNull.HasValue) {
                metadata.HasTargetUserId = true;
                metadata.TargetUserId = targetUserIdOrNull.Value;
            }

            GeckoNetTransfer transfer = new GeckoNetTransfer(this, metadata);
            // The payload is handed to the transfer here, before queuing, so it is already held
            // when a TransferBegin promotes the transfer to active.
            transfer.Initialize(data);
            _queuedTransfers.Add(transfer);

            Sender.Send(new TransferRequest(metadata));
        }

        public delegate void TransferCompletedEventHandler(object sender, GeckoNetTransfer transfer);
        public event TransferCompletedEventHandler CompletedTransfer;
        /// <summary>
        /// Runs two passes. The first sends one slice for each active transfer and reports
        /// completion. The second walks backwards so that RemoveAt does not skip the entry after a
        /// removed one.
        /// </summary>
        public void Update() {
            for (int i = 0; i < _activeTransfers.Count; i++) {
                GeckoNetTransfer transfer = _activeTransfers[i];
                // A transfer whose destination is this user is incoming. It is skipped here and
                // filled by HandleIncomingSlice instead.
                if (HasUserId && TryGetDestinationUserId(transfer.Metadata, out int destUserId) && destUserId == UserId)
                    continue;

                TransferSlice slice = transfer.ReadSliceSequential();
                Sender.Send(new TransferSlicePacket(transfer.Id, slice));

                // Once the final slice has been sent, Status is set locally and Complete is sent
                // to the peer.
                if (transfer.IsComplete) {
                    transfer.Status = TransferStatus.Complete;
                    Sender.Send(new TransferStatusUpdate(transfer.Id, TransferStatus.Complete));
                }
            }
            for (int i = _activeTransfers.Count - 1; i >= 0; i--) {
                GeckoNetTransfer transfer = _activeTransfers[i];
                bool keep = false;

                // Incoming transfers are kept even when IsComplete is true. They leave the list
                // only through a status update or Dispose.
                if (HasUserId && TryGetDestinationUserId(transfer.Metadata, out int destUserId) && destUserId == UserId)
                    keep = true;

                if (!keep && transfer.IsComplete)
                    _activeTransfers.RemoveAt(i);
            }
        }

        /// <summary>
        /// Accepts any request whose size fits its type's limit: the transfer becomes active at
        /// once and an Accepted reply is sent. A size that is too large or negative is dropped with
        /// no reply.
        /// </summary>
        protected virtual void HandleIncomingRequest(TransferRequest request) {
            if (request.Metadata == null || !IsTotalSizeWithinLimit(request.Metadata.Type, request.Metadata.TotalSize))
                return;

            GeckoNetTransfer transfer = new GeckoNetTransfer(this, request.Metadata);
            AddActiveTransfer(transfer);
            Sender.Send(new TransferRequestReply(request.Metadata.TransactionId, TransferReplyType.Accepted));

            // When this user is the source, the metadata is sent back as a TransferMetadataUpdate
            // after the reply.
            bool isSender = HasUserId
                         && request.Metadata != null
                         && request.Metadata.SourceUserId.HasValue
                         && request.Metadata.SourceUserId.Value == UserId;

            if (isSender) {
                Sender.Send(new TransferMetadataUpdate(request.Metadata));
            }
        }

        /// <summary>
        /// A queued transfer with the same id, one this side requested and which already holds its
        /// data, is promoted to active. Otherwise a new transfer is built from the received
        /// metadata, but only if its size passes the limit check.
        /// </summary>
        private void HandleIncomingBegin(TransferBegin begin) {
            GeckoNetTransfer transfer = GetQueuedTransferById(begin.Metadata.TransactionId);
            if (transfer == null) {
                if (!IsTotalSizeWithinLimit(begin.Metadata.Type, begin.Metadata.TotalSize))
                    return;
                transfer = new GeckoNetTransfer(this, begin.Metadata);
            }
            AddActiveTransfer(transfer);
        }

        private void HandleIncomingSlice(TransferSlicePacket slice) {
            GeckoNetTransfer transfer = GetActiveTransferById(slice.TransactionId);
            if (transfer == null)
                return;

            // A slice that fails IsValid is not written. The same range is requested again through
            // a TransferRequestSlice.
            if (!slice.Slice.IsValid()) {
                Sender.Send(new TransferRequestSlice(transfer.Id, slice.Slice));
                return;
            }

            transfer.WriteSlice(slice.Slice);
        }

        private void HandleIncomingRequestSlice(TransferRequestSlice request) {
            GeckoNetTransfer transfer = GetActiveTransferById(request.TransactionId);
            if (transfer == null)
                return;

            // Don't answer our own request
            if (HasUserId && TryGetDestinationUserId(transfer.Metadata, out int destUserId) && destUserId == UserId)
                return;

            // This equals GeckoNetConstants.MAX_SLICE_SIZE. Clamping to it keeps the reply within
            // what TransferSlicePacket.Read accepts; for example, a request for 50000 bytes is
            // served as 32768.
            const int MAX_SLICE_LENGTH = 32 * 1024; // 32KB
            int length = request.Length;
            if (length < 0) length = 0;
            if (length > MAX_SLICE_LENGTH)
                length = MAX_SLICE_LENGTH;

            TransferSlice slice = transfer.ReadSlice(request.Offset, length);
            Sender.Send(new TransferSlicePacket(transfer.Id, slice));
        }

        /// <summary>
        /// Any status other than Transfer ends tracking and removes the transfer from the active
        /// list. Only Complete raises CompletedTransfer, and it does so after the removal.
        /// </summary>
        private void HandleStatusUpdate(TransferStatusUpdate update) {
            GeckoNetTransfer transfer = GetActiveTransferById(update.TransactionId);
            if (transfer == null)
                return;

            transfer.Status = update.NewStatus;
            if (transfer.Status != TransferStatus.Transfer)
                _activeTransfers.Remove(transfer);

            if (transfer.Status == TransferStatus.Complete && CompletedTransfer != null)
                CompletedTransfer(this, transfer);
        }

        /// <summary>
        /// Looks in the active list first, then in the queue. Find leaves a queued transfer in
        /// place, unlike GetQueuedTransferById. A size above the type's limit discards the whole
        /// update, filename included.
        /// </summary>
        private void HandleIncomingMetadataUpdate(TransferMetadataUpdate upd) {
            GeckoNetTransfer transfer =
                GetActiveTransferById(upd.TransactionId) ?? _queuedTransfers.Find(t => t.Id == upd.TransactionId);

            if (transfer == null)
                return;
            if (!IsTotalSizeWithinLimit(transfer.Metadata.Type, upd.TotalSize))
                return;
            transfer.Metadata.TotalSize = upd.TotalSize;
            transfer.Metadata.Filename = upd.Filename;
        }

        /// <summary>
        /// Sends Failed for each active transfer before clearing both lists. Queued transfers are
        /// dropped without any notice to the peer.
        /// </summary>
        public void Dispose() {
            for (int i = 0; i < _activeTransfers.Count; i++) {
                GeckoNetTransfer transfer = _activeTransfers[i];
                Sender.Send(new TransferStatusUpdate(transfer.Id, TransferStatus.Failed));
            }

            _activeTransfers.Clear();
            _queuedTransfers.Clear();
            GC.SuppressFinalize(this);
        }
    }
}
