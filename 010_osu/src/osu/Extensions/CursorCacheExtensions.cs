/*
 * Turns a cached cursor into a texture by decompressing its stored data, and returns null when the
 * cache holds no matching cursor.
 */
using GeckoNet.Common.Data.Cursor;
using osu.Graphics;

namespace osu.Extensions;

public static class CursorCacheExtensions
{
    public static pTexture? GetCursorAsTexture(this CursorCache cache, int ownerId, string textureName)
    {
        var cursor = cache.GetCursor(ownerId, textureName);
        if (cursor is null)
            return null;

        return pTexture.FromBytes(cursor.TextureData.Decompress());
    }
}
