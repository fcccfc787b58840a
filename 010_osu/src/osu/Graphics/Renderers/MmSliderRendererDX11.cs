/*
 * Builds a slider texture for one combo colour as a one-row, 128-texel BGRA strip. CreateTexture
 * derives a lighter inner and a darker outer body colour from the combo colour and picks the
 * border colour from config. It passes them to the three-argument RenderSliderTexture, which fixes
 * the shadow colour and edge width. That overload hands off to the five-argument one, which fills
 * each texel by sampling a stop list through SampleGradient.
 */
using GeckoEngine.Helpers;
using System;
using osu.Configuration;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Renderers;
using System.Linq;
using osu.Helpers;
using osu.Audio;
using Microsoft.Xna.Framework;
using osu_common.Bancho.Requests;
using System.Security.Cryptography;
using osu_common.Helpers;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// Renders sliders using a single lazer-style texture, per-instance.
    /// </summary>
    internal class MmSliderRendererDX11 : TexturedSliderRendererDX11
    {
        /// <summary>
        /// Texel count of the strip; stop positions are fractions of it, so 0.078125 is texel 10
        /// and 0.1875 is texel 24.
        /// </summary>
        private const int TEX_WIDTH = 128;

        protected override osu.Graphics.DirectX11.Dx11Texture CreateTexture(Color colour, Color border)
        {
            ComputeSliderColour(colour, out Color innerColour, out Color outerColour);
            // With the config flag set, the border takes the combo colour itself and the passed
            // border is ignored.
            Color borderColor = ConfigManager.sMatchSliderBorderToHitcircleColour ? colour : border;
            return RenderSliderTexture(borderColor, innerColour, outerColour);
        }

        internal static void ComputeSliderColour(Color colour, out Color InnerColour, out Color OuterColour)
        {
            // Body alpha is 64 with frosted sliders on and 180 otherwise; both derived colours
            // start from this alpha.
            Color colourWithAlpha = new Color(colour.R, colour.G, colour.B,
                ConfigManager.sFrostedSliders ? (byte)64 : (byte)180);
            InnerColour = ColourHelper.Lighten2(colourWithAlpha, 0.5f);
            OuterColour = ColourHelper.Darken(colourWithAlpha, 0.1f);
        }

        /// <summary>
        /// One point of the profile: a colour pinned at a position along the strip, where 0 and 1
        /// are its two ends.
        /// </summary>
        private struct GradientStop
        {
            public float Position;
            public Microsoft.Xna.Framework.Graphics.Color Colour;
            public GradientStop(float position, Microsoft.Xna.Framework.Graphics.Color colour) { Position = position; Colour = colour; }
        }

        private osu.Graphics.DirectX11.Dx11Texture RenderSliderTexture(Microsoft.Xna.Framework.Graphics.Color shadow, Microsoft.Xna.Framework.Graphics.Color border, Microsoft.Xna.Framework.Graphics.Color InnerColour, Microsoft.Xna.Framework.Graphics.Color OuterColour, float aa_width)
        {
            // Four bytes per texel for a single row.
            var pixels = new byte[TEX_WIDTH * 4];

            // Custom 1D profile: shadow ring -> border ring -> body.
            GradientStop[] stops = {
                new GradientStop(-0.5f,                 Microsoft.Xna.Framework.Graphics.Color.TransparentBlack),
                new GradientStop( 0f,                 Microsoft.Xna.Framework.Graphics.Color.TransparentBlack),
                new GradientStop( 0.078125f - aa_width, shadow),
                new GradientStop( 0.078125f + aa_width, border),
                new GradientStop( 0.1875f  - aa_width,  border),
                new GradientStop( 0.1875f  + aa_width,  OuterColour),
                new GradientStop( 1f,                 InnerColour),
                new GradientStop( 1.5f,               InnerColour),
            };

            for (int i = 0; i < TEX_WIDTH; i++)
            {
                // Samples texel centres, so t runs from 0.5/128 ≈ 0.0039 to 127.5/128 ≈ 0.996;
                // each ring edge blends over ±aa_width around its nominal position.
                float t = (i + .5f) / TEX_WIDTH;
                var c = SampleGradient(stops, t);
                int o = i * 4;
                // Channels are written blue first to match the BGRA layout FromBgraBytes receives.
                pixels[o + 0] = c.B;
                pixels[o + 1] = c.G;
                pixels[o + 2] = c.R;
                pixels[o + 3] = c.A;
            }

            return osu.Graphics.DirectX11.Dx11Texture.FromBgraBytes(GameBase.Dx11Renderer.Device, pixels, TEX_WIDTH, 1);
        }

        private osu.Graphics.DirectX11.Dx11Texture RenderSliderTexture(Microsoft.Xna.Framework.Graphics.Color border, Microsoft.Xna.Framework.Graphics.Color InnerColour, Microsoft.Xna.Framework.Graphics.Color OuterColour)
        {
            // Edge blend half-width is 0.5/DefaultRadius, but never below 0.75 of a texel
            // (≈0.0059) and never above 0.0625 (8 texels).
            float aa_width = Math.Min(Math.Max(0.5f / DefaultRadius, 0.75f / TEX_WIDTH), 0.0625f);
            // Black at alpha 64, blended in from transparent over the first 10 texels.
            var shadow = new Color(0, 0, 0, 64);
            return RenderSliderTexture(shadow, border, InnerColour, OuterColour, aa_width);
        }

        /// <summary>
        /// Linear scan over stops in ascending position: x is matched to the first stop at or past
        /// it and blended from the stop before that one.
        /// </summary>
        private static Microsoft.Xna.Framework.Graphics.Color SampleGradient(GradientStop[] stops, float x)
        {
            if (x <= stops[0].Position) return stops[0].Colour;
            for (int i = 1; i < stops.Length; i++)
            {
                if (x <= stops[i].Position)
                {
                    var a = stops[i - 1];
                    var b = stops[i];
                    float range = b.Position - a.Position;
                    // A zero or negative span between two stops gives the earlier stop's colour
                    // instead of dividing by the span.
                    float localT = range <= 0 ? 0f : (x - a.Position) / range;
                    return ColourHelper.ColourLerp(a.Colour, b.Colour, OsuMathHelper.Clamp(localT, 0f, 1f));
                }
            }
            // An x past every stop takes the last colour.
            return stops[stops.Length - 1].Colour;
        }
    }
}
