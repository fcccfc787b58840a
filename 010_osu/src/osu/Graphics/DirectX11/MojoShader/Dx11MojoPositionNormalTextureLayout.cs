/*
 * Builds a D3D11 input layout for vertices with a float3 position, a float3 normal and a float2
 * texture coordinate at byte offsets 0, 12 and 24 (32 bytes per vertex). No MojoShader bytecode is
 * used here. Instead a small HLSL vertex shader is compiled with the D3D compiler only to get an
 * input signature whose semantics match the elements. Only the layout is kept, and `Dispose`
 * releases it once.
 */
using System;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace osu.Graphics.DirectX11.MojoShader
{
    internal sealed class Dx11MojoPositionNormalTextureLayout : IDisposable
    {
        internal InputLayout InputLayout { get; private set; }

        internal Dx11MojoPositionNormalTextureLayout(Dx11Renderer renderer, Dx11MojoShaderContext mojo)
        {
            if (renderer == null)
                throw new ArgumentNullException("renderer");

            if (renderer.Device == null)
                throw new InvalidOperationException("DX11 device is not available.");

            // Only the input struct matters. `InputLayout` needs a signature that declares
            // `POSITION`, `NORMAL` and `TEXCOORD0`, and the body simply passes xy through.
            string shaderSource = @"
                struct VS_IN
                {
                    float3 Position : POSITION;
                    float3 Normal : NORMAL;
                    float2 TexCoord : TEXCOORD0;
                };

                struct VS_OUT
                {
                    float4 Position : SV_POSITION;
                };

                VS_OUT VS(VS_IN input)
                {
                    VS_OUT output;
                    output.Position = float4(input.Position.xy, 0.0f, 1.0f);
                    return output;
                }";

            // Compiled for `vs_4_0`. The compilation result is disposed once the layout exists,
            // because only its input signature was needed.
            using (CompilationResult shader = ShaderBytecode.Compile(
                shaderSource,
                "VS",
                "vs_4_0",
                ShaderFlags.None,
                EffectFlags.None))
            {
                InputElement[] elements =
                {
                    new InputElement("POSITION", 0, Format.R32G32B32_Float, 0, 0),
                    new InputElement("NORMAL", 0, Format.R32G32B32_Float, 12, 0),
                    new InputElement("TEXCOORD", 0, Format.R32G32_Float, 24, 0)
                };

                InputLayout = new InputLayout(
                    renderer.Device,
                    ShaderSignature.GetInputSignature(shader.Bytecode),
                    elements);
            }
        }

        public void Dispose()
        {
            if (InputLayout != null)
            {
                InputLayout.Dispose();
                InputLayout = null;
            }
        }
    }
}
