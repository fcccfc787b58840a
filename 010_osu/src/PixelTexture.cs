/*
 * Wraps one GL texture whose pixels arrive as byte arrays. SetData and SetDataRegion store the
 * buffer under a lock as pending data, and the real upload waits until Upload, Bind or
 * GetTextureId is called. Upload creates the texture or grows it to power-of-two storage, writes
 * either the whole image or a sub-rectangle, and always releases the pending buffer afterwards.
 * DrawQuad binds the texture and emits four textured vertices for a scaled, rotated and optionally
 * mirrored quad, into the given sink or the shared vertex buffer. Disposal drops any pending data
 * and schedules deletion of the texture.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.OpenGl;
using osu.Graphics.Primitives;
using OpenTK.Graphics.ES20;
using PixelFormat = OpenTK.Graphics.ES20.PixelFormat;
using System.Runtime.InteropServices;
using TextureTarget = OpenTK.Graphics.ES20.TextureTarget;
using osu.Helpers;

internal sealed partial class PixelTexture : TextureBase
{
    public PixelTexture(int textureWidth, int textureHeight)
    {
        Width = textureWidth;
        Height = textureHeight;
    }

    static PixelTexture()
    {
        // Shared by all instances, starts empty and is enlarged on demand in Upload.
        ScratchBuffer = new byte[0];
    }

    public override int Height { get; set; }

    public override int Width { get; set; }

    public override bool HasData()
    {
        // True when a GL texture already exists or data is waiting to be uploaded.
        return TextureId > 0 || PendingData != null;
    }

    public override int GetTextureId()
    {
        // Pending data is uploaded first, so the returned id shows the latest pixels and may be a
        // freshly generated one.
        if (PendingData != null)
            Upload();
        return TextureId;
    }

    public static void InitVertexBuffer()
    {
        // Must run before DrawQuad is called without a renderer, because that call falls back to
        // SharedVertexBuffer.
        SharedVertexBuffer = new VertexBuffer<TexturedVertex2d>(1, 100);
    }

    protected override void OnDisposing(bool disposing)
    {
        base.OnDisposing(disposing);
        ReleaseTexture();
    }

    private void ReleaseTexture()
    {
        // Uses the same lock as SetDataRegion and Upload, so a pending buffer is never released
        // while another call is using it.
        lock (this)
        {
            if (PendingData != null)
                TextureBase.ReleaseBuffer(PendingData);
            PendingData = null;
        }
        // The id is copied so the scheduled callback deletes this texture even though TextureId is
        // reset to 0 right after scheduling.
        int textureId = TextureId;
        if (textureId <= 0)
            return;
        // When the window is already disposed, no deletion is scheduled and TextureId keeps its
        // value.
        if (GameHost.GetWindow().IsDisposed)
            return;
        GameHost.Scheduler.Add(new Callback(() =>
        {
            try
            {
                GameHost.Profiler.IncrementCounter(CounterType.TextureUnload);
                GL.DeleteTextures(1, new int[1]
                {
                    textureId
                });
            }
            catch
            {
            }
        }), true);
        TextureId = 0;
    }

    /// <summary>
    /// Rotates by the angle whose sine and cosine are given; X is saved first because it is
    /// overwritten before Y needs it. Example: (1,0) with sin 1, cos 0 becomes (0,1).
    /// </summary>
    private static void Rotate(ref Vector2 vector2, float sin, float cos)
    {
        float x = vector2.X;
        vector2.X = vector2.X * cos - vector2.Y * sin;
        vector2.Y = x * sin + vector2.Y * cos;
    }

    public override void DrawQuad(Vector2 position, Vector2 origin, Color colour, Vector2 scale, float rotation, Rectangle? sourceRectangle, IVertexSink<TexturedVertex2d> renderer = null)
    {
        // Bind uploads pending data first; nothing is drawn while no texture exists or the texture
        // is dirty.
        if (!Bind())
            return;
        Rectangle rectangle = !sourceRectangle.HasValue ? new Rectangle(0, 0, Width, Height) : sourceRectangle.Value;
        Vector2 vector2_1;
        Vector2 vector2_2;
        Vector2 vector2_3;
        Vector2 vector2_4;
        float sin;
        float cos;
        // Quad size in pixels is the source size times the absolute scale; a negative scale is
        // turned into mirrored texture coordinates further down.
        float num1 = rectangle.Height * Math.Abs(scale.Y);
        float num2 = rectangle.Width * Math.Abs(scale.X);
        // The origin is given in source pixels and scaled to quad pixels, e.g. source width 64,
        // scale 2 and origin X 32 give 64.
        Vector2 origin1 = new Vector2(origin.X * num2 / rectangle.Width, origin.Y * num1 / rectangle.Height);
        vector2_1 = new Vector2(0.0f, 0.0f);
        vector2_2 = new Vector2(num2, 0.0f);
        vector2_3 = new Vector2(0.0f, num1);
        vector2_4 = new Vector2(num2, num1);
        // Shifting the corners puts the origin at (0,0), so the rotation below pivots around it
        // before the quad is moved to position.
        vector2_1 -= origin1;
        vector2_2 -= origin1;
        vector2_3 -= origin1;
        vector2_4 -= origin1;
        if ((double)rotation != 0.0)
        {
            sin = (float)Math.Sin((double)rotation);
            cos = (float)Math.Cos((double)rotation);
            Rotate(ref vector2_1, sin, cos);
            Rotate(ref vector2_2, sin, cos);
            Rotate(ref vector2_3, sin, cos);
            Rotate(ref vector2_4, sin, cos);
        }
        vector2_1 += position;
        vector2_2 += position;
        vector2_3 += position;
        vector2_4 += position;
        // Coordinates are divided by the storage size TextureWidth/TextureHeight, not by
        // Width/Height, so padding is not sampled; e.g. a source width of 100 in storage 128 wide
        // spans 0.78125.
        RectangleF rectangleF = new RectangleF((float)rectangle.X / (float)TextureWidth, (float)rectangle.Y / (float)TextureHeight, (float)rectangle.Width / (float)TextureWidth, (float)rectangle.Height / (float)TextureHeight);
        // A negative scale starts the rectangle at its far edge with a negative extent, which
        // swaps GetTop/GetBottom (or GetLeft/GetRight) and mirrors the image while the quad itself
        // keeps a positive size.
        if ((double)scale.Y < 0.0)
        {
            rectangleF.Y = rectangleF.GetBottom();
            rectangleF.Height = -rectangleF.Height;
        }
        if ((double)scale.X < 0.0)
        {
            rectangleF.X = rectangleF.GetRight();
            rectangleF.Width = -rectangleF.Width;
        }
        if (renderer == null)
            renderer = SharedVertexBuffer;
        // Corners are emitted in the order bottom-left, bottom-right, top-right, top-left, each
        // with its matching texture corner.
        renderer.Add(new TexturedVertex2d()
        {
            Position = vector2_3,
            TexturePosition = new Vector2(rectangleF.GetLeft(), rectangleF.GetBottom()),
            Colour = colour
        });
        renderer.Add(new TexturedVertex2d()
        {
            Position = vector2_4,
            TexturePosition = new Vector2(rectangleF.GetRight(), rectangleF.GetBottom()),
            Colour = colour
        });
        renderer.Add(new TexturedVertex2d()
        {
            Position = vector2_2,
            TexturePosition = new Vector2(rectangleF.GetRight(), rectangleF.GetTop()),
            Colour = colour
        });
        renderer.Add(new TexturedVertex2d()
        {
            Position = vector2_1,
            TexturePosition = new Vector2(rectangleF.GetLeft(), rectangleF.GetTop()),
            Colour = colour
        });
    }

    /// <summary>
    /// Changes the currently bound texture, so both callers bind this texture before calling it.
    /// </summary>
    private void UpdateWrapMode()
    {
        WrapMode = DefaultWrapMode;
        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)WrapMode);
        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)WrapMode);
    }

    /// <summary>
    /// A buffer still pending is released and replaced, so only the latest data is ever uploaded;
    /// clearing IsDirty lets Bind succeed again once the upload has run.
    /// </summary>
    public void SetDataRegion(byte[] data, Rectangle workingArea, int level, OpenTK.Graphics.ES20.PixelFormat format)
    {
        lock (this)
        {
            if (PendingData != null)
                TextureBase.ReleaseBuffer(PendingData);
            PixelFormat2 = format;
            Level = level;
            UploadRect = workingArea;
            PendingData = data;
            IsDirty = false;
            QueueUpload();
        }
    }

    /// <summary>
    /// Covers the whole Width by Height area at the given level.
    /// </summary>
    public override void SetData(byte[] data, int level = 0, OpenTK.Graphics.ES20.PixelFormat format = OpenTK.Graphics.ES20.PixelFormat.Rgba)
    {
        SetDataRegion(data, new Rectangle(0, 0, Width, Height), level, format);
    }

    /// <summary>
    /// Returns false when there is no texture id after uploading, or when the texture is marked
    /// dirty.
    /// </summary>
    public override bool Bind()
    {
        Upload();
        if (TextureId <= 0)
            return false;
        if (IsDirty)
            return false;
        GLWrapper.BindTexture(TextureId);
        if (WrapMode != DefaultWrapMode)
            UpdateWrapMode();
        return true;
    }

    public override bool Upload()
    {
        // These early exits leave PendingData in place, so the data is uploaded by a later call.
        if ((bool)PlatformInfo.TextureUploadsSuspended)
            return false;
        if (IsDisabled)
            return false;
        IntPtr ptr;
        lock (this)
        {
            if (PendingData == null)
                return false;
            GCHandle? nullable;
            GCHandle gcHandle;
            // An empty array is passed as a null pointer without pinning, so TexImage2D only
            // allocates storage.
            if (PendingData.Length == 0)
            {
                nullable = new GCHandle?();
                ptr = IntPtr.Zero;
            }
            else
            {
                // Pinned so the garbage collector cannot move the array while GL reads through the
                // pointer; the handle is freed in the finally block.
                nullable = new GCHandle?(GCHandle.Alloc((object)PendingData, GCHandleType.Pinned));
                gcHandle = nullable.Value;
                ptr = gcHandle.AddrOfPinnedObject();
            }
            try
            {
                // A level above 0 returns false, but the finally block still releases the pending
                // buffer, so that data is never uploaded.
                if (Level > 0)
                    return false;
                // Storage is reallocated only when no texture exists or the image has grown past
                // the allocated size; a smaller image reuses the existing storage.
                if (TextureId <= 0 || AllocatedWidth < Width || AllocatedHeight < Height)
                {
                    GameHost.Profiler.IncrementCounter(CounterType.TextureGen);
                    AllocatedWidth = Width;
                    AllocatedHeight = Height;
                    TextureWidth = TextureBase.NextPowerOfTwo(Width);
                    TextureHeight = TextureBase.NextPowerOfTwo(Height);
                    if (TextureId <= 0)
                    {
                        int[] textures = new int[1];
                        GL.GenTextures(1, textures);
                        TextureId = textures[0];
                        GLWrapper.BindTexture(TextureId);
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, 9729);
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, 9729);
                        UpdateWrapMode();
                    }
                    else
                        GLWrapper.BindTexture(TextureId);
                    // A single TexImage2D is enough only when the upload rectangle fills the whole
                    // storage, or when there is no data to write.
                    if (TextureWidth == UploadRect.Width && TextureHeight == UploadRect.Height || ptr == IntPtr.Zero)
                    {
                        GL.TexImage2D(TextureTarget2d.Texture2D, Level, TextureComponentCount.Rgba, TextureWidth, TextureHeight, 0, PixelFormat2, PixelType.UnsignedByte, ptr);
                    }
                    else
                    {
                        // RGBA needs 4 bytes per pixel, e.g. 128×64 storage needs 32768 bytes; the
                        // buffer only grows and never shrinks.
                        if (ScratchBuffer.Length < TextureWidth * TextureHeight * 4)
                            ScratchBuffer = new byte[TextureWidth * TextureHeight * 4];
                        GCHandle gcHandle1 = GCHandle.Alloc((object)ScratchBuffer, GCHandleType.Pinned);
                        // Storage is first allocated at full power-of-two size from the scratch
                        // buffer, then the caller's pixels are written into UploadRect.
                        GL.TexImage2D(TextureTarget2d.Texture2D, Level, TextureComponentCount.Rgba, TextureWidth, TextureHeight, 0, PixelFormat2, PixelType.UnsignedByte, gcHandle1.AddrOfPinnedObject());
                        gcHandle1.Free();
                        GL.TexSubImage2D(TextureTarget2d.Texture2D, Level, UploadRect.X, UploadRect.Y, UploadRect.Width, UploadRect.Height, PixelFormat2, PixelType.UnsignedByte, ptr);
                    }
                }
                else if (ptr != IntPtr.Zero)
                {
                    GameHost.Profiler.IncrementCounter(CounterType.TextureUpload);
                    GLWrapper.BindTexture(TextureId);
                    GL.TexSubImage2D(TextureTarget2d.Texture2D, Level, UploadRect.X, UploadRect.Y, UploadRect.Width, UploadRect.Height, PixelFormat2, PixelType.UnsignedByte, ptr);
                }
                return true;
            }
            finally
            {
                // Runs on every exit, including the level check, so each buffer is unpinned and
                // released and is uploaded at most once.
                if (nullable.HasValue)
                {
                    gcHandle = nullable.Value;
                    gcHandle.Free();
                }
                if (PendingData != null)
                    TextureBase.ReleaseBuffer(PendingData);
                PendingData = null;
            }
        }
    }
}
