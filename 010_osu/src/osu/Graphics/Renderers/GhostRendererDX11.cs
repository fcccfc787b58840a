/*
 * Draws one ghost-shaped quad through a DirectX 11 MojoShader effect, centred on an animation's
 * on-screen position and faded by another sprite's alpha. Draw first calls Initialize, which
 * compiles the effect from a resource once, then EnsureLayout, which builds the position/texcoord
 * input layout after binding the first pass; while either is missing, Draw returns without drawing
 * and tries again on the next call. The effect and layout are static and shared by every call, and
 * Dispose releases both so a later Draw rebuilds them. Draw maps the anchor's position and scale
 * the way sprites do, adds a small sine bob, then fills four vertices and the shader parameters.
 */
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using osu.Helpers;
using System;
using osu.Graphics.DirectX11;
using osu.Graphics.DirectX11.MojoShader;

namespace osu.Graphics.Renderers
{
    internal static class GhostRendererDX11
    {
        // MojoShader DX11 effect + position/tex VB layout (lazy-created once the runtime exists).
        private static Dx11MojoEffect effect;
        private static Dx11MojoPositionTexCoordLayout layout;

        // Two-triangle quad.
        private static readonly short[] indices = { 0, 1, 2, 2, 1, 3 };

        /// <summary>
        /// Compile the Ghost D3D effect bytecode through MojoShader's DX11 effect path.
        /// The compiled bytecode is loaded from resources.
        /// </summary>
        public static void Initialize()
        {
            // Without a MojoShader context the effect stays null, so Draw does nothing this frame.
            if (!GameBase.Dx11Renderer.EnsureMojoShaderContext()) return;

            Dx11MojoShaderContext ctx = GameBase.Dx11Renderer.MojoShaderContext;

            // A compiled effect makes every later call return here, while a failed or skipped
            // compile leaves effect null and is retried on each Draw.
            if (effect != null) return; // one-time-only for successful creation.

            try
            {
                byte[] bytecode = Dx11EffectResource.FromResource("GhostShaderD3D");
                // A missing or empty resource leaves effect null, so Draw stays a no-op and the
                // load is attempted again next time.
                if (bytecode == null || bytecode.Length == 0) return;

                // Compile the effect.
                effect = new Dx11MojoEffect(ctx, bytecode);
                effect.SetTechnique("Ghost");
            }
            catch (Exception)
            {
                // On any failure the partly built effect is dropped, along with any layout left
                // from an earlier effect, so EnsureLayout cannot reuse it.
                effect = null;
                if (layout != null)
                {
                    layout.Dispose();
                    layout = null;
                }
            }
        }

        /// <summary>
        /// Returns true only once a layout exists; it is built a single time, after the effect
        /// compiles.
        /// </summary>
        private static bool EnsureLayout()
        {
            if (GameBase.Dx11Renderer.MojoShaderContext == null || effect == null)
                return false;

            // Create the input layout once we know the shader has been properly compiled.
            if (layout != null) return true;

            // Begin returns the pass count; with none there is no pass to bind, so the effect is
            // ended and the layout stays null until a later call.
            int passes = effect.Begin();
            if (passes <= 0)
            {
                effect.End();
                return false;
            }

            bool passBegun = false;
            try
            {
                // Bind the first pass's shaders before creating the input layout.
                effect.BeginPass(0);
                passBegun = true;

                // Commit follows BeginPass(0) so that pass's state is applied before the layout is
                // constructed against the context.
                effect.Commit();

                layout = new Dx11MojoPositionTexCoordLayout(GameBase.Dx11Renderer, GameBase.Dx11Renderer.MojoShaderContext);
                return true;
            }
            catch (Exception)
            {
                // The exception is swallowed: layout stays null, this Draw is skipped and the next
                // one tries again.
                return false;
            }
            finally
            {
                // EndPass runs only if BeginPass succeeded, and End always pairs the earlier
                // Begin, including on the successful return.
                if (passBegun) effect.EndPass();
                effect.End();
            }
        }

