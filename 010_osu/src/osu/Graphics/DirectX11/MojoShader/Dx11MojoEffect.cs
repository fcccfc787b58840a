/*
 * Holds a native MojoShader D3D11 effect handle built from effect bytecode inside a
 * `Dx11MojoShaderContext`. Each method forwards to one native call and passes its status to
 * `MojoShaderNative.Check`, labelled with the call and, for setters, the parameter name. The
 * begin, pass, commit and end calls are forwarded as given, and no call order is checked here.
 * `ApplyPass` uses the context's handle, so the context must still be alive while the effect is
 * used.
 */
using System;

namespace osu.Graphics.DirectX11.MojoShader
{
    internal sealed class Dx11MojoEffect : IDisposable
    {
        private readonly Dx11MojoShaderContext context;
        private IntPtr effect;

        /// <summary>
        /// Throws on a null context or empty bytecode before any native work. It also throws if the
        /// native call reports success but returns a null handle, so a constructed instance always
        /// has a non-zero effect.
        /// </summary>
        internal Dx11MojoEffect(Dx11MojoShaderContext context, byte[] effectBytes)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            if (effectBytes == null || effectBytes.Length == 0)
                throw new ArgumentException("Effect bytecode is empty.", "effectBytes");

            this.context = context;

            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_CreateEffect(
                    context.NativeContext,
                    effectBytes,
                    effectBytes.Length,
                    out effect),
                "MSH_D3D11_CreateEffect");

            if (effect == IntPtr.Zero)
                throw new InvalidOperationException("MSH_D3D11_CreateEffect returned a null effect.");
        }

        /// <summary>
        /// Goes through the context handle, unlike `BeginPass`, which passes only the effect
        /// handle.
        /// </summary>
        internal void ApplyPass(int passIndex)
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_ApplyEffectPass(context.NativeContext, effect, passIndex),
                "MSH_D3D11_ApplyEffectPass");
        }

        /// <summary>
        /// Returns the integer that the native begin call writes to its out parameter, unchanged.
        /// </summary>
        internal int Begin()
        {
            int value;

            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_BeginEffect(effect, out value),
                "MSH_D3D11_BeginEffect");

            return value;
        }

        internal void BeginPass(int passIndex)
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_BeginEffectPass(effect, passIndex),
                "MSH_D3D11_BeginEffectPass");
        }

        internal void Commit()
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_CommitEffect(effect),
                "MSH_D3D11_CommitEffect");
        }

        internal void EndPass()
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_EndEffectPass(effect),
                "MSH_D3D11_EndEffectPass");
        }

        internal void End()
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_EndEffect(effect),
                "MSH_D3D11_EndEffect");
        }

        internal void SetFloat(string name, float value)
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_SetFloat(effect, name, value),
                "MSH_D3D11_SetFloat " + name);
        }

        internal void SetVector2(string name, float x, float y)
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_SetVector2(effect, name, x, y),
                "MSH_D3D11_SetVector2 " + name);
        }

        internal void SetVector4(string name, float x, float y, float z, float w)
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_SetVector4(effect, name, x, y, z, w),
                "MSH_D3D11_SetVector4 " + name);
        }

        internal void SetTechnique(string name)
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_SetTechnique(effect, name),
                "MSH_D3D11_SetTechnique " + name);
        }

        /// <summary>
        /// Flattens the XNA matrix into 16 floats in field order, M11 to M44, row by row; no
        /// transpose is done here.
        /// </summary>
        internal void SetMatrix(string name, Microsoft.Xna.Framework.Matrix matrix)
        {
            float[] values =
            {
                matrix.M11, matrix.M12, matrix.M13, matrix.M14,
                matrix.M21, matrix.M22, matrix.M23, matrix.M24,
                matrix.M31, matrix.M32, matrix.M33, matrix.M34,
                matrix.M41, matrix.M42, matrix.M43, matrix.M44
            };

            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_SetMatrix(effect, name, values),
                "MSH_D3D11_SetMatrix " + name);
        }

        internal void DebugDumpParams()
        {
            MojoShaderNative.Check(
                MojoShaderNative.MSH_D3D11_DebugDumpEffectParams(effect),
                "MSH_D3D11_DebugDumpEffectParams");

            string.IsNullOrEmpty(MojoShaderNative.GetLastError());
        }

        /// <summary>
        /// Destroys the native effect once and clears the handle, so repeated calls do nothing. The
        /// context is not touched.
        /// </summary>
        public void Dispose()
        {
            if (effect != IntPtr.Zero)
            {
                MojoShaderNative.MSH_D3D11_DestroyEffect(effect);
                effect = IntPtr.Zero;
            }
        }
    }
}
