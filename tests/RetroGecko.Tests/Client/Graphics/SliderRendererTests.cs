using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using osu;
using osu.Graphics.OpenGl;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using Xunit;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace RetroGecko.Tests.Client.Graphics;

/// <summary>
/// The slider renderer the program picks for GL compiles its shaders under the machine's driver and draws
/// a slider body of the given radius along the path, its fill in the slider's colour inside a border.
/// </summary>
[Collection("Client statics")]
public class SliderRendererTests
{
    [Fact]
    public void SliderBodyIsDrawnAlongThePathWithItsBorder()
    {
        int width = GameBase.WindowWidth, height = GameBase.WindowHeight;
        using (OsuGlControl form = new OsuGlControl(GraphicsMode.Default, 2, 1, GraphicsContextFlags.Default))
        using (ValbetraSliderRendererGL renderer = new ValbetraSliderRendererGL())
        {
            Assert.NotEqual(System.IntPtr.Zero, form.Handle);
            // An off-screen target of the window's size: its pixels read back whether or not the form shows.
            int texture = GL.GenTexture(), target = GL.GenFramebuffer();
            GL.BindTexture(TextureTarget.Texture2D, texture);
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, 200, 200, 0, PixelFormat.Rgba, PixelType.UnsignedByte, System.IntPtr.Zero);
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, target);
            GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, texture, 0);
            GameBase.WindowWidth = 200;
            GameBase.WindowHeight = 200;
            try
            {
                GlControl.ResetViewport(false);
                GL.ClearColor(0, 0, 0, 1);
                GL.Clear(ClearBufferMask.ColorBufferBit);

                List<Line> path = new List<Line> { new Line(new Vector2(40, 100), new Vector2(160, 100)) };
                renderer.Draw(path, null, 30, new Color(0, 0, 255), new Color(255, 0, 0));

                byte[] centre = pixel(100, 100), edge = pixel(100, 100 + 26), outside = pixel(100, 100 + 40), beyondEnd = pixel(195, 100);
                Assert.True(centre[2] > 150 && centre[0] < 80, "fill");
                Assert.True(edge[0] > 150 && edge[2] < 80, "border");
                Assert.Equal(0, outside[0] + outside[1] + outside[2]);
                Assert.Equal(0, beyondEnd[0] + beyondEnd[1] + beyondEnd[2]);
            }
            finally
            {
                GameBase.WindowWidth = width;
                GameBase.WindowHeight = height;
            }
        }
    }

    /// <summary>
    /// The RGB of a window pixel counted from the top left, as the projection places it.
    /// </summary>
    private static byte[] pixel(int x, int y)
    {
        byte[] rgba = new byte[4];
        GL.ReadPixels(x, GlControl.Viewport.Bottom - 1 - y, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, rgba);
        return rgba;
    }
}
