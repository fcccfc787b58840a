/*
 * Keeps cursor textures in a list searched linearly. Since entries are only added through
 * AddOrUpdate, each owner id and texture name pair appears at most once.
 */
using System.Collections.Generic;

namespace GeckoNet.Common.Data.Cursor;

public class CursorCache
{
    private readonly List<CachedCursor> _cache = new();

    public CachedCursor GetCursor(int ownerId, string textureName)
    {
        // Null is matched as empty, the form CachedCursor stores, so a null name and an empty name
        // find the same entry.
        if (textureName == null) textureName = string.Empty;

        for (var i = 0; i < _cache.Count; i++)
        {
            var entry = _cache[i];
            if (entry.OwnerId == ownerId && entry.TextureName == textureName) return entry;
        }

        return null;
    }

    /// <summary>
    /// Yields lazily, so the list is read only while the caller enumerates, not when the method is
    /// called.
    /// </summary>
    public IEnumerable<CachedCursor> GetCursorsFromOwner(int ownerId)
    {
        for (var i = 0; i < _cache.Count; i++)
        {
            var entry = _cache[i];
            if (entry.OwnerId == ownerId)
                yield return entry;
        }
    }

    public CachedCursor AddOrUpdate(int ownerId, string textureName, byte[] data)
    {
        var existing = GetCursor(ownerId, textureName);
        var isNew = existing == null;

        // A new entry is filled before it is added, so if Compress throws, no half-built entry
        // stays in the list.
        if (existing == null) existing = new CachedCursor(ownerId, textureName);

        // An existing entry has its data replaced in place, so any references already handed out
        // see the new texture.
        existing.TextureData.Compress(data);

        if (isNew) _cache.Add(existing);

        return existing;
    }

    public void Clear()
    {
        _cache.Clear();
    }

    public int RemoveByOwner(int ownerId)
    {
        var removed = 0;
        // Walks from the end, so RemoveAt never shifts an entry that has not been checked yet.
        for (var i = _cache.Count - 1; i >= 0; i--)
            if (_cache[i].OwnerId == ownerId)
            {
                _cache.RemoveAt(i);
                removed++;
            }

        return removed;
    }
}
