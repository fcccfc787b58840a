/*
 * Blurs whatever the caller draws between BeginDraw and EndDraw. That drawing is sent to an
 * offscreen capture target, then run through a Kawase-style chain: downsample passes into half,
 * quarter and eighth size targets, and upsample passes back to full size. The result is composited
 * onto whatever target was active before. Update stores a 0–100 percent that sets both how many
 * levels the chain uses and how strongly the blurred image is faded over the unblurred capture.
 * Three nested static classes run this same sequence for XNA Direct3D 9, OpenGL and SharpDX
 * Direct3D 11, and the outer methods pick one from the GameBase backend flags. Each backend caches
 * its targets, shaders and states in static fields, rebuilds them when the device or size changes,
 * and swallows exceptions in EndDraw so a blur failure does not escape into the caller's frame.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics.DirectX11;
using osu.Graphics.OpenGl;
using osu.Graphics.Renderers;
using osu.Helpers;
using OpenTK.Graphics.OpenGL;
using RenderTarget2D = Microsoft.Xna.Framework.Graphics.RenderTarget2D;
using SD3DCompiler = SharpDX.D3DCompiler;
using SDX = SharpDX;
using SD3D = SharpDX.Direct3D;
using SD3D11 = SharpDX.Direct3D11;
using SDXGI = SharpDX.DXGI;

namespace osu.Graphics.Renderers
{
    internal static class BackgroundBlurRenderer
    {
        #region Constants

        /// <summary>
        /// Number of downsample levels at full strength. Every blurTargets array has
        /// MAX_BLUR_ITERATIONS + 1 = 4 slots: full size, 1/2, 1/4 and 1/8. Each EnsureResources
        /// fills exactly slots 0..3 by hand, so changing this value also means changing those
        /// allocations.
        /// </summary>
        private const int MAX_BLUR_ITERATIONS = 3;

        #endregion Constants

        private static int targetBlur;

        /// <summary>
        /// Blur strength in percent, kept within 0..100 by Update. A value of 0 makes both
        /// BeginDraw and EndDraw return at once. Any positive value reaches the backend, where
        /// PercentToIterations and PercentToAlpha turn it into a pass count and a fade amount.
        /// </summary>
        private static int currentBlur;

        #region Internal Methods

        /// <summary>
        /// Only stores the strength; no GPU work happens here. Takes effect on the next
        /// BeginDraw/EndDraw pair.
        /// </summary>
        internal static void Update(int blur)
        {
            // Out-of-range input is clamped rather than rejected: 150 becomes 100 and -5 becomes
            // 0, which turns the blur off.
            currentBlur = OsuMathHelper.Clamp(blur, 0, 100);
        }

        /// <summary>
        /// Returns true only when a backend has redirected rendering into its capture target. The
        /// caller then draws the background and must call EndDraw to blur it and put it on the
        /// original target. A false result means nothing was redirected, and drawing proceeds
        /// normally.
        /// </summary>
        internal static bool BeginDraw()
        {
            if (currentBlur <= 0)
                return false;

            // The flags are tested in a fixed order: D3D, then OGL, then DX11. The first flag that
            // is set decides the backend, and a backend that cannot start returns false without
            // trying the next one.
            if (GameBase.D3D)
                return D3D9.BeginDraw(currentBlur);

            if (GameBase.OGL)
                return OpenGL.BeginDraw(currentBlur);

            if (GameBase.DX11)
                return DX11.BeginDraw(currentBlur);

            return false;
        }

        /// <summary>
        /// Each backend's EndDraw returns at once unless its own BeginDraw succeeded, so calling
        /// this after a failed BeginDraw is harmless.
        /// </summary>
        internal static void EndDraw()
        {
            // This check reads currentBlur again instead of remembering what BeginDraw did. Update
            // should therefore not set the blur to 0 between a successful BeginDraw and this call,
            // or the backend's capture target stays bound.
            if (currentBlur <= 0)
                return;

            // Same D3D/OGL/DX11 order as BeginDraw, so the backend that began the capture is the
            // one that ends it, provided the flags have not changed in between.
            if (GameBase.D3D)
                D3D9.EndDraw();
            else if (GameBase.OGL)
                OpenGL.EndDraw();
            else if (GameBase.DX11)
                DX11.EndDraw();
        }

        /// <summary>
        /// Releases all three backends whichever one is in use. Each backend's Dispose checks every
        /// resource for null, so a backend that was never used has nothing to free.
        /// </summary>
        internal static void Dispose()
        {
            D3D9.Dispose();
            OpenGL.Dispose();
            DX11.Dispose();
        }

        #endregion Internal Methods

        /// <summary>
        /// Maps percent to the number of down/up levels: 0 or less gives 0 (no blur), 1–33 gives 1,
        /// 34–66 gives 2, and 67 or more gives 3. For example, 50 gives 2 levels, so the chain
        /// stops at the quarter-size target.
        /// </summary>
        private static int PercentToIterations(int percent)
        {
            if (percent <= 0)
                return 0;
            if (percent < 34)
                return 1;
            if (percent < 67)
                return 2;
            return MAX_BLUR_ITERATIONS;
        }

        /// <summary>
        /// Linear fade amount for the blurred layer, using integer division: 50 gives 12750 / 100 =
        /// 127, and 100 gives 255. Only 255 makes EndDraw draw the blurred image alone; any lower
        /// value blends it over the sharp capture.
        /// </summary>
        private static byte PercentToAlpha(int percent)
        {
            return (byte)OsuMathHelper.Clamp((percent * 255) / 100, 0, 255);
        }

        #region D3D9

        /// <summary>
        /// XNA Direct3D 9 backend. It captures into a RenderTarget2D with its own depth buffer and
        /// blurs using two effect files loaded through dEffect.FromResource. The final image is
        /// drawn back with GameBase.spriteBatch.
        /// </summary>
        private static class D3D9
        {
            /// <summary>
            /// Full-size color target the caller's background is drawn into. BeginDraw binds it
            /// together with backgroundCaptureDepth, which has the same size.
            /// </summary>
            private static RenderTarget2D backgroundCaptureTarget;

            /// <summary>
            /// Slot 0 is full size, 1 is half, 2 is quarter and 3 is eighth. Down passes write
            /// slots 1..n and up passes write n-1..0, so slot 0 holds the finished blur.
            /// </summary>
            private static RenderTarget2D[] blurTargets = new RenderTarget2D[MAX_BLUR_ITERATIONS + 1];

            /// <summary>
            /// Device the cached targets were created on. EnsureResources sets it, and
            /// EnsureEffects compares against it to drop effects tied to an earlier device.
            /// </summary>
            private static GraphicsDevice targetDevice;

            /// <summary>
            /// Capture width in pixels. It also drives the half-pixel offsets of every pass and the
            /// composite rectangle. DisposeTargets resets it to 0, which forces recreation.
            /// </summary>
            private static int targetWidth;

            private static int targetHeight;

            private static VertexDeclaration blurVertexDecl;

            /// <summary>
            /// Clamped percent saved by BeginDraw, because EndDraw takes no arguments but needs it
            /// to compute the fade alpha.
            /// </summary>
            private static int activePercent;

            /// <summary>
            /// Level count chosen by BeginDraw and replayed by EndDraw through RenderBlur.
            /// </summary>
            private static int activeIterations;

            /// <summary>
            /// Set only once the capture target is about to be bound. EndDraw clears it first, so a
            /// second EndDraw without a new BeginDraw does nothing.
            /// </summary>
            private static bool active;

            /// <summary>
            /// Null when slot 0 held no RenderTarget2D. Restoring null in XNA binds the back buffer
            /// again.
            /// </summary>
            private static RenderTarget2D previousTarget;

            /// <summary>
            /// Viewport in effect at BeginDraw. Its size also sets the capture size, so the capture
            /// matches the area the caller was drawing into.
            /// </summary>
            private static Viewport previousViewport;

            /// <summary>
            /// Depth buffer bound at BeginDraw. It is swapped out for backgroundCaptureDepth during
            /// the capture and put back by RestorePreviousTarget.
            /// </summary>
            private static DepthStencilBuffer previousDepth;

            private static DepthStencilBuffer backgroundCaptureDepth;

            private static Effect kawaseUp;

            private static Effect kawaseDown;

            /// <summary>
            /// Vertex layout for the blur quad: a 12-byte position followed by an 8-byte texture
            /// coordinate, 20 bytes per vertex.
            /// </summary>
            private struct BlurVertex
            {
                public Vector3 Position;

                public Vector2 TexCoord;

                public BlurVertex(Vector3 position, Vector2 texCoord)
                {
                    Position = position;
                    TexCoord = texCoord;
                }

                /// <summary>
                /// The second element starts at byte offset 12 because the Vector3 position takes
                /// three 4-byte floats. Both elements read from stream 0.
                /// </summary>
                public static readonly VertexElement[] VertexElements = new[]
                {
                    new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
                    new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
                };
            }

            /// <summary>
            /// Two triangles, 0-1-2 and 0-2-3, that share the diagonal from vertex 0 to vertex 2
            /// and together cover the four quad corners.
            /// </summary>
            private static readonly short[] quadIndices = { 0, 1, 2, 0, 2, 3 };

            /// <summary>
            /// Makes sure both Kawase effects exist for this device, loading whichever is missing.
            /// Returns false if the device is gone or either load yields null, and BeginDraw then
            /// skips the blur for this frame.
            /// </summary>
            private static bool EnsureEffects(GraphicsDevice gd)
            {
                if (gd == null || gd.IsDisposed)
                    return false;

                // targetDevice is only updated by EnsureResources, which BeginDraw calls
                // afterwards. A device change therefore drops the old effects here, and the
                // resources follow right after.
                if (targetDevice != gd)
                {
                    DisposeEffect(ref kawaseUp);
                    DisposeEffect(ref kawaseDown);
                }

                if (kawaseUp == null)
                    kawaseUp = dEffect.FromResource(gd, "KawaseUpD3D");

                if (kawaseDown == null)
                    kawaseDown = dEffect.FromResource(gd, "KawaseDownD3D");

                // Both effects are needed because every blur runs at least one down pass and one
                // up pass.
                return kawaseUp != null && kawaseDown != null;
            }

            /// <summary>
            /// Saves the current target, viewport and depth buffer, makes sure effects and targets
            /// exist, then binds the cleared capture target. Every early return happens before any
            /// device state changes, so a false result leaves the device as it was.
            /// </summary>
            internal static bool BeginDraw(int percent)
            {
                GraphicsDevice gd = GameBase.graphics == null ? null : GameBase.graphics.GraphicsDevice;
                if (gd == null || gd.IsDisposed)
                    return false;

                if (!EnsureEffects(gd))
                    return false;

                // The level count is checked before any state is saved. A percent that maps to 0
                // levels therefore costs nothing.
                activeIterations = PercentToIterations(percent);
                if (activeIterations <= 0)
                    return false;

                activePercent = OsuMathHelper.Clamp(percent, 0, 100);

                // GetRenderTarget can return a surface that is not a RenderTarget2D, in which case
                // the cast yields null and the back buffer is restored later.
                previousTarget = gd.GetRenderTarget(0) as RenderTarget2D;
                previousViewport = gd.Viewport;
                previousDepth = gd.DepthStencilBuffer;

                // Guards against a zero-sized viewport so every created target is at least 1×1.
                int width = Math.Max(1, previousViewport.Width);
                int height = Math.Max(1, previousViewport.Height);

                // This may dispose and recreate every target. The capture target check below
                // catches a failed recreation.
                EnsureResources(gd, width, height);

                if (backgroundCaptureTarget == null || backgroundCaptureTarget.IsDisposed)
                    return false;

                // Set before any binding, so EndDraw will restore the saved state even if the
                // caller's drawing throws after this returns true.
                active = true;

                // Clears every sampler slot first, so no texture left bound by earlier drawing is
                // still attached when its surface is rendered into.
                UnbindTextures(gd);

                // The capture depth buffer is bound together with the capture target so the
                // caller's depth-tested drawing has a buffer of matching size.
                gd.SetRenderTarget(0, backgroundCaptureTarget);
                gd.DepthStencilBuffer = backgroundCaptureDepth;

                SetViewport(gd, targetWidth, targetHeight);
                // Clears to transparent black. Areas the caller does not draw stay empty, and when
                // composited with AlphaBlend they leave the original target visible.
                gd.Clear(ClearOptions.Target, Color.TransparentBlack, 1f, 0);

                return true;
            }

            /// <summary>
            /// Resolves the capture and blurs it. It then restores the saved target and draws the
            /// result there: the blurred texture alone at full alpha, otherwise the sharp capture
            /// followed by the blurred one faded on top. If the blur fails, the sharp capture is
            /// drawn alone.
            /// </summary>
            internal static void EndDraw()
            {
                if (!active)
                    return;

                // Cleared before any work, so an exception below cannot leave the renderer
                // thinking a capture is still open.
                active = false;

                GraphicsDevice gd = GameBase.graphics == null ? null : GameBase.graphics.GraphicsDevice;
                if (gd == null || gd.IsDisposed)
                    return;

                try
                {
                    // Resolving copies the rendered surface into the texture that GetTexture
                    // returns. Without it the blur would read stale contents.
                    gd.ResolveRenderTarget(0);
                    Texture2D captured = backgroundCaptureTarget.GetTexture();
                    if (captured == null || captured.IsDisposed)
                        return;

                    // May return null if any intermediate texture cannot be fetched, which leads
                    // to the unblurred branch below.
                    Texture2D blurred = RenderBlur(gd, captured, activeIterations);

                    // Restored before compositing so the sprite draws land on the caller's target
                    // rather than on the last blur target.
                    RestorePreviousTarget(gd);

                    byte blurAlpha = PercentToAlpha(activePercent);
                    if (blurred != null && !blurred.IsDisposed)
                    {
                        // At 255 the blurred image fully covers anything beneath it, so drawing
                        // the sharp capture first would be wasted.
                        if (blurAlpha >= 255)
                        {
                            DrawFullscreenTexture(gd, blurred, 255);
                        }
                        else
                        {
                            // Crossfade: at percent 50 the alpha is 127, so roughly half of each
                            // layer shows in the result.
                            DrawFullscreenTexture(gd, captured, 255);
                            DrawFullscreenTexture(gd, blurred, blurAlpha);
                        }
                    }
                    else
                    {
                        DrawFullscreenTexture(gd, captured, 255);
                    }
                }
                catch (Exception)
                {
                    // Never let the optional blur path break normal shader selection rendering.
                }
                finally
                {
                    // Runs again even after the restore above, so the device is left correct when
                    // an exception skipped that earlier restore. The saved references are then
                    // cleared so no stale target is kept alive.
                    RestorePreviousTarget(gd);
                    previousTarget = null;
                    previousDepth = null;
                }
            }

            /// <summary>
            /// Runs the down chain from the capture into slots 1..n, then the up chain back to slot
            /// 0. With 2 levels the order is: capture→1 (half), 1→2 (quarter), 2→1, 1→0. Slot 1 is
            /// overwritten on the way back up.
            /// </summary>
            private static Texture2D RenderBlur(GraphicsDevice gd, Texture2D source, int iterations)
            {
                if (source == null || source.IsDisposed)
                    return null;

                // Clamped to at least 1 so slot 0 is always written and returned. A 0 from the
                // caller therefore still gives one level.
                iterations = OsuMathHelper.Clamp(iterations, 1, MAX_BLUR_ITERATIONS);

                Texture2D current = source;

                // Each pass reads the texture the previous pass resolved, so the source shrinks by
                // half at each step.
                for (int i = 1; i <= iterations; i++)
                {
                    RenderBlurPass(gd, kawaseDown, current, blurTargets[i]);
                    current = blurTargets[i].GetTexture();
                    if (current == null || current.IsDisposed)
                        return null;
                }

                // Counts down to slot 0, which is the only full-size blur target, so the returned
                // texture matches the capture size.
                for (int i = iterations - 1; i >= 0; i--)
                {
                    RenderBlurPass(gd, kawaseUp, current, blurTargets[i]);
                    current = blurTargets[i].GetTexture();
                    if (current == null || current.IsDisposed)
                        return null;
                }

                return current;
            }

            /// <summary>
            /// Draws one full-target quad with the given effect, reading source and writing target.
            /// The function returns without drawing if any input is missing or disposed. The caller
            /// still reads target's texture afterwards.
            /// </summary>
            private static void RenderBlurPass(GraphicsDevice gd, Effect effect, Texture2D source, RenderTarget2D target)
            {
                if (effect == null || source == null || source.IsDisposed || target == null || target.IsDisposed)
                    return;

                // The source may be a target's own texture from an earlier pass. Unbinding first
                // keeps no sampler attached to the surface about to be written.
                UnbindTextures(gd);
                // Depth is unused here. With no depth buffer bound, the smaller targets do not
                // have to match the full-size capture depth buffer.
                gd.DepthStencilBuffer = null;
                gd.SetRenderTarget(0, target);

                SetViewport(gd, target.Width, target.Height);
                gd.Clear(ClearOptions.Target, Color.TransparentBlack, 1f, 0);

                // Each state below is forced so the quad overwrites every pixel of the target
                // exactly once, whatever the caller left set.
                gd.RenderState.DepthBufferEnable = false;
                gd.RenderState.DepthBufferWriteEnable = false;
                gd.RenderState.CullMode = CullMode.None;
                gd.RenderState.AlphaBlendEnable = false;
                gd.RenderState.SeparateAlphaBlendEnabled = false;
                gd.RenderState.AlphaTestEnable = false;

                EnsureBlurVertexDeclaration(gd);
                gd.VertexDeclaration = blurVertexDecl;

                // Offsets are based on the full capture size at every level. With a 1920-wide
                // capture, 0.5/1920 times the shaders' offset factor of 4 is 1/960 in UV: one
                // texel of the half-size target, half a texel of the quarter-size one.
                Vector2 halfPixel = new Vector2(0.5f / Math.Max(1, targetWidth), 0.5f / Math.Max(1, targetHeight));

                // Match the shader author's convention (m_HalfPixel) but keep the common
                // DX naming too, because some migrated files use g_HalfPixel/g_TargetSize.
                SetVector2(effect, "m_HalfPixel", halfPixel);
                SetVector2(effect, "g_HalfPixel", halfPixel);
                // Set only when the effect declares this parameter. SetVector2 returns false for a
                // missing name without throwing.
                SetVector2(effect, "g_TargetSize", new Vector2(target.Width, target.Height));

                // The effects sample from sampler 0 with linear clamped filtering, so taps near
                // the edges repeat the border texels instead of wrapping around.
                gd.Textures[0] = source;
                SetLinearClamp(gd, 0);

                // Position.xy is already in normalized device coordinates. No pixel offset,
                // matching the original viewport-filling blur quads.
                BlurVertex[] vertices = new[]
                {
                    new BlurVertex(new Vector3(-1f,  1f, 0f), new Vector2(0f, 0f)),
                    new BlurVertex(new Vector3(-1f, -1f, 0f), new Vector2(0f, 1f)),
                    new BlurVertex(new Vector3( 1f, -1f, 0f), new Vector2(1f, 1f)),
                    new BlurVertex(new Vector3( 1f,  1f, 0f), new Vector2(1f, 0f))
                };

                // Draws the quad once per pass in the effect's current technique.
                effect.Begin();
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    gd.DrawUserIndexedPrimitives(Microsoft.Xna.Framework.Graphics.PrimitiveType.TriangleList, vertices, 0, 4, quadIndices, 0, 2);
                    pass.End();
                }
                effect.End();

                // Unbind before resolving, so the target's texture can be fetched by the next pass
                // without also being bound as an input.
                UnbindTextures(gd);
                gd.ResolveRenderTarget(0);
            }

            /// <summary>
            /// Draws texture over the whole capture-sized area on the currently bound target,
            /// tinted white with the given alpha. It returns without drawing for a null or disposed
            /// texture.
            /// </summary>
            private static void DrawFullscreenTexture(GraphicsDevice gd, Texture2D texture, byte alpha)
            {
                if (texture == null || texture.IsDisposed)
                    return;

                UnbindTextures(gd);

                // Depth states are forced off so the composite cannot be hidden by depth values
                // left in the caller's buffer.
                gd.DepthStencilBuffer = null;
                gd.RenderState.DepthBufferEnable = false;
                gd.RenderState.DepthBufferWriteEnable = false;
                gd.RenderState.CullMode = CullMode.None;
                gd.RenderState.SeparateAlphaBlendEnabled = false;
                gd.RenderState.AlphaTestEnable = false;

                SpriteBlendMode blendMode = SpriteBlendMode.AlphaBlend;

                // SaveState makes the SpriteBatch restore the device render states it changed once
                // End is called.
                GameBase.spriteBatch.Begin(blendMode, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                // The vertex color's alpha scales the texture's alpha, which AlphaBlend then uses
                // to mix with what is already on the target.
                GameBase.spriteBatch.Draw(texture, new Rectangle(0, 0, targetWidth, targetHeight), new Color(255, 255, 255, alpha));
                GameBase.spriteBatch.End();

                UnbindTextures(gd);
            }

            /// <summary>
            /// Puts back the target, depth buffer and viewport saved by BeginDraw. Each step has
            /// its own try, so one failure does not stop the others. It is called twice per
            /// EndDraw.
            /// </summary>
            private static void RestorePreviousTarget(GraphicsDevice gd)
            {
                if (gd == null || gd.IsDisposed)
                    return;

                try
                {
                    gd.SetRenderTarget(0, previousTarget);
                }
                catch
                {
                    // If the saved target can no longer be bound, fall back to the default target
                    // rather than leave a blur target attached.
                    try
                    {
                        gd.SetRenderTarget(0, null);
                    }
                    catch
                    {
                    }
                }

                try
                {
                    gd.DepthStencilBuffer = previousDepth;
                }
                catch
                {
                }

                try
                {
                    gd.Viewport = previousViewport;
                }
                catch
                {
                }
            }

            /// <summary>
            /// Checks whether the cached targets fit this device and size, and rebuilds all of them
            /// together if not. It also rebuilds when any one of them is null or disposed, so the
            /// set stays complete.
            /// </summary>
            private static void EnsureResources(GraphicsDevice gd, int width, int height)
            {
                width = Math.Max(1, width);
                height = Math.Max(1, height);

                // A resized viewport or a new device invalidates every target at once.
                bool recreate = targetDevice != gd
                    || targetWidth != width
                    || targetHeight != height;

                if (!recreate)
                {
                    if (backgroundCaptureTarget == null || backgroundCaptureTarget.IsDisposed
                        || backgroundCaptureDepth == null || backgroundCaptureDepth.IsDisposed)
                        recreate = true;

                    for (int i = 0; i < blurTargets.Length; i++)
                    {
                        if (blurTargets[i] == null || blurTargets[i].IsDisposed)
                        {
                            recreate = true;
                            break;
                        }
                    }
                }

                if (!recreate)
                    return;

                // Everything is freed before allocation, and this also zeroes targetWidth and
                // targetHeight before they are set again below.
                DisposeTargets();

                targetDevice = gd;
                targetWidth = width;
                targetHeight = height;

                backgroundCaptureTarget = CreateRenderTarget(gd, targetWidth, targetHeight);
                // Created with the same size and no multisampling as the capture target.
                backgroundCaptureDepth = new DepthStencilBuffer(gd, targetWidth, targetHeight, DepthFormat.Depth24Stencil8, MultiSampleType.None, 0);

                // Sizes use integer division. A 1920×1080 capture gives 1920×1080, 960×540,
                // 480×270 and 240×135, and CreateRenderTarget raises any zero size to 1.
                blurTargets[0] = CreateRenderTarget(gd, targetWidth, targetHeight);
                blurTargets[1] = CreateRenderTarget(gd, targetWidth / 2, targetHeight / 2);
                blurTargets[2] = CreateRenderTarget(gd, targetWidth / 4, targetHeight / 4);
                blurTargets[3] = CreateRenderTarget(gd, targetWidth / 8, targetHeight / 8);
            }

            /// <summary>
            /// Creates a single-level Color target of at least 1×1 with no multisampling.
            /// </summary>
            private static RenderTarget2D CreateRenderTarget(GraphicsDevice gd, int width, int height)
            {
                return new RenderTarget2D(gd,
                    Math.Max(1, width),
                    Math.Max(1, height),
                    1,
                    SurfaceFormat.Color,
                    MultiSampleType.None,
                    0);
            }

            /// <summary>
            /// Reuses the declaration while it belongs to gd. For any other device it disposes the
            /// old one and creates a new one from BlurVertex.VertexElements.
            /// </summary>
            private static void EnsureBlurVertexDeclaration(GraphicsDevice gd)
            {
                if (blurVertexDecl != null && blurVertexDecl.GraphicsDevice == gd)
                    return;

                if (blurVertexDecl != null)
                {
                    try
                    {
                        blurVertexDecl.Dispose();
                    }
                    catch
                    {
                    }
                }

                blurVertexDecl = new VertexDeclaration(gd, BlurVertex.VertexElements);
            }

            /// <summary>
            /// Frees targets, both effects and the vertex declaration, leaving all fields null so
            /// the next BeginDraw rebuilds everything.
            /// </summary>
            internal static void Dispose()
            {
                DisposeTargets();
                DisposeEffect(ref kawaseUp);
                DisposeEffect(ref kawaseDown);

                if (blurVertexDecl != null)
                {
                    try
                    {
                        blurVertexDecl.Dispose();
                    }
                    catch
                    {
                    }
                    blurVertexDecl = null;
                }
            }

            /// <summary>
            /// Swallows exceptions from Dispose and always nulls the reference, so EnsureEffects
            /// reloads on the next call.
            /// </summary>
            private static void DisposeEffect(ref Effect effect)
            {
                if (effect == null)
                    return;

                try
                {
                    effect.Dispose();
                }
                catch
                {
                }

                effect = null;
            }

            /// <summary>
            /// Disposes each target independently and nulls it. It then resets the device and size,
            /// so EnsureResources' comparisons fail and force recreation.
            /// </summary>
            private static void DisposeTargets()
            {
                if (backgroundCaptureTarget != null)
                {
                    try
                    {
                        backgroundCaptureTarget.Dispose();
                    }
                    catch
                    {
                    }

                    backgroundCaptureTarget = null;
                }

                if (backgroundCaptureDepth != null)
                {
                    try
                    {
                        backgroundCaptureDepth.Dispose();
                    }
                    catch
                    {
                    }

                    backgroundCaptureDepth = null;
                }

                for (int i = 0; i < blurTargets.Length; i++)
                {
                    if (blurTargets[i] != null)
                    {
                        try
                        {
                            blurTargets[i].Dispose();
                        }
                        catch
                        {
                        }

                        blurTargets[i] = null;
                    }
                }

                targetDevice = null;
                targetWidth = 0;
                targetHeight = 0;
            }

            /// <summary>
            /// Starts from the current viewport, covers the full target from the origin with a 0..1
            /// depth range, and gives a zero size a minimum of 1.
            /// </summary>
            private static void SetViewport(GraphicsDevice gd, int width, int height)
            {
                Viewport viewport = gd.Viewport;
                viewport.X = 0;
                viewport.Y = 0;
                viewport.Width = Math.Max(1, width);
                viewport.Height = Math.Max(1, height);
                viewport.MinDepth = 0f;
                viewport.MaxDepth = 1f;
                gd.Viewport = viewport;
            }

            /// <summary>
            /// Linear filtering with clamped addressing and no mip filter, since the targets are
            /// created with a single level.
            /// </summary>
            private static void SetLinearClamp(GraphicsDevice gd, int index)
            {
                gd.SamplerStates[index].AddressU = TextureAddressMode.Clamp;
                gd.SamplerStates[index].AddressV = TextureAddressMode.Clamp;
                gd.SamplerStates[index].MinFilter = TextureFilter.Linear;
                gd.SamplerStates[index].MagFilter = TextureFilter.Linear;
                gd.SamplerStates[index].MipFilter = TextureFilter.None;
            }

            /// <summary>
            /// Clears pixel sampler slots and vertex texture slots. Each loop stops at the first
            /// slot that throws, so devices with fewer slots end the loop early.
            /// </summary>
            private static void UnbindTextures(GraphicsDevice gd)
            {
                if (gd == null || gd.IsDisposed)
                    return;

                // Sixteen pixel sampler slots.
                for (int i = 0; i < 16; i++)
                {
                    try
                    {
                        gd.Textures[i] = null;
                    }
                    catch
                    {
                        break;
                    }
                }

                // Four vertex texture slots.
                for (int i = 0; i < 4; i++)
                {
                    try
                    {
                        gd.VertexTextures[i] = null;
                    }
                    catch
                    {
                        break;
                    }
                }
            }

            /// <summary>
            /// Returns whether the parameter exists and accepted the value. Missing names and type
            /// mismatches return false without throwing, so one call can target several naming
            /// conventions.
            /// </summary>
            private static bool SetVector2(Effect effect, string name, Vector2 value)
            {
                EffectParameter parameter = GetParameter(effect, name);
                if (parameter == null)
                    return false;

                try
                {
                    parameter.SetValue(value);
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// The indexer's exceptions are turned into null, so callers only need a null check.
            /// </summary>
            private static EffectParameter GetParameter(Effect effect, string name)
            {
                if (effect == null || effect.Parameters == null)
                    return null;

                try
                {
                    return effect.Parameters[name];
                }
                catch
                {
                    return null;
                }
            }
        }
        #endregion D3D9

        #region OpenGL

        /// <summary>
        /// OpenGL backend. It captures into a framebuffer-backed target from osu.Graphics.OpenGl
        /// and blurs with two GLSL 1.20 programs that share one vertex shader. The result is
        /// composited with fixed-function immediate-mode quads. It requires GLSL and FBO support
        /// and otherwise declines in BeginDraw.
        /// </summary>
        private static class OpenGL
        {
            /// <summary>
            /// Program handles: 0 means not yet built, which EnsureInitialized uses to decide
            /// whether to compile.
            /// </summary>
            private static int kawaseDownProgram;

            private static int kawaseUpProgram;

            /// <summary>
            /// Uniform locations looked up after linking. GL reports -1 for a name that is absent,
            /// and setting -1 is ignored.
            /// </summary>
            private static int kawaseDownHalfPixelLoc;

            private static int kawaseDownSamplerLoc;

            private static int kawaseUpHalfPixelLoc;

            private static int kawaseUpSamplerLoc;

            private static osu.Graphics.OpenGl.RenderTarget2D backgroundCaptureTarget;

            /// <summary>
            /// Allocated by EnsureResources as four targets (full, 1/2, 1/4, 1/8). Null until then
            /// and after DisposeTargets.
            /// </summary>
            private static osu.Graphics.OpenGl.RenderTarget2D[] blurTargets;

            /// <summary>
            /// Window size the targets were built for. It also sets the half-pixel offsets and the
            /// composite quad size.
            /// </summary>
            private static int targetWidth;

            private static int targetHeight;

            private static int activePercent;

            private static int activeIterations;

            private static bool active;

            /// <summary>
            /// Program active at BeginDraw. It is re-selected for the caller's drawing and again by
            /// RestoreState.
            /// </summary>
            private static int previousProgram;

            /// <summary>
            /// Holds x, y, width and height as returned by GL for the viewport query.
            /// </summary>
            private static readonly int[] previousViewport = new int[4];

            /// <summary>
            /// Blend and depth-test enables saved at BeginDraw and restored by RestoreState.
            /// </summary>
            private static bool previousBlend;

            private static bool previousDepthTest;

            /// <summary>
            /// Passes the position through the fixed-function modelview-projection matrix and
            /// forwards texture unit 0's coordinate. Quad positions are therefore in whatever space
            /// those matrices map to the screen.
            /// </summary>
            private const string FullscreenVertexSource = @"
                #version 120

                varying vec2 v_TexCoord;

                void main(void)
                {
                    gl_Position = gl_ModelViewProjectionMatrix * gl_Vertex;
                    v_TexCoord = gl_MultiTexCoord0.xy;
                }";

            /// <summary>
            /// Down pass: the center tap weighted 4 plus four diagonal taps at ±4 half-pixels,
            /// weighted 1 each. The total weight is 8, so dividing by 8 keeps brightness unchanged.
            /// </summary>
            private const string KawaseDownFragmentSource = @"
                #version 120

                varying vec2 v_TexCoord;

                uniform sampler2D m_Sampler;
                uniform vec2 m_HalfPixel;

                #define OFFSET 4.0

                void main(void)
                {
                    vec4 sum = texture2D(m_Sampler, v_TexCoord) * 4.0;

                    for (int x = -1; x <= 1; x += 2)
                    {
                        for (int y = -1; y <= 1; y += 2)
                        {
                            sum += texture2D(m_Sampler, v_TexCoord + m_HalfPixel * vec2(float(x), float(y)) * OFFSET);
                        }
                    }

                    gl_FragColor = sum / 8.0;
                }";

            /// <summary>
            /// Up pass: four edge taps at ±8 half-pixels, weighted 1, and four diagonal taps at ±4,
            /// weighted 2. The weights add up to 4 + 8 = 12, the divisor.
            /// </summary>
            private const string KawaseUpFragmentSource = @"
                #version 120

                varying vec2 v_TexCoord;

                uniform sampler2D m_Sampler;
                uniform vec2 m_HalfPixel;

                #define OFFSET 4.0

                void main(void)
                {
                    vec4 sum = vec4(0.0);

                    for (int x = -1; x <= 1; x++)
                    {
                        for (int y = -1; y <= 1; y++)
                        {
                            if (x == 0 && y == 0)
                                continue;
                            else if (x == 0 || y == 0)
                                sum += texture2D(m_Sampler, v_TexCoord + m_HalfPixel * vec2(float(x) * 2.0, float(y) * 2.0) * OFFSET);
                            else
                                sum += texture2D(m_Sampler, v_TexCoord + m_HalfPixel * vec2(float(x), float(y)) * OFFSET) * 2.0;
                        }
                    }

                    gl_FragColor = sum / 12.0;
                }";

            /// <summary>
            /// Checks support, builds programs and targets, and saves the program, viewport, blend
            /// and depth-test state. It then binds and clears the capture framebuffer. Any
            /// exception leaves active false and returns false.
            /// </summary>
            internal static bool BeginDraw(int percent)
            {
                // Both GLSL and framebuffer objects are needed, one for the blur programs and one
                // for the offscreen targets.
                if (!GameBase.OGL || !GlControl.SupportsGLSL || !GlControl.CanUseFBO)
                    return false;

                // Decided before any GL work, so a percent that maps to 0 levels touches no GL
                // state.
                activeIterations = PercentToIterations(percent);
                if (activeIterations <= 0)
                    return false;

                try
                {
                    // If compiling or linking throws, EnsureInitialized frees everything and
                    // rethrows into the catch below. The next BeginDraw tries to compile again.
                    EnsureInitialized();
                    EnsureResources();

                    if (backgroundCaptureTarget == null || backgroundCaptureTarget.Texture == null)
                        return false;

                    activePercent = OsuMathHelper.Clamp(percent, 0, 100);

                    // Saved before anything is changed, because RestoreState sets these values
                    // back in EndDraw.
                    GL.GetInteger(GetPName.CurrentProgram, out previousProgram);
                    GL.GetInteger(GetPName.Viewport, previousViewport);
                    previousBlend = GL.IsEnabled(EnableCap.Blend);
                    previousDepthTest = GL.IsEnabled(EnableCap.DepthTest);

                    active = true;

                    // SpriteBatchGL leaves the existing vertex attributes enabled at the fixed-function
                    // level. Selection screen shaders commonly use fragment-only passes, so clear those
                    // attribute bindings before drawing into the private FBO.
                    DisableVertexAttribArrays();

                    // From here on the caller's drawing lands in the capture texture rather than
                    // on the window.
                    backgroundCaptureTarget.Bind();
                    // The capture covers the full window size, so the caller's usual coordinates
                    // fill it.
                    GL.Viewport(0, 0, targetWidth, targetHeight);
                    GL.Disable(EnableCap.DepthTest);
                    GL.Enable(EnableCap.Texture2D);
                    GL.Enable(EnableCap.Blend);
                    // Standard non-premultiplied alpha blending, so the caller's translucent
                    // sprites blend into the cleared capture as they would on screen.
                    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                    GL.ClearColor(0f, 0f, 0f, 0f);
                    // The depth bit is included in case the capture framebuffer carries a depth
                    // attachment. Depth testing is disabled above either way.
                    GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                    // Capture raw songbg. Blur itself happens after EndDraw so the blurred
                    // texture can be uploaded once and reused by all shaders this frame.
                    GL.UseProgram(previousProgram);

                    GL.ActiveTexture(TextureUnit.Texture0);
                    GlControl.ResetState();
                    return true;
                }
                catch (Exception)
                {
                    // Reset here because it may already be true when a call after it throws.
                    active = false;
                    return false;
                }
            }

            /// <summary>
            /// Leaves the capture framebuffer, blurs its texture and composites the result onto
            /// whatever framebuffer is then bound. The order is the same as in D3D9: blurred
            /// texture alone at full alpha, otherwise the sharp capture and then the faded blur.
            /// RestoreState runs whatever happens.
            /// </summary>
            internal static void EndDraw()
            {
                if (!active)
                    return;

                active = false;

                try
                {
                    // Unbinding first both returns drawing to the previous framebuffer and lets
                    // the capture texture be sampled.
                    backgroundCaptureTarget.Unbind();

                    int captureTextureId = backgroundCaptureTarget.Texture.TextureId;
                    // Returns 0 only when the inputs are missing. That value sends drawing to the
                    // unblurred branch.
                    int blurredTextureId = RenderBlur(captureTextureId, activeIterations);

                    byte blurAlpha = PercentToAlpha(activePercent);
                    if (blurredTextureId != 0)
                    {
                        if (blurAlpha >= 255)
                        {
                            DrawFullscreenTexture(blurredTextureId, 255);
                        }
                        else
                        {
                            DrawFullscreenTexture(captureTextureId, 255);
                            DrawFullscreenTexture(blurredTextureId, blurAlpha);
                        }
                    }
                    else
                    {
                        DrawFullscreenTexture(captureTextureId, 255);
                    }
                }
                catch (Exception)
                {
                    // Never let the optional blur path break normal shader selection rendering.
                }
                finally
                {
                    RestoreState();
                }
            }

            /// <summary>
            /// Builds both programs once and looks up their uniforms. It returns at once when both
            /// handles are already nonzero.
            /// </summary>
            private static void EnsureInitialized()
            {
                if (kawaseDownProgram != 0 && kawaseUpProgram != 0)
                    return;

                try
                {
                    kawaseDownProgram = CreateProgram(FullscreenVertexSource, KawaseDownFragmentSource);
                    kawaseUpProgram = CreateProgram(FullscreenVertexSource, KawaseUpFragmentSource);
                }
                catch
                {
                    // Frees any program that did get created and also releases targets, so a retry
                    // starts from nothing.
                    Dispose();
                    throw;
                }

                // Looked up only after a successful link, since uniform locations are assigned at
                // link time.
                kawaseDownHalfPixelLoc = GL.GetUniformLocation(kawaseDownProgram, "m_HalfPixel");
                kawaseDownSamplerLoc = GL.GetUniformLocation(kawaseDownProgram, "m_Sampler");

                kawaseUpHalfPixelLoc = GL.GetUniformLocation(kawaseUpProgram, "m_HalfPixel");
                kawaseUpSamplerLoc = GL.GetUniformLocation(kawaseUpProgram, "m_Sampler");
            }

            /// <summary>
            /// Compiles both stages, links them, and deletes the shader objects whether or not
            /// linking succeeded; a linked program keeps working after its shaders are deleted. On
            /// failure it deletes the program and throws with the link log.
            /// </summary>
            private static int CreateProgram(string vertexSource, string fragmentSource)
            {
                int vertexShader = TextureGl.Compile(ShaderType.VertexShader, vertexSource);
                int fragmentShader = TextureGl.Compile(ShaderType.FragmentShader, fragmentSource);

                int program = GL.CreateProgram();
                GL.AttachShader(program, vertexShader);
                GL.AttachShader(program, fragmentShader);
                GL.LinkProgram(program);

                int linkStatus;
                GL.GetProgram(program, GetProgramParameterName.LinkStatus, out linkStatus);
                string infoLog = GL.GetProgramInfoLog(program);

                // Detach and delete run before the status check, so neither success nor failure
                // leaves shader objects behind.
                GL.DetachShader(program, vertexShader);
                GL.DetachShader(program, fragmentShader);
                GL.DeleteShader(vertexShader);
                GL.DeleteShader(fragmentShader);

                if (linkStatus == 0)
                {
                    GL.DeleteProgram(program);
                    throw new Exception("Background blur OpenGL shader link failed:\n" + infoLog);
                }

                return program;
            }

            /// <summary>
            /// Rebuilds every target when the window size changes or any target or texture is
            /// missing. Otherwise it keeps the existing ones.
            /// </summary>
            private static void EnsureResources()
            {
                // Sized from the window rather than the current viewport, which differs from the
                // D3D9 path.
                int width = Math.Max(1, GameBase.WindowWidth);
                int height = Math.Max(1, GameBase.WindowHeight);

                bool recreate = backgroundCaptureTarget == null
                    || blurTargets == null
                    || targetWidth != width
                    || targetHeight != height;

                if (!recreate)
                {
                    if (backgroundCaptureTarget.Texture == null)
                        recreate = true;

                    for (int i = 0; i < blurTargets.Length; i++)
                    {
                        if (blurTargets[i] == null || blurTargets[i].Texture == null)
                        {
                            recreate = true;
                            break;
                        }
                    }
                }

                if (!recreate)
                    return;

                DisposeTargets();

                targetWidth = width;
                targetHeight = height;

                backgroundCaptureTarget = new osu.Graphics.OpenGl.RenderTarget2D(targetWidth, targetHeight);

                // A fresh array each time. Integer division gives, for a 1280×720 window, 640×360,
                // 320×180 and 160×90.
                blurTargets = new osu.Graphics.OpenGl.RenderTarget2D[MAX_BLUR_ITERATIONS + 1];
                blurTargets[0] = new osu.Graphics.OpenGl.RenderTarget2D(targetWidth, targetHeight);
                blurTargets[1] = new osu.Graphics.OpenGl.RenderTarget2D(targetWidth / 2, targetHeight / 2);
                blurTargets[2] = new osu.Graphics.OpenGl.RenderTarget2D(targetWidth / 4, targetHeight / 4);
                blurTargets[3] = new osu.Graphics.OpenGl.RenderTarget2D(targetWidth / 8, targetHeight / 8);
            }

            /// <summary>
            /// Same down-then-up order as the D3D9 RenderBlur, ending in slot 0, and returns that
            /// slot's texture id. Program, blend and depth-test state are saved first and restored
            /// in the finally block.
            /// </summary>
            private static int RenderBlur(int sourceTexture, int iterations)
            {
                if (sourceTexture == 0 || blurTargets == null)
                    return 0;

                iterations = OsuMathHelper.Clamp(iterations, 1, MAX_BLUR_ITERATIONS);

                int current = sourceTexture;

                int savedProgram;
                // Saved separately from BeginDraw's copies because this method is also responsible
                // for leaving the state as it found it.
                GL.GetInteger(GetPName.CurrentProgram, out savedProgram);
                bool savedBlend = GL.IsEnabled(EnableCap.Blend);
                bool savedDepthTest = GL.IsEnabled(EnableCap.DepthTest);

                try
                {
                    // Kawase FBO passes draw a fullscreen quad directly through GL.Begin/End.
                    // If fixed-function vertex attrib arrays or SpriteBatch states were left enabled,
                    // older ATI/Intel/S3/VIA drivers may sample the previously bound texture instead.
                    GL.Disable(EnableCap.Blend);
                    GL.Disable(EnableCap.DepthTest);
                    DisableVertexAttribArrays();

                    GL.ActiveTexture(TextureUnit.Texture0);

                    // glUniform applies to the program in use, so the program is selected before
                    // its sampler is pointed at texture unit 0.
                    GL.UseProgram(kawaseDownProgram);
                    GL.Uniform1(kawaseDownSamplerLoc, 0);

                    // Each pass samples the texture the previous pass rendered into. With one
                    // level, only slot 1 is written before the up pass into slot 0.
                    for (int i = 1; i <= iterations; i++)
                    {
                        RenderBlurPass(kawaseDownProgram, kawaseDownHalfPixelLoc, current, blurTargets[i]);
                        current = blurTargets[i].Texture.TextureId;
                    }

                    GL.UseProgram(kawaseUpProgram);
                    GL.Uniform1(kawaseUpSamplerLoc, 0);

                    // Ends at slot 0, which holds the full-size blurred image whose id is
                    // returned.
                    for (int i = iterations - 1; i >= 0; i--)
                    {
                        RenderBlurPass(kawaseUpProgram, kawaseUpHalfPixelLoc, current, blurTargets[i]);
                        current = blurTargets[i].Texture.TextureId;
                    }

                    // Unbinds the last source so no later drawing picks it up by accident.
                    GL.BindTexture(TextureTarget.Texture2D, 0);
                }
                finally
                {
                    // Runs even if a pass throws. Any exception then continues to EndDraw's catch.
                    GL.UseProgram(savedProgram);
                    if (savedBlend)
                        GL.Enable(EnableCap.Blend);
                    else
                        GL.Disable(EnableCap.Blend);

                    if (savedDepthTest)
                        GL.Enable(EnableCap.DepthTest);
                    else
                        GL.Disable(EnableCap.DepthTest);

                    GL.ActiveTexture(TextureUnit.Texture0);
                    GlControl.ResetState();
                }
                return current;
            }

            /// <summary>
            /// Renders one pass from sourceTexture into target's framebuffer and unbinds it again.
            /// It returns without drawing when the program, source or target is missing.
            /// </summary>
            private static void RenderBlurPass(int program, int halfPixelLocation, int sourceTexture, osu.Graphics.OpenGl.RenderTarget2D target)
            {
                if (program == 0 || sourceTexture == 0 || target == null || target.Texture == null)
                    return;

                // Binding makes the target's texture the output, and the clear below wipes the
                // previous pass's contents.
                target.Bind();

                GL.Viewport(0, 0, target.Width, target.Height);
                GL.ClearColor(0f, 0f, 0f, 0f);
                GL.Clear(ClearBufferMask.ColorBufferBit);

                GL.UseProgram(program);

                // Based on the full capture size at every level, like the D3D9 path. For a
                // 1280-wide capture this gives 0.5/1280.
                float halfPixelX = 0.5f / Math.Max(1, targetWidth);
                float halfPixelY = 0.5f / Math.Max(1, targetHeight);

                GL.Uniform2(halfPixelLocation, halfPixelX, halfPixelY);

                GL.ActiveTexture(TextureUnit.Texture0);
                // The source always sits on unit 0, which matches the sampler uniform set in
                // RenderBlur.
                GL.BindTexture(TextureTarget.Texture2D, sourceTexture);
                // Filtering and wrap are texture parameters, so this changes the bound source
                // texture's own settings.
                SetLinearClamp();

                // The quad spans the target's pixel size, so the result depends on the current
                // fixed-function matrices mapping those pixels to the full framebuffer.
                DrawFullscreenQuad(target.Width, target.Height);

                // Unbinding hands drawing back and lets the next pass sample this target's
                // texture.
                target.Unbind();
            }

            /// <summary>
            /// Draws textureId over the full capture area with the fixed-function pipeline, tinting
            /// it white with the given alpha. It then clears the color, texture binding and program
            /// state it set.
            /// </summary>
            private static void DrawFullscreenTexture(int textureId, byte alpha)
            {
                if (textureId == 0)
                    return;

                // SpriteBatchGL enables fixed-function vertex attribute arrays for textured drawing.
                // Disable them before raw/immediate-mode fullscreen draws; otherwise some ATI/Intel
                // drivers will ignore GL.Color(), default texturing, shader passes, or immediate mode.
                DisableVertexAttribArrays();
                // Program 0 selects the fixed-function pipeline, so GL.Color4 modulates the
                // texture through the default texture environment.
                GL.UseProgram(0);
                GlControl.ResetViewport(false);
                GL.Disable(EnableCap.DepthTest);
                GL.Enable(EnableCap.Texture2D);
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

                GL.ActiveTexture(TextureUnit.Texture0);
                GL.BindTexture(TextureTarget.Texture2D, textureId);
                SetLinearClamp();

                // Converts 0..255 to 0..1. For example, 127 becomes about 0.498.
                float a = alpha / 255f;
                GL.Color4(1f, 1f, 1f, a);

                // D3D9 flips the captured background when drawing. Match it in GL too.
                GL.Begin(BeginMode.Quads);
                // Texture v = 0 lands at y = targetHeight and v = 1 at y = 0. This is the reverse
                // of DrawFullscreenQuad, which is the flip the comment above refers to.
                GL.TexCoord2(0f, 0f);
                GL.Vertex2(0f, targetHeight);
                GL.TexCoord2(1f, 0f);
                GL.Vertex2(targetWidth, targetHeight);
                GL.TexCoord2(1f, 1f);
                GL.Vertex2(targetWidth, 0f);
                GL.TexCoord2(0f, 1f);
                GL.Vertex2(0f, 0f);
                GL.End();

                // Sets the current color back to opaque white, because later fixed-function
                // drawing would otherwise inherit the fade.
                GL.Color4(1f, 1f, 1f, 1f);
                GL.BindTexture(TextureTarget.Texture2D, 0);
                GL.ActiveTexture(TextureUnit.Texture0);
                GlControl.ResetState();
            }

            /// <summary>
            /// Draws a width × height immediate-mode quad with v = 0 at y = 0 and v = 1 at y =
            /// height, the orientation used for the blur passes.
            /// </summary>
            private static void DrawFullscreenQuad(int width, int height)
            {
                // Clear vertex buffer bindings; SpriteBatchGL can leave GL_ARRAY_BUFFER bound.
                GlControl.BindBuffer(OpenTK.Graphics.OpenGL.BufferTarget.ArrayBuffer, 0);
                GlControl.BindBuffer(OpenTK.Graphics.OpenGL.BufferTarget.ElementArrayBuffer, 0);

                // The texture is sampled as sampler2D, not TextureRectangle.
                GL.Begin(BeginMode.Quads);
                // Corners go counter-clockwise in this coordinate order. Depth test and blending
                // are already off in RenderBlur, so nothing else affects the draw.
                GL.TexCoord2(0f, 1f);
                GL.Vertex2(0f, height);

                GL.TexCoord2(1f, 1f);
                GL.Vertex2(width, height);

                GL.TexCoord2(1f, 0f);
                GL.Vertex2(width, 0f);

                GL.TexCoord2(0f, 0f);
                GL.Vertex2(0f, 0f);
                GL.End();
            }

            /// <summary>
            /// Linear filtering with clamp-to-edge on the bound texture. Kernel taps near the
            /// border repeat the edge texels instead of wrapping to the opposite side.
            /// </summary>
            private static void SetLinearClamp()
            {
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
            }

            /// <summary>
            /// Disables generic attributes 0–2 and unbinds both buffer targets, so immediate-mode
            /// calls provide the vertex data.
            /// </summary>
            private static void DisableVertexAttribArrays()
            {
                GL.DisableVertexAttribArray(0);
                GL.DisableVertexAttribArray(1);
                GL.DisableVertexAttribArray(2);
                GlControl.BindBuffer(OpenTK.Graphics.OpenGL.BufferTarget.ArrayBuffer, 0);
                GlControl.BindBuffer(OpenTK.Graphics.OpenGL.BufferTarget.ElementArrayBuffer, 0);
            }

            /// <summary>
            /// Restores what BeginDraw saved: program, viewport, blend and depth test. Exceptions
            /// are swallowed because this runs from EndDraw's finally block.
            /// </summary>
            private static void RestoreState()
            {
                try
                {
                    GL.UseProgram(previousProgram);
                    GL.Viewport(previousViewport[0], previousViewport[1], previousViewport[2], previousViewport[3]);

                    if (previousBlend)
                        GL.Enable(EnableCap.Blend);
                    else
                        GL.Disable(EnableCap.Blend);

                    if (previousDepthTest)
                        GL.Enable(EnableCap.DepthTest);
                    else
                        GL.Disable(EnableCap.DepthTest);

                    GL.ActiveTexture(TextureUnit.Texture0);
                    GlControl.ResetState();
                }
                catch
                {
                }
            }

            /// <summary>
            /// Frees targets and deletes both programs, setting their handles to 0 so
            /// EnsureInitialized rebuilds them.
            /// </summary>
            internal static void Dispose()
            {
                DisposeTargets();

                if (kawaseDownProgram != 0)
                {
                    GL.DeleteProgram(kawaseDownProgram);
                    kawaseDownProgram = 0;
                }

                if (kawaseUpProgram != 0)
                {
                    GL.DeleteProgram(kawaseUpProgram);
                    kawaseUpProgram = 0;
                }

                // Zeroed together with the programs. EnsureInitialized reassigns them after every
                // rebuild.
                kawaseDownHalfPixelLoc = 0;
                kawaseDownSamplerLoc = 0;
                kawaseUpHalfPixelLoc = 0;
                kawaseUpSamplerLoc = 0;
            }

            /// <summary>
            /// Disposes each target's texture and then the target, each in its own try, and nulls
            /// every reference. Resetting the size forces EnsureResources to recreate them.
            /// </summary>
            private static void DisposeTargets()
            {
                if (backgroundCaptureTarget != null)
                {
                    try
                    {
                        if (backgroundCaptureTarget.Texture != null)
                            backgroundCaptureTarget.Texture.Dispose();

                        backgroundCaptureTarget.Dispose();
                    }
                    catch
                    {
                    }

                    backgroundCaptureTarget = null;
                }

                if (blurTargets != null)
                {
                    for (int i = 0; i < blurTargets.Length; i++)
                    {
                        if (blurTargets[i] != null)
                        {
                            try
                            {
                                if (blurTargets[i].Texture != null)
                                    blurTargets[i].Texture.Dispose();

                                blurTargets[i].Dispose();
                            }
                            catch
                            {
                            }

                            blurTargets[i] = null;
                        }
                    }
                }

                // Null even if the array was already null, which EnsureResources treats as needing
                // recreation.
                blurTargets = null;
                targetWidth = 0;
                targetHeight = 0;
            }
        }
        #endregion OpenGL

        #region DX11

        /// <summary>
        /// SharpDX Direct3D 11 backend. It builds its own shaders, buffers and states from one HLSL
        /// source and draws quads straight through the device context. It coordinates with
        /// Dx11Renderer's sprite batching and with the optional frosted render target.
        /// </summary>
        private static class DX11
        {
            private static osu.Graphics.DirectX11.Dx11RenderTarget2D backgroundCaptureTarget;

            private static osu.Graphics.DirectX11.Dx11RenderTarget2D[] blurTargets = new osu.Graphics.DirectX11.Dx11RenderTarget2D[MAX_BLUR_ITERATIONS + 1];

            private static int targetWidth;

            private static int targetHeight;

            /// <summary>
            /// Device the whole resource set belongs to. A different device makes EnsureResources
            /// free and rebuild everything.
            /// </summary>
            private static SD3D11.Device targetDevice;

            private static SD3D11.VertexShader blurVertexShader;

            private static SD3D11.PixelShader kawaseDownPixelShader;

            private static SD3D11.PixelShader kawaseUpPixelShader;

            private static SD3D11.InputLayout blurInputLayout;

            private static SD3D11.Buffer blurVertexBuffer;

            private static SD3D11.Buffer indexBuffer;

            /// <summary>
            /// 16-byte constant buffer read by every pixel shader. It holds the half-pixel offset
            /// during blur passes and the fade factor in its first component during composites.
            /// </summary>
            private static SD3D11.Buffer blurConstantBuffer;

            private static SD3D11.SamplerState linearClampSampler;

            private static SD3D11.RasterizerState rasterizerState;

            private static SD3D11.DepthStencilState depthDisabledState;

            /// <summary>
            /// CopyPS shader used by DrawFullscreenTexture. It multiplies sampled alpha by the
            /// constant buffer's first component.
            /// </summary>
            private static SD3D11.PixelShader texturePixelShader;

            /// <summary>
            /// Source-alpha blending for color, and One/InverseSourceAlpha for the alpha channel.
            /// It is used only when the composite alpha is below 255.
            /// </summary>
            private static SD3D11.BlendState alphaBlendState;

            private static int activePercent;

            private static int activeIterations;

            private static bool active;

            /// <summary>
            /// Records at BeginDraw whether the frosted target was in use. EndDraw then knows
            /// whether the renderer's own target pairing must be closed.
            /// </summary>
            private static bool activeFrostedTarget;

            /// <summary>
            /// Two floats of position and two of texture coordinate, 16 bytes per vertex. This
            /// matches the input layout's offsets 0 and 8.
            /// </summary>
            private struct BlurVertex
            {
                public float X, Y;

                public float U, V;

                public BlurVertex(float x, float y, float u, float v)
                {
                    X = x;
                    Y = y;
                    U = u;
                    V = v;
                }
            }

            /// <summary>
            /// Padded to 16 bytes, because D3D11 constant buffer sizes must be multiples of 16.
            /// Only Value is read as m_HalfPixel.
            /// </summary>
            private struct Vector2Constants
            {
                public SDX.Vector2 Value;

                public SDX.Vector2 Padding;

                public Vector2Constants(float x, float y)
                {
                    Value = new SDX.Vector2(x, y);
                    Padding = SDX.Vector2.Zero;
                }
            }

            private static readonly short[] quadIndices = { 0, 1, 2, 0, 2, 3 };

            /// <summary>
            /// True when frosted sliders are enabled and GameBase.RenderTargetDX11 has a view and a
            /// texture. In that case drawing goes to that target instead of the renderer's normal
            /// output, and the blur sizes and composites against it.
            /// </summary>
            private static bool UsingFrostedDX11Target()
            {
                return ConfigManager.sFrostedSliders
                    && GameBase.RenderTargetDX11 != null
                    && GameBase.RenderTargetDX11.RenderTargetView != null
                    && GameBase.RenderTargetDX11.Texture != null
                    && GameBase.RenderTargetDX11.Texture.TextureDx11 != null;
            }

            /// <summary>
            /// Binds target with no depth view, sets a full-target viewport and optionally clears
            /// it. Shader inputs are unbound first so the target's texture is not also bound for
            /// reading.
            /// </summary>
            private static void BindRenderTarget(SD3D11.DeviceContext context, osu.Graphics.DirectX11.Dx11RenderTarget2D target, bool clear)
            {
                UnbindShaderResources(context);

                context.OutputMerger.SetTargets((SD3D11.DepthStencilView)null, target.RenderTargetView);
                context.Rasterizer.SetViewport(0f, 0f, target.Width, target.Height, 0f, 1f);

                if (clear)
                    context.ClearRenderTargetView(target.RenderTargetView, new SharpDX.Color4(0f, 0f, 0f, 0f));
            }

            /// <summary>
            /// Makes sure resources exist, then starts the capture. The frosted case flushes
            /// pending sprites and binds the capture target directly; otherwise the renderer's
            /// BeginRenderTarget does the switch. Returns false on any exception.
            /// </summary>
            internal static bool BeginDraw(int percent)
            {
                osu.Graphics.DirectX11.Dx11Renderer renderer = GameBase.Dx11Renderer;
                if (!GameBase.DX11 || renderer == null || renderer.Device == null || renderer.Context == null)
                    return false;

                activeIterations = PercentToIterations(percent);
                if (activeIterations <= 0)
                    return false;

                try
                {
                    // May free and rebuild every shader, state and target if the device or size
                    // changed.
                    EnsureResources(renderer, renderer.Device);

                    if (backgroundCaptureTarget == null
                        || backgroundCaptureTarget.RenderTargetView == null
                        || backgroundCaptureTarget.Texture == null
                        || backgroundCaptureTarget.Texture.TextureDx11 == null)
                        return false;

                    activePercent = OsuMathHelper.Clamp(percent, 0, 100);
                    // Checked once here, and EndDraw relies on this copy.
                    activeFrostedTarget = UsingFrostedDX11Target();
                    active = true;

                    // Capture raw songbg. EndDraw performs the blur only once after
                    // the whole background pass.
                    if (activeFrostedTarget)
                    {
                        // Pending sprites belong to what was drawn before the capture, so they are
                        // sent to the frosted target before the target changes.
                        renderer.FlushSprites();
                        BindRenderTarget(renderer.Context, backgroundCaptureTarget, true);
                    }
                    else
                    {
                        renderer.BeginRenderTarget(backgroundCaptureTarget);
                    }

                    return true;
                }
                catch (Exception)
                {
                    active = false;
                    return false;
                }
            }

            /// <summary>
            /// Ends the capture, blurs it and composites the result onto whichever output
            /// DrawFullscreenTexture selects. On failure it makes sure the renderer's render-target
            /// pairing is closed. The finally block clears pixel-shader inputs and the frosted
            /// flag.
            /// </summary>
            internal static void EndDraw()
            {
                if (!active)
                    return;

                active = false;

                osu.Graphics.DirectX11.Dx11Renderer renderer = GameBase.Dx11Renderer;
                if (renderer == null || renderer.Device == null || renderer.Context == null)
                    return;

                SD3D11.DeviceContext context = renderer.Context;

                try
                {
                    // Sprites the caller queued during the capture must reach the capture target
                    // before its texture is read.
                    renderer.FlushSprites();
                    // Only the non-frosted path opened a renderer-managed target in BeginDraw, so
                    // only it closes one.
                    if (!activeFrostedTarget)
                        renderer.EndRenderTarget();

                    osu.Graphics.DirectX11.Dx11Texture captureTexture = backgroundCaptureTarget.Texture.TextureDx11;
                    if (captureTexture == null || captureTexture.View == null)
                        return;

                    osu.Graphics.DirectX11.Dx11Texture blurredTexture = RenderBlur(context, captureTexture, activeIterations);

                    byte blurAlpha = PercentToAlpha(activePercent);
                    if (blurredTexture != null && blurredTexture.View != null)
                    {
                        if (blurAlpha >= 255)
                        {
                            DrawFullscreenTexture(renderer, blurredTexture, 255);
                        }
                        else
                        {
                            DrawFullscreenTexture(renderer, captureTexture, 255);
                            DrawFullscreenTexture(renderer, blurredTexture, blurAlpha);
                        }
                    }
                    else
                    {
                        DrawFullscreenTexture(renderer, captureTexture, 255);
                    }
                }
                catch (Exception)
                {
                    // Never let the optional blur path break normal shader selection rendering.
                    if (!activeFrostedTarget)
                    {
                        // The exception may have come before EndRenderTarget ran above. Calling it
                        // again tries to return the renderer to its normal target, and its own
                        // failure is ignored.
                        try
                        {
                            renderer.EndRenderTarget();
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    UnbindShaderResources(context);
                    activeFrostedTarget = false;
                }
            }

            /// <summary>
            /// Same down-then-up order as the other backends, with passes into slots 1..n and then
            /// back to slot 0. It returns null if any target texture or view is missing.
            /// </summary>
            private static osu.Graphics.DirectX11.Dx11Texture RenderBlur(SD3D11.DeviceContext context, osu.Graphics.DirectX11.Dx11Texture source, int iterations)
            {
                if (context == null || source == null || source.View == null)
                    return null;

                iterations = OsuMathHelper.Clamp(iterations, 1, MAX_BLUR_ITERATIONS);

                osu.Graphics.DirectX11.Dx11Texture current = source;

                for (int i = 1; i <= iterations; i++)
                {
                    RenderBlurPass(context, kawaseDownPixelShader, current, blurTargets[i]);
                    current = blurTargets[i].Texture.TextureDx11;
                    if (current == null || current.View == null)
                        return null;
                }

                for (int i = iterations - 1; i >= 0; i--)
                {
                    RenderBlurPass(context, kawaseUpPixelShader, current, blurTargets[i]);
                    current = blurTargets[i].Texture.TextureDx11;
                    if (current == null || current.View == null)
                        return null;
                }

                return current;
            }

            /// <summary>
            /// Renders one Kawase pass: binds and clears the target, uploads the half-pixel
            /// constant, rewrites the quad, sets shaders and states, and draws six indices. Shader
            /// inputs are unbound before and after so the source and target are never bound
            /// together.
            /// </summary>
            private static void RenderBlurPass(SD3D11.DeviceContext context, SD3D11.PixelShader pixelShader, osu.Graphics.DirectX11.Dx11Texture source, osu.Graphics.DirectX11.Dx11RenderTarget2D target)
            {
                if (context == null || pixelShader == null || source == null || source.View == null || target == null || target.RenderTargetView == null)
                    return;

                UnbindShaderResources(context);
                context.OutputMerger.SetTargets((SD3D11.DepthStencilView)null, target.RenderTargetView);
                context.ClearRenderTargetView(target.RenderTargetView, new SharpDX.Color4(0f, 0f, 0f, 0f));
                context.Rasterizer.SetViewport(0f, 0f, target.Width, target.Height, 0f, 1f);

                // Offsets come from the full capture size even for the smaller targets, as in the
                // other backends.
                Vector2Constants constants = new Vector2Constants(0.5f / Math.Max(1, targetWidth), 0.5f / Math.Max(1, targetHeight));
                context.UpdateSubresource(ref constants, blurConstantBuffer);

                BlurVertex[] vertices = new[]
                {
                    new BlurVertex(-1f,  1f, 0f, 0f),
                    new BlurVertex(-1f, -1f, 0f, 1f),
                    new BlurVertex( 1f, -1f, 1f, 1f),
                    new BlurVertex( 1f,  1f, 1f, 0f)
                };

                // The dynamic buffer is rewritten with WriteDiscard on every draw, so this pass
                // cannot overwrite vertices an earlier draw still needs.
                UpdateBuffer(context, blurVertexBuffer, vertices);

                context.InputAssembler.InputLayout = blurInputLayout;
                context.InputAssembler.PrimitiveTopology = SD3D.PrimitiveTopology.TriangleList;
                // The stride equals Marshal.SizeOf of BlurVertex, 16 bytes.
                context.InputAssembler.SetVertexBuffers(0, new SD3D11.VertexBufferBinding(blurVertexBuffer, Marshal.SizeOf(typeof(BlurVertex)), 0));
                context.InputAssembler.SetIndexBuffer(indexBuffer, SDXGI.Format.R16_UInt, 0);

                context.VertexShader.Set(blurVertexShader);
                context.PixelShader.Set(pixelShader);
                context.PixelShader.SetConstantBuffer(0, blurConstantBuffer);
                context.PixelShader.SetSampler(0, linearClampSampler);
                context.PixelShader.SetShaderResource(0, source.View);

                // A null blend state means default opaque output, so each pass replaces the
                // target's contents. The mask -1 enables every sample.
                context.OutputMerger.SetBlendState(null, null, -1);
                context.OutputMerger.SetDepthStencilState(depthDisabledState, 0);
                context.Rasterizer.State = rasterizerState;

                // Six indices from quadIndices, read as 16-bit values to match the index buffer
                // format.
                context.DrawIndexed(quadIndices.Length, 0, 0);
                UnbindShaderResources(context);
            }

            /// <summary>
            /// Flushes sprites, chooses the frosted target or the renderer's normal output, and
            /// draws texture over it with CopyPS. The constant buffer carries alpha/255, and
            /// EndCustomDraw is called afterwards to hand back to sprite drawing.
            /// </summary>
            private static void DrawFullscreenTexture(osu.Graphics.DirectX11.Dx11Renderer renderer, osu.Graphics.DirectX11.Dx11Texture texture, byte alpha)
            {
                if (renderer == null || texture == null || texture.View == null || texturePixelShader == null)
                    return;

                SD3D11.DeviceContext context = renderer.Context;
                if (context == null)
                    return;

                // Let osu!/SpriteBatchDX11 finish the currently queued shader-selection sprites
                // before replacing the DX11 render target and pixel shader state.
                renderer.FlushSprites();
                
                // Clear sprite/tri/line/postprocess shader resources before overriding render target.
                UnbindShaderResources(context);
                
                // Re-evaluated here rather than using activeFrostedTarget. The composite goes to
                // the frosted target with a viewport of that target's size.
                if (UsingFrostedDX11Target())
                {
                    context.OutputMerger.SetTargets((SD3D11.DepthStencilView)null, GameBase.RenderTargetDX11.RenderTargetView);
                    context.Rasterizer.SetViewport(0f, 0f, GameBase.RenderTargetDX11.Width, GameBase.RenderTargetDX11.Height, 0f, 1f);
                }
                else
                {
                    // Restore the normal backbuffer path exactly enough for the next SpriteBatchDX11 draw.
                    renderer.BeginCustomDraw(osu.Graphics.DirectX11.Dx11BlendMode.AlphaBlend, false);
                    renderer.EndCustomDraw();
                    GameBase.ResetDX11Viewport();
                }

                BlurVertex[] vertices = new[]
                {
                    new BlurVertex(-1f,  1f, 0f, 0f),
                    new BlurVertex(-1f, -1f, 0f, 1f),
                    new BlurVertex( 1f, -1f, 1f, 1f),
                    new BlurVertex( 1f,  1f, 1f, 0f)
                };

                UpdateBuffer(context, blurVertexBuffer, vertices);

                context.InputAssembler.InputLayout = blurInputLayout;
                context.InputAssembler.PrimitiveTopology = SD3D.PrimitiveTopology.TriangleList;
                context.InputAssembler.SetVertexBuffers(0, new SD3D11.VertexBufferBinding(blurVertexBuffer, Marshal.SizeOf(typeof(BlurVertex)), 0));
                context.InputAssembler.SetIndexBuffer(indexBuffer, SDXGI.Format.R16_UInt, 0);

                context.VertexShader.Set(blurVertexShader);

                // The first component is the fade that CopyPS multiplies into sampled alpha. 127
                // gives about 0.498, and the second component is unused.
                Vector2Constants constants = new Vector2Constants(alpha / 255f, 0f);
                context.UpdateSubresource(ref constants, blurConstantBuffer);

                context.PixelShader.Set(texturePixelShader);
                context.PixelShader.SetConstantBuffer(0, blurConstantBuffer);
                context.PixelShader.SetSampler(0, linearClampSampler);
                context.PixelShader.SetShaderResource(0, texture.View);

                // At 255 the texture replaces the output outright. Below that, alphaBlendState
                // mixes it by the scaled alpha.
                context.OutputMerger.SetBlendState(alpha >= 255 ? null : alphaBlendState, null, -1);
                context.OutputMerger.SetDepthStencilState(depthDisabledState, 0);
                context.Rasterizer.State = rasterizerState;

                context.DrawIndexed(quadIndices.Length, 0, 0);
                UnbindShaderResources(context);
                // Matches the BeginCustomDraw/EndCustomDraw use above, so the renderer resumes its
                // own sprite state for later drawing.
                renderer.EndCustomDraw();
            }

            /// <summary>
            /// Rebuilds everything when the device or size changes or any target is missing.
            /// Dispose is used for the rebuild, so shaders, states and buffers are recreated along
            /// with the targets.
            /// </summary>
            private static void EnsureResources(osu.Graphics.DirectX11.Dx11Renderer renderer, SD3D11.Device device)
            {
                if (renderer == null || device == null)
                    return;

                // The frosted target's size wins over the renderer's render size, so the capture
                // matches where the drawing will end up.
                bool usingFrostedTarget = UsingFrostedDX11Target();

                int width = Math.Max(1, usingFrostedTarget
                    ? GameBase.RenderTargetDX11.Width
                    : renderer.RenderWidth);

                int height = Math.Max(1, usingFrostedTarget
                    ? GameBase.RenderTargetDX11.Height
                    : renderer.RenderHeight);

                bool recreate = targetDevice != device
                    || targetWidth != width
                    || targetHeight != height;

                if (!recreate)
                {
                    if (backgroundCaptureTarget == null || backgroundCaptureTarget.Texture == null || backgroundCaptureTarget.Texture.TextureDx11 == null)
                        recreate = true;

                    for (int i = 0; i < blurTargets.Length; i++)
                    {
                        if (blurTargets[i] == null || blurTargets[i].Texture == null || blurTargets[i].Texture.TextureDx11 == null)
                        {
                            recreate = true;
                            break;
                        }
                    }
                }

                if (!recreate)
                    return;

                // Frees every resource and zeroes the size and device, so the values are assigned
                // again below.
                Dispose();

                targetDevice = device;
                targetWidth = width;
                targetHeight = height;

                // Shaders and buffers must exist before the targets, since the first BeginDraw may
                // composite in the same frame.
                CreateShadersAndStates(device);
                CreateBuffers(device);

                // Full resolution intermediate, then 1/2 -> 1/4 -> 1/8 like the D3D9 path.
                backgroundCaptureTarget = renderer.CreateRenderTargetTexture(targetWidth, targetHeight);
                blurTargets[0] = renderer.CreateRenderTargetTexture(targetWidth, targetHeight);
                blurTargets[1] = renderer.CreateRenderTargetTexture(targetWidth / 2, targetHeight / 2);
                blurTargets[2] = renderer.CreateRenderTargetTexture(targetWidth / 4, targetHeight / 4);
                blurTargets[3] = renderer.CreateRenderTargetTexture(targetWidth / 8, targetHeight / 8);
            }

            private static void CreateShadersAndStates(SD3D11.Device device)
            {
                // A single HLSL source with one vertex shader and three pixel shaders. DownPS and
                // UpPS match the GLSL kernels (weights 8 and 12). CopyPS reuses m_HalfPixel.x as
                // the fade factor. VS passes clip-space positions straight through, so the quad
                // corners at ±1 fill the viewport.
                const string shaderSource = @"
                    Texture2D m_Texture : register(t0);
                    SamplerState m_Sampler : register(s0);

                    cbuffer Constants : register(b0)
                    {
                        float2 m_HalfPixel;
                        float2 Padding;
                    };

                    struct VS_IN
                    {
                        float2 Position : POSITION;
                        float2 TexCoord : TEXCOORD0;
                    };

                    struct PS_IN
                    {
                        float4 Position : SV_POSITION;
                        float2 TexCoord : TEXCOORD0;
                    };

                    PS_IN VS(VS_IN input)
                    {
                        PS_IN output;
                        output.Position = float4(input.Position.xy, 0.0f, 1.0f);
                        output.TexCoord = input.TexCoord;
                        return output;
                    }

                    float4 DownPS(PS_IN input) : SV_Target
                    {
                        float4 sum = m_Texture.Sample(m_Sampler, input.TexCoord) * 4.0f;

                        [unroll]
                        for (int x = -1; x <= 1; x += 2)
                        {
                            [unroll]
                            for (int y = -1; y <= 1; y += 2)
                            {
                                sum += m_Texture.Sample(m_Sampler, input.TexCoord + m_HalfPixel * float2(x, y) * 4.0f);
                            }
                        }

                        return sum / 8.0f;
                    }

                    float4 CopyPS(PS_IN input) : SV_Target
                    {
                        float4 col = m_Texture.Sample(m_Sampler, input.TexCoord);
                        col.a *= m_HalfPixel.x;
                        return col;
                    }

                    float4 UpPS(PS_IN input) : SV_Target
                    {
                        float4 sum = float4(0.0f, 0.0f, 0.0f, 0.0f);

                        [unroll]
                        for (int x = -1; x <= 1; x++)
                        {
                            [unroll]
                            for (int y = -1; y <= 1; y++)
                            {
                                if (x == 0 && y == 0)
                                    continue;
                                else if (x == 0 || y == 0)
                                    sum += m_Texture.Sample(m_Sampler, input.TexCoord + m_HalfPixel * float2(x * 2.0f, y * 2.0f) * 4.0f);
                                else
                                    sum += m_Texture.Sample(m_Sampler, input.TexCoord + m_HalfPixel * float2(x, y) * 4.0f) * 2.0f;
                            }
                        }

                        return sum / 12.0f;
                    }";

                // Each entry point is compiled separately from the same source. The compilation
                // results are disposed when the block ends, after the shader objects have been
                // created from them.
                using (SD3DCompiler.CompilationResult vs = SD3DCompiler.ShaderBytecode.Compile(shaderSource, "VS", "vs_4_0"))
                using (SD3DCompiler.CompilationResult down = SD3DCompiler.ShaderBytecode.Compile(shaderSource, "DownPS", "ps_4_0"))
                using (SD3DCompiler.CompilationResult up = SD3DCompiler.ShaderBytecode.Compile(shaderSource, "UpPS", "ps_4_0"))
                using (SD3DCompiler.CompilationResult copy = SD3DCompiler.ShaderBytecode.Compile(shaderSource, "CopyPS", "ps_4_0"))
                {
                    blurVertexShader = new SD3D11.VertexShader(device, vs.Bytecode);
                    kawaseDownPixelShader = new SD3D11.PixelShader(device, down.Bytecode);
                    kawaseUpPixelShader = new SD3D11.PixelShader(device, up.Bytecode);
                    texturePixelShader = new SD3D11.PixelShader(device, copy.Bytecode);

                    // The layout is validated against the vertex shader's input signature. Offsets
                    // 0 and 8 match BlurVertex's X,Y and U,V.
                    blurInputLayout = new SD3D11.InputLayout(device, SD3DCompiler.ShaderSignature.GetInputSignature(vs.Bytecode), new[]
                    {
                        new SD3D11.InputElement("POSITION", 0, SDXGI.Format.R32G32_Float, 0, 0),
                        new SD3D11.InputElement("TEXCOORD", 0, SDXGI.Format.R32G32_Float, 8, 0)
                    });

                    SD3D11.BlendStateDescription blend = new SD3D11.BlendStateDescription();
                    blend.RenderTarget[0].IsBlendEnabled = true;
                    blend.RenderTarget[0].SourceBlend = SD3D11.BlendOption.SourceAlpha;
                    blend.RenderTarget[0].DestinationBlend = SD3D11.BlendOption.InverseSourceAlpha;
                    blend.RenderTarget[0].BlendOperation = SD3D11.BlendOperation.Add;
                    // Alpha is accumulated as One plus InverseSourceAlpha, so the target's alpha
                    // moves toward opaque where the faded layer is drawn.
                    blend.RenderTarget[0].SourceAlphaBlend = SD3D11.BlendOption.One;
                    blend.RenderTarget[0].DestinationAlphaBlend = SD3D11.BlendOption.InverseSourceAlpha;
                    blend.RenderTarget[0].AlphaBlendOperation = SD3D11.BlendOperation.Add;
                    blend.RenderTarget[0].RenderTargetWriteMask = SD3D11.ColorWriteMaskFlags.All;
                    alphaBlendState = new SD3D11.BlendState(device, blend);

                    // Linear filtering with clamp on every axis, so border taps repeat edge
                    // texels. The LOD range is left unrestricted.
                    SD3D11.SamplerStateDescription sampler = new SD3D11.SamplerStateDescription();
                    sampler.Filter = SD3D11.Filter.MinMagMipLinear;
                    sampler.AddressU = SD3D11.TextureAddressMode.Clamp;
                    sampler.AddressV = SD3D11.TextureAddressMode.Clamp;
                    sampler.AddressW = SD3D11.TextureAddressMode.Clamp;
                    sampler.ComparisonFunction = SD3D11.Comparison.Never;
                    sampler.MinimumLod = 0;
                    sampler.MaximumLod = float.MaxValue;
                    linearClampSampler = new SD3D11.SamplerState(device, sampler);

                    // No culling and no depth clipping, so the quad is drawn regardless of winding
                    // or its z value.
                    SD3D11.RasterizerStateDescription rastDesc = new SD3D11.RasterizerStateDescription();
                    rastDesc.CullMode = SD3D11.CullMode.None;
                    rastDesc.FillMode = SD3D11.FillMode.Solid;
                    rastDesc.IsDepthClipEnabled = false;
                    rastDesc.IsScissorEnabled = false;
                    rasterizerState = new SD3D11.RasterizerState(device, rastDesc);

                    // Depth testing and writing are off. The comparison Always would pass every
                    // pixel even if testing were enabled.
                    SD3D11.DepthStencilStateDescription depthDesc = new SD3D11.DepthStencilStateDescription();
                    depthDesc.IsDepthEnabled = false;
                    depthDesc.DepthWriteMask = SD3D11.DepthWriteMask.Zero;
                    depthDesc.DepthComparison = SD3D11.Comparison.Always;
                    depthDisabledState = new SD3D11.DepthStencilState(device, depthDesc);
                }
            }

            /// <summary>
            /// Creates a dynamic, CPU-writable vertex buffer sized for one quad, an index buffer
            /// holding quadIndices, and a default-usage constant buffer sized from
            /// Vector2Constants.
            /// </summary>
            private static void CreateBuffers(SD3D11.Device device)
            {
                SD3D11.BufferDescription vertexDesc = new SD3D11.BufferDescription();
                // 16 bytes per vertex × 4 vertices = 64 bytes. Dynamic usage with CPU write access
                // is required for the WriteDiscard mapping in UpdateBuffer.
                vertexDesc.SizeInBytes = Marshal.SizeOf(typeof(BlurVertex)) * 4;
                vertexDesc.Usage = SD3D11.ResourceUsage.Dynamic;
                vertexDesc.BindFlags = SD3D11.BindFlags.VertexBuffer;
                vertexDesc.CpuAccessFlags = SD3D11.CpuAccessFlags.Write;
                vertexDesc.OptionFlags = SD3D11.ResourceOptionFlags.None;
                vertexDesc.StructureByteStride = 0;
                blurVertexBuffer = new SD3D11.Buffer(device, vertexDesc);

                // The index data is fixed, so it is uploaded once here.
                indexBuffer = SD3D11.Buffer.Create(device, SD3D11.BindFlags.IndexBuffer, quadIndices);

                SD3D11.BufferDescription constDesc = new SD3D11.BufferDescription();
                // Default usage is required for UpdateSubresource, which is how both blur passes
                // and composites fill it.
                constDesc.SizeInBytes = Marshal.SizeOf(typeof(Vector2Constants));
                constDesc.Usage = SD3D11.ResourceUsage.Default;
                constDesc.BindFlags = SD3D11.BindFlags.ConstantBuffer;
                constDesc.CpuAccessFlags = SD3D11.CpuAccessFlags.None;
                constDesc.OptionFlags = SD3D11.ResourceOptionFlags.None;
                constDesc.StructureByteStride = 0;
                blurConstantBuffer = new SD3D11.Buffer(device, constDesc);
            }

            /// <summary>
            /// Copies data into buffer through a WriteDiscard map and unmaps in finally. It does
            /// nothing for a null context, null buffer or empty data.
            /// </summary>
            private static void UpdateBuffer<T>(SD3D11.DeviceContext context, SD3D11.Buffer buffer, T[] data) where T : struct
            {
                if (context == null || buffer == null || data == null || data.Length == 0)
                    return;

                // WriteDiscard gives fresh memory, so the GPU can keep reading the buffer's
                // previous contents for earlier draws.
                SDX.DataBox mapped = context.MapSubresource(buffer, 0, SD3D11.MapMode.WriteDiscard, SD3D11.MapFlags.None);
                try
                {
                    SDX.Utilities.Write(mapped.DataPointer, data, 0, data.Length);
                }
                finally
                {
                    context.UnmapSubresource(buffer, 0);
                }
            }

            /// <summary>
            /// Nulls pixel-shader resource slots 0–7. This covers slot 0 used here and any other
            /// slots the renderer's sprite shaders may have bound.
            /// </summary>
            private static void UnbindShaderResources(SD3D11.DeviceContext context)
            {
                if (context == null)
                    return;

                for (int i = 0; i < 8; i++)
                    context.PixelShader.SetShaderResource(i, null);
            }

            /// <summary>
            /// Frees targets, every shader, state and buffer, and resets the device and size.
            /// EnsureResources calls it when rebuilding, as well as the outer Dispose.
            /// </summary>
            internal static void Dispose()
            {
                if (backgroundCaptureTarget != null)
                {
                    backgroundCaptureTarget.Dispose();
                    backgroundCaptureTarget = null;
                }

                for (int i = 0; i < blurTargets.Length; i++)
                {
                    if (blurTargets[i] != null)
                    {
                        blurTargets[i].Dispose();
                        blurTargets[i] = null;
                    }
                }

                DisposeSharpDx(ref blurVertexShader);
                DisposeSharpDx(ref kawaseDownPixelShader);
                DisposeSharpDx(ref kawaseUpPixelShader);
                DisposeSharpDx(ref blurInputLayout);
                DisposeSharpDx(ref blurVertexBuffer);
                DisposeSharpDx(ref indexBuffer);
                DisposeSharpDx(ref blurConstantBuffer);
                DisposeSharpDx(ref linearClampSampler);
                DisposeSharpDx(ref rasterizerState);
                DisposeSharpDx(ref depthDisabledState);
                DisposeSharpDx(ref texturePixelShader);
                DisposeSharpDx(ref alphaBlendState);

                targetDevice = null;
                targetWidth = 0;
                targetHeight = 0;
            }

            /// <summary>
            /// Disposes value, ignores any exception from that, and sets the reference to null so
            /// it can be recreated later.
            /// </summary>
            private static void DisposeSharpDx<T>(ref T value) where T : class,IDisposable
            {
                if (value == null)
                    return;

                try
                {
                    value.Dispose();
                }
                catch
                {
                }

                value = null;
            }
        }
        #endregion DX11
    }
}
