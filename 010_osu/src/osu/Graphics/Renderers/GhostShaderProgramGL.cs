/*
 * Compiles and links a GLSL 1.20 program that draws a ghost silhouette as a signed distance field
 * over a quad's 0..1 texture coordinates, with an animated zigzag hem and soft edges. Create hands
 * both sources to build, which compiles each stage, binds aPos to attribute 0 and aTex to 1 before
 * linking, then caches attribute and uniform locations in the public fields. If compiling or
 * linking fails, Create returns false and LastLog holds the GL info log. Use makes the program
 * current, and Dispose deletes the program and shaders and resets their handles to 0.
 */
using System;
using OpenTK.Graphics.OpenGL;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// OpenGL shader program for the ghost shader.
    /// </summary>
    internal sealed class GhostShaderProgramGL : IDisposable
    {
        /// <summary>
        /// Stays 0 until build reaches the link step; it is set even if linking then fails.
        /// </summary>
        public int Program { get; private set; }
        /// <summary>
        /// Shader handles; compile returns 0 for a stage that failed, so 0 means nothing to delete.
        /// </summary>
        int vs, fs;

        // Fixed names the renderer uses
        public int aPos, aTex;

        /// <summary>
        /// The fragment source declares uBlendRange as a vec2 and reads only its x component as the
        /// edge width.
        /// </summary>
        public int uTime, uBlendRange, uAlpha;
        public string LastLog = "";

        public bool Create()
        {
            const string vsrc = @"#version 120
            attribute vec2 aPos;
            attribute vec2 aTex;
            varying vec2 v_Tex;
            void main(){
                v_Tex = aTex;
                // Expect a fixed-function ortho already set (gl_ModelViewProjectionMatrix)
                gl_Position = gl_ModelViewProjectionMatrix * vec4(aPos, 0.0, 1.0);
            }";

            const string fsrc = @"#version 120
            varying vec2 v_Tex;
            uniform float uTime;
            uniform vec2  uBlendRange; // x = px for AA
            uniform float uAlpha;      // global opacity (multiplies edge alpha)

            const float PI = 3.14159265359;

            float distanceToBox(vec2 pos, vec2 size){
                vec2 d = abs(pos) - size;
                return length(max(d, 0.0)) + min(max(d.x, d.y), 0.0);
            }

            float easeInCirc(float x){ return 1.0 - sqrt(1.0 - x*x); }

            float mainBody(vec2 pos){
                float topCircle = distance(pos, vec2(0.5, 0.375)) - 0.375;
                float box = distanceToBox(pos - vec2(0.5, 0.75), vec2(0.375, 0.375));
                return min(topCircle, box);
            }

            float eyes(vec2 pos){
                vec2 eye_position = vec2(0.125, 0.375);
                return distance(vec2(abs(pos.x - 0.5), pos.y), eye_position) - 0.0625;
            }

            float zigzag(vec2 pos){
                const float corner_radius = 0.0625;
                float strength   = sin(pos.x * PI);
                float threshold  = 0.875 + (cos((pos.x - uTime) * (PI*2.0*4.0)) * 0.5 + 0.5) * 0.125 * strength;
                float distToEdge = 0.375 - abs(pos.x - 0.5);
                if (distToEdge < corner_radius)
                    threshold -= easeInCirc(1.0 - distToEdge / corner_radius) * corner_radius;
                return pos.y - threshold;
            }

            void main(){
                // v_Tex is 0..1 across the quad
                float dst = mainBody(v_Tex);
                dst = max(dst, -eyes(v_Tex));
                dst = max(dst,  zigzag(v_Tex));

                float px = uBlendRange.x; // AA width in 'texel' units
                float edgeAlpha = (px <= 0.0) ? (dst < 0.0 ? 1.0 : 0.0) : clamp(-dst / px, 0.0, 1.0);

                gl_FragColor = vec4(1.0, 1.0, 1.0, edgeAlpha * uAlpha);
            }";

            return build(vsrc, fsrc);
        }

        public void Use() => GL.UseProgram(Program);

        public void Dispose()
        {
            if (Program != 0) GL.DeleteProgram(Program);
            if (vs != 0) GL.DeleteShader(vs);
            if (fs != 0) GL.DeleteShader(fs);

            Program = vs = fs = 0;
        }

        bool build(string vsSrc, string fsSrc)
        {
            // compile
            string vlog, flog;
            vs = compile(ShaderType.VertexShader, vsSrc, out vlog);
            fs = compile(ShaderType.FragmentShader, fsSrc, out flog);

            // If either stage fails, both logs are kept, and a stage that did compile stays in vs
            // or fs for Dispose to delete.
            if (vs == 0 || fs == 0) { LastLog = vlog + "\n" + flog; return false; }

            // link
            Program = GL.CreateProgram();
            GL.AttachShader(Program, vs);
            GL.AttachShader(Program, fs);
            // Binding before linking fixes aPos at 0 and aTex at 1, and the lookups below then
            // read those locations back.
            GL.BindAttribLocation(Program, 0, "aPos");
            GL.BindAttribLocation(Program, 1, "aTex");
            GL.LinkProgram(Program);

            string linkLog;
            // On a failed link the program and shaders are kept, so Dispose still frees them.
            if (!getLinkStatus(Program, out linkLog)) { LastLog = linkLog; return false; }

            // cache locations
            aPos = GL.GetAttribLocation(Program, "aPos");
            aTex = GL.GetAttribLocation(Program, "aTex");

            uTime = GL.GetUniformLocation(Program, "uTime");
            uBlendRange = GL.GetUniformLocation(Program, "uBlendRange");
            uAlpha = GL.GetUniformLocation(Program, "uAlpha");

            return true;
        }

        int compile(ShaderType type, string src, out string log)
        {
            int s = GL.CreateShader(type);
            GL.ShaderSource(s, src);
            GL.CompileShader(s);
            int ok; GL.GetShader(s, ShaderParameter.CompileStatus, out ok);
            log = GL.GetShaderInfoLog(s);
            // The log is read before the failed shader is deleted, so returning 0 leaves nothing
            // to free.
            if (ok == 0) { GL.DeleteShader(s); return 0; }
            return s;
        }

        bool getLinkStatus(int prog, out string log)
        {
            int ok; GL.GetProgram(prog, GetProgramParameterName.LinkStatus, out ok);
            log = GL.GetProgramInfoLog(prog);
            return ok != 0;
        }
    }
}
