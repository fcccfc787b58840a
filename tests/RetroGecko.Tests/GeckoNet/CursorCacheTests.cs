using System.Linq;
using GeckoNet.Common.Data.Cursor;
using Xunit;

namespace RetroGecko.Tests.GeckoNet;

public class CursorCacheTests
{
    private static readonly byte[] Png = Enumerable.Range(0, 3000).Select(i => (byte)(i % 7)).ToArray();

    [Fact]
    public void CursorCacheStoresCursorsCompressed()
    {
        var cache = new CursorCache();
        cache.AddOrUpdate(7, "cursor", Png);

        var cursor = cache.GetCursor(7, "cursor");
        Assert.Equal(new byte[] { 0x1F, 0x8B }, cursor.TextureData.RawData.Take(2));
        Assert.True(cursor.TextureData.RawData.Length < Png.Length);
        Assert.Equal(Png, cursor.TextureData.Decompress());
    }

    [Fact]
    public void CursorsAreKeyedByOwnerAndExactName()
    {
        var cache = new CursorCache();
        var first = cache.AddOrUpdate(7, "cursor", Png);
        Assert.Same(first, cache.AddOrUpdate(7, "cursor", []));
        cache.AddOrUpdate(7, "cursortrail", Png);
        cache.AddOrUpdate(8, "cursor", Png);

        Assert.Empty(cache.GetCursor(7, "cursor").TextureData.Decompress());
        Assert.Null(cache.GetCursor(7, "Cursor"));
        Assert.Equal(new[] { "cursor", "cursortrail" }, cache.GetCursorsFromOwner(7).Select(c => c.TextureName));

        Assert.Equal(2, cache.RemoveByOwner(7));
        Assert.Equal(0, cache.RemoveByOwner(7));
        Assert.NotNull(cache.GetCursor(8, "cursor"));
    }
}
