using System;
using System.Collections.Generic;
using System.Linq;
using GeckoNet.Common.Packets.Transfer;
using GeckoNet.Common.Packets.Transfer.Handshake;
using GeckoNet.Common.Packets.Transfer.Status;
using GeckoNet.Common.Packets.Transfer.Transmission;

namespace GeckoNet.Common.Transfer;

public class TransferManager(GeckoNetSender sender) : IDisposable
{
    private readonly List<GeckoNetTransfer> _activeTransfers = [];
    private readonly List<GeckoNetTransfer> _queuedTransfers = [];
    protected readonly GeckoNetSender Sender = sender;
    public required int? UserId { protected get; init; }
    public EventHandler<GeckoNetTransfer>? CompletedTransfer;

    private GeckoNetTransfer? GetActiveTransferById(int transactionId)
    {
        lock (_activeTransfers)
            return _activeTransfers.FirstOrDefault(t => t.Id == transactionId);
    }

    private GeckoNetTransfer? GetQueuedTransferById(int transactionId)
    {
        var transfer = _queuedTransfers.FirstOrDefault(t => t.Id == transactionId);

        if (transfer != null)
            _queuedTransfers.Remove(transfer);
        return transfer;
    }

    public bool HandlePacket(IPacket packet)
    {
        switch (packet)
        {
            case TransferRequest request:
                HandleIncomingRequest(request);
                return true;
            case TransferBegin begin:
                HandleIncomingBegin(begin);
                return true;
            case TransferSlicePacket slice:
                HandleIncomingSlice(slice);
                return true;
            case TransferStatusUpdate status:
                HandleStatusUpdate(status);
                return true;
            default:
                return false;
        }
    }

    public void RequestTransfer(
        byte[] data,
        TransferType type,
        TransferDirection direction,
        string filename,
        int? targetUserId)
    {
        var metadata = new TransferMetadata
        {
            TransactionId = Random.Shared.Next(int.MinValue, int.MaxValue),
            Type = type,
            Direction = direction,
            Filename = filename,
            TotalSize = data.Length,
            TargetUserId = targetUserId,
            InitiatorUserId = UserId,
        };
        var transfer = new GeckoNetTransfer(this, metadata);
        transfer.Initialize(data);
        EnqueueTransfer(transfer);
        Sender.Send(new TransferRequest(metadata));
    }

    public void Update()
    {
        lock (_activeTransfers)
        {
            foreach (var activeTransfer in _activeTransfers)
            {
                if (activeTransfer.Metadata.DestinationUserId != UserId)
                {
                    var slice = activeTransfer.ReadSliceSequential();
                    Sender.Send(new TransferSlicePacket(activeTransfer.Id, slice));

                    if (activeTransfer.IsComplete)
                    {
                        activeTransfer.Status = TransferStatus.Complete;
                        Sender.Send(new TransferStatusUpdate(activeTransfer.Id, TransferStatus.Complete));
                    }
                }
            }

            _activeTransfers.RemoveAll(t => t.Metadata.DestinationUserId != UserId && t.IsComplete);
        }
    }

    private void HandleStatusUpdate(TransferStatusUpdate update)
    {
        var transfer = GetActiveTransferById(update.TransactionId);

        if (transfer == null)
            return;
        transfer.Status = update.NewStatus;

        if (transfer.Status != TransferStatus.Transferring)
            lock (_activeTransfers)
                _activeTransfers.Remove(transfer);

        if (transfer.Status == TransferStatus.Complete)
            CompletedTransfer?.Invoke(this, transfer);
    }

    protected void AddActiveTransfer(GeckoNetTransfer transfer)
    {
        lock (_activeTransfers)
            _activeTransfers.Add(transfer);
    }

    protected void EnqueueTransfer(GeckoNetTransfer transfer)
    {
        _queuedTransfers.Add(transfer);
    }

    private static bool IsWithinSizeLimit(TransferMetadata metadata) =>
        metadata.TotalSize >= 0
        && GeckoNetConstants.MaxTransferTypeSizes.TryGetValue(metadata.Type, out var maxSize)
        && metadata.TotalSize <= maxSize;

    protected virtual void HandleIncomingRequest(TransferRequest request)
    {
        if (!IsWithinSizeLimit(request.Metadata))
        {
            Sender.Send(new TransferRequestReply(request.Metadata.TransactionId, TransferReplyType.Rejected));
            return;
        }

        var transfer = new GeckoNetTransfer(this, request.Metadata);
        var uploading = request.Metadata.SourceUserId == UserId;

        if (!HandleNewIncomingTransfer(transfer, uploading))
        {
            Sender.Send(new TransferRequestReply(request.Metadata.TransactionId, TransferReplyType.Rejected));
            return;
        }

        AddActiveTransfer(transfer);
        Sender.Send(new TransferRequestReply(request.Metadata.TransactionId, TransferReplyType.Accepted));

        if (uploading)
            Sender.Send(new TransferMetadataUpdate(request.Metadata));
    }

    protected virtual bool HandleNewIncomingTransfer(GeckoNetTransfer transfer, bool uploading)
    {
        return !uploading && transfer.Metadata.InitiatorUserId.HasValue;
    }

    private void HandleIncomingBegin(TransferBegin begin)
    {
        var activeTransfer = GetQueuedTransferById(begin.Metadata.TransactionId);

        if (activeTransfer == null)
        {
            if (!IsWithinSizeLimit(begin.Metadata))
                return;
            activeTransfer = new GeckoNetTransfer(this, begin.Metadata);
        }

        AddActiveTransfer(activeTransfer);
    }

    private void HandleIncomingSlice(TransferSlicePacket slice)
    {
        var transfer = GetActiveTransferById(slice.TransactionId);

        if (transfer == null)
            return;

        if (!slice.Slice.IsValid())
        {
            Sender.Send(new TransferRequestSlice(transfer.Id, slice.Slice));
            return;
        }

        if (slice.Slice.Offset < 0
            || (long)slice.Slice.Offset + slice.Slice.Data.Length > transfer.Metadata.TotalSize)
            return;

        transfer.WriteSlice(slice.Slice);
    }

    public void Dispose()
    {
        lock (_activeTransfers)
        {
            foreach (var transfer in _activeTransfers)
                Sender.Send(new TransferStatusUpdate(transfer.Id, TransferStatus.Aborted));
            _activeTransfers.Clear();
        }

        GC.SuppressFinalize(this);
    }
}
