/*
 * Builds a 128-by-1 BGRA slider gradient texture. CreateTexture picks colours from the hit colour
 * and settings, RenderSliderTexture places seven stops and samples each texel centre, and
 * SampleGradient interpolates within the enclosing segment. The strip fades from transparent
 * through a shadow into a border band, then blends from the hit colour toward black.
 */
using GeckoEngine.Helpers;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics.DirectX11;
using osu.Helpers;

namespace osu.Graphics.Renderers
{
    internal class Lazer2017SliderRendererDX11 : TexturedSliderRendererDX11
    {
        private const int TEX_WIDTH = 128;

        protected override Dx11Texture CreateTexture(Color colour, Color border)
        {
            // The out order is outer then inner, while RenderSliderTexture takes inner before
            // outer, so the arguments are matched by name.
            ComputeSliderColour(colour, out Color outerColour, out Color innerColour);
            float aa_width = 1.0f / TEX_WIDTH;
            Color shadow = new Color(0, 0, 0, 64);
            Color effectiveBorder = ConfigManager.sMatchSliderBorderToHitcircleColour ? colour : border;
            return RenderSliderTexture(shadow, effectiveBorder, innerColour, outerColour, aa_width);
        }

        internal static void ComputeSliderColour(Color colour, out Color outerColour, out Color innerColour)
        {
            byte alpha = ConfigManager.sFrostedSliders ? (byte)64 : (byte)180;
            // Inner is black and outer is the hit colour, both at the shared alpha: 64 frosted,
            // 180 otherwise.
            innerColour = new Color(0, 0, 0, alpha);
            outerColour = new Color(colour.R, colour.G, colour.B, alpha);
        }

        private Dx11Texture RenderSliderTexture(Color shadow, Color border, Color innerColour, Color outerColour, float aa_width)
        {
            GradientStop[] vertices = new GradientStop[7];
            vertices[0] = new GradientStop(-0.5f, Color.TransparentBlack);
            vertices[1] = new GradientStop(0.0f, Color.TransparentBlack);
            vertices[2] = new GradientStop(0.078125f - aa_width, shadow);
            vertices[3] = new GradientStop(0.078125f + aa_width, border);
            vertices[4] = new GradientStop(0.1875f - aa_width, border);
            vertices[5] = new GradientStop(0.1875f + aa_width, outerColour);
            // This stop sits at 1.5, beyond the sampled range, so the blend never reaches inner.
            // The last texel, at t ≈ 0.9961, lands about 61% of the way from the stop at 0.1953 to
            // this one.
            vertices[6] = new GradientStop(1.5f, innerColour);

            byte[] bitmap = new byte[TEX_WIDTH * 4];
            for (int i = 0; i < TEX_WIDTH; i++)
            {
                Color colour = SampleGradient(vertices, (i + 0.5f) / TEX_WIDTH);
                bitmap[i * 4 + 0] = colour.B;
                bitmap[i * 4 + 1] = colour.G;
                bitmap[i * 4 + 2] = colour.R;
                bitmap[i * 4 + 3] = colour.A;
            }

            return Dx11Texture.FromBgraBytes(GameBase.Dx11Renderer.Device, bitmap, TEX_WIDTH, 1);
        }

        private static Color SampleGradient(GradientStop[] vertices, float x)
        {
            for (int i = 0; i < vertices.Length - 1; i++)
            {
                // Both bounds are inclusive, so a texel exactly on a stop takes the earlier
                // segment. Adjacent stops need distinct positions for w to be finite.
                if (x >= vertices[i].Position && x <= vertices[i + 1].Position)
                {
                    float w = (x - vertices[i].Position) / (vertices[i + 1].Position - vertices[i].Position);
                    return ColourHelper.ColourLerp(vertices[i].Colour, vertices[i + 1].Colour, w);
                }
            }

            // Reached only when x lies outside every segment. Below the first stop it returns the
            // first colour, otherwise the last.
            if (x < vertices[0].Position) return vertices[0].Colour;
            return vertices[vertices.Length - 1].Colour;
        }

        private struct GradientStop
        {
            public float Position;
            public Color Colour;
            public GradientStop(float position, Color colour) { Position = position; Colour = colour; }
        }
    }
}
