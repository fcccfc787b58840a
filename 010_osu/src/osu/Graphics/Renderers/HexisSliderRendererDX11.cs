/*
 * Builds a 128-by-1 BGRA gradient texture for slider bodies. CreateTexture derives fill and
 * inner-border colours from the hit colour and settings, RenderSliderTexture places the gradient
 * stops and samples one value per texel, and SampleGradient interpolates between the bracketing
 * stops. The strip runs from transparent through a shadow, a border band and a darker inner border
 * into the fill.
 */
using GeckoEngine.Helpers;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics.DirectX11;
using osu.Helpers;

namespace osu.Graphics.Renderers
{
    internal class HexisSliderRendererDX11 : TexturedSliderRendererDX11
    {
        private const int TEX_WIDTH = 128;

        protected override Dx11Texture CreateTexture(Color colour, Color border)
        {
            ComputeSliderColour(colour, out Color innerColour, out Color innerBorder);
            // One texel in gradient units (1/128 = 0.0078125), used to soften each edge over about
            // two texels.
            float aa_width = 1.0f / TEX_WIDTH;
            Color shadow = new Color(0, 0, 0, 64);
            Color effectiveBorder = ConfigManager.sMatchSliderBorderToHitcircleColour ? colour : border;
            return RenderSliderTexture(shadow, effectiveBorder, innerColour, innerBorder, aa_width);
        }
        
        internal static void ComputeSliderColour(Color colour, out Color innerColour, out Color innerBorder)
        {
            // Fill and inner border share this alpha: 64 with frosted sliders, 180 otherwise.
            byte alpha = ConfigManager.sFrostedSliders ? (byte)64 : (byte)180;
            innerColour = new Color(colour.R, colour.G, colour.B, alpha);
            // Inner border is the hit colour at 75% per channel, truncated by the byte cast, so R
            // 200 becomes 150.
            innerBorder = new Color((byte)(colour.R * 0.75f), (byte)(colour.G * 0.75f), (byte)(colour.B * 0.75f), alpha);
        }

        /// <summary>
        /// Build a BGRA texture with the specified gradient stops.
        /// </summary>
        private Dx11Texture RenderSliderTexture(Color shadow, Color border, Color innerColour, Color innerBorder, float aa_width)
        {
            byte[] bitmap = new byte[TEX_WIDTH * 4];

            // Positions must ascend for SampleGradient. The inner border ends near 0.2969 (0.375 −
            // 0.078125). Texel 0 samples t = 0.5/128 ≈ 0.0039, between 0 and ≈0.0703, so it is
            // transparent black faded about 6% toward the shadow.
            GradientStop[] stops = new[]
            {
                new GradientStop(-0.5f, Color.TransparentBlack),
                new GradientStop(0.0f, Color.TransparentBlack),
                new GradientStop(0.078125f - aa_width, shadow),
                new GradientStop(0.078125f + aa_width, border),
                new GradientStop(0.1875f - aa_width, border),
                new GradientStop(0.1875f, innerBorder),
                new GradientStop(0.375f - aa_width - 0.078125f, innerBorder),
                new GradientStop(0.375f + aa_width - 0.078125f, innerColour),
                new GradientStop(1.0f, innerColour)
            };

            for (int x = 0; x < TEX_WIDTH; x++)
            {
                float t = (x + 0.5f) / TEX_WIDTH;
                Color c = SampleGradient(stops, t);
                int off = x * 4;
                // Channels are written in B, G, R, A order to match FromBgraBytes.
                bitmap[off + 0] = c.B;
                bitmap[off + 1] = c.G;
                bitmap[off + 2] = c.R;
                bitmap[off + 3] = c.A;
            }

            return Dx11Texture.FromBgraBytes(GameBase.Dx11Renderer.Device, bitmap, TEX_WIDTH, 1);
        }

        private static Color SampleGradient(GradientStop[] stops, float x)
        {
            if (x <= stops[0].Position) return stops[0].Colour;
            for (int i = 1; i < stops.Length; i++)
            {
                if (x <= stops[i].Position)
                {
                    GradientStop a = stops[i - 1];
                    GradientStop b = stops[i];
                    float range = b.Position - a.Position;
                    // Coincident stops give a zero range, so t becomes 0 and the earlier colour is
                    // used instead of dividing by zero.
                    float t = range <= 0 ? 0f : (x - a.Position) / range;
                    return ColourHelper.ColourLerp(a.Colour, b.Colour, OsuMathHelper.Clamp(t, 0f, 1f));
                }
            }
            // Reached only when x is past every stop, so the last colour holds.
            return stops[stops.Length - 1].Colour;
        }

        private struct GradientStop
        {
            public float Position;
            public Color Colour;
            public GradientStop(float position, Color colour) { Position = position; Colour = colour; }
        }
    }
}
