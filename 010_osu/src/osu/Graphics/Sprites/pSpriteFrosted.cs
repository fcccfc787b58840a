/*
 * A sprite drawn frosted: where its mask is set, its texture lies over the blurred frame behind it. The frosted
 * renderers (FrostedSliderRendererGL, DX11, D3D) take it as the sprite they draw; nothing in the program makes one.
 */
namespace osu.Graphics.Sprites
{
    internal class pSpriteFrosted : pSprite
    {
        internal pSpriteFrosted(pTexture texture)
            : base(texture)
        {
        }
    }
}
