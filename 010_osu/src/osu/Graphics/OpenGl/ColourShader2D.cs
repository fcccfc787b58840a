/*
 * Builds a minimal GLSL program that multiplies 2D positions by a projection matrix and passes
 * each vertex colour through unchanged. The constructor compiles both stages, fixes the attribute
 * locations and links; on a link error it deletes the program and shaders, then throws with the GL
 * log. Begin and End switch the program on and off, and Set uploads a matrix to a named uniform.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;

#nullable enable

namespace osu.Graphics.OpenGl;

public sealed class ColourShader2D : IDisposable
{
    private int prog, vs, fs;
    /// <summary>
    /// Caches uniform locations by name, including -1 for names the linked program lacks, so each
    /// name reaches GL once and Set skips missing uniforms.
    /// </summary>
    private readonly Dictionary<string, int> u = new();

    private static readonly string vsSrc = """
            attribute vec2 m_Position;
            attribute vec4 m_Colour;

            varying vec4 v_Colour;

            uniform mat4 g_ProjMatrix;

            void main(void)
            {
                gl_Position = g_ProjMatrix * vec4(m_Position.xy, 0.0, 1.0);
                v_Colour = m_Colour;
            }
        """;

    private static readonly string fsSrc = """
            #ifdef GL_ES
                precision mediump float;
            #endif

            varying vec4 v_Colour;

            void main(void)
            {
                gl_FragColor = v_Colour;
            }
        """;

    public ColourShader2D()
    {
        if(!GlControl.SupportsGLSL) throw new Exception("ColourShader2D requires GLSL support");
        vs = Compile(ShaderType.VertexShader, vsSrc);
        try { fs = Compile(ShaderType.FragmentShader, fsSrc); } catch { Cleanup(); throw; }
        prog = GL.CreateProgram();
        GL.AttachShader(prog, vs);
        GL.AttachShader(prog, fs);
        // These locations take effect only because they are bound before LinkProgram.
        GL.BindAttribLocation(prog, 0, "m_Position");
        GL.BindAttribLocation(prog, 1, "m_Colour");
        GL.LinkProgram(prog);
        GL.GetProgram(prog, GetProgramParameterName.LinkStatus, out var ok);
        if(ok == 0) { var log = GL.GetProgramInfoLog(prog); Cleanup(); throw new Exception("GL link failed: " + log); }
    }
    public void Begin() => GL.UseProgram(prog);
    public void End()   => GL.UseProgram(0);
    private int UL(string name)
    {
        if(u.TryGetValue(name, out var l)) return l;
        l = GL.GetUniformLocation(prog, name);
        u[name] = l;
        return l;
    }
    /// <summary>
    /// glUniform writes to the program currently in use, so call this between Begin and End.
    /// </summary>
    public void Set(string name, Matrix4 m) { var l = UL(name); if(l >= 0) GL.UniformMatrix4(l, false, ref m); }

    private static int Compile(ShaderType type, string src)
    {
        var sh = GL.CreateShader(type);
        GL.ShaderSource(sh, src);
        GL.CompileShader(sh);
        GL.GetShader(sh, ShaderParameter.CompileStatus, out var ok);
        if(ok == 0) { var log = GL.GetShaderInfoLog(sh); GL.DeleteShader(sh); throw new Exception(type + " compile failed: " + log); }
        return sh;
    }
    private void Cleanup()
    {
        if(prog != 0) GL.DeleteProgram(prog);
        if(vs != 0) GL.DeleteShader(vs);
        if(fs != 0) GL.DeleteShader(fs);
        // Zeroing the ids makes a second Dispose do nothing.
        prog = vs = fs = 0;
    }
    public void Dispose() => Cleanup();
}
