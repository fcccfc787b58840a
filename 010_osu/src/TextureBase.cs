/*
 * Base of the GL texture behind a pTexture: the size, upload and draw calls a back-end texture
 * answers, the power-of-two rounding its padded storage uses, and a count of the bytes of pixel
 * data still waiting to be uploaded.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using osu.Graphics.OpenGl;

internal abstract class TextureBase : IDisposable
{
    private static long trackedBytes;

    /// <summary>
    /// Bytes of pixel data held in memory until their upload.
    /// </summary>
    internal static long TrackedBytes => Interlocked.Read(ref trackedBytes);

    internal bool IsDisposed { get; private set; }

    public abstract int Width();

    public abstract int Height();

    public abstract bool IsLoaded();

    public abstract int GetTextureId();

    public abstract bool Bind();

    public abstract bool Upload();

    public abstract void SetData(byte[] data, int level = 0, PixelFormat pxf = PixelFormat.Bgra);

    public abstract void DrawInternal(Vector2 location, Vector2 origin, Microsoft.Xna.Framework.Graphics.Color color, Vector2 size, float rotation, Rectangle? sourceRectangle);

    internal int TextureId => GetTextureId();

    internal bool Loaded => IsLoaded();

    internal int TextureWidth => Width();

    internal int TextureHeight => Height();

    /// <summary>
    /// Draws the texture with the given flips, which mirror it about its origin.
    /// </summary>
    internal void Draw(Vector2 position, Vector2 origin, Microsoft.Xna.Framework.Graphics.Color colour, Vector2 scale, float rotation, Rectangle? sourceRectangle, SpriteEffects effects)
    {
        if ((effects & SpriteEffects.FlipHorizontally) > 0)
            scale.X = -scale.X;
        if ((effects & SpriteEffects.FlipVertically) > 0)
            scale.Y = -scale.Y;

        DrawInternal(position, origin, colour, scale, rotation, sourceRectangle);
    }

    private bool usePointFiltering;

    /// <summary>
    /// Samples the nearest texel instead of blending neighbours, keeping pixel art sharp when scaled.
    /// </summary>
    internal bool UsePointFiltering
    {
        get => usePointFiltering;
        set
        {
            usePointFiltering = value;

            int id = GetTextureId();
            if (id <= 0)
                return;

            TextureMinFilter filter = value ? TextureMinFilter.Nearest : TextureMinFilter.Linear;
            GlControl.BindTexture(id);
            GL.TexParameter(GlControl.TextureTarget, TextureParameterName.TextureMinFilter, (int)filter);
            GL.TexParameter(GlControl.TextureTarget, TextureParameterName.TextureMagFilter, (int)filter);
        }
    }

    /// <summary>
    /// The GLSL version line for shaders written with attribute/varying: 1.20 from GL 2.1 on.
    /// </summary>
    internal static string PickGlslVersion()
    {
        return GlControl.GlVersion >= new Version(2, 1) ? "#version 120\n" : "#version 110\n";
    }

    /// <summary>
    /// Compiles a shader and answers its id; a source that does not compile throws with GL's log.
    /// </summary>
    internal static int Compile(ShaderType type, string source)
    {
        int shader = GL.CreateShader(type);
        GL.ShaderSource(shader, source);
        GL.CompileShader(shader);

        GL.GetShader(shader, ShaderParameter.CompileStatus, out int status);
        if (status == 0)
        {
            string log = GL.GetShaderInfoLog(shader);
            GL.DeleteShader(shader);
            throw new InvalidOperationException($"{type} did not compile: {log}");
        }

        return shader;
    }

    /// <summary>
    /// Counts the pending data of a whole-texture upload; UntrackMemory takes it off again.
    /// </summary>
    protected void TrackMemory()
    {
        Interlocked.Add(ref trackedBytes, (long)Width() * Height() * 4);
    }

    internal static void UntrackMemory(byte[] data)
    {
        Interlocked.Add(ref trackedBytes, -data.Length);
    }

    /// <summary>
    /// The smallest power of two that is at least value (1 for 0 or less): 100 gives 128.
    /// </summary>
    internal static int NextPowerOfTwo(int value)
    {
        int result = 1;
        while (result < value)
            result <<= 1;
        return result;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        IsDisposed = true;
    }
}
