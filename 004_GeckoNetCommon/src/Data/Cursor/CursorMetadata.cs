/*
 * MessagePack-serialized cursor options; Default builds a fresh instance per access, scale 1 with
 * default settings.
 */
using MessagePack;

namespace GeckoNet.Common.Data.Cursor;

[MessagePackObject]
public class CursorMetadata
{
    [Key(0)] public float Scale { get; set; }
    
    [Key(1)] public CursorSettings Settings { get; set; }

    public static CursorMetadata Default => new()
    {
        Scale = 1,
        Settings = CursorSettings.Default
    };
}
