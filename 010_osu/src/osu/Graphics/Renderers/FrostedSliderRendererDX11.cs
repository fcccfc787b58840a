/*
 * Draws a sprite whose masked, see-through parts show a blurred copy of whatever is already in the
 * game's Direct3D 11 render target. Draw flushes pending sprites and makes sure the GPU resources
 * match the current device and target size. It then copies the render target into a snapshot and
 * runs three downsampling and three upsampling blur passes through a chain of shrinking targets.
 * Last, it draws the sprite as one rotated, scaled quad whose pixel shader mixes the sprite
 * texture with the blurred frame wherever the mask is non-zero. Shaders, buffers, states and
 * targets live in static fields shared by all calls, are rebuilt together when the device or size
 * changes, and are released by Dispose.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using osu.Configuration;
using osu.Graphics.DirectX11;
using osu.Graphics.Sprites;
using SharpDX;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D11.Device;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Buffer = SharpDX.Direct3D11.Buffer;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using SpriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects;
using Format = SharpDX.DXGI.Format;
using MapFlags = SharpDX.Direct3D11.MapFlags;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// Holds no per-sprite state: each Draw call copies and blurs the current frame again, so a
    /// second frosted sprite in the same frame also blurs any frosted sprite already drawn into the
    /// target.
    /// </summary>
    internal static class FrostedSliderRendererDX11
    {
        /// <summary>
        /// Number of half-size steps; blurTargets gets one extra slot for the full-size result.
        /// RenderBlur uses slots 0 to 3 directly, so changing this value alone does not change the
        /// number of passes.
        /// </summary>
        private const int BLUR_ITERATIONS = 3;

        /// <summary>
        /// DownPS averages the centre sample (weight 4) with four diagonal samples (weight 1 each)
        /// and divides by 8. UpPS takes four axis samples at twice the offset (weight 1) and four
        /// diagonal ones (weight 2) and divides by 12. The offset is m_HalfPixel times 4. VS passes
        /// positions through unchanged, so BlurVertex must already hold clip-space coordinates.
        /// </summary>
        private const string BlurShaderSource = @"
                Texture2D m_Texture : register(t0);
                SamplerState m_Sampler : register(s0);

                cbuffer BlurConstants : register(b0)
                {
                    float2 m_HalfPixel;
                    float2 padding0;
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
                    output.Position = float4(input.Position.xy, 0.0, 1.0);
                    output.TexCoord = input.TexCoord;
                    return output;
                }

                float4 DownPS(PS_IN input) : SV_Target
                {
                    float2 uv = input.TexCoord;
                    float2 offset = m_HalfPixel * 4.0;

                    float4 sum = m_Texture.Sample(m_Sampler, uv) * 4.0;
                    sum += m_Texture.Sample(m_Sampler, uv + float2(-offset.x, -offset.y));
                    sum += m_Texture.Sample(m_Sampler, uv + float2( offset.x, -offset.y));
                    sum += m_Texture.Sample(m_Sampler, uv + float2(-offset.x,  offset.y));
                    sum += m_Texture.Sample(m_Sampler, uv + float2( offset.x,  offset.y));

                    return sum / 8.0;
                }

                float4 UpPS(PS_IN input) : SV_Target
                {
                    float2 uv = input.TexCoord;
                    float2 offset = m_HalfPixel * 4.0;

                    float4 sum = 0.0;

                    sum += m_Texture.Sample(m_Sampler, uv + float2(-offset.x * 2.0, 0.0));
                    sum += m_Texture.Sample(m_Sampler, uv + float2(-offset.x, -offset.y)) * 2.0;
                    sum += m_Texture.Sample(m_Sampler, uv + float2(0.0, -offset.y * 2.0));
                    sum += m_Texture.Sample(m_Sampler, uv + float2(offset.x, -offset.y)) * 2.0;
                    sum += m_Texture.Sample(m_Sampler, uv + float2(offset.x * 2.0, 0.0));
                    sum += m_Texture.Sample(m_Sampler, uv + float2(offset.x, offset.y)) * 2.0;
                    sum += m_Texture.Sample(m_Sampler, uv + float2(0.0, offset.y * 2.0));
                    sum += m_Texture.Sample(m_Sampler, uv + float2(-offset.x, offset.y)) * 2.0;

                    return sum / 12.0;
                }";

        /// <summary>
        /// VS maps pixel coordinates to clip space and flips Y: with g_Resolution 1920x1080, a
        /// vertex at (960, 0) lands at (0, 1), the top centre. PS reads the blurred frame at the
        /// fragment's own screen position, so the blur lines up with what lies beneath the sprite
        /// whatever the sprite's UVs. Where the mask's red channel is above zero, the colour
        /// becomes lerp(blur, sprite, sprite alpha) with alpha 1, so transparent sprite texels show
        /// the blur. Elsewhere the sprite texel is used as is. Either result is multiplied by the
        /// vertex colour.
        /// </summary>
        private const string CompositeShaderSource = @"
                cbuffer CompositeConstants : register(b0)
                {
                    float2 g_Resolution;
                    float2 padding0;
                };

                Texture2D m_Texture : register(t0);
                Texture2D g_FrameTexture : register(t1);
                Texture2D g_MaskTexture : register(t2);

                SamplerState m_Sampler : register(s0);

                struct VS_IN
                {
                    float2 Position : POSITION;
                    float2 TexCoord : TEXCOORD0;
                    float4 Colour : COLOR0;
                };

                struct PS_IN
                {
                    float4 Position : SV_POSITION;
                    float2 TexCoord : TEXCOORD0;
                    float4 Colour : COLOR0;
                };

                PS_IN VS(VS_IN input)
                {
                    PS_IN output;

                    output.Position.x = input.Position.x / g_Resolution.x * 2.0 - 1.0;
                    output.Position.y = 1.0 - input.Position.y / g_Resolution.y * 2.0;
                    output.Position.z = 0.0;
                    output.Position.w = 1.0;

                    output.TexCoord = input.TexCoord;
                    output.Colour = input.Colour;

                    return output;
                }

                float4 Blend(float4 baseCol, float4 blurCol)
                {
                    float4 result;
                    result.rgb = lerp(blurCol.rgb, baseCol.rgb, baseCol.a);
                    result.a = 1.0;
                    return result;
                }

                float4 PS(PS_IN input) : SV_Target
                {
                    float2 frameUv = input.Position.xy / g_Resolution;

                    float4 baseCol = m_Texture.Sample(m_Sampler, input.TexCoord);
                    float4 blurCol = float4(g_FrameTexture.Sample(m_Sampler, frameUv).rgb, 1.0);
                    float mask = g_MaskTexture.Sample(m_Sampler, input.TexCoord).r;

                    float4 finalCol = baseCol;

                    if (mask > 0.0)
                        finalCol = Blend(baseCol, blurCol);

                    return input.Colour * finalCol;
                }";

        /// <summary>
        /// Full-size copy of the render target, used as the first blur input because the render
        /// target itself is the output of the final composite.
        /// </summary>
        private static Dx11RenderTarget2D frameSnapshotTarget;
        /// <summary>
        /// Slot 0 is full size and receives the finished blur; slots 1 to 3 are half, quarter and
        /// eighth size. Slots 1 and 2 are written on the way down and overwritten on the way up.
        /// </summary>
        private static Dx11RenderTarget2D[] blurTargets = new Dx11RenderTarget2D[BLUR_ITERATIONS + 1];

        /// <summary>
        /// Device and size the current resources were built for; EnsureResources compares against
        /// these to decide on a rebuild, and Dispose resets them to force one.
        /// </summary>
        private static int targetWidth;
        private static int targetHeight;
        private static Device targetDevice;

        private static VertexShader blurVertexShader;
        private static PixelShader kawaseDownPixelShader;
        private static PixelShader kawaseUpPixelShader;
        private static InputLayout blurInputLayout;

        private static VertexShader compositeVertexShader;
        private static PixelShader compositePixelShader;
        private static InputLayout compositeInputLayout;

        /// <summary>
        /// Vertex buffers are dynamic and rewritten every draw. Constant buffers use default usage
        /// and are filled with UpdateSubresource. The index buffer is immutable and shared by both
        /// quads.
        /// </summary>
        private static Buffer blurVertexBuffer;
        private static Buffer compositeVertexBuffer;
        private static Buffer indexBuffer;
        private static Buffer blurConstantBuffer;
        private static Buffer compositeConstantBuffer;

        private static SamplerState linearClampSampler;
        private static RasterizerState rasterizerState;
        private static DepthStencilState depthDisabledState;
        private static BlendState alphaBlendState;

        /// <summary>
        /// Two triangles over four corners. Both the blur and composite vertex lists give corners
        /// in the order top-left, bottom-left, bottom-right, top-right, so these indices fit either
        /// quad.
        /// </summary>
        private static readonly short[] quadIndices = new short[]
        {
            0, 1, 2,
            0, 2, 3
        };

        /// <summary>
        /// Returns false without drawing when the renderer, the frosted-slider setting, the render
        /// target or either texture is missing. Those early checks run before the try, so
        /// EndCustomDraw is not called for them; every return inside the try does reach it through
        /// the finally block.
        /// </summary>
        public static bool Draw(pSpriteFrosted sprite, Dx11Texture baseTexture, Dx11Texture maskTexture, Vector2 drawPosition, Vector2 origin, Color drawColour, Vector2 scaleVector, float rotation, Rectangle? srcRect, SpriteEffects spriteEffect, Dx11BlendMode blendMode, Dx11SamplerMode samplerMode)
        {
            Dx11Renderer renderer = GameBase.Dx11Renderer;

            if (renderer == null || renderer.Device == null || renderer.Context == null)
                return false;

            if (!ConfigManager.sFrostedSliders || GameBase.RenderTargetDX11 == null || GameBase.RenderTargetDX11.Texture == null || GameBase.RenderTargetDX11.Texture.TextureDx11 == null)
                return false;

            if (baseTexture == null || baseTexture.View == null || maskTexture == null || maskTexture.View == null)
                return false;

            Device device = renderer.Device;
            DeviceContext context = renderer.Context;

            try
            {
                // Flushed first so that sprites batched earlier are part of the frame that
                // RenderBlur copies.
                renderer.FlushSprites();
                EnsureResources(renderer, device);

                // The blur passes leave the output target and viewport set to the last blur
                // target, so both are reset below before compositing.
                Dx11Texture blurTexture = RenderBlur(renderer, context);

                if (blurTexture == null || blurTexture.View == null)
                    return false;

                // Restores output to the game's render target, with no depth buffer and a viewport
                // covering the whole target.
                context.OutputMerger.SetTargets((DepthStencilView)null, GameBase.RenderTargetDX11.RenderTargetView);
                context.Rasterizer.SetViewport(0, 0, GameBase.RenderTargetDX11.Width, GameBase.RenderTargetDX11.Height);
                UnbindShaderResources(context);

                // With no source rectangle the whole texture is used. A zero or negative size
                // would give an empty quad, so the draw is abandoned; the finally block still
                // runs.
                Rectangle source = srcRect ?? new Rectangle(0, 0, baseTexture.Width, baseTexture.Height);

                if (source.Width <= 0 || source.Height <= 0)
                    return false;

                // UVs come from the source rectangle: a 64-wide rectangle at X 32 in a 128-wide
                // texture gives u0 0.25 and u1 0.75.
                float u0 = (float)source.Left / baseTexture.Width;
                float v0 = (float)source.Top / baseTexture.Height;
                float u1 = (float)source.Right / baseTexture.Width;
                float v1 = (float)source.Bottom / baseTexture.Height;

                // Flipping swaps the UV ends instead of moving corner positions, so the quad
                // geometry stays the same.
                if ((spriteEffect & SpriteEffects.FlipHorizontally) != 0)
                    Swap(ref u0, ref u1);

                if ((spriteEffect & SpriteEffects.FlipVertically) != 0)
                    Swap(ref v0, ref v1);

                // Corner offsets from drawPosition before rotation. With source width 100,
                // origin.X 50 and scale.X 2, left is -100 and right is 100, so the origin point
                // sits on drawPosition.
                float left = (-origin.X) * scaleVector.X;
                float top = (-origin.Y) * scaleVector.Y;
                float right = (source.Width - origin.X) * scaleVector.X;
                float bottom = (source.Height - origin.Y) * scaleVector.Y;

                // Skips the trig calls in the unrotated case.
                float cos = rotation == 0 ? 1.0f : (float)Math.Cos(rotation);
                float sin = rotation == 0 ? 0.0f : (float)Math.Sin(rotation);

                Vector2 p0 = Transform(drawPosition, left, top, cos, sin);
                Vector2 p1 = Transform(drawPosition, left, bottom, cos, sin);
                Vector2 p2 = Transform(drawPosition, right, bottom, cos, sin);
                Vector2 p3 = Transform(drawPosition, right, top, cos, sin);

                // The packed int is stored in CompositeVertex.Colour and read through the
                // R8G8B8A8_UNorm input element.
                int packedColor = Dx11Renderer.PackColor(drawColour);

                CompositeVertex[] vertices = new CompositeVertex[]
                {
                    new CompositeVertex(p0.X, p0.Y, u0, v0, packedColor),
                    new CompositeVertex(p1.X, p1.Y, u0, v1, packedColor),
                    new CompositeVertex(p2.X, p2.Y, u1, v1, packedColor),
                    new CompositeVertex(p3.X, p3.Y, u1, v0, packedColor)
                };

                UpdateBuffer(context, compositeVertexBuffer, vertices);

                // The composite shaders need the target size both to map pixels to clip space and
                // to turn SV_POSITION into frame UVs.
                Vector2Constants constants = new Vector2Constants(GameBase.RenderTargetDX11.Width, GameBase.RenderTargetDX11.Height);
                context.UpdateSubresource(ref constants, compositeConstantBuffer);

                context.InputAssembler.InputLayout = compositeInputLayout;
                context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
                context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(compositeVertexBuffer, Marshal.SizeOf(typeof(CompositeVertex)), 0));
                context.InputAssembler.SetIndexBuffer(indexBuffer, Format.R16_UInt, 0);

                context.VertexShader.Set(compositeVertexShader);
                context.VertexShader.SetConstantBuffer(0, compositeConstantBuffer);

                context.PixelShader.Set(compositePixelShader);
                // Vertex and pixel stages read the same constant buffer.
                context.PixelShader.SetConstantBuffer(0, compositeConstantBuffer);
                context.PixelShader.SetSampler(0, linearClampSampler);
                // Slot 0 is the sprite texture, slot 1 the blurred frame and slot 2 the mask,
                // matching t0 to t2 in CompositeShaderSource.
                context.PixelShader.SetShaderResource(0, baseTexture.View);
                context.PixelShader.SetShaderResource(1, blurTexture.View);
                context.PixelShader.SetShaderResource(2, maskTexture.View);

                // Colour is blended by source alpha over what is already in the target. Where the
                // mask applies, the shader output's alpha equals the vertex colour's alpha.
                context.OutputMerger.SetBlendState(alphaBlendState);
                context.OutputMerger.SetDepthStencilState(depthDisabledState);
                context.Rasterizer.State = rasterizerState;

                context.DrawIndexed(6, 0, 0);

                return true;
            }
            catch (Exception)
            {
                // Any exception, including one from building resources in EnsureResources, is
                // reported as false.
                return false;
            }
            finally
            {
                // Runs on every path inside the try, so the blurred frame and mask do not stay
                // bound to the pixel shader and EndCustomDraw is called even after an exception or
                // an early false.
                UnbindShaderResources(context);
                renderer.EndCustomDraw();
            }
        }

        /// <summary>
        /// Snapshot to slot 1 (half), slot 2 (quarter) and slot 3 (eighth) with DownPS, then slot 3
        /// to 2, 1 and 0 (full) with UpPS. Each pass reads the previous output and writes a
        /// different target, so no texture is read and written in the same pass. A 1920x1080 target
        /// gives 960x540, 480x270 and 240x135 on the way down. If a pass returns early on a null
        /// argument, its target keeps older contents.
        /// </summary>
        private static Dx11Texture RenderBlur(Dx11Renderer renderer, DeviceContext context)
        {
            SnapshotCurrentFrame(context);

            Dx11Texture input = frameSnapshotTarget.Texture.TextureDx11;

            RenderBlurPass(context, kawaseDownPixelShader, input, blurTargets[1]);
            input = blurTargets[1].Texture.TextureDx11;

            RenderBlurPass(context, kawaseDownPixelShader, input, blurTargets[2]);
            input = blurTargets[2].Texture.TextureDx11;

            RenderBlurPass(context, kawaseDownPixelShader, input, blurTargets[3]);
            input = blurTargets[3].Texture.TextureDx11;

            RenderBlurPass(context, kawaseUpPixelShader, input, blurTargets[2]);
            input = blurTargets[2].Texture.TextureDx11;

            RenderBlurPass(context, kawaseUpPixelShader, input, blurTargets[1]);
            input = blurTargets[1].Texture.TextureDx11;

            RenderBlurPass(context, kawaseUpPixelShader, input, blurTargets[0]);

            return blurTargets[0].Texture.TextureDx11;
        }

        private static void SnapshotCurrentFrame(DeviceContext context)
        {
            UnbindShaderResources(context);
            // CopyResource needs both textures to have matching dimensions; EnsureResources keeps
            // the snapshot at the render target's size by rebuilding when that size changes.
            context.CopyResource(GameBase.RenderTargetDX11.Texture.TextureDx11.Texture, frameSnapshotTarget.Texture.TextureDx11.Texture);
        }

        private static void RenderBlurPass(DeviceContext context, PixelShader pixelShader, Dx11Texture source, Dx11RenderTarget2D target)
        {
            if (pixelShader == null || source == null || source.View == null || target == null || target.RenderTargetView == null)
                return;

            // Unbinds the previous input before binding the new output: Direct3D 11 does not allow
            // one texture to be bound as shader input and render target at once, and slots 1 and 2
            // swap roles between passes.
            UnbindShaderResources(context);
            context.OutputMerger.SetTargets((DepthStencilView)null, target.RenderTargetView);
            // Cleared to transparent black before drawing.
            context.ClearRenderTargetView(target.RenderTargetView, new Color4(0, 0, 0, 0));
            context.Rasterizer.SetViewport(0, 0, target.Width, target.Height);

            // The step comes from the full-size target for every pass, not from the pass's own
            // size. At 1920 wide, m_HalfPixel.x is 0.5/1920 and the shader offset is 2/1920 of the
            // width, which is one texel in the 960-wide half-size target. Math.Max keeps a zero
            // size from dividing by zero.
            Vector2Constants constants = new Vector2Constants(0.5f / Math.Max(1, targetWidth), 0.5f / Math.Max(1, targetHeight));
            context.UpdateSubresource(ref constants, blurConstantBuffer);

            // Full-screen quad in clip space. UV (0,0) sits at the top-left corner (-1, 1) because
            // texture V grows downward while clip Y grows upward.
            BlurVertex[] vertices = new BlurVertex[]
            {
                new BlurVertex(-1, 1, 0, 0),
                new BlurVertex(-1, -1, 0, 1),
                new BlurVertex(1, -1, 1, 1),
                new BlurVertex(1, 1, 1, 0)
            };

            UpdateBuffer(context, blurVertexBuffer, vertices);

            context.InputAssembler.InputLayout = blurInputLayout;
            context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
            context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(blurVertexBuffer, Marshal.SizeOf(typeof(BlurVertex)), 0));
            context.InputAssembler.SetIndexBuffer(indexBuffer, Format.R16_UInt, 0);

            context.VertexShader.Set(blurVertexShader);
            context.PixelShader.Set(pixelShader);
            context.PixelShader.SetConstantBuffer(0, blurConstantBuffer);
            context.PixelShader.SetSampler(0, linearClampSampler);
            context.PixelShader.SetShaderResource(0, source.View);
            // A null blend state selects the default, so each pass overwrites its target instead
            // of blending into it.
            context.OutputMerger.SetBlendState(null);
            context.OutputMerger.SetDepthStencilState(depthDisabledState);
            context.Rasterizer.State = rasterizerState;

            context.DrawIndexed(6, 0, 0);

            UnbindShaderResources(context);
        }

        /// <summary>
        /// Rebuilds when the device or render-target size has changed, or when any target is
        /// missing, as after Dispose. A rebuild disposes and recreates shaders, states and buffers
        /// as well, not only the size-dependent targets.
        /// </summary>
        private static void EnsureResources(Dx11Renderer renderer, Device device)
        {
            int width = GameBase.RenderTargetDX11.Width;
            int height = GameBase.RenderTargetDX11.Height;
            bool recreate = targetDevice != device || targetWidth != width || targetHeight != height;

            if (!recreate)
            {
                if (frameSnapshotTarget == null)
                    recreate = true;

                for (int i = 0; i < blurTargets.Length; i++)
                {
                    if (blurTargets[i] == null)
                    {
                        recreate = true;
                        break;
                    }
                }
            }

            if (!recreate)
                return;

            Dispose();

            targetDevice = device;
            targetWidth = width;
            targetHeight = height;

            CreateShadersAndStates(device);
            CreateBuffers(device);

            // Sizes use integer halving: a 1366x768 target gives 683x384, 341x192 and 170x96.
            frameSnapshotTarget = renderer.CreateRenderTargetTexture(targetWidth, targetHeight);

            blurTargets[0] = renderer.CreateRenderTargetTexture(targetWidth, targetHeight);
            blurTargets[1] = renderer.CreateRenderTargetTexture(targetWidth / 2, targetHeight / 2);
            blurTargets[2] = renderer.CreateRenderTargetTexture(targetWidth / 4, targetHeight / 4);
            blurTargets[3] = renderer.CreateRenderTargetTexture(targetWidth / 8, targetHeight / 8);
        }

        private static void CreateShadersAndStates(Device device)
        {
            // Shaders are compiled from source at run time for shader model 4.0. The compiled
            // bytecode is only needed while the shaders and input layouts are built, so it is
            // disposed at the end of the block.
            using (CompilationResult blurVsBytecode = ShaderBytecode.Compile(BlurShaderSource, "VS", "vs_4_0"))
            using (CompilationResult downBytecode = ShaderBytecode.Compile(BlurShaderSource, "DownPS", "ps_4_0"))
            using (CompilationResult upBytecode = ShaderBytecode.Compile(BlurShaderSource, "UpPS", "ps_4_0"))
            using (CompilationResult compositeVsBytecode = ShaderBytecode.Compile(CompositeShaderSource, "VS", "vs_4_0"))
            using (CompilationResult compositePsBytecode = ShaderBytecode.Compile(CompositeShaderSource, "PS", "ps_4_0"))
            {
                blurVertexShader = new VertexShader(device, blurVsBytecode.Bytecode);
                kawaseDownPixelShader = new PixelShader(device, downBytecode.Bytecode);
                kawaseUpPixelShader = new PixelShader(device, upBytecode.Bytecode);
                compositeVertexShader = new VertexShader(device, compositeVsBytecode.Bytecode);
                compositePixelShader = new PixelShader(device, compositePsBytecode.Bytecode);

                // Each layout is checked against its vertex shader's input signature. Offsets 0
                // and 8 match the four floats of BlurVertex, and offset 16 places the packed
                // colour after the four floats of CompositeVertex.
                blurInputLayout = new InputLayout(device, ShaderSignature.GetInputSignature(blurVsBytecode.Bytecode), new[]
                {
                    new InputElement("POSITION", 0, Format.R32G32_Float, 0, 0),
                    new InputElement("TEXCOORD", 0, Format.R32G32_Float, 8, 0)
                });

                compositeInputLayout = new InputLayout(device, ShaderSignature.GetInputSignature(compositeVsBytecode.Bytecode), new[]
                {
                    new InputElement("POSITION", 0, Format.R32G32_Float, 0, 0),
                    new InputElement("TEXCOORD", 0, Format.R32G32_Float, 8, 0),
                    new InputElement("COLOR", 0, Format.R8G8B8A8_UNorm, 16, 0)
                });

                // Clamp addressing keeps blur samples that reach past an edge on the edge texels
                // instead of wrapping to the opposite side.
                SamplerStateDescription samplerDescription = new SamplerStateDescription();
                samplerDescription.Filter = Filter.MinMagMipLinear;
                samplerDescription.AddressU = TextureAddressMode.Clamp;
                samplerDescription.AddressV = TextureAddressMode.Clamp;
                samplerDescription.AddressW = TextureAddressMode.Clamp;
                samplerDescription.ComparisonFunction = Comparison.Never;
                samplerDescription.MinimumLod = 0;
                samplerDescription.MaximumLod = float.MaxValue;
                linearClampSampler = new SamplerState(device, samplerDescription);

                // No culling, so the quad is drawn whatever its winding, for example with a
                // negative scale.
                RasterizerStateDescription rasterizerDescription = new RasterizerStateDescription();
                rasterizerDescription.FillMode = FillMode.Solid;
                rasterizerDescription.CullMode = CullMode.None;
                rasterizerDescription.IsDepthClipEnabled = false;
                rasterizerDescription.IsScissorEnabled = false;
                rasterizerState = new RasterizerState(device, rasterizerDescription);

                DepthStencilStateDescription depthStencilDescription = new DepthStencilStateDescription();
                depthStencilDescription.IsDepthEnabled = false;
                depthStencilDescription.DepthWriteMask = DepthWriteMask.Zero;
                depthStencilDescription.DepthComparison = Comparison.Always;
                depthStencilDescription.IsStencilEnabled = false;
                depthDisabledState = new DepthStencilState(device, depthStencilDescription);

                // Colour uses source-alpha blending. Alpha adds the source alpha to the
                // destination alpha scaled by one minus the source alpha.
                BlendStateDescription blendDescription = new BlendStateDescription();
                blendDescription.RenderTarget[0].IsBlendEnabled = true;
                blendDescription.RenderTarget[0].SourceBlend = BlendOption.SourceAlpha;
                blendDescription.RenderTarget[0].DestinationBlend = BlendOption.InverseSourceAlpha;
                blendDescription.RenderTarget[0].BlendOperation = BlendOperation.Add;
                blendDescription.RenderTarget[0].SourceAlphaBlend = BlendOption.One;
                blendDescription.RenderTarget[0].DestinationAlphaBlend = BlendOption.InverseSourceAlpha;
                blendDescription.RenderTarget[0].AlphaBlendOperation = BlendOperation.Add;
                blendDescription.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
                alphaBlendState = new BlendState(device, blendDescription);
            }
        }

        /// <summary>
        /// Each vertex buffer holds exactly four vertices, and each constant buffer is the size of
        /// Vector2Constants. The index data is uploaded at creation because an immutable buffer
        /// cannot be written later.
        /// </summary>
        private static void CreateBuffers(Device device)
        {
            blurVertexBuffer = CreateDynamicBuffer(device, Marshal.SizeOf(typeof(BlurVertex)) * 4, BindFlags.VertexBuffer);
            compositeVertexBuffer = CreateDynamicBuffer(device, Marshal.SizeOf(typeof(CompositeVertex)) * 4, BindFlags.VertexBuffer);
            blurConstantBuffer = CreateDefaultBuffer(device, Marshal.SizeOf(typeof(Vector2Constants)), BindFlags.ConstantBuffer);
            compositeConstantBuffer = CreateDefaultBuffer(device, Marshal.SizeOf(typeof(Vector2Constants)), BindFlags.ConstantBuffer);

            BufferDescription description = new BufferDescription();
            description.Usage = ResourceUsage.Immutable;
            // quadIndices is a short array read as R16_UInt; 6 indices of 2 bytes each give 12
            // bytes.
            description.SizeInBytes = sizeof(ushort) * quadIndices.Length;
            description.BindFlags = BindFlags.IndexBuffer;
            indexBuffer = Buffer.Create(device, quadIndices, description);
        }

        /// <summary>
        /// Dynamic usage with CPU write access, which the WriteDiscard mapping in UpdateBuffer
        /// requires.
        /// </summary>
        private static Buffer CreateDynamicBuffer(Device device, int size, BindFlags flags)
        {
            BufferDescription description = new BufferDescription();
            description.Usage = ResourceUsage.Dynamic;
            description.SizeInBytes = size;
            description.BindFlags = flags;
            description.CpuAccessFlags = CpuAccessFlags.Write;
            return new Buffer(device, description);
        }

        /// <summary>
        /// Default usage with no CPU access, so it can be filled through UpdateSubresource but not
        /// mapped.
        /// </summary>
        private static Buffer CreateDefaultBuffer(Device device, int size, BindFlags flags)
        {
            BufferDescription description = new BufferDescription();
            description.Usage = ResourceUsage.Default;
            description.SizeInBytes = size;
            description.BindFlags = flags;
            return new Buffer(device, description);
        }

        /// <summary>
        /// WriteDiscard hands back fresh memory, so the data must cover everything the draw reads.
        /// data.Length must fit the buffer, which holds four vertices.
        /// </summary>
        private static void UpdateBuffer<T>(DeviceContext context, Buffer buffer, T[] data) where T : struct
        {
            DataBox box = context.MapSubresource(buffer, 0, MapMode.WriteDiscard, MapFlags.None);
            Utilities.Write(box.DataPointer, data, 0, data.Length);
            context.UnmapSubresource(buffer, 0);
        }

        /// <summary>
        /// Rotates (x, y) by the angle whose cos and sin are given, then offsets it by origin. At a
        /// quarter turn (cos 0, sin 1) the corner (10, 0) ends at origin + (0, 10).
        /// </summary>
        private static Vector2 Transform(Vector2 origin, float x, float y, float cos, float sin)
        {
            return origin + new Vector2((x * cos) - (y * sin), (x * sin) + (y * cos));
        }

        private static void UnbindShaderResources(DeviceContext context)
        {
            // Clears pixel shader slots 0 to 7 in one call, which covers the three slots used
            // here.
            context.PixelShader.SetShaderResources(0, new ShaderResourceView[8]);
        }

        private static void Swap(ref float a, ref float b)
        {
            float temp = a;
            a = b;
            b = temp;
        }

        /// <summary>
        /// Frees every GPU object and target and clears the cached device and size, so the next
        /// Draw rebuilds everything. Calling it again does nothing further, because each field is
        /// null-checked and cleared.
        /// </summary>
        public static void Dispose()
        {
            DisposeTargets();

            DisposeSharpDx(ref blurVertexShader);
            DisposeSharpDx(ref kawaseDownPixelShader);
            DisposeSharpDx(ref kawaseUpPixelShader);
            DisposeSharpDx(ref blurInputLayout);
            DisposeSharpDx(ref compositeVertexShader);
            DisposeSharpDx(ref compositePixelShader);
            DisposeSharpDx(ref compositeInputLayout);
            DisposeSharpDx(ref blurVertexBuffer);
            DisposeSharpDx(ref compositeVertexBuffer);
            DisposeSharpDx(ref indexBuffer);
            DisposeSharpDx(ref blurConstantBuffer);
            DisposeSharpDx(ref compositeConstantBuffer);
            DisposeSharpDx(ref linearClampSampler);
            DisposeSharpDx(ref rasterizerState);
            DisposeSharpDx(ref depthDisabledState);
            DisposeSharpDx(ref alphaBlendState);

            targetDevice = null;
            targetWidth = 0;
            targetHeight = 0;
        }

        private static void DisposeTargets()
        {
            if (frameSnapshotTarget != null)
            {
                frameSnapshotTarget.Dispose();
                frameSnapshotTarget = null;
            }

            for (int i = 0; i < blurTargets.Length; i++)
            {
                if (blurTargets[i] != null)
                {
                    blurTargets[i].Dispose();
                    blurTargets[i] = null;
                }
            }
        }

        /// <summary>
        /// Disposes the object and nulls the field through the ref, so later null checks treat it
        /// as gone.
        /// </summary>
        private static void DisposeSharpDx<T>(ref T value) where T : class, IDisposable
        {
            if (value == null)
                return;

            value.Dispose();
            value = null;
        }

        /// <summary>
        /// Layout read by blurInputLayout: position at byte 0 and UV at byte 8, 16 bytes in all.
        /// </summary>
        private struct BlurVertex
        {
            public float X;
            public float Y;
            public float U;
            public float V;

            public BlurVertex(float x, float y, float u, float v)
            {
                X = x;
                Y = y;
                U = u;
                V = v;
            }
        }

        /// <summary>
        /// 20 bytes: position, UV, and the packed colour at byte 16, which is read as
        /// R8G8B8A8_UNorm.
        /// </summary>
        private struct CompositeVertex
        {
            public float X;
            public float Y;
            public float U;
            public float V;
            public int Colour;

            public CompositeVertex(float x, float y, float u, float v, int colour)
            {
                X = x;
                Y = y;
                U = u;
                V = v;
                Colour = colour;
            }
        }

        /// <summary>
        /// Padded to 16 bytes, the size unit Direct3D 11 requires for constant buffers, matching
        /// the float2 value and float2 padding in both cbuffers.
        /// </summary>
        private struct Vector2Constants
        {
            public SharpDX.Vector2 Value;
            public SharpDX.Vector2 Padding;

            public Vector2Constants(float x, float y)
            {
                Value = new SharpDX.Vector2(x, y);
                Padding = SharpDX.Vector2.Zero;
            }
        }
    }
}