        /// <summary>
        /// Draws the ghost quad at the anchor's position, faded by the alpha proxy.
        /// </summary>
        public static void Draw(pAnimation anchor, pSprite alphaProxy)
        {
            Initialize();
            if (effect == null) return;

            bool layoutReady = EnsureLayout();
            if (!layoutReady) return;

            // A null proxy counts as alpha 0, so nothing is drawn; other values are clamped to
            // 0..1.
            float globalAlpha = OsuMathHelper.Clamp(alphaProxy != null ? alphaProxy.CurrentAlpha : 0f, 0f, 1f);
            // Alpha at or below 0.001 is treated as invisible and the draw is skipped.
            if (globalAlpha <= 0.001f) return;

            // ----- same field/ratio/offset logic as pSprite.Draw -----
            Vector2 p = anchor.CurrentPosition;
            // Only these standard-field variants are scaled by the window ratio and inverse ratio
            // below; any other field uses the position and scale as they are.
            bool isStandardField =
                   anchor.Field == FieldTypes.Standard ||
                   anchor.Field == FieldTypes.StandardSnapCentre ||
                   anchor.Field == FieldTypes.StandardSnapBottom ||
                   anchor.Field == FieldTypes.StandardSnapBottomRight ||
                   anchor.Field == FieldTypes.StandardSnapTopCentre ||
                   anchor.Field == FieldTypes.StandardSnapBottomCentre ||
                   anchor.Field == FieldTypes.StandardSnapRight ||
                   anchor.Field == FieldTypes.StandardSnapCentreRight ||
                   anchor.Field == FieldTypes.StandardNoScale ||
                   anchor.Field == FieldTypes.StandardNoScaleSnapRight ||
                   anchor.Field == FieldTypes.StandardNoScaleSnapCentre ||
                   anchor.Field == FieldTypes.StandardNoScaleExactCoordinates;

            // For example, position (100, 50) with a window ratio of 1.5 becomes (150, 75).
            if (isStandardField) p *= GameBase.WindowRatio;

            switch (anchor.Field)
            {
                case FieldTypes.StandardSnapRight:
                case FieldTypes.StandardNoScaleSnapRight:
                    // Mirrors X from the right edge: with width 1024, X = 150 becomes 874.
                    p.X = GameBase.WindowWidth - p.X;
                    break;
                case FieldTypes.StandardSnapCentre:
                case FieldTypes.StandardNoScaleSnapCentre:
                    // Treats the position as an offset from the window centre.
                    p.X = GameBase.WindowWidth / 2f + p.X;
                    p.Y = GameBase.WindowHeight / 2f + p.Y;
                    break;
                case FieldTypes.StandardSnapBottomCentre:
                    p.X = GameBase.WindowWidth / 2f + p.X;
                    // X is offset from the centre, and Y is measured up from the bottom edge plus
                    // WindowOffsetY.
                    p.Y = GameBase.WindowHeight + GameBase.WindowOffsetY - p.Y;
                    break;
            }

            // A zero or negative scale falls back to 1 so the quad never collapses.
            float localScale = anchor.CurrentScale <= 0f ? 1f : anchor.CurrentScale;
            if (isStandardField) localScale *= GameBase.WindowRatioInverse;

            // Ghost is drawn in "draw width" pixels (100 px base) times scale.
            float w = Math.Max(1f, (anchor.DrawWidth > 0 ? anchor.DrawWidth : 100f) * localScale);
            // Height equals width, so the quad is always square, at least 1 px per side.
            float h = w; // square outline

            // Gentle vertical bob on a 2s cycle.
            float t = (GameBase.Time % 2000f) / 2000f;
            // t is the phase within a 2000 ms cycle and the offset swings between -3 and +3 px; at
            // Time = 500, t = 0.25 and sin(π/2) = 1 gives +3.
            float yOffset = (float)Math.Sin(t * (float)(Math.PI * 2.0)) * 3f;

            // top-left of the quad.
            Vector2 tl = new Vector2(p.X - 0.5f * w, p.Y - 0.5f * h + yOffset);

            // Vertices run top-left, bottom-left, top-right, bottom-right, matching the index
            // triangles 0,1,2 and 2,1,3; texcoords span 0..1 across the quad.
            Dx11Renderer.Dx11MojoPositionTexCoordVertex[] verts = new Dx11Renderer.Dx11MojoPositionTexCoordVertex[]
            {
                new Dx11Renderer.Dx11MojoPositionTexCoordVertex(tl.X,      tl.Y,      0f, 0f),
                new Dx11Renderer.Dx11MojoPositionTexCoordVertex(tl.X,      tl.Y + h,  0f, 1f),
                new Dx11Renderer.Dx11MojoPositionTexCoordVertex(tl.X + w,  tl.Y,      1f, 0f),
                new Dx11Renderer.Dx11MojoPositionTexCoordVertex(tl.X + w,  tl.Y + h,  1f, 1f),
            };

            effect.SetTechnique("Ghost");

            effect.SetVector2("uViewportPx", GameBase.Dx11Renderer.RenderWidth, GameBase.Dx11Renderer.RenderHeight);
            // uTime receives the normalised phase t, not the raw game time.
            effect.SetFloat("uTime", t);
            // uInvBlendRange receives the quad width w in pixels.
            effect.SetFloat("uInvBlendRange", w);
            effect.SetFloat("uAlpha", globalAlpha);

            GameBase.Dx11Renderer.DrawMojoPositionTexCoord(effect, layout, verts, indices, Dx11BlendMode.AlphaBlend);
        }

        /// <summary>Dispose the MojoShader effect + layout.</summary>
        public static void Dispose()
        {
            // The layout is released before the effect, and both are set to null so Initialize and
            // EnsureLayout can build them again.
            if (layout != null) { layout.Dispose(); layout = null; }
            if (effect != null) { effect.Dispose(); effect = null; }
        }
    }
}
