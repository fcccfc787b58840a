using System.Collections.Frozen;
using System.Collections.Generic;
using GeckoNet.Common.Packets.Transfer;

namespace GeckoNet.Common;

public static class GeckoNetConstants
{
    public const int PROTOCOL_VERSION = 5;
    public const int MIN_SUPPORTED_PROTOCOL_VERSION = 1;
    public const int MAX_SLICE_SIZE = 32768;
    public const int MAX_PACKET_SIZE = 61440;
    public const int PORT = 6727;

    public static bool IsProtocolCompatible(int version, bool isServer)
    {
        if (version < MIN_SUPPORTED_PROTOCOL_VERSION)
            return false;
        return true;
    }

    public static readonly FrozenDictionary<TransferType, int> MaxTransferTypeSizes =
        new Dictionary<TransferType, int>
        {
            { TransferType.Cursor, 512 * 1024 },
            { TransferType.File, 100 * 1024 * 1024 },
            { TransferType.Screenshot, 20 * 1024 * 1024 },
            { TransferType.Log, 100 * 1024 * 1024 },
        }.ToFrozenDictionary();
}
