/*
 * Builds a slider texture for one combo colour as a one-row, 128-texel BGRA strip with a flat
 * body. CreateTexture applies the frosted alpha to the combo colour and picks the border colour
 * from config. It fixes a black shadow and a one-texel edge width, then passes them to
 * RenderSliderTexture. That method fills each texel by sampling a stop list through
 * SampleGradient.
 */
using GeckoEngine.Helpers;
using osu.Configuration;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Renderers;
using osu.Helpers;
using osu.Audio;
using Microsoft.Xna.Framework;
using osu_common.Bancho.Requests;
using System.Security.Cryptography;
using osu_common.Helpers;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// Renders sliders using a single osu!droid-style texture, per-instance.
    /// </summary>
    internal class OsuDroidSliderRendererDX11 : TexturedSliderRendererDX11
    {
        /// <summary>
        /// Texel count of the strip; stop positions are fractions of it, so 0.078125 is texel 10
        /// and 0.1875 is texel 24.
        /// </summary>
        private const int TEX_WIDTH = 128;

        protected override osu.Graphics.DirectX11.Dx11Texture CreateTexture(Color colour, Color border)
        {
            ComputeSliderColour(colour, out Color innerColour);
            // Edge blend half-width of exactly one texel, 1/128, independent of slider radius.
            float aa_width = 1f / TEX_WIDTH;
            var shadow = new Color(0, 0, 0, 64);
            // With the config flag set, the border takes the combo colour itself and the passed
            // border is ignored.
            Color borderColor = ConfigManager.sMatchSliderBorderToHitcircleColour ? colour : border;
            return RenderSliderTexture(shadow, borderColor, innerColour, aa_width);
        }

        internal static void ComputeSliderColour(Color colour, out Color innerColour)
        {
            // Only alpha changes: 64 with frosted sliders, 180 otherwise; RGB stays the combo
            // colour.
            innerColour = new Color(colour.R, colour.G, colour.B, ConfigManager.sFrostedSliders ? (byte)64 : (byte)180);
        }

        private struct GradientStop
        {
            public float Position;
            public Microsoft.Xna.Framework.Graphics.Color Colour;
            public GradientStop(float position, Microsoft.Xna.Framework.Graphics.Color colour) { Position = position; Colour = colour; }
        }

        private osu.Graphics.DirectX11.Dx11Texture RenderSliderTexture(Microsoft.Xna.Framework.Graphics.Color shadow, Microsoft.Xna.Framework.Graphics.Color border, Microsoft.Xna.Framework.Graphics.Color innerColour, float aa_width)
        {
            // Four bytes per texel for a single row.
            var pixels = new byte[TEX_WIDTH * 4];

            // Custom 1D profile: shadow ring -> border ring -> slider body.
            GradientStop[] stops = {
                new GradientStop(-0.5f,                 Microsoft.Xna.Framework.Graphics.Color.TransparentBlack),
                new GradientStop( 0f,                 Microsoft.Xna.Framework.Graphics.Color.TransparentBlack),
                new GradientStop( 0.078125f - aa_width, shadow),
                new GradientStop( 0.078125f + aa_width, border),
                new GradientStop( 0.1875f  - aa_width,  border),
                new GradientStop( 0.1875f  + aa_width,  innerColour),
                new GradientStop( 1f,                 innerColour),
            };

            for (int i = 0; i < TEX_WIDTH; i++)
            {
                // Texel centres: i=0 gives t≈0.0039 and i=127 gives t≈0.996, so with a half-width
                // of 1/128 the shadow-to-border blend spans t from 9/128 to 11/128.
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
                    // A zero or negative span gives the earlier stop's colour rather than dividing
                    // by it.
                    float localT = range <= 0 ? 0f : (x - a.Position) / range;
                    return ColourHelper.ColourLerp(a.Colour, b.Colour, OsuMathHelper.Clamp(localT, 0f, 1f));
                }
            }
            // An x past every stop takes the last colour.
            return stops[stops.Length - 1].Colour;
        }
    }
}
