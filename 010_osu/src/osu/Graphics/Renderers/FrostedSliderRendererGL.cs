/*
 * Draws a slider sprite with a frosted-glass look. The current frame in GameBase.RenderTarget is
 * blurred with a dual Kawase filter and shown through the sprite wherever its mask texture is set.
 * Draw is the entry point: it compiles three GLSL programs on first use, keeps a pyramid of render
 * targets sized to the window, runs RenderBlur to fill blurTargets[0] with the blurred frame, and
 * then draws the base texture with the compositing program reading that frame. Shader handles,
 * uniform locations and targets live in static fields shared by all calls, and Dispose or
 * DisposeBlurTargets release them so the next Draw rebuilds them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.OpenGl;
using osu.Graphics.Sprites;
using RenderTarget2D = osu.Graphics.OpenGl.RenderTarget2D;

namespace osu.Graphics.Renderers {
    internal static class FrostedSliderRendererGL {
        /// <summary>
        /// Number of downsample steps. With 3 there are four targets, running from full size down
        /// to one eighth of the window per side.
        /// </summary>
        private const int BLUR_ITERATIONS = 3;
        private static int kawaseDownProgram;

        private static int kawaseUpProgram;

        private static int textureBlurredProgram;

        private static int kawaseDownHalfPixelLoc;

        private static int kawaseDownSamplerLoc;

        private static int kawaseUpHalfPixelLoc;

        private static int kawaseUpSamplerLoc;

        private static int blurredResolutionLoc;

        private static int blurredFrameSamplerLoc;

        private static int blurredMaskSamplerLoc;

        private static int blurredBaseSamplerLoc;

        /// <summary>
        /// Index i holds a target of the window size shifted right by i, so index 0 is full size
        /// and receives the final blurred frame.
        /// </summary>
        private static RenderTarget2D[] blurTargets;

        /// <summary>
        /// Window size the targets were built for; zero means none are built.
        /// </summary>
        private static int targetWidth;

        private static int targetHeight;

        private const string FullscreenVertexSource = "\r\n            #version 120\r\n\r\n            varying vec2 v_TexCoord;\r\n\r\n            void main(void)\r\n            {\r\n                gl_Position = gl_ModelViewProjectionMatrix * gl_Vertex;\r\n                v_TexCoord = gl_MultiTexCoord0.xy;\r\n            }";

        private const string SpriteVertexSource = "\r\n            #version 120\r\n\r\n            varying vec4 v_Colour;\r\n            varying vec2 v_TexCoord;\r\n\r\n            void main(void)\r\n            {\r\n                gl_Position = gl_ModelViewProjectionMatrix * gl_Vertex;\r\n                v_TexCoord = gl_MultiTexCoord0.xy;\r\n                v_Colour = gl_Color;\r\n            }";

        /// <summary>
        /// Downsample: the centre sample weighted 4 plus four diagonal samples four half-pixels
        /// away, divided by 8 so the weights sum to one.
        /// </summary>
        private const string KawaseDownFragmentSource = "\r\n            #version 120\r\n\r\n            varying vec2 v_TexCoord;\r\n\r\n            uniform sampler2D m_Sampler;\r\n            uniform vec2 m_HalfPixel;\r\n\r\n            #define OFFSET 4.0\r\n\r\n            void main(void)\r\n            {\r\n                vec4 sum = texture2D(m_Sampler, v_TexCoord) * 4.0;\r\n\r\n                for (int x = -1; x <= 1; x += 2)\r\n                {\r\n                    for (int y = -1; y <= 1; y += 2)\r\n                    {\r\n                        sum += texture2D(m_Sampler, v_TexCoord + m_HalfPixel * vec2(float(x), float(y)) * OFFSET);\r\n                    }\r\n                }\r\n\r\n                gl_FragColor = sum / 8.0;\r\n            }";

        /// <summary>
        /// Upsample: four edge samples at twice the offset weighted 1 and four diagonal samples
        /// weighted 2, so the total weight of 12 is divided out.
        /// </summary>
        private const string KawaseUpFragmentSource = "\r\n            #version 120\r\n\r\n            varying vec2 v_TexCoord;\r\n\r\n            uniform sampler2D m_Sampler;\r\n            uniform vec2 m_HalfPixel;\r\n\r\n            #define OFFSET 4.0\r\n\r\n            void main(void)\r\n            {\r\n                vec4 sum = vec4(0.0);\r\n\r\n                for (int x = -1; x <= 1; x++)\r\n                {\r\n                    for (int y = -1; y <= 1; y++)\r\n                    {\r\n                        if (x == 0 && y == 0)\r\n                            continue;\r\n                        else if (x == 0 || y == 0)\r\n                            sum += texture2D(m_Sampler, v_TexCoord + m_HalfPixel * vec2(float(x) * 2.0, float(y) * 2.0) * OFFSET);\r\n                        else\r\n                            sum += texture2D(m_Sampler, v_TexCoord + m_HalfPixel * vec2(float(x), float(y)) * OFFSET) * 2.0;\r\n                    }\r\n                }\r\n\r\n                gl_FragColor = sum / 12.0;\r\n            }";

        /// <summary>
        /// Samples the blurred frame at the fragment's screen position, not at the sprite's texture
        /// coordinate. Where the mask's red channel is above zero, the base colour is laid over the
        /// opaque blur; a base alpha of 0.25 gives 25% base and 75% blur at full alpha. Elsewhere
        /// the base colour is used unchanged, and both cases are tinted by the vertex colour.
        /// </summary>
        private const string TextureBlurredFragmentSource = "\r\n            #version 120\r\n\r\n            varying vec4 v_Colour;\r\n            varying vec2 v_TexCoord;\r\n\r\n            uniform vec2 g_Resolution;\r\n            uniform sampler2D g_FrameSampler;\r\n            uniform sampler2D g_MaskSampler;\r\n            uniform sampler2D m_Sampler;\r\n\r\n            vec4 blend(vec4 a, vec4 b)\r\n            {\r\n                float newAlpha = mix(b.a, 1.0, a.a);\r\n                vec3 newColor = mix(b.a * b.rgb, a.rgb, a.a);\r\n                float divideFactor = (newAlpha > 0.001 ? (1.0 / newAlpha) : 1.0);\r\n                return vec4(divideFactor * newColor, newAlpha);\r\n            }\r\n\r\n            void main(void)\r\n            {\r\n                vec2 frame_uv = gl_FragCoord.xy / g_Resolution;\r\n\r\n                vec4 base_col = texture2D(m_Sampler, v_TexCoord);\r\n                vec4 blur_col = vec4(texture2D(g_FrameSampler, frame_uv).rgb, 1.0);\r\n\r\n                vec4 final_col;\r\n\r\n                if (texture2D(g_MaskSampler, v_TexCoord).r > 0.0)\r\n                    final_col = blend(base_col, blur_col);\r\n                else\r\n                    final_col = base_col;\r\n\r\n                gl_FragColor = v_Colour * final_col;\r\n            }";

        internal static void Draw(pSpriteFrosted sprite, TextureGl baseTexture, TextureGl maskTexture, Vector2 currentPos, Vector2 origin, Color drawColour, Vector2 scaleVector, float rotation, Rectangle? srcRect, SpriteEffects effect) {
            // If the setting is off or any prerequisite is missing, this falls back to a plain
            // draw of the base texture, and that draw is skipped too when the base is null.
            if (!ConfigManager.sFrostedSliders || sprite == null || baseTexture == null || maskTexture == null || GameBase.RenderTarget == null || GameBase.RenderTarget.Texture == null || !GlControl.SupportsGLSL || !GlControl.CanUseFBO) {
                baseTexture?.Draw(currentPos, origin, drawColour, scaleVector, rotation, srcRect, effect);
                return;
            }

            // Order matters: the programs and targets must exist before RenderBlur fills
            // blurTargets[0], which this draw then samples.
            EnsureInitialized();
            EnsureBlurTargets();
            RenderBlur();

            int previousProgram;
            GL.GetInteger(GetPName.CurrentProgram, out previousProgram);
            // The saved program and attributes are restored in finally, so a throw mid-draw still
            // leaves the caller's GL state as it was.
            GL.PushAttrib(AttribMask.TextureBit | AttribMask.ColorBufferBit | AttribMask.EnableBit | AttribMask.DepthBufferBit);

            try {
                GL.Disable(EnableCap.DepthTest);
                GL.Enable(EnableCap.Blend);
                DisableVertexAttribArrays();

                GL.UseProgram(textureBlurredProgram);
                // Resolution is the window size, which matches blurTargets[0], so gl_FragCoord
                // divided by it gives 0..1 coordinates into the blurred frame.
                GL.Uniform2(blurredResolutionLoc, (float)GameBase.WindowWidth, (float)GameBase.WindowHeight);
                // The sampler uniforms map the base texture to unit 0, the blurred frame to unit 1
                // and the mask to unit 2, matching the bindings below.
                GL.Uniform1(blurredBaseSamplerLoc, 0);
                GL.Uniform1(blurredFrameSamplerLoc, 1);
                GL.Uniform1(blurredMaskSamplerLoc, 2);

                GL.ActiveTexture(TextureUnit.Texture1);
                GL.BindTexture(TextureTarget.Texture2D, blurTargets[0].Texture.TextureId);
                GL.ActiveTexture(TextureUnit.Texture2);
                GL.BindTexture(TextureTarget.Texture2D, maskTexture.TextureId);
                // Unit 0 is left active so the base texture's own draw binds its texture where
                // m_Sampler reads.
                GL.ActiveTexture(TextureUnit.Texture0);

                GlControl.ResetState();
                baseTexture.Draw(currentPos, origin, drawColour, scaleVector, rotation, srcRect, effect);

                // Units 2 and 1 are cleared after the draw so later drawing does not keep sampling
                // the blur or mask textures.
                GL.ActiveTexture(TextureUnit.Texture2);
                GL.BindTexture(TextureTarget.Texture2D, 0);
                GL.ActiveTexture(TextureUnit.Texture1);
                GL.BindTexture(TextureTarget.Texture2D, 0);
                GL.ActiveTexture(TextureUnit.Texture0);
            }
            finally {
                GL.UseProgram(previousProgram);
                GL.PopAttrib();
                GL.ActiveTexture(TextureUnit.Texture0);
                GlControl.ResetState();
            }
        }

        private static void EnsureInitialized() {
            // The compositing program is created last, so a nonzero handle means all three
            // programs linked.
            if (textureBlurredProgram != 0) {
                return;
            }

            try {
                kawaseDownProgram = CreateProgram(FullscreenVertexSource, KawaseDownFragmentSource);
                kawaseUpProgram = CreateProgram(FullscreenVertexSource, KawaseUpFragmentSource);
                textureBlurredProgram = CreateProgram(SpriteVertexSource, TextureBlurredFragmentSource);
            }
            catch {
                // Deletes any programs already created and resets the handles, so the next Draw
                // retries from scratch; the exception still reaches the caller.
                Dispose();
                throw;
            }

            // Locations are looked up by the uniform names in the shader sources. Renaming one
            // side without the other gives a location of -1, and that uniform is never set.
            kawaseDownHalfPixelLoc = GL.GetUniformLocation(kawaseDownProgram, "m_HalfPixel");
            kawaseDownSamplerLoc = GL.GetUniformLocation(kawaseDownProgram, "m_Sampler");
            kawaseUpHalfPixelLoc = GL.GetUniformLocation(kawaseUpProgram, "m_HalfPixel");
            kawaseUpSamplerLoc = GL.GetUniformLocation(kawaseUpProgram, "m_Sampler");
            blurredResolutionLoc = GL.GetUniformLocation(textureBlurredProgram, "g_Resolution");
            blurredFrameSamplerLoc = GL.GetUniformLocation(textureBlurredProgram, "g_FrameSampler");
            blurredMaskSamplerLoc = GL.GetUniformLocation(textureBlurredProgram, "g_MaskSampler");
            blurredBaseSamplerLoc = GL.GetUniformLocation(textureBlurredProgram, "m_Sampler");
        }

        private static int CreateProgram(string vertexSource, string fragmentSource) {
            int vertexShader = TextureGl.Compile(ShaderType.VertexShader, vertexSource);
            int fragmentShader = TextureGl.Compile(ShaderType.FragmentShader, fragmentSource);
            int program = GL.CreateProgram();

            GL.AttachShader(program, vertexShader);
            GL.AttachShader(program, fragmentShader);
            GL.LinkProgram(program);

            int linkStatus;
            GL.GetProgram(program, GetProgramParameterName.LinkStatus, out linkStatus);
            string log = GL.GetProgramInfoLog(program);

            // The shaders are detached and deleted before the status check, so they are released
            // on both success and failure; the linked program no longer needs them.
            GL.DetachShader(program, vertexShader);
            GL.DetachShader(program, fragmentShader);
            GL.DeleteShader(vertexShader);
            GL.DeleteShader(fragmentShader);

            // On link failure the program is deleted and the info log is put into the exception
            // message.
            if (linkStatus == 0) {
                GL.DeleteProgram(program);
                throw new Exception("Frosted slider shader link failed:\n" + log);
            }

            return program;
        }

        private static void EnsureBlurTargets() {
            // Clamped to 1 so a zero-size window still yields valid targets.
            int width = Math.Max(1, GameBase.WindowWidth);
            int height = Math.Max(1, GameBase.WindowHeight);

            // Targets are rebuilt only when the window size changes.
            if (blurTargets != null && targetWidth == width && targetHeight == height) {
                return;
            }

            DisposeBlurTargets();
            targetWidth = width;
            targetHeight = height;
            blurTargets = new RenderTarget2D[1 + BLUR_ITERATIONS];

            for (int i = 0; i <= BLUR_ITERATIONS; i++) {
                // Each level halves the previous one, with a floor of 1. A 1920x1080 window gives
                // 1920x1080, 960x540, 480x270 and 240x135.
                int levelWidth = Math.Max(1, width >> i);
                int levelHeight = Math.Max(1, height >> i);
                blurTargets[i] = new RenderTarget2D(levelWidth, levelHeight);
            }
        }

        internal static void DisposeBlurTargets() {
            if (blurTargets == null) {
                return;
            }

            for (int i = 0; i < blurTargets.Length; i++) {
                if (blurTargets[i] != null) {
                    // The target's texture is disposed separately, before the target itself.
                    blurTargets[i].Texture.Dispose();
                    blurTargets[i].Dispose();
                    blurTargets[i] = null;
                }
            }

            blurTargets = null;
            // Clearing the array and the size together means the next EnsureBlurTargets always
            // rebuilds.
            targetWidth = 0;
            targetHeight = 0;
        }

        private static void RenderBlur() {
            if (blurTargets == null || GameBase.RenderTarget == null) {
                return;
            }

            int previousProgram;
            GL.GetInteger(GetPName.CurrentProgram, out previousProgram);
            // Blend state is captured here and restored explicitly in finally, alongside
            // PopAttrib.
            bool blendEnabled = GL.IsEnabled(EnableCap.Blend);
            GL.PushAttrib(AttribMask.TextureBit | AttribMask.ColorBufferBit | AttribMask.EnableBit | AttribMask.DepthBufferBit);

            try {
                // Blending is off so each pass overwrites its target instead of mixing with the
                // target's earlier contents.
                GL.Disable(EnableCap.Blend);
                GL.Disable(EnableCap.DepthTest);
                DisableVertexAttribArrays();

                // Half-pixel offsets come from the full window size and are reused unchanged at
                // every level.
                float halfPixelX = 0.5f / Math.Max(1, GameBase.WindowWidth);
                float halfPixelY = 0.5f / Math.Max(1, GameBase.WindowHeight);

                GL.ActiveTexture(TextureUnit.Texture0);
                GL.UseProgram(kawaseDownProgram);
                GL.Uniform1(kawaseDownSamplerLoc, 0);
                GL.Uniform2(kawaseDownHalfPixelLoc, halfPixelX, halfPixelY);

                // The first downsample reads the frame from GameBase.RenderTarget into level 1, so
                // level 0 is not written until the upsample chain.
                blurTargets[1].Bind();
                GL.BindTexture(TextureTarget.Texture2D, GameBase.RenderTarget.Texture.TextureId);
                DrawFullscreenQuad(blurTargets[1].Width, blurTargets[1].Height);
                blurTargets[1].Unbind();

                // With 3 iterations this runs level 1 into level 2, then level 2 into level 3.
                for (int i = 1; i < BLUR_ITERATIONS; i++) {
                    blurTargets[i + 1].Bind();
                    GL.BindTexture(TextureTarget.Texture2D, blurTargets[i].Texture.TextureId);
                    DrawFullscreenQuad(blurTargets[i + 1].Width, blurTargets[i + 1].Height);
                    blurTargets[i + 1].Unbind();
                }

                GL.UseProgram(kawaseUpProgram);
                GL.Uniform1(kawaseUpSamplerLoc, 0);
                GL.Uniform2(kawaseUpHalfPixelLoc, halfPixelX, halfPixelY);

                // The upsample walks back from level 3 into 2, 2 into 1 and 1 into 0, leaving the
                // final blur in blurTargets[0] for Draw.
                for (int i = BLUR_ITERATIONS; i > 0; i--) {
                    blurTargets[i - 1].Bind();
                    GL.BindTexture(TextureTarget.Texture2D, blurTargets[i].Texture.TextureId);
                    DrawFullscreenQuad(blurTargets[i - 1].Width, blurTargets[i - 1].Height);
                    blurTargets[i - 1].Unbind();
                }

                // Unbinds the last source texture from unit 0 before state is restored.
                GL.BindTexture(TextureTarget.Texture2D, 0);
            }
            finally {
                GL.UseProgram(previousProgram);
                if (blendEnabled) {
                    GL.Enable(EnableCap.Blend);
                }
                else {
                    GL.Disable(EnableCap.Blend);
                }

                GL.PopAttrib();
                GL.ActiveTexture(TextureUnit.Texture0);
                GlControl.ResetState();
            }
        }

        private static void DrawFullscreenQuad(int width, int height) {
            GlControl.BindBuffer(BufferTarget.ArrayBuffer, 0);
            GlControl.BindBuffer(BufferTarget.ElementArrayBuffer, 0);

            // Covers 0..width by 0..height with texture coordinates spanning the whole source, so
            // each pass maps its entire source onto its entire target.
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(0f, 1f);
            GL.Vertex2(0f, height);
            GL.TexCoord2(1f, 1f);
            GL.Vertex2(width, height);
            GL.TexCoord2(1f, 0f);
            GL.Vertex2(width, 0f);
            GL.TexCoord2(0f, 0f);
            GL.Vertex2(0f, 0f);
            GL.End();
        }

        private static void DisableVertexAttribArrays() {
            // Switches off generic attribute arrays 0 to 2 and the buffer bindings left by other
            // drawing code, so they do not feed the draws here.
            GL.DisableVertexAttribArray(0);
            GL.DisableVertexAttribArray(1);
            GL.DisableVertexAttribArray(2);
            GlControl.BindBuffer(BufferTarget.ArrayBuffer, 0);
            GlControl.BindBuffer(BufferTarget.ElementArrayBuffer, 0);
        }

        internal static void Dispose() {
            DisposeBlurTargets();

            // Each handle is deleted only when nonzero and then zeroed, so Dispose can run
            // repeatedly or after a partial initialization.
            if (kawaseDownProgram != 0) {
                GL.DeleteProgram(kawaseDownProgram);
                kawaseDownProgram = 0;
            }

            if (kawaseUpProgram != 0) {
                GL.DeleteProgram(kawaseUpProgram);
                kawaseUpProgram = 0;
            }

            if (textureBlurredProgram != 0) {
                GL.DeleteProgram(textureBlurredProgram);
                textureBlurredProgram = 0;
            }

            // Locations are reset because they belonged to the deleted programs; EnsureInitialized
            // looks them up again.
            kawaseDownHalfPixelLoc = 0;
            kawaseDownSamplerLoc = 0;
            kawaseUpHalfPixelLoc = 0;
            kawaseUpSamplerLoc = 0;
            blurredResolutionLoc = 0;
            blurredFrameSamplerLoc = 0;
            blurredMaskSamplerLoc = 0;
            blurredBaseSamplerLoc = 0;
        }
    }
}
