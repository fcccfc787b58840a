using System;
using System.Linq;
using GeckoNet.Common;
using GeckoNet.Common.Packets.Transfer;
using GeckoNet.Common.Packets.Transfer.Handshake;
using GeckoNet.Common.Packets.Transfer.Status;
using GeckoNet.Common.Packets.Transfer.Transmission;
using Xunit;

namespace RetroGecko.Tests.GeckoNet;

public class TransferManagerTests
{
    private static byte[] File(int size)
    {
        var data = new byte[size];
        new Random(size).NextBytes(data);
        return data;
    }

    private static TransferMetadata Metadata(int totalSize, TransferType type = TransferType.Cursor, int? initiator = 1) => new()
    {
        TransactionId = 77,
        Type = type,
        Direction = TransferDirection.Push,
        TotalSize = totalSize,
        Filename = "cursor.png",
        InitiatorUserId = initiator,
    };

    private static TransferReplyType ReplyTo(TestPeer peer, TransferMetadata metadata)
    {
        peer.Receive(new TransferRequest(metadata));
        return peer.Sender.Flush().OfType<TransferRequestReply>().Single().Reply;
    }

    [Fact]
    public void FileCrossesTransferManagerInSlices()
    {
        var uploader = new TestPeer(1);
        var receiver = new TestPeer(2);
        byte[] file = File(80000);

        uploader.Manager.RequestTransfer(file, TransferType.Cursor, TransferDirection.Push, "cursor.png", 2);
        var request = Assert.IsType<TransferRequest>(Assert.Single(uploader.Sender.Flush()));
        // the server starts the transfer at both ends, then relays what the uploader sends
        uploader.Receive(new TransferBegin(request.Metadata));
        receiver.Receive(new TransferBegin(request.Metadata));

        int slices = 0;
        for (int i = 0; i < 10 && receiver.Completed.Count == 0; i++)
        {
            uploader.Manager.Update();
            foreach (var packet in uploader.Sender.Flush())
            {
                slices += packet is TransferSlicePacket ? 1 : 0;
                Assert.True(receiver.Manager.HandlePacket(packet));
            }

            receiver.Manager.Update();
            Assert.Empty(receiver.Sender.Flush());
        }

        var transfer = Assert.Single(receiver.Completed);
        Assert.Equal(3, slices);
        Assert.Equal(file, transfer.ToArray());
        Assert.Equal("cursor.png", transfer.Metadata.Filename);
        Assert.Equal(TransferStatus.Complete, transfer.Status);
        uploader.Manager.Update();
        Assert.Empty(uploader.Sender.Flush());
    }

    [Theory]
    [InlineData(TransferType.Cursor, 512 * 1024, TransferReplyType.Accepted)]
    [InlineData(TransferType.Cursor, 512 * 1024 + 1, TransferReplyType.Rejected)]
    [InlineData(TransferType.File, 512 * 1024 + 1, TransferReplyType.Accepted)]
    [InlineData(TransferType.Cursor, -1, TransferReplyType.Rejected)]
    public void RequestsAreHeldToTheSizeLimitOfTheirType(TransferType type, int totalSize, TransferReplyType expected)
    {
        Assert.Equal(expected, ReplyTo(new TestPeer(null), Metadata(totalSize, type)));
    }

    [Fact]
    public void RequestsWithoutInitiatorOrAskingUsToSendAreRejected()
    {
        Assert.Equal(TransferReplyType.Rejected, ReplyTo(new TestPeer(null), Metadata(100, initiator: null)));

        var pull = Metadata(100);
        pull.Direction = TransferDirection.Pull;
        pull.TargetUserId = 5;
        Assert.Equal(TransferReplyType.Rejected, ReplyTo(new TestPeer(5), pull));
    }

    [Fact]
    public void SlicesAreWrittenByOffsetAndBadOnesAreRefused()
    {
        var server = new TestPeer(null);
        byte[] file = File(70000);
        Assert.Equal(TransferReplyType.Accepted, ReplyTo(server, Metadata(file.Length)));

        TransferSlice Slice(int offset, int length) => new(offset, file.Skip(offset).Take(length).ToArray());
        var corrupt = Slice(0, 32768);
        corrupt.Data[5] ^= 0xFF;

        server.Receive(new TransferSlicePacket(77, Slice(65536, 4464)));
        server.Receive(new TransferSlicePacket(77, corrupt));
        var resend = Assert.IsType<TransferRequestSlice>(Assert.Single(server.Sender.Flush()));
        Assert.Equal((77, 0, 32768), (resend.TransactionId, resend.Offset, resend.Length));

        server.Receive(new TransferSlicePacket(77, Slice(0, 32768)));
        server.Receive(new TransferSlicePacket(77, new TransferSlice(69000, new byte[2000])));
        server.Receive(new TransferSlicePacket(77, new TransferSlice(-1, new byte[10])));
        server.Receive(new TransferSlicePacket(78, Slice(32768, 32768)));
        server.Receive(new TransferSlicePacket(77, Slice(32768, 32768)));
        server.Receive(new TransferStatusUpdate(77, TransferStatus.Complete));

        Assert.Equal(file, Assert.Single(server.Completed).ToArray());
        Assert.Empty(server.Sender.Flush());
    }

    [Fact]
    public void BeginOverTheSizeLimitIsIgnored()
    {
        var receiver = new TestPeer(2);
        var metadata = Metadata(512 * 1024 + 1);
        metadata.TargetUserId = 2;

        receiver.Receive(new TransferBegin(metadata));
        receiver.Receive(new TransferSlicePacket(77, new TransferSlice(0, new byte[10])));
        receiver.Receive(new TransferStatusUpdate(77, TransferStatus.Complete));

        Assert.Empty(receiver.Completed);
    }

    [Fact]
    public void AbortedTransfersEndWithoutCompleting()
    {
        var receiver = new TestPeer(null);
        ReplyTo(receiver, Metadata(100));
        receiver.Receive(new TransferStatusUpdate(77, TransferStatus.Aborted));
        receiver.Receive(new TransferSlicePacket(77, new TransferSlice(0, new byte[100])));
        receiver.Receive(new TransferStatusUpdate(77, TransferStatus.Complete));
        Assert.Empty(receiver.Completed);

        var uploader = new TestPeer(1);
        uploader.Manager.RequestTransfer(File(100000), TransferType.Cursor, TransferDirection.Push, "cursor.png", 2);
        var request = (TransferRequest)uploader.Sender.Flush().Single();
        uploader.Receive(new TransferBegin(request.Metadata));
        uploader.Manager.Update();
        uploader.Sender.Flush();

        uploader.Manager.Dispose();
        var abort = Assert.IsType<TransferStatusUpdate>(Assert.Single(uploader.Sender.Flush()));
        Assert.Equal((request.Metadata.TransactionId, TransferStatus.Aborted), (abort.TransactionId, abort.NewStatus));
    }
}
