/*
 * Byte-coded transfer state; Transferring aliases Ongoing, so both equal zero.
 */
namespace GeckoNet.Common.Packets.Transfer;

public enum TransferStatus : byte
{
    Ongoing,
    Complete,
    Aborted,

    Transferring = Ongoing,
}
