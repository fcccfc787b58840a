/*
 * Pairs a cursor scale with its settings. Default builds a new instance with scale 1 on every
 * access.
 */
namespace GeckoNet.Common.Data.Cursor;

public class CursorMetadata
{
    public static CursorMetadata Default => new CursorMetadata()
    {
        Scale = 1f,
        Settings = CursorSettings.Default
    };
    
    public float Scale;
    public CursorSettings Settings;
}
