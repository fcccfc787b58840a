/*
 * Stores compressed cursor textures in a flat list, one entry per owner id and texture name.
 * AddOrUpdate reuses a matching entry or creates one, passes the bytes to its CompressedData, then
 * stores it.
 */
using System.Collections.Generic;
using System.Linq;

namespace GeckoNet.Common.Data
{
    public class CachedCursor
    {
        public readonly int OwnerId;
        public readonly string TextureName;
        public readonly CompressedData TextureData;

        public CachedCursor(int ownerId, string textureName)
        {
            OwnerId = ownerId;
            TextureName = textureName;
            TextureData = new CompressedData();
        }
    }
    public class CursorCache
    {
        private readonly List<CachedCursor> _cache = new List<CachedCursor>();

        public CachedCursor GetCursor(int ownerId, string textureName)
        {
            // Linear scan that returns null when no entry matches both keys.
            return _cache.FirstOrDefault(c => c.OwnerId == ownerId && c.TextureName == textureName);
        }

        public IEnumerable<CachedCursor> GetCursorsFromOwner(int ownerId)
        {
            // Lazy over the live list, so changing the cache mid-enumeration makes the enumerator
            // throw.
            return _cache.Where(c => c.OwnerId == ownerId);
        }

        public CachedCursor AddOrUpdate(int ownerId, string textureName, byte[] data)
        {
            var cursor = GetCursor(ownerId, textureName);
            bool needToAdd = cursor == null;
            if(cursor == null)
            {
                cursor = new CachedCursor(ownerId, textureName);
            }

            // Compressing before adding means a throwing Compress leaves no new entry in the list.
            cursor.TextureData.Compress(data);
            if(needToAdd) {
                _cache.Add(cursor);
            }

            return cursor;
        }

        public void Clear()
        {
            _cache.Clear();
        }

        public int RemoveByOwner(int ownerId)
        {
            // Returns how many entries were removed, zero if the owner had none.
            return _cache.RemoveAll(c => c.OwnerId == ownerId);
        }
    }
}
