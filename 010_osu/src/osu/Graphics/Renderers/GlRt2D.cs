/*
 * Wraps an OpenGL framebuffer with one RGBA colour texture so drawing can target an offscreen
 * image, and exposes that image as a TextureGl. The constructor builds both; Resize rebuilds them
 * only when the size changes. Bind redirects drawing and sets the viewport to the target size, and
 * Unbind restores the default framebuffer with the viewport size the caller passes in.
 */
using OpenTK.Graphics.OpenGL;
using osu.Graphics.OpenGl;
using System;

namespace osu.Graphics.Renderers
{
    internal sealed class GlRt2D : IDisposable
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int TextureId { get; private set; }
        public TextureGl Texture { get; private set; }

        private int fbo;

        public GlRt2D(int w, int h) => Create(w, h);

        private void Create(int w, int h)
        {
            // Sizes are clamped to at least 1 so a zero or negative request still yields a valid
            // texture.
            Width = System.Math.Max(1, w);
            Height = System.Math.Max(1, h);

            // color attachment, padded to the power-of-two size TextureGl draws its textures by; drawing
            // fills its Width x Height from the bottom left
            TextureId = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture2D, TextureId);
            // Storage is allocated at the next power of two, for example 300x200 becomes 512x256,
            // and a null data pointer leaves it uninitialised.
            GL.TexImage2D(
                TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba,
                TextureBase.NextPowerOfTwo(Width), TextureBase.NextPowerOfTwo(Height), 0, PixelFormat.Bgra, PixelType.UnsignedByte, IntPtr.Zero);

            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
            GL.BindTexture(TextureTarget.Texture2D, 0);

            // FBO
            fbo = GL.GenFramebuffer();
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, fbo);
            GL.FramebufferTexture2D(
                FramebufferTarget.Framebuffer,
                FramebufferAttachment.ColorAttachment0,
                TextureTarget.Texture2D, TextureId, 0);

            var status = GL.CheckFramebufferStatus(FramebufferTarget.Framebuffer);
            // An incomplete framebuffer throws, leaving Texture unassigned.
            if (status != FramebufferErrorCode.FramebufferComplete)
                throw new Exception("Bloom FBO incomplete: " + status);

            // The default framebuffer is restored so creating a target does not redirect later
            // drawing.
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);

            // wrap the GL texture id in a TextureGl
            Texture = new TextureGl(Width, Height);
            Texture.SetTextureId(TextureId);
        }

        public void Resize(int w, int h)
        {
            // Same size is a no-op; otherwise every GL object is freed and recreated empty.
            if (w == Width && h == Height) return;
            Dispose();
            Create(w, h);
        }

        public void Bind()
        {
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, fbo);
            // The viewport uses the logical size, not the padded texture size, so drawing fills
            // only that region.
            GL.Viewport(0, 0, Width, Height);
        }

        public void Unbind(int backW, int backH)
        {
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
            GL.Viewport(0, 0, backW, backH);
        }

        public void Dispose()
        {
            Texture?.Dispose();
            if (TextureId != 0) GL.DeleteTexture(TextureId);
            if (fbo != 0) GL.DeleteFramebuffer(fbo);
            // Handles are reset to 0 so a repeated Dispose, or the one inside Resize, deletes
            // nothing twice.
            Texture = null; TextureId = 0; fbo = 0;
        }
    }
}
