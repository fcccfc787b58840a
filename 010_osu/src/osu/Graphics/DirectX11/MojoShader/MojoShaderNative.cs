/*
 * Declares the Direct3D 11 entry points of MojoShaderBridge.dll and adds a small error helper. A
 * context is created first from a device pointer and a device-context pointer. Its handle is then
 * passed into the calls that create shaders and effects, bind shaders, and set pixel resources and
 * samplers, and the matching Destroy calls take those handles back. Most calls return an int
 * status where zero means success. Callers hand that status to Check with an operation label, so a
 * failure becomes an exception that carries the bridge's own error text.
 */
using System;
using System.Runtime.InteropServices;

namespace osu.Graphics.DirectX11.MojoShader {
    internal static class MojoShaderNative {
        /// <summary>
        /// These values go into the shaderType argument of MSH_D3D11_CreateShader.
        /// </summary>
        internal const int MSH_SHADER_VERTEX = 0;
        internal const int MSH_SHADER_PIXEL = 1;
        /// <summary>
        /// Every import here is declared Cdecl, so each native export must use that calling
        /// convention too.
        /// </summary>
        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_CreateContext(IntPtr device, IntPtr context, out IntPtr mojoContext);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MSH_D3D11_DestroyContext(IntPtr mojoContext);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_CreateEffect(IntPtr mojoContext, byte[] effectBytes, int effectByteCount, out IntPtr effect);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MSH_D3D11_DestroyEffect(IntPtr effect);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_ApplyEffectPass(IntPtr mojoContext, IntPtr effect, int passIndex);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MSH_GetLastError();

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_CreateShader(
            IntPtr mojoContext,
            int shaderType,
            byte[] shaderBytes,
            int shaderByteCount,
            string mainFunction,
            out IntPtr shader);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MSH_D3D11_DestroyShader(IntPtr mojoContext, IntPtr shader);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_BindShaders(IntPtr mojoContext, IntPtr vertexShader, IntPtr pixelShader);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_BeginEffect(IntPtr effect, out int passCount);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_BeginEffectPass(IntPtr effect, int passIndex);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_CommitEffect(IntPtr effect);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_EndEffectPass(IntPtr effect);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_EndEffect(IntPtr effect);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_SetFloat(IntPtr effect, string name, float value);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_SetVector2(IntPtr effect, string name, float x, float y);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_SetVector4(IntPtr effect, string name, float x, float y, float z, float w);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_CompileVertexShaderForPositionTexCoordLayout(
            IntPtr context,
            out IntPtr bytecode,
            out int bytecodeLength);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_DebugDumpEffectParams(IntPtr effect);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_SetTechnique(IntPtr effect, string name);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_ApplyCurrentShadersForPositionTexCoordLayout(IntPtr context);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_SetMatrix(IntPtr effect, string name, float[] values);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_CompileVertexShaderForPosition4Texture3Layout(
            IntPtr context,
            out IntPtr outBytecode,
            out int outBytecodeLength);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_ApplyCurrentShadersForPosition4Texture3Layout(IntPtr context);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_SetPixelShaderResource(IntPtr context, int slot, IntPtr shaderResourceView);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_SetPixelSampler(IntPtr context, int slot, IntPtr samplerState);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MSH_D3D11_ClearPixelShaderResources(IntPtr context, int startSlot, int count);

        [DllImport("MojoShaderBridge.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern int MSH_D3D11_GetCurrentPixelShaderSamplerIndex(IntPtr context, string name, out int outIndex);

        /// <summary>
        /// Returns an empty string rather than null when the bridge reports no error, so Check
        /// handles both cases through one IsNullOrEmpty test.
        /// </summary>
        internal static string GetLastError() {
            IntPtr ptr = MSH_GetLastError();
            if (ptr == IntPtr.Zero) {
                return string.Empty;
            }

            // PtrToStringAnsi copies up to the first null byte into a new managed string and does
            // not release the native buffer.
            return Marshal.PtrToStringAnsi(ptr);
        }

        /// <summary>
        /// Zero returns silently, and any other status throws. For example, Check(1,
        /// "CreateEffect") with no bridge error text throws "CreateEffect failed: Unknown
        /// MojoShaderBridge error.".
        /// </summary>
        internal static void Check(int result, string operation) {
            if (result == 0) {
                return;
            }

            string error = GetLastError();
            if (String.IsNullOrEmpty(error)) {
                error = "Unknown MojoShaderBridge error.";
            }

            throw new InvalidOperationException(operation + " failed: " + error);
        }
    }
}
