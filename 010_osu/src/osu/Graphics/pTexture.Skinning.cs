/*
 * Where a texture was found: the game's own art, the skin's folder or the beatmap's.
 */
using osu.Graphics.Skinning;

namespace osu.Graphics
{
    public partial class pTexture
    {
        public SkinSource Source;
    }
}
