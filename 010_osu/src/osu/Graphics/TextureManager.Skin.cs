using System.IO;
using osu.Graphics.Skinning;

namespace osu.Graphics
{
    internal static partial class TextureManager
    {
        /// <summary>
        /// The file of the current skin that holds the named image, or null when the skin has none.
        /// </summary>
        internal static string SkinFilename(string name)
        {
            string folder = SkinManager.Current?.Directory;
            if (string.IsNullOrEmpty(folder))
                return null;

            foreach (string file in new[] { name + "@2x.png", name + ".png" })
            {
                string path = Path.Combine(folder, file);
                if (File.Exists(path))
                    return path;
            }

            return null;
        }
    }
}
