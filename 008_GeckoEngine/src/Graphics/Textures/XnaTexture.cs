/*
 * Wraps a MonoGame Texture2D as a Texture, converts back implicitly, and can build one from raw
 * pixel bytes.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace GeckoEngine.Graphics.Textures;

public class XnaTexture(Texture2D textureXna) : Texture
{
    public Texture2D TextureXna = textureXna;

    public override int Width => TextureXna.Width;
    public override int Height => TextureXna.Height;

    public static implicit operator Texture2D(XnaTexture tex) => tex.TextureXna;

    /// <summary>
    /// The span is expected to hold width*height*4 Color bytes (a 2x2 image needs 16) and stays
    /// pinned only for the upload call.
    /// </summary>
    public static unsafe XnaTexture FromRawBytes(GraphicsDevice device, ReadOnlySpan<byte> bitmap, int width, int height)
    {
        Texture2D texture = new Texture2D(device, width, height, false, SurfaceFormat.Color);
        fixed(byte* bitmapPtr = &bitmap.GetPinnableReference())
        {
            texture.SetDataPointerEXT(0, null, (nint)bitmapPtr, bitmap.Length);
        }

        return new XnaTexture(texture);
    }
}
