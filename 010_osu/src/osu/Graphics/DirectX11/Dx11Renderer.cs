/*
 * Batches textured 2D quads and raw triangles on the CPU and submits them through Direct3D 11 via
 * SharpDX. It also offers effect-based meshes, custom draws, offscreen render targets and
 * back-buffer readback. Sprite draws convert pixel positions to clip space with
 * clipScaleX/clipScaleY, append six vertices per quad to a fixed array, and open or extend a
 * Dx11Batch keyed by texture, blend mode and sampler mode. Flush uploads that array into one
 * dynamic vertex buffer and issues one Draw per batch. Paths that change pipeline state outside
 * the sprite path flush first and set spritePipelineDirty, so the next Flush rebinds shaders,
 * layout and buffer. A frame runs BeginFrame, then draws, then EndFrame, which flushes and
 * presents; the active target, depth view and render size are shared state that the render-target
 * and custom-draw methods swap and restore.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using osu.Configuration;
using osu.Graphics.DirectX11.MojoShader;
using osu_common.Helpers;
using SharpDX;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;
using BlendState = SharpDX.Direct3D11.BlendState;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using Color4 = SharpDX.Color4;
using DepthStencilState = SharpDX.Direct3D11.DepthStencilState;
using InputElement = SharpDX.Direct3D11.InputElement;
using PixelShader = SharpDX.Direct3D11.PixelShader;
using VertexShader = SharpDX.Direct3D11.VertexShader;
using Resource = SharpDX.Direct3D11.Resource;
using MapFlags = SharpDX.Direct3D11.MapFlags;
using Texture2D = SharpDX.Direct3D11.Texture2D;
using SamplerState = SharpDX.Direct3D11.SamplerState;
using RasterizerState = SharpDX.Direct3D11.RasterizerState;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using SpriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects;

namespace osu.Graphics.DirectX11
{
    internal sealed partial class Dx11Renderer : IDisposable
    {
        /// <summary>
        /// Bytes per Dx11Vertex: two floats of position (bytes 0-7), two of texture coordinates
        /// (8-15) and one packed colour int (16-19), matching the input layout offsets in
        /// CreateShaders.
        /// </summary>
        private const int VertexSize = 20;
        /// <summary>
        /// Capacity of both the CPU vertex array and the GPU vertex buffer: 24576 vertices is 4096
        /// quads of six vertices, the same as the batch array length, and the buffer takes 24576 *
        /// 20 = 491520 bytes.
        /// </summary>
        private const int MaxVertices = 24576;

        /// <summary>
        /// Window whose client size drives the swap-chain and depth-buffer dimensions in EnsureSize
        /// and Resize.
        /// </summary>
        private readonly Control owner;

        private Device device;
        private DeviceContext context;
        private SwapChain swapChain;
        private RenderTargetView renderTargetView;
        private VertexShader vertexShader;
        private PixelShader pixelShader;
        private InputLayout inputLayout;
        private Buffer vertexBuffer;
        private BlendState alphaBlendState;
        private BlendState additiveBlendState;
        private BlendState alphaBlendNormalAlphaState;
        private BlendState alphaBlendColorOnlyState;
        private BlendState alphaBlendAlphaOnlyState;
        private BlendState additiveOneBlendState;
        private BlendState maxOneBlendState;
        private BlendState legacySliderBorderBlendState;
        private DepthStencilState depthEnabledState;
        private DepthStencilState depthDisabledState;
        /// <summary>
        /// Blend mode, texture and sampler of the most recent sprite or raw-triangle draw; Flush
        /// takes state from each batch instead, and these are reset whenever the bound pipeline is
        /// disturbed.
        /// </summary>
        private Dx11BlendMode activeBlendMode;
        private RasterizerState rasterizerState;
        /// <summary>
        /// Scissor-enabled variant, created on first use by GetScissorRasterizerState and kept
        /// until Dispose.
        /// </summary>
        private RasterizerState scissorRasterizerState;
        private Dx11Texture activeTexture;
        private SamplerState linearSamplerState;
        private SamplerState pointSamplerState;
        private Dx11SamplerMode activeSamplerMode;
        /// <summary>
        /// Set when activeSamplerMode holds a value from an actual draw rather than the frame
        /// default.
        /// </summary>
        private bool hasActiveSamplerMode;

        /// <summary>
        /// Number of used entries in batches and vertices; both return to zero after each Flush
        /// that draws and at BeginFrame.
        /// </summary>
        private int batchCount;
        private int vertexCount;
        /// <summary>
        /// Swap-chain size in pixels; both stay zero until the first EnsureSize, and DrawTexture
        /// drops quads while either is zero.
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// Main viewport on the back buffer, each side clamped to at least 1 by SetViewport; zero
        /// means unset, and the properties below then fall back to width and height.
        /// </summary>
        private int viewportX;
        private int viewportY;
        private int viewportWidth;
        private int viewportHeight;
        private int frame;
        private MojoShader.Dx11MojoPositionTexCoordLayout mojoPositionTexCoordLayout;
        private Buffer mojoPositionTexCoordVertexBuffer;
        private Buffer mojoPositionTexCoordIndexBuffer;
        /// <summary>
        /// Element capacities of the two effect-mesh buffers; they only grow, at least doubling
        /// each time in EnsureMojoPositionTexCoordBuffers.
        /// </summary>
        private int mojoPositionTexCoordVertexCapacity;
        private int mojoPositionTexCoordIndexCapacity;
        /// <summary>
        /// Bytes per Dx11MojoPositionTexCoordVertex: four floats.
        /// </summary>
        private const int MojoPositionTexCoordVertexSize = 16;
        private MojoShader.Dx11MojoShaderContext mojoShaderContext;
        /// <summary>
        /// Set once the shader context constructor has thrown, so EnsureMojoShaderContext stops
        /// retrying for the life of this renderer.
        /// </summary>
        private bool mojoShaderContextFailed;
        /// <summary>
        /// Each batch is a contiguous vertex run drawn with one texture, blend mode and sampler
        /// mode; StartOrContinueBatch flushes when all 4096 slots are in use.
        /// </summary>
        private readonly Dx11Batch[] batches = new Dx11Batch[4096];
        private readonly Dx11Vertex[] vertices = new Dx11Vertex[MaxVertices];

        /// <summary>
        /// Delegates run at EndFrame or before a back-buffer read; DrawQueuedCustomDraws drains
        /// only the entries present when it starts.
        /// </summary>
        private readonly List<VoidDelegate> customDrawQueue = new List<VoidDelegate>();
        /// <summary>
        /// True after something has rebound the input assembler, shaders or states; the next Flush,
        /// or a scissored raw draw, rebinds the sprite pipeline before drawing.
        /// </summary>
        private bool spritePipelineDirty;
        /// <summary>
        /// Target, depth view and render size saved by BeginRenderTarget and restored by
        /// EndRenderTarget; only one level is held, so a nested BeginRenderTarget overwrites it.
        /// </summary>
        private RenderTargetView customPreviousRenderTarget;
        private int customPreviousWidth;
        private int customPreviousHeight;
        /// <summary>
        /// Pixel size of whatever is currently drawn into; it feeds RenderWidth/RenderHeight and
        /// therefore the clip scale.
        /// </summary>
        private int activeRenderWidth;
        private int activeRenderHeight;
        /// <summary>
        /// Pixel-to-clip factors, 2 / RenderWidth and 2 / RenderHeight; for a 1280-wide target, x =
        /// 640 maps to 640 * 0.0015625 - 1 = 0, the centre.
        /// </summary>
        private float clipScaleX;
        private float clipScaleY;
        /// <summary>
        /// Target and depth view that draws currently go to: the back buffer and its depth buffer
        /// after BeginFrame, or an offscreen target between BeginRenderTarget and EndRenderTarget.
        /// A null depth view means no depth buffer is bound.
        /// </summary>
        private RenderTargetView activeRenderTargetView;
        private DepthStencilView activeDepthStencilView;
        private DepthStencilView customPreviousDepthStencilView;
        /// <summary>
        /// Depth buffer paired with the back buffer, sized to width by height (at least 1x1) and
        /// rebuilt on resize.
        /// </summary>
        private Texture2D depthStencilTexture;
        private DepthStencilView depthStencilView;


        internal Device Device => device;
        internal DeviceContext Context => context;
        /// <summary>
        /// Builds the shader context on first access; returns null when the device or context is
        /// missing or the context constructor failed.
        /// </summary>
        internal MojoShader.Dx11MojoShaderContext MojoShaderContext
        {
            get
            {
                EnsureMojoShaderContext();
                return mojoShaderContext;
            }
        }
        /// <summary>
        /// Takes the first positive size from the active render size, then the viewport, then the
        /// window; with no active size and no viewport set, a 1024-wide window gives 1024.
        /// </summary>
        internal int RenderWidth => activeRenderWidth > 0 ? activeRenderWidth : (viewportWidth > 0 ? viewportWidth : width);
        internal int RenderHeight => activeRenderHeight > 0 ? activeRenderHeight : (viewportHeight > 0 ? viewportHeight : height);
        internal int ViewportX => viewportX;
        internal int ViewportY => viewportY;
        /// <summary>
        /// Viewport size, or the whole window when no viewport has been set.
        /// </summary>
        internal int ViewportWidth => viewportWidth > 0 ? viewportWidth : width;
        internal int ViewportHeight => viewportHeight > 0 ? viewportHeight : height;

        /// <summary>
        /// Builds the device resources in dependency order: views, shaders, states and buffers all
        /// return early unless the device (and, for the view, the swap chain) already exists.
        /// </summary>
        public Dx11Renderer(Control owner)
        {
            this.owner = owner ?? throw new ArgumentNullException(nameof(owner));

            CreateDeviceAndSwapChain();
            // The renderer is registered here before EnsureMojoShaderContext hands this instance
            // to the shader context constructor.
            GameBase.Dx11Renderer = this;
            EnsureMojoShaderContext();
            CreateRenderTarget();
            // width and height are still zero at this point, so the depth buffer starts at 1x1;
            // the first BeginFrame calls EnsureSize, which sees a changed size and rebuilds it at
            // window size.
            CreateDepthStencilTarget();
            CreateShaders();
            CreateStates();
            CreateBuffers();
        }

        /// <summary>
        /// Wraps swap-chain buffer 0 in a render target view, releasing any earlier view first; the
        /// using block releases only the local texture reference.
        /// </summary>
        private void CreateRenderTarget()
        {
            if (device == null || swapChain == null)
                return;

            DisposeSharpDx(ref renderTargetView);
            using (Texture2D backBuffer = Resource.FromSwapChain<Texture2D>(swapChain, 0))
                renderTargetView = new RenderTargetView(device, backBuffer);
        }

        /// <summary>
        /// Compiles the sprite shaders from inline HLSL. The vertex shader passes the position
        /// through unchanged as clip space with z 0 and w 1, so callers must convert pixels to clip
        /// space on the CPU; the pixel shader multiplies the sampled texel by the vertex colour.
        /// </summary>
        private void CreateShaders()
        {
            if (device == null)
                return;

            const string source = @"
                Texture2D Texture0 : register(t0);
                SamplerState Sampler0 : register(s0);

                struct VS_IN
                {
                    float2 Position : POSITION;
                    float2 TexCoord : TEXCOORD0;
                    float4 Color : COLOR0;
                };

                struct PS_IN
                {
                    float4 Position : SV_POSITION;
                    float2 TexCoord : TEXCOORD0;
                    float4 Color : COLOR0;
                };

                PS_IN VS(VS_IN input)
                {
                    PS_IN output;
                    output.Position = float4(input.Position.xy, 0.0f, 1.0f);
                    output.TexCoord = input.TexCoord;
                    output.Color = input.Color;
                    return output;
                }

                float4 PS(PS_IN input) : SV_Target
                {
                    return Texture0.Sample(Sampler0, input.TexCoord) * input.Color;
                }";

            using (CompilationResult vertexBytecode = ShaderBytecode.Compile(source, "VS", "vs_4_0"))
            using (CompilationResult pixelBytecode = ShaderBytecode.Compile(source, "PS", "ps_4_0"))
            {
                vertexShader = new VertexShader(device, vertexBytecode.Bytecode);
                pixelShader = new PixelShader(device, pixelBytecode.Bytecode);

                // Offsets 0, 8 and 16 mirror Dx11Vertex; COLOR reads the packed int as four
                // normalized bytes in R, G, B, A order, the byte order PackColor produces in
                // little-endian memory.
                InputElement[] elements =
                {
                    new InputElement("POSITION", 0, Format.R32G32_Float, 0, 0),
                    new InputElement("TEXCOORD", 0, Format.R32G32_Float, 8, 0),
                    new InputElement("COLOR", 0, Format.R8G8B8A8_UNorm, 16, 0)
                };

                // The layout is validated against the vertex shader's input signature, so the
                // semantic names here must match VS_IN.
                inputLayout = new InputLayout(device, ShaderSignature.GetInputSignature(vertexBytecode.Bytecode), elements);
            }
        }

        /// <summary>
        /// Recomputed whenever the render size changes; Math.Max guards a zero size, giving a
        /// factor of 2 rather than a division by zero.
        /// </summary>
        private void UpdateClipScale()
        {
            clipScaleX = 2.0f / Math.Max(1, RenderWidth);
            clipScaleY = 2.0f / Math.Max(1, RenderHeight);
        }

        /// <summary>
        /// Converts pixel coordinates with the current clip scale, so a raw vertex only fits the
        /// target and size active when it was made; y is flipped because clip space grows upward
        /// while pixels grow downward. For an 800x600 target, (0, 0) becomes (-1, 1) and (800, 600)
        /// becomes (1, -1).
        /// </summary>
        internal Dx11RawVertex CreateRawVertex(float x, float y, float u, float v, int color)
            => new Dx11RawVertex(x * clipScaleX - 1.0f, 1.0f - y * clipScaleY, u, v, color);

        /// <summary>
        /// Creates each fixed pipeline state once; draws pick among them by Dx11BlendMode and
        /// Dx11SamplerMode instead of creating states per draw.
        /// </summary>
        private void CreateStates()
        {
            if (device == null)
                return;

            // Standard alpha blending: colour = src * srcAlpha + dst * (1 - srcAlpha), and alpha =
            // srcAlpha + dstAlpha * (1 - srcAlpha).
            BlendStateDescription blend = new BlendStateDescription();
            blend.RenderTarget[0].IsBlendEnabled = true;
            blend.RenderTarget[0].SourceBlend = BlendOption.SourceAlpha;
            blend.RenderTarget[0].DestinationBlend = BlendOption.InverseSourceAlpha;
            blend.RenderTarget[0].BlendOperation = BlendOperation.Add;
            blend.RenderTarget[0].SourceAlphaBlend = BlendOption.One;
            blend.RenderTarget[0].DestinationAlphaBlend = BlendOption.InverseSourceAlpha;
            blend.RenderTarget[0].AlphaBlendOperation = BlendOperation.Add;
            blend.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
            alphaBlendState = new BlendState(device, blend);

            // Adds the source colour, weighted by its alpha, on top of the destination; alpha
            // follows the same rule as the alpha-blend state.
            BlendStateDescription additive = new BlendStateDescription();
            additive.RenderTarget[0].IsBlendEnabled = true;
            additive.RenderTarget[0].SourceBlend = BlendOption.SourceAlpha;
            additive.RenderTarget[0].DestinationBlend = BlendOption.One;
            additive.RenderTarget[0].BlendOperation = BlendOperation.Add;
            additive.RenderTarget[0].SourceAlphaBlend = BlendOption.One;
            additive.RenderTarget[0].DestinationAlphaBlend = BlendOption.InverseSourceAlpha;
            additive.RenderTarget[0].AlphaBlendOperation = BlendOperation.Add;
            additive.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
            additiveBlendState = new BlendState(device, additive);

            // Same colour rule as alpha blending, but alpha is weighted by source alpha too: alpha
            // = srcAlpha * srcAlpha + dstAlpha * (1 - srcAlpha).
            BlendStateDescription pixelAlpha = new BlendStateDescription();
            pixelAlpha.RenderTarget[0].IsBlendEnabled = true;
            pixelAlpha.RenderTarget[0].SourceBlend = BlendOption.SourceAlpha;
            pixelAlpha.RenderTarget[0].DestinationBlend = BlendOption.InverseSourceAlpha;
            pixelAlpha.RenderTarget[0].BlendOperation = BlendOperation.Add;
            pixelAlpha.RenderTarget[0].SourceAlphaBlend = BlendOption.SourceAlpha;
            pixelAlpha.RenderTarget[0].DestinationAlphaBlend = BlendOption.InverseSourceAlpha;
            pixelAlpha.RenderTarget[0].AlphaBlendOperation = BlendOperation.Add;
            pixelAlpha.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
            alphaBlendNormalAlphaState = new BlendState(device, pixelAlpha);

            // Starts from the alpha-blend description and narrows the write mask to red, green and
            // blue, leaving destination alpha untouched.
            BlendStateDescription colorOnly = blend;
            colorOnly.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.Red | ColorWriteMaskFlags.Green | ColorWriteMaskFlags.Blue;
            alphaBlendColorOnlyState = new BlendState(device, colorOnly);

            // Writes only the alpha channel, with source alpha at full weight: dstAlpha becomes
            // srcAlpha + dstAlpha * (1 - srcAlpha).
            BlendStateDescription alphaOnly = new BlendStateDescription();
            alphaOnly.RenderTarget[0].IsBlendEnabled = true;
            alphaOnly.RenderTarget[0].SourceBlend = BlendOption.One;
            alphaOnly.RenderTarget[0].DestinationBlend = BlendOption.InverseSourceAlpha;
            alphaOnly.RenderTarget[0].BlendOperation = BlendOperation.Add;
            alphaOnly.RenderTarget[0].SourceAlphaBlend = BlendOption.One;
            alphaOnly.RenderTarget[0].DestinationAlphaBlend = BlendOption.InverseSourceAlpha;
            alphaOnly.RenderTarget[0].AlphaBlendOperation = BlendOperation.Add;
            alphaOnly.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.Alpha;
            alphaBlendAlphaOnlyState = new BlendState(device, alphaOnly);

            // Plain sum of source and destination in every channel, ignoring source alpha.
            BlendStateDescription additiveOne = new BlendStateDescription();
            additiveOne.RenderTarget[0].IsBlendEnabled = true;
            additiveOne.RenderTarget[0].SourceBlend = BlendOption.One;
            additiveOne.RenderTarget[0].DestinationBlend = BlendOption.One;
            additiveOne.RenderTarget[0].BlendOperation = BlendOperation.Add;
            additiveOne.RenderTarget[0].SourceAlphaBlend = BlendOption.One;
            additiveOne.RenderTarget[0].DestinationAlphaBlend = BlendOption.One;
            additiveOne.RenderTarget[0].AlphaBlendOperation = BlendOperation.Add;
            additiveOne.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
            additiveOneBlendState = new BlendState(device, additiveOne);

            // Keeps the per-channel maximum of source and destination; the One factors leave both
            // operands unscaled.
            BlendStateDescription maxOne = new BlendStateDescription();
            maxOne.RenderTarget[0].IsBlendEnabled = true;
            maxOne.RenderTarget[0].SourceBlend = BlendOption.One;
            maxOne.RenderTarget[0].DestinationBlend = BlendOption.One;
            maxOne.RenderTarget[0].BlendOperation = BlendOperation.Maximum;
            maxOne.RenderTarget[0].SourceAlphaBlend = BlendOption.One;
            maxOne.RenderTarget[0].DestinationAlphaBlend = BlendOption.One;
            maxOne.RenderTarget[0].AlphaBlendOperation = BlendOperation.Maximum;
            maxOne.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
            maxOneBlendState = new BlendState(device, maxOne);

            // Main sprite rasterizer: no culling, so triangle winding does not matter, and no
            // depth clip or scissor.
            RasterizerStateDescription rasterizer = new RasterizerStateDescription
            {
                FillMode = FillMode.Solid,
                CullMode = CullMode.None,
                IsFrontCounterClockwise = false,
                IsDepthClipEnabled = false,
                IsScissorEnabled = false,
                IsMultisampleEnabled = false,
                IsAntialiasedLineEnabled = false
            };

            // Its options match the alpha-blend state, so LegacySliderBorder renders like
            // AlphaBlend.
            BlendStateDescription legacyBorder = new BlendStateDescription();
            legacyBorder.RenderTarget[0].IsBlendEnabled = true;
            legacyBorder.RenderTarget[0].SourceBlend = BlendOption.SourceAlpha;
            legacyBorder.RenderTarget[0].DestinationBlend = BlendOption.InverseSourceAlpha;
            legacyBorder.RenderTarget[0].BlendOperation = BlendOperation.Add;
            legacyBorder.RenderTarget[0].SourceAlphaBlend = BlendOption.One;
            legacyBorder.RenderTarget[0].DestinationAlphaBlend = BlendOption.InverseSourceAlpha;
            legacyBorder.RenderTarget[0].AlphaBlendOperation = BlendOperation.Add;
            legacyBorder.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
            legacySliderBorderBlendState = new BlendState(device, legacyBorder);

            rasterizerState = new RasterizerState(device, rasterizer);

            // Clamp addressing stops filtering at a texture edge from pulling in texels from the
            // opposite edge; a MaximumLod of float.MaxValue leaves every mip level available.
            SamplerStateDescription linear = new SamplerStateDescription
            {
                Filter = Filter.MinMagMipLinear,
                AddressU = TextureAddressMode.Clamp,
                AddressV = TextureAddressMode.Clamp,
                AddressW = TextureAddressMode.Clamp,
                ComparisonFunction = Comparison.Never,
                MinimumLod = 0,
                MaximumLod = float.MaxValue
            };
            linearSamplerState = new SamplerState(device, linear);

            // Same addressing as the linear sampler, with nearest-texel filtering.
            SamplerStateDescription point = linear;
            point.Filter = Filter.MinMagMipPoint;
            pointSamplerState = new SamplerState(device, point);

            // Depth test that passes nearer or equal fragments and writes depth; used only by
            // custom draws that request depth.
            DepthStencilStateDescription depthEnabled = new DepthStencilStateDescription
            {
                IsDepthEnabled = true,
                DepthWriteMask = DepthWriteMask.All,
                DepthComparison = Comparison.LessEqual,
                IsStencilEnabled = false
            };
            depthEnabledState = new DepthStencilState(device, depthEnabled);

            // Turns off both depth test and depth write; all sprite drawing runs under this state.
            DepthStencilStateDescription depthDisabled = new DepthStencilStateDescription
            {
                IsDepthEnabled = false,
                DepthWriteMask = DepthWriteMask.Zero,
                DepthComparison = Comparison.Always,
                IsStencilEnabled = false
            };
            depthDisabledState = new DepthStencilState(device, depthDisabled);
        }

        /// <summary>
        /// Created lazily on the first scissored draw and cached. Unlike the main rasterizer it
        /// enables depth clip as well as scissor.
        /// </summary>
        private RasterizerState GetScissorRasterizerState()
        {
            if (scissorRasterizerState != null)
                return scissorRasterizerState;

            RasterizerStateDescription description = new RasterizerStateDescription
            {
                FillMode = FillMode.Solid,
                CullMode = CullMode.None,
                IsFrontCounterClockwise = false,
                DepthBias = 0,
                DepthBiasClamp = 0,
                SlopeScaledDepthBias = 0,
                IsDepthClipEnabled = true,
                IsScissorEnabled = true,
                IsMultisampleEnabled = false,
                IsAntialiasedLineEnabled = false,
            };

            scissorRasterizerState = new RasterizerState(device, description);
            return scissorRasterizerState;
        }

        /// <summary>
        /// One dynamic, CPU-writable vertex buffer that every Flush discards and refills.
        /// </summary>
        private void CreateBuffers()
        {
            if (device == null)
                return;

            BufferDescription description = new BufferDescription
            {
                Usage = ResourceUsage.Dynamic,
                SizeInBytes = MaxVertices * VertexSize,
                BindFlags = BindFlags.VertexBuffer,
                CpuAccessFlags = CpuAccessFlags.Write,
                OptionFlags = ResourceOptionFlags.None,
                StructureByteStride = 0
            };

            vertexBuffer = new Buffer(device, description);
        }

        /// <summary>
        /// Disposes the previous depth buffer before creating one at window size; Math.Max keeps
        /// both sides at least 1, so creation never receives a zero size.
        /// </summary>
        private void CreateDepthStencilTarget()
        {
            if (device == null)
                return;

            DisposeSharpDx(ref depthStencilView);
            DisposeSharpDx(ref depthStencilTexture);

            Texture2DDescription description = new Texture2DDescription
            {
                Width = Math.Max(1, width),
                Height = Math.Max(1, height),
                MipLevels = 1,
                ArraySize = 1,
                Format = Format.D24_UNorm_S8_UInt,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.DepthStencil,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            };

            depthStencilTexture = new Texture2D(device, description);
            depthStencilView = new DepthStencilView(device, depthStencilTexture);
        }

        /// <summary>
        /// Clears depth to the far value 1.0 on whichever depth view is active; does nothing when
        /// the active target has none.
        /// </summary>
        internal void ClearActiveDepth()
        {
            if (context == null || activeDepthStencilView == null)
                return;

            context.ClearDepthStencilView(activeDepthStencilView, DepthStencilClearFlags.Depth, 1.0f, 0);
        }


        /// <summary>
        /// Ignores zero-sized client areas, such as a minimized window, so the swap chain is never
        /// resized to a degenerate size.
        /// </summary>
        public void Resize()
        {
            if (swapChain == null || owner.ClientSize.Width <= 0 || owner.ClientSize.Height <= 0)
                return;

            EnsureSize();
        }

        /// <summary>
        /// Rebuilds size-dependent resources only when the client size changed. Targets are unbound
        /// and the back-buffer view released before ResizeBuffers because Direct3D 11 refuses to
        /// resize while back-buffer references are outstanding. Afterward the view and depth buffer
        /// are recreated and the viewport reset to the full window, dropping any custom viewport.
        /// </summary>
        private void EnsureSize()
        {
            int newWidth = Math.Max(1, owner.ClientSize.Width);
            int newHeight = Math.Max(1, owner.ClientSize.Height);

            if (newWidth == width && newHeight == height)
                return;

            width = newWidth;
            height = newHeight;

            if (context != null)
                context.OutputMerger.SetTargets((DepthStencilView)null, (RenderTargetView)null);

            DisposeSharpDx(ref renderTargetView);
            DisposeSharpDx(ref depthStencilView);
            DisposeSharpDx(ref depthStencilTexture);

            swapChain.ResizeBuffers(1, width, height, Format.R8G8B8A8_UNorm, SwapChainFlags.None);
            CreateRenderTarget();
            CreateDepthStencilTarget();
            ResetViewport();
        }

        internal void ResetViewport()
        {
            SetViewport(0, 0, width, height);
        }

        /// <summary>
        /// The parameters shadow the fields, hence the this. prefixes. The clip scale follows
        /// RenderWidth/RenderHeight, which prefer the active render size when one is set, so the
        /// new viewport size only drives the scale when there is no active size.
        /// </summary>
        internal void SetViewport(int x, int y, int viewportWidth, int viewportHeight)
        {
            viewportX = x;
            viewportY = y;
            this.viewportWidth = Math.Max(1, viewportWidth);
            this.viewportHeight = Math.Max(1, viewportHeight);
            UpdateClipScale();

            if (context != null)
                context.Rasterizer.SetViewport(viewportX, viewportY, this.viewportWidth, this.viewportHeight);
        }

        /// <summary>
        /// Rebinds the stored main viewport without changing it or the clip scale; used when
        /// drawing returns to the back buffer.
        /// </summary>
        private void ApplyMainViewport()
        {
            if (context != null)
                context.Rasterizer.SetViewport(viewportX, viewportY, ViewportWidth, ViewportHeight);
        }


        /// <summary>
        /// Starts a frame: returns unless each core resource exists, resizes if needed, clears the
        /// back buffer to opaque black and depth to 1.0, resets batching state, and binds the
        /// sprite pipeline with alpha blending and no depth test.
        /// </summary>
        internal void BeginFrame()
        {
            if (device == null || context == null || swapChain == null || renderTargetView == null || vertexBuffer == null)
                return;

            EnsureSize();

            activeRenderWidth = width;
            activeRenderHeight = height;

            vertexCount = 0;
            batchCount = 0;
            activeTexture = null;
            hasActiveSamplerMode = false;
            activeBlendMode = Dx11BlendMode.AlphaBlend;
            activeSamplerMode = Dx11SamplerMode.Linear;

            context.OutputMerger.SetTargets(depthStencilView, renderTargetView);
            context.ClearRenderTargetView(renderTargetView, new Color4(0, 0, 0, 1));
            if (depthStencilView != null)
                context.ClearDepthStencilView(depthStencilView, DepthStencilClearFlags.Depth, 1.0f, 0);
            context.Rasterizer.State = rasterizerState;
            ApplyMainViewport();

            // From here the back buffer is the active target and the render size is the viewport
            // size, so the clip scale maps pixel coordinates onto the viewport rather than the
            // whole window.
            activeRenderTargetView = renderTargetView;
            activeRenderWidth = ViewportWidth;
            activeRenderHeight = ViewportHeight;
            activeDepthStencilView = depthStencilView;

            context.OutputMerger.SetDepthStencilState(depthDisabledState);
            context.OutputMerger.SetBlendState(alphaBlendState);

            UpdateClipScale();

            BindSpritePipeline(true);
        }

        /// <summary>
        /// Flushes pending sprites, runs and flushes any queued custom draws so they land above the
        /// sprites, then presents with a sync interval of 1 when VSync is on and 0 otherwise.
        /// </summary>
        internal void EndFrame()
        {
            if (swapChain == null)
                return;

            Flush();

            if (customDrawQueue.Count > 0)
            {
                DrawQueuedCustomDraws();
                Flush();
            }

            int syncInterval = ConfigManager.VSync ? 1 : 0;
            swapChain.Present(syncInterval, PresentFlags.None);
        }

        /// <summary>
        /// Each overload fills in one more default in turn: opaque white, alpha blending, linear
        /// sampling.
        /// </summary>
        internal void DrawTexture(Dx11Texture texture, float x, float y, float w, float h)
        {
            DrawTexture(texture, x, y, w, h, PackColor(255, 255, 255, 255));
        }

        internal void DrawTexture(Dx11Texture texture, float x, float y, float w, float h, int color)
        {
            DrawTexture(texture, x, y, w, h, color, Dx11BlendMode.AlphaBlend);
        }

        internal void DrawTexture(Dx11Texture texture, float x, float y, float w, float h, int color, Dx11BlendMode blendMode)
        {
            DrawTexture(texture, x, y, w, h, color, blendMode, Dx11SamplerMode.Linear);
        }

        /// <summary>
        /// Converts a target width and height into a scale over the full texture: a 64x32 texture
        /// drawn at 128x32 gets scale (2, 1).
        /// </summary>
        internal void DrawTexture(Dx11Texture texture, float x, float y, float w, float h, int color, Dx11BlendMode blendMode, Dx11SamplerMode samplerMode)
        {
            if (texture.Width <= 0 || texture.Height <= 0)
                return;

            Rectangle source = new Rectangle(0, 0, texture.Width, texture.Height);
            Vector2 scale = new Vector2(w / source.Width, h / source.Height);
            DrawTexture(
                texture,
                new Microsoft.Xna.Framework.Vector2(x, y),
                source,
                color,
                0f,
                Microsoft.Xna.Framework.Vector2.Zero,
                scale,
                SpriteEffects.None,
                blendMode,
                samplerMode);
        }

        internal void DrawTexture(Dx11Texture texture, Microsoft.Xna.Framework.Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Microsoft.Xna.Framework.Vector2 origin, Microsoft.Xna.Framework.Vector2 scale, SpriteEffects effects, Dx11BlendMode blendMode, Dx11SamplerMode samplerMode)
        {
            DrawTexture(texture, position, sourceRectangle, PackColor(color), rotation, origin, scale, effects, blendMode, samplerMode);
        }

        /// <summary>
        /// Appends one quad, as two triangles, to the current batch; nothing reaches the GPU until
        /// Flush. Quads are dropped while the window size is zero, when the texture has no view or
        /// no size, or when the source rectangle is empty.
        /// </summary>
        internal void DrawTexture(Dx11Texture texture, Microsoft.Xna.Framework.Vector2 position, Rectangle? sourceRectangle, int color, float rotation, Microsoft.Xna.Framework.Vector2 origin, Microsoft.Xna.Framework.Vector2 scale, SpriteEffects effects, Dx11BlendMode blendMode, Dx11SamplerMode samplerMode)
        {
            if (width <= 0 || height <= 0 || texture == null || texture.View == null || texture.Width <= 0 || texture.Height <= 0)
                return;

            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            if (source.Width <= 0 || source.Height <= 0)
                return;

            // Flushes when six more vertices would overflow the array; if the flush could not
            // drain it, the quad is dropped rather than written past the end.
            if (vertexCount + 6 > vertices.Length)
                Flush();

            if (vertexCount + 6 > vertices.Length)
                return;

            // May open a new batch, which flushes when every batch slot is taken, so the capacity
            // guard is repeated below.
            StartOrContinueBatch(texture, blendMode, samplerMode);

            if (vertexCount + 6 > vertices.Length)
                Flush();

            if (vertexCount + 6 > vertices.Length)
                return;

            activeTexture = texture;
            activeBlendMode = blendMode;
            activeSamplerMode = samplerMode;
            hasActiveSamplerMode = true;

            // Texture coordinates are the source rectangle over the texture size: in a
            // 256-pixel-wide texture, a source from x 64 to 128 gives u from 0.25 to 0.5.
            float u0 = (float)source.Left / texture.Width;
            float v0 = (float)source.Top / texture.Height;
            float u1 = (float)source.Right / texture.Width;
            float v1 = (float)source.Bottom / texture.Height;

            // Flips swap texture coordinates, so the geometry and origin stay unchanged.
            if ((effects & SpriteEffects.FlipHorizontally) != 0)
                Swap(ref u0, ref u1);
            if ((effects & SpriteEffects.FlipVertically) != 0)
                Swap(ref v0, ref v1);

            // Quad corners relative to position: the origin, in source pixels, is the pivot, and
            // each side is scaled. With a 64-wide source, origin x 32 and scale 1, left is -32 and
            // right is 32.
            float left = -origin.X * scale.X;
            float top = -origin.Y * scale.Y;
            float right = (source.Width - origin.X) * scale.X;
            float bottom = (source.Height - origin.Y) * scale.Y;

            int start = vertexCount;

            // Without rotation the corners are simply offset, skipping the trigonometry in
            // AddVertex; both paths emit the same triangle order.
            if (rotation == 0f)
            {
                float lx = position.X + left;
                float ty = position.Y + top;
                float rx = position.X + right;
                float by = position.Y + bottom;

                // Triangles are top-left, top-right, bottom-left and then bottom-left, top-right,
                // bottom-right; culling is off, so their winding is not relied on.
                vertices[vertexCount++] = new Dx11Vertex(lx * clipScaleX - 1f, 1f - ty * clipScaleY, u0, v0, color);
                vertices[vertexCount++] = new Dx11Vertex(rx * clipScaleX - 1f, 1f - ty * clipScaleY, u1, v0, color);
                vertices[vertexCount++] = new Dx11Vertex(lx * clipScaleX - 1f, 1f - by * clipScaleY, u0, v1, color);
                vertices[vertexCount++] = new Dx11Vertex(lx * clipScaleX - 1f, 1f - by * clipScaleY, u0, v1, color);
                vertices[vertexCount++] = new Dx11Vertex(rx * clipScaleX - 1f, 1f - ty * clipScaleY, u1, v0, color);
                vertices[vertexCount++] = new Dx11Vertex(rx * clipScaleX - 1f, 1f - by * clipScaleY, u1, v1, color);
            }
            else
            {
                float cos = (float)Math.Cos(rotation);
                float sin = (float)Math.Sin(rotation);

                AddVertex(position, left, top, cos, sin, u0, v0, color);
                AddVertex(position, right, top, cos, sin, u1, v0, color);
                AddVertex(position, left, bottom, cos, sin, u0, v1, color);

                AddVertex(position, left, bottom, cos, sin, u0, v1, color);
                AddVertex(position, right, top, cos, sin, u1, v0, color);
                AddVertex(position, right, bottom, cos, sin, u1, v1, color);
            }

            // StartOrContinueBatch leaves batchCount at least 1, so the last batch absorbs the
            // vertices just written.
            batches[batchCount - 1].VertexCount += vertexCount - start;
        }

        /// <summary>
        /// Rotates a local corner about position with the standard 2D rotation; because y grows
        /// downward, a positive angle turns the sprite clockwise on screen. For rotation pi/2,
        /// local (10, 0) lands at position + (0, 10).
        /// </summary>
        private void AddVertex(Microsoft.Xna.Framework.Vector2 position, float localX, float localY, float cos, float sin, float u, float v, int color)
        {
            float rotatedX = localX * cos - localY * sin;
            float rotatedY = localX * sin + localY * cos;
            float x = position.X + rotatedX;
            float y = position.Y + rotatedY;

            vertices[vertexCount++] = new Dx11Vertex(x * clipScaleX - 1f, 1f - y * clipScaleY, u, v, color);
        }

        private static void Swap(ref float a, ref float b)
        {
            float temp = a;
            a = b;
            b = temp;
        }

        internal static int PackColor(Color color)
            => PackColor(color.R, color.G, color.B, color.A);

        /// <summary>
        /// Packs the bytes so they sit in memory as R, G, B, A, matching the R8G8B8A8_UNorm input
        /// element. For (255, 0, 0, 128) the result is 0x800000FF, negative as an int because alpha
        /// sets the top bit.
        /// </summary>
        internal static int PackColor(byte r, byte g, byte b, byte a)
            => r | (g << 8) | (b << 16) | (a << 24);

        /// <summary>
        /// Extends the last batch only when texture, blend mode and sampler mode all match and that
        /// batch ends exactly at the current vertex count, so runs stay contiguous. Otherwise it
        /// opens a new batch at vertexCount with zero vertices. When all 4096 slots are used it
        /// flushes and zeroes both counters, even if the flush returned early.
        /// </summary>
        private void StartOrContinueBatch(Dx11Texture texture, Dx11BlendMode blendMode, Dx11SamplerMode samplerMode)
        {
            if (batchCount > 0)
            {
                Dx11Batch previous = batches[batchCount - 1];
                if (previous.Texture == texture && previous.BlendMode == blendMode && previous.SamplerMode == samplerMode && previous.StartVertex + previous.VertexCount == vertexCount)
                    return;
            }

            if (batchCount >= batches.Length)
            {
                Flush();
                batchCount = 0;
                vertexCount = 0;
            }

            batches[batchCount].Texture = texture;
            batches[batchCount].BlendMode = blendMode;
            batches[batchCount].SamplerMode = samplerMode;
            batches[batchCount].StartVertex = vertexCount;
            batches[batchCount].VertexCount = 0;
            batchCount++;
        }

        /// <summary>
        /// Maps each blend mode to its prebuilt state. Opaque returns null, which Direct3D 11
        /// treats as the default state with blending off; AlphaBlend and any unlisted mode fall
        /// through to alpha blending.
        /// </summary>
        private BlendState GetBlendState(Dx11BlendMode blendMode)
        {
            if (blendMode == Dx11BlendMode.Opaque)
                return null;

            if (blendMode == Dx11BlendMode.Additive)
                return additiveBlendState;

            if (blendMode == Dx11BlendMode.AdditiveOne)
                return additiveOneBlendState;

            if (blendMode == Dx11BlendMode.AlphaBlendNormalAlpha)
                return alphaBlendNormalAlphaState;

            if (blendMode == Dx11BlendMode.AlphaBlendColorOnly)
                return alphaBlendColorOnlyState;

            if (blendMode == Dx11BlendMode.AlphaBlendAlphaOnly)
                return alphaBlendAlphaOnlyState;

            if (blendMode == Dx11BlendMode.MaxOne)
                return maxOneBlendState;

            if (blendMode == Dx11BlendMode.LegacySliderBorder)
                return legacySliderBorderBlendState;

            return alphaBlendState;
        }

        internal void FlushSprites() => Flush();

        /// <summary>
        /// Uploads the vertex array in one map and issues one Draw per batch. WriteDiscard hands
        /// back fresh memory, so the GPU can still read the previous upload. State changes only
        /// when it differs from the previous batch, and the has flags force all three bindings on
        /// the first batch whatever the starting values.
        /// </summary>
        private void Flush()
        {
            if (context == null || vertexBuffer == null || vertexCount == 0 || batchCount == 0)
                return;

            // Rebinds layout, shaders, vertex buffer and rasterizer after a custom draw,
            // render-target switch or effect draw has replaced them.
            if (spritePipelineDirty)
                BindSpritePipeline();

            DataBox dataBox = context.MapSubresource(vertexBuffer, 0, MapMode.WriteDiscard, MapFlags.None);
            Utilities.Write(dataBox.DataPointer, vertices, 0, vertexCount);
            context.UnmapSubresource(vertexBuffer, 0);

            Dx11Texture currentTexture = null;
            Dx11BlendMode currentBlendMode = activeBlendMode;
            Dx11SamplerMode currentSamplerMode = activeSamplerMode;
            bool hasTexture = false;
            bool hasBlendMode = false;
            bool hasSamplerMode = false;

            for (int i = 0; i < batchCount; i++)
            {
                Dx11Batch batch = batches[i];

                if (!hasBlendMode || currentBlendMode != batch.BlendMode)
                {
                    context.OutputMerger.SetBlendState(GetBlendState(batch.BlendMode));
                    currentBlendMode = batch.BlendMode;
                    hasBlendMode = true;
                }

                if (!hasTexture || currentTexture != batch.Texture)
                {
                    context.PixelShader.SetShaderResource(0, batch.Texture.View);
                    currentTexture = batch.Texture;
                    hasTexture = true;
                }

                if (!hasSamplerMode || currentSamplerMode != batch.SamplerMode)
                {
                    SamplerState sampler = batch.SamplerMode == Dx11SamplerMode.Point ? pointSamplerState : linearSamplerState;
                    context.PixelShader.SetSampler(0, sampler);
                    currentSamplerMode = batch.SamplerMode;
                    hasSamplerMode = true;
                }

                // Draw takes the vertex count first, then the batch's start index in the shared
                // buffer.
                context.Draw(batch.VertexCount, batch.StartVertex);
            }

            vertexCount = 0;
            batchCount = 0;
            activeTexture = null;
            hasActiveSamplerMode = false;
        }

        /// <summary>
        /// Binds what the sprite path relies on: the 20-byte vertex layout, triangle-list topology,
        /// the shared vertex buffer, both sprite shaders and disabled depth. Passing
        /// resetRasterizer as false keeps the rasterizer state already bound, which the scissored
        /// raw draw needs.
        /// </summary>
        private void BindSpritePipeline(bool resetRasterizer = true)
        {
            if (context == null || vertexBuffer == null)
                return;

            context.InputAssembler.InputLayout = inputLayout;
            context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
            context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(vertexBuffer, VertexSize, 0));

            context.VertexShader.Set(vertexShader);
            context.PixelShader.Set(pixelShader);
            context.OutputMerger.SetDepthStencilState(depthDisabledState);

            if (resetRasterizer)
                context.Rasterizer.State = rasterizerState;

            spritePipelineDirty = false;
        }

        /// <summary>
        /// Grows each effect-mesh buffer to hold at least the requested count, to no less than 64
        /// vertices or 96 indices, and to at least double the old capacity. Capacity 0 asked for 10
        /// vertices gives 64; a later request for 100 gives max(100, 128) = 128. Returns false
        /// without a device or for a non-positive count.
        /// </summary>
        private bool EnsureMojoPositionTexCoordBuffers(int vertexCount, int indexCount)
        {
            if (device == null)
                return false;

            if (vertexCount <= 0 || indexCount <= 0)
                return false;

            if (mojoPositionTexCoordVertexBuffer == null || mojoPositionTexCoordVertexCapacity < vertexCount)
            {
                DisposeSharpDx(ref mojoPositionTexCoordVertexBuffer);
                mojoPositionTexCoordVertexCapacity = Math.Max(vertexCount, Math.Max(64, mojoPositionTexCoordVertexCapacity * 2));

                BufferDescription vertexDescription = new BufferDescription
                {
                    SizeInBytes = mojoPositionTexCoordVertexCapacity * MojoPositionTexCoordVertexSize,
                    Usage = ResourceUsage.Dynamic,
                    BindFlags = BindFlags.VertexBuffer,
                    CpuAccessFlags = CpuAccessFlags.Write,
                    OptionFlags = ResourceOptionFlags.None,
                    StructureByteStride = 0
                };

                mojoPositionTexCoordVertexBuffer = new Buffer(device, vertexDescription);
            }

            if (mojoPositionTexCoordIndexBuffer == null || mojoPositionTexCoordIndexCapacity < indexCount)
            {
                DisposeSharpDx(ref mojoPositionTexCoordIndexBuffer);
                mojoPositionTexCoordIndexCapacity = Math.Max(indexCount, Math.Max(96, mojoPositionTexCoordIndexCapacity * 2));

                // Indices take two bytes each, matching the R16_UInt index format bound when
                // drawing.
                BufferDescription indexDescription = new BufferDescription
                {
                    SizeInBytes = mojoPositionTexCoordIndexCapacity * sizeof(short),
                    Usage = ResourceUsage.Dynamic,
                    BindFlags = BindFlags.IndexBuffer,
                    CpuAccessFlags = CpuAccessFlags.Write,
                    OptionFlags = ResourceOptionFlags.None,
                    StructureByteStride = 0
                };

                mojoPositionTexCoordIndexBuffer = new Buffer(device, indexDescription);
            }

            return true;
        }

        /// <summary>
        /// Draws an indexed triangle mesh through a MojoShader effect. Pending sprites are flushed
        /// first so they end up beneath the mesh, and the vertices and indices are copied into the
        /// growable buffers. Pass 0 of the effect then supplies the shaders. Only Additive selects
        /// additive blending; every other mode draws with alpha blending. Afterward the sprite
        /// pipeline is marked dirty because layout, buffers and shaders were replaced.
        /// </summary>
        internal void DrawMojoPositionTexCoord(
            MojoShader.Dx11MojoEffect effect,
            MojoShader.Dx11MojoPositionTexCoordLayout layout,
            Dx11MojoPositionTexCoordVertex[] vertices,
            short[] indices,
            Dx11BlendMode blendMode)
        {
            // Reads the field rather than calling EnsureMojoShaderContext, so nothing is drawn
            // unless the context already exists.
            if (device == null || context == null || renderTargetView == null || mojoShaderContext == null)
                return;

            if (effect == null || layout == null || vertices == null || indices == null)
                return;

            if (vertices.Length == 0 || indices.Length == 0)
                return;

            Flush();

            if (!EnsureMojoPositionTexCoordBuffers(vertices.Length, indices.Length))
                return;

            DataStream vertexData;
            // Each upload unmaps in finally, so the buffer is not left mapped if the write throws.
            context.MapSubresource(mojoPositionTexCoordVertexBuffer, MapMode.WriteDiscard, MapFlags.None, out vertexData);
            try
            {
                vertexData.WriteRange(vertices, 0, vertices.Length);
            }
            finally
            {
                context.UnmapSubresource(mojoPositionTexCoordVertexBuffer, 0);
                vertexData.Dispose();
            }

            DataStream indexData;
            context.MapSubresource(mojoPositionTexCoordIndexBuffer, MapMode.WriteDiscard, MapFlags.None, out indexData);
            try
            {
                indexData.WriteRange(indices, 0, indices.Length);
            }
            finally
            {
                context.UnmapSubresource(mojoPositionTexCoordIndexBuffer, 0);
                indexData.Dispose();
            }

            // Begin reports the pass count; with none, End still runs to balance Begin.
            if (effect.Begin() <= 0)
            {
                effect.End();
                return;
            }

            // passBegun keeps EndPass from running when BeginPass itself threw; End runs in every
            // case, including the early return below.
            bool passBegun = false;
            try
            {
                effect.BeginPass(0);
                passBegun = true;
                effect.Commit();
                mojoShaderContext.ApplyCurrentShadersForPositionTexCoordLayout();

                // Draws into the offscreen target if one is active, otherwise into the back
                // buffer.
                RenderTargetView renderTarget = activeRenderTargetView ?? renderTargetView;
                if (renderTarget == null)
                    return;

                // Binds only the colour target, so no depth buffer is attached during the mesh
                // draw.
                context.OutputMerger.SetTargets(renderTarget);
                context.OutputMerger.SetBlendState(blendMode == Dx11BlendMode.Additive ? additiveBlendState : alphaBlendState);
                context.Rasterizer.State = rasterizerState;

                // The back buffer uses the stored main viewport; an offscreen target is covered in
                // full.
                if (renderTarget == renderTargetView)
                    ApplyMainViewport();
                else
                    context.Rasterizer.SetViewport(0, 0, RenderWidth, RenderHeight);

                context.InputAssembler.InputLayout = layout.InputLayout;
                context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
                context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(mojoPositionTexCoordVertexBuffer, MojoPositionTexCoordVertexSize, 0));
                context.InputAssembler.SetIndexBuffer(mojoPositionTexCoordIndexBuffer, Format.R16_UInt, 0);
                context.DrawIndexed(indices.Length, 0, 0);

                spritePipelineDirty = true;
                activeTexture = null;
                hasActiveSamplerMode = false;
            }
            finally
            {
                if (passBegun)
                    effect.EndPass();

                effect.End();
            }
        }

        internal bool EnsureMojoShaderContext()
        {
            if (mojoShaderContext != null)
                return true;

            if (mojoShaderContextFailed)
                return false;

            if (device == null || context == null)
                return false;

            try
            {
                mojoShaderContext = new MojoShader.Dx11MojoShaderContext(this);
                return true;
            }
            catch (Exception)
            {
                mojoShaderContextFailed = true;
                mojoShaderContext = null;
                return false;
            }
        }

        /// <summary>
        /// Prepares the context for caller-issued draws into the active target. It flushes sprites,
        /// binds the blend state for the mode and, when useDepth is set, the active depth view with
        /// depth testing. Pair it with EndCustomDraw, which marks the sprite pipeline for
        /// rebinding.
        /// </summary>
        internal void BeginCustomDraw(Dx11BlendMode blendMode, bool useDepth)
        {
            if (context == null)
                return;

            RenderTargetView target = activeRenderTargetView ?? renderTargetView;
            if (target == null)
                return;

            BlendState blend = GetBlendState(blendMode);

            Flush();
            context.OutputMerger.SetTargets(useDepth ? activeDepthStencilView : null, target);
            context.OutputMerger.SetBlendState(blend);
            context.OutputMerger.SetDepthStencilState(useDepth ? depthEnabledState : depthDisabledState);
            context.Rasterizer.State = rasterizerState;

            // Only the back buffer uses the stored viewport; an offscreen target gets a viewport
            // of RenderWidth by RenderHeight.
            if (activeRenderTargetView == renderTargetView || activeRenderTargetView == null)
                ApplyMainViewport();
            else
                context.Rasterizer.SetViewport(0, 0, RenderWidth, RenderHeight);
        }

        /// <summary>
        /// Same as the overload above without depth: no depth view is bound and depth testing stays
        /// off.
        /// </summary>
        internal void BeginCustomDraw(Dx11BlendMode blendMode)
        {
            if (context == null)
                return;

            RenderTargetView target = activeRenderTargetView ?? renderTargetView;
            if (target == null)
                return;

            BlendState blend = GetBlendState(blendMode);

            Flush();
            context.OutputMerger.SetTargets(target);
            context.OutputMerger.SetBlendState(blend);
            context.OutputMerger.SetDepthStencilState(depthDisabledState);
            context.Rasterizer.State = rasterizerState;

            if (activeRenderTargetView == renderTargetView || activeRenderTargetView == null)
                ApplyMainViewport();
            else
                context.Rasterizer.SetViewport(0, 0, RenderWidth, RenderHeight);
        }

        /// <summary>
        /// Appends caller-built triangles whose positions are already in clip space, such as those
        /// from CreateRawVertex; count should be a multiple of three for a triangle list. count is
        /// clamped to the array length.
        /// </summary>
        internal void DrawRawTriangles(Dx11Texture texture, Dx11RawVertex[] rawVertices, int count, Dx11BlendMode blendMode, Dx11SamplerMode samplerMode)
        {
            if (texture == null || texture.View == null || texture.Width <= 0 || texture.Height <= 0)
                return;

            if (rawVertices == null || count <= 0)
                return;

            if (count > rawVertices.Length)
                count = rawVertices.Length;

            // Flushes when the new vertices would overflow the array; the second test also rejects
            // a count larger than the whole array, dropping the call.
            if (vertexCount + count > vertices.Length)
                Flush();

            if (count > vertices.Length || vertexCount + count > vertices.Length)
                return;

            StartOrContinueBatch(texture, blendMode, samplerMode);

            int start = vertexCount;

            for (int i = 0; i < count; i++)
                AddRawVertex(rawVertices[i]);

            batches[batchCount - 1].VertexCount += vertexCount - start;

            activeTexture = texture;
            activeBlendMode = blendMode;
            activeSamplerMode = samplerMode;
            hasActiveSamplerMode = true;
        }

        /// <summary>
        /// Draws raw triangles clipped to a pixel rectangle in the current target; with no
        /// rectangle it defers to the batched overload. Otherwise it flushes so earlier batches are
        /// not clipped, draws these triangles as their own batch under the scissor state, flushes
        /// again and restores the main rasterizer. The five-argument calls here bind to the
        /// overload above, which C# prefers over one needing a default argument, so they do not
        /// recurse.
        /// </summary>
        internal void DrawRawTriangles(Dx11Texture texture, Dx11RawVertex[] rawVertices, int count, Dx11BlendMode blendMode, Dx11SamplerMode samplerMode, Rectangle? scissorRectangle = null)
        {
            if (scissorRectangle == null)
            {
                DrawRawTriangles(texture, rawVertices, count, blendMode, samplerMode);
                return;
            }

            if (context == null || vertexBuffer == null)
                return;

            Rectangle scissor = scissorRectangle.Value;
            if (scissor.Width <= 0 || scissor.Height <= 0)
                return;

            Flush();

            // Rebinding here with resetRasterizer false also clears spritePipelineDirty, so the
            // Flush below does not rebind and replace the scissor rasterizer set next.
            if (spritePipelineDirty)
                BindSpritePipeline(false);

            context.OutputMerger.SetBlendState(GetBlendState(blendMode));
            context.OutputMerger.SetDepthStencilState(depthDisabledState);
            context.Rasterizer.State = GetScissorRasterizerState();
            // SharpDX takes the left, top, right and bottom edges here, not a width and height.
            context.Rasterizer.SetScissorRectangle(scissor.Left, scissor.Top, scissor.Right, scissor.Bottom);

            DrawRawTriangles(texture, rawVertices, count, blendMode, samplerMode);
            Flush();

            context.Rasterizer.State = rasterizerState;
            // The next sprite Flush rebinds the pipeline, restoring whatever this path changed.
            spritePipelineDirty = true;
        }

        /// <summary>
        /// Copies a raw vertex unchanged; unlike DrawTexture, no clip-space conversion is applied.
        /// </summary>
        private void AddRawVertex(Dx11RawVertex v)
        {
            vertices[vertexCount++] = new Dx11Vertex(v.X, v.Y, v.U, v.V, v.Color);
        }

        internal void EndCustomDraw()
        {
            // Custom 3D draws may change output merger/rasterizer state and texture bindings.
            spritePipelineDirty = true;
            activeTexture = null;
            hasActiveSamplerMode = false;

            if (context != null)
            {
                // Restores the states BeginFrame sets: no depth test, alpha blending, the main
                // rasterizer, and a viewport matching the active target.
                context.OutputMerger.SetDepthStencilState(depthDisabledState);
                context.OutputMerger.SetBlendState(alphaBlendState);
                context.Rasterizer.State = rasterizerState;

                if (activeRenderTargetView == renderTargetView || activeRenderTargetView == null)
                    ApplyMainViewport();
                else
                    context.Rasterizer.SetViewport(0, 0, RenderWidth, RenderHeight);
            }
        }

        /// <summary>
        /// Snapshots the count so delegates added while running wait for the next call; only the
        /// entries that ran are removed.
        /// </summary>
        private void DrawQueuedCustomDraws()
        {
            if (customDrawQueue.Count == 0)
                return;

            int count = customDrawQueue.Count;
            for (int i = 0; i < count; i++)
                customDrawQueue[i].Invoke();

            customDrawQueue.RemoveRange(0, count);
        }

        /// <summary>
        /// Runs the delegate at once, after flushing so earlier sprites land beneath whatever it
        /// draws. It then marks the sprite pipeline for rebinding, since the delegate may have
        /// changed any state.
        /// </summary>
        internal void QueueCustomDraw(VoidDelegate draw)
        {
            if (draw == null)
                return;

            Flush();
            draw.Invoke();
            spritePipelineDirty = true;
            activeTexture = null;
            hasActiveSamplerMode = false;
        }

        /// <summary>
        /// Returns null when no device exists; the parameters shadow the swap-chain size fields.
        /// </summary>
        internal Dx11RenderTarget2D CreateRenderTargetTexture(int width, int height)
        {
            if (device == null)
                return null;

            return new Dx11RenderTarget2D(device, width, height);
        }

        /// <summary>
        /// Redirects drawing into an offscreen target. It flushes what was drawn so far, saves the
        /// current target, binds the new one with its depth view, and clears colour to transparent
        /// black and depth to 1.0. The clip scale is set from the target size, so pixel coordinates
        /// map onto the target rather than the window: for a 512x256 target, clipScaleX becomes 2 /
        /// 512.
        /// </summary>
        internal void BeginRenderTarget(Dx11RenderTarget2D target)
        {
            if (context == null || target == null || target.RenderTargetView == null)
                return;

            Flush();

            customPreviousRenderTarget = activeRenderTargetView ?? renderTargetView;
            customPreviousDepthStencilView = activeDepthStencilView;
            customPreviousWidth = RenderWidth;
            customPreviousHeight = RenderHeight;

            activeRenderTargetView = target.RenderTargetView;
            activeDepthStencilView = target.DepthStencilView;
            activeRenderWidth = target.Width;
            activeRenderHeight = target.Height;
            UpdateClipScale();

            context.OutputMerger.SetTargets(activeDepthStencilView, activeRenderTargetView);
            context.ClearRenderTargetView(activeRenderTargetView, new Color4(0, 0, 0, 0));
            if (activeDepthStencilView != null)
                context.ClearDepthStencilView(activeDepthStencilView, DepthStencilClearFlags.Depth, 1.0f, 0);
            context.Rasterizer.State = rasterizerState;
            context.Rasterizer.SetViewport(0, 0, target.Width, target.Height);

            activeTexture = null;
            hasActiveSamplerMode = false;
            spritePipelineDirty = true;
        }

        /// <summary>
        /// Flushes what was drawn into the offscreen target, then restores the saved target, depth
        /// view and size, falling back to the back buffer and window size when nothing was saved.
        /// Finally it clears the saved slot.
        /// </summary>
        internal void EndRenderTarget()
        {
            if (context == null)
                return;

            Flush();

            activeRenderTargetView = customPreviousRenderTarget ?? renderTargetView;
            activeDepthStencilView = customPreviousDepthStencilView;
            activeRenderWidth = customPreviousWidth > 0 ? customPreviousWidth : width;
            activeRenderHeight = customPreviousHeight > 0 ? customPreviousHeight : height;
            UpdateClipScale();

            if (activeRenderTargetView != null)
                context.OutputMerger.SetTargets(activeDepthStencilView, activeRenderTargetView);

            if (activeRenderTargetView == renderTargetView)
                ApplyMainViewport();
            else
                context.Rasterizer.SetViewport(0, 0, activeRenderWidth, activeRenderHeight);

            customPreviousRenderTarget = null;
            customPreviousWidth = 0;
            customPreviousHeight = 0;
            customPreviousDepthStencilView = null;
            activeTexture = null;
            hasActiveSamplerMode = false;
            spritePipelineDirty = true;
        }

        /// <summary>
        /// Copies the viewport region of the back buffer into a tightly packed BGRA byte array.
        /// Pending sprites and queued custom draws are rendered first, so the capture matches what
        /// would be presented. The region is clamped into the texture: for a 1920x1080 buffer with
        /// a viewport at x 160 and 1600 wide, x stays 160 and copyWidth is min(1600, 1760) = 1600.
        /// </summary>
        internal bool CaptureBackBufferBgra(out byte[] pixelsBgra, out int captureWidth, out int captureHeight)
        {
            pixelsBgra = null;
            captureWidth = 0;
            captureHeight = 0;

            if (device == null || context == null || renderTargetView == null)
                return false;

            Flush();
            DrawQueuedCustomDraws();
            Flush();

            // Reaches the texture behind the back-buffer view so its size, format and sample count
            // can be checked.
            using (Resource resource = renderTargetView.Resource)
            using (Texture2D source = resource.QueryInterface<Texture2D>())
            {
                Texture2DDescription sourceDescription = source.Description;
                if (sourceDescription.Width <= 0 || sourceDescription.Height <= 0)
                    return false;

                int x = Math.Max(0, Math.Min(viewportX, sourceDescription.Width - 1));
                int y = Math.Max(0, Math.Min(viewportY, sourceDescription.Height - 1));
                int copyWidth = Math.Max(1, Math.Min(ViewportWidth, sourceDescription.Width - x));
                int copyHeight = Math.Max(1, Math.Min(ViewportHeight, sourceDescription.Height - y));
                Format sourceFormat = sourceDescription.Format;
                // Only 8-bit RGBA or BGRA layouts are accepted; the SRGB variants share the byte
                // layout, and any other format returns false.
                bool isRgba = sourceFormat == Format.R8G8B8A8_UNorm || sourceFormat == Format.R8G8B8A8_UNorm_SRgb;
                bool isBgra = sourceFormat == Format.B8G8R8A8_UNorm || sourceFormat == Format.B8G8R8A8_UNorm_SRgb;

                if (!isRgba && !isBgra)
                    return false;

                Texture2D readbackSource = null;
                Texture2D sourceForCopy = source;
                try
                {
                    // Multisampled sources are resolved into a temporary texture before copying.
                    if (sourceDescription.SampleDescription.Count > 1)
                    {
                        Texture2DDescription resolveDescription = sourceDescription;
                        resolveDescription.SampleDescription = new SampleDescription(1, 0);
                        resolveDescription.Usage = ResourceUsage.Default;
                        resolveDescription.BindFlags = BindFlags.None;
                        resolveDescription.CpuAccessFlags = CpuAccessFlags.None;
                        resolveDescription.OptionFlags = ResourceOptionFlags.None;
                        readbackSource = new Texture2D(device, resolveDescription);
                        // Resolves the samples into the single-sample texture, since a
                        // multisampled texture cannot be copied straight into a single-sample
                        // staging texture.
                        context.ResolveSubresource(source, 0, readbackSource, 0, sourceFormat);
                        sourceForCopy = readbackSource;
                    }

                    // A staging texture is the kind the CPU can map for reading; the region is
                    // copied into its top-left corner.
                    Texture2DDescription description = new Texture2DDescription
                    {
                        Width = copyWidth,
                        Height = copyHeight,
                        MipLevels = 1,
                        ArraySize = 1,
                        Format = sourceFormat,
                        SampleDescription = new SampleDescription(1, 0),
                        Usage = ResourceUsage.Staging,
                        BindFlags = BindFlags.None,
                        CpuAccessFlags = CpuAccessFlags.Read,
                        OptionFlags = ResourceOptionFlags.None
                    };

                    using (Texture2D staging = new Texture2D(device, description))
                    {
                        ResourceRegion sourceRegion = new ResourceRegion
                        {
                            Left = x,
                            Top = y,
                            Front = 0,
                            Right = x + copyWidth,
                            Bottom = y + copyHeight,
                            Back = 1,
                        };

                        context.CopySubresourceRegion(sourceForCopy, 0, sourceRegion, staging, 0, 0, 0, 0);
                        DataBox mapped = context.MapSubresource(staging, 0, MapMode.Read, MapFlags.None);
                        try
                        {
                            // Mapped rows are RowPitch bytes apart, which can exceed copyWidth *
                            // 4, so rows are copied one at a time into a packed array.
                            pixelsBgra = new byte[copyWidth * copyHeight * 4];
                            byte[] rowBytes = new byte[copyWidth * 4];

                            for (int row = 0; row < copyHeight; row++)
                            {
                                IntPtr sourceRow = mapped.DataPointer + row * mapped.RowPitch;
                                Marshal.Copy(sourceRow, rowBytes, 0, rowBytes.Length);

                                int targetOffset = row * copyWidth * 4;
                                if (isBgra)
                                {
                                    System.Buffer.BlockCopy(rowBytes, 0, pixelsBgra, targetOffset, rowBytes.Length);
                                }
                                else
                                {
                                    // RGBA sources are converted by swapping bytes 0 and 2 of each
                                    // pixel; green and alpha stay in place.
                                    for (int col = 0; col < copyWidth; col++)
                                    {
                                        int sourceOffset = col * 4;
                                        int outputOffset = targetOffset + col * 4;
                                        pixelsBgra[outputOffset] = rowBytes[sourceOffset + 2];
                                        pixelsBgra[outputOffset + 1] = rowBytes[sourceOffset + 1];
                                        pixelsBgra[outputOffset + 2] = rowBytes[sourceOffset];
                                        pixelsBgra[outputOffset + 3] = rowBytes[sourceOffset + 3];
                                    }
                                }
                            }
                        }
                        finally
                        {
                            context.UnmapSubresource(staging, 0);
                        }
                    }

                    captureWidth = copyWidth;
                    captureHeight = copyHeight;
                    return true;
                }
                finally
                {
                    // The resolve texture, when one was created, is released whether or not the
                    // copy succeeded.
                    readbackSource?.Dispose();
                }
            }
        }

        /// <summary>
        /// Forces drawing onto the back buffer, replacing any offscreen target as the active one.
        /// The main depth buffer is bound and tested only when useDepth is set, and the active
        /// render size becomes the viewport size.
        /// </summary>
        internal void BeginBackBufferCustomDraw(Dx11BlendMode blendMode, bool useDepth)
        {
            if (context == null || renderTargetView == null)
                return;

            BlendState blend = GetBlendState(blendMode);

            Flush();
            context.OutputMerger.SetTargets(useDepth ? depthStencilView : null, renderTargetView);
            context.OutputMerger.SetBlendState(blend);
            context.OutputMerger.SetDepthStencilState(useDepth ? depthEnabledState : depthDisabledState);
            context.Rasterizer.State = rasterizerState;

            activeRenderTargetView = renderTargetView;
            activeDepthStencilView = useDepth ? depthStencilView : null;
            activeRenderWidth = ViewportWidth;
            activeRenderHeight = ViewportHeight;
            ApplyMainViewport();
        }

        /// <summary>
        /// Reads the back-buffer viewport region into a caller-owned staging texture and array. The
        /// staging texture must be CPU-readable and large enough for the region, and pixelsBgra
        /// must hold width * height * 4 bytes. Bytes keep the source's channel order and are copied
        /// one RowPitch-spaced row at a time.
        /// </summary>
        internal bool CopyBackBufferTo(Texture2D stagingTexture, byte[] pixelsBgra, int expectedWidth, int expectedHeight)
        {
            if (device == null || context == null || renderTargetView == null || stagingTexture == null || pixelsBgra == null)
                return false;

            Flush();
            DrawQueuedCustomDraws();
            Flush();

            using (Resource resource = renderTargetView.Resource)
            using (Texture2D source = resource.QueryInterface<Texture2D>())
            {
                Texture2DDescription sourceDescription = source.Description;
                int x = Math.Max(0, Math.Min(viewportX, sourceDescription.Width - 1));
                int y = Math.Max(0, Math.Min(viewportY, sourceDescription.Height - 1));
                int copyWidth = Math.Max(1, Math.Min(ViewportWidth, sourceDescription.Width - x));
                int copyHeight = Math.Max(1, Math.Min(ViewportHeight, sourceDescription.Height - y));
                // If the clamped region differs from the expected size, such as after the viewport
                // changed, the method returns false instead of writing past the caller's buffers.
                if (copyWidth != expectedWidth || copyHeight != expectedHeight)
                    return false;

                ResourceRegion sourceRegion = new ResourceRegion
                {
                    Left = x,
                    Top = y,
                    Front = 0,
                    Right = x + copyWidth,
                    Bottom = y + copyHeight,
                    Back = 1,
                };

                context.CopySubresourceRegion(source, 0, sourceRegion, stagingTexture, 0, 0, 0, 0);
                DataBox mapped = context.MapSubresource(stagingTexture, 0, MapMode.Read, MapFlags.None);
                try
                {
                    int rowSize = copyWidth * 4;
                    for (int row = 0; row < copyHeight; row++)
                    {
                        IntPtr sourceRow = mapped.DataPointer + row * mapped.RowPitch;
                        Marshal.Copy(sourceRow, pixelsBgra, row * rowSize, rowSize);
                    }
                }
                finally
                {
                    context.UnmapSubresource(stagingTexture, 0);
                }

                return true;
            }
        }

        /// <summary>
        /// Releases the renderer's resources through DisposeSharpDx and null assignments, so a
        /// second call finds the fields empty and skips them.
        /// </summary>
        public void Dispose()
        {
            if (mojoPositionTexCoordLayout != null)
            {
                mojoPositionTexCoordLayout.Dispose();
                mojoPositionTexCoordLayout = null;
            }

            if (mojoShaderContext != null)
            {
                mojoShaderContext.Dispose();
                mojoShaderContext = null;
            }

            if (scissorRasterizerState != null)
            {
                scissorRasterizerState.Dispose();
                scissorRasterizerState = null;
            }
            DisposeSharpDx(ref mojoPositionTexCoordVertexBuffer);
            DisposeSharpDx(ref mojoPositionTexCoordIndexBuffer);

            DisposeSharpDx(ref linearSamplerState);
            DisposeSharpDx(ref pointSamplerState);
            DisposeSharpDx(ref rasterizerState);
            DisposeSharpDx(ref vertexBuffer);
            DisposeSharpDx(ref inputLayout);
            DisposeSharpDx(ref vertexShader);
            DisposeSharpDx(ref pixelShader);
            DisposeSharpDx(ref alphaBlendState);
            DisposeSharpDx(ref additiveBlendState);
            DisposeSharpDx(ref alphaBlendNormalAlphaState);
            DisposeSharpDx(ref renderTargetView);
            DisposeSharpDx(ref swapChain);
            DisposeSharpDx(ref context);
            DisposeSharpDx(ref device);
            DisposeSharpDx(ref depthEnabledState);
            DisposeSharpDx(ref depthDisabledState);
            DisposeSharpDx(ref alphaBlendColorOnlyState);
            DisposeSharpDx(ref alphaBlendAlphaOnlyState);
            DisposeSharpDx(ref additiveOneBlendState);
            DisposeSharpDx(ref maxOneBlendState);
            DisposeSharpDx(ref legacySliderBorderBlendState);
            DisposeSharpDx(ref depthStencilView);
            DisposeSharpDx(ref depthStencilTexture);
        }

        /// <summary>
        /// Disposes and clears the reference, so null fields and repeated calls are both harmless.
        /// </summary>
        private static void DisposeSharpDx<T>(ref T value)
            where T : class, IDisposable
        {
            if (value == null)
                return;

            value.Dispose();
            value = null;
        }

        /// <summary>
        /// Sprite vertex uploaded as-is by Flush; its field order and sizes give the 20-byte layout
        /// that VertexSize and the input layout assume, so reordering the fields changes what the
        /// GPU reads.
        /// </summary>
        private struct Dx11Vertex
        {
            public float X;
            public float Y;
            public float U;
            public float V;
            public int Color;

            public Dx11Vertex(float x, float y, float u, float v, int color)
            {
                X = x;
                Y = y;
                U = u;
                V = v;
                Color = color;
            }
        }

        /// <summary>
        /// Vertex for effect meshes, position and texture coordinate only: 16 bytes, matching
        /// MojoPositionTexCoordVertexSize and the stride bound in DrawMojoPositionTexCoord.
        /// </summary>
        internal struct Dx11MojoPositionTexCoordVertex
        {
            public float X;
            public float Y;
            public float U;
            public float V;

            public Dx11MojoPositionTexCoordVertex(float x, float y, float u, float v)
            {
                X = x;
                Y = y;
                U = u;
                V = v;
            }
        }

        /// <summary>
        /// Position with a packed colour: 12 bytes, no texture coordinates.
        /// </summary>
        internal struct Dx11PositionColorVertex
        {
            public float X;
            public float Y;
            public int Color;

            public Dx11PositionColorVertex(float x, float y, int color)
            {
                X = x;
                Y = y;
                Color = color;
            }
        }

        /// <summary>
        /// 3D vertex of 8 floats, 32 bytes: position, then normal, then texture coordinate.
        /// </summary>
        internal struct Dx11PositionNormalTextureVertex
        {
            public float X;
            public float Y;
            public float Z;
            public float NX;
            public float NY;
            public float NZ;
            public float U;
            public float V;

            public Dx11PositionNormalTextureVertex(Vector3 position, Vector3 normal, Vector2 texCoord) {
                X = position.X;
                Y = position.Y;
                Z = position.Z;
                NX = normal.X;
                NY = normal.Y;
                NZ = normal.Z;
                U = texCoord.X;
                V = texCoord.Y;
            }
        }

        /// <summary>
        /// Same layout as Dx11Vertex but visible to callers; X and Y are clip-space coordinates, as
        /// produced by CreateRawVertex.
        /// </summary>
        internal struct Dx11RawVertex
        {
            public float X;
            public float Y;
            public float U;
            public float V;
            public int Color;

            public Dx11RawVertex(float x, float y, float u, float v, int color)
            {
                X = x;
                Y = y;
                U = u;
                V = v;
                Color = color;
            }
        }

        /// <summary>
        /// A contiguous run of the vertex array, from StartVertex to StartVertex + VertexCount,
        /// drawn in one call with one texture, blend mode and sampler mode.
        /// </summary>
        private struct Dx11Batch
        {
            public Dx11Texture Texture;
            public Dx11BlendMode BlendMode;
            public Dx11SamplerMode SamplerMode;
            public int StartVertex;
            public int VertexCount;
        }
    }
}
