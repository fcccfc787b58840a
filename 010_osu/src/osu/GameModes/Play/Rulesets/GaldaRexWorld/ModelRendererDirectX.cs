/*
 * Draws a textured OBJ mesh as a 3D overlay through XNA's Direct3D 9 API. Load parses the file
 * with SimpleObjModel, flips V, uploads the vertices to a write-only buffer and loads the diffuse
 * texture if allowed. It also builds two BasicEffects with matching vertex declarations and picks
 * a scale that fits the longest side to 1.5 units. Update advances the spin angle. Draw clears
 * depth, saves the render and sampler states it changes, draws the triangles, optionally draws
 * axis lines, then restores those states. Dispose releases the GPU objects through SafeDispose.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu;
using osu.Helpers;

using XnaMatrix = Microsoft.Xna.Framework.Matrix;
using XnaColor  = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.GameModes.Play.Rulesets.GaldaRexWorld
{
    /// <summary>
    /// XNA / Direct3D 9 implementation of IModelRenderer.
    /// Used when GameBase.OGL == false && GameBase.DX11 == false.
    /// </summary>
    internal sealed class ModelRendererDirectX : IModelRenderer, IDisposable
    {
        // ----------------------------------------------------------------
        // State
        // ----------------------------------------------------------------
        private SimpleObjModel model;
        /// <summary>
        /// CPU-side copy that exists only inside Load: it is filled, uploaded and then set to null.
        /// </summary>
        private VertexPositionNormalTexture[] vMeshCPU;

        private VertexBuffer vb;
        /// <summary>
        /// Vertex count divided by 3. While it is 0 or the buffer is null, Draw does nothing.
        /// </summary>
        private int primitiveCount;

        private Texture2D texture;

        /// <summary>
        /// Textured effect for the mesh, with lighting and vertex colors turned off in Load.
        /// </summary>
        private BasicEffect fxLit;
        /// <summary>
        /// Vertex-color effect used only for the axis lines.
        /// </summary>
        private BasicEffect fxColor;

        private VertexDeclaration vdeclPNT;
        private VertexDeclaration vdeclPC;

        private float angle;
        /// <summary>
        /// Camera distance on +Z from the origin.
        /// </summary>
        private float distance = 4f;
        /// <summary>
        /// Only replaced when the loaded bounds are not degenerate, so a flat or point model keeps
        /// the previous scale.
        /// </summary>
        private float modelScale = 1f;

        private bool autoSpinEnabled = true;

        // The v flip is baked into the UVs in Load(), so BasicEffect
        // does not need TextureCoordinateFlip.
        private const bool FLIP_V = true;

        /// <summary>
        /// Defaults to true, so the axis overlay is drawn until turned off.
        /// </summary>
        public bool DebugDrawAxis { get; set; } = true;
        public bool DebugDrawTriFallback { get; set; } = true;

        // Turning auto-spin off resets the spin angle.
        public bool AutoSpinEnabled
        {
            get { return autoSpinEnabled; }
            set
            {
                // The angle resets only on a true-to-false change, so turning spin back on starts
                // from angle 0.
                if (autoSpinEnabled && !value)
                    angle = 0f;
                autoSpinEnabled = value;
            }
        }

        // Live-tunable pose knobs. UserScaleMultiplier defaults to 1 so the
        // multiply in Draw() is a no-op until the user actually changes it.
        // The 3 rotation degrees + 2 translation floats apply AFTER the
        // auto-spin in Draw(), so they tweak the pose without fighting it.
        public float UserScaleMultiplier { get; set; } = 1f;
        /// <summary>
        /// Rotations are in degrees and converted in Draw. The offsets are in world units after
        /// scaling.
        /// </summary>
        public float UserRotationXDeg    { get; set; }
        public float UserRotationYDeg    { get; set; }
        public float UserRotationZDeg    { get; set; }
        public float UserOffsetX         { get; set; }
        public float UserOffsetY         { get; set; }

        public bool DebugDisableCulling { get; set; }
        public bool DebugFrontFaceCW { get; set; }
        public bool DebugWireframe { get; set; }
        public bool DebugForceNoTexture { get; set; }

        /// <summary>
        /// Looked up on every access, so it follows the current device.
        /// </summary>
        private GraphicsDevice Device { get { return GameBase.graphics.GraphicsDevice; } }

        // ----------------------------------------------------------------
        // Load
        // ----------------------------------------------------------------
        public void Load(string objPath, string diffusePngPath)
        {
            // Release any GPU resources held by a previous Load().
            SafeDispose(ref vb);
            // Cleared first, so a failed load below leaves no buffer and Draw skips drawing.
            vMeshCPU = null;

            model = SimpleObjModel.Load(objPath);
            // At least three vertices are needed for one triangle. On an early return, the texture
            // and effects from a previous load remain, but the buffer is already gone.
            if (model == null || model.Vertices == null || model.Vertices.Length < 3)
                return;

            // The vertices are a plain triangle list, so 36 vertices make 12 triangles.
            int upload = model.Vertices.Length; // already triangles

            // Only the v coordinate is flipped.
            vMeshCPU = new VertexPositionNormalTexture[upload];
            for (int vi = 0; vi < upload; vi++)
            {
                SimpleObjModel.VertexPNCT src = model.Vertices[vi];

                float u = src.TexCoord.X;
                // OBJ measures v from the bottom while Direct3D textures start at the top, so v
                // 0.25 becomes 0.75.
                float v = 1f - src.TexCoord.Y;

                vMeshCPU[vi] = new VertexPositionNormalTexture(
                    new Vector3(src.Position.X, src.Position.Y, src.Position.Z),
                    new Vector3(src.Normal.X,   src.Normal.Y,   src.Normal.Z),
                    new Vector2(u, v)
                );
            }

            SafeDispose(ref vb);
            vb = new VertexBuffer(Device, typeof(VertexPositionNormalTexture), upload,ResourceUsage.WriteOnly);
            vb.SetData(vMeshCPU);

            // Integer division drops any one or two leftover vertices.
            primitiveCount = upload / 3;
            vMeshCPU = null;

            SafeDispose(ref texture);
            // The texture is read only if no-texture mode is off and the file exists. Turning
            // DebugForceNoTexture off later does not load it without another Load.
            if (!DebugForceNoTexture && !string.IsNullOrEmpty(diffusePngPath) && File.Exists(diffusePngPath))
                texture = Texture2D.FromFile(Device, diffusePngPath);

            SafeDispose(ref fxLit);
            // These settings are set again every frame in Draw.
            fxLit = new BasicEffect(Device, null)
            {
                TextureEnabled     = (texture != null) && !DebugForceNoTexture,
                Texture            = texture,
                VertexColorEnabled = false,
                LightingEnabled    = false,
            };

            SafeDispose(ref fxColor);
            fxColor = new BasicEffect(Device, null)
            {
                VertexColorEnabled = true,
                LightingEnabled    = false,
            };

            SafeDispose(ref vdeclPNT);
            // One declaration per vertex format: position-normal-texture for the mesh and
            // position-color for the axes.
            vdeclPNT = new VertexDeclaration(Device, VertexPositionNormalTexture.VertexElements);
            SafeDispose(ref vdeclPC);
            vdeclPC  = new VertexDeclaration(Device, VertexPositionColor.VertexElements);


            // Normalize size (longest dimension -> ~1.5 units)
            BoundingBox bb = ComputeBounds(model);
            Vector3 size = bb.Max - bb.Min;
            // The longest side of the bounds. For a 2×3×6 box, m is 6 and modelScale is 0.25.
            float m = Math.Max(size.X, Math.Max(size.Y, size.Z));
            if (m > 0.0001f)
                modelScale = 1.5f / m;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// Snap user pose back to defaults without touching angle/auto-spin.
        /// </summary>
        public void ResetPose()
        {
            UserScaleMultiplier = 1f;
            UserRotationXDeg    = 0f;
            UserRotationYDeg    = 0f;
            UserRotationZDeg    = 0f;
            UserOffsetX         = 0f;
            UserOffsetY         = 0f;
        }

        public void Update(float elapsedMs)
        {
            // This gives 0.0004 radians per millisecond, so a 16.7 ms frame adds about 0.0067 and
            // a full turn takes about 15.7 seconds.
            if (autoSpinEnabled)
                angle += (elapsedMs / 100f) * 0.04f;
        }

        // ----------------------------------------------------------------
        // Draw
        // ----------------------------------------------------------------
        public void Draw()
        {
            GraphicsDevice dev = Device;
            // With no device or loaded mesh, it returns before clearing or changing any state.
            if (dev == null || vb == null || primitiveCount <= 0)
                return;

            // Clear the depth buffer so the depth test for the 3D model
            // starts from a clean state.
            dev.Clear(ClearOptions.DepthBuffer,
                      XnaColor.Black, 1f, 0);


            // Save state we will touch so we can restore after
            CullMode    oldCull  = dev.RenderState.CullMode;
            // Saved values are restored at the end of Draw.
            FillMode    oldFill  = dev.RenderState.FillMode;
            bool        oldDepth = dev.RenderState.DepthBufferEnable;
            bool        oldBlend = dev.RenderState.AlphaBlendEnable;
            TextureAddressMode oldS0AddressU  = dev.SamplerStates[0].AddressU;
            TextureAddressMode oldS0AddressV  = dev.SamplerStates[0].AddressV;
            TextureFilter      oldS0MagFilter = dev.SamplerStates[0].MagFilter;
            TextureFilter      oldS0MinFilter = dev.SamplerStates[0].MinFilter;
            TextureFilter      oldS0MipFilter = dev.SamplerStates[0].MipFilter;

            // ---- Render states ----
            dev.RenderState.AlphaBlendEnable       = false;
            // Depth testing is on so nearer faces of the mesh hide farther ones.
            dev.RenderState.DepthBufferEnable      = true;
            dev.RenderState.DepthBufferWriteEnable = true;
            dev.RenderState.DepthBufferFunction    = CompareFunction.LessEqual;

            // Clockwise faces are culled by default;
            // DebugDisableCulling and DebugFrontFaceCW override at runtime.
            if (DebugDisableCulling)
                dev.RenderState.CullMode = CullMode.None;
            else if (DebugFrontFaceCW)
                dev.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            else
                dev.RenderState.CullMode = CullMode.CullClockwiseFace;
            // Fill mode is chosen each frame, so the wireframe toggle acts at once.
            dev.RenderState.FillMode = DebugWireframe ? FillMode.WireFrame : FillMode.Solid;

            // Wrap addressing repeats the texture for UVs outside 0 to 1, with linear filtering
            // for magnification, minification and mips.
            dev.SamplerStates[0].AddressU  = TextureAddressMode.Wrap;
            dev.SamplerStates[0].AddressV  = TextureAddressMode.Wrap;
            dev.SamplerStates[0].MagFilter = TextureFilter.Linear;
            dev.SamplerStates[0].MinFilter = TextureFilter.Linear;
            dev.SamplerStates[0].MipFilter = TextureFilter.Linear;

            // ---- Projection / view (45° fov, near 0.1, far 100) ----
            float aspect = GameBase.WindowWidth /
                           Math.Max(1f, GameBase.WindowHeight);

            // Math.Max returns a float, so the division is done in floating point and a zero
            // height is avoided. For example, 1920/1080 gives about 1.78.
            XnaMatrix proj = XnaMatrix.CreatePerspectiveFieldOfView(
                OsuMathHelper.ToRadians(45f),
                aspect,
                0.1f,
                100f
            );


            // The camera sits on +Z, looks at the origin and has +Y up.
            XnaMatrix view = XnaMatrix.CreateLookAt(
                new Vector3(0, 0, distance),
                Vector3.Zero,
                Vector3.Up
            );

            // XNA multiplies row vectors, so scale applies first, then the X, Y (with spin) and Z
            // rotations, then the offset. The scale multiplier is floored at 0.0001, so zero or
            // negative values never collapse or mirror the mesh.
            XnaMatrix world =
                  XnaMatrix.CreateScale(modelScale * Math.Max(0.0001f, UserScaleMultiplier))
                * XnaMatrix.CreateRotationX(OsuMathHelper.ToRadians(UserRotationXDeg))
                * XnaMatrix.CreateRotationY(OsuMathHelper.ToRadians(UserRotationYDeg) + angle)
                * XnaMatrix.CreateRotationZ(OsuMathHelper.ToRadians(UserRotationZDeg))
                * XnaMatrix.CreateTranslation(UserOffsetX, UserOffsetY, 0f);

            dev.VertexDeclaration = vdeclPNT;
            // The stride must match VertexPositionNormalTexture, the format uploaded in Load.
            dev.Vertices[0].SetSource(vb, 0, VertexPositionNormalTexture.SizeInBytes);

            // Evaluated each frame, so DebugForceNoTexture can hide a loaded texture without
            // reloading.
            fxLit.TextureEnabled = (texture != null) && !DebugForceNoTexture;
            fxLit.Texture        = texture;
            fxLit.World          = world;
            fxLit.View           = view;
            fxLit.Projection     = proj;

            fxLit.Begin();
            // Each pass of the effect draws the whole triangle list once.
            foreach (EffectPass p in fxLit.CurrentTechnique.Passes)
            {
                p.Begin();
                dev.DrawPrimitives(PrimitiveType.TriangleList, 0, primitiveCount);

                p.End();
            }
            fxLit.End();



            // ---- Debug axis overlay ----
            if (DebugDrawAxis)
            {
                dev.VertexDeclaration = vdeclPC;

                // Axes are in model space and share the world matrix, so they spin and scale with
                // the mesh. Each is 0.75 long before scaling.
                VertexPositionColor[] axis = new VertexPositionColor[]
                {
                    new VertexPositionColor(new Vector3(0,0,0), XnaColor.Red),
                    new VertexPositionColor(new Vector3(0.75f,0,0), XnaColor.Red),

                    new VertexPositionColor(new Vector3(0,0,0), XnaColor.Green),
                    new VertexPositionColor(new Vector3(0,0.75f,0), XnaColor.Green),

                    new VertexPositionColor(new Vector3(0,0,0), XnaColor.Blue),
                    new VertexPositionColor(new Vector3(0,0,0.75f), XnaColor.Blue),
                };

                fxColor.World      = world;
                fxColor.View       = view;
                fxColor.Projection = proj;

                fxColor.Begin();
                foreach (EffectPass p in fxColor.CurrentTechnique.Passes)
                {
                    p.Begin();
                    // Six vertices form three line primitives, one per axis.
                    dev.DrawUserPrimitives(PrimitiveType.LineList, axis, 0, 3);
                    p.End();
                }
                fxColor.End();
            }

            // ---- Restore ----
            dev.RenderState.CullMode             = oldCull;
            // Returns the device to its previous state so later sprite drawing is unaffected.
            dev.RenderState.FillMode             = oldFill;
            dev.RenderState.DepthBufferEnable    = oldDepth;
            dev.RenderState.AlphaBlendEnable     = oldBlend;
            dev.SamplerStates[0].AddressU        = oldS0AddressU;
            dev.SamplerStates[0].AddressV        = oldS0AddressV;
            dev.SamplerStates[0].MagFilter       = oldS0MagFilter;
            dev.SamplerStates[0].MinFilter       = oldS0MinFilter;
            dev.SamplerStates[0].MipFilter       = oldS0MipFilter;
        }

        // ----------------------------------------------------------------
        // Dispose
        // ----------------------------------------------------------------
        public void Dispose()
        {
            // Releases each GPU object and nulls its field. It also drops the parsed model.
            SafeDispose(ref texture);
            SafeDispose(ref fxLit);
            SafeDispose(ref fxColor);
            SafeDispose(ref vdeclPNT);
            SafeDispose(ref vdeclPC);
            SafeDispose(ref vb);
            vMeshCPU = null;
            model    = null;
        }

        /// <summary>
        /// Exceptions from Dispose are swallowed and the reference is nulled, so calling it twice
        /// on the same field does nothing the second time.
        /// </summary>
        private static void SafeDispose<T>(ref T obj) where T : class, IDisposable
        {
            if (obj != null)
            {
                try   { obj.Dispose(); }
                catch { /* ignore */ }
                obj = null;
            }
        }

        // ----------------------------------------------------------------
        // Bounds
        // ----------------------------------------------------------------
        private static BoundingBox ComputeBounds(SimpleObjModel m)
        {
            // Starting at the extremes lets the first vertex set both corners. Load calls this
            // only with three or more vertices.
            Vector3 min = new Vector3(float.MaxValue);
            Vector3 max = new Vector3(float.MinValue);

            for (int i = 0; i < m.Vertices.Length; i++)
            {
                Vector3 p = m.Vertices[i].Position;

                Vector3 v = new Vector3(p.X, p.Y, p.Z);
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }

            return new BoundingBox(min, max);
        }
    }
}
