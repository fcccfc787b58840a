/*
 * Loading by the game's texture names, and a skinnable image that gives the caller's own choice (missing)
 * where no source has it.
 */
using osu.Graphics.Skinning;

namespace osu.Graphics
{
    internal static partial class TextureManager
    {
        internal static pTexture Load(OsuTexture texture)
        {
            return Load(texture.ToString());
        }

        internal static pTexture Load(string name, SkinSource source, pTexture missing)
        {
            pTexture texture = SkinManager.Load(name, source);
            return texture == null || texture == Placeholder ? missing : texture;
        }
    }
}
