/*
 * Groups a texture with a blur radius and blur type as one value.
 */
using System;

namespace osu.Graphics.Renderers
{
    public struct BlurTexturePair
    {
        public int Radius;
        public BlurType Type;
        public pTexture Texture;
    }
}
