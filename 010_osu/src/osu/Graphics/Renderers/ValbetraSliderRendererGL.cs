/*
 * Draws slider bodies in OpenGL by stretching one shared capsule mesh along each line segment in a
 * vertex shader. The mesh is a two-quad body plus two half-disc caps, and it is uploaded into a
 * vertex buffer and an index buffer by EnsureInitialized. Every drawing entry point calls
 * EnsureInitialized first, and it rebuilds the buffers when GL no longer reports them as valid.
 * Each colour Draw issues DrawPass twice: a plain border pass, then a gradient fill pass at a
 * smaller radius. The mask path issues only the border-sized pass in white, and Dispose releases
 * both buffers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using osu.Configuration;
using osu.Graphics.OpenGl;
using osu.Graphics.Primitives;
using osu.Graphics.Shaders;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector4 = Microsoft.Xna.Framework.Vector4;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// OpenGL implementation of the slider renderer.
    /// </summary>
    internal sealed class ValbetraSliderRendererGL : ISliderRenderer, ILineRenderer, IDisposable
    {
        private List<Color> colours = new List<Color>();
        private Color tag = Color.Gray;
        private Color grey = Color.Gray;
        private Color border = Color.White;
        private float defaultRadius = 64f;

        /// <summary>
        /// Triangles per cap fan; each fan has 16 rim vertices 12 degrees apart (1/30 of a turn),
        /// covering a half circle. The 17-vertex loops in CreateRoundMesh, their /30 step and the
        /// 40-vertex and 34-triangle totals must change together with this value.
        /// </summary>
        private const int MaxResolution = 15;
        /// <summary>
        /// 59/64 of the radius for the border pass and 52/64 for the fill: at radius 64 the passes
        /// are 59 and 52 wide, so a ring 7 units thick shows as border.
        /// </summary>
        private const float BorderRatio = 0.921875f;
        private const float InnerRatio = 0.8125f;

        /// <summary>
        /// With sequential layout of five floats the stride is 20 bytes and the offsets are 0, 8
        /// and 12; BindRoundMesh feeds them to attributes 0, 1 and 2.
        /// </summary>
        private static readonly int vertexSize = Marshal.SizeOf(typeof(ValbetraVertex));
        private static readonly IntPtr positionOffset = Marshal.OffsetOf(typeof(ValbetraVertex), "Position");
        private static readonly IntPtr rhoOffset = Marshal.OffsetOf(typeof(ValbetraVertex), "Rho");
        private static readonly IntPtr texCoordOffset = Marshal.OffsetOf(typeof(ValbetraVertex), "TexCoord");

        public Matrix4 Projection = Matrix4.Identity;

        private Shaders.SimpleShader shader;
        private bool initialized;
        private int vboRound, iboRound;
        private int indexCountRound;
        private bool disposed;

        /// <summary>
        /// TexCoord.x scales Position.x by the radius, which matters only for cap vertices because
        /// body vertices have Position.x 0, and TexCoord.y adds the segment length for end-side
        /// vertices. With radius 10 and length 50, the far cap rim vertex at Position (1, 0) and
        /// TexCoord (1, 1) gets x = 10 + 50 = 60, which is 10 past the segment end. y is the offset
        /// across the line in radii, and v_Pos keeps its absolute value for the fill gradient.
        /// </summary>
        private const string VertexSource = @"
            attribute vec2  m_Position;
            attribute float m_Colour;
            attribute vec2  m_TexCoord;

            uniform mat4 g_Projection;
            uniform vec2 g_LineStart;
            uniform vec2 g_LineDir;
            uniform vec2 g_LinePerp;
            uniform float g_Length;
            uniform float g_Radius;

            varying float v_Rho;
            varying vec2 v_Pos;

            void main(void)
            {
                float x = m_Position.x * (m_TexCoord.x * g_Radius) + (m_TexCoord.y * g_Length);
                float y = m_Position.y;

                v_Pos = vec2(x, abs(y));
                v_Rho = m_Colour;

                vec2 worldPos = g_LineStart + g_LineDir * x + g_LinePerp * (y * g_Radius);
                gl_Position = g_Projection * vec4(worldPos, 0.0, 1.0);
            }";

        /// <summary>
        /// Alpha stays full while rho, interpolated from 0 on the centre line to 1 at the rim, is
        /// below 0.95, then falls linearly to 0 at the rim; rho 0.975 gives half alpha. The
        /// gradient path shifts RGB by (0.8 - |y|) * 0.25, which is +0.2 on the centre line and
        /// -0.05 at the edge, and scales inner alpha by 0.9 + |y| / 4.
        /// </summary>
        private const string FragmentSource = @"
            varying float v_Rho;
            varying vec2 v_Pos;

            uniform vec4 g_LineColor;
            uniform bool g_UseGradient;

            float BlurEdge(float rho) {
                float blurThreshold = 0.95;
                if (rho < blurThreshold) {
                    return 1.0;
                }
                float normrho = 1.0 - (rho - blurThreshold) / (1.0 - blurThreshold);
                return normrho;
            }

            float BlurEdgeHax(float rho, float pos) {
                float blurThreshold = 0.95;
                if (rho < blurThreshold) {
                    return 0.9 + pos / 4.0;
                }
                float normrho = 1.0 - (rho - blurThreshold) / (1.0 - blurThreshold);
                return normrho;
            }

            void main(void) {
                vec4 colour = g_LineColor;
                if (g_UseGradient) {
                    float adjust = (0.8 - v_Pos.y) * 0.25;
                    colour.rgb = clamp(colour.rgb + vec3(adjust), 0.0, 1.0);
                    colour.a *= BlurEdgeHax(v_Rho, v_Pos.y);
                } else {
                    colour.a *= BlurEdge(v_Rho);
                }
                gl_FragColor = colour;
            }";

        /// <summary>
        /// Rho is fed to the shader's m_Colour attribute; field order defines the buffer layout
        /// read through the offsets above.
        /// </summary>
        struct ValbetraVertex
        {
            public Vector2 Position;
            public float Rho;
            public Vector2 TexCoord;
        }

        #region ISliderRenderer

        public List<Color> Colours
        {
            get => colours;
            // A null list becomes empty, so every non-negative index then falls back to grey.
            set => colours = value ?? new List<Color>();
        }

        public Color Tag
        {
            get => tag;
            set => tag = value;
        }

        public Color Grey
        {
            get => grey;
            set => grey = value;
        }

        public Color Border
        {
            get => border;
            set => border = value;
        }

        public float DefaultRadius
        {
            get => defaultRadius;
            set => defaultRadius = value;
        }

        public bool ProgressiveRendering => false;

        public void AsssignColours(List<Color> colours, Color tag, Color grey, Color border, float default_radius)
        {
            Colours = colours;
            Tag = tag;
            Grey = grey;
            Border = border;
            DefaultRadius = default_radius;
        }

        public void Initialize()
        {
            EnsureInitialized();
        }

        public void Draw(List<Line> lines, Line prev, float radius, Color colour)
        {
            Draw(lines, prev, radius, colour, border);
        }

        public void Draw(List<Line> lines, Line prev, float radius, Color colour, Color border_colour)
        {
            if (lines == null || lines.Count == 0 || radius <= 0.0f)
                return;

            EnsureInitialized();

            // The border pass uses the plain edge fade; the fill is drawn on top of it with the
            // gradient at the smaller radius.
            DrawPass(lines, radius * BorderRatio, border_colour, false);

            // The fill fades with the border (a Hidden slider's body).
            var fillAlpha = (byte)((ConfigManager.sFrostedSliders ? 64 : 255) * border_colour.A / 255);
            var fillColour = new Color(colour.R, colour.G, colour.B, fillAlpha);
            DrawPass(lines, radius * InnerRatio, fillColour, true);
        }

        public void Draw(List<Line> lines, Line prev, float radius, int colour_index)
        {
            // -3 selects the mask: one white border-sized pass with no fill.
            if (colour_index == -3)
            {
                DrawMask(lines, radius);
            }
            else
            {
                Color c;
                // -1 gives grey and -2 gives tag; any other index outside the palette also gives
                // grey instead of throwing.
                if (colour_index == -1)
                    c = grey;
                else if (colour_index == -2)
                    c = tag;
                else if (colour_index >= 0 && colour_index < colours.Count)
                    c = colours[colour_index];
                else
                    c = grey;

                Draw(lines, prev, radius, c, border);
            }
        }

        public void Draw(List<Line> lines, Line prev, float radius, int colour_index, Color border_colour)
        {
            if (colour_index == -3)
            {
                DrawMask(lines, radius);
            }
            else
            {
                Color c;
                // -1 has no branch of its own here, but as a negative index it reaches the grey
                // fallback, so the result matches the overload above.
                if (colour_index == -2)
                    c = tag;
                else if (colour_index >= 0 && colour_index < colours.Count)
                    c = colours[colour_index];
                else
                    c = grey;
                Draw(lines, prev, radius, c, border_colour);
            }
        }

        public void Draw(Line line, float radius, Color colour)
        {
            // A null line is ignored; otherwise it is wrapped in a one-element list with no
            // previous line and drawn with the default border colour.
            if (line == null)
                return;
            var list = new List<Line>(1) { line };
            Draw(list, null, radius, colour);
        }

        #endregion

        /// <summary>
        /// Draws the slider mask.
        /// </summary>
        private void DrawMask(List<Line> lines, float radius)
        {
            if (lines == null || lines.Count == 0 || radius <= 0.0f)
                return;

            EnsureInitialized();

            // The mask uses the border radius, so it covers the full visible body; a ColouredLine
            // with a non-white colour still overrides the white.
            DrawPass(lines, radius * BorderRatio, Color.White, false);
        }

        /// <summary>
        /// No cached palettes for slider lines in GL.
        /// </summary>
        public void ComputeAllColours()
        {
        }

        public void Dispose()
        {
            // A second call does nothing. Both buffer targets are unbound before deletion, and the
            // handles are zeroed so that CreateRoundMesh would generate new ones.
            if (disposed)
                return;

            disposed = true;

            GlControl.BindBuffer(BufferTarget.ArrayBuffer, 0);
            GlControl.BindBuffer(BufferTarget.ElementArrayBuffer, 0);
            if (vboRound != 0)
            {
                GL.DeleteBuffers(1, ref vboRound);
                vboRound = 0;
            }

            if (iboRound != 0)
            {
                GL.DeleteBuffers(1, ref iboRound);
                iboRound = 0;
            }

            initialized = false;
        }

        private void EnsureInitialized()
        {
            // GL.IsBuffer is checked on each call, so the mesh is rebuilt whenever either handle
            // is no longer a valid buffer; the shader is created once and kept.
            if (initialized && GL.IsBuffer(vboRound) && GL.IsBuffer(iboRound))
                return;

            if (shader == null)
                shader = new Shaders.SimpleShader(VertexSource, FragmentSource);

            CreateRoundMesh();

            initialized = true;
        }

        private void CreateRoundMesh()
        {
            // 6 body vertices plus two fans of 17 (a centre and 16 rim vertices) give 40; 4 body
            // triangles plus 15 per fan give 34, so there are 102 indices.
            int vertexCount = 40;
            int triangleCount = 34;

            indexCountRound = triangleCount * 3;

            var verts = new ValbetraVertex[vertexCount];
            var indices = new ushort[indexCountRound];
            // Vertices 0, 3 and 5 sit at the segment start (TexCoord.y 0) and 1, 2 and 4 at the
            // end (TexCoord.y 1), at y = -1, 0 and 1. The centre pair has rho 0 and the edges rho
            // 1, so rho tracks distance from the centre line.
            verts[0] = new ValbetraVertex {
                Position = new Vector2(0f, -1.0f),
                Rho = 1f,
                TexCoord = Vector2.Zero
            };
            verts[1] = new ValbetraVertex {
                Position = new Vector2(0f, -1.0f),
                Rho = 1f,
                TexCoord = new Vector2(0f, 1f)
            };
            verts[2] = new ValbetraVertex {
                Position = new Vector2(0f, 0f),
                Rho = 0f,
                TexCoord = new Vector2(0f, 1f)
            };

            verts[3] = new ValbetraVertex {
                Position = new Vector2(0f, 0f),
                Rho = 0f,
                TexCoord = Vector2.Zero
            };

            verts[4] = new ValbetraVertex {
                Position = new Vector2(0f, 1f),
                Rho = 1f,
                TexCoord = new Vector2(0f, 1f)
            };
            verts[5] = new ValbetraVertex {
                Position = new Vector2(0f, 1f),
                Rho = 1f,
                TexCoord = Vector2.Zero
            };

            // Two quads: 0-1-2-3 covers the half below the centre line and 3-2-4-5 the half above.
            indices[0] = 0; indices[1] = 1; indices[2] = 2;
            indices[3] = 2; indices[4] = 3; indices[5] = 0;
            indices[6] = 2; indices[7] = 4; indices[8] = 3;
            indices[9] = 4; indices[10] = 5; indices[11] = 3;

            int vertexBase = 6;
            int indexBase = 12;

            // Start cap: index 0 is the fan centre with rho 0. Rim angles run from 90 to 270
            // degrees, the half circle with negative cos that sits behind the start point;
            // TexCoord (1, 0) scales x by the radius and adds no length.
            for (int i = 0; i < 17; i++)
            {
                float cosX, sinX, rho;
                if (i == 0)
                {
                    cosX = 0f;
                    sinX = 0f;
                    rho = 0f;
                }
                else
                {
                    float theta = ((i - 1) / 30.0f) * (2.0f * (float)Math.PI) + ((float)Math.PI / 2.0f);
                    cosX = (float)Math.Cos(theta);
                    sinX = (float)Math.Sin(theta);
                    rho = 1f;
                }

                verts[vertexBase + i] = new ValbetraVertex
                {
                    Position = new Vector2(cosX, sinX),
                    Rho = rho,
                    TexCoord = new Vector2(1f, 0f)
                };
            }

            for (int i = 0; i < MaxResolution; i++)
            {
                // Each fan is written as a plain triangle list of centre, rim i+1 and rim i+2, so
                // the 15 triangles use rim vertices 1 to 16.
                indices[indexBase++] = (ushort)vertexBase;
                indices[indexBase++] = (ushort)(vertexBase + i + 1);
                indices[indexBase++] = (ushort)(vertexBase + i + 2);
            }

            vertexBase += 17;

            for (int i = 0; i < 17; i++)
            {
                float cosX, sinX, rho;
                if (i == 0)
                {
                    cosX = 0f;
                    sinX = 0f;
                    rho = 0f;
                }
                else
                {
                    // End cap: angles from -90 to 90 degrees face forward, and TexCoord (1, 1)
                    // both scales by the radius and adds the length, placing the cap past the end
                    // point.
                    float theta = ((i - 1) / 30.0f) * (2.0f * (float)Math.PI) - ((float)Math.PI / 2.0f);
                    cosX = (float)Math.Cos(theta);
                    sinX = (float)Math.Sin(theta);
                    rho = 1f;
                }

                verts[vertexBase + i] = new ValbetraVertex
                {
                    Position = new Vector2(cosX, sinX),
                    Rho = rho,
                    TexCoord = Vector2.One
                };
            }

            for (int i = 0; i < MaxResolution; i++)
            {
                indices[indexBase++] = (ushort)vertexBase;
                indices[indexBase++] = (ushort)(vertexBase + i + 1);
                indices[indexBase++] = (ushort)(vertexBase + i + 2);
            }

            // Existing handles are reused, so a rebuild refills the same buffers; the index data
            // size is the count times 2 bytes per ushort.
            if (vboRound == 0)
                GL.GenBuffers(1, out vboRound);
            if (iboRound == 0)
                GL.GenBuffers(1, out iboRound);

            GlControl.BindBuffer(BufferTarget.ArrayBuffer, vboRound);
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(verts.Length * vertexSize), verts, BufferUsageHint.StaticDraw);

            GlControl.BindBuffer(BufferTarget.ElementArrayBuffer, iboRound);
            GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(indices.Length * 2), indices, BufferUsageHint.StaticDraw);
        }

        private void BindRoundMesh()
        {
            GlControl.BindBuffer(BufferTarget.ArrayBuffer, vboRound);

            // Attribute indices 0, 1 and 2 must match the locations of m_Position, m_Colour and
            // m_TexCoord in the shader program.
            GL.EnableVertexAttribArray(0);
            GL.EnableVertexAttribArray(1);
            GL.EnableVertexAttribArray(2);

            GL.VertexAttribPointer(0, 2, VertexAttribPointerType.Float, false, vertexSize, positionOffset);
            GL.VertexAttribPointer(1, 1, VertexAttribPointerType.Float, false, vertexSize, rhoOffset);
            GL.VertexAttribPointer(2, 2, VertexAttribPointerType.Float, false, vertexSize, texCoordOffset);

            GlControl.BindBuffer(BufferTarget.ElementArrayBuffer, iboRound);
        }

        private void DrawPass(List<Line> lines, float radius, Color baseColour, bool useGradient)
        {
            if (radius <= 0.0f || lines == null || lines.Count == 0)
                return;

            EnsureInitialized();

            var rect = GlControl.Ortho;
            var ortho = Matrix4.CreateOrthographicOffCenter(rect.Left, rect.Right, rect.Bottom, rect.Top, -1f, 1f);

            // Enable, colour-buffer and depth state are pushed here and popped at the end, so
            // disabling culling and depth and changing the blend function do not carry over to
            // later drawing.
            GL.PushAttrib(AttribMask.EnableBit | AttribMask.ColorBufferBit | AttribMask.DepthBufferBit);
            GL.Disable(EnableCap.CullFace);
            GL.Disable(EnableCap.DepthTest);
            GL.DepthMask(false);
            GL.Enable(EnableCap.Blend);
            GL.BlendEquation(BlendEquationMode.FuncAdd);
            // The border and mask passes blend alpha with One, OneMinusSrcAlpha, so destination
            // alpha accumulates coverage instead of being scaled by source alpha; the fill uses
            // the standard function on all channels.
            if (!useGradient)
                GL.BlendFuncSeparate(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha, BlendingFactorSrc.One, BlendingFactorDest.OneMinusSrcAlpha);
            else
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            GlControl.Texturing = false;

            shader.Begin();
            BindRoundMesh();

            shader.Set("g_Radius", radius);
            shader.Set("g_UseGradient", useGradient);
            shader.Set("g_Projection", ortho);

            // Each segment is a separate draw call with its own colour and geometry uniforms,
            // while radius, gradient flag and projection are shared by the pass.
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                var lineColor = ResolveLineColour(line, baseColour);
                shader.Set("g_LineColor", ToVec4(lineColor));

                Vector2 start = line.p1;
                Vector2 diff = line.p2 - line.p1;
                float lenSq = diff.X * diff.X + diff.Y * diff.Y;
                float length;
                Vector2 dir, perp;
                // Segments shorter than 0.01 (squared length at most 0.0001) take direction from
                // line.theta and length from line.rho instead of the endpoints, so they never
                // divide by a near-zero length.
                if (lenSq > 0.0001f)
                {
                    float distance = (float)Math.Sqrt(lenSq);
                    dir = diff / distance;
                    length = distance;
                }
                else
                {
                    float cosTheta = (float)Math.Cos(line.theta);
                    float sinTheta = (float)Math.Sin(line.theta);
                    dir = new Vector2(cosTheta, sinTheta);
                    length = line.rho;
                }
                // Perpendicular is the direction rotated a quarter turn: dir (1, 0) gives perp (0,
                // -1).
                perp = new Vector2(dir.Y, -dir.X);

                shader.Set("g_LineStart", new Vector2(start.X, start.Y));
                shader.Set("g_LineDir", new Vector2(dir.X, dir.Y));
                shader.Set("g_LinePerp", new Vector2(perp.X, perp.Y));
                shader.Set("g_Length", length);

                GlControl.BindBuffer(BufferTarget.ElementArrayBuffer, iboRound);
                GL.DrawElements(BeginMode.Triangles, indexCountRound, DrawElementsType.UnsignedShort, IntPtr.Zero);
            }

            shader.End();
            GL.PopAttrib();
        }

        private static Color ResolveLineColour(Line line, Color fallback)
        {
            // White on a ColouredLine means no override. Any other colour replaces the pass colour
            // whole, including its alpha, so the frosted or faded fill alpha does not apply to
            // that line.
            if (line is ColouredLine coloured && coloured.colour != Color.White)
                return coloured.colour;
            return fallback;
        }

        private static Vector4 ToVec4(Color c)
        {
            // Bytes map to floats from 0 to 1, so 128 becomes about 0.502.
            return new Vector4(c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f);
        }
    }
}
