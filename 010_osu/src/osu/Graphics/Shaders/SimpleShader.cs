/*
 * Wraps one GL program built from vertex and fragment sources supplied by the caller. Construction
 * compiles, binds four attributes, links, and on GL 3 or later creates a VAO, deleting partial
 * objects and throwing on any compile or link failure. Set calls reach this program only while it
 * is in use between Begin and End.
 */
using Microsoft.Xna.Framework;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;

namespace osu.Graphics.Shaders
{
    internal sealed class SimpleShader : IDisposable
    {
        private int prog = 0;
        private int vs = 0;
        private int fs = 0;
        private int vao = 0;

        private readonly Dictionary<string, int> u = new Dictionary<string, int>();

        /// <summary>
        /// Both sources must declare attributes under the names bound below for their indices to be
        /// fixed.
        /// </summary>
        public SimpleShader(string vsSrc, string fsSrc)
        {
            vs = Compile(ShaderType.VertexShader, vsSrc);
            try
            {
                fs = Compile(ShaderType.FragmentShader, fsSrc);
            }
            catch
            {
                Cleanup();
                throw;
            }

            prog = GL.CreateProgram();
            GL.AttachShader(prog, vs);
            GL.AttachShader(prog, fs);

            // These bindings count only because they come before LinkProgram; vertex pointers must
            // use indices 0 to 3.
            GL.BindAttribLocation(prog, 0, "m_Position");
            GL.BindAttribLocation(prog, 1, "m_Colour");
            GL.BindAttribLocation(prog, 2, "m_TexCoord");
            GL.BindAttribLocation(prog, 3, "m_Time");

            GL.LinkProgram(prog);
            GL.GetProgram(prog, GetProgramParameterName.LinkStatus, out int ok);
            if (ok == 0)
            {
                string log = GL.GetProgramInfoLog(prog);
                Cleanup();
                throw new Exception("GL link failed: " + log);
            }

            // Exceptions from the version query or VAO setup are swallowed, so construction still
            // succeeds without a VAO.
            try
            {
                GL.GetInteger(GetPName.MajorVersion, out int maj);
                GL.GetInteger(GetPName.MinorVersion, out int min);
                if (maj >= 3)
                {
                    GL.GenVertexArrays(1, out vao);
                    GL.BindVertexArray(vao);
                }
            }
            catch { }
        }

        public void Begin()
        {
            GL.UseProgram(prog);
        }

        public void End()
        {
            GL.UseProgram(0);
        }

        // ─── uniform helpers ───────────────────────────────────────
        private int UL(string name)
        {
            // Caches one location per name, including -1 for names the program lacks, which GL
            // ignores on upload.
            if (u.TryGetValue(name, out int id)) return id;
            id = GL.GetUniformLocation(prog, name);
            u[name] = id;
            return id;
        }
        public void Set(string name, float v)
        {
            GL.Uniform1(UL(name), v);
        }
        public void Set(string name, Vector2 v)
        {
            GL.Uniform2(UL(name), v.X, v.Y);
        }
        public void Set(string name, Vector4 v)
        {
            GL.Uniform4(UL(name), v.X, v.Y, v.Z, v.W);
        }
        public void Set(string name, int v)
        {
            GL.Uniform1(UL(name), v);
        }
        public void Set(string name, bool v)
        {
            // Booleans go up as 1 or 0 through the integer uniform call.
            GL.Uniform1(UL(name), v ? 1 : 0);
        }
        public void Set(string name, OpenTK.Matrix4 m)
        {
            // OpenTK 1.x: UniformMatrix4 takes ref + transpose flag
            GL.UniformMatrix4(UL(name), false, ref m);
        }

        // ─── compile/link ──────────────────────────────────────────
        private static int Compile(ShaderType type, string src)
        {
            // Compiles one stage and returns it only on success; otherwise it deletes the shader
            // and throws with the log.
            int id = GL.CreateShader(type);
            GL.ShaderSource(id, src);
            GL.CompileShader(id);
            GL.GetShader(id, ShaderParameter.CompileStatus, out int ok);
            if (ok == 0)
            {
                string log = GL.GetShaderInfoLog(id);
                GL.DeleteShader(id);
                throw new Exception($"{type} compile failed: {log}");
            }
            return id;
        }

        private void Cleanup()
        {
            if (prog != 0) GL.DeleteProgram(prog);
            if (vs != 0) GL.DeleteShader(vs);
            if (fs != 0) GL.DeleteShader(fs);
            if (vao != 0) GL.DeleteVertexArray(vao);
            // Zeroing every handle makes a repeated Cleanup or Dispose harmless.
            prog = vs = fs = vao = 0;
        }
        public void Dispose()
        {
            Cleanup();
        }
    }
}
