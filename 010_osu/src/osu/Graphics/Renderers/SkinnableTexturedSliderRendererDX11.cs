/*
 * Draws a slider path on Direct3D 11 as a chain of straight segments: each segment is a textured
 * band, with half-disc caps at free ends and fan-shaped wedges where the direction turns.
 * Initialize builds the shaders, samplers, one shared vertex array holding a unit band and a unit
 * half-disc, and the cached colour textures, and it must run before drawing. Each Draw overload
 * picks or creates a texture and passes the segments to DrawDX11. DrawDX11 binds the pipeline once
 * and walks the list, carrying the along-path texture coordinate from segment to segment so the
 * tiling continues. For every piece it rewrites texture coordinates in the shared array, uploads
 * them, then sets a world matrix that scales and places the unit mesh.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using SharpDX.D3DCompiler;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;

using osu.Graphics.DirectX11;
using osu.Graphics.Primitives;
using osu.Helpers;

using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// Derived classes decide what each texture looks like through CreateTexture; this base maps
    /// those textures onto geometry and keeps the cached set in step with the colour properties.
    /// </summary>
    internal abstract class SkinnableTexturedSliderRendererDX11 : ISliderRenderer, ILineRenderer, IDisposable
    {
        #region Fields

        /// <summary>
        /// Per-index colours; ComputeSliderColours builds one texture per entry in textures, in the
        /// same order.
        /// </summary>
        private List<Color> m_colours = new List<Color>();
        /// <summary>
        /// Tag and Grey back the textures drawn for colour indices -2 and -1, and Border is passed
        /// into every texture built.
        /// </summary>
        private Color m_tag = Color.Gray;
        private Color m_grey = Color.Gray;
        private Color m_border = Color.White;
        private float m_default_radius = 64;

        #endregion

        #region DirectX11 Setup

        private VertexShader vertexShader;
        private PixelShader pixelShader;
        private InputLayout inputLayout;

        /// <summary>
        /// Holds all 32 vertices, six for the band and 26 for the cap; it is rewritten before every
        /// draw because texture coordinates change per piece.
        /// </summary>
        private SharpDX.Direct3D11.Buffer vertexBuffer;
        /// <summary>
        /// The band indices are 0 to 5 in order, drawn as a strip; the cap indices form a fan of 24
        /// triangles around vertex 6.
        /// </summary>
        private SharpDX.Direct3D11.Buffer indexBufferQuad;
        private SharpDX.Direct3D11.Buffer indexBufferCap;
        private SharpDX.Direct3D11.Buffer constantBuffer;

        /// <summary>
        /// ClampWrap clamps U and wraps V; WrapClamp is the reverse, so whichever axis runs along
        /// the path tiles and the axis across the width stays clamped.
        /// </summary>
        private SamplerState samplerClampWrap;
        private SamplerState samplerWrapClamp;


        #endregion

        #region Constructor

        protected SkinnableTexturedSliderRendererDX11()
        {

        }
        #endregion

        #region Properties

        public List<Color> Colours
        {
            get { return m_colours; }
            set
            {
                // A new count always replaces the list; with an equal count the copy and rebuild
                // happen only at the first differing entry, so assigning equal colours rebuilds
                // nothing.
                if (value.Count != m_colours.Count)
                {
                    // The list is copied, so later edits to the caller's list do not reach the
                    // cached textures.
                    m_colours = new List<Color>(value);
                    // Before Initialize has built textures only the value is stored; Initialize
                    // then builds from it.
                    if (am_initted_tex) ComputeSliderColours();
                }
                else
                {
                    for (int i = 0; i < value.Count; i++)
                    {
                        if (value[i] != m_colours[i])
                        {
                            m_colours = new List<Color>(value);
                            if (am_initted_tex) ComputeSliderColours();
                            break;
                        }
                    }
                }
            }
        }

        public Color Tag
        {
            get { return m_tag; }
            set
            {
                if (m_tag != value)
                {
                    m_tag = value;
                    // Only texture_tag depends on Tag, so only it is rebuilt.
                    if (am_initted_tex) ComputeTagColour();
                }
            }
        }

        public Color Grey
        {
            get { return m_grey; }
            set
            {
                if (m_grey != value)
                {
                    m_grey = value;
                    if (am_initted_tex) ComputeGreyColour();
                }
            }
        }

        public Color Border
        {
            get { return m_border; }
            set
            {
                if (m_border != value)
                {
                    m_border = value;
                    // Every texture is built with the border colour, so a border change rebuilds
                    // all of them.
                    if (am_initted_tex) ComputeAllColours();
                }
            }
        }

        public float DefaultRadius
        {
            get { return m_default_radius; }
            set
            {
                if (m_default_radius != value)
                {
                    m_default_radius = value;
                    // A radius change rebuilds every texture as well.
                    if (am_initted_tex) ComputeAllColours();
                }
            }
        }

        public bool ProgressiveRendering => true;

        #endregion

        #region Primitive Utility

        /// <summary>
        /// Wedge count of the half-disc cap: 24 wedges over pi, so each spans 7.5 degrees.
        /// </summary>
        private const int MAXRES = 24;
        private int numVertices_quad;
        private int numIndices_quad;
        private int numVertices_cap;
        private int numIndices_cap;
        private int numPrimitives_cap;
        protected Dx11Texture[] textures;
        protected Dx11Texture texture_grey;
        protected Dx11Texture texture_tag;
        protected Dx11Texture texture_mask;
        private Dx11Renderer.Dx11PositionNormalTextureVertex[] vertices;

        /// <summary>
        /// These flags let each Initialize stage run once, and they keep the property setters from
        /// building textures before Initialize has.
        /// </summary>
        private bool am_initted_geom;
        private bool am_initted_tex;

        /// <summary>
        /// Path length per full texture repeat along the slider.
        /// </summary>
        public float UnitsPerRepeat { get; set; } = 64f;

        /// <summary>
        /// When true, the texture's V coordinate follows the slider path and U spans its width; otherwise the other way round.
        /// </summary>
        public bool FlowAlongT { get; set; } = true;

        /// <summary>
        /// Each stage has its own guard, so repeated calls redo nothing; drawing relies on the
        /// shaders, buffers and textures created here on GameBase.Dx11Renderer.Device.
        /// </summary>
        internal void Initialize()
        {

            if (vertexShader == null)
            {
                CreateShaders(GameBase.Dx11Renderer.Device);
                CreateSamplers(GameBase.Dx11Renderer.Device);
            }

            if (!am_initted_geom)
            {
                // The band has three vertices across its width at each end, drawn in order as a
                // strip.
                numVertices_quad = 6;
                numIndices_quad = 6;

                // 26 cap vertices are one centre plus 25 rim points; 72 indices are 24 triangles
                // of three.
                numVertices_cap = 26;
                numPrimitives_cap = MAXRES;
                numIndices_cap = 72;

                // Band vertices occupy slots 0 to 5 and cap vertices slots 6 to 31, so both index
                // buffers address this one array.
                vertices = new Dx11Renderer.Dx11PositionNormalTextureVertex[numVertices_quad + numVertices_cap];

                CalculateQuadMesh();
                CalculateCapMesh();

                // Dynamic with CPU write access, because UpdateVertexBuffer replaces the whole
                // contents before each draw.
                var bd = new BufferDescription
                {
                    SizeInBytes = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Dx11Renderer.Dx11PositionNormalTextureVertex)) * vertices.Length,
                    Usage = ResourceUsage.Dynamic,
                    BindFlags = BindFlags.VertexBuffer,
                    CpuAccessFlags = CpuAccessFlags.Write,
                    OptionFlags = ResourceOptionFlags.None,
                    StructureByteStride = 0
                };

                vertexBuffer = new SharpDX.Direct3D11.Buffer(GameBase.Dx11Renderer.Device, bd);
                am_initted_geom = true;
            }

            if (!am_initted_tex)
            {
                ComputeAllColours();
                am_initted_tex = true;
            }
        }

        public void AsssignColours(List<Color> colours, Color tag, Color grey, Color border, float default_radius)
        {
            // A border or radius change rebuilds everything anyway, so all fields are set directly
            // and textures are rebuilt once instead of once per property.
            if (m_border != border || m_default_radius != default_radius)
            {
                m_colours = new List<Color>(colours);
                m_tag = tag;
                m_grey = grey;
                m_border = border;
                m_default_radius = default_radius;
                if (am_initted_tex) ComputeAllColours();
            }
            else
            {
                // Otherwise the setters run, and each rebuilds only the textures whose colour
                // really changed.
                this.Colours = colours;
                this.Tag = tag;
                this.Grey = grey;
            }
        }

        /// <summary>
        /// The vertex stage passes position through the transform and forwards the texture
        /// coordinate; the pixel stage only samples Texture0, so the normal is read but never
        /// affects output.
        /// </summary>
        private void CreateShaders(Device device)
        {
            const string VertexShaderSource = @"
            Texture2D Texture0 : register(t0);
            SamplerState Sampler0 : register(s0);

            cbuffer SliderConstants : register(b0)
            {
                row_major float4x4 worldViewProj;
            };

            struct VS_IN
            {
                float3 Position : POSITION;
                float3 Normal : NORMAL;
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
                output.Position = mul(float4(input.Position, 1.0f), worldViewProj);
                output.TexCoord = input.TexCoord;
                return output;
            }

            float4 PS(PS_IN input) : SV_Target
            {
                return Texture0.Sample(Sampler0, input.TexCoord);
            }";

            // Both stages compile from the same source, picking different entry points and
            // profiles.
            const string PixelShaderSource = VertexShaderSource;

            using (var vertexShaderByteCode = ShaderBytecode.Compile(VertexShaderSource, "VS", "vs_4_0"))
            using (var pixelShaderByteCode = ShaderBytecode.Compile(PixelShaderSource, "PS", "ps_4_0"))
            {
                vertexShader = new VertexShader(device, vertexShaderByteCode);
                pixelShader = new PixelShader(device, pixelShaderByteCode);

                // Offsets follow the vertex layout: position at byte 0, normal at 12, texture
                // coordinate at 24 after the two three-float fields.
                var inputElements = new[]
                {
                    new InputElement("POSITION", 0, SharpDX.DXGI.Format.R32G32B32_Float, 0, 0),
                    new InputElement("NORMAL", 0, SharpDX.DXGI.Format.R32G32B32_Float, 12, 0),
                            new InputElement("TEXCOORD", 0, SharpDX.DXGI.Format.R32G32_Float, MAXRES, 0),
                };

                inputLayout = new InputLayout(device, ShaderSignature.GetInputSignature(vertexShaderByteCode), inputElements);
            }

            // The buffer is exactly one 4x4 float matrix, 64 bytes, a multiple of 16 as Direct3D
            // 11 constant buffers require.
            var cbDescription = new BufferDescription
            {
                SizeInBytes = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Dx11SliderConstants)),
                Usage = ResourceUsage.Dynamic,
                BindFlags = BindFlags.ConstantBuffer,
                CpuAccessFlags = CpuAccessFlags.Write,
                OptionFlags = ResourceOptionFlags.None,
                StructureByteStride = 0
            };

            constantBuffer = new SharpDX.Direct3D11.Buffer(device, cbDescription);
        }

        private void CreateSamplers(Device device)
        {
            var samplerClampWrapDesc = new SamplerStateDescription
            {
                Filter = Filter.MinMagMipLinear,
                AddressU = TextureAddressMode.Clamp,
                AddressV = TextureAddressMode.Wrap,
                AddressW = TextureAddressMode.Clamp,
                ComparisonFunction = Comparison.Never,
                MinimumLod = 0f,
                MaximumLod = float.MaxValue
            };
            samplerClampWrap = new SamplerState(device, samplerClampWrapDesc);

            // The description is a struct, so this is a copy; changing it leaves the first
            // sampler's settings alone.
            var samplerWrapClampDesc = samplerClampWrapDesc;
            samplerWrapClampDesc.AddressU = TextureAddressMode.Wrap;
            samplerWrapClampDesc.AddressV = TextureAddressMode.Clamp;
            samplerWrapClamp = new SamplerState(device, samplerWrapClampDesc);
        }
        #region Mesh Calculation

        /// <summary>
        /// Unit band: x runs from 0 to 1 along the segment and y from -1 to 1 across it, with the
        /// centre row raised to z 1 and the edges at z 0.
        /// </summary>
        private void CalculateQuadMesh()
        {
            short[] indices = new short[numIndices_quad];

            // Extending x by 0.0003 past each end makes neighbouring bands overlap slightly; after
            // scaling by a segment length of 100 that is 0.03 units.
            vertices[0] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(-QUAD_OVERLAP_FUDGE, -1f, 0f), new Vector3(0, 0, 1), Vector2.Zero);
            vertices[1] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(1f + QUAD_OVERLAP_FUDGE, -1f, 0f), new Vector3(0, 0, -1), Vector2.Zero);
            // The centre row sits at y 0.0001 rather than 0, on the same z as the cap centre.
            vertices[2] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(-QUAD_OVERLAP_FUDGE, QUAD_MIDDLECRACK_FUDGE, 1f), new Vector3(0, 0, 1), Vector2.Zero);
            vertices[3] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(1f + QUAD_OVERLAP_FUDGE, QUAD_MIDDLECRACK_FUDGE, 1f), new Vector3(0, 0, -1), Vector2.Zero);
            vertices[4] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(-QUAD_OVERLAP_FUDGE, 1f, 0f), new Vector3(0, 0, 1), Vector2.Zero);
            vertices[5] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(1f + QUAD_OVERLAP_FUDGE, 1f, 0f), new Vector3(0, 0, -1), Vector2.Zero);

            // As a strip, indices 0 to 5 give four triangles covering both halves of the band.
            for (short i = 0; i < numIndices_quad; i++)
            {
                indices[i] = i;
            }

            indexBufferQuad = SharpDX.Direct3D11.Buffer.Create(GameBase.Dx11Renderer.Device, BindFlags.IndexBuffer, indices);
        }

        /// <summary>
        /// Unit half-disc on the +x side, fanned around a centre raised to z 1, so its height
        /// profile matches the band where they meet.
        /// </summary>
        private void CalculateCapMesh()
        {
            short[] indices = new short[numIndices_cap];

            int startIndex = numVertices_quad;
            vertices[startIndex] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(0f, 0, 1), new Vector3(0, 0, 1), Vector2.Zero);

            float delta = (float)(Math.PI / MAXRES);
            // Rim point i lies at angle i*pi/24: i 0 is (0,-1), i 12 is (1,0) and i 24 is (0,1),
            // so the rim sweeps from one band edge to the other.
            for (int i = 0; i <= MAXRES; i++)
            {
                float th = i * delta;
                vertices[startIndex + 1 + i] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3((float)Math.Sin(th), (float)-Math.Cos(th), 0), new Vector3(0, 0, 1), Vector2.Zero);
            }

            // Triangle i joins the centre with rim points i and i+1; drawing only the first n
            // triangles yields a wedge of n*7.5 degrees starting at the -y edge.
            for (int i = 0; i < MAXRES; i++)
            {
                indices[i * 3 + 0] = (short)(startIndex + 0);
                indices[i * 3 + 1] = (short)(startIndex + 1 + i);
                indices[i * 3 + 2] = (short)(startIndex + 2 + i);
            }

            indexBufferCap = SharpDX.Direct3D11.Buffer.Create(GameBase.Dx11Renderer.Device, BindFlags.IndexBuffer, indices);
        }
        #endregion
        #endregion

        #region ISliderRenderer Implementation
        /// <summary>
        /// With prev null, DrawLineDX11 always draws a start cap for this line.
        /// </summary>
        public void Draw(Line line, float radius, Color colour)
        {
            List<Line> list = new List<Line>(1);
            list.Add(line);
            Draw(list, null, radius, colour);
        }
        public void Draw(List<Line> lines, Line prev, float radius, Color colour)
        {
            Draw(lines, prev, radius, colour, m_border);
        }

        /// <summary>
        /// Builds a throwaway texture for this colour and disposes it after drawing, even if
        /// drawing throws.
        /// </summary>
        public void Draw(List<Line> lines, Line prev, float radius, Color colour, Color border_colour)
        {
            Dx11Texture tex = CreateTexture(colour, border_colour);
            try
            {
                DrawDX11(lines, radius, tex, prev);
            }
            finally
            {
                if (tex != null) tex.Dispose();
            }
        }

        /// <summary>
        /// Negative indices pick the cached grey, tag and mask textures; an index outside textures
        /// falls back to grey.
        /// </summary>
        public void Draw(List<Line> lines, Line prev, float radius, int colour_index)
        {
            switch (colour_index)
            {
                case -1:
                    DrawDX11(lines, radius, texture_grey, prev);
                    break;
                case -2:
                    DrawDX11(lines, radius, texture_tag, prev);
                    break;
                case -3:
                    DrawDX11(lines, radius, texture_mask, prev);
                    break;
                default:
                    if (colour_index >= 0 && textures != null && colour_index < textures.Length)
                        DrawDX11(lines, radius, textures[colour_index], prev);
                    else
                        DrawDX11(lines, radius, texture_grey, prev);
                    break;
            }
        }

        public void Draw(List<Line> lines, Line prev, float radius, int colour_index, Color border_colour)
        {
            // Mask and tag use their cached textures; every other index builds a fresh texture
            // with the given border.
            if (colour_index == -3)
            {
                DrawDX11(lines, radius, texture_mask, prev);
                return;
            }
            if (colour_index == -2)
            {
                DrawDX11(lines, radius, texture_tag, prev);
                return;
            }

            // Out-of-range indices, including -1, use Color.Gray here rather than the Grey
            // property.
            Color colour = ((colour_index >= m_colours.Count) || (colour_index < 0)) ? Color.Gray : m_colours[colour_index];
            this.Draw(lines, prev, radius, colour, border_colour);
        }

        #endregion

        #region Drawing

        private void DrawDX11(List<Line> lineList, float globalRadius, Dx11Texture texture, Line prev)
        {
            // Nothing is drawn for an empty list or a texture with no view.
            if (lineList == null || lineList.Count == 0 || texture == null || texture.View == null)
            {
                return;
            }

            GameBase.Dx11Renderer.BeginCustomDraw(Dx11BlendMode.Opaque, true);
            GameBase.Dx11Renderer.Context.InputAssembler.InputLayout = inputLayout;
            GameBase.Dx11Renderer.Context.InputAssembler.SetVertexBuffers(
                0,
                new VertexBufferBinding(vertexBuffer, System.Runtime.InteropServices.Marshal.SizeOf(typeof(Dx11Renderer.Dx11PositionNormalTextureVertex)), 0));
            GameBase.Dx11Renderer.Context.VertexShader.Set(vertexShader);
            GameBase.Dx11Renderer.Context.PixelShader.Set(pixelShader);
            GameBase.Dx11Renderer.Context.VertexShader.SetConstantBuffer(0, constantBuffer);
            GameBase.Dx11Renderer.Context.PixelShader.SetShaderResource(0, texture.View);
            // The sampler matching FlowAlongT wraps along the path and clamps across it.
            GameBase.Dx11Renderer.Context.PixelShader.SetSampler(0, FlowAlongT ? samplerClampWrap : samplerWrapClamp);

            // Along coordinate in texture repeats, carried across segments so tiling continues
            // without restarting.
            float alongStart = 0f;
            int count = lineList.Count;
            // With three lines the calls are (prev, L0, L1), then (L0, L1, L2), and finally (L1,
            // L2, null) below; each call gets its successor for the join and its predecessor to
            // decide on a start cap.
            for (int i = 1; i < count; i++)
            {
                alongStart = this.DrawLineDX11(prev, lineList[i - 1], lineList[i], globalRadius, texture, alongStart);
                prev = lineList[i - 1];
            }

            // The last line has no successor, so it gets a full end cap.
            this.DrawLineDX11(prev, lineList[count - 1], null, globalRadius, texture, alongStart);
            GameBase.Dx11Renderer.EndCustomDraw();
        }

        /// <summary>
        /// Draws one segment's band, then its end cap or join wedge, then a start cap if it is not
        /// connected to prev; returns the along coordinate where the segment ends.
        /// </summary>
        private float DrawLineDX11(Line prev, Line curr, Line next, float globalRadius, Dx11Texture texture, float alongStart)
        {
            // With UnitsPerRepeat 64 and rho 32, along advances by 0.5; the clamp to 1e-6 keeps a
            // zero setting from dividing by zero.
            float alongEnd = alongStart + curr.rho / Math.Max(this.UnitsPerRepeat, 1e-6f);

            // Texture coordinates must be written and uploaded before each draw, since band and
            // caps share one vertex buffer.
            PrepareQuadTexcoords(texture, alongStart, alongEnd);
            this.UpdateVertexBuffer();
            GameBase.Dx11Renderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleStrip;
            GameBase.Dx11Renderer.Context.InputAssembler.SetIndexBuffer(indexBufferQuad, SharpDX.DXGI.Format.R16_UInt, 0);

            // Scales the unit band to the segment length in x and the radius in y before placing
            // it with the segment's transform.
            Matrix world = new Matrix(curr.rho, 0, 0, 0, 0, globalRadius, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1) * curr.WorldMatrix();
            this.SetWorldViewProj(world);
            GameBase.Dx11Renderer.Context.DrawIndexed(numIndices_quad, 0, 0);

            int numPrimitives;
            bool startsReversed;

            if (next == null)
            {
                startsReversed = false;
                numPrimitives = numPrimitives_cap;
            }
            else
            {
                // Wraps the turn into [-pi, pi]: 170 degrees to -170 degrees gives -340 degrees,
                // which becomes +20 degrees.
                float rotation = next.theta - curr.theta;
                if (rotation > MathHelper.Pi)
                {
                    rotation -= MathHelper.TwoPi;
                }

                if (rotation < -MathHelper.Pi)
                {
                    rotation += MathHelper.TwoPi;
                }

                startsReversed = rotation < 0;
                // Wedges cover at least the turn: 0.5 radians gives 0.5*24/pi = 3.82, rounded up
                // to 4 wedges spanning 30 degrees; a straight continuation gives 0 and draws no
                // join.
                numPrimitives = (int)Math.Ceiling(Math.Abs(rotation) * MAXRES / MathHelper.Pi + WEDGE_COUNT_FUDGE);

                if (numPrimitives > numPrimitives_cap)
                {
                    numPrimitives = numPrimitives_cap;
                }
            }

            GameBase.Dx11Renderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
            GameBase.Dx11Renderer.Context.InputAssembler.SetIndexBuffer(indexBufferCap, SharpDX.DXGI.Format.R16_UInt, 0);

            // For a negative turn y is mirrored, so the fan starts from the +y edge instead of the
            // -y edge.
            if (startsReversed)
            {
                world = new Matrix(globalRadius, 0, 0, 0, 0, -globalRadius, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1) * curr.EndWorldMatrix();
            }
            else
            {
                world = new Matrix(globalRadius, 0, 0, 0, 0, globalRadius, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1) * curr.EndWorldMatrix();
            }

            // The across coordinate is flipped together with the mirroring, so the cap's edge
            // colours still line up with the band's edges.
            PrepareCapTexcoords(texture, alongEnd + SEAM_EPS, FlowAlongT, startsReversed);
            this.UpdateVertexBuffer();
            this.SetWorldViewProj(world);

            if (numPrimitives > 0)
            {
                GameBase.Dx11Renderer.Context.DrawIndexed(numPrimitives * 3, 0, 0);
            }

            // A start cap is drawn only when the segment does not begin where prev ended, or when
            // there is no prev.
            if (prev == null || curr.p1 != prev.p2)
            {
                // Negating both axes turns the half-disc to the -x side, behind the segment's
                // start; flipAcross keeps its across coordinate matching the band.
                world = new Matrix(-globalRadius, 0, 0, 0, 0, -globalRadius, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1) * curr.WorldMatrix();
                PrepareCapTexcoords(texture, alongStart - SEAM_EPS, FlowAlongT, flipAcross: true);
                this.UpdateVertexBuffer();
                this.SetWorldViewProj(world);
                GameBase.Dx11Renderer.Context.DrawIndexed(numIndices_cap, 0, 0);
            }

            return alongEnd;
        }

        #endregion

        #region DX11 Utilities


        private const float QUAD_OVERLAP_FUDGE = 0.0003f;
        private const float QUAD_MIDDLECRACK_FUDGE = 0.0001f;
        private const float WEDGE_COUNT_FUDGE = 0.0f;
        /// <summary>
        /// Small offset of the along coordinate where the caps meet the body quad.
        /// </summary>
        private const float SEAM_EPS = 1e-5f;

        private void SetTexCoord(int index, float u, float v)
        {
            vertices[index].U = u;
            vertices[index].V = v;
        }

        /// <summary>
        /// Body quad along the arc: one coordinate spans the width, the other tiles along the segment.
        /// </summary>
        private void PrepareQuadTexcoords(Dx11Texture texture, float a0Abs, float a1Abs)
        {
            // Half-texel insets keep the band edges on texel centres; for a width of 128 the inset
            // is 0.5/128 = 0.0039.
            float topBottom = 0.5f / Math.Max(1, texture.Width);
            float leftRight = 0.5f / Math.Max(1, texture.Height);

            float outer;
            float middle;
            float inner;

            if (FlowAlongT)
            {
                // Vertices 0, 2 and 4 run from the y -1 edge to the y +1 edge, so U goes from one
                // texture edge through 0.5 to the other.
                outer = topBottom;
                middle = 0.5f;
                inner = 1.0f - topBottom;

                // U = across width, V = along (flow)
                SetTexCoord(0, outer, a0Abs);
                SetTexCoord(1, outer, a1Abs);
                SetTexCoord(2, middle, a0Abs);
                SetTexCoord(3, middle, a1Abs);
                SetTexCoord(4, inner, a0Abs);
                SetTexCoord(5, inner, a1Abs);
                return;
            }

            // Same layout with the axes swapped, inset by the texture height instead.
            middle = 0.5f;
            float leftVertical = leftRight;
            float rightVertical = 1.0f - leftRight;

            // Legacy: U = along (flow), V = across width
            SetTexCoord(0, a0Abs, leftVertical);
            SetTexCoord(1, a1Abs, leftVertical);
            SetTexCoord(2, a0Abs, middle);
            SetTexCoord(3, a1Abs, middle);
            SetTexCoord(4, a0Abs, rightVertical);
            SetTexCoord(5, a1Abs, rightVertical);
        }

        /// <summary>
        /// Cap polygons: one along coordinate at the seam, the other follows local vertex Y on the cylinder band.
        /// </summary>
        private void PrepareCapTexcoords(Dx11Texture texture, float alongBase, bool alongIsV, bool flipAcross)
        {
            int startIndex = numVertices_quad;

            float topBottom = 0.5f / Math.Max(1, texture.Width);
            float leftRight = 0.5f / Math.Max(1, texture.Height);

            if (alongIsV)
            {
                // The cap centre takes the middle of the across axis, matching the band's centre
                // row.
                SetTexCoord(startIndex, 0.5f, alongBase);
            }
            else
            {
                SetTexCoord(startIndex, alongBase, 0.5f);
            }

            for (int i = 0; i <= MAXRES; i++)
            {
                int k = startIndex + 1 + i;
                // The across coordinate follows the rim point's y: (0,-1) gives 0, raised to the
                // half-texel inset, while the tip at (1,0) gives 0.5, so the cap continues the
                // band's profile outward with no change along the path.
                float a = (vertices[k].Y + 1f) * 0.5f;

                if (alongIsV)
                {
                    a = OsuMathHelper.Clamp(a, topBottom, 1f - topBottom);
                }
                else
                {
                    a = OsuMathHelper.Clamp(a, leftRight, 1f - leftRight);
                }

                if (flipAcross)
                {
                    a = 1f - a;
                }

                if (alongIsV)
                {
                    SetTexCoord(k, a, alongBase);
                }
                else
                {
                    SetTexCoord(k, alongBase, a);
                }
            }
        }

        /// <summary>
        /// WriteDiscard lets draws already issued keep their data while this call writes the whole
        /// array into fresh memory.
        /// </summary>
        private void UpdateVertexBuffer()
        {
            var dataStream = GameBase.Dx11Renderer.Context.MapSubresource(vertexBuffer, 0, MapMode.WriteDiscard, MapFlags.None);
            try
            {
                SharpDX.Utilities.Write(dataStream.DataPointer, vertices, 0, vertices.Length);
            }
            finally
            {
                GameBase.Dx11Renderer.Context.UnmapSubresource(vertexBuffer, 0);
            }
        }

        /// <summary>
        /// Combines the world matrix with the override projection or a default orthographic one and
        /// uploads the result to constant buffer slot 0.
        /// </summary>
        private void SetWorldViewProj(Matrix world)
        {
            Matrix projection;
            if (!LineManager.TryGetDx11ProjectionOverride(out projection))
            {
                // Maps x 0 to RenderWidth and y RenderHeight to 0, so the origin is top-left with
                // y pointing down; depth runs from -1 to 1.5.
                projection = Matrix.CreateOrthographicOffCenter(0, GameBase.Dx11Renderer.RenderWidth, GameBase.Dx11Renderer.RenderHeight, 0, -1f, 1.5f);
            }
            Matrix viewProj = (world * Matrix.Identity * projection);

            // Copied element by element in the same order; the shader declares the matrix
            // row_major and multiplies the position on the left, matching this row-vector layout.
            var constants = new Dx11SliderConstants
            {
                WorldViewProj = new SharpDX.Matrix(
                    viewProj.M11, viewProj.M12, viewProj.M13, viewProj.M14,
                    viewProj.M21, viewProj.M22, viewProj.M23, viewProj.M24,
                    viewProj.M31, viewProj.M32, viewProj.M33, viewProj.M34,
                    viewProj.M41, viewProj.M42, viewProj.M43, viewProj.M44)
            };

            var box = GameBase.Dx11Renderer.Context.MapSubresource(constantBuffer, 0, MapMode.WriteDiscard, MapFlags.None);
            try
            {
                SharpDX.Utilities.Write(box.DataPointer, ref constants);
            }
            finally
            {
                GameBase.Dx11Renderer.Context.UnmapSubresource(constantBuffer, 0);
            }
        }

        private void ComputeSliderColours()
        {
            int num_colours = m_colours.Count;
            // Old textures are disposed before the array is replaced.
            if (textures != null) foreach (var t in textures) TryDispose(t);

            if (num_colours == 0)
            {
                // With no colours a single transparent-black texture is kept, so index 0 still has
                // a texture.
                textures = new Dx11Texture[1];
                textures[0] = CreateTexture(Color.TransparentBlack, m_border);
            }
            else
            {
                textures = new Dx11Texture[num_colours];
                for (int i = 0; i < num_colours; i++)
                {
                    textures[i] = CreateTexture(m_colours[i], m_border);
                }
            }
        }

        private void ComputeTagColour()
        {
            TryDispose(texture_tag);
            texture_tag = CreateTexture(m_tag, m_border);
        }

        private void ComputeGreyColour()
        {
            TryDispose(texture_grey);
            texture_grey = CreateTexture(m_grey, m_border);
        }

        private void ComputeMaskColour()
        {
            TryDispose(texture_mask);
            // A 1x1 texture with all four channel bytes at 255 is opaque white.
            texture_mask = Dx11Texture.FromBgraBytes(
                GameBase.Dx11Renderer.Device,
                new byte[] { 255, 255, 255, 255 },
                1,
                1
            );
        }

        private void ComputeAllColours()
        {
            ComputeSliderColours();
            ComputeTagColour();
            ComputeGreyColour();
            ComputeMaskColour();
        }

        protected abstract Dx11Texture CreateTexture(Color colour, Color border);

        protected abstract System.Drawing.Size TextureSize { get; }

        /// <summary>
        /// The finalizer path releases nothing; GPU objects are released only through Dispose.
        /// </summary>
        ~SkinnableTexturedSliderRendererDX11()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool am_disposing)
        {
            // Only an explicit Dispose releases the Direct3D objects and every cached texture.
            if (!am_disposing) return;
            TryDispose(vertexShader);
            TryDispose(pixelShader);
            TryDispose(inputLayout);
            TryDispose(vertexBuffer);
            TryDispose(indexBufferQuad);
            TryDispose(indexBufferCap);
            TryDispose(constantBuffer);
            TryDispose(samplerClampWrap);
            TryDispose(samplerWrapClamp);
            if (textures != null) foreach (var t in textures) TryDispose(t);
            TryDispose(texture_grey);
            TryDispose(texture_tag);
            TryDispose(texture_mask);
        }

        private void TryDispose(IDisposable d)
        {
            if (d != null) d.Dispose();
        }

        /// <summary>
        /// Laid out to match the shader's SliderConstants buffer: one 4x4 matrix.
        /// </summary>
        private struct Dx11SliderConstants
        {
            public SharpDX.Matrix WorldViewProj;
        }
        #endregion
    }
}
