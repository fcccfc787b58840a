/*
 * Four distinct byte values; aliases reuse them, so Cursor and CustomAsset both equal SkinCursor.
 */
namespace GeckoNet.Common.Packets.Transfer;

public enum TransferType : byte
{
    SkinCursor,
    BeatmapPackage,
    BeatmapFile,
    SkinPackage,

    Cursor = SkinCursor,
    File = BeatmapPackage,
    Screenshot = BeatmapFile,
    Log = SkinPackage,
    CustomAsset = SkinCursor,
}
