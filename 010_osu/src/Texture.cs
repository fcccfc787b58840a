/*
 * Holds pixel data for an OpenGL texture in memory and uploads it the first time the texture is
 * bound or its id is requested, then drops the managed copy. SetData stores the bytes, target
 * region, mip level and format under a lock and tracks their memory. Upload runs from Bind and
 * GetTextureId: it creates the GL texture if none exists, writes the region, and clears the
 * pending data whether or not it succeeds. DrawInternal binds the texture and draws one
 * immediate-mode quad that can be translated, rotated, offset by an origin and mirrored by a
 * negative size. Dispose drops pending data and queues the GL delete on the render scheduler.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using OpenTK.Graphics.OpenGL;
using osu.Graphics.OpenGl;

internal sealed class TextureGl : TextureBase
{
    /// <summary>
    /// Zero-filled buffer shared by all instances and grown on demand; it supplies the initial
    /// contents of padded power-of-two storage before the real region is written over part of it.
    /// </summary>
    private static byte[] scratchBuffer = new byte[0];

    /// <summary>
    /// Padded storage size from TextureBase.NextPowerOfTwo, used for allocation and for UV
    /// normalisation; it is set only for the Texture2D target and stays 0 for other targets, which
    /// use pixel coordinates instead.
    /// </summary>
    private int sourceHeight;
    private int sourceWidth;
    private int height;
    private int width;
    /// <summary>
    /// -1 means no GL texture, 0 is held while an upload is in progress, and a positive value is a
    /// live texture name.
    /// </summary>
    private int textureId;
    private int mipLevel;
    private PixelFormat pixelFormat;
    private Rectangle sourceRect;
    /// <summary>
    /// Non-null means an upload is still owed; reads and writes are guarded by lock(this).
    /// </summary>
    private byte[] pixelData;

    public TextureGl(int w, int h)
    {
        textureId = -1;

        width = w;
        height = h;

        if (GlControl.TextureTarget == TextureTarget.Texture2D)
        {
            sourceWidth = TextureBase.NextPowerOfTwo(w);
            sourceHeight = TextureBase.NextPowerOfTwo(h);
        }
    }

    public override int Height() => height;

    public override int Width() => width;

    /// <summary>
    /// Pending data counts as loaded, so this is true before any GL texture exists.
    /// </summary>
    public override bool IsLoaded() => textureId > 0 || pixelData != null;

    public override int GetTextureId()
    {
        if (pixelData != null)
            Upload();

        return textureId;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        // The lock keeps a concurrent Upload from pinning the array while it is being released.
        lock (this)
        {
            if (pixelData != null)
                TextureBase.UntrackMemory(pixelData);

            pixelData = null;
        }

        ScheduleDeleteTexture();
    }

    private void ScheduleDeleteTexture()
    {
        if (textureId == -1)
            return;

        // When the context is already disposed, nothing is queued and textureId keeps its value.
        if (RenderContext.Instance.IsDisposed)
            return;

        // The id is copied because the field is reset to -1 below, before the queued action runs
        // on the render thread.
        var id = textureId;
        RenderContext.Scheduler.EnqueueAction(() =>
        {
            try
            {
                if (GL.IsTexture(id))
                {
                    var textures = new[] { id };

                    GL.DeleteTextures(1, textures);
                }
            }
            catch
            {
            }
        }, false);

        // Resetting here lets a later Upload create a fresh texture instead of reusing the deleted
        // name.
        textureId = -1;
    }

    public override void DrawInternal(Vector2 location, Vector2 origin, Microsoft.Xna.Framework.Graphics.Color color, Vector2 size, float rotation, Rectangle? sourceRectangle)
    {
        // Bind uploads any pending data first; nothing is drawn without a valid texture id.
        if (!Bind()) return;

        Rectangle sRect = sourceRectangle == null ? new Rectangle(0, 0, Width(), Height()) : sourceRectangle.Value;

        // Size acts as a scale factor: the absolute value gives the drawn extent and the sign
        // selects mirroring, so a 64-pixel-wide source with size.X = -2 draws 128 wide with flipX
        // set.
        float absHeight = sRect.Height * Math.Abs(size.Y);
        float absWidth = sRect.Width * Math.Abs(size.X);

        // The origin is given in source pixels and is scaled into drawn units, so origin.X 32 at
        // scale 2 becomes 64.
        Vector2 originRatio = new Vector2(origin.X * absWidth / sRect.Width, origin.Y * absHeight / sRect.Height);

        bool flipY = size.Y < 0;
        bool flipX = size.X < 0;

        GlControl.SetColour(color);

        // Translating to the location, then rotating, then shifting by the origin makes the
        // rotation pivot on the origin point.
        GL.PushMatrix();
        GL.Translate(location.X, location.Y, 0.0f);
        if (rotation != 0)
            GL.Rotate(MathHelper.RadiansToDegrees(rotation), 0.0f, 0.0f, 1.0f);
        if (originRatio != Vector2.Zero)
            GL.Translate(-originRatio.X, -originRatio.Y, 0.0f);


        GL.Begin(PrimitiveType.Quads);

        // Texture2D uses coordinates normalised by the padded size so the padding is never
        // sampled; the other target takes texture coordinates in pixels.
        if (GlControl.TextureTarget == TextureTarget.Texture2D)
        {
            // Example: Left 0 and Right 100 on a sourceWidth of 128 give u from 0 to 0.78125.
            float u1 = (float)sRect.Left / sourceWidth;
            float u2 = (float)sRect.Right / sourceWidth;
            float v1 = (float)sRect.Top / sourceHeight;
            float v2 = (float)sRect.Bottom / sourceHeight;

            // Vertices run bottom-left, bottom-right, top-right, top-left; each flag swaps the
            // matching pair of texture coordinates.
            GL.TexCoord2(flipX ? u2 : u1, flipY ? v1 : v2);
            GL.Vertex2(0.0f, absHeight);

            GL.TexCoord2(flipX ? u1 : u2, flipY ? v1 : v2);
            GL.Vertex2(absWidth, absHeight);

            GL.TexCoord2(flipX ? u1 : u2, flipY ? v2 : v1);
            GL.Vertex2(absWidth, 0.0f);

            GL.TexCoord2(flipX ? u2 : u1, flipY ? v2 : v1);
            GL.Vertex2(0, 0);
        }
        else
        {
            GL.TexCoord2(flipX ? sRect.Right : sRect.Left, flipY ? sRect.Top : sRect.Bottom);
            GL.Vertex2(0.0f, absHeight);

            GL.TexCoord2(flipX ? sRect.Left : sRect.Right, flipY ? sRect.Top : sRect.Bottom);
            GL.Vertex2(absWidth, absHeight);

            GL.TexCoord2(flipX ? sRect.Left : sRect.Right, flipY ? sRect.Bottom : sRect.Top);
            GL.Vertex2(absWidth, 0.0f);

            GL.TexCoord2(flipX ? sRect.Right : sRect.Left, flipY ? sRect.Bottom : sRect.Top);
            GL.Vertex2(0, 0);
        }

        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// Sets the name directly without touching pending data or scheduling deletion of a previous
    /// name.
    /// </summary>
    public void SetTextureId(int id)
    {
        textureId = id;
    }

    public void SetData(byte[] data, Rectangle updatedRegion, int level, PixelFormat pxf)
    {
        // The old pending array is untracked before it is replaced, so tracked memory stays
        // balanced when SetData is called repeatedly.
        lock (this)
        {
            if (pixelData != null)
                TextureBase.UntrackMemory(pixelData);

            pixelFormat = pxf;
            mipLevel = level;
            sourceRect = updatedRegion;
            pixelData = data;

            TrackMemory();
        }
    }

    public override void SetData(byte[] data, int level = 0, PixelFormat pxf = PixelFormat.Bgra)
    {
        // Covers the whole logical texture, not the padded size.
        SetData(data, new Rectangle(0, 0, width, height), level, pxf);
    }

    public override bool Bind()
    {
        // Upload returns false when nothing is pending, and any existing texture is still bound.
        Upload();

        if (textureId <= 0)
            return false;

        GlControl.BindTexture(textureId);

        return true;
    }

    public override bool Upload()
    {
        lock (this)
        {
            if (pixelData == null)
                return false;

            // Pinning lets GL read the managed array by address; an empty array passes a null
            // pointer instead.
            GCHandle? handle = pixelData.Length > 0 ? GCHandle.Alloc(pixelData, GCHandleType.Pinned) : (GCHandle?)null;

            IntPtr buffer = handle.HasValue ? handle.Value.AddrOfPinnedObject() : IntPtr.Zero;

            try
            {
                bool generateMipmaps = false;

                int newId = textureId;
                // A new texture is created only for mip level 0 when no texture exists yet.
                if (mipLevel == 0 && textureId < 0)
                {
                    ScheduleDeleteTexture();

                    generateMipmaps = true;

                    int[] genId = new int[1];
                    GL.GenTextures(1, genId);
                    newId = genId[0];
                }

                // Levels above 0 are not uploaded, and the finally block still discards their
                // data.
                if (mipLevel > 0)
                    return false;

                // If a GL call throws, textureId stays 0, so Bind returns false and the generated
                // name is never recorded.
                textureId = 0;

                GlControl.BindTexture(newId);
                GL.TexParameter(GlControl.TextureTarget, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                GL.TexParameter(GlControl.TextureTarget, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);

                // Clamp-to-edge wrapping is set only on GL 1.2 or newer.
                if (GlControl.GlVersion >= new Version(1, 2))
                {
                    GL.TexParameter(GlControl.TextureTarget, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
                    GL.TexParameter(GlControl.TextureTarget, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
                }

                // True only for a newly created texture, whose storage must be allocated with
                // TexImage2D; otherwise the region is written into existing storage.
                if (generateMipmaps)
                {
                    if (GlControl.TextureTarget == TextureTarget.Texture2D)
                    {
                        // A region matching the padded size is uploaded in one call; otherwise
                        // padded storage is first filled from the zeroed scratch buffer and the
                        // region is written on top.
                        if (sourceWidth == sourceRect.Width && sourceHeight == sourceRect.Height)
                            GL.TexImage2D(GlControl.TextureTarget, mipLevel, PixelInternalFormat.Rgba, sourceWidth, sourceHeight, 0, pixelFormat, PixelType.UnsignedByte, buffer);
                        else
                        {
                            // Four bytes per pixel, so a 128x64 texture needs 32768 bytes.
                            if (scratchBuffer.Length < sourceWidth * sourceHeight * 4)
                                scratchBuffer = new byte[sourceWidth * sourceHeight * 4];

                            GCHandle scratchHandle = GCHandle.Alloc(scratchBuffer, GCHandleType.Pinned);

                            GL.TexImage2D(GlControl.TextureTarget, mipLevel, PixelInternalFormat.Rgba, sourceWidth, sourceHeight, 0, pixelFormat, PixelType.UnsignedByte, scratchHandle.AddrOfPinnedObject());

                            scratchHandle.Free();

                            GL.TexSubImage2D(GlControl.TextureTarget, mipLevel, sourceRect.X, sourceRect.Y, sourceRect.Width, sourceRect.Height, pixelFormat, PixelType.UnsignedByte, buffer);
                        }
                    }
                    else
                    {
                        if (Width() == sourceRect.Width && Height() == sourceRect.Height)
                            GL.TexImage2D(GlControl.TextureTarget, mipLevel, PixelInternalFormat.Rgba, Width(), Height(), 0, pixelFormat, PixelType.UnsignedByte, buffer);
                        else
                        {
                            // A null pointer allocates storage without initial contents.
                            GL.TexImage2D(GlControl.TextureTarget, mipLevel, PixelInternalFormat.Rgba, Width(), Height(), 0, pixelFormat, PixelType.UnsignedByte, IntPtr.Zero);
                            GL.TexSubImage2D(GlControl.TextureTarget, mipLevel, sourceRect.X, sourceRect.Y, sourceRect.Width, sourceRect.Height, pixelFormat, PixelType.UnsignedByte, buffer);
                        }
                    }
                }
                else
                    GL.TexSubImage2D(GlControl.TextureTarget, mipLevel, sourceRect.X, sourceRect.Y, sourceRect.Width, sourceRect.Height, pixelFormat, PixelType.UnsignedByte, buffer);

                // The id is published only after every GL call has succeeded.
                textureId = newId;

                return true;
            }
            finally
            {
                if (handle.HasValue)
                    handle.Value.Free();

                // Pending data is always dropped, even after a failure or an early return, so a
                // failed upload is not retried.
                if (pixelData != null)
                    TextureBase.UntrackMemory(pixelData);

                pixelData = null;
            }
        }
    }
}
