/*
 * The fixed-function GL state the 2D drawing uses, kept in one place so that textures, blending and
 * colour are only changed when they differ from what is already set. ResetViewport makes the
 * window's client area the viewport with a pixel orthographic projection (0,0 at the top left);
 * ResetState puts back what sprite drawing expects after other code has changed the state.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace osu.Graphics.OpenGl;

internal static partial class GlControl
{
    internal static readonly TextureTarget TextureTarget = TextureTarget.Texture2D;

    private static int boundTexture = -1;
    private static BlendingFactorSrc blendSource = BlendingFactorSrc.SrcAlpha;
    private static BlendingFactorDest blendDestination = BlendingFactorDest.OneMinusSrcAlpha;
    private static bool texturing;
    private static bool blending;
    private static Version glVersion;
    private static bool? supportsGlsl;
    private static bool? canUseFbo;

    internal static System.Drawing.Rectangle Viewport { get; private set; }

    /// <summary>
    /// The area the orthographic projection maps onto the viewport, in window pixels.
    /// </summary>
    internal static System.Drawing.RectangleF Ortho { get; private set; }

    internal static Matrix4 ProjectionMatrix { get; private set; }

    internal static Version GlVersion
    {
        get
        {
            if (glVersion == null)
            {
                // The version string starts with "major.minor", followed by vendor details.
                string version = GL.GetString(StringName.Version) ?? "1.1";
                string[] parts = version.Split(' ')[0].Split('.');
                glVersion = new Version(int.Parse(parts[0]), parts.Length > 1 ? int.Parse(parts[1]) : 0);
            }

            return glVersion;
        }
    }

    internal static bool SupportsGLSL => supportsGlsl ??= GlVersion >= new Version(2, 0);

    internal static bool CanUseFBO => canUseFbo ??= GlVersion >= new Version(3, 0) || GL.GetString(StringName.Extensions).Contains("GL_EXT_framebuffer_object");

    internal static bool Texturing
    {
        get => texturing;
        set
        {
            if (value == texturing)
                return;
            texturing = value;
            if (value)
                GL.Enable(EnableCap.Texture2D);
            else
                GL.Disable(EnableCap.Texture2D);
        }
    }

    internal static bool Blending
    {
        get => blending;
        set
        {
            if (value == blending)
                return;
            blending = value;
            if (value)
                GL.Enable(EnableCap.Blend);
            else
                GL.Disable(EnableCap.Blend);
        }
    }

    internal static void BindTexture(int id)
    {
        if (id == boundTexture)
            return;
        boundTexture = id;
        GL.BindTexture(TextureTarget, id);
    }

    internal static void BindBuffer(BufferTarget target, int id)
    {
        GL.BindBuffer(target, id);
    }

    internal static void SetBlend(BlendingFactorSrc source, BlendingFactorDest destination)
    {
        Blending = true;
        if (source == blendSource && destination == blendDestination)
            return;
        blendSource = source;
        blendDestination = destination;
        GL.BlendFunc(source, destination);
    }

    internal static void SetColour(Color colour)
    {
        GL.Color4(colour.R, colour.G, colour.B, colour.A);
    }

    internal static void SetColour(Color colour, byte alpha)
    {
        GL.Color4(colour.R, colour.G, colour.B, alpha);
    }

    /// <summary>
    /// Sets the viewport to the window and the projection to its pixels. With flip, 0,0 is the bottom
    /// left (the layout of a render target read back), else the top left.
    /// </summary>
    internal static void ResetViewport(bool flip)
    {
        // GL counts from the surface's bottom, and the window shows its top (see OsuGlControl.SurfaceHeight), below the editor's menu bar when it shows.
        int bottom = (GameBase.GlControl?.SurfaceHeight ?? GameBase.WindowHeight) - GameBase.WindowHeight - GameBase.MenuHeight;
        Viewport = new System.Drawing.Rectangle(0, bottom, GameBase.WindowWidth, GameBase.WindowHeight);
        Ortho = new System.Drawing.RectangleF(0, 0, GameBase.WindowWidth, GameBase.WindowHeight);
        ProjectionMatrix = flip
            ? Matrix4.CreateOrthographicOffCenter(Ortho.Left, Ortho.Right, Ortho.Top, Ortho.Bottom, -1, 1)
            : Matrix4.CreateOrthographicOffCenter(Ortho.Left, Ortho.Right, Ortho.Bottom, Ortho.Top, -1, 1);

        GL.Viewport(Viewport);
        GL.MatrixMode(MatrixMode.Projection);
        Matrix4 projection = ProjectionMatrix;
        GL.LoadMatrix(ref projection);
        GL.MatrixMode(MatrixMode.Modelview);
        GL.LoadIdentity();
    }

    /// <summary>
    /// Forgets the cached state and sets what sprite drawing expects: textured, alpha-blended quads
    /// with no depth test or culling.
    /// </summary>
    internal static void ResetState()
    {
        texturing = false;
        Texturing = true;
        blending = false;
        blendSource = BlendingFactorSrc.Zero;
        blendDestination = BlendingFactorDest.Zero;
        SetBlend(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
        GL.Disable(EnableCap.DepthTest);
        GL.Disable(EnableCap.CullFace);
        GL.BindTexture(TextureTarget, 0);
        boundTexture = 0;
    }
}
