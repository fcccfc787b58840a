/*
 * The slider body through OpenGL without shaders: one cross-section texture per colour, from the edge
 * inwards a soft shadow ring, the border ring and the body shading from the colour darkened to the
 * colour lightened at the centre line.
 */
using System;
using GeckoEngine.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using osu.Configuration;
using osu.Graphics.OpenGl;
using osu.Helpers;

namespace osu.Graphics.Renderers
{
    internal class MmSliderRendererGL : SkinnableTexturedSliderRendererGL
    {
        private const int TEX_WIDTH = 128;

        protected override System.Drawing.Size TextureSize => new System.Drawing.Size(TEX_WIDTH, 1);

        protected override TextureGl CreateTexture(Color colour, Color border)
        {
            Color body = new Color(colour.R, colour.G, colour.B, ConfigManager.sFrostedSliders ? (byte)64 : (byte)180);
            Color inner = body.Lighten2(0.5f);
            Color outer = ColourHelper.Darken(body, 0.1f);
            if (ConfigManager.sMatchSliderBorderToHitcircleColour)
                border = colour;

            float aa = Math.Min(Math.Max(0.5f / DefaultRadius, 0.75f / TEX_WIDTH), 0.0625f);
            float[] stops = { 0f, 0.078125f - aa, 0.078125f + aa, 0.1875f - aa, 0.1875f + aa, 1f };
            Color[] colours = { Color.TransparentBlack, new Color(0, 0, 0, 64), border, border, outer, inner };

            byte[] pixels = new byte[TEX_WIDTH * 4];
            for (int i = 0; i < TEX_WIDTH; i++)
            {
                float t = (i + .5f) / TEX_WIDTH;
                int s = 1;
                while (s < stops.Length - 1 && t > stops[s])
                    s++;
                float range = stops[s] - stops[s - 1];
                Color c = ColourHelper.ColourLerp(colours[s - 1], colours[s], range <= 0 ? 1 : OsuMathHelper.Clamp((t - stops[s - 1]) / range, 0f, 1f));
                pixels[i * 4] = c.B;
                pixels[i * 4 + 1] = c.G;
                pixels[i * 4 + 2] = c.R;
                pixels[i * 4 + 3] = c.A;
            }

            TextureGl texture = new TextureGl(TEX_WIDTH, 1);
            texture.SetData(pixels, new Rectangle(0, 0, TEX_WIDTH, 1), 0, PixelFormat.Bgra);
            return texture;
        }
    }
}
