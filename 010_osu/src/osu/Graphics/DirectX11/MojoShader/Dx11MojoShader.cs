/*
 * Holds a native MojoShader D3D11 shader handle, created in a context from bytecode, an integer
 * shader type and an entry-point name. The constructor rejects a null context or empty bytecode,
 * and also a null handle from the native call. `NativeShader` is what
 * `Dx11MojoShaderContext.BindShaders` passes to native code. `Dispose` destroys the shader through
 * the context handle, so it must run before the context is disposed and that handle becomes zero.
 */
using System;

namespace osu.Graphics.DirectX11.MojoShader
{
    internal sealed class Dx11MojoShader : IDisposable
    {
        private readonly Dx11MojoShaderContext context;
        private IntPtr shader;

        internal Dx11MojoShader(Dx11MojoShaderContext context, int shaderType, byte[] shaderBytes, string mainFunction)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            if (shaderBytes == null || shaderBytes.Length == 0)
                throw new ArgumentException("Shader bytecode is empty.", "shaderBytes");

            this.context = context;

            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_CreateShader(
                    context.NativeContext,
                    shaderType,
                    shaderBytes,
                    shaderBytes.Length,
                    mainFunction,
                    out shader),
                "MSH_D3D11_CreateShader");

            if (shader == IntPtr.Zero)
                throw new InvalidOperationException("MSH_D3D11_CreateShader returned a null shader.");
        }

        internal IntPtr NativeShader
        {
            get { return shader; }
        }

        public void Dispose()
        {
            if (shader != IntPtr.Zero)
            {
                MojoShaderNative.MSH_D3D11_DestroyShader(context.NativeContext, shader);
                shader = IntPtr.Zero;
            }
        }
    }
}
