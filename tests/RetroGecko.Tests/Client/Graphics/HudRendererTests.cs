using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using osu;
using osu.GameModes.Ranking;
using osu.GameplayElements.Scoring;
using osu.Graphics.OpenGl;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using Xunit;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace RetroGecko.Tests.Client.Graphics;

/// <summary>
/// What the results screen's HP graph and the background blur draw under the machine's GL driver, read back
/// from an off-screen target of the window's size.
/// </summary>
[Collection("Client statics")]
public class HudRendererTests
{
    private static void drawInto(int width, int height, Action draw)
    {
        int oldWidth = GameBase.WindowWidth, oldHeight = GameBase.WindowHeight;
        using (OsuGlControl form = new OsuGlControl(GraphicsMode.Default, 2, 1, GraphicsContextFlags.Default))
        {
            Assert.NotEqual(IntPtr.Zero, form.Handle);
            int texture = GL.GenTexture(), target = GL.GenFramebuffer();
            GL.BindTexture(TextureTarget.Texture2D, texture);
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, width, height, 0, PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, target);
            GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, texture, 0);
            GameBase.WindowWidth = width;
            GameBase.WindowHeight = height;
            try
            {
                GlControl.ResetState();
                GlControl.ResetViewport(false);
                GL.ClearColor(0, 0, 0, 1);
                GL.Clear(ClearBufferMask.ColorBufferBit);
                draw();
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, target);
            }
            finally
            {
                GameBase.WindowWidth = oldWidth;
                GameBase.WindowHeight = oldHeight;
            }
        }
    }

    private static byte[] pixel(int x, int y)
    {
        byte[] rgba = new byte[4];
        GL.ReadPixels(x, GlControl.Viewport.Bottom - 1 - y, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, rgba);
        return rgba;
    }

    [Fact]
    public void TheHpGraphDrawsThePlaysHpGreenAboveHalfAndRedBelow()
    {
        Score score = new Score("x", "y", 0, 0);
        score.hpGraph = new List<Vector2> { new Vector2(0, 1), new Vector2(1000, 1), new Vector2(2000, 0.2f), new Vector2(3000, 0.2f) };
        byte[] high = null, low = null, between = null;
        drawInto(640, 480, () =>
        {
            // The region's 300 units of width take the 3000 ms; full HP is its top (y 100), none its bottom (y 200).
            HPGraphElement graph = new HPGraphElement(GameBase.Time - 5000, 1000, score, new RectangleF(100, 100, 300, 100));
            graph.Draw();
            Assert.True(graph.Finished);
            high = pixel(150, 100);
            low = pixel(350, 180);
            between = pixel(150, 150);
        });

        Assert.True(high[1] > 150 && high[0] > 100 && high[2] < 100, "full HP in yellow-green");
        Assert.True(low[0] > 200 && low[1] < 60, "low HP in red");
        Assert.Equal(0, between[0] + between[1] + between[2]);
    }

    [Fact]
    public void FullBackgroundBlurSpreadsWhatWasDrawnBetweenBeginAndEnd()
    {
        byte[] centre = null, near = null, far = null;
        drawInto(64, 64, () =>
        {
            BackgroundBlurRenderer.Update(100);
            Assert.True(BackgroundBlurRenderer.BeginDraw());
            GlControl.Texturing = false;
            GL.Color4((byte)255, (byte)255, (byte)255, (byte)255);
            GL.Begin(OpenTK.Graphics.OpenGL.PrimitiveType.Quads);
            GL.Vertex2(24, 0);
            GL.Vertex2(40, 0);
            GL.Vertex2(40, 64);
            GL.Vertex2(24, 64);
            GL.End();
            BackgroundBlurRenderer.EndDraw();
            BackgroundBlurRenderer.Update(0);
            centre = pixel(32, 32);
            near = pixel(46, 32);
            far = pixel(2, 32);
        });

        Assert.InRange(centre[0], 20, 250);
        Assert.True(near[0] > 0, "the stripe spreads sideways");
        Assert.Equal(0, far[0]);
    }
}
