/*
 * Byte-sized three-state status; Unknown, value zero, is the default of unset fields.
 */
namespace GeckoNet.Common.Data.Ai;

public enum AiStatus : byte
{
    Unknown,
    Offline,
    Online
}
