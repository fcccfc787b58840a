using osu.Graphics;
using osu.Graphics.Skinning;

namespace osu.GameplayElements
{
    public partial class HitObjectManager
    {
        /// <summary>
        /// How long a judgement sprite takes to appear, stays, and takes to fade, in ms.
        /// </summary>
        internal const int HitFadeIn = 120;
        internal const int PostEmpt = 500;
        internal const int HitFadeOut = 600;

        /// <summary>
        /// The judgement texture of the given name (hit0, hit50, ...).
        /// </summary>
        internal pTexture TextureForHitType(string name) => SkinManager.Load(name);
    }
}
