/*
 * Holds the protocol's shared limits and a per-type size cap table that is built once, when the
 * class is first used. GetMaxTransferTypeSize returns 0 for any type missing from the table, so a
 * size check against it rejects every nonzero size for that type.
 */
using System.Collections.Generic;
using GeckoNet.Common.Packets.Transfer;

namespace GeckoNet.Common.Packets {
    public static class GeckoNetConstants {
        public const int PROTOCOL_VERSION = 5;
        public const int MIN_SUPPORTED_PROTOCOL_VERSION = 1;

        /// <summary>
        /// The slice cap is 32768 bytes. Slice packets and slice requests clamp, reject or zero any
        /// length above it.
        /// </summary>
        public const int MAX_SLICE_SIZE = 32 * 1024;
        public const int MAX_PACKET_SIZE = 60 * 1024;

        public const int PORT = 6727;

        private static readonly Dictionary<TransferType, int> _maxTransferTypeSizes = CreateMaxTransferTypeSizes();

        private static Dictionary<TransferType, int> CreateMaxTransferTypeSizes() {
            return new Dictionary<TransferType, int> {
                { TransferType.Image, 512 * 1024 },
                { TransferType.Beatmap, 100 * 1024 * 1024 },
                { TransferType.GameplayReplay, 20 * 1024 * 1024 },
                { TransferType.Miscellaneous, 100 * 1024 * 1024 },
            };
        }

        public static int GetMaxTransferTypeSize(TransferType type) {
            if (_maxTransferTypeSizes.TryGetValue(type, out var value))
                return value;
            return 0;
        }
    }
}
