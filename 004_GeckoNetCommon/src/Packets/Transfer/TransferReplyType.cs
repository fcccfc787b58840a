/*
 * Byte-coded transfer reply outcome; Accepted is value zero, the default.
 */
namespace GeckoNet.Common.Packets.Transfer;

public enum TransferReplyType : byte
{
    Accepted,
    Rejected,
    Timeout,
    TooBig,
    ClientIncompatible
}
