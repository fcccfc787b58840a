/*
 * Stores cursor textures as compressed bytes in a list, one entry per owner id and texture name
 * pair.
 */
namespace GeckoNet.Common.Data.Cursor;

public class CursorCache
{
    private readonly List<CachedCursor> _cache = [];

    public CachedCursor? GetCursor(int ownerId, string textureName)
    {
        // Linear scan; only AddOrUpdate adds entries and it reuses matches, so pairs stay unique.
        return _cache.FirstOrDefault(c => c.OwnerId == ownerId && c.TextureName == textureName);
    }

    public IEnumerable<CachedCursor> GetCursorsFromOwner(int ownerId)
    {
        // Lazy query: changing the list while enumerating it throws.
        return _cache.Where(c => c.OwnerId == ownerId);
    }

    public CachedCursor AddOrUpdate(int ownerId, string textureName, byte[] data)
    {
        CachedCursor? cachedCursor = GetCursor(ownerId, textureName);
        bool newCursor = cachedCursor == null;

        if (cachedCursor == null)
            cachedCursor = new CachedCursor(ownerId, textureName);

        // An existing entry is recompressed in place, so earlier references see new data.
        cachedCursor.TextureData.Compress(data);

        if (newCursor)
            _cache.Add(cachedCursor);

        return cachedCursor;
    }

    public void Clear()
    {
        _cache.Clear();
    }

    public int RemoveByOwner(int ownerId)
    {
        return _cache.RemoveAll(c => c.OwnerId == ownerId);
    }
}
