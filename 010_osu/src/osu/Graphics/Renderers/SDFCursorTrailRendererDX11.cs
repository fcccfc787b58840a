/*
 * Draws the cursor trail on Direct3D 11 as a ring of up to 2048 capsule-shaped quads, each shaded
 * by a signed-distance function in a pixel shader. Add only queues positions, and Update turns
 * them into quads using one colour per frame: the explicit TrailColor, the combo colour of the
 * current hit object blended toward the next, a rainbow hue, or the cursor colour. Update also
 * advances the fade clock and works out which ring slots are visible. Draw uploads the vertex and
 * constant data, renders the visible ranges into an offscreen target and composites that target
 * additively over the screen. Update has to run before Draw so the ranges and the fade clock are
 * current.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;

using osu.Graphics.DirectX11;
using osu.GameplayElements;
using Microsoft.Xna.Framework;
using Buffer = SharpDX.Direct3D11.Buffer;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.Graphics.Renderers
{
    internal sealed class SDFCursorTrailRendererDX11 : ICursorTrailRenderer, IDisposable
    {
        /// <summary>
        /// One corner of a trail quad. The seven 4-byte fields give 28 bytes, laid out at offsets
        /// 0, 8, 12, 20 and 24 to match the input layout built in CreateDx11Resources. Colour is a
        /// packed int that the GPU reads as R8G8B8A8_UNorm.
        /// </summary>
        private struct SDFTrailVertex2D
        {
            public float X;
            public float Y;
            public int Colour;
            public float U;
            public float V;
            public float Time;
            public float Extent; // (1 - ratio) term

            public const int SizeInBytes = 28;
        }

        /// <summary>
        /// Mirrors the HLSL TrailConstants cbuffer. Two Vector4s make 32 bytes, a multiple of 16 as
        /// constant buffers require.
        /// </summary>
        private struct SDFTrailDx11Constants
        {
            public SharpDX.Vector4 Params0;        // viewportW, viewportH, fadeClock, antialias
            public SharpDX.Vector4 OverrideColour; // rgb, useOverride
        }

        /// <summary>
        /// Ring capacity in segments. 2048 × 4 gives 8192 vertices, so every vertex index fits in
        /// the 16-bit index buffer.
        /// </summary>
        private const int MaxSegments = 2048;
        private const float Sqrt2 = 1.41421356237f;

        /// <summary>
        /// Alpha used to tint the composited trail texture in Draw.
        /// </summary>
        public byte Alpha = 255;

        /// <summary>
        /// When set, the shader uses this colour for every segment and Update skips the combo and
        /// rainbow colour logic.
        /// </summary>
        public Color? TrailColor;

        private readonly SDFTrailVertex2D[] vertices = new SDFTrailVertex2D[MaxSegments * 4];
        private readonly short[] indices = new short[MaxSegments * 6];
        /// <summary>
        /// The Time value of each segment, equal to fadeClock + 1 when the segment was written. The
        /// segment's shader fade is saturate(Time - fadeClock).
        /// </summary>
        private readonly float[] fadeTimes = new float[MaxSegments];
        /// <summary>
        /// Marks slots written since the last upload. FindRanges counts these as visible even when
        /// their fade has run out.
        /// </summary>
        private readonly bool[] needsUpload = new bool[MaxSegments];

        /// <summary>
        /// Pairs of [start, end) segment indices. 2048 slots can alternate into at most 1024 runs,
        /// which is 2048 entries, so the array has two to spare.
        /// </summary>
        private readonly int[] newIndexRanges = new int[MaxSegments * 2 + 2];
        private readonly int[] visibleIndexRanges = new int[MaxSegments * 2 + 2];

        private int amountNewRanges;
        private int amountVisibleRanges;
        /// <summary>
        /// Next ring slot to write. It wraps modulo MaxSegments, overwriting the oldest segment.
        /// </summary>
        private int currentIndex;

        /// <summary>
        /// Positions wait here until Update, so all of them get the colour chosen for that frame.
        /// </summary>
        private readonly Queue<Vector2> addQueue = new Queue<Vector2>();
        /// <summary>
        /// End point of the previous segment. Null until the first position arrives, which then
        /// starts as a zero-length dot.
        /// </summary>
        private Vector2? lastPos;

        /// <summary>
        /// Trail time in fade units since timeOffset. A segment fades from fully opaque to gone as
        /// this rises by 1.
        /// </summary>
        private float fadeClock;
        private double timeOffset;

        private Device dx11Device;
        private VertexShader dx11VertexShader;
        private PixelShader dx11PixelShader;
        private InputLayout dx11InputLayout;
        private Buffer dx11VertexBuffer;
        private Buffer dx11IndexBuffer;
        private Buffer dx11ConstantBuffer;
        private Dx11RenderTarget2D dx11TrailTarget;
        private bool dx11ResourcesReady;

        /// <summary>
        /// Tries to build the GPU resources early. On any exception it releases whatever was
        /// created, which leaves dx11ResourcesReady false so Draw tries again through
        /// EnsureDx11Resources.
        /// </summary>
        public SDFCursorTrailRendererDX11()
        {
            timeOffset = GameBase.TimeAccurate;
            fadeClock = 0;

            if (GameBase.DX11 && GameBase.Dx11Renderer != null)
            {
                try
                {
                    EnsureDx11Resources();
                }
                catch
                {
                    ReleaseDx11Resources();
                }
            }
        }

        public void Add(Vector2 offset) => this.addQueue.Enqueue(offset);

        public void Update()
        {
            Color colour = this.TrailColor ?? osu.Input.InputManager.s_Cursor.CurrentColour;

            if (!this.TrailColor.HasValue)
            {
                var player = osu.GameModes.Play.Player.Instance;
                if (osu.Configuration.ConfigManager.sComboColorCursorTrail && player != null && player.hitObjectManager != null && osu.GameModes.Play.Player.Mode == osu_common.PlayModes.Osu)
                {
                    var manager = player.hitObjectManager;
                    var hitObjects = manager.hitObjects;

                    if (hitObjects != null && hitObjects.Count > 0 && osu.GameplayElements.HitObjectManager.ComboColours.Count > 0)
                    {
                        // Starts the search one pre-empt window back, so objects already on screen
                        // are considered.
                        int searchTime = osu.Audio.AudioEngine.Time - osu.GameplayElements.HitObjectManager.PreEmpt;
                        var dummy = new osu.GameplayElements.HitObjects.HitObjectDummy(manager, searchTime);
                        int index = hitObjects.BinarySearch(dummy);

                        // A negative BinarySearch result is the complement of the insertion point.
                        if (index < 0)
                            index = ~index;

                        // Walks forward to the first object starting after the current time and
                        // steps back one. That leaves index on the last object that has started,
                        // or -1 if none has.
                        while (index < manager.hitObjectsCount)
                        {
                            if (hitObjects[index].StartTime > osu.Audio.AudioEngine.Time)
                            {
                                index--;
                                break;
                            }

                            index++;
                        }

                        // Index is out of range when no object has started yet (-1) or when the
                        // walk ran off the end. The else branch then uses the first or last object
                        // respectively.
                        if (index >= 0 && index < hitObjects.Count)
                        {
                            var hitObject = hitObjects[index];
                            colour = hitObject.ComboColourIndex >= osu.GameplayElements.HitObjectManager.ComboColours.Count
                                ? colour
                                : osu.GameplayElements.HitObjectManager.ComboColours[hitObject.ComboColourIndex];

                            if (index < hitObjects.Count - 1)
                            {
                                var nextObject = hitObjects[index + 1];
                                var nextColour = nextObject.ComboColourIndex >= osu.GameplayElements.HitObjectManager.ComboColours.Count
                                    ? colour
                                    : osu.GameplayElements.HitObjectManager.ComboColours[nextObject.ComboColourIndex];

                                // The blend toward the next colour starts at the current object's
                                // start if the next object overlaps it, otherwise at its end.
                                // Example: end 1000, next start 1500, time 1250 gives lerpAmount
                                // 0.5.
                                int lerpTime = nextObject.StartTime < hitObject.EndTime
                                    ? hitObject.StartTime
                                    : Math.Max(hitObject.StartTime, hitObject.EndTime);

                                if (osu.Audio.AudioEngine.Time > lerpTime && nextObject.StartTime > lerpTime)
                                {
                                    float lerpAmount = (float)(osu.Audio.AudioEngine.Time - lerpTime) / (nextObject.StartTime - lerpTime);
                                    colour = GeckoEngine.Helpers.ColourHelper.ColourLerpWithGamma(colour, nextColour, lerpAmount);
                                }
                            }
                        }
                        else
                        {
                            var hitObject = hitObjects[index < 0 ? 0 : hitObjects.Count - 1];
                            colour = hitObject.ComboColourIndex >= osu.GameplayElements.HitObjectManager.ComboColours.Count
                                ? colour
                                : osu.GameplayElements.HitObjectManager.ComboColours[hitObject.ComboColourIndex];
                        }
                    }
                }
                else if (osu.Configuration.ConfigManager.sRainbowCursor)
                {
                    // The fractional part of time / 2000 is the hue, so the colour cycles once
                    // every 2000 units of TimeAccurate.
                    double hue = GameBase.TimeAccurate / 2000.0;
                    colour = GeckoEngine.Helpers.ColourHelper.HSL2RGB(hue - Math.Truncate(hue), 0.95, 0.55);
                }
            }

            while (addQueue.Count > 0)
                AddInternal(addQueue.Dequeue(), colour);

            // The floor stops a zero trail length from dividing by zero. With length 1, fadeClock
            // rises by 1 per 500 units of TimeAccurate.
            float trailLength = (float)Math.Max(0.001f, osu.Configuration.ConfigManager.sCursorTrailLength);
            fadeClock = (float)((GameBase.TimeAccurate - timeOffset) / (500f * trailLength));

            // When idle for over 60000 or inactive, the clock is rebased at a lower limit.
            // ResetTime shifts all stored times by the same amount, so the visible fade is
            // unchanged while the float values stay small.
            int cutoff = GameBase.IdleTime > 60000 || !GameBase.IsActive ? 10000 : 1000000;
            if (fadeClock > cutoff)
                this.ResetTime();

            // A threshold of 1 keeps segments whose Time is still at least fadeClock + 1, plus any
            // awaiting upload. The result serves only as the "anything to upload" test in
            // UploadChangedVertices.
            this.amountNewRanges = this.FindRanges(newIndexRanges, 1);
            // A threshold of 0 keeps every segment whose fade has not reached zero.
            this.amountVisibleRanges = this.FindRanges(visibleIndexRanges, 0);
        }

        public void Draw()
        {
            if (!GameBase.DX11)
                return;

            EnsureDx11Resources();

            if (!dx11ResourcesReady ||
                dx11TrailTarget == null ||
                dx11VertexBuffer == null ||
                dx11IndexBuffer == null ||
                dx11InputLayout == null ||
                dx11VertexShader == null ||
                dx11PixelShader == null ||
                dx11ConstantBuffer == null)
                return;

            // With nothing visible, the offscreen pass and the composite are both skipped.
            if (this.amountVisibleRanges == 0)
                return;

            this.UploadChangedVertices(GameBase.Dx11Renderer.Context);
            this.UploadConstants(GameBase.Dx11Renderer.Context);

            // Clears pixel shader slot 0, so a texture left there by earlier drawing, possibly
            // this target from the last composite, is not bound as input while the target is
            // rendered to.
            GameBase.Dx11Renderer.Context.PixelShader.SetShaderResource(0, null);

            GameBase.Dx11Renderer.BeginRenderTarget(dx11TrailTarget);
            // Overlapping capsules are combined with the MaxOne blend mode inside the offscreen
            // target. The additive blend applies only to the later composite.
            GameBase.Dx11Renderer.BeginCustomDraw(Dx11BlendMode.MaxOne, false);

            GameBase.Dx11Renderer.Context.InputAssembler.InputLayout = dx11InputLayout;
            GameBase.Dx11Renderer.Context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
            GameBase.Dx11Renderer.Context.InputAssembler.SetVertexBuffers(
                0,
                new VertexBufferBinding(dx11VertexBuffer, SDFTrailVertex2D.SizeInBytes, 0));
            GameBase.Dx11Renderer.Context.InputAssembler.SetIndexBuffer(
                dx11IndexBuffer,
                SharpDX.DXGI.Format.R16_UInt,
                0);

            GameBase.Dx11Renderer.Context.VertexShader.Set(dx11VertexShader);
            GameBase.Dx11Renderer.Context.PixelShader.Set(dx11PixelShader);
            GameBase.Dx11Renderer.Context.VertexShader.SetConstantBuffer(0, dx11ConstantBuffer);
            GameBase.Dx11Renderer.Context.PixelShader.SetConstantBuffer(0, dx11ConstantBuffer);

            // Each pair of entries is a [start, end) range of segments. Every segment owns 6
            // indices, so range 10..14 draws 24 indices starting at index 60. Base vertex is 0
            // because the index buffer holds absolute vertex numbers.
            for (int i = 0; i + 1 < amountVisibleRanges; i += 2)
            {
                int start = visibleIndexRanges[i];
                int end = visibleIndexRanges[i + 1];
                int count = end - start;

                if (count <= 0)
                    continue;

                GameBase.Dx11Renderer.Context.DrawIndexed(
                    count * 6,
                    start * 6,
                    0);
            }

            GameBase.Dx11Renderer.EndCustomDraw();
            GameBase.Dx11Renderer.EndRenderTarget();

            // The target is stretched over the full render size and tinted white at Alpha.
            if (dx11TrailTarget.Texture != null && dx11TrailTarget.Texture.TextureDx11 != null)
            {
                GameBase.Dx11Renderer.DrawTexture(
                    dx11TrailTarget.Texture.TextureDx11,
                    0,
                    0,
                    GameBase.Dx11Renderer.RenderWidth,
                    GameBase.Dx11Renderer.RenderHeight,
                    Dx11Renderer.PackColor(255, 255, 255, Alpha),
                    Dx11BlendMode.Additive,
                    Dx11SamplerMode.Linear);
            }
        }

        private static IntPtr AddPtr(IntPtr ptr, int bytes)
        {
            return new IntPtr(ptr.ToInt64() + bytes);
        }

        /// <summary>
        /// WriteDiscard throws away the old buffer contents, so the whole vertex array (8192
        /// vertices) is rewritten rather than only the changed slots. All upload flags are then
        /// cleared.
        /// </summary>
        private void UploadChangedVertices(DeviceContext context)
        {
            if (amountNewRanges <= 0)
                return;

            var mappedAll = GameBase.Dx11Renderer.Context.MapSubresource(
                dx11VertexBuffer,
                0,
                MapMode.WriteDiscard,
                MapFlags.None);

            try
            {
                SharpDX.Utilities.Write(
                    mappedAll.DataPointer,
                    vertices,
                    0,
                    MaxSegments * 4);
            }
            finally
            {
                GameBase.Dx11Renderer.Context.UnmapSubresource(dx11VertexBuffer, 0);
            }

            for (int i = 0; i < MaxSegments; i++)
                needsUpload[i] = false;
        }
        private void UploadConstants(DeviceContext context)
        {
            // The capsule radius in pixels, which AddInternal also uses as the quad half-width.
            // Example: VectorScale.X = 1 gives 9, so the antialias width is √2 / 9 ≈ 0.157 radius
            // units, about √2 pixels.
            float onePx = 8f * osu.Input.InputManager.s_Cursor.VectorScale.X + 1f;
            float antialias = Sqrt2 / Math.Max(onePx, 0.001f);

            Color colour = this.TrailColor ?? Color.White;

            // Params0.w carries the antialias width that the pixel shader uses as its smoothstep
            // range. The w of OverrideColour is 1 only when TrailColor is set, and the shader
            // tests it against 0.5.
            SDFTrailDx11Constants constants = new SDFTrailDx11Constants
            {
                Params0 = new SharpDX.Vector4(
                    dx11TrailTarget.Width,
                    dx11TrailTarget.Height,
                    fadeClock,
                    antialias),
                OverrideColour = new SharpDX.Vector4(
                    colour.R / 255f,
                    colour.G / 255f,
                    colour.B / 255f,
                    this.TrailColor.HasValue ? 1f : 0f)
            };

            var mapped = GameBase.Dx11Renderer.Context.MapSubresource(
                dx11ConstantBuffer,
                0,
                MapMode.WriteDiscard,
                MapFlags.None);

            try
            {
                SharpDX.Utilities.Write(mapped.DataPointer, ref constants);
            }
            finally
            {
                GameBase.Dx11Renderer.Context.UnmapSubresource(dx11ConstantBuffer, 0);
            }
        }

        /// <summary>
        /// Shaders and buffers are built once, but the render target is checked on every call so it
        /// follows changes in render size.
        /// </summary>
        private void EnsureDx11Resources()
        {
            if (!dx11ResourcesReady)
                CreateDx11Resources(GameBase.Dx11Renderer.Device);

            EnsureDx11RenderTarget();
        }

        private void CreateDx11Resources(Device device)
        {
            // Releasing first keeps a rebuild from leaking the previous objects.
            ReleaseDx11Resources();

            dx11Device = device;

            // The vertex shader maps pixels to clip space, with y flipped: x = 0 becomes -1, x =
            // width becomes 1, and y = 0 becomes +1 at the top. In the pixel shader, with extent =
            // 1 - ratio, |u| ≤ ratio - 1 gives q.x = 0, so the distance there depends on v alone.
            // Beyond that the ends round off, reaching distance 0 at u = ±ratio.
            const string hlsl = @"
                cbuffer TrailConstants : register(b0)
                {
                    float4 Params0;        // viewportW, viewportH, fadeClock, onePx
                    float4 OverrideColour; // rgb, useOverride
                };

                struct VS_IN
                {
                    float2 Position : POSITION;
                    float4 Colour   : COLOR0;
                    float2 TexCoord : TEXCOORD0;
                    float  Time     : TEXCOORD1;
                    float  Extent   : TEXCOORD2;
                };

                struct PS_IN
                {
                    float4 Position : SV_POSITION;
                    float4 Colour   : COLOR0;
                    float2 TexCoord : TEXCOORD0;
                    float  Time     : TEXCOORD1;
                    float  Extent   : TEXCOORD2;
                };

                float Smoothstep(float edge0, float edge1, float x)
                {
                    float t = saturate((x - edge0) / (edge1 - edge0));
                    return t * t * (3.0 - 2.0 * t);
                }

                PS_IN VS(VS_IN input)
                {
                    PS_IN output;

                    float clipX = input.Position.x / Params0.x * 2.0 - 1.0;
                    float clipY = 1.0 - input.Position.y / Params0.y * 2.0;

                    output.Position = float4(clipX, clipY, 0.0, 1.0);
                    output.Colour = input.Colour;
                    output.TexCoord = input.TexCoord;
                    output.Time = input.Time;
                    output.Extent = input.Extent;

                    return output;
                }

                float4 PS(PS_IN input) : SV_Target
                {
                    float2 p = input.TexCoord;

                    // Capsule SDF in local radius-space.
                    // Extent is 1 - ratio, so long capsules flatten the centre region.
                    float2 q = float2(max(abs(p.x) + input.Extent, 0.0), p.y);
                    float dist = length(q) - 1.0;

                    float aa = 1.0 - Smoothstep(0.0, Params0.w, dist);
                    float fade = saturate(input.Time - Params0.z);

                    float3 rgb = input.Colour.rgb;

                    if (OverrideColour.a > 0.5)
                        rgb = OverrideColour.rgb;

                    float alpha = input.Colour.a * aa * fade;

                    // Keep RGB un-premultiplied; the composite pass uses source alpha.
                    return float4(rgb, alpha);
                }";

            using (CompilationResult vertexBytecode = ShaderBytecode.Compile(hlsl, "VS", "vs_4_0"))
            using (CompilationResult pixelBytecode = ShaderBytecode.Compile(hlsl, "PS", "ps_4_0"))
            {
                dx11VertexShader = new VertexShader(device, vertexBytecode.Bytecode);
                dx11PixelShader = new PixelShader(device, pixelBytecode.Bytecode);

                // Offsets and formats must match SDFTrailVertex2D field by field, and the
                // semantics must match VS_IN.
                var inputLayoutElements = new[]
                {
                    new InputElement("POSITION", 0, SharpDX.DXGI.Format.R32G32_Float, 0, 0),
                    new InputElement("COLOR", 0, SharpDX.DXGI.Format.R8G8B8A8_UNorm, 8, 0),
                    new InputElement("TEXCOORD", 0, SharpDX.DXGI.Format.R32G32_Float, 12, 0),
                    new InputElement("TEXCOORD", 1, SharpDX.DXGI.Format.R32_Float, 20, 0),
                    new InputElement("TEXCOORD", 2, SharpDX.DXGI.Format.R32_Float, 24, 0)
                };

                dx11InputLayout = new InputLayout(
                    device,
                    ShaderSignature.GetInputSignature(vertexBytecode.Bytecode),
                    inputLayoutElements);
            }

            // Dynamic vertex buffer. No initial data here; we upload with MapSubresource.
            var vertexDesc = new BufferDescription
            {
                Usage = ResourceUsage.Dynamic,
                SizeInBytes = MaxSegments * 4 * SDFTrailVertex2D.SizeInBytes,
                BindFlags = BindFlags.VertexBuffer,
                CpuAccessFlags = CpuAccessFlags.Write,
                OptionFlags = ResourceOptionFlags.None,
                StructureByteStride = 0
            };

            dx11VertexBuffer = new Buffer(device, vertexDesc);

            // Index data can stay immutable.
            BuildIndexData();

            dx11IndexBuffer = Buffer.Create(
                device,
                BindFlags.IndexBuffer,
                indices);

            var constantDesc = new BufferDescription
            {
                Usage = ResourceUsage.Dynamic,
                SizeInBytes = Marshal.SizeOf(typeof(SDFTrailDx11Constants)),
                BindFlags = BindFlags.ConstantBuffer,
                CpuAccessFlags = CpuAccessFlags.Write,
                OptionFlags = ResourceOptionFlags.None,
                StructureByteStride = 0
            };

            dx11ConstantBuffer = new Buffer(device, constantDesc);

            this.dx11ResourcesReady = true;
        }

        private void EnsureDx11RenderTarget()
        {
            // The width and height are clamped to at least 1, so a zero-sized render area still
            // yields a valid texture.
            int width = Math.Max(1, GameBase.Dx11Renderer.RenderWidth);
            int height = Math.Max(1, GameBase.Dx11Renderer.RenderHeight);

            if (this.dx11TrailTarget != null && dx11TrailTarget.Width == width && dx11TrailTarget.Height == height)
                return;

            if (this.dx11TrailTarget != null)
            {
                this.dx11TrailTarget.Dispose();
                this.dx11TrailTarget = null;
            }

            this.dx11TrailTarget = GameBase.Dx11Renderer.CreateRenderTargetTexture(
                width,
                height);
        }

        /// <summary>
        /// Writes one capsule quad from lastPos to offset into slot currentIndex. The segment
        /// direction is scaled to length onePx and rotated to give the normal, so the quad extends
        /// one radius past both end points and one radius to each side.
        /// </summary>
        private void AddInternal(Vector2 offset, Color color)
        {
            if (!lastPos.HasValue)
                lastPos = offset;

            float onePx = 8f * osu.Input.InputManager.s_Cursor.VectorScale.X + 1f;
            float antialias = Sqrt2 / Math.Max(onePx, 0.001f);

            int i = currentIndex * 4;

            float maximait = fadeClock + 1f;

            Vector2 lastPosValue = lastPos.Value;
            Vector2 segment;
            float segmentLength;

            // A repeated position gets an arbitrary direction and zero length. Then ratio = 1 and
            // extent = 0, so the shader draws a plain circle.
            if (offset == lastPosValue)
            {
                segment = new Vector2(onePx, 0f);
                segmentLength = 0f;
            }
            else
            {
                segment = offset - lastPosValue;
                segmentLength = segment.Length();
                segment *= onePx / Math.Max(segmentLength, 0.001f);
            }

            Vector2 normal = new Vector2(-segment.Y, segment.X);

            // Example: onePx 9 and segmentLength 18 give ratio 2 and extent -1. The quad is 18 + 2
            // × 9 = 36 pixels long with U spanning -2..2, which is 9 pixels per unit, consistent
            // with V.
            float ratio = (onePx + segmentLength / 2f) / Math.Max(onePx, 0.001f);
            float extent = 1f - ratio;

            vertices[i].X = lastPosValue.X - segment.X - normal.X;
            vertices[i].Y = lastPosValue.Y - segment.Y - normal.Y;

            vertices[i + 1].X = lastPosValue.X - segment.X + normal.X;
            vertices[i + 1].Y = lastPosValue.Y - segment.Y + normal.Y;

            vertices[i + 2].X = offset.X + segment.X + normal.X;
            vertices[i + 2].Y = offset.Y + segment.Y + normal.Y;

            vertices[i + 3].X = offset.X + segment.X - normal.X;
            vertices[i + 3].Y = offset.Y + segment.Y - normal.Y;

            // UVs are padded by the antialias width beyond ±ratio and ±1, so the smoothstep
            // falloff fits inside the quad instead of being clipped at its edge.
            vertices[i].U = -ratio - antialias;
            vertices[i].V = -1f - antialias;

            vertices[i + 1].U = -ratio - antialias;
            vertices[i + 1].V = 1f + antialias;

            vertices[i + 2].U = ratio + antialias;
            vertices[i + 2].V = 1f + antialias;

            vertices[i + 3].U = ratio + antialias;
            vertices[i + 3].V = -1f - antialias;

            int packedColour = osu.Graphics.DirectX11.Dx11Renderer.PackColor(color);

            for (int j = 0; j < 4; j++)
            {
                vertices[i + j].Colour = packedColour;
                vertices[i + j].Time = maximait;
                vertices[i + j].Extent = extent;
            }

            fadeTimes[currentIndex] = maximait;
            needsUpload[currentIndex] = true;
            currentIndex = (currentIndex + 1) % MaxSegments;

            lastPos = offset;
        }

        /// <summary>
        /// Scans the ring and records runs of visible slots as [start, end) pairs. An even count
        /// means outside a run, so a visible slot opens a run and an invisible one closes it.
        /// Example: visible slots 3, 4, 5 and 2047 give [3, 6, 2047, 2048] and a count of 4.
        /// </summary>
        private int FindRanges(int[] ranges, float alphaThreshold)
        {
            int count = 0;
            float threshold = fadeClock + alphaThreshold;

            for (int i = 0; i < MaxSegments; i++)
            {
                bool visible = fadeTimes[i] >= threshold || needsUpload[i];

                if (!visible)
                {
                    if ((count & 1) == 1)
                    {
                        if (count >= ranges.Length)
                            break;

                        ranges[count++] = i;
                    }
                }
                else
                {
                    if ((count & 1) == 0)
                    {
                        if (count >= ranges.Length)
                            break;

                        ranges[count++] = i;
                    }
                }
            }

            // A run still open at the end of the scan is closed at MaxSegments. If there is no
            // room for the closing entry, the dangling start is dropped.
            if ((count & 1) == 1)
            {
                if (count < ranges.Length)
                    ranges[count++] = MaxSegments;
                else
                    count--;
            }

            return count & ~1;
        }

        /// <summary>
        /// Shifts every stored time and fadeClock down by the same amount, so Time - fadeClock, and
        /// with it every fade, stays the same. All slots are marked so the shifted Time values
        /// reach the GPU.
        /// </summary>
        private void ResetTime()
        {
            timeOffset = GameBase.TimeAccurate;

            for (int i = 0; i < MaxSegments; i++)
            {
                fadeTimes[i] -= fadeClock;
                needsUpload[i] = true;

                int vertexIndex = i * 4;
                for (int j = 0; j < 4; j++)
                    vertices[vertexIndex + j].Time -= fadeClock;
            }

            fadeClock = 0f;
        }

        /// <summary>
        /// Each quad uses vertices 0,1,3 and 1,2,3, two triangles sharing the 1–3 diagonal. The
        /// highest vertex number, 8191, fits in a short.
        /// </summary>
        private void BuildIndexData()
        {
            int vertexIndex = 0;

            for (int segment = 0; segment < MaxSegments; segment++)
            {
                int i = segment * 6;

                indices[i] = (short)vertexIndex;
                indices[i + 1] = (short)(vertexIndex + 1);
                indices[i + 2] = (short)(vertexIndex + 3);

                indices[i + 3] = (short)(vertexIndex + 1);
                indices[i + 4] = (short)(vertexIndex + 2);
                indices[i + 5] = (short)(vertexIndex + 3);

                vertexIndex += 4;
            }
        }

        /// <summary>
        /// Disposes each object and nulls its field, so it can be called repeatedly. Clearing
        /// dx11ResourcesReady makes the next EnsureDx11Resources rebuild everything.
        /// </summary>
        private void ReleaseDx11Resources()
        {
            if (this.dx11TrailTarget != null)
            {
                this.dx11TrailTarget.Dispose();
                this.dx11TrailTarget = null;
            }

            if (this.dx11ConstantBuffer != null)
            {
                this.dx11ConstantBuffer.Dispose();
                this.dx11ConstantBuffer = null;
            }

            if (this.dx11IndexBuffer != null)
            {
                this.dx11IndexBuffer.Dispose();
                this.dx11IndexBuffer = null;
            }

            if (this.dx11VertexBuffer != null)
            {
                this.dx11VertexBuffer.Dispose();
                this.dx11VertexBuffer = null;
            }

            if (this.dx11InputLayout != null)
            {
                this.dx11InputLayout.Dispose();
                this.dx11InputLayout = null;
            }

            if (this.dx11PixelShader != null)
            {
                this.dx11PixelShader.Dispose();
                this.dx11PixelShader = null;
            }

            if (this.dx11VertexShader != null)
            {
                this.dx11VertexShader.Dispose();
                this.dx11VertexShader = null;
            }

            this.dx11ResourcesReady = false;
            this.dx11Device = null;
        }

        /// <summary>
        /// Frees only the GPU objects. The CPU-side arrays stay allocated.
        /// </summary>
        public void Dispose()
        {
            this.ReleaseDx11Resources();
        }
    }
}
