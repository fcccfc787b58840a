/*
 * Position and MouseButton0 alias Cursor, so all three serialize as zero.
 */
namespace GeckoNet.Common.Packets.Cursor;

public enum SharedPositionType : byte
{
    Cursor,
    Miss,
    Smoke,

    Position = Cursor,
    MouseButton0 = Cursor,
}
