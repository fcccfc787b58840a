/*
 * Uploads a NetVips image into a MonoGame Texture2D, first converting it to sRGB and adding an
 * alpha band if needed, so the copied bytes are four-channel.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NetVips;
using static NetVips.Enums;

namespace GeckoEngine.Graphics.Textures;

public static class Texture2DExtensions
{
    public static void SetData(this Texture2D tex, Image image)
    {
        if (image.Interpretation != Interpretation.Srgb)
            image = image.Colourspace(Interpretation.Srgb);

        if (!image.HasAlpha())
            image = image.AddAlpha();

        Rectangle bounds = new Rectangle(0, 0, image.Width, image.Height);

        // WriteToMemory returns an unmanaged buffer; the finally block frees it even if the upload
        // throws.
        IntPtr pointer = image.WriteToMemory(out ulong size);

        try
        {
            tex.SetDataPointerEXT(0, bounds, pointer, (int)size);
        }
        finally
        {
            NetVips.NetVips.Free(pointer);
        }
    }
}
