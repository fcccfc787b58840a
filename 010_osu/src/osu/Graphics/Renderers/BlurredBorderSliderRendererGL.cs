/*
 * Builds a 128-by-1 gradient texture for slider bodies by drawing one coloured line strip into an
 * offscreen render target. CreateTexture picks the colours and hands them to RenderSliderTexture,
 * which draws them in order from the outer edge inward: transparent, shadow, border band, outer
 * body colour, then inner body colour. ComputeSliderColour derives both body colours from the
 * given colour, with an alpha of 64 when frosted sliders are on and 180 otherwise. GL depth,
 * enable and colour state is saved before drawing and restored afterwards.
 */
namespace osu.Graphics.Renderers;

using System.Drawing;
using Configuration;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using osu.Graphics.OpenGl;
using osu.Helpers;
using GeckoEngine.Helpers;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using RenderTarget2D = osu.Graphics.OpenGl.RenderTarget2D;

internal class BlurredBorderSliderRendererGL : SkinnableTexturedSliderRendererGL {
    const int TEX_WIDTH = 128;

    protected override Size TextureSize => new Size(TEX_WIDTH, 1);

    protected override TextureGl CreateTexture(Color colour, Color border) {
        ComputeSliderColour(colour, out var innerColour, out var outerColour);
        // Width of each colour fade, in the 0..1 space that spans the texture; 0.046875 × 128 is 6
        // texels.
        var aaWidth = 0.046875f;
		var shadow = new Color(0, 0, 0, 64);
		// With the config flag set, the border takes the hitcircle colour and the passed border is
		// ignored.
		var effectiveBorder = ConfigManager.sMatchSliderBorderToHitcircleColour ? colour : border;
        return RenderSliderTexture(shadow, effectiveBorder, outerColour, innerColour, aaWidth);
    }

    internal static void ComputeSliderColour(Color colour, out Color innerColour, out Color outerColour) {
        Color sliderColour = new Color(colour.R, colour.G, colour.B, 
            ConfigManager.sFrostedSliders ? (byte)64 : (byte)180);
        // Both body colours come from the same alpha-adjusted colour: inner lightened by 0.5,
        // outer darkened by 0.1.
        innerColour = sliderColour.Lighten2(0.5f);
        outerColour = sliderColour.Darken(0.1f);
    }

    TextureGl RenderSliderTexture(Color shadow, Color border, Color outerColour, Color innerColour, float aa_width) {
        using (var target = new RenderTarget2D(TEX_WIDTH, 1)) {
            target.Bind();

            // Restored by PopAttrib after drawing; texturing is switched off so the vertices draw
            // their plain colours.
            GL.PushAttrib(AttribMask.DepthBufferBit | AttribMask.EnableBit | AttribMask.ColorBufferBit);
            GlControl.Texturing = false;

            GL.Viewport(0, 0, TEX_WIDTH, 1);

            GL.Disable(EnableCap.DepthTest);
            GL.Disable(EnableCap.Blend);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // Maps x from 0 to 1 across the 128 texels of the one-row target.
            GL.Ortho(0, 1, 1, -1, -1, 1);

            GL.ClearColor(0, 0, 0, 0);
            GL.Clear(ClearBufferMask.ColorBufferBit);

            //The classic XNA texture wrapping error...  (0.5 pixel offset)
            GL.Begin(BeginMode.LineStrip);
            GL.Color4(0, 0, 0, 0);
            GL.Vertex2(0 - 0.5f, 0);
            GL.Vertex2(0, 0);

            GL.Color4(shadow.R, shadow.G, shadow.B, shadow.A);
            // With aaWidth 0.046875, the shadow peaks at 0.078125 − 0.046875 = 0.03125 and the
            // border is fully reached at 0.125, which is texel 16.
            GL.Vertex2(80 / 1024f - aa_width, 0);

            GL.Color4(border.R, border.G, border.B, border.A);
            GL.Vertex2(80 / 1024f + aa_width, 0);

            // Border stays solid until 0.140625, then fades to the outer colour by 0.234375.
            GL.Vertex2(192 / 1024f - aa_width, 0);
            GL.Color4(outerColour.R, outerColour.G, outerColour.B, outerColour.A);
            GL.Vertex2(192 / 1024f + aa_width, 0);

            GL.Color4(innerColour.R, innerColour.G, innerColour.B, innerColour.A);
            GL.Vertex2(1 - 0 / 1024f, 0);
            // Extending the inner colour past x = 1 keeps the last texel covered.
            GL.Vertex2(1.5f - 0 / 1024f, 0);

            GL.End();

            GL.PopAttrib();
            GlControl.Texturing = true;

            if (!GlControl.CanUseFBO) {
                target.Unbind();
                GL.Clear(ClearBufferMask.ColorBufferBit);
            }

            GL.Enable(EnableCap.Blend);
            return target.Texture;
        }
    }
}
