/*
 * Holds the native MojoShader D3D11 context created from the renderer's device and
 * immediate-context pointers. Shaders, effects and layouts create their native objects through
 * `NativeContext` or through the compile methods here. The remaining methods bind shaders,
 * textures and samplers, or look up sampler slots, each as one native call whose status goes to
 * `MojoShaderNative.Check`. The compile methods copy native vertex shader bytecode into managed
 * arrays for building input layouts. `Dispose` destroys the context and zeroes its handle, so
 * shaders that use the handle in their own `Dispose` must be released first.
 */
using System;
using System.Drawing.Imaging;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.DirectX11.MojoShader
{
    internal sealed class Dx11MojoShaderContext : IDisposable
    {
        private IntPtr context;

        internal Dx11MojoShaderContext(Dx11Renderer renderer)
        {
            // A renderer without a device or immediate context is rejected before any native call.
            if (renderer == null || renderer.Device == null || renderer.Context == null)
                throw new InvalidOperationException("DX11 renderer is not initialized.");

            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_CreateContext(
                    renderer.Device.NativePointer,
                    renderer.Context.NativePointer,
                    out context),
                "MSH_D3D11_CreateContext");

            if (context == IntPtr.Zero)
                throw new InvalidOperationException("MSH_D3D11_CreateContext returned a null context.");
        }

        internal IntPtr NativeContext
        {
            get { return context; }
        }

        /// <summary>
        /// A null shader is sent as `IntPtr.Zero`, so either stage can be passed as empty.
        /// </summary>
        internal void BindShaders(Dx11MojoShader vertexShader, Dx11MojoShader pixelShader)
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_BindShaders(
                    context,
                    vertexShader != null ? vertexShader.NativeShader : IntPtr.Zero,
                    pixelShader != null ? pixelShader.NativeShader : IntPtr.Zero),
                "MSH_D3D11_BindShaders");
        }

        /// <summary>
        /// The native call supplies a pointer and a size. A null pointer or a size of zero or less
        /// throws; otherwise the bytes are copied into a managed array that `InputLayout` can take.
        /// </summary>
        internal byte[] CompilePositionTexCoordVertexShaderBytecode()
        {
            IntPtr ptr;
            int size;

            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_CompileVertexShaderForPositionTexCoordLayout(
                    context,
                    out ptr,
                    out size),
                "MSH_D3D11_CompileVertexShaderForPositionTexCoordLayout");

            if (ptr == IntPtr.Zero || size <= 0)
                throw new InvalidOperationException("MojoShader returned empty vertex shader bytecode.");

            byte[] bytecode = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(ptr, bytecode, 0, size);

            return bytecode;
        }

        internal void ApplyCurrentShadersForPositionTexCoordLayout()
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_ApplyCurrentShadersForPositionTexCoordLayout(context),
                "MSH_D3D11_ApplyCurrentShadersForPositionTexCoordLayout");
        }

        /// <summary>
        /// Uses the same native call as the position/texcoord layout.
        /// </summary>
        internal void ApplyCurrentShadersForPositionNormalTextureLayout()
        {
            ApplyCurrentShadersForPositionTexCoordLayout();
        }

        /// <summary>
        /// Works the same way as `CompilePositionTexCoordVertexShaderBytecode`, but asks for
        /// bytecode matching the float4 position and float3 texture coordinate layout.
        /// </summary>
        internal byte[] CompilePosition4Texture3VertexShaderBytecode()
        {
            IntPtr ptr;
            int size;

            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_CompileVertexShaderForPosition4Texture3Layout(
                    context,
                    out ptr,
                    out size),
                "MSH_D3D11_CompileVertexShaderForPosition4Texture3Layout");

            if (ptr == IntPtr.Zero || size <= 0)
                throw new InvalidOperationException("MojoShader returned empty vertex shader bytecode.");

            byte[] bytecode = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(ptr, bytecode, 0, size);

            return bytecode;
        }

        internal void ApplyCurrentShadersForPosition4Texture3Layout()
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_ApplyCurrentShadersForPosition4Texture3Layout(context),
                "MSH_D3D11_ApplyCurrentShadersForPosition4Texture3Layout");
        }

        /// <summary>
        /// A null texture, or one with no view, binds `IntPtr.Zero` to the slot.
        /// </summary>
        internal void SetPixelShaderResource(int slot, Dx11Texture texture)
        {
            IntPtr view = texture != null && texture.View != null
                ? texture.View.NativePointer
                : IntPtr.Zero;

            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_SetPixelShaderResource(context, slot, view),
                "MSH_D3D11_SetPixelShaderResource");
        }

        /// <summary>
        /// Forwards the texture's `TextureDx11` wrapper, or null when `texture` is null.
        /// </summary>
        internal void SetPixelShaderResource(int slot, pTexture texture)
        {
            SetPixelShaderResource(slot, texture != null ? texture.TextureDx11 : null);
        }

        /// <summary>
        /// A null sampler binds `IntPtr.Zero` to the slot.
        /// </summary>
        internal void SetPixelSampler(int slot, SharpDX.Direct3D11.SamplerState samplerState)
        {
            IntPtr sampler = samplerState != null
                ? samplerState.NativePointer
                : IntPtr.Zero;

            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_SetPixelSampler(context, slot, sampler),
                "MSH_D3D11_SetPixelSampler");
        }

        internal void ClearPixelShaderResources(int startSlot, int count)
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_ClearPixelShaderResources(context, startSlot, count),
                "MSH_D3D11_ClearPixelShaderResources");
        }

        /// <summary>
        /// Returns the slot index that the native lookup reports for the named sampler in the
        /// currently bound pixel shader.
        /// </summary>
        internal int GetCurrentPixelShaderSamplerIndex(string name)
        {
            int index;

            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_GetCurrentPixelShaderSamplerIndex(context, name, out index),
                "MSH_D3D11_GetCurrentPixelShaderSamplerIndex " + name);

            return index;
        }

        public void Dispose()
        {
            if (context != IntPtr.Zero)
            {
                MojoShaderNative.MSH_D3D11_DestroyContext(context);
                context = IntPtr.Zero;
            }
        }
    }
}
