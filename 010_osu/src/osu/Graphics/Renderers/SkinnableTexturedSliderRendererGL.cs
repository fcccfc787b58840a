/*
 * Renders chains of line segments as textured ribbons in immediate-mode OpenGL, with cone-shaped
 * half-disc caps at joints and loose ends. Initialize must run first. It builds the shared unit
 * half-circle rim once and bakes one texture per colour, plus grey, tag and mask textures, through
 * the subclass's CreateTexture. The colour setters rebuild only the textures they affect, and only
 * after initialization. Each Draw overload picks or bakes a texture and hands it to DrawOGL, which
 * walks the lines in order and carries a running texture coordinate so the pattern flows unbroken
 * across segments. DrawLineOGL_2D passes cap placement to glDrawHalfCircle through three instance
 * fields.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using osu.Graphics.OpenGl;
using osu.Graphics.Primitives;
using osu.Helpers;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// Subclasses supply the baked cross-section texture and its pixel size. The class owns every
    /// texture it creates and releases them in Dispose.
    /// </summary>
    abstract class SkinnableTexturedSliderRendererGL : ISliderRenderer
    {
        /// <summary>
        /// Segments in a full half-circle cap; a turn of pi radians uses all of them.
        /// </summary>
        const int MAXRES = 24;
        /// <summary>
        /// Extends each body quad this far past 0 and 1 along its local length, so adjacent
        /// segments overlap slightly.
        /// </summary>
        const float QUAD_OVERLAP_FUDGE = 0.0003f;
        /// <summary>
        /// Shifts the quad's raised middle row just off the exact centre line in local Y.
        /// </summary>
        const float QUAD_MIDDLECRACK_FUDGE = 0.0001f;
        const float WEDGE_COUNT_FUDGE = 0.0f;

        /// <summary>
        /// Cap sizes set in Initialize: MAXRES segments per half circle, and a vertex count that
        /// includes a centre which glDrawHalfCircle emits directly rather than from the array.
        /// </summary>
        private int numPrimitives_cap;
        private int numVertices_cap;

        protected TextureGl[] textures;
        protected TextureGl texture_grey;
        protected TextureGl texture_tag;
        protected TextureGl texture_mask;

        /// <summary>
        /// Rim of a unit half circle: MAXRES+1 points from (0,-1) through (1,0) to (0,1), shared by
        /// every cap.
        /// </summary>
        private Vector3[] vertices;
        /// <summary>
        /// Geometry and textures are each set up once; until the texture flag is set, the colour
        /// setters only store their values.
        /// </summary>
        bool am_initted_geom = false;
        bool am_initted_tex = false;

        /// <summary>
        /// Bakes a cross-section texture for one fill colour and one border colour; the caller owns
        /// the result and must dispose it.
        /// </summary>
        protected abstract TextureGl CreateTexture(Color colour, Color border);
        protected abstract System.Drawing.Size TextureSize { get; }

        /// <summary>
        /// Repeated calls do nothing because of the flags. Must run before any Draw that uses the
        /// cached textures.
        /// </summary>
        internal void Initialize()
        {
            if (!am_initted_geom) {
                numVertices_cap = MAXRES +2;
                numPrimitives_cap = MAXRES;
                CalculateCapMesh();
                am_initted_geom = true;
            }
            if (!am_initted_tex) {
                ComputeAllColours();
                am_initted_tex = true;
            }
        }

        /// <summary>
        /// World units covered by one texture repeat along the path; with 64, a segment 128 long
        /// advances the along coordinate by 2.
        /// </summary>
        public float UnitsPerRepeat { get; set; } = 64.0f;
        /// <summary>
        /// True makes the texture's T axis run along the path (repeating) and S across it
        /// (clamped); false swaps the two.
        /// </summary>
        public bool FlowAlongT { get; set; } = true;

        protected List<Color> m_colours = new List<Color>();
        public List<Color> Colours {
            get { return m_colours; }
            set {
                // Copies the list and rebuilds the per-colour textures only when the count or some
                // element differs, so assigning equal colours every frame does no texture work.
                if (value.Count != m_colours.Count) {
                    m_colours = new List<Color>(value);
                    if (am_initted_tex)
                        ComputeSliderColours();
                } else {
                    for (int i=0; i< value.Count; i++) {
                        if (value[i] != m_colours[i]) {
                            m_colours = new List<Color>(value);
                            if (am_initted_tex)
                                ComputeSliderColours();
                            break;
                        }
                    }
                }
            }
        }

        Color m_tag = Color.Gray;
        public Color Tag {
            get { return m_tag; }
            set {
                // Equal values are ignored; otherwise only the tag texture is rebuilt.
                if (m_tag == value)
                    return;
                m_tag = value;
                if (am_initted_tex)
                    ComputeTagColour();
            }
        }

        Color m_grey = Color.Gray;
        public Color Grey {
            get { return m_grey; }
            set {
                // Equal values are ignored; otherwise only the grey texture is rebuilt.
                if (m_grey == value)
                    return;
                m_grey = value;
                if (am_initted_tex)
                    ComputeGreyColour();
            }
        }

        Color m_border = Color.White;
        public Color Border {
            get { return m_border; }
            set {
                // The border is baked into every texture, so a change rebuilds all of them.
                if (m_border == value)
                    return;
                m_border = value;
                if (am_initted_tex)
                    ComputeAllColours();
            }
        }

        float m_default_radius = 64.0f;
        public float DefaultRadius {
            get { return m_default_radius; }
            set {
                // A change rebuilds every texture, as Border does.
                if (m_default_radius == value)
                    return;
                m_default_radius = value;
                if (am_initted_tex)
                    ComputeAllColours();
            }
        }

        public void AsssignColours(List<Color> colours, Color tag, Color grey, Color border, float default_radius)
        {
            // When the border or radius changed, every texture is rebuilt anyway, so all fields
            // are written directly and rebuilt once. Otherwise each setter rebuilds only what
            // differs.
            if (this.m_border != border || this.m_default_radius != default_radius) {
                this.m_colours = new List<Color>(colours);
                this.m_tag = tag;
                this.m_grey = grey;
                this.m_border = border;
                this.m_default_radius = default_radius;
                if (am_initted_tex)
                    ComputeAllColours();
            }
            else {
                Colours = colours;
                Tag = tag;
                Grey = grey;
            }
        }

        public bool ProgressiveRendering {
            get { return true; }
        }
        
        void ComputeSliderColours()
        {
            int num_textures = m_colours.Count;

            // The old textures are disposed before the array is replaced.
            if (textures != null)
                foreach (var t in textures)
                    TryDispose(t);

            // An empty colour list still leaves one white texture in slot 0.
            if (num_textures == 0) {
                textures = new TextureGl[1];
                textures[0] = CreateTexture(Color.White, m_border);
                return;
            }
            textures = new TextureGl[num_textures];
            for (int i = 0; i < num_textures; i++)
                textures[i] = CreateTexture(m_colours[i], m_border);
        }

        void ComputeTagColour()
        {
            if (texture_tag != null)
                texture_tag.Dispose();
            texture_tag = CreateTexture(m_tag, m_border);
        }

        void ComputeGreyColour()
        {
            if (texture_grey != null)
                texture_grey.Dispose();
            texture_grey = CreateTexture(m_grey, m_border);
        }

        void ComputeMaskColour()
        {
            if (texture_mask != null)
                texture_mask.Dispose();
            // The mask is a single opaque white BGRA texel, so masked paths draw solid white
            // whatever Border is.
            var m = new TextureGl(1, 1);
            m.SetData(new byte[] { 255, 255, 255, 255 }, new Rectangle(0, 0, 1, 1), 0, PixelFormat.Bgra);
            this.texture_mask = m;
        }

        void ComputeAllColours()
        {
            ComputeSliderColours();
            ComputeTagColour();
            ComputeGreyColour();
            ComputeMaskColour();
        }

        void CalculateCapMesh()
        {
            // The fan's centre is emitted directly in glDrawHalfCircle, so only the MAXRES+1 rim
            // points are stored.
            vertices = new Vector3[numVertices_cap - 1 /* no second center vertex needed */];

            float max_res_float = (float) MAXRES;
            // Point i sits at angle i*pi/24, swept from -Y towards +X; for example, i=12 gives
            // (1,0).
            float angle_inc = (float) Math.PI/max_res_float;
            // Both ends are written exactly, so the first and last rim points land on y = -1 and y
            // = 1, the same rows as the body quad's edges.
            vertices[0] = new Vector3(0.0f, -1.0f, 0.0f);
            for(int i=1; i<MAXRES; i++) {
                float angle = (float) i*angle_inc;
                vertices[i] = new Vector3(
                    (float) Math.Sin(angle),
                    (float) -Math.Cos(angle),
                    0.0f
                );
            }
            vertices[MAXRES] = new Vector3(0.0f, 1.0f, 0.0f);
        }

        // One slider, one (maybe default) colour
        public void Draw(Line line, float radius, Color colour)
        {
            List<Line> single_list = new List<Line>(1);
            single_list.Add(line);
            // prev is null here, so this single line always gets a start cap.
            Draw(single_list, null, radius, colour);
        }

        // Multiple sliders, one (maybe default) colour
        public void Draw(List<Line> lines, Line prev, float radius, Color colour)
        {
            // Uses the current Border.
            Draw(lines, prev, radius, colour, m_border);
        }

        public void Draw(List<Line> lines, Line prev, float radius, Color colour, Color border_colour)
        {
            // A texture is baked for this call and disposed after drawing, whereas the indexed
            // overloads reuse the cached ones.
            TextureGl slider_texture = CreateTexture(colour, border_colour);
            DrawOGL(lines, radius, slider_texture, prev);
            slider_texture.Dispose();
            // Unbinds, so no later draw samples the disposed texture.
            GlControl.BindTexture(0);
        }

        public void Draw(List<Line> lines, Line prev, float radius, int colour_index)
        {
            // Negative indices select the special textures: -1 grey, -2 tag, -3 mask.
            switch (colour_index) {
                case -1: DrawOGL(lines, radius, texture_grey, prev); return;
                case -2: DrawOGL(lines, radius, texture_tag, prev); return;
                case -3: {
                    DrawOGL(lines, radius, texture_mask, prev); return;
                }
            }

            // Any other out-of-range index, such as 5 with three colours, falls back to grey.
            if (colour_index >= textures.Length || colour_index < 0) {
                DrawOGL(lines, radius, texture_grey, prev);
                return;
            }
            DrawOGL(lines, radius, textures[colour_index], prev);
        }

        public void Draw(List<Line> lines, Line prev, float radius, int colour_index, Color border_colour)
        {
            // Indexes Colours directly with no grey fallback, so colour_index must be in range; a
            // fresh texture is baked through the Color overload.
            Draw(lines, prev, radius, m_colours[colour_index], border_colour);
        }

        // Draws the cap vertices at the origin on the z:1...(-1)
        // The caller should have applied a modelview matrix to scale/translate them as needed
        void glDrawHalfCircle(int count)
        {
            // With zero segments only the centre would be emitted, so nothing is drawn.
            if (count <= 0)
                return;

            // UV insets at the half-pixel of the baked texture
            float uHalf = 0.5f / Math.Max(1, TextureSize.Width);
            // Half a texel on each axis keeps linear filtering from sampling past the outer border
            // texels.
            float vHalf = 0.5f / Math.Max(1, TextureSize.Height);

            // The centre at z = 1 and the rim at z = 0 form a cone that matches the body quad's
            // raised middle row, so the depth test merges overlaps.
            GL.Begin(BeginMode.TriangleFan);
              // Center vertex: pinned to the cap's base coordinate along the flow
              if (_capAlongIsV)
              {
                  GL.TexCoord2(0.5f, _capAlongBase);
              }
              else
              {
                  GL.TexCoord2(_capAlongBase, 0.5f);
              }
              GL.Vertex3(0.0f, 0.0f, 1.0f);

              for (int i = 0; i <= count; i++) {
                Vector3 v = vertices[i];
                float t = (v.Y + 1.0f) * 0.5f;  // cap angular param: -1->0, 0->0.5, +1->1

                // Clamp the rim coordinate inside the texture instead of letting it wrap.
                if (_capAlongIsV) {
                  // The across coordinate is U when the flow runs along V, so the U half-texel
                  // applies here and the V half-texel in the other branch.
                  t = OsuMathHelper.Clamp(t, uHalf, 1.0f - uHalf);
                }
                else {
                  t = OsuMathHelper.Clamp(t, vHalf, 1.0f - vHalf);
                }

                // Set exactly when the cap's local Y scale is negative, so the across coordinate
                // still lines up with the body's sides.
                if (_capFlipAcross) 
                {
                    t = 1.0f-t;
                }

                if (_capAlongIsV) {
                  GL.TexCoord2(t, _capAlongBase);
                }
                else {
                  GL.TexCoord2(_capAlongBase, t);
                }
                // count+1 rim points make count segments; a count of 24 covers the whole half
                // circle.
                GL.Vertex3(v.X, v.Y, 0.0f);
              }
            GL.End();          
        }

        void DrawOGL(List<Line> lineList, float globalRadius, TextureGl texture, Line prev)
        {
            // Empty input draws nothing. A null texture falls back to grey, and if grey is missing
            // too, nothing is drawn.
            if (lineList == null || lineList.Count == 0)
                return;
            if (texture == null) {
                texture = texture_grey;
                if (texture == null)
                return;
            }

            // The enable flags changed below are restored by PopAttrib in finally, including on
            // the early return after a failed Bind.
            GL.PushAttrib(AttribMask.EnableBit);
            try {

                GL.Disable(EnableCap.CullFace);
                // With blending off and a Lequal depth test, overlapping segments and caps are
                // resolved per pixel by depth rather than by draw order.
                GL.Disable(EnableCap.Blend);
                GL.Enable(EnableCap.DepthTest);
                GL.DepthMask(true);
                GL.DepthFunc(DepthFunction.Lequal);

                // A white vertex colour lets the texture's colours through unchanged.
                GL.Color3((byte) 255, (byte) 255, (byte) 255);

                GL.MatrixMode(MatrixMode.Modelview);
                // Each segment loads its own full matrix, so the modelview starts at identity and
                // is reset to identity afterwards.
                GL.LoadIdentity();
                
                if (!texture.Bind())
                    return;

                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int) TextureMinFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int) TextureMagFilter.Linear);

                // The along axis repeats so the running coordinate can grow past 1; the across
                // axis clamps.
                TextureWrapMode wrap_s = FlowAlongT ? TextureWrapMode.ClampToEdge : TextureWrapMode.Repeat;
                TextureWrapMode wrap_t = FlowAlongT ? TextureWrapMode.Repeat : TextureWrapMode.ClampToEdge;
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int) wrap_s);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int) wrap_t);

                // Running along coordinate, passed from segment to segment so the pattern
                // continues across joints.
                float currentStart = 0;
                int num_lines = lineList.Count;
                // Each line is drawn knowing its successor, which sizes its end cap. prev starts
                // as the caller's line, so a chain that continues an earlier batch gets no start
                // cap.
                for (int i=1; i<num_lines; i++) {
                    currentStart = DrawLineOGL_2D(prev, lineList[i-1], lineList[i], globalRadius, currentStart);
                    prev = lineList[i-1];
                }
                // The last line has no successor, so it gets a full round end cap.
                DrawLineOGL_2D(prev, lineList[num_lines-1], null, globalRadius, currentStart);

            }
            finally {
                GL.LoadIdentity();
                GL.PopAttrib();
            }
        }

        /// <summary>
        /// Moves the caps' along coordinate just outside the body's a0..a1 range.
        /// </summary>
        const float SEAM_EPS = 0.00001f;
        float _capAlongBase;   // the UV coordinate the cap's center vertex will be pinned to
        bool  _capAlongIsV;    // false = cap's bound-axis is U (vertical edges); true = V (horizontal edges)
        bool  _capFlipAcross;  // reverses the angular sweep

        /// <summary>
        /// Returns aEnd, the along coordinate at which the next line starts.
        /// </summary>
        float DrawLineOGL_2D(Line prev, Line curr, Line next, float globalRadius, float aStart)
        {
            // Length measured in texture repeats; a zero or negative UnitsPerRepeat is replaced by
            // 0.000001.
            float aLen = curr.rho / Math.Max(this.UnitsPerRepeat, 0.000001f);
            float aEnd = aStart + aLen;

            float a0 = aStart;
            float a1 = aEnd;

            // Body quad in the line's local frame.
            GL.LoadMatrix(OsuMathHelper.MatrixToFloats(new Matrix(curr.rho, 0, 0, 0,0, globalRadius, 0, 0, 0,0, 1, 0, 0,0, 0, 1) * curr.WorldMatrix()));
            // The scale stretches the unit quad to rho long and 2*globalRadius wide before
            // curr.WorldMatrix places it.
            glDrawQuadAbs(a0, a1);

            // Cap segment count depends on the turn towards the next line; its sign decides the orientation of the end cap.
            int startCount;
            bool endFlip;
            float autoDrawDelta = 0.0f;
            if (next == null) {
                endFlip = false;
                startCount = numPrimitives_cap;
            }
            else {
                // Wraps the turn into [-pi, pi]; going from 350° to 10° gives +20°, not -340°.
                autoDrawDelta = next.theta - curr.theta;
                if (autoDrawDelta > (float) Math.PI) autoDrawDelta -= (2.0f * (float) Math.PI);
                if (autoDrawDelta < (float) -Math.PI) autoDrawDelta += (2.0f * (float) Math.PI);
                // A negative turn mirrors the end cap so its wedge lies on the other side.
                endFlip = autoDrawDelta < 0.0f;
                // Gives 24 segments per pi radians, rounded up; a 0.5 rad turn gives ceil(3.82) =
                // 4. The clamp keeps the count between 1 and 24, so a straight continuation still
                // draws one segment.
                int c = (int) Math.Ceiling(Math.Abs(autoDrawDelta) * MAXRES / Math.PI + 0.000001f);
                if (c < 1) {
                    c = 1;
                }
                if (c > numPrimitives_cap) {
                    c = numPrimitives_cap;
                }
                startCount = c;
            }

            // End cap
            if (endFlip) {
                // Negating the Y scale mirrors the wedge across the line; glDrawHalfCircle then
                // flips the across coordinate to match.
                GL.LoadMatrix(OsuMathHelper.MatrixToFloats(new Matrix(globalRadius, 0, 0, 0, 0, -globalRadius, 0, 0, 0,0,1, 0,0,0,0,1) * curr.EndWorldMatrix()));
            }
            else {
                GL.LoadMatrix(OsuMathHelper.MatrixToFloats(new Matrix(globalRadius, 0, 0, 0, 0, globalRadius, 0, 0, 0,0,1, 0,0,0,0,1) * curr.EndWorldMatrix()));
            }
            _capAlongIsV = FlowAlongT;
            // glDrawHalfCircle reads these three fields, so they must be set before each call.
            _capAlongBase = aEnd + SEAM_EPS;
            _capFlipAcross = endFlip;
            glDrawHalfCircle(startCount);

            // Start cap where the line does not join the previous one
            if (prev == null || curr.p1 != prev.p2)
            {
                // Scaling both axes by -radius turns the half circle to face back past the line's
                // start.
                GL.LoadMatrix(OsuMathHelper.MatrixToFloats(new Matrix(-globalRadius, 0, 0, 0, 0, -globalRadius, 0, 0, 0,0,1, 0,0,0,0,1) * curr.WorldMatrix()));
                _capAlongIsV = FlowAlongT;
                _capAlongBase = a0 - SEAM_EPS;
                _capFlipAcross = true;
                // Always a full half circle, since there is no joint to fill.
                glDrawHalfCircle(numPrimitives_cap);
            }

            return aEnd;
        }

        ~SkinnableTexturedSliderRendererGL()
        {
            // Passes false, so the finalizer releases no textures; GL textures are freed only
            // through Dispose().
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool am_disposing)
        {
            if (am_disposing) {
                if (textures != null) { 
                    foreach (TextureGl t in textures)
                        TryDispose(t);
                    TryDispose(texture_grey);
                    TryDispose(texture_tag);
                    TryDispose(texture_mask);
                }
            }

        }

        void TryDispose(IDisposable d)
        {
            if (d != null)
                d.Dispose();
        }      

        /// <summary>
        /// Draws the unit body: x from 0 to 1 plus the overlap, and y from -1 to 1. Its middle row
        /// is raised to z = 1, giving a ridged cross-section that meets the caps' cones.
        /// </summary>
        void glDrawQuadAbs(float a0Abs, float a1Abs)
        {
            // UV insets at the half-pixel of the baked texture
            float uHalf = 0.5f / Math.Max(1, TextureSize.Width);
            float vHalf = 0.5f / Math.Max(1, TextureSize.Height);

            if (FlowAlongT)
            {
                // The across coordinate runs edge, centre, edge. The along coordinate takes the
                // absolute a0..a1, which wraps through the repeat mode.
                float uLo  = uHalf;
                float uMid = 0.5f;
                float uHi  = 1.0f - uHalf;
                GL.Begin(BeginMode.TriangleStrip);
                  GL.TexCoord2(uLo, a0Abs); GL.Vertex3(-QUAD_OVERLAP_FUDGE, -1.0f, 0.0f);
                  GL.TexCoord2(uLo, a1Abs); GL.Vertex3(1.0f+QUAD_OVERLAP_FUDGE, -1.0f, 0.0f);
                  GL.TexCoord2(uMid, a0Abs); GL.Vertex3(-QUAD_OVERLAP_FUDGE,       QUAD_MIDDLECRACK_FUDGE, 1.0f);
                  GL.TexCoord2(uMid, a1Abs); GL.Vertex3(1.0f+QUAD_OVERLAP_FUDGE,   QUAD_MIDDLECRACK_FUDGE, 1.0f);
                  GL.TexCoord2(uHi, a0Abs); GL.Vertex3(-QUAD_OVERLAP_FUDGE, 1.0f, 0.0f);
                  GL.TexCoord2(uHi, a1Abs); GL.Vertex3(1.0f+QUAD_OVERLAP_FUDGE, 1.0f, 0.0f);
                GL.End();
            }
            else
            {
                // The same strip with U and V swapped, for flow along S.
                float vLo  = vHalf;
                float vMid = 0.5f;
                float vHi  = 1.0f - vHalf;
                GL.Begin(BeginMode.TriangleStrip);
                  GL.TexCoord2(a0Abs, vLo); GL.Vertex3(-QUAD_OVERLAP_FUDGE, -1.0f, 0.0f);
                  GL.TexCoord2(a1Abs, vLo); GL.Vertex3(1.0f+QUAD_OVERLAP_FUDGE, -1.0f, 0.0f);
                  GL.TexCoord2(a0Abs, vMid); GL.Vertex3(-QUAD_OVERLAP_FUDGE,       QUAD_MIDDLECRACK_FUDGE, 1.0f);
                  GL.TexCoord2(a1Abs, vMid); GL.Vertex3(1.0f+QUAD_OVERLAP_FUDGE,   QUAD_MIDDLECRACK_FUDGE, 1.0f);
                  GL.TexCoord2(a0Abs, vHi); GL.Vertex3(-QUAD_OVERLAP_FUDGE, 1.0f, 0.0f);
                  GL.TexCoord2(a1Abs, vHi); GL.Vertex3(1.0f+QUAD_OVERLAP_FUDGE, 1.0f, 0.0f);
                GL.End();
            }
        }
    }
}
