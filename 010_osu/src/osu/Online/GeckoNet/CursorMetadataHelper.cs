using GeckoNet.Common.Data.Cursor;
using osu.Graphics;

namespace osu.Online.GeckoNet
{
    /// <summary>
    /// The cursor settings of the current skin, as GeckoNet shares them with the other players.
    /// </summary>
    internal static class CursorMetadataHelper
    {
        internal static CursorMetadata FromGame()
        {
            CursorMetadata metadata = CursorMetadata.Default;
            if (TextureManager.SkinFilename("cursormiddle") != null)
                metadata.Settings |= CursorSettings.HasMiddle;
            return metadata;
        }
    }
}
