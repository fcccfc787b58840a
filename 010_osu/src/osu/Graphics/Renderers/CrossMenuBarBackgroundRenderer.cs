/*
 * Draws an animated background of a vertical colour gradient crossed by seven moving sine bands,
 * using whichever graphics backend GameBase reports, checked in the order DX11, Direct3D and
 * OpenGL. Initialize must run first. It clears or sets the shared _disabled flag, which every
 * later entry point checks, and builds the backend's shaders and buffers. Update adds elapsed time
 * to _time once per frame, and each backend divides that value by 1000 before passing it to its
 * shader or geometry code. UpdateEffectColors reads the top and bottom colours from the skin and
 * keeps them both as Color, for OpenGL, and as normalised Vector3 values, for the DirectX paths.
 * Draw then sends the frame to the backend that Initialize chose.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using OpenTK.Graphics.OpenGL;
using osu.Helpers;
using GeckoEngine.Helpers;
using osu.GameModes;
using osu.GameModes.Menus;
using osu.Graphics.Notifications;
using osu.Graphics.Skinning;
using osu.Graphics.OpenGl;
using RenderTarget2D = Microsoft.Xna.Framework.Graphics.RenderTarget2D;
using osu.Graphics.DirectX11;
using osu.Graphics.DirectX11.MojoShader;
using osu.Configuration;
using PrimitiveType = Microsoft.Xna.Framework.Graphics.PrimitiveType;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// All state is static, so only one such background exists per process, and every backend
    /// shares _time, the colours and _disabled.
    /// </summary>
    public static class CrossMenuBarBackgroundRenderer
    {
        /// <summary>
        /// Persisted in ConfigManager. NotChecked, or any value that is neither False nor True,
        /// makes InitializeDirectX load and probe the primary effect, and the outcome is then saved
        /// as False (primary works) or True (use fallback).
        /// </summary>
        public enum CrossMenuBarRendererD3DFallback
        {
            /// <summary>
            /// Hits the switch's default branch, which is the only branch that runs ProbeXmbEffect.
            /// </summary>
            NotChecked, 
            False,
            True
        }

        /// <summary>
        /// Reference screen height for pixel sizes in DrawSineBand. sY = H / 1080, so a 720-pixel
        /// window scales every band by about 0.667.
        /// </summary>
        private const float REF_H = 1080f;
        /// <summary>
        /// Pixels of half-thickness per unit of band width at the reference height, before
        /// WIDTH_FACTOR is applied. Only the immediate-mode OpenGL path uses it.
        /// </summary>
        private const float THICKNESS_PER_UNIT = 110f;
        /// <summary>
        /// Pixels of wave amplitude per unit of band amplitude at the reference height.
        /// AMP_MULT_GLOBAL multiplies it further.
        /// </summary>
        private const float AMP_PER_UNIT = 600f;
        /// <summary>
        /// Band width multiplier used by every backend: the shader uniform or parameter
        /// widthFactor, and the thickness in DrawSineBand.
        /// </summary>
        private const float WIDTH_FACTOR = 1.5f;
        /// <summary>
        /// Peak alpha of the band body in the immediate-mode path. It is scaled by 0.25 on one
        /// side, depending on the band's direction.
        /// </summary>
        private const float BODY_ALPHA = 0.28f;
        /// <summary>
        /// Peak alpha of the additive white glow pass in DrawSineBand.
        /// </summary>
        private const float GLOW_ALPHA = 0.65f;
        /// <summary>
        /// Lower and upper bounds on columns per band. W / 4 is clamped into this range.
        /// </summary>
        private const int SEGMENTS_MIN = 320;
        private const int SEGMENTS_MAX = 960;
        /// <summary>
        /// Extra amplitude factor. A band amplitude of 0.20 at 1080 px becomes 0.20 * 600 * 1.6 =
        /// 192 px.
        /// </summary>
        private const float AMP_MULT_GLOBAL = 1.6f;
        /// <summary>
        /// Vertical sway of each band's centre line, in pixels at the reference height, and its
        /// angular rate against time in seconds.
        /// </summary>
        private const float OFFSET_SWAY_PX = 24f;
        private const float OFFSET_SWAY_SPEED = 0.08f;

        /// <summary>
        /// Decay applied to _tempSpeedup on each 60 fps frame. A boost of 100 shrinks to 95, then
        /// 90.25, and so on.
        /// </summary>
        private static float _speedupFalloff = 0.95f;

        /// <summary>
        /// Set by failed initialisation, a failed draw or the background-source setting. Every
        /// public method returns early while it is true, until Initialize clears it.
        /// </summary>
        private static bool _disabled;

        /// <summary>
        /// Accumulated animation time, in the same units as GameBase.TimeAccurate. The draw paths
        /// divide it by 1000.
        /// </summary>
        private static float _time;

        /// <summary>
        /// Captured during static initialisation, so the first Update measures from the moment the
        /// class was first touched.
        /// </summary>
        private static double _lastTime = GameBase.TimeAccurate;

        private static float _tempSpeedup;

        /// <summary>
        /// _xmbEffect comes from the content pipeline and _xmbFallback from a resource. The
        /// Direct3D path chooses between them.
        /// </summary>
        private static Effect _xmbEffect;
        private static Effect _xmbFallback;

        /// <summary>
        /// Cached parameter handles of the primary effect. They are null when the fallback is
        /// active or when the effect lacks that parameter, so every use is null-guarded.
        /// </summary>
        private static EffectParameter _topColorR;
        private static EffectParameter _topColorG;
        private static EffectParameter _topColorB;
        private static EffectParameter _bottomColorR;
        private static EffectParameter _bottomColorG;
        private static EffectParameter _bottomColorB;
        private static EffectParameter _resolutionX;
        private static EffectParameter _resolutionY;
        private static EffectParameter _timeParam;
        private static EffectParameter _widthFactor;
        private static EffectParameter _sineSpacing;

        /// <summary>
        /// Direct3D-only objects: the device and a full-screen quad of six VertexPositionTexture
        /// vertices with its declaration.
        /// </summary>
        private static GraphicsDevice _device;
        private static VertexDeclaration _vdecl;
        private static VertexBuffer _buffer;

        /// <summary>
        /// Must run before Draw. Calling it again resets _disabled and rebuilds the backend, for
        /// example after the background setting changes.
        /// </summary>
        public static void Initialize(GraphicsDevice device)
        {
            _disabled = false;
            // Any other background source leaves the renderer inert, and Update and Draw return at
            // once.
            if (ConfigManager.sBackgroundImageSource != Menu.BackgroundImageSource.CrossMenuBar)
            {
                _disabled = true;
                return;
            }

            // Same priority order as Draw, so the backend that was initialised is the one that
            // gets drawn.
            if (GameBase.DX11)
                InitializeDirectX11();
            else if (GameBase.D3D)
                InitializeDirectX(device);
            else if (GameBase.OGL)
                InitializeOpenGL(); 
            else 
                _disabled = true;

            // Runs after the backend setup so that, for Direct3D, the parameter handles already
            // exist when the colours are pushed.
            UpdateEffectColors();
        }

        /// <summary>
        /// Default colours used until a skin supplies its own. The _dx pair holds the same colours
        /// divided by 255, for example 81 / 255 ≈ 0.318.
        /// </summary>
        private static Color _glTop    = new Color(81, 212, 255);
        private static Color _glBottom = new Color(24, 36, 108);

        private static Vector3 _dxTop    = new Vector3(0.318f, 0.831f, 1f);
        private static Vector3 _dxBottom = new Vector3(0.094f, 0.141f, 0.424f);
        /// <summary>
        /// Tells DrawDirectX11 to upload the colours and widthFactor again. It starts true, so the
        /// first DX11 draw always uploads them.
        /// </summary>
        private static bool _dx11StaticParamsDirty = true;

        /// <summary>
        /// Returns without loading while disabled. It only fills fields and, for Direct3D, effect
        /// parameters, so it is cheap to call again whenever the skin changes.
        /// </summary>
        public static void UpdateEffectColors()
        {
            if (_disabled)
                return;

            Color top    = SkinManager.LoadColour("CrossMenuTopColour",    false);
            Color bottom = SkinManager.LoadColour("CrossMenuBottomColour", false);

            _glTop    = top;
            _glBottom = bottom;

            // Normalised to 0..1 for the DirectX effects. For example, a channel of 212 becomes
            // 0.831.
            _dxTop    = new Vector3(top.R    / 255f, top.G    / 255f, top.B    / 255f);
            _dxBottom = new Vector3(bottom.R / 255f, bottom.G / 255f, bottom.B / 255f);
            // DX11 takes the new colours lazily on its next draw. Direct3D gets them immediately
            // below.
            _dx11StaticParamsDirty = true;

            if (GameBase.D3D)
                UpdateDxColorParams();
        }

        /// <summary>
        /// Call once per frame. Elapsed is the difference in TimeAccurate since the previous call,
        /// so time keeps advancing at the same rate whatever the frame rate.
        /// </summary>
        public static void Update()
        {
            if (_disabled)
                return;

            float elapsed = (float)(GameBase.TimeAccurate - _lastTime);
            _time += elapsed;

            // The speedup is added only on 60 fps tick frames, so it decays per tick and not per
            // rendered frame. A boost of 100 adds 100, then 95, then 90.25 on following ticks.
            if (_tempSpeedup > 0f && GameBase.SixtyFramesPerSecondFrame)
            {
                _time += Math.Max(_tempSpeedup, 0f);
                _tempSpeedup *= _speedupFalloff;
            }

            // Stored after use so the next call measures only its own interval.
            _lastTime = GameBase.TimeAccurate;
        }

        /// <summary>
        /// Dispatches on the same flags as Initialize, and does nothing while disabled or when no
        /// backend flag is set.
        /// </summary>
        public static void Draw()
        {
            if (_disabled)
                return;

            if (GameBase.DX11)
            {
                DrawDirectX11();
                return;
            }

            if (GameBase.D3D)
            {
                DrawDirectX();
                return;
            }

            if (GameBase.OGL)
                DrawOpenGL();
        }

        /// <summary>
        /// Test-renders the effect into a 64×64 target cleared to magenta, with red as top colour
        /// and blue as bottom colour, and checks the centre pixel. It returns false when no usable
        /// technique exists, when the pixel is still magenta or too dark, or when anything throws.
        /// </summary>
        private static bool ProbeXmbEffect(GraphicsDevice gd, Effect fx)
        {
            RenderTarget2D rt = null;
            VertexDeclaration prevDecl = gd.VertexDeclaration;
            try
            {
                // Clearing to magenta gives a colour to test for: if the pass wrote nothing, the
                // sampled pixel keeps it.
                rt = new RenderTarget2D(gd, 64, 64, 1, SurfaceFormat.Color);
                gd.SetRenderTarget(0, rt);
                gd.Clear(Color.Magenta);

                gd.RenderState.DepthBufferEnable = false;
                gd.RenderState.AlphaBlendEnable = false;
                gd.RenderState.CullMode = CullMode.None;
                gd.VertexDeclaration = _vdecl;
                gd.Vertices[0].SetSource(_buffer, 0, VertexPositionTexture.SizeInBytes);

                // Prefers the named techniques in this order and falls back to the first one
                // present.
                EffectTechnique tech = fx.Techniques["XMB"]
                                    ?? fx.Techniques["XMB_ps3"]
                                    ?? fx.Techniques["XMB_ps2a"]
                                    ?? (fx.Techniques.Count > 0 ? fx.Techniques[0] : null);
                if (tech == null || tech.Passes.Count == 0)
                    return false;

                fx.CurrentTechnique = tech;

                // Each parameter is set only if the effect declares it, so one probe serves
                // effects that take either a Vector3 colour or per-channel floats.
                if (fx.Parameters["topColor"]    != null) fx.Parameters["topColor"].SetValue(new Vector3(1f, 0f, 0f));
                if (fx.Parameters["bottomColor"] != null) fx.Parameters["bottomColor"].SetValue(new Vector3(0f, 0f, 1f));
                if (fx.Parameters["topColorR"]    != null) fx.Parameters["topColorR"].SetValue(1f);
                if (fx.Parameters["topColorG"]    != null) fx.Parameters["topColorG"].SetValue(0f);
                if (fx.Parameters["topColorB"]    != null) fx.Parameters["topColorB"].SetValue(0f);
                if (fx.Parameters["bottomColorR"] != null) fx.Parameters["bottomColorR"].SetValue(0f);
                if (fx.Parameters["bottomColorG"] != null) fx.Parameters["bottomColorG"].SetValue(0f);
                if (fx.Parameters["bottomColorB"] != null) fx.Parameters["bottomColorB"].SetValue(1f);
                if (fx.Parameters["widthFactor"]  != null) fx.Parameters["widthFactor"].SetValue(WIDTH_FACTOR);
                if (fx.Parameters["sineSpacing"]  != null) fx.Parameters["sineSpacing"].SetValue(4f);
                if (fx.Parameters["time"]         != null) fx.Parameters["time"].SetValue(0.33f);
                if (fx.Parameters["resolutionX"]  != null) fx.Parameters["resolutionX"].SetValue(64f);
                if (fx.Parameters["resolutionY"]  != null) fx.Parameters["resolutionY"].SetValue(64f);

                fx.Begin();
                fx.CurrentTechnique.Passes[0].Begin();
                // Draws the two triangles of the full-screen quad bound above.
                gd.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
                fx.CurrentTechnique.Passes[0].End();
                fx.End();

                // Resolves the target before reading it back, then detaches it so GetTexture
                // returns the rendered contents.
                gd.ResolveRenderTarget(0);
                gd.SetRenderTarget(0, null);

                Color[] px = new Color[1];
                // Reads the single pixel at (32, 32), the centre of the 64×64 target.
                rt.GetTexture().GetData(0, new Rectangle(32, 32, 1, 1), px, 0, 1);
                Color c = px[0];

                if (c.R == 255 && c.G == 0 && c.B == 255)
                    return false;

                // Rec. 709 luma on 0..255. A pure blue pixel gives 0.0722 * 255 ≈ 18 and passes
                // the threshold of 5; a black pixel gives 0 and fails.
                int bright = (int)(0.2126 * c.R + 0.7152 * c.G + 0.0722 * c.B);
                return bright >= 5;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs on every exit path and restores the render target and vertex declaration
                // from before the probe.
                gd.SetRenderTarget(0, null);
                gd.VertexDeclaration = prevDecl;
                rt?.Dispose();
            }
        }

        /// <summary>
        /// Any load exception is swallowed and reported as false, so the caller can try the
        /// fallback.
        /// </summary>
        private static bool TryLoadPrimary()
        {
            try { _xmbEffect = GameBase.content.Load<Effect>("CrossMenuBarBackgroundD3D"); }
            catch { _xmbEffect = null; }
            return _xmbEffect != null;
        }

        /// <summary>
        /// Same swallow-and-report pattern as TryLoadPrimary, for the fallback effect from the
        /// resource.
        /// </summary>
        private static bool TryLoadFallback(GraphicsDevice device)
        {
            try { _xmbFallback = dEffect.FromResource(device, "CrossMenuBarBackgroundFallbackD3D"); }
            catch { _xmbFallback = null; }
            return _xmbFallback != null;
        }

        /// <summary>
        /// Builds the shared quad, chooses the primary or fallback effect from the saved fallback
        /// state, and caches parameter handles for the effect it picked.
        /// </summary>
        private static void InitializeDirectX(GraphicsDevice device)
        {
            _device = device;

            _vdecl = new VertexDeclaration(device, VertexPositionTexture.VertexElements);
            _buffer = new VertexBuffer(device, typeof(VertexPositionTexture), 6, ResourceUsage.WriteOnly);
            // Two triangles covering clip space from -1 to 1. UV (0,0) sits at clip position (-1,
            // 1) and UV (1,1) at (1, -1).
            _buffer.SetData(new[]
            {
                new VertexPositionTexture
                {
                    Position = new Vector3(-1,  1, 0),
                    TextureCoordinate = new Vector2(0, 0)
                },
                new VertexPositionTexture
                {
                    Position = new Vector3(1,  1, 0),
                    TextureCoordinate = new Vector2(1, 0)
                },
                new VertexPositionTexture
                {
                    Position = new Vector3(-1, -1, 0),
                    TextureCoordinate = new Vector2(0, 1)
                },

                new VertexPositionTexture
                {
                    Position = new Vector3(1,  1, 0),
                    TextureCoordinate = new Vector2(1, 0)
                },
                new VertexPositionTexture
                {
                    Position = new Vector3(-1, -1, 0),
                    TextureCoordinate = new Vector2(0, 1)
                },
                new VertexPositionTexture
                {
                    Position = new Vector3(1, -1, 0),
                    TextureCoordinate = new Vector2(1, 1)
                }
            });

            switch (ConfigManager.sUseCrossMenuBarRendererD3DFallback)
            {
                // The probe runs only in this branch. Its result is written back to config, so
                // later starts skip the probe.
                default:
                    if (TryLoadPrimary() && ProbeXmbEffect(device, _xmbEffect))
                        ConfigManager.sUseCrossMenuBarRendererD3DFallback = CrossMenuBarRendererD3DFallback.False;
                    else if (TryLoadFallback(device))
                        ConfigManager.sUseCrossMenuBarRendererD3DFallback = CrossMenuBarRendererD3DFallback.True;
                    else
                    {
                        // Neither effect could be used, so the renderer stays off until Initialize
                        // is called again.
                        _disabled = true;
                        return;
                    }
                    break;

                // The choice is already known, so only load order matters here: the other effect
                // is tried only if this one fails to load, and nothing is probed.
                case CrossMenuBarRendererD3DFallback.False:
                    if (!TryLoadPrimary())
                        TryLoadFallback(device);
                    break;

                case CrossMenuBarRendererD3DFallback.True:
                    if (!TryLoadFallback(device))
                        TryLoadPrimary();
                    break;
            }

            // DrawDirectX uses the same selection rule, so both pick the same effect on every
            // frame.
            Effect fx = ConfigManager.sUseCrossMenuBarRendererD3DFallback == CrossMenuBarRendererD3DFallback.True
                ? (_xmbFallback ?? _xmbEffect)
                : (_xmbEffect ?? _xmbFallback);

            if (fx == null)
            {
                _disabled = true;
                return;
            }

            // Compared by reference, so this is true whenever the fallback object is the one in
            // use, even if config says False.
            bool isFallback = ReferenceEquals(fx, _xmbFallback);

            // The fallback takes its colours as Vector3 topColor and bottomColor, set in
            // DrawDirectX. Nulling the per-channel handles makes UpdateDxColorParams write
            // nothing.
            if (isFallback)
            {
                _topColorR    = null;
                _topColorG    = null;
                _topColorB    = null;
                _bottomColorR = null;
                _bottomColorG = null;
                _bottomColorB = null;
                _resolutionX  = null;
                _resolutionY  = null;

                _timeParam   = fx.Parameters["time"];
                _widthFactor = fx.Parameters["widthFactor"];
                _sineSpacing = fx.Parameters["sineSpacing"];
            }
            else
            {
                _topColorR    = _xmbEffect.Parameters["topColorR"];
                _topColorG    = _xmbEffect.Parameters["topColorG"];
                _topColorB    = _xmbEffect.Parameters["topColorB"];
                _bottomColorR = _xmbEffect.Parameters["bottomColorR"];
                _bottomColorG = _xmbEffect.Parameters["bottomColorG"];
                _bottomColorB = _xmbEffect.Parameters["bottomColorB"];
                _resolutionX  = _xmbEffect.Parameters["resolutionX"];
                _resolutionY  = _xmbEffect.Parameters["resolutionY"];
                _timeParam    = _xmbEffect.Parameters["time"];
                _widthFactor  = _xmbEffect.Parameters["widthFactor"];
                _sineSpacing  = _xmbEffect.Parameters["sineSpacing"];
            }

            // Called after the handles are assigned, so the primary effect receives the skin
            // colours now.
            UpdateEffectColors();

            _widthFactor?.SetValue(WIDTH_FACTOR);
            _sineSpacing?.SetValue(4f);
            // Takes the window size at initialisation. DrawDirectX sets it again on every frame.
            _resolutionX?.SetValue(GameBase.WindowWidth);
            _resolutionY?.SetValue(GameBase.WindowHeight);
        }

        /// <summary>
        /// Writes the normalised colours, channel by channel, into the primary effect. It does
        /// nothing when the primary is missing or disposed, or when the handles were nulled for the
        /// fallback.
        /// </summary>
        private static void UpdateDxColorParams()
        {
            if (_xmbEffect == null || _xmbEffect.IsDisposed)
                return;

            if (_topColorR    != null) _topColorR.SetValue(_dxTop.X);
            if (_topColorG    != null) _topColorG.SetValue(_dxTop.Y);
            if (_topColorB    != null) _topColorB.SetValue(_dxTop.Z);
            if (_bottomColorR != null) _bottomColorR.SetValue(_dxBottom.X);
            if (_bottomColorG != null) _bottomColorG.SetValue(_dxBottom.Y);
            if (_bottomColorB != null) _bottomColorB.SetValue(_dxBottom.Z);
        }

        private static void DrawDirectX()
        {
            if (_disabled)
                return;

            // Chooses the effect again on every frame with the same rule as InitializeDirectX, so
            // a change to the config value takes effect on the next draw.
            bool useFallback = ConfigManager.sUseCrossMenuBarRendererD3DFallback == CrossMenuBarRendererD3DFallback.True;

            Effect fx = useFallback ? (_xmbFallback ?? _xmbEffect)
                                   : (_xmbEffect ?? _xmbFallback);
            bool isFallback = ReferenceEquals(fx, _xmbFallback);

            if (fx == null)
            {
                _disabled = true;
                return;
            }

            // Depth and blending are off, so the quad overwrites the whole screen with the shader
            // output.
            _device.RenderState.DepthBufferEnable = false;
            _device.RenderState.AlphaBlendEnable = false;
            _device.RenderState.CullMode = CullMode.None;
            _device.VertexDeclaration = _vdecl;
            _device.Vertices[0].SetSource(_buffer, 0, VertexPositionTexture.SizeInBytes);

            // The fallback prefers XMB_ps3 and then XMB_ps2a. The primary uses XMB. Either one
            // otherwise takes its first technique.
            fx.CurrentTechnique = isFallback
                ? (fx.Techniques["XMB_ps3"] ?? fx.Techniques["XMB_ps2a"] ?? (fx.Techniques.Count > 0 ? fx.Techniques[0] : null))
                : (fx.Techniques["XMB"] ?? (fx.Techniques.Count > 0 ? fx.Techniques[0] : null));

            if (isFallback)
            {
                // Uses null-conditional lookups, so parameters the fallback does not declare are
                // skipped.
                fx.Parameters["topColor"]?.SetValue(_dxTop);
                fx.Parameters["bottomColor"]?.SetValue(_dxBottom);
                fx.Parameters["widthFactor"]?.SetValue(WIDTH_FACTOR);
                fx.Parameters["time"]?.SetValue(_time / 1000f);
            }
            else
            {
                // Resolution is pushed on every frame so window resizes reach the primary shader.
                // Colours are not set here, because UpdateEffectColors sets them.
                _resolutionX?.SetValue(GameBase.WindowWidth);
                _resolutionY?.SetValue(GameBase.WindowHeight);
                _timeParam?.SetValue(_time / 1000f);
                _widthFactor?.SetValue(WIDTH_FACTOR);
                _sineSpacing?.SetValue(4f);
            }

            try
            {
                fx.Begin();
                EffectPass pass = fx.CurrentTechnique.Passes[0];
                pass.Begin();
                _device.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
                pass.End();
                fx.End();
            }
            catch (Exception)
            {
                NotificationManager.ShowMessage("Failed to render CrossMenuBar. Disabling!");
                _disabled = true;
            }
        }

        /// <summary>
        /// GL object names are 0 when not allocated. The uniform locations are valid only while
        /// shaderReady is true.
        /// </summary>
        private static bool sUseGlShader = false;
        private static int  prog, vs, fs;
        private static int  vbo;
        private static int  uResolution, uTime, uTopColor, uBottomColor, uWidthFactor;
        private static bool shaderReady;
        private static bool _glColoursPrimed;
        /// <summary>
        /// Set after a link failure so DrawOpenGL stops trying to build the shader and uses the
        /// immediate-mode path instead.
        /// </summary>
        private static bool _glShaderFailed;

        /// <summary>
        /// Builds the GLSL program only when GlControl reports GLSL support. A link failure throws
        /// out of this method to the caller of Initialize.
        /// </summary>
        private static void InitializeOpenGL()
        {
            sUseGlShader = GlControl.SupportsGLSL;

            if (sUseGlShader)
                EnsureGlShader();

            UpdateEffectColors();

            // When no skin is loaded yet, DrawOpenGL loads the colours once later, when a skin
            // exists.
            _glColoursPrimed = SkinManager.Current != null;
        }

        /// <summary>
        /// Compiles and links the shader once and prepares a small dynamic vertex buffer. Later
        /// calls return at once while shaderReady is true.
        /// </summary>
        private static void EnsureGlShader()
        {
            if (shaderReady) return;

            string ver = TextureGl.PickGlslVersion();
            // The version header must end its own line before the shader source starts.
            if (!ver.EndsWith("\n")) ver += "\n";

            // Takes positions in pixels. Pixel (0,0) maps to clip position (-1, 1) and pixel (W,
            // H) to (1, -1), and vUV is the position divided by the resolution.
            const string vsSrc =
@"
attribute vec2 m_Position;
uniform vec2 uResolution;
varying vec2 vUV;

void main()
{
    vUV = m_Position / uResolution;

    float ndcX = (m_Position.x / uResolution.x) * 2.0 - 1.0;
    float ndcY = 1.0 - (m_Position.y / uResolution.y) * 2.0;

    gl_Position = vec4(ndcX, ndcY, 0.0, 1.0);
}";

            // Starts from the gradient mix(uBottomColor, uTopColor, vUV.y). At vUV.y = 0, which
            // the vertex shader places at the top edge, that gives uBottomColor. Seven grey bands
            // are added on top: three centred at 0.5 and four at 0.3.
            const string fsSrc =
@"
uniform vec2  uResolution;
uniform float uTime;
uniform vec3  uTopColor;
uniform vec3  uBottomColor;
uniform float uWidthFactor;

varying vec2 vUV;

vec3 calcSine(
    vec2 uv,
    float speed,
    float freq,
    float amp,
    float shift,
    float offs,
    vec3 color,
    float width,
    float exponent,
    bool dir
)
{
    float angle = uTime * speed * freq * -1.0 + (shift + uv.x) * 2.0;
    float y     = sin(angle) * amp + offs;
    float diff  = y - uv.y;
    float d     = abs(diff);

    if (dir && diff > 0.0)       d *= 4.0;
    else if (!dir && diff < 0.0) d *= 4.0;

    float s = pow(smoothstep(width * uWidthFactor, 0.0, d), exponent);
    return min(color * s, color);
}

void main()
{
    vec3 color = mix(uBottomColor, uTopColor, vUV.y);
    vec3 g = vec3(0.3);

    color += calcSine(vUV, 0.2, 0.20, 0.20, 0.0, 0.50, g, 0.10, 15.0, false);
    color += calcSine(vUV, 0.4, 0.40, 0.15, 0.0, 0.50, g, 0.10, 17.0, false);
    color += calcSine(vUV, 0.3, 0.60, 0.15, 0.0, 0.50, g, 0.05, 23.0, false);

    color += calcSine(vUV, 0.1, 0.26, 0.07, 0.0, 0.30, g, 0.10, 17.0, true);
    color += calcSine(vUV, 0.3, 0.36, 0.07, 0.0, 0.30, g, 0.10, 17.0, true);
    color += calcSine(vUV, 0.5, 0.46, 0.07, 0.0, 0.30, g, 0.05, 23.0, true);
    color += calcSine(vUV, 0.2, 0.58, 0.05, 0.0, 0.30, g, 0.20, 15.0, true);

    gl_FragColor = vec4(color, 1.0);
}";

            // Each stage is prefixed with the chosen version line.
            vs = TextureGl.Compile(ShaderType.VertexShader,   ver + vsSrc);
            fs = TextureGl.Compile(ShaderType.FragmentShader, ver + fsSrc);

            prog = GL.CreateProgram();
            GL.AttachShader(prog, vs);
            GL.AttachShader(prog, fs);
            // Binding m_Position to location 0 before linking matches attribute index 0 used in
            // DrawOpenGL_GLSL.
            GL.BindAttribLocation(prog, 0, "m_Position");
            GL.LinkProgram(prog);

            int status;
            GL.GetProgram(prog, GetProgramParameterName.LinkStatus, out status);
            // On failure, every GL object is released and further builds are blocked before the
            // exception is thrown.
            if (status == 0)
            {
                string log = GL.GetProgramInfoLog(prog);
                DisposeGl();
                _glShaderFailed = true;
                throw new Exception("Link failed: " + log);
            }

            uResolution  = GL.GetUniformLocation(prog, "uResolution");
            uTime        = GL.GetUniformLocation(prog, "uTime");
            uTopColor    = GL.GetUniformLocation(prog, "uTopColor");
            uBottomColor = GL.GetUniformLocation(prog, "uBottomColor");
            uWidthFactor = GL.GetUniformLocation(prog, "uWidthFactor");
            
            GL.GenBuffers(1, out vbo);
            GlControl.BindBuffer(BufferTarget.ArrayBuffer, vbo);
            // Room for 8 floats, four 2D vertices. Only the size is allocated here; the contents
            // are uploaded on every draw.
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(8 * sizeof(float)), IntPtr.Zero, BufferUsageHint.DynamicDraw);
            GlControl.BindBuffer(BufferTarget.ArrayBuffer, 0);

            shaderReady = true;
        }

        /// <summary>
        /// Draws one full-window quad with the shader. It returns without drawing if the shader was
        /// not built.
        /// </summary>
        private static void DrawOpenGL_GLSL(float timeSec, Color top, Color bottom)
        {
            if (!shaderReady) return;

            float W = GameBase.WindowWidth;
            float H = GameBase.WindowHeight;

            // Triangle-strip order (0,0), (0,H), (W,0), (W,H), which covers the window with two
            // triangles.
            float[] verts = {
                0f, 0f,
                0f, H,
                W,  0f,
                W,  H,
            };

            GL.Disable(EnableCap.DepthTest);
            GL.Disable(EnableCap.CullFace);
            // The fragment shader writes alpha 1.0, so with this blend function the quad covers
            // whatever was drawn before it.
            GL.Enable(EnableCap.Blend);
            GlControl.SetBlend(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GlControl.Texturing = false;

            GlControl.BindBuffer(BufferTarget.ArrayBuffer, vbo);
            // Re-uploaded on every frame so the quad follows the current window size.
            GL.BufferSubData(BufferTarget.ArrayBuffer,
                             IntPtr.Zero,
                             (IntPtr)(verts.Length * sizeof(float)),
                             verts);

            GL.UseProgram(prog);
            GL.Uniform2(uResolution, W, H);
            GL.Uniform1(uTime, timeSec);
            GL.Uniform3(uTopColor, top.R / 255f, top.G / 255f, top.B / 255f);
            GL.Uniform3(uBottomColor, bottom.R / 255f, bottom.G / 255f, bottom.B / 255f);
            GL.Uniform1(uWidthFactor, WIDTH_FACTOR);

            GL.EnableVertexAttribArray(0);
            // Stride of 8 bytes, two floats per vertex, starting at offset 0.
            GL.VertexAttribPointer(0, 2, VertexAttribPointerType.Float, false, 8, 0);

            GL.DrawArrays(BeginMode.TriangleStrip, 0, 4);

            // Unbinds the attribute, buffer and program so later fixed-function drawing is not
            // affected.
            GL.DisableVertexAttribArray(0);
            GlControl.BindBuffer(BufferTarget.ArrayBuffer, 0);
            GL.UseProgram(0);
        }

        /// <summary>
        /// Deletes only the names that are nonzero, then zeroes them. Clearing shaderReady lets
        /// DrawOpenGL rebuild the shader unless a link had failed.
        /// </summary>
        public static void DisposeGl()
        {
            if (prog != 0) { GL.DeleteProgram(prog);     prog = 0; }
            if (vs   != 0) { GL.DeleteShader(vs);        vs   = 0; }
            if (fs   != 0) { GL.DeleteShader(fs);        fs   = 0; }
            if (vbo != 0) { GL.DeleteBuffer(vbo); vbo = 0; }
            shaderReady = false;
        }

        private static void DrawOpenGL()
        {
            // Picks up the skin colours on the first draw after a skin becomes available.
            if (!_glColoursPrimed && SkinManager.Current != null)
            {
                UpdateEffectColors();
                _glColoursPrimed = true;
            }

            // Builds the shader lazily when initialisation could not. It can throw here on a link
            // failure, and after that _glShaderFailed stops further attempts.
            if (!shaderReady && !_glShaderFailed && GlControl.SupportsGLSL)
                EnsureGlShader();

            if (shaderReady)
            {
                DrawOpenGL_GLSL(_time * 0.001f, _glTop, _glBottom);
                return;
            }

            // Immediate-mode path. It uses the same seven band parameters as the fragment shader,
            // drawn as geometry with a fixed glow colour.
            GL.Enable(EnableCap.Blend);
            GlControl.SetBlend(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GlControl.Texturing = false;

            float W = GameBase.WindowWidth;
            float H = GameBase.WindowHeight;

            Color top    = _glTop;
            Color bottom = _glBottom;
            Color glow   = new Color(120, 150, 190, 255);

            DrawVerticalGradient(W, H, bottom, top);

            float t = _time / 1000f;

            DrawSineBand(W, H, t, 0.20f, 0.20f, 0.20f, 0f, 0.50f, 0.10f, 15f, false, glow);
            DrawSineBand(W, H, t, 0.40f, 0.40f, 0.15f, 0f, 0.50f, 0.10f, 17f, false, glow);
            DrawSineBand(W, H, t, 0.30f, 0.60f, 0.15f, 0f, 0.50f, 0.05f, 23f, false, glow);

            DrawSineBand(W, H, t, 0.10f, 0.26f, 0.07f, 0f, 0.30f, 0.10f, 17f, true,  glow);
            DrawSineBand(W, H, t, 0.30f, 0.36f, 0.07f, 0f, 0.30f, 0.10f, 17f, true,  glow);
            DrawSineBand(W, H, t, 0.50f, 0.46f, 0.07f, 0f, 0.30f, 0.05f, 23f, true,  glow);
            DrawSineBand(W, H, t, 0.20f, 0.58f, 0.05f, 0f, 0.30f, 0.20f, 15f, true,  glow);
        }

        /// <summary>
        /// Draws a strip of 128 horizontal slices with 129 vertex pairs. Each pair gets the lerp
        /// from bottom, at y = 0, to top, at y = H.
        /// </summary>
        private static void DrawVerticalGradient(float W, float H, Color bottom, Color top)
        {
            const int SLICES = 128;

            GL.Begin(BeginMode.QuadStrip);

            for (int i = 0; i <= SLICES; i++)
            {
                float fy  = i / (float)SLICES;
                Color col = ColourHelper.ColourLerp(bottom, top, fy);

                GlControl.SetColour(col, 255);

                float yy = fy * H;
                GL.Vertex2(0f, yy);
                GL.Vertex2(W,  yy);
            }

            GL.End();
        }

        /// <summary>
        /// Computes amplitude, centre offset and half-thickness in pixels from the window height,
        /// then draws two quad strips along the wave: an alpha-blended body pass and an additive
        /// white glow pass.
        /// </summary>
        private static void DrawSineBand(
            float W, float H, float t,
            float speed, float frequency, float amplitude,
            float shift, float offset, float width, float exponent,
            bool dir, Color bodyColor)
        {
            float sY = H / REF_H;

            float amp = amplitude * AMP_PER_UNIT * sY * AMP_MULT_GLOBAL;
            // The centre sits at offset × H and sways with time. At H = 1080 with offset 0.5, it
            // moves between 516 and 564 px.
            float off = offset    * H * 1f + ((float)Math.Sin(t * OFFSET_SWAY_SPEED + shift * 2f) * (OFFSET_SWAY_PX * sY));

            // Half-thickness is at least 1 pixel before WIDTH_FACTOR. A width of 0.10 at 1080 px
            // gives 11 * 1.5 = 16.5, and the outer glow half is twice that, 33.
            float baseHalf = Math.Max(1f, width * THICKNESS_PER_UNIT * sY) * WIDTH_FACTOR;
            float innerHalf = baseHalf * 1f;
            float outerHalf = baseHalf;
            float glowOuterHalf = outerHalf + innerHalf;

            // W = 1920 gives 480 columns, 4 px apart. W = 800 gives 200, which is clamped up to
            // 320 with a 2.5 px step.
            int SEGMENTS = (int)OsuMathHelper.Clamp(W / 4f, SEGMENTS_MIN, SEGMENTS_MAX);
            float step = W / SEGMENTS;

            GlControl.SetBlend(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Begin(BeginMode.QuadStrip);

            for (int i = 0; i <= SEGMENTS; i++)
            {
                float x  = i * step;
                float nx = x / W;

                // The same phase formula as calcSine in the fragment shader, with the x position
                // normalised to 0..1.
                float angle = t * speed * frequency * -1f + (shift + nx) * 2f;
                float yRef  = (float)Math.Sin(angle) * amp;
                float y     = yRef + off;

                // The direction decides which side is faint. When dir is true, the side at y -
                // innerHalf gets 0.07, byte 17, and the side at y + innerHalf gets 0.28, byte 71.
                float inL  = (dir ? 0.25f : 1f)   * BODY_ALPHA;
                float inR  = (dir ? 1f    : 0.25f) * BODY_ALPHA;

                // Four vertices per column, from y - glowOuterHalf to y + glowOuterHalf, with
                // alpha 0 at the two ends.
                GlControl.SetColour(bodyColor, (byte)0);
                GL.Vertex2(x, y - glowOuterHalf);

                GlControl.SetColour(bodyColor, (byte)(inL * 255));
                GL.Vertex2(x, y - innerHalf);

                GlControl.SetColour(bodyColor, (byte)(inR * 255));
                GL.Vertex2(x, y + innerHalf);

                GlControl.SetColour(bodyColor, (byte)0);
                GL.Vertex2(x, y + glowOuterHalf);
            }

            GL.End();

            // The glow pass uses One/One blending. The blend mode is reset to alpha blending after
            // the strip so later draws are unaffected.
            GlControl.SetBlend(BlendingFactorSrc.One, BlendingFactorDest.One);
            Color white = Color.White;
            GL.Begin(BeginMode.QuadStrip);
            for (int i = 0; i <= SEGMENTS; i++)
            {
                float x  = i * step;
                float nx = x / W;

                float angle = t * speed * frequency * -1f + (shift + nx) * 2f;
                float yRef  = (float)Math.Sin(angle) * amp;
                float y     = yRef + off;

                // The glow is narrower than the body: it reaches 0.55 and 1.55 times innerHalf.
                float innerGlowYOffset = innerHalf * 0.55f;
                float outerGlowHalfY   = innerGlowYOffset + innerHalf;

                float gInner = (dir ? 0.6f : 1f);
                float gOuter = (dir ? 1f   : 0.6f);

                GlControl.SetColour(white, (byte)(0));
                GL.Vertex2(x, y - outerGlowHalfY);

                // Peak glow alpha is 0.65 × 255, byte 165, on the strong side and 0.39 × 255, byte
                // 99, on the weaker side.
                GlControl.SetColour(white, (byte)(GLOW_ALPHA * gInner * 255));
                GL.Vertex2(x, y - innerGlowYOffset);

                GlControl.SetColour(white, (byte)(GLOW_ALPHA * gOuter * 255));
                GL.Vertex2(x, y + innerGlowYOffset);

                GlControl.SetColour(white, (byte)(0));
                GL.Vertex2(x, y + outerGlowHalfY);
            }
            GL.End();

            GlControl.SetBlend(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
        }

        /// <summary>
        /// DX11 state. Only the fallback effect is used on this backend, through MojoShader, with
        /// its own six-vertex quad buffer and an input layout created lazily.
        /// </summary>
        private static bool _dx11ColoursPrimed;
        private static Dx11MojoEffect _dx11XmbFallback;
        private static Dx11MojoPositionTexCoordLayout _dx11Layout;
        private static SharpDX.Direct3D11.Buffer _dx11Buffer;
        private static bool _dx11Ready;

        /// <summary>
        /// Called from Initialize and again from DrawDirectX11 whenever the resources are missing.
        /// Missing MojoShader support or any load failure disables the renderer.
        /// </summary>
        private static void InitializeDirectX11()
        {
            UpdateEffectColors();
            // DisposeDx11 below sets this back to false, so the first DX11 draw after a skin is
            // present reloads the colours.
            _dx11ColoursPrimed = SkinManager.Current != null;

            if (!GameBase.Dx11Renderer.EnsureMojoShaderContext())
            {
                _disabled = true;
                return;
            }

            try
            {
                // Releases any previous buffer, layout and effect first, so calling this again
                // replaces the resources rather than adding to them.
                DisposeDx11();
                byte[] fallbackBytes = Dx11EffectResource.FromXnbOrRawEffectResource("CrossMenuBarBackgroundFallbackD3D");
                if (fallbackBytes == null || fallbackBytes.Length == 0)
                    throw new InvalidOperationException("Could not load CrossMenuBarBackgroundFallbackD3D effect resource.");

                _dx11XmbFallback = new Dx11MojoEffect(GameBase.Dx11Renderer.MojoShaderContext, fallbackBytes);
                _dx11XmbFallback.SetTechnique("XMB_ps3");

                // Each vertex is x, y, u, v, the same full-screen quad as the Direct3D path. That
                // is 16 bytes per vertex, the stride given in DrawDirectX11.
                var verts = new[]
                {
                    new Dx11Renderer.Dx11MojoPositionTexCoordVertex(-1f,  1f, 0f, 0f),
                    new Dx11Renderer.Dx11MojoPositionTexCoordVertex( 1f,  1f, 1f, 0f),
                    new Dx11Renderer.Dx11MojoPositionTexCoordVertex(-1f, -1f, 0f, 1f),
                    new Dx11Renderer.Dx11MojoPositionTexCoordVertex( 1f,  1f, 1f, 0f),
                    new Dx11Renderer.Dx11MojoPositionTexCoordVertex(-1f, -1f, 0f, 1f),
                    new Dx11Renderer.Dx11MojoPositionTexCoordVertex( 1f, -1f, 1f, 1f),
                };
                _dx11Buffer = SharpDX.Direct3D11.Buffer.Create(
                    GameBase.Dx11Renderer.Device,
                    SharpDX.Direct3D11.BindFlags.VertexBuffer,
                    verts);

                _dx11Ready = true;
            }
            catch (Exception)
            {
                NotificationManager.ShowMessage("Failed to initialize CrossMenuBar DX11. Disabling!");
                _disabled = true;
                _dx11Ready = false;
            }

            // Forces the first draw to upload the colours and widthFactor.
            _dx11StaticParamsDirty = true;
        }

        private static void DrawDirectX11()
        {
            if (_disabled)
                return;

            // Rebuilds the resources if something released them while the renderer is still
            // enabled. A failed rebuild disables the renderer, which ends further retries.
            if (!_dx11Ready || _dx11XmbFallback == null || _dx11Buffer == null)
            {
                InitializeDirectX11();
                if (!_dx11Ready || _dx11XmbFallback == null || _dx11Buffer == null)
                    return;
            }

            if (!_dx11ColoursPrimed && SkinManager.Current != null)
            {
                UpdateEffectColors();
                _dx11ColoursPrimed = true;
            }

            try
            {
                // Colours and width are uploaded only after UpdateEffectColors or initialisation.
                // Time is uploaded on every frame.
                if (_dx11StaticParamsDirty)
                {
                    _dx11XmbFallback.SetVector4("topColor", _dxTop.X, _dxTop.Y, _dxTop.Z, 1f);
                    _dx11XmbFallback.SetVector4("bottomColor", _dxBottom.X, _dxBottom.Y, _dxBottom.Z, 1f);
                    _dx11XmbFallback.SetFloat("widthFactor", WIDTH_FACTOR);
                    _dx11StaticParamsDirty = false;
                }

                _dx11XmbFallback.SetFloat("time", _time / 1000f);
                _dx11XmbFallback.Commit();

                GameBase.Dx11Renderer.BeginCustomDraw(Dx11BlendMode.Opaque, false);

                // Begin returns the pass count. Each pass commits its parameters and binds the
                // shaders, the layout and the six-vertex buffer before drawing.
                int passes = _dx11XmbFallback.Begin();
                for (int pass = 0; pass < passes; ++pass)
                {
                    _dx11XmbFallback.BeginPass(pass);
                    _dx11XmbFallback.Commit();

                    // The layout is created on first use, inside the pass after the shaders are
                    // bound, and kept until DisposeDx11.
                    if (_dx11Layout == null)
                        _dx11Layout = new Dx11MojoPositionTexCoordLayout(GameBase.Dx11Renderer, GameBase.Dx11Renderer.MojoShaderContext);

                    GameBase.Dx11Renderer.MojoShaderContext.ApplyCurrentShadersForPositionTexCoordLayout();

                    GameBase.Dx11Renderer.Context.InputAssembler.InputLayout = _dx11Layout.InputLayout;
                    GameBase.Dx11Renderer.Context.InputAssembler.PrimitiveTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
                    GameBase.Dx11Renderer.Context.InputAssembler.SetVertexBuffers(0,
                        new SharpDX.Direct3D11.VertexBufferBinding(_dx11Buffer, 16, 0));

                    GameBase.Dx11Renderer.Context.Draw(6, 0);

                    _dx11XmbFallback.EndPass();
                }

                _dx11XmbFallback.End();
                GameBase.Dx11Renderer.EndCustomDraw();
            }
            catch (Exception)
            {
                NotificationManager.ShowMessage("Failed to render CrossMenuBar DX11. Disabling!");
                _disabled = true;
            }
        }

        /// <summary>
        /// Releases every DX11 resource and resets the flags. The next DX11 draw rebuilds
        /// everything, unless the renderer is disabled.
        /// </summary>
        public static void DisposeDx11()
        {
            if (_dx11Buffer != null)
            {
                _dx11Buffer.Dispose();
                _dx11Buffer = null;
            }

            if (_dx11Layout != null)
            {
                _dx11Layout.Dispose();
                _dx11Layout = null;
            }

            if (_dx11XmbFallback != null)
            {
                _dx11XmbFallback.Dispose();
                _dx11XmbFallback = null;
            }

            _dx11StaticParamsDirty = true;
            _dx11ColoursPrimed = false;
            _dx11Ready = false;
        }
    }
}
