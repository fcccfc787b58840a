/*
 * An animation takes the skin's frame rate (AnimationFramerate in skin.ini) where the skin sets one.
 */
using osu.Graphics.Skinning;

namespace osu.Graphics.Sprites
{
    public partial class pAnimation
    {
        internal void SetFramerateFromSkin()
        {
            if (SkinManager.Current.AnimationFramerate > 0)
                FrameDelay = 1000.0 / SkinManager.Current.AnimationFramerate;
        }
    }
}
