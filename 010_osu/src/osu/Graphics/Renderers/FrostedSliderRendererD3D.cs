/*
 * Draws a sprite with a frosted-glass shader that mixes the sprite's own texture, a blurred copy
 * of the current frame and a mask texture. Draw checks that the device, the setting, the main
 * render target and the input textures are usable and that the main target is bound, then saves
 * device state and builds or rebuilds the shared targets through EnsureResources. It gets the
 * blurred frame from RenderBlur and draws one rotated, scaled quad back onto the main target.
 * RenderBlur snapshots the frame, copies it back to the main target, then runs three Kawase
 * downsample passes and three upsample passes through blurTargets. All targets and vertex
 * declarations are static state tied to one device and one size, released by Dispose, and Draw's
 * finally block restores the saved device state.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics.Sprites;

namespace osu.Graphics.Renderers
{
    internal static class FrostedSliderRendererD3D
    {
        /// <summary>
        ///   Frosted slider body.
        ///
        ///   Keeps a pre-blur snapshot of the whole frame, blurs it through a chain of smaller render targets and samples the result back inside the slider body. Because the source is a frame snapshot (not a sliders-only target), sliders stacked on top of each other keep the sampled background outside their own footprint intact.
        /// </summary>

        private const int BLUR_ITERATIONS = 3;

        /// <summary>
        /// Full-size copy of the main target taken on each Draw; it is the input to the first
        /// downsample pass.
        /// </summary>
        private static RenderTarget2D frameSnapshotTarget;
        /// <summary>
        /// Index 0 is full size, and 1, 2 and 3 are half, quarter and eighth size, so a 1920x1080
        /// frame gives 960x540, 480x270 and 240x135; EnsureResources fills all four.
        /// </summary>
        private static RenderTarget2D[] blurTargets = new RenderTarget2D[4];

        /// <summary>
        /// Size the targets were last built at; DisposeTargets sets both to zero, which forces the
        /// next EnsureResources to rebuild. RenderBlurPass also uses them for the half-pixel
        /// offset.
        /// </summary>
        private static int targetWidth, targetHeight;

        /// <summary>
        /// Two triangles (0,1,2) and (0,2,3) over four corner vertices, shared by the composite
        /// draw and every blur pass.
        /// </summary>
        private static readonly short[] quadIndices = new short[] { 0, 1, 2, 0, 2, 3 };

        private static VertexDeclaration vertexDecl;
        /// <summary>
        /// Device the current targets were created on; a different device forces a rebuild.
        /// </summary>
        private static GraphicsDevice targetDevice;
        private static VertexDeclaration blurVertexDecl;

        /// <summary>
        /// Keeps the declaration while it belongs to gd; otherwise disposes the old one, ignoring
        /// errors, and builds a new one from the FrostedVertex2D layout.
        /// </summary>
        private static void EnsureCompositeVertexDeclaration(GraphicsDevice gd)
        {
            if (vertexDecl != null && vertexDecl.GraphicsDevice == gd)
                return;

            if (vertexDecl != null)
            {
                try { vertexDecl.Dispose(); }
                catch { }
            }

            vertexDecl = new VertexDeclaration(gd, FrostedVertex2D.VertexElements);
        }

        /// <summary>
        /// Same reuse rule as the composite declaration, using the BlurVertex layout.
        /// </summary>
        private static void EnsureBlurVertexDeclaration(GraphicsDevice gd)
        {
            if (blurVertexDecl != null && blurVertexDecl.GraphicsDevice == gd)
                return;

            if (blurVertexDecl != null)
            {
                try { blurVertexDecl.Dispose(); }
                catch { }
            }

            blurVertexDecl = new VertexDeclaration(gd, BlurVertex.VertexElements);
        }

        /// <summary>
        /// Returns true only after the composite pass has drawn the quad; every failed check or
        /// exception returns false, and then this method has not drawn the sprite.
        /// </summary>
        public static bool Draw(pSpriteFrosted sprite, Texture2D baseTexture, Texture2D maskTexture, Vector2 drawPosition, Vector2 origin, Color drawColour, Vector2 scaleVector, float rotation, Rectangle? srcRect, SpriteEffects spriteEffect)
        {
            // A missing graphics manager leaves gd null, which takes the same false path as a
            // disposed device.
            GraphicsDevice gd = GameBase.graphics == null ? null : GameBase.graphics.GraphicsDevice;
            if (gd == null || gd.IsDisposed)
                return false;

            if (!GameBase.FrostedSlidersD3DReady || !ConfigManager.sFrostedSliders || GameBase.RenderTargetD3D == null || GameBase.RenderTargetD3D.IsDisposed || baseTexture == null || baseTexture.IsDisposed || maskTexture == null || maskTexture.IsDisposed)
                return false;

            // State is captured before anything changes, so the finally block can put each value
            // back; the early returns before the try have changed nothing yet.
            RenderTarget2D oldTarget = gd.GetRenderTarget(0) as RenderTarget2D;
            Viewport oldViewport = gd.Viewport;
            DepthStencilBuffer oldDepthStencil = gd.DepthStencilBuffer;
            Rectangle oldScissor = gd.ScissorRectangle;
            VertexDeclaration oldVertexDeclaration = gd.VertexDeclaration;
            IndexBuffer oldIndices = gd.Indices;
            VertexShader oldVertexShader = gd.VertexShader;
            PixelShader oldPixelShader = gd.PixelShader;
            bool oldDepthEnable = gd.RenderState.DepthBufferEnable;
            bool oldDepthWrite = gd.RenderState.DepthBufferWriteEnable;
            CompareFunction oldDepthFunction = gd.RenderState.DepthBufferFunction;
            CullMode oldCullMode = gd.RenderState.CullMode;
            bool oldBlend = gd.RenderState.AlphaBlendEnable;
            Blend oldSrcBlend = gd.RenderState.SourceBlend;
            Blend oldDstBlend = gd.RenderState.DestinationBlend;
            bool oldSeparateAlpha = gd.RenderState.SeparateAlphaBlendEnabled;
            bool oldAlphaTest = gd.RenderState.AlphaTestEnable;

            // The snapshot resolves render target slot 0 and reads it as the main target, so this
            // path only runs when the main target is the one bound; this return comes before the
            // try, so nothing needs restoring.
            if (oldTarget != GameBase.RenderTargetD3D)
                return false;

            try
            {
                // Clearing the texture slots keeps targets from being bound as inputs while they
                // are written; the passes that follow draw with depth testing off and bind their
                // own targets.
                UnbindTextures(gd);
                gd.DepthStencilBuffer = null;

                EnsureResources(gd);

                // Null here means the snapshot target was missing; the finally block still
                // restores the device.
                Texture2D blurred = RenderBlur(gd);
                if (blurred == null || blurred.IsDisposed)
                    return false;

                // The blur passes leave the full-size blur target bound, so the main target and
                // its viewport are bound again before the sprite is composited.
                gd.SetRenderTarget(0, GameBase.RenderTargetD3D);
                SetViewport(gd, GameBase.RenderTargetD3D.Width, GameBase.RenderTargetD3D.Height);
                UnbindTextures(gd);

                // Slot 0 holds the sprite, slot 1 the blurred frame and slot 2 the mask, all
                // sampled linearly and clamped so edge samples do not wrap to the far side.
                gd.Textures[0] = baseTexture;
                gd.Textures[1] = blurred;
                gd.Textures[2] = maskTexture;
                SetLinearClamp(gd, 0);
                SetLinearClamp(gd, 1);
                SetLinearClamp(gd, 2);

                // A missing composite effect returns false; the blur work already done is
                // discarded.
                Effect effect = GameBase.TextureBlurredD3D;
                if (effect == null)
                    return false;

                // Selects Technique1 when the effect has it; otherwise the effect keeps its
                // current technique.
                if (effect.Techniques["Technique1"] != null)
                    effect.CurrentTechnique = effect.Techniques["Technique1"];

                // Texture coordinates come from the source rectangle; for a 256-wide texture with
                // X = 64 and Width = 128, u0 = 0.25 and u1 = 0.75.
                Rectangle source = srcRect.HasValue ? srcRect.Value : new Rectangle(0, 0, baseTexture.Width, baseTexture.Height);
                float u0 = source.X / (float) baseTexture.Width;
                float v0 = source.Y / (float) baseTexture.Height;
                float u1 = (source.X + source.Width) / (float) baseTexture.Width;
                float v1 = (source.Y + source.Height) / (float) baseTexture.Height;
                // Flipping swaps the ends of the texture range while the corner positions stay the
                // same.
                if ((spriteEffect & SpriteEffects.FlipHorizontally) != 0)
                {
                    float swap = u0;
                    u0 = u1;
                    u1 = swap;
                }
                if ((spriteEffect & SpriteEffects.FlipVertically) != 0)
                {
                    float swap = v0;
                    v0 = v1;
                    v1 = swap;
                }

                // Corners are taken relative to the origin and scaled, in the order top-left,
                // bottom-left, bottom-right, top-right that quadIndices expects; a 100x50 source
                // with origin (50,25) and scale 2 gives p0 = (-100,-50) and p2 = (100,50).
                Vector2 p0 = new Vector2(-origin.X * scaleVector.X, -origin.Y * scaleVector.Y);
                Vector2 p1 = new Vector2(-origin.X * scaleVector.X, (source.Height - origin.Y) * scaleVector.Y);
                Vector2 p2 = new Vector2((source.Width - origin.X) * scaleVector.X, (source.Height - origin.Y) * scaleVector.Y);
                Vector2 p3 = new Vector2((source.Width - origin.X) * scaleVector.X, -origin.Y * scaleVector.Y);

                // Each corner is rotated about the origin with the standard 2D rotation and then
                // moved to drawPosition; rotation 0 gives cos = 1 and sin = 0, leaving the corners
                // unchanged.
                float cos = (float)Math.Cos(rotation);
                float sin = (float)Math.Sin(rotation);
                Vector2 v0p = drawPosition + new Vector2(p0.X * cos - p0.Y * sin, p0.X * sin + p0.Y * cos);
                Vector2 v1p = drawPosition + new Vector2(p1.X * cos - p1.Y * sin, p1.X * sin + p1.Y * cos);
                Vector2 v2p = drawPosition + new Vector2(p2.X * cos - p2.Y * sin, p2.X * sin + p2.Y * cos);
                Vector2 v3p = drawPosition + new Vector2(p3.X * cos - p3.Y * sin, p3.X * sin + p3.Y * cos);

                // The second coordinate set is the corner's screen position divided by the target
                // size, so the shader samples the blurred frame under the same pixel; on
                // 1920x1080, a corner at (960,540) maps to (0.5,0.5).
                Vector2 viewport = new Vector2(GameBase.RenderTargetD3D.Width, GameBase.RenderTargetD3D.Height);
                FrostedVertex2D[] vertices = new FrostedVertex2D[] {
                    new FrostedVertex2D(v0p, drawColour, new Vector2(u0, v0), new Vector2(v0p.X / viewport.X, v0p.Y / viewport.Y)),
                    new FrostedVertex2D(v1p, drawColour, new Vector2(u0, v1), new Vector2(v1p.X / viewport.X, v1p.Y / viewport.Y)),
                    new FrostedVertex2D(v2p, drawColour, new Vector2(u1, v1), new Vector2(v2p.X / viewport.X, v2p.Y / viewport.Y)),
                    new FrostedVertex2D(v3p, drawColour, new Vector2(u1, v0), new Vector2(v3p.X / viewport.X, v3p.Y / viewport.Y))
                };

                // SetVector2 skips the value when the effect does not declare this parameter.
                SetVector2(effect, "g_ViewportSize", viewport);

                EnsureCompositeVertexDeclaration(gd);
                gd.VertexDeclaration = vertexDecl;
                gd.Textures[0] = baseTexture;
                gd.Textures[1] = blurred;
                gd.Textures[2] = maskTexture;
                SetLinearClamp(gd, 0);
                SetLinearClamp(gd, 1);
                SetLinearClamp(gd, 2);

                // Standard alpha blending puts the frosted sprite over the frame by its alpha,
                // with depth and culling off for a flat 2D quad.
                gd.RenderState.DepthBufferEnable = false;
                gd.RenderState.DepthBufferWriteEnable = false;
                gd.RenderState.CullMode = CullMode.None;
                gd.RenderState.AlphaBlendEnable = true;
                gd.RenderState.SourceBlend = Blend.SourceAlpha;
                gd.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                gd.RenderState.SeparateAlphaBlendEnabled = false;
                gd.RenderState.AlphaTestEnable = false;

                effect.Begin();
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    // One draw per pass: four vertices, two triangles.
                    gd.DrawUserIndexedPrimitives<FrostedVertex2D>(PrimitiveType.TriangleList, vertices, 0, 4, quadIndices, 0, 2);
                    pass.End();
                }
                effect.End();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Textures are unbound first so the restored target is not also bound as an input.
                // Each restore that can throw has its own try, so one failure does not skip the
                // rest, and a target that cannot be rebound falls back to the back buffer.
                UnbindTextures(gd);
                try { gd.SetRenderTarget(0, oldTarget); }
                catch
                {
                    try { gd.SetRenderTarget(0, null); }
                    catch { }
                }
                try { gd.DepthStencilBuffer = oldDepthStencil; }
                catch { }
                gd.Viewport = oldViewport;
                try { gd.ScissorRectangle = oldScissor; }
                catch { }
                try { gd.VertexDeclaration = oldVertexDeclaration; }
                catch { }
                try { gd.Indices = oldIndices; }
                catch { }
                try { gd.VertexShader = oldVertexShader; }
                catch { }
                try { gd.PixelShader = oldPixelShader; }
                catch { }
                gd.RenderState.DepthBufferEnable = oldDepthEnable;
                gd.RenderState.DepthBufferWriteEnable = oldDepthWrite;
                gd.RenderState.DepthBufferFunction = oldDepthFunction;
                gd.RenderState.CullMode = oldCullMode;
                gd.RenderState.AlphaBlendEnable = oldBlend;
                gd.RenderState.SourceBlend = oldSrcBlend;
                gd.RenderState.DestinationBlend = oldDstBlend;
                gd.RenderState.SeparateAlphaBlendEnabled = oldSeparateAlpha;
                gd.RenderState.AlphaTestEnable = oldAlphaTest;
            }
        }

        /// <summary>
        /// Returns the full-size blurred frame from blurTargets[0], or null when no snapshot could
        /// be taken. Each pass reads the texture the previous pass resolved, going down 1, 2, 3 and
        /// back up 2, 1, 0.
        /// </summary>
        private static Texture2D RenderBlur(GraphicsDevice gd)
        {
            // Keep a pre-blur snapshot of the rendered frame, separate from the
            // render target used by the small blur passes.
            Texture2D source = SnapshotCurrentFrame(gd);
            if (source == null || source.IsDisposed)
                return null;

            // Dual-filter blur: downsample to half, quarter and eighth
            // resolution, then upsample step by step back to full resolution.
            RenderBlurPass(gd, GameBase.KawaseDownD3D, source, blurTargets[1]);
            // GetTexture is read only after RenderBlurPass has resolved the target, so it holds
            // this pass's output.
            source = blurTargets[1].GetTexture();
            RenderBlurPass(gd, GameBase.KawaseDownD3D, source, blurTargets[2]);
            source = blurTargets[2].GetTexture();
            RenderBlurPass(gd, GameBase.KawaseDownD3D, source, blurTargets[3]);
            source = blurTargets[3].GetTexture();

            RenderBlurPass(gd, GameBase.KawaseUpD3D, source, blurTargets[2]);
            source = blurTargets[2].GetTexture();
            RenderBlurPass(gd, GameBase.KawaseUpD3D, source, blurTargets[1]);
            source = blurTargets[1].GetTexture();
            RenderBlurPass(gd, GameBase.KawaseUpD3D, source, blurTargets[0]);

            return blurTargets[0].GetTexture();
        }

        /// <summary>
        /// Draws source into target as one full-target quad with the given effect, or returns
        /// without drawing when the effect, source or target is missing or disposed.
        /// </summary>
        private static void RenderBlurPass(GraphicsDevice gd, Effect effect, Texture2D source, RenderTarget2D target)
        {
            if (effect == null || source == null || source.IsDisposed || target == null || target.IsDisposed)
                return;

            UnbindTextures(gd);
            gd.DepthStencilBuffer = null;
            gd.SetRenderTarget(0, target);
            SetViewport(gd, target.Width, target.Height);
            // The target is cleared to transparent black before the quad is drawn.
            gd.Clear(ClearOptions.Target, Color.TransparentBlack, 1, 0);

            gd.RenderState.DepthBufferEnable = false;
            gd.RenderState.DepthBufferWriteEnable = false;
            gd.RenderState.CullMode = CullMode.None;
            // Blending is off, so each pass replaces the target's pixels.
            gd.RenderState.AlphaBlendEnable = false;
            gd.RenderState.SeparateAlphaBlendEnabled = false;
            gd.RenderState.AlphaTestEnable = false;

            EnsureBlurVertexDeclaration(gd);
            gd.VertexDeclaration = blurVertexDecl;

            // The half-pixel offset uses the full target size from EnsureResources rather than
            // this pass's size, which goes in separately as g_TargetSize; at 1920x1080 it is
            // (0.5/1920, 0.5/1080), and Math.Max avoids division by zero.
            Vector2 halfPixel = new Vector2(0.5f / Math.Max(1, targetWidth), 0.5f / Math.Max(1, targetHeight));
            // Both names are set; SetVector2 skips whichever one the effect lacks.
            SetVector2(effect, "m_HalfPixel", halfPixel);
            SetVector2(effect, "g_HalfPixel", halfPixel);
            SetVector2(effect, "g_TargetSize", new Vector2(target.Width, target.Height));
            gd.Textures[0] = source;
            SetLinearClamp(gd, 0);
            // Clip-space corners from -1 to 1 cover the whole target. Clip-space y points up while
            // texture v points down, so the top corners get v = 0.
            BlurVertex[] vertices = new BlurVertex[]
            {
                new BlurVertex(new Vector3(-1f, 1f, 0f), new Vector2(0f, 0f)),
                new BlurVertex(new Vector3(-1f, -1f, 0f), new Vector2(0f, 1f)),
                new BlurVertex(new Vector3(1f, -1f, 0f), new Vector2(1f, 1f)),
                new BlurVertex(new Vector3(1f, 1f, 0f), new Vector2(1f, 0f))
            };

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                gd.DrawUserIndexedPrimitives<BlurVertex>(PrimitiveType.TriangleList, vertices, 0, 4, quadIndices, 0, 2);
                pass.End();
            }
            effect.End();

            UnbindTextures(gd);
            // Textures are unbound before the resolve, so the next GetTexture returns this pass's
            // result.
            gd.ResolveRenderTarget(0);
        }

        /// <summary>
        /// Returns null when the snapshot target is missing. Otherwise it resolves the bound main
        /// target, copies it into the snapshot with a resolve, and copies the snapshot back to the
        /// main target without one, leaving the main target bound.
        /// </summary>
        private static Texture2D SnapshotCurrentFrame(GraphicsDevice gd)
        {
            if (frameSnapshotTarget == null || frameSnapshotTarget.IsDisposed)
                return null;

            int w = GameBase.RenderTargetD3D.Width;
            int h = GameBase.RenderTargetD3D.Height;
            // The live render target for this frame is still bound inside the
            // slider proxy draw. Resolve it and copy it into our own target so
            // later slider draws sample a stable background, not their own pass.
            gd.ResolveRenderTarget(0);

            Texture2D liveFrame = GameBase.RenderTargetD3D.GetTexture();
            CopyTextureToTarget(gd, liveFrame, frameSnapshotTarget, w, h, true);

            Texture2D snapshot = frameSnapshotTarget.GetTexture();
            // Restore the live frame so the rest of the frame stays continuous.
            CopyTextureToTarget(gd, snapshot, GameBase.RenderTargetD3D, w, h, false);
            return snapshot;
        }

        /// <summary>
        /// Stretches source over a width by height rectangle of target, replacing its contents;
        /// resolveAfter chooses whether the target is resolved so its texture can be read.
        /// </summary>
        private static void CopyTextureToTarget(GraphicsDevice gd, Texture2D source, RenderTarget2D target, int width, int height, bool resolveAfter)
        {
            if (source == null || source.IsDisposed || target == null || target.IsDisposed)
                return;

            UnbindTextures(gd);
            gd.DepthStencilBuffer = null;
            gd.SetRenderTarget(0, target);
            SetViewport(gd, width, height);
            gd.Clear(ClearOptions.Target, Color.TransparentBlack, 1, 0);

            gd.RenderState.DepthBufferEnable = false;
            gd.RenderState.DepthBufferWriteEnable = false;
            gd.RenderState.CullMode = CullMode.None;
            gd.RenderState.AlphaBlendEnable = false;
            gd.RenderState.SeparateAlphaBlendEnabled = false;
            gd.RenderState.AlphaTestEnable = false;

            // Copy via the normal sprite pipeline as a single full-screen quad.
            GameBase.spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            GameBase.spriteBatch.Draw(source, new Rectangle(0, 0, width, height), Color.White);
            GameBase.spriteBatch.End();

            // Drop the input binding and, if requested, publish the target.
            UnbindTextures(gd);
            if (resolveAfter)
                gd.ResolveRenderTarget(0);
        }

        /// <summary>
        /// Each dimension is at least 1, so small frames still get valid targets; a width of 5
        /// divided by 8 gives 0, which becomes 1. Targets have a single level, Color format and no
        /// multisampling.
        /// </summary>
        private static RenderTarget2D CreateBlurTarget(GraphicsDevice gd, int width, int height)
        {
            return new RenderTarget2D(gd, Math.Max(1, width), Math.Max(1, height), 1, SurfaceFormat.Color, MultiSampleType.None, 0);
        }

        /// <summary>
        /// Takes the size from the main target, or from the stored frosted size when there is no
        /// main target. It rebuilds when the device or size has changed or when any of the five
        /// targets is missing or disposed, disposing all of them first and then creating them
        /// again.
        /// </summary>
        private static void EnsureResources(GraphicsDevice gd)
        {
            int width = GameBase.RenderTargetD3D != null ? GameBase.RenderTargetD3D.Width : GameBase.FrostedD3DTargetWidth;
            int height = GameBase.RenderTargetD3D != null ? GameBase.RenderTargetD3D.Height : GameBase.FrostedD3DTargetHeight;
            bool mustRebuild = targetDevice != gd || targetWidth != width || targetHeight != height;

            if (!mustRebuild)
            {
                if (frameSnapshotTarget == null || frameSnapshotTarget.IsDisposed)
                    mustRebuild = true;
                for (int i = 0; i < blurTargets.Length; i++)
                {
                    if (blurTargets[i] == null || blurTargets[i].IsDisposed)
                    {
                        mustRebuild = true;
                        break;
                    }
                }
            }

            if (!mustRebuild)
                return;

            DisposeTargets();

            targetDevice = gd;
            targetWidth = width;
            targetHeight = height;

            frameSnapshotTarget = CreateBlurTarget(gd, targetWidth, targetHeight);
            blurTargets[0] = CreateBlurTarget(gd, targetWidth, targetHeight);
            blurTargets[1] = CreateBlurTarget(gd, targetWidth / 2, targetHeight / 2);
            blurTargets[2] = CreateBlurTarget(gd, targetWidth / 4, targetHeight / 4);
            blurTargets[3] = CreateBlurTarget(gd, targetWidth / 8, targetHeight / 8);
        }

        /// <summary>
        /// Releases the targets and both vertex declarations; a later Draw creates them again
        /// through the Ensure methods.
        /// </summary>
        internal static void Dispose()
        {
            DisposeTargets();
            if (vertexDecl != null)
            {
                vertexDecl.Dispose();
                vertexDecl = null;
            }
            if (blurVertexDecl != null)
            {
                try { blurVertexDecl.Dispose(); }
                catch { }
                blurVertexDecl = null;
            }
        }

        /// <summary>
        /// Also clears the stored device and size, so the next EnsureResources always rebuilds.
        /// </summary>
        private static void DisposeTargets()
        {
            if (frameSnapshotTarget != null)
            {
                try { frameSnapshotTarget.Dispose(); }
                catch { }
                frameSnapshotTarget = null;
            }

            for (int i = 0; i < blurTargets.Length; i++)
            {
                if (blurTargets[i] != null)
                {
                    try { blurTargets[i].Dispose(); }
                    catch { }
                    blurTargets[i] = null;
                }
            }

            targetDevice = null;
            targetWidth = 0;
            targetHeight = 0;
        }

        /// <summary>
        /// Keeps the current viewport's other fields, sets the origin to 0 and the size to at least
        /// 1, and sets the depth range to 0 to 1.
        /// </summary>
        private static void SetViewport(GraphicsDevice gd, int width, int height)
        {
            Viewport vp = gd.Viewport;
            vp.X = 0;
            vp.Y = 0;
            vp.Width = Math.Max(1, width);
            vp.Height = Math.Max(1, height);
            vp.MinDepth = 0;
            vp.MaxDepth = 1;
            gd.Viewport = vp;
        }

        /// <summary>
        /// Sets the sampler at index to linear minify and magnify, no mip filtering, and clamped
        /// addressing in both directions.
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
        /// Clears 16 pixel-shader texture slots and 4 vertex texture slots, so no render target
        /// stays bound as an input when targets change.
        /// </summary>
        private static void UnbindTextures(GraphicsDevice gd)
        {
            for (int i = 0; i < 16; i++)
                gd.Textures[i] = null;

            for (int i = 0; i < 4; i++)
                gd.VertexTextures[i] = null;
        }

        /// <summary>
        /// Returns false when the parameter is missing or SetValue throws; every caller in this
        /// class ignores the result.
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
        /// Returns null for a missing effect or parameter collection, or when the indexer throws.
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

        /// <summary>
        /// 28-byte vertex: position at offset 0, colour at 8, sprite texture coordinate (usage
        /// index 0) at 12 and frame texture coordinate (usage index 1) at 20. Sequential layout
        /// keeps the fields in the order these offsets expect.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct FrostedVertex2D
        {
            public Vector2 Position;
            public Color Colour;
            public Vector2 TexCoord;
            public Vector2 FrameTexCoord;
            public const int SizeInBytes = 28;

            public FrostedVertex2D(Vector2 position, Color colour, Vector2 texCoord, Vector2 frameTexCoord)
            {
                Position = position;
                Colour = colour;
                TexCoord = texCoord;
                FrameTexCoord = frameTexCoord;
            }

            public static readonly VertexElement[] VertexElements = new VertexElement[] {
                new VertexElement(0, 0, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.Position, 0),
                new VertexElement(0, 8, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
                new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
                new VertexElement(0, 20, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1)
            };
        }

        /// <summary>
        /// 20-byte vertex for blur passes: a clip-space position at offset 0 and a texture
        /// coordinate at 12.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BlurVertex
        {
            public Vector3 Position;
            public Vector2 TexCoord;

            public BlurVertex(Vector3 position, Vector2 texCoord)
            {
                Position = position;
                TexCoord = texCoord;
            }

            public static readonly VertexElement[] VertexElements = new VertexElement[] {
                new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
                new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
            };
        }
    }
}
