/*
 * Builds a D3D11 input layout for vertices with a float4 position at offset 0 and a float3 texture
 * coordinate at offset 16, both in slot 0. It checks the layout against vertex shader bytecode
 * that the MojoShader context compiles for this layout. `Dispose` releases the layout once.
 */
using System;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace osu.Graphics.DirectX11.MojoShader
{
    internal sealed class Dx11MojoPosition4Texture3Layout : IDisposable
    {
        private InputLayout inputLayout;

        internal InputLayout InputLayout
        {
            get { return inputLayout; }
        }

        internal Dx11MojoPosition4Texture3Layout(Dx11Renderer renderer, Dx11MojoShaderContext context)
        {
            if (renderer == null || renderer.Device == null)
                throw new InvalidOperationException("DX11 renderer is not initialized.");

            byte[] bytecode = context.CompilePosition4Texture3VertexShaderBytecode();

            // The position takes 16 bytes, so the texture coordinate starts at 16, making each
            // tightly packed vertex 28 bytes.
            InputElement[] elements =
            {
                new InputElement("POSITION", 0, Format.R32G32B32A32_Float, 0, 0),
                new InputElement("TEXCOORD", 0, Format.R32G32B32_Float, 16, 0)
            };

            inputLayout = new InputLayout(renderer.Device, bytecode, elements);
        }

        public void Dispose()
        {
            if (inputLayout != null)
            {
                inputLayout.Dispose();
                inputLayout = null;
            }
        }
    }
}
