using System.IO;

namespace osu.Graphics
{
    internal static partial class TextureManager
    {
        /// <summary>
        /// The file bytes of the current skin's image of this name (null when the skin has none);
        /// highResolution tells whether it is the @2x version.
        /// </summary>
        internal static byte[] LoadBytesFromSkin(string name, out bool highResolution)
        {
            string path = SkinFilename(name);
            highResolution = path != null && path.EndsWith("@2x.png");
            return path == null ? null : File.ReadAllBytes(path);
        }
    }
}
