/*
 * Keys one cursor texture by owner and name; TextureData starts empty until its Compress is
 * called.
 */
namespace GeckoNet.Common.Data.Cursor;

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
