/*
 * Draws paths of line segments as GPU strips: each segment is a stretched six-vertex quad, with
 * half-disc fans covering the turns between segments, the path's end and any break in it.
 * Initialize compiles one shader pair and builds a shared vertex buffer, two index buffers and a
 * per-draw constant buffer. It also builds the cached colour textures, which subclasses produce
 * through CreateTexture. The property setters and AsssignColours rebuild only the textures a
 * change affects, and before initialisation they only store values. Every public Draw overload
 * resolves a texture, then DrawDX11 binds the pipeline and calls DrawLineDX11 for each segment
 * with its neighbours, uploading a fresh world-view-projection matrix before every indexed draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.DirectX11;
using osu.Graphics.Primitives;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.D3DCompiler;
using SharpDX.DXGI;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// Pure DirectX 11 implementation of textured slider/line renderer.
    /// </summary>
    abstract class TexturedSliderRendererDX11 : ISliderRenderer, ILineRenderer, IDisposable
    {
        #region Rendering constants
        /// <summary>
        /// A full half-disc cap is split into this many triangular wedges of pi/24 radians (7.5
        /// degrees) each. It also sizes the cap vertex and index buffers, so changing it changes
        /// the layout of both.
        /// </summary>
        private const int MAXRES = 24; // maximum LOD
        /// <summary>
        /// Widens the unit quad slightly past 0..1 along x, so consecutive segments overlap instead
        /// of leaving a hairline gap.
        /// </summary>
        private const float QUAD_OVERLAP_FUDGE = 0.0003f;
        /// <summary>
        /// Lifts the quad's centre row slightly off y = 0 in local space.
        /// </summary>
        private const float QUAD_MIDDLECRACK_FUDGE = 0.0001f;
        /// <summary>
        /// Added to the wedge count before it is rounded up; at 0 it has no effect.
        /// </summary>
        private const float WEDGE_COUNT_FUDGE = 0f;
        #endregion

        #region DirectX11关键资源
        // 着色器
        private SharpDX.Direct3D11.VertexShader vertexShader;
        private SharpDX.Direct3D11.PixelShader pixelShader;
        private InputLayout inputLayout;
        
        // 缓冲
        private SharpDX.Direct3D11.Buffer vertexBuffer;
        private SharpDX.Direct3D11.Buffer indexBufferQuad; // 线段主干
        private SharpDX.Direct3D11.Buffer indexBufferCap;  // 半圆帽
        private SharpDX.Direct3D11.Buffer constantBuffer;  // 常量缓冲（存储worldViewProj矩阵）
        
        // 图元计数
        private int numIndices_quad;
        private int numIndices_cap;
        private int numPrimitives_quad;
        private int numPrimitives_cap;
        private int numVertices_quad;
        private int numVertices_cap;
        
        // 纹理
        protected Dx11Texture[] textures;
        /// <summary>
        /// One texture per entry of m_colours, in the same order, so a non-negative colour_index
        /// selects textures[colour_index]. Every Compute method replaces these fields, and
        /// subclasses may read them.
        /// </summary>
        protected Dx11Texture texture_grey;
        protected Dx11Texture texture_tag;
        protected Dx11Texture texture_mask;
        #endregion

        #region 顶点与常量结构
        /// <summary>
        /// Mirrors the HLSL cbuffer at register b0: a single 64-byte matrix, which fits the 16-byte
        /// multiple that Direct3D constant buffers require.
        /// </summary>
        private struct Dx11SliderConstants
        {
            public SharpDX.Matrix WorldViewProj;
        }

        /// <summary>
        /// Shared vertex array: slots 0 to 5 hold the quad and slots 6 to 31 hold the cap fan, so
        /// cap indices are offset by numVertices_quad.
        /// </summary>
        private Dx11Renderer.Dx11PositionNormalTextureVertex[] vertices;
        #endregion

        #region 状态与资源 disposal
        /// <summary>
        /// Geometry is built once per instance, while textures can be rebuilt many times; the two
        /// flags record those separately.
        /// </summary>
        private bool am_initted_geom = false;
        private bool am_initted_tex = false;
        /// <summary>
        /// Owned copy of the caller's list, so later changes to the caller's list never reach the
        /// cached textures.
        /// </summary>
        private List<Color> m_colours = new List<Color>();
        private Color m_tag = Color.Gray;
        private Color m_grey = Color.Gray;
        private Color m_border = Color.White;
        private float m_default_radius = 64;
        private bool m_disposing = false;
        #endregion

        #region 抽象方法（派生类实现纹理创建）
        /// <summary>
        /// 返回该滑块渲染器将使用的核心颜色和边框对应的纹理
        /// </summary>
        /// <param name="colour">核心颜色</param>
        /// <param name="border">边框颜色</param>
        /// <returns>DirectX11纹理</returns>
        protected abstract Dx11Texture CreateTexture(Color colour, Color border);
        #endregion

        #region 公共属性
        /// <summary>
        /// Reading returns the internal list itself, so callers can edit it without rebuilding
        /// textures.
        /// </summary>
        public List<Color> Colours
        {
            get { return m_colours; }
            set
            {
                // A different count always means new colours. When the counts match, the loop
                // below compares each entry, and an identical list leaves both the list and the
                // textures untouched. The value must not be null.
                if (value.Count != m_colours.Count)
                {
                    m_colours = new List<Color>(value);
                    if (am_initted_tex)
                        ComputeSliderColours();
                    return;
                }
                for (int i = 0; i < value.Count; i++)
                {
                    if (value[i] != m_colours[i])
                    {
                        m_colours = new List<Color>(value);
                        if (am_initted_tex)
                            ComputeSliderColours();
                        return;
                    }
                }
            }
        }

        public Color Tag
        {
            get { return m_tag; }
            // Tag and Grey each rebuild only their own texture, because no other texture uses
            // those colours.
            set
            {
                if (m_tag != value)
                {
                    m_tag = value;
                    if (am_initted_tex)
                        ComputeTagColour();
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
                    if (am_initted_tex)
                        ComputeGreyColour();
                }
            }
        }

        public Color Border
        {
            get { return m_border; }
            // Every cached texture is built with the border colour, so a border change rebuilds
            // all of them.
            set
            {
                if (m_border != value)
                {
                    m_border = value;
                    if (am_initted_tex)
                        ComputeAllColours();
                }
            }
        }

        public float DefaultRadius
        {
            get { return m_default_radius; }
            // A radius change also rebuilds every texture, since subclasses may read DefaultRadius
            // when they build one.
            set
            {
                if (m_default_radius != value)
                {
                    m_default_radius = value;
                    if (am_initted_tex)
                        ComputeAllColours();
                }
            }
        }

        /// <summary>
        /// Always true for this renderer.
        /// </summary>
        public bool ProgressiveRendering => true;
        #endregion

        #region 初始化
        /// <summary>
        /// 初始化DirectX11渲染资源（着色器、缓冲、纹理）
        /// </summary>
        internal void Initialize()
        {
            // Needs GameBase.Dx11Renderer.Device to exist already. The shader step is not guarded
            // by a flag, so it runs on every call.
            CreateShaders(GameBase.Dx11Renderer.Device);
            
            // 初始化几何体（仅一次）
            if (!am_initted_geom)
            {
                // The quad is six vertices drawn as a triangle strip, which gives four triangles.
                numVertices_quad = 6;
                numPrimitives_quad = 4;
                numIndices_quad = 6;
                // The cap has one centre vertex plus MAXRES + 1 rim slots: with MAXRES 24 that is
                // 26 vertices and 24 wedges of three indices each (72 indices).
                numVertices_cap = MAXRES + 2;
                numPrimitives_cap = MAXRES;
                numIndices_cap = 3 * numPrimitives_cap;
                // Both Calculate methods must fill the array before the vertex buffer is created
                // from it, because the buffer takes its contents at creation.
                vertices = new Dx11Renderer.Dx11PositionNormalTextureVertex[numVertices_quad + numVertices_cap];
                
                CalculateQuadMesh();
                CalculateCapMesh(GameBase.Dx11Renderer.Device);
                
                // 创建顶点缓冲
                vertexBuffer = SharpDX.Direct3D11.Buffer.Create(
                    GameBase.Dx11Renderer.Device,
                    BindFlags.VertexBuffer,
                    vertices
                );
                
                am_initted_geom = true;
            }
            
            // 初始化颜色和纹理
            if (!am_initted_tex)
            {
                // The first texture build happens here. Setters called before this point only
                // store values, so their effect appears at this step.
                ComputeAllColours();
                am_initted_tex = true;
            }
        }

        /// <summary>
        /// 手动分配渲染相关参数，无初始化
        /// </summary>
        /// <param name="colours">颜色数组</param>
        /// <param name="tag">标签</param>
        /// <param name="grey">灰色</param>
        /// <param name="border">边界颜色</param>
        /// <param name="default_radius">参考半径</param>
        public void AsssignColours(List<Color> colours, Color tag, Color grey, Color border, float default_radius)
        {
            // A border or radius change rebuilds every texture anyway, so all fields are assigned
            // directly and rebuilt once. Otherwise the property setters below rebuild only the
            // textures whose colour actually changed.
            if (m_border != border || m_default_radius != default_radius)
            {
                m_colours = new List<Color>(colours);
                m_tag = tag;
                m_grey = grey;
                m_border = border;
                m_default_radius = default_radius;
                if (am_initted_tex)
                {
                    ComputeAllColours();
                }
            }
            else
            {
                Colours = colours;
                Tag = tag;
                Grey = grey;
            }
        }
        #endregion

        #region 着色器创建
        /// <summary>
        /// 编译顶点/像素着色器
        /// </summary>
        private void CreateShaders(SharpDX.Direct3D11.Device device)
        {
            // Both compilations use the same HLSL source and differ only in entry point and
            // profile. The vertex shader multiplies by the row_major matrix as a row vector,
            // matching the XNA matrix order copied in SetWorldViewProj. The pixel shader returns
            // the texture sample as the pixel colour, and the Normal input is never read.
            using (var vsBytecode = ShaderBytecode.Compile(
                @"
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
            }",
                "VS", "vs_4_0"
            ))
            using (var psBytecode = ShaderBytecode.Compile(
                @"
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
            }",
                "PS", "ps_4_0"
            ))
            {
                vertexShader = new SharpDX.Direct3D11.VertexShader(device, vsBytecode.Bytecode);
                pixelShader = new SharpDX.Direct3D11.PixelShader(device, psBytecode.Bytecode);

                // The byte offsets follow the vertex layout: position at 0 and normal at 12, with
                // the texture coordinate after both float3 fields at 24. That offset is written as
                // MAXRES, which is 24 here, so it moves if MAXRES changes.
                var inputElements = new[]
                {
                    new InputElement("POSITION", 0, Format.R32G32B32_Float, 0, 0),
                    new InputElement("NORMAL", 0, Format.R32G32B32_Float, 12, 0),
                    new InputElement("TEXCOORD", 0, Format.R32G32_Float, MAXRES, 0)
                };
                // The layout is checked against the vertex shader's input signature, so semantic
                // names here must match VS_IN.
                inputLayout = new InputLayout(device, ShaderSignature.GetInputSignature(vsBytecode.Bytecode), inputElements);
            }

            // 常量缓冲
            var constBufferDesc = new BufferDescription
            {
                SizeInBytes = Marshal.SizeOf(typeof(Dx11SliderConstants)),
                Usage = SharpDX.Direct3D11.ResourceUsage.Dynamic,
                BindFlags = BindFlags.ConstantBuffer,
                CpuAccessFlags = CpuAccessFlags.Write,
                OptionFlags = ResourceOptionFlags.None,
                StructureByteStride = 0
            };
            // Dynamic with CPU write access so SetWorldViewProj can map it with WriteDiscard
            // before each draw.
            constantBuffer = new SharpDX.Direct3D11.Buffer(device, constBufferDesc);
        }
        #endregion

        #region 顶点计算
        /// <summary>
        /// Local x runs from 0 to 1 (plus overlap) and y from -1 to 1. The world matrix later
        /// scales x by the segment's rho and y by the radius.
        /// </summary>
        private void CalculateQuadMesh()
        {
            var indices = new short[numIndices_quad];
            // The strip zigzags edge, centre, edge. Edge rows sit at z 0 with u 0, and the centre
            // row sits at z 1 with u 1, so the texture's u runs from the border side (0) to the
            // middle (1) across each half.
            vertices[0] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(-QUAD_OVERLAP_FUDGE, -1, 0)                     , new Vector3(0, 0, 1), new Vector2(0, 0)); // UL
            vertices[1] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3((1 + QUAD_OVERLAP_FUDGE), -1, 0)                  , new Vector3(0, 0, -1), new Vector2(0, 0)); // UR
            vertices[2] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(-QUAD_OVERLAP_FUDGE, QUAD_MIDDLECRACK_FUDGE, 1), new Vector3(0, 0, 1), new Vector2(1, 0)); // LL
            vertices[3] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3((1 + QUAD_OVERLAP_FUDGE), QUAD_MIDDLECRACK_FUDGE, 1), new Vector3(0, 0, -1), new Vector2(1, 0)); // LR
            vertices[4] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(-QUAD_OVERLAP_FUDGE, 1, 0)                       , new Vector3(0, 0, 1), new Vector2(0, 0)); // UL
            vertices[5] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3((1 + QUAD_OVERLAP_FUDGE), 1, 0)                   , new Vector3(0, 0, -1), new Vector2(0, 0)); // UR
            // The indices are simply 0 to 5 in order; the strip order comes from the vertex order
            // above.
            indices[0] = 0;
            indices[1] = 1;
            indices[2] = 2;
            indices[3] = 3;
            indices[4] = 4;
            indices[5] = 5;
            indexBufferQuad = SharpDX.Direct3D11.Buffer.Create(
                GameBase.Dx11Renderer.Device,
                BindFlags.IndexBuffer,
                indices
            );
        }

        /// <summary>
        /// 计算半圆帽（线段端点）
        /// </summary>
        private void CalculateCapMesh(SharpDX.Direct3D11.Device device)
        {
            var indices = new short[numIndices_cap];
            // The fan centre takes z 1 and u 1 like the quad's middle row, so caps shade and sit
            // in depth the same way as the strip's centre line.
            vertices[numVertices_quad] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(0, 0, 1), new Vector3(0, 0, 1), new Vector2(1, 0));
            float InnerStep = MAXRES;
            // Rim points use (sin, -cos) of multiples of this step. The rim starts at (0, -1) and
            // sweeps through +x toward (0, 1), so the half-disc bulges forward past the local end
            // point.
            float rad_step = (float)Math.PI / (InnerStep);
            vertices[numVertices_quad + 1] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(0, -1, 0), new Vector3(0, 0, 1), new Vector2(0, 0));

            for (int i = 1; i < MAXRES; i++)
            {
                float rad = i * rad_step;
                vertices[numVertices_quad + i + 1] = new Dx11Renderer.Dx11PositionNormalTextureVertex(
                    new Vector3((float)Math.Sin(rad), -(float)Math.Cos(rad), 0),
                    new Vector3(0, 0, 1),
                    new Vector2(0, 0)
                );
            }
            vertices[numVertices_quad + MAXRES + 1] = new Dx11Renderer.Dx11PositionNormalTextureVertex(new Vector3(0, 1, 0), new Vector3(0, 0, 1), new Vector2(0, 0));
            // Triangle i joins the centre with rim slots i + 1 and i + 2. Drawing only the first n
            // triangles therefore fills a wedge of n * 7.5 degrees starting from the -y edge.
            for (int i = 0; i < MAXRES; i++)
            {
                indices[3 * i + 0] = (short)(numVertices_quad);
                indices[3 * i + 1] = (short)(numVertices_quad + i + 1);
                indices[3 * i + 2] = (short)(numVertices_quad + i + 2);
            }
            indexBufferCap = SharpDX.Direct3D11.Buffer.Create(
                GameBase.Dx11Renderer.Device,
                BindFlags.IndexBuffer,
                indices
            );
        }
        #endregion

        #region 对外Draw方法
        /// <summary>
        /// Wraps the single segment in a list and passes a null prev, so it always gets a start cap
        /// and an end cap.
        /// </summary>
        public void Draw(Line line, float radius, Color colour)
        {
            var lines = new List<Line>(1);
            lines.Add(line);
            Draw(lines, null, radius, colour);
        }

        public void Draw(List<Line> lines, Line prev, float radius, Color colour)
        {
            Draw(lines, prev, radius, colour, m_border);
        }

        public void Draw(List<Line> lines, Line prev, float radius, Color colour, Color border_colour)
        {
            // Builds a temporary texture for this call only and disposes it after drawing, so
            // repeated calls pay texture creation each time. The cached textures are left alone.
            var tex = CreateTexture(colour, border_colour);
            DrawDX11(lines, radius, tex, prev);
            tex.Dispose();
        }

        /// <summary>
        /// Negative codes select the shared textures: -1 grey, -2 tag, -3 mask. Any index outside
        /// textures falls back to grey, for example index 5 with three colours.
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
                    // After an empty colour list, textures holds one transparent-black entry, so
                    // index 0 still draws and draws nothing visible.
                    if (colour_index >= textures.Length || colour_index < 0)
                        DrawDX11(lines, radius, texture_grey, prev);
                    else
                        DrawDX11(lines, radius, textures[colour_index], prev);
                    break;
            }
        }

        /// <summary>
        /// Unlike the overload above, grey here means Color.Gray rather than the Grey property.
        /// Colour entries are drawn through a temporary texture so the given border colour applies.
        /// </summary>
        public void Draw(List<Line> lines, Line prev, float radius, int colour_index, Color border_colour)
        {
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
            // Index -1 and any index outside m_colours, such as 7 with three colours, take the
            // grey path.
            if (colour_index == -1 || colour_index >= m_colours.Count || colour_index < 0)
            {
                Draw(lines, prev, radius, Color.Gray, border_colour);
                return;
            }
            Draw(lines, prev, radius, m_colours[colour_index], border_colour);
        }
        #endregion

        #region 核心DX11渲染逻辑
        /// <summary>
        /// DirectX11绘制线段列表
        /// </summary>
        private void DrawDX11(List<Line> lineList, float globalRadius, Dx11Texture texture, Line prev)
        {
            // Returns before BeginCustomDraw, so an empty or untextured call never leaves a begin
            // without its matching end.
            if (lineList == null || lineList.Count == 0 || texture == null)
                return;

            // Opaque blending; the texture sample is written without blending against what is
            // already drawn.
            GameBase.Dx11Renderer.BeginCustomDraw(Dx11BlendMode.Opaque, true);

            var context = GameBase.Dx11Renderer.Context;
            // 设置输入布局和绘制拓扑
            context.InputAssembler.InputLayout = inputLayout;
            context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleStrip;
            // 设置顶点缓冲（Dx11PositionNormalTextureVertex大小）
            context.InputAssembler.SetVertexBuffers(
                0,
                new SharpDX.Direct3D11.VertexBufferBinding(
                    vertexBuffer,
                    Marshal.SizeOf(typeof(Dx11Renderer.Dx11PositionNormalTextureVertex)),
                    0
                )
            );
            // 设置着色器和纹理
            context.VertexShader.Set(vertexShader);
            context.PixelShader.Set(pixelShader);
            context.VertexShader.SetConstantBuffer(0, constantBuffer);
            context.PixelShader.SetShaderResource(0, texture.View);

            // Each segment is drawn with the one before it and the one after it. With prev P and
            // segments A, B, C the calls are (P, A, B), (A, B, C) and (B, C, null), so only the
            // last segment gets a full end cap.
            int count = lineList.Count;
            // 绘制中间所有Line
            for (int i = 1; i < count; i++)
            {
                DrawLineDX11(prev, lineList[i - 1], lineList[i], globalRadius);
                prev = lineList[i - 1];
            }
            // 绘制最后一段Line
            DrawLineDX11(prev, lineList[count - 1], null, globalRadius);
            
            GameBase.Dx11Renderer.EndCustomDraw();
        }

        private void DrawLineDX11(Line prev, Line curr, Line next, float globalRadius)
        {
            var context = GameBase.Dx11Renderer.Context;
            // 1. 绘制线段主干（索引缓冲quad）
            context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleStrip;
            context.InputAssembler.SetIndexBuffer(indexBufferQuad, Format.R16_UInt, 0);
            // XNA matrices apply left to right, so the unit quad is first stretched to rho by
            // globalRadius, then placed by the segment's WorldMatrix.
            Matrix world = new Matrix(curr.rho, 0, 0, 0, 0, globalRadius, 0, 0, 0, 0, 1f, 0, 0, 0, 0, 1f) * curr.WorldMatrix();
            SetWorldViewProj(world);
            context.DrawIndexed(numIndices_quad, 0, 0);

            // 2. 绘制端点半圆帽（仅需绘制need_gap_cap根）
            bool need_invert_radius;
            int need_gap_cap;
            // With no following segment, the end gets the full half-disc of numPrimitives_cap
            // wedges, 24 with MAXRES 24.
            if (next == null)
            {
                need_invert_radius = false;
                need_gap_cap = numPrimitives_cap;
            }
            else
            {
                // 计算角度差
                float theta2 = next.theta;
                // The turn angle is wrapped into -pi..pi, so a change from 3.0 to -3.0 radians
                // counts as a turn of about 0.28 rather than -6.0.
                float diff_angle = theta2 - curr.theta;
                if (diff_angle > Math.PI) diff_angle -= MathHelper.TwoPi;
                if (diff_angle < -Math.PI) diff_angle += MathHelper.TwoPi;
                
                // A right or left turn chooses the cap's orientation: a negative angle flips the
                // fan across the segment axis so the wedge opens toward the other side.
                if (diff_angle < 0)
                {
                    need_invert_radius = true;
                    // Wedges needed to span the turn, rounded up: a turn of 0.5 rad gives 0.5 * 24
                    // / pi = 3.82, so 4 wedges.
                    need_gap_cap = (int)Math.Ceiling((-diff_angle) * MAXRES / Math.PI + WEDGE_COUNT_FUDGE);
                }
                else if (diff_angle > 0)
                {
                    need_invert_radius = false;
                    need_gap_cap = (int)Math.Ceiling(diff_angle * MAXRES / Math.PI + WEDGE_COUNT_FUDGE);
                }
                else
                {
                    need_invert_radius = false;
                    need_gap_cap = 0;
                }
            }
            // Caps the wedge count at a full half-disc.
            need_gap_cap = Math.Min(need_gap_cap, numPrimitives_cap);

            // 绘制半圆帽（索引缓冲cap）
            context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
            context.InputAssembler.SetIndexBuffer(indexBufferCap, Format.R16_UInt, 0);
            
            if (need_invert_radius)
            {
                // The negative y scale mirrors the fan so it sweeps from +y instead of -y. The fan
                // is placed at the segment's end through EndWorldMatrix.
                world = new Matrix(globalRadius, 0, 0, 0, 0, -globalRadius, 0, 0, 0, 0, 1f, 0, 0, 0, 0, 1f) * curr.EndWorldMatrix();
            }
            else
            {
                world = new Matrix(globalRadius, 0, 0, 0, 0, globalRadius, 0, 0, 0, 0, 1f, 0, 0, 0, 0, 1f) * curr.EndWorldMatrix();
            }
            SetWorldViewProj(world);
            // A straight continuation (zero turn) draws no joint cap, because the next quad
            // already covers the seam.
            if (need_gap_cap > 0)
            {
                context.DrawIndexed(need_gap_cap * 3, 0, 0);
            }

            // 3. 绘制边框圆帽（非连续线段）
            bool need_full_cap = false;
            // A start cap is needed at the path's first segment and wherever this segment does not
            // begin where the previous one ended.
            if (prev == null)
            {
                need_full_cap = true;
            }
            else if (curr.p1 != prev.p2)
            {
                need_full_cap = true;
            }
            if (need_full_cap)
            {
                // Negating both axes rotates the half-disc 180 degrees, so it bulges backward from
                // the segment's start point given by WorldMatrix. All of its wedges are drawn.
                world = new Matrix(-globalRadius, 0, 0, 0, 0, -globalRadius, 0, 0, 0, 0, 1f, 0, 0, 0, 0, 1f) * curr.WorldMatrix();
                SetWorldViewProj(world);
                context.DrawIndexed(numIndices_cap, 0, 0);
            }
        }
        #endregion

        #region 工具方法
        /// <summary>
        /// 设置世界-视图-投影矩阵
        /// </summary>
        private void SetWorldViewProj(Matrix world)
        {
            // 获取投影矩阵
            Matrix projection;
            // An override from LineManager replaces the screen projection. Otherwise the
            // orthographic projection puts (0, 0) at the top-left with y pointing down, and its
            // -1..1.5 depth range holds the mesh's z values of 0 and 1.
            if (!LineManager.TryGetDx11ProjectionOverride(out projection))
            {
                // 若无自定义投影矩阵，用屏幕正交投影
                projection = Matrix.CreateOrthographicOffCenter(
                    0, GameBase.Dx11Renderer.RenderWidth,
                    GameBase.Dx11Renderer.RenderHeight, 0,
                    -1, 1.5f
                );
            }
            // Multiplying by Identity leaves the product unchanged; the product order is world,
            // then projection.
            Matrix worldViewProj = world * Matrix.Identity * projection;

            // The XNA matrix is copied element by element in the same row order into a SharpDX
            // matrix. The shader reads it row_major, so no transpose is needed.
            Dx11SliderConstants constants = new Dx11SliderConstants
            {
                WorldViewProj = new SharpDX.Matrix(
                    worldViewProj.M11, worldViewProj.M12, worldViewProj.M13, worldViewProj.M14,
                    worldViewProj.M21, worldViewProj.M22, worldViewProj.M23, worldViewProj.M24,
                    worldViewProj.M31, worldViewProj.M32, worldViewProj.M33, worldViewProj.M34,
                    worldViewProj.M41, worldViewProj.M42, worldViewProj.M43, worldViewProj.M44)
            };
            var context = GameBase.Dx11Renderer.Context;
            // WriteDiscard gives a fresh buffer region for each draw, so draws already queued keep
            // the matrix they were issued with while this one is overwritten.
            var dataBox = context.MapSubresource(constantBuffer, 0, MapMode.WriteDiscard, SharpDX.Direct3D11.MapFlags.None);
            // 确保映射资源被释放
            try
            {
                SharpDX.Utilities.Write(dataBox.DataPointer, ref constants);
            }
            finally
            {
                context.UnmapSubresource(constantBuffer, 0);
            }
        }
        #endregion

        #region 颜色与资源管理
        private void ComputeSliderColours()
        {
            // Every old texture is disposed before the array is replaced, so the previous GPU
            // textures are released rather than kept.
            int count = m_colours.Count;
            if (textures != null)
            {
                m_disposing = true;
                foreach (var tex in textures)
                    TryDispose(tex);
                m_disposing = false;
            }
            // An empty colour list still yields a one-entry array holding a transparent-black
            // texture, so textures is never empty after this runs.
            if (count == 0)
            {
                textures = new Dx11Texture[1];
                textures[0] = CreateTexture(Color.TransparentBlack, m_border);
                return;
            }
            textures = new Dx11Texture[count];
            for (int i = 0; i < count; i++)
            {
                textures[i] = CreateTexture(m_colours[i], m_border);
            }
        }

        /// <summary>
        /// Replaces the tag texture with one built from the current tag and border colours,
        /// disposing the old one first.
        /// </summary>
        private void ComputeTagColour()
        {
            if (texture_tag != null)
            {
                m_disposing = true;
                TryDispose(texture_tag);
                m_disposing = false;
            }
            texture_tag = CreateTexture(m_tag, m_border);
        }

        private void ComputeGreyColour()
        {
            if (texture_grey != null)
            {
                m_disposing = true;
                TryDispose(texture_grey);
                m_disposing = false;
            }
            texture_grey = CreateTexture(m_grey, m_border);
        }

        /// <summary>
        /// The mask texture depends on no colour property, but it is recreated whenever all
        /// textures are rebuilt.
        /// </summary>
        private void ComputeMaskColour()
        {
            if (texture_mask != null)
            {
                m_disposing = true;
                TryDispose(texture_mask);
                m_disposing = false;
            }
            // 纯白色纹理
            texture_mask = Dx11Texture.FromBgraBytes(GameBase.Dx11Renderer.Device, new byte[] { 255, 255, 255, 255 }, 1, 1);
        }

        /// <summary>
        /// Runs on first initialisation and whenever the border, radius or AsssignColours requires
        /// a rebuild of every texture.
        /// </summary>
        private void ComputeAllColours()
        {
            ComputeSliderColours();
            ComputeTagColour();
            ComputeGreyColour();
            ComputeMaskColour();
        }
        #endregion

        #region 资源释放
        /// <summary>
        /// The finalizer path only calls Dispose(false), which returns immediately; GPU objects are
        /// released only through Dispose().
        /// </summary>
        ~TexturedSliderRendererDX11()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Buffers and shaders are released whether or not they were created, because TryDispose
        /// skips nulls. The grey, tag and mask textures are released inside the textures check.
        /// </summary>
        protected virtual void Dispose(bool am_disposing)
        {
            if (!am_disposing)
                return;
            // 释放DX11资源
            TryDispose(vertexShader);
            TryDispose(pixelShader);
            TryDispose(inputLayout);
            TryDispose(vertexBuffer);
            TryDispose(indexBufferQuad);
            TryDispose(indexBufferCap);
            TryDispose(constantBuffer);

            // 释放纹理
            if (textures != null)
            {
                m_disposing = true;
                foreach (var tex in textures)
                    TryDispose(tex);
                TryDispose(texture_grey);
                TryDispose(texture_tag);
                TryDispose(texture_mask);
                m_disposing = false;
            }
        }

        /// <summary>
        /// Disposes only non-null objects, so disposal works on members that were never created.
        /// </summary>
        private void TryDispose(IDisposable d)
        {
            if (d != null)
                d.Dispose();
        }
        #endregion
    }
}
