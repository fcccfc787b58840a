/*
 * Supplies FontStashSharp's glyph atlas textures as pTexture objects, which it creates, reports
 * the size of and writes pixel regions into. Each write converts the System.Drawing bounds to an
 * XNA rectangle, stores the bytes as RGBA and then uploads the texture to GL straight away.
 */
using FontStashSharp.Interfaces;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace osu.Graphics.Renderers.FontStash;

public class FontStashTextureManager : ITexture2DManager
{
    public object CreateTexture(int width, int height)
        => new pTexture(width, height);

    public Point GetTextureSize(object texture)
    {
        pTexture pTexture = (pTexture)texture;
        return new Point(pTexture.Width, pTexture.Height);
    }

    public void SetTextureData(object texture, Rectangle bounds, byte[] data)
    {
        pTexture pTexture = (pTexture)texture;
        Microsoft.Xna.Framework.Rectangle xnaBounds = new(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        pTexture.SetData(data, xnaBounds, 0, PixelFormat.Rgba);
        pTexture.TextureGl.Upload();
    }
}
