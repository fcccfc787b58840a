/*
 * An off-screen GL target the size given: a framebuffer with a colour texture (GlRt2D). Bind draws into it
 * over its whole size, in its pixels from the top left; Unbind returns to the framebuffer bound before, over
 * the window.
 */
using System;
using OpenTK.Graphics.OpenGL;
using osu.Graphics.Renderers;

namespace osu.Graphics.OpenGl
{
    internal sealed class RenderTarget2D : IDisposable
    {
        private readonly GlRt2D target;
        private int previousFramebuffer;

        internal RenderTarget2D(int width, int height)
        {
            target = new GlRt2D(width, height);
        }

        internal int Width => target.Width;
        internal int Height => target.Height;
        internal TextureGl Texture => target.Texture;

        internal void Bind()
        {
            GL.GetInteger(GetPName.FramebufferBinding, out previousFramebuffer);
            target.Bind();
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.Ortho(0, Width, Height, 0, -1, 1);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
        }

        internal void Unbind()
        {
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, previousFramebuffer);
            GlControl.ResetViewport(false);
        }

        public void Dispose() => target.Dispose();
    }
}
