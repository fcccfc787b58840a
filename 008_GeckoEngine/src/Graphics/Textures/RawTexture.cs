/*
 * Wraps a NetVips image as a Texture, taking its size straight from the image.
 */
using JetBrains.Annotations;
using Microsoft.Xna.Framework.Graphics;
using NetVips;

namespace GeckoEngine.Graphics.Textures;

public class RawTexture([ProvidesContext] Image image) : Texture
{
    public readonly Image Image = image;
    
    public override int Width => Image.Width;
    public override int Height => Image.Height;
}
