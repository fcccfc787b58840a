/*
 * Builds a 128-texel-wide, one-texel-tall BGRA texture that colours a slider body across its
 * width: transparent, then a dark shadow, a border band, and a translucent track. CreateTexture
 * picks the track and border colours from the skin and config. The two-argument
 * RenderSliderTexture derives the anti-aliasing width and shadow colour. The four-argument one
 * lays out gradient stops and fills each texel through SampleGradient.
 */
using GeckoEngine.Helpers;
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.DirectX11;
using osu.Graphics.Skinning;
using osu.Helpers;
using osu.Configuration;

namespace osu.Graphics.Renderers
{
    internal class LessAwfulGlSliderRendererDX11 : TexturedSliderRendererDX11
    {
        private const int TEX_WIDTH = 128;

        protected override Dx11Texture CreateTexture(Color colour, Color border)
        {
            var track_override = SkinManager.LoadColour("SliderTrackOverride", true);
            Color track;
            // The track alpha is 64 with frosted sliders and 180 otherwise, whichever track colour
            // is chosen.
            byte alphaMod = ConfigManager.sFrostedSliders ? (byte)64 : (byte)180;
            // The skin override is used only when its alpha is nonzero, and that alpha is then
            // replaced by alphaMod.
            if (track_override.A > 0)
                track = new Color(track_override.R, track_override.G, track_override.B, alphaMod);
            else
                track = new Color(colour.R, colour.G, colour.B, alphaMod);
            
            Color effectiveBorder = ConfigManager.sMatchSliderBorderToHitcircleColour ? colour : border;
            return RenderSliderTexture(effectiveBorder, track);
        }

        private Dx11Texture RenderSliderTexture(Color shadow, Color border, Color track, float aa_width)
        {
            const float SHADOW_END = 0.09375f;
            const float BORDER_END = 0.203125f;
            // Raises track alpha by 40, capped at 255, so 180 becomes 220 and 64 becomes 104.
            var brighter = new Color(track.R, track.G, track.B, (byte)Math.Min(255, track.A + 40));
            
            Color borderModded = ColourHelper.ColourLerp(border, brighter, 0.5f);

            var track_default = track;
            // The byte cast truncates, so an alpha of 180 gives 135 here and 121 on the next line.
            var t070 = new Color(track.R, track.G, track.B, (byte)(track.A * 0.75f));
            var t067 = new Color(track.R, track.G, track.B, (byte)(track.A * 0.675f));
            
            // Stops must be in ascending position order. The pads at -0.5 and 1.5 make every texel
            // centre fall inside some segment, and the stop pairs aa_width apart give short ramps
            // at the shadow, border and track edges.
            GradientStop[] vertices = {
                new GradientStop(-0.5f, Color.TransparentBlack),
                new GradientStop(0, Color.TransparentBlack),
                new GradientStop(SHADOW_END - aa_width, shadow),
                new GradientStop(SHADOW_END, border),
                new GradientStop(BORDER_END - aa_width, border),
                new GradientStop(BORDER_END, borderModded),
                new GradientStop(BORDER_END + aa_width, brighter),
                new GradientStop(0.30f, brighter),
                new GradientStop(0.50f, track_default),
                new GradientStop(0.70f, t070), // track with 75% of the original alpha
                new GradientStop(1.00f, t067), // track with 67.5% of the original alpha
                new GradientStop(1.50f, t067), // track with 67.5% of the original alpha
            };
            
            byte[] bytes = new byte[TEX_WIDTH * 4];
            for (int i = 0; i < TEX_WIDTH; ++i)
            {
                // Sampling at texel centres keeps x inside (0, 1), so texel 0 reads 0.5/128 ≈
                // 0.0039.
                Color colour = SampleGradient(vertices, (i + 0.5f) / TEX_WIDTH);
                // Bytes go in B, G, R, A order to match FromBgraBytes.
                bytes[i * 4 + 0] = colour.B;
                bytes[i * 4 + 1] = colour.G;
                bytes[i * 4 + 2] = colour.R;
                bytes[i * 4 + 3] = colour.A;
            }
            
            return Dx11Texture.FromBgraBytes(GameBase.Dx11Renderer.Device, bytes, TEX_WIDTH, 1);
        }

        private Dx11Texture RenderSliderTexture(Color border, Color track)
        {
            // Half a pixel of the default radius, clamped between 1.5 and 8 texels of the texture,
            // so a radius of 32 gives 0.5/32 = 0.015625, which is two texels.
            float aa_width = Math.Min(Math.Max(0.5f / DefaultRadius, 1.5f / TEX_WIDTH), 8f / TEX_WIDTH);
            var shadow = new Color(0, 0, 0, 64);
            return RenderSliderTexture(shadow, border, track, aa_width);
        }

        private struct GradientStop
        {
            public float Position;
            public Color Colour;

            public GradientStop(float position, Color colour)
            {
                this.Position = position;
                this.Colour = colour;
            }
        }

        /// <summary>
        /// Lerps between the first pair of neighbouring stops that brackets x, and returns the
        /// first or last stop colour when x lies outside all of them.
        /// </summary>
        private static Color SampleGradient(GradientStop[] vertices, float x)
        {
            for (int i = 0; i < vertices.Length - 1; ++i)
            {
                if (x >= vertices[i].Position && x <= vertices[i + 1].Position)
                {
                    var amount = (x - vertices[i].Position) / (vertices[i + 1].Position - vertices[i].Position);
                    return ColourHelper.ColourLerp(vertices[i].Colour, vertices[i + 1].Colour, amount);
                }
            }

            if (x < vertices[0].Position)
                return vertices[0].Colour;
            else
                return vertices[vertices.Length - 1].Colour;
        }
    }
}
