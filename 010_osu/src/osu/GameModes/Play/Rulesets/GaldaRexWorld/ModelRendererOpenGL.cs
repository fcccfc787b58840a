/*
 * Loads an OBJ mesh and an optional diffuse image, then draws them each frame with fixed-function
 * OpenGL in its own perspective view. Load parses the mesh, fits it to about 1.5 units and
 * compiles its triangles into a display list. Update advances the spin angle. Draw sets up the
 * projection, modelview and texture matrices around that list and restores GL state afterwards.
 * Load, Draw and Dispose issue GL calls, so the game's GL context must be current for them.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using osu.Graphics.OpenGl;

namespace osu.GameModes.Play.Rulesets.GaldaRexWorld
{
    internal sealed class ModelRendererOpenGL : IModelRenderer, IDisposable
    {
        // --- Debug toggles (match IModelRenderer) ---
        public bool DebugDisableCulling = false;
        public bool DebugFrontFaceCW = false;
        public bool DebugWireframe = false;
        public bool DebugForceNoTexture = false;

        /// <summary>
        /// These explicit interface members forward to the public fields, so a toggle set through
        /// IModelRenderer or through this class changes the same value.
        /// </summary>
        bool IModelRenderer.DebugDisableCulling { get { return DebugDisableCulling; } set { DebugDisableCulling = value; } }
        bool IModelRenderer.DebugFrontFaceCW { get { return DebugFrontFaceCW; } set { DebugFrontFaceCW = value; } }
        bool IModelRenderer.DebugWireframe { get { return DebugWireframe; } set { DebugWireframe = value; } }
        bool IModelRenderer.DebugDrawAxis { get { return DebugDrawAxis; } set { DebugDrawAxis = value; } }
        bool IModelRenderer.DebugDrawTriFallback { get { return DebugDrawTriFallback; } set { DebugDrawTriFallback = value; } }
        bool IModelRenderer.DebugForceNoTexture { get { return DebugForceNoTexture; } set { DebugForceNoTexture = value; } }

        public bool DebugDrawAxis = true;
        public bool DebugDrawTriFallback = true;

        /// <summary>
        /// Turning the spin off resets the angle to zero, so the model snaps back to its unrotated
        /// pose; turning it back on resumes from zero.
        /// </summary>
        public bool AutoSpinEnabled
        {
            get { return autoSpinEnabled; }
            set
            {
                if (autoSpinEnabled && !value)
                    angle = 0f;
                autoSpinEnabled = value;
            }
        }
        private bool autoSpinEnabled = true;

        // Content
        private SimpleObjModel model;
        private TextureGl texture;

        // Display list of model geometry only
        private int glList;

        // Animation
        private float angle;

        // Diagnostics
        private bool loggedOnce;

        // Texture orientation
        private bool useRectangleCoords;
        /// <summary>
        /// Level-0 size of the bound texture as GL reports it; BindTexture divides the texture's
        /// own size by these values to get uScale and vScale.
        /// </summary>
        private int boundLevelWidth;
        private int boundLevelHeight;
        private float uScale = 1f;
        private float vScale = 1f;

        private float distance = 3f;
        private float modelScale = 1f;

        // Interactive transform (degrees/offsets)
        private float userScaleMultiplier = 1.0f;
        /// <summary>
        /// Clamped to 0.1..10, so 25 is stored as 10 and 0 is stored as 0.1; Draw multiplies it
        /// into modelScale.
        /// </summary>
        public float UserScaleMultiplier
        {
            get { return userScaleMultiplier; }
            set
            {
                if (value < 0.1f) value = 0.1f;
                if (value > 10f) value = 10f;
                userScaleMultiplier = value;
            }
        }
        public float UserRotationXDeg { get; set; }
        public float UserRotationYDeg { get; set; }
        public float UserRotationZDeg { get; set; }
        public float UserOffsetX { get; set; }
        public float UserOffsetY { get; set; }

        /// <summary>
        /// Any previous list and texture are released first, so a reload keeps no old GL objects. A
        /// mesh with fewer than three vertices returns early with no list, and Draw then shows only
        /// the fallback triangle. A failed image load is swallowed and the mesh is drawn
        /// untextured, but a parse error from SimpleObjModel.Load is not caught here.
        /// </summary>
        public void Load(string objPath, string diffusePngPath)
        {
            DeleteDisplayList();
            try { if (texture != null) texture.Dispose(); } catch { }
            texture = null;

            model = SimpleObjModel.Load(objPath);
            if (model == null || model.Vertices == null || model.Vertices.Length < 3)
                return;

            try
            {
                if (!DebugForceNoTexture && !string.IsNullOrEmpty(diffusePngPath))
                    texture = TextureGlLoader.LoadFromImage(diffusePngPath, true);
            }
            catch (Exception)
            {
                texture = null;
            }

            Microsoft.Xna.Framework.BoundingBox b = ComputeBounds(model);
            Microsoft.Xna.Framework.Vector3 size = b.Max - b.Min;
            float maxDim = Math.Max(size.X, Math.Max(size.Y, size.Z));
            // Fits the longest side of the bounding box to 1.5 units: a mesh 30 units tall gets
            // modelScale 0.05. A box of near-zero size keeps the previous scale.
            if (maxDim > 0.0001f)
                modelScale = 1.5f / maxDim;

            BuildDisplayList();
        }

        /// <summary>
        /// Sets the scale through UserScaleMultiplier so the clamp applies; the spin angle is left
        /// unchanged.
        /// </summary>
        public void ResetPose()
        {
            UserScaleMultiplier = 1.0f;
            UserRotationXDeg = 0f;
            UserRotationYDeg = 0f;
            UserRotationZDeg = 0f;
            UserOffsetX = 0f;
            UserOffsetY = 0f;
        }

        /// <summary>
        /// Spins 0.02 degrees per millisecond, so 1000 ms adds 20 degrees and a full turn takes 18
        /// seconds.
        /// </summary>
        public void Update(float elapsedMs)
        {
            if (autoSpinEnabled)
                angle += elapsedMs * 0.02f;
        }

        /// <summary>
        /// Does nothing unless the game runs on OpenGL. Only the depth buffer is cleared, so the
        /// model is drawn over whatever colour is already on screen while its own faces still sort
        /// by depth.
        /// </summary>
        public void Draw()
        {
            if (!GameBase.OGL)
                return;

            System.Drawing.Rectangle vp = GlControl.Viewport;
            GL.Viewport(vp.X, vp.Y, vp.Width, vp.Height);

            // Saves the colour, enable, depth and polygon attribute groups, so the blend,
            // depth-test, culling, winding and wireframe changes below are undone by PopAttrib at
            // the end.
            GL.PushAttrib(AttribMask.ColorBufferBit | AttribMask.EnableBit | AttribMask.DepthBufferBit | AttribMask.PolygonBit);

            // Baseline state
            GL.Disable(EnableCap.Blend);
            GL.Enable(EnableCap.DepthTest);

            // Culling options
            if (DebugDisableCulling)
            {
                GL.Disable(EnableCap.CullFace);
            }
            else
            {
                GL.Enable(EnableCap.CullFace);
                GL.CullFace(CullFaceMode.Back);
                // Back faces are culled, and DebugFrontFaceCW picks which winding counts as front;
                // with the wrong winding a mesh shows only its inside.
                GL.FrontFace(DebugFrontFaceCW ? FrontFaceDirection.Cw : FrontFaceDirection.Ccw);
            }

            // Wireframe debug
            if (DebugWireframe)
                GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Line);

            // Safe texture bind via GlControl
            bool texOn = false;
            // BindTexture can still fail on a GL error; texOn then stays false and the mesh is
            // drawn untextured.
            if (!DebugForceNoTexture && texture != null && texture.Loaded)
                texOn = BindTexture();
            else
                GlControl.Texturing = false;

            // Projection
            GL.MatrixMode(MatrixMode.Projection);
            GL.PushMatrix();
            GL.LoadIdentity();
            float fov = 45f;
            // Height is floored at 1 so a zero-height window cannot divide by zero; for example,
            // 1280x720 gives an aspect of about 1.78.
            float aspect = (float)GameBase.WindowWidth / Math.Max(1, GameBase.WindowHeight);
            Perspective(fov, aspect, 0.1f, 100f);

            // ModelView + transforms
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();

            // Vertices take these steps in reverse order: offset, scale, then the Z, Y and X
            // rotations, then the push along -Z, so the model turns about its own origin in front
            // of the camera.
            GL.Translate(0f, 0f, -distance);

            GL.Rotate(UserRotationXDeg, 1f, 0f, 0f);
            GL.Rotate(angle + UserRotationYDeg, 0f, 1f, 0f);
            GL.Rotate(UserRotationZDeg, 0f, 0f, 1f);

            GL.Scale(modelScale * userScaleMultiplier, modelScale * userScaleMultiplier, modelScale * userScaleMultiplier);
            // This comes after the scale and rotations, so offsets are in rotated model units:
            // with modelScale 0.05 and multiplier 1, an offset of 1 moves the model 0.05 view
            // units.
            GL.Translate(UserOffsetX, UserOffsetY, 0f);

            // Clear once before drawing
            GL.Clear(ClearBufferMask.DepthBufferBit);

            // Axis gizmo for orientation cues
            if (DebugDrawAxis)
                DrawAxisGizmo(0.75f);

            // Geometry
            if (model != null && model.Vertices != null && model.Vertices.Length >= 3)
            {
                GL.Color4(1f, 1f, 1f, 1f);

                bool callListOk = false;
                // The compiled list carries raw UVs, so the texture matrix is scaled for this one
                // call and popped right after. With TextureWidth 300 on a 512-wide level, uScale
                // is about 0.586, so u = 1 lands on the last filled column rather than the edge of
                // the level.
                if (texOn && glList != 0)
                {
                    // Optional texture-matrix scaling for rectangle-coords path
                    float su = useRectangleCoords ? texture.TextureWidth : uScale;
                    float sv = useRectangleCoords ? texture.TextureHeight : vScale;
                    GL.MatrixMode(MatrixMode.Texture);
                    GL.PushMatrix();
                    GL.LoadIdentity();
                    GL.Scale(su, sv, 1f);
                    GL.MatrixMode(MatrixMode.Modelview);
                    GL.CallList(glList);
                    callListOk = true;
                    GL.MatrixMode(MatrixMode.Texture);
                    GL.PopMatrix();
                    GL.MatrixMode(MatrixMode.Modelview);
                }
                else if (glList != 0)
                {
                    GL.CallList(glList);
                    callListOk = true;
                }

                // This immediate-mode path runs only when no list exists; with no texture matrix
                // pushed, it scales each UV directly.
                if (!callListOk)
                {
                    GL.Begin(BeginMode.Triangles);
                    for (int i = 0; i < model.Vertices.Length; i++)
                    {
                        var v = model.Vertices[i];
                        if (texOn)
                        {
                            if (useRectangleCoords)
                                GL.TexCoord2(v.TexCoord.X * texture.TextureWidth, v.TexCoord.Y * texture.TextureHeight);
                            else
                                GL.TexCoord2(v.TexCoord.X * uScale, v.TexCoord.Y * vScale);
                        }
                        GL.Normal3(v.Normal.X, v.Normal.Y, v.Normal.Z);
                        GL.Vertex3(v.Position.X, v.Position.Y, v.Position.Z);
                    }
                    GL.End();
                }

                // GL error and state are logged once per renderer instance, on the first frame
                // that draws, and not again after a reload.
                if (!loggedOnce)
                {
                    loggedOnce = true;
                    LogGl("after model draw");
                }
            }
            else if (DebugDrawTriFallback)
            {
                // Fallback triangle so "render works" even without valid model
                GlControl.Texturing = false;
                // A magenta, untextured triangle in model space, drawn when there is no usable
                // mesh.
                GL.Color4(1f, 0f, 1f, 1f);
                GL.Begin(BeginMode.Triangles);
                GL.Vertex3( 0, 1, 0);
                GL.Vertex3(-1,-1, 0);
                GL.Vertex3( 1,-1, 0);
                GL.End();

                if (!loggedOnce)
                {
                    loggedOnce = true;
                    LogGl("after fallback tri");
                }
            }

            // Restore matrices and renderer state
            GL.PopMatrix(); // Modelview
            // Modelview is popped first because it is the current mode; then the projection pushed
            // earlier is popped, and the mode is left at modelview.
            GL.MatrixMode(MatrixMode.Projection);
            GL.PopMatrix();
            GL.MatrixMode(MatrixMode.Modelview);

            if (texOn)
            {
                GlControl.BindTexture(0);
                GlControl.Texturing = false;
            }
            if (DebugWireframe)
                GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Line);

            // Restores culling, front face, depth test, blend and polygon mode from the groups
            // pushed at the start.
            GL.PopAttrib();
        }

        /// <summary>
        /// Like Load, this needs the GL context to be current. Errors while freeing are swallowed,
        /// and a second call finds nothing left to free.
        /// </summary>
        public void Dispose()
        {
            DeleteDisplayList();
            try { if (texture != null) texture.Dispose(); } catch { }
            texture = null;
            model = null;
        }

        // --- Internals ---

        private void BuildDisplayList()
        {
            // Compiles every vertex into one triangle list with UVs, normals and positions but no
            // transforms, so Draw's matrices and texture scaling act on it at call time.
            DeleteDisplayList();
            if (model == null || model.Vertices == null || model.Vertices.Length < 3)
                return;

            glList = GL.GenLists(1);
            GL.NewList(glList, ListMode.Compile);
            GL.Begin(BeginMode.Triangles);
            for (int i = 0; i < model.Vertices.Length; i++)
            {
                var v = model.Vertices[i];
                GL.TexCoord2(v.TexCoord.X, v.TexCoord.Y);
                GL.Normal3(v.Normal.X, v.Normal.Y, v.Normal.Z);
                GL.Vertex3(v.Position.X, v.Position.Y, v.Position.Z);
            }
            GL.End();
            GL.EndList();
        }

        private void DeleteDisplayList()
        {
            if (glList != 0)
            {
                try { GL.DeleteLists(glList, 1); } catch { }
                glList = 0;
            }
        }

        private static Microsoft.Xna.Framework.BoundingBox ComputeBounds(SimpleObjModel m)
        {
            // Corners start inverted so the first vertex sets both of them; a single vertex gives
            // a zero-size box.
            Microsoft.Xna.Framework.Vector3 min = new Microsoft.Xna.Framework.Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Microsoft.Xna.Framework.Vector3 max = new Microsoft.Xna.Framework.Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < m.Vertices.Length; i++)
            {
                Microsoft.Xna.Framework.Vector3 p = m.Vertices[i].Position;
                min = Microsoft.Xna.Framework.Vector3.Min(min, p);
                max = Microsoft.Xna.Framework.Vector3.Max(max, p);
            }
            return new Microsoft.Xna.Framework.BoundingBox(min, max);
        }

        private static void Perspective(float fovYDeg, float aspect, float zNear, float zFar)
        {
            // Builds the same matrix as gluPerspective in column-major order. f is the cotangent
            // of half the vertical field of view, so 45 degrees gives f of about 2.414, and the
            // near and far planes map to -1 and +1 in depth.
            float f = 1.0f / (float)Math.Tan(fovYDeg * Math.PI / 360.0);
            float[] m = new float[16];
            m[0] = f / aspect; m[1] = 0f; m[2] = 0f; m[3] = 0f;
            m[4] = 0f; m[5] = f; m[6] = 0f; m[7] = 0f;
            m[8] = 0f; m[9] = 0f; m[10] = (zFar + zNear) / (zNear - zFar); m[11] = -1f;
            m[12] = 0f; m[13] = 0f; m[14] = (2f * zFar * zNear) / (zNear - zFar); m[15] = 0f;
            GL.MultMatrix(m);
        }

        private static void DrawAxisGizmo(float s)
        {
            // Turns texturing off so the coloured lines are not textured, then restores it. The
            // colour is reset to white afterwards because GL keeps the last colour for later
            // vertices.
            bool wasTexturing = GlControl.Texturing;
            GlControl.Texturing = false;
            GL.Begin(PrimitiveType.Lines);
            GL.Color4(1f, 0f, 0f, 1f); GL.Vertex3(0, 0, 0); GL.Vertex3(s, 0f, 0f);    // +X red
            GL.Color4(0f, 1f, 0f, 1f); GL.Vertex3(0, 0, 0); GL.Vertex3(0f, s, 0f);    // +Y green
            GL.Color4(0f, 0f, 1f, 1f); GL.Vertex3(0, 0, 0); GL.Vertex3(0f, 0f, s);    // +Z blue
            GL.End();

            GlControl.Texturing = wasTexturing;
            GL.Color4(1f, 1f, 1f, 1f);
        }

        private static void LogGl(string label)
        {
            // GetError returns and clears one pending error flag, so this can also report an error
            // raised before the draw.
            ErrorCode err = GL.GetError();
            Debug.WriteLine("[GL] " + label
                + " err=" + err
                + " tex=" + GlControl.Texturing
                + " blend=" + GlControl.Blending
                + " cull=" + GlControl.CullFace
                + " depthTest=" + GlControl.DepthTest
                + " cc=" + GlControl.ColourMask);
        }

        private bool BindTexture()
        {
            if (texture == null || !texture.Loaded)
                return false;

            // Any pending GL error counts as a failed bind here, including one left by earlier
            // calls; on failure, texturing is switched back off.
            GlControl.Texturing = true;
            texture.Bind();
            if (GL.GetError() != ErrorCode.NoError)
            {
                GlControl.BindTexture(0);
                GlControl.Texturing = false;
                return false;
            }

            // Prefer power-of-two (standard) to avoid matrix hacks and mismatched dims
            useRectangleCoords = false;

            // Queries level 0 of whatever Texture2D is bound now, which is this texture after
            // Bind.
            int[] dims = new int[1];
            GL.GetTexLevelParameter(TextureTarget.Texture2D, 0, GetTextureParameter.TextureWidth, dims); boundLevelWidth = dims[0];
            GL.GetTexLevelParameter(TextureTarget.Texture2D, 0, GetTextureParameter.TextureHeight, dims); boundLevelHeight = dims[0];

            // The scales are the ratios of the texture's own size to the level size; equal sizes
            // give 1, and a level reporting zero falls back to 1 so UVs are used as they are.
            if (!useRectangleCoords && boundLevelWidth > 0 && boundLevelHeight > 0)
            {
                uScale = (float)texture.TextureWidth / boundLevelWidth;
                vScale = (float)texture.TextureHeight / boundLevelHeight;
            }
            else
            {
                uScale = 1f; vScale = 1f;
            }

            return true;
        }
    }
}
