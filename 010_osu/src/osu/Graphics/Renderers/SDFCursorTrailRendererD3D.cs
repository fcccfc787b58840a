/*
 * Draws the cursor trail as a ring of up to 2048 capsule-shaped quads, rendered through a
 * distance-field effect on a Direct3D device. Add only queues cursor positions. Update picks the
 * trail colour, turns the queued points into quads in CPU-side arrays, advances the fade clock and
 * recomputes which segment runs to upload and draw. Draw uploads the vertex array when needed,
 * renders those runs into an offscreen target with max blending, and composites the result
 * additively over the previous target. Device reset and dispose events release the GPU objects,
 * which are rebuilt from the CPU arrays so the trail survives a reset.
 */
using System;
using GeckoEngine.Helpers;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Edit;
using osu.GameModes.Play;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;
using osu.Helpers;
using osu.Input;
using osu_common;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// All trail state lives in fixed arrays indexed by segment number: segment i owns vertices
    /// 4i..4i+3 and indices 6i..6i+5.
    /// </summary>
    internal sealed class SDFCursorTrailRendererD3D : ICursorTrailRenderer, IDisposable
    {
        /// <summary>
        /// Vertex layout shared by the vertex buffer and the declaration; the byte offsets in
        /// VertexElements must match the field order below.
        /// </summary>
        internal struct SDFTrailVertex2D
        {
            public Vector2 Position;
            public Color Colour;
            public Vector2 TexCoord;
            /// <summary>
            /// Same value as fadeTimes for the segment: the fade clock at creation plus one;
            /// ResetTime shifts it down together with fadeTimes.
            /// </summary>
            public float Time;
            /// <summary>
            /// One minus the quad's half-length measured in half-widths; 0 for a dot, negative for
            /// a stretched segment.
            /// </summary>
            public float Extent;

            /// <summary>
            /// Stride passed to SetSource: 8 bytes position + 4 colour + 8 texcoord + 4 time + 4
            /// extent.
            /// </summary>
            public const int SizeInBytes = 28;
            public static readonly VertexElement[] VertexElements =
            {
                new VertexElement(0, 0, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.Position, 0),
                new VertexElement(0, 8, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
                new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
                new VertexElement(0, 20, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1),
                new VertexElement(0, 24, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 2)
            };
        }

        /// <summary>
        /// Tint alpha used when compositing the offscreen trail onto the previous target; 255
        /// composites at full strength.
        /// </summary>
        public byte Alpha = 255;
        /// <summary>
        /// When set, Update skips the cursor, combo and rainbow colours, and Draw passes this
        /// colour to the effect with g_UseOverride set to 1.
        /// </summary>
        public Color? TrailColor;

        private const int MaxSegments = 2048;
        private const float Sqrt2 = 1.4142135f;

        /// <summary>
        /// Kept on the CPU and always uploaded whole, so it remains the source for re-uploading
        /// after a device rebuild.
        /// </summary>
        private readonly SDFTrailVertex2D[] vertices = new SDFTrailVertex2D[MaxSegments * 4];
        private readonly short[] indices = new short[MaxSegments * 6];
        /// <summary>
        /// Per-segment copy of the vertex Time, so findRanges can scan without reading the vertex
        /// structs.
        /// </summary>
        private readonly float[] fadeTimes = new float[MaxSegments];
        /// <summary>
        /// Set when a segment's vertices change and cleared only after a successful upload in Draw;
        /// a segment with this flag set always falls inside both range lists.
        /// </summary>
        private readonly bool[] needsUpload = new bool[MaxSegments];
        /// <summary>
        /// Flat list of [start, end) segment pairs, sized for a pair per segment plus one.
        /// </summary>
        private readonly int[] newIndexRanges = new int[MaxSegments * 2 + 2];
        private readonly int[] visibleIndexRanges = new int[MaxSegments * 2 + 2];
        /// <summary>
        /// Positions are queued so Add can be called at any time; the quads are built in Update
        /// using the colour chosen for that frame.
        /// </summary>
        private readonly Queue<Vector2> addQueue = new Queue<Vector2>();

        private GraphicsDevice d3dDevice;
        private Effect sdfEffect;
        private RenderTarget2D trailTarget;
        private SpriteBatch spriteBatch;

        private VertexDeclaration vertexDecl;
        private VertexBuffer vertexBuffer;
        private IndexBuffer indexBuffer;

        /// <summary>
        /// Elapsed GameBase.TimeAccurate since timeOffset, divided by 500 times the configured
        /// trail length.
        /// </summary>
        private float fadeClock;
        private double timeOffset;
        private int amountNewRanges;
        private int amountVisibleRanges;
        /// <summary>
        /// Next ring slot to write; wraps to 0 after MaxSegments, so the oldest segment is
        /// overwritten.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// End point of the previous segment; null until the first point arrives.
        /// </summary>
        private Vector2? lastPos;

        // device event hooking
        private GraphicsDevice _hookedDevice;
        private bool _hooked;
        /// <summary>
        /// Set by the reset and dispose handlers so Draw skips GPU work; volatile, so each read
        /// sees the latest write.
        /// </summary>
        private volatile bool _deviceResettingOrDisposing;

        public void Add(Vector2 offset)
        {
            addQueue.Enqueue(offset);
        }

        public void Update()
        {
            // The cursor's current colour is the fallback; the branches below run only when no
            // override is set.
            Color color = TrailColor ?? InputManager.s_Cursor.CurrentColour;

            if (!TrailColor.HasValue)
            {
                if (ConfigManager.sComboColorCursorTrail && Player.Instance?.hitObjectManager != null && Player.Mode == PlayModes.Osu)
                {
                    HitObjectManager hitObjectManager = Player.Instance.hitObjectManager;
                    List<HitObject> hitObjects = hitObjectManager.hitObjects;

                    if (hitObjects != null && hitObjects.Count > 0 && HitObjectManager.ComboColours.Count > 0)
                    {
                        // Searches from now minus the preempt window; a negative BinarySearch
                        // result is complemented into the insertion point.
                        int time = AudioEngine.Time - HitObjectManager.PreEmpt;
                        int index = hitObjects.BinarySearch(new HitObjectDummy(hitObjectManager, time));

                        if (index < 0)
                            index = ~index;

                        // Walks forward to the first object starting after the current audio time,
                        // then steps back one, so index lands on the last object already started.
                        // If none starts later, index ends at hitObjectsCount; if the first object
                        // checked starts later, it can end at -1.
                        while (index < hitObjectManager.hitObjectsCount)
                        {
                            if (hitObjects[index].StartTime > AudioEngine.Time)
                            {
                                index--;
                                break;
                            }
                            index++;
                        }

                        if (index >= 0 && index < hitObjects.Count)
                        {
                            HitObject hitObject = hitObjects[index];
                            // A combo colour index past the end of the list keeps the previous
                            // colour.
                            color = (hitObject.ComboColourIndex >= HitObjectManager.ComboColours.Count) ? color : HitObjectManager.ComboColours[hitObject.ComboColourIndex];

                            if (index < hitObjects.Count - 1)
                            {
                                HitObject nextHitObject = hitObjects[index + 1];
                                // An out-of-range index for the next object falls back to the
                                // current object's colour, so there is no visible lerp.
                                Color nextColor = (nextHitObject.ComboColourIndex >= HitObjectManager.ComboColours.Count) ? color : HitObjectManager.ComboColours[nextHitObject.ComboColourIndex];
                                // The lerp starts at the current object's start time when the next
                                // object starts before this one ends; otherwise it starts at the
                                // later of the start and end times.
                                int startOfLerp = (nextHitObject.StartTime < hitObject.EndTime) ? hitObject.StartTime : Math.Max(hitObject.StartTime, hitObject.EndTime);

                                // Example: an object from 1000 to 1500 and the next object at
                                // 2000; at time 1750 the colour is halfway, t = 250 / 500 = 0.5.
                                if (AudioEngine.Time > startOfLerp && nextHitObject.StartTime > startOfLerp)
                                    color = ColourHelper.ColourLerpWithGamma(color, nextColor, (AudioEngine.Time - startOfLerp) / (float)(nextHitObject.StartTime - startOfLerp));
                            }
                        }
                        else
                        {
                            // Index -1 means before the first object and anything else means after
                            // the last, so the nearest edge object's colour is used.
                            HitObject edgeHitObject = hitObjects[(index < 0) ? 0 : (hitObjects.Count - 1)];
                            color = (edgeHitObject.ComboColourIndex >= HitObjectManager.ComboColours.Count) ? color : HitObjectManager.ComboColours[edgeHitObject.ComboColourIndex];
                        }
                    }
                }
                else if (ConfigManager.sRainbowCursor)
                {
                    // The hue completes one cycle every 2000 units of TimeAccurate; subtracting
                    // the truncated value keeps only its fractional part, in [0, 1).
                    double hue = GameBase.TimeAccurate / 2000d;
                    color = ColourHelper.HSL2RGB(hue - Math.Truncate(hue), 0.95, 0.55);
                }
            }

            // All points queued during a frame share this one colour.
            while (addQueue.Count > 0)
                addInternal(addQueue.Dequeue(), color);

            // The lower bound keeps the divisor positive when the trail length setting is zero.
            float fadeTime = (float)Math.Max(0.001f, ConfigManager.sCursorTrailLength);
            // Example: with length 1, the clock advances by 1 every 500 units. A new segment
            // stores clock + 1, so it stays in the visible ranges until the clock passes that
            // value.
            fadeClock = (float)((GameBase.TimeAccurate - timeOffset) / (500f * fadeTime));

            // Rebases time sooner (past 10000) when idle for more than 60000 or inactive, and
            // otherwise past 1000000.
            int timeLimit = GameBase.IdleTime > 60000 || !GameBase.IsActive ? 10000 : 1000000;
            if (fadeClock > timeLimit)
                ResetTime();

            // Threshold 1 keeps segments whose time is still at least clock + 1, meaning the clock
            // has not advanced since they were added, plus any awaiting upload. Draw only checks
            // whether this count is non-zero.
            amountNewRanges = findRanges(newIndexRanges, 1);
            // Threshold 0 keeps segments whose time is at least the clock, so each segment stays
            // for one clock unit after it is added, plus any awaiting upload.
            amountVisibleRanges = findRanges(visibleIndexRanges, 0);
        }

        public void Draw()
        {
            GraphicsDevice graphicsDevice = GameBase.graphics?.GraphicsDevice;
            if (graphicsDevice == null || graphicsDevice.IsDisposed)
                return;

            // Hooking first lets a newly seen device clear the resetting flag before the check
            // below.
            HookDevice(graphicsDevice);

            if (_deviceResettingOrDisposing)
                return;

            // Rebuilds when the device object has changed or when a device event has released any
            // of the GPU objects.
            if (!ReferenceEquals(graphicsDevice, d3dDevice) ||
                sdfEffect == null ||
                vertexBuffer == null ||
                indexBuffer == null ||
                vertexDecl == null ||
                spriteBatch == null)
            {
                d3dDevice = graphicsDevice;
                CreateOrRecreateD3DResources();
            }

            EnsureRenderTargetMatchesViewport();

            // The fields stay null when the effect fails to load, so every frame returns here
            // instead of drawing.
            if (sdfEffect == null ||
                vertexBuffer == null ||
                indexBuffer == null ||
                vertexDecl == null ||
                spriteBatch == null ||
                trailTarget == null ||
                amountVisibleRanges == 0)
            {
                return;
            }

            // only upload when new geometry has actually been added
            if (amountNewRanges > 0)
            {
                // If SetData throws, the flags stay set, so the segments remain in both range
                // lists and the upload is retried next frame.
                try
                {
                    vertexBuffer.SetData(vertices);

                    // The whole array was uploaded, so every slot's flag is cleared, including
                    // slots never written.
                    for (int i = 0; i < MaxSegments; i++)
                        needsUpload[i] = false;
                }
                catch (InvalidOperationException)
                {
                }
            }

            // Saved state is restored twice: once before compositing so the sprite lands on the
            // original target, and again in finally in case a step threw.
            RenderTarget2D previousRenderTarget = graphicsDevice.GetRenderTarget(0) as RenderTarget2D;
            Viewport previousViewport = graphicsDevice.Viewport;
            Rectangle previousScissorRect = graphicsDevice.ScissorRectangle;

            try
            {
                graphicsDevice.SetRenderTarget(0, trailTarget);
                // A transparent clear ensures the additive composite adds nothing outside the
                // trail.
                graphicsDevice.Clear(new Microsoft.Xna.Framework.Graphics.Color(0, 0, 0, 0));

                graphicsDevice.RenderState.DepthBufferEnable = false;
                graphicsDevice.RenderState.CullMode = CullMode.None;

                graphicsDevice.RenderState.AlphaBlendEnable = true;
                graphicsDevice.RenderState.SourceBlend = Blend.One;
                graphicsDevice.RenderState.DestinationBlend = Blend.One;
                // Max blending keeps the per-channel maximum where quads overlap, so the joints
                // between consecutive capsules are not brighter than the rest of the trail.
                graphicsDevice.RenderState.BlendFunction = BlendFunction.Max;

                graphicsDevice.VertexDeclaration = vertexDecl;
                graphicsDevice.Vertices[0].SetSource(vertexBuffer, 0, SDFTrailVertex2D.SizeInBytes);
                graphicsDevice.Indices = indexBuffer;

                // Half-width of a quad in pixels, the same formula as addInternal. Example:
                // VectorScale.X 1 gives 9, and onePx is about 0.157, a pixel diagonal in texcoord
                // units where 1 spans the half-width.
                float quadScale = InputManager.s_Cursor.VectorScale.X * 4f * 2f + 1f;
                float onePx = Sqrt2 / Math.Max(quadScale, 0.001f);

                sdfEffect.Parameters["u_ViewportSize"].SetValue(new Vector2(trailTarget.Width, trailTarget.Height));
                sdfEffect.Parameters["g_FadeClock"].SetValue(fadeClock);
                sdfEffect.Parameters["g_OnePx"].SetValue(onePx);

                bool useOverride = TrailColor.HasValue;
                sdfEffect.Parameters["g_UseOverride"].SetValue(useOverride ? 1f : 0f);

                if (useOverride)
                {
                    Microsoft.Xna.Framework.Graphics.Color c = TrailColor.Value;
                    // Only the RGB of the override is passed; alpha is fixed at 1.
                    sdfEffect.Parameters["g_OverrideColor"].SetValue(new Vector4(
                        c.R / 255f,
                        c.G / 255f,
                        c.B / 255f,
                        1f));
                }
                else
                {
                    sdfEffect.Parameters["g_OverrideColor"].SetValue(Vector4.One);
                }

                try
                {
                    sdfEffect.Begin();

                    foreach (EffectPass pass in sdfEffect.CurrentTechnique.Passes)
                    {
                        pass.Begin();

                        // Entries come in [start, end) pairs, hence the step of 2.
                        for (int rangeIdx = 0; rangeIdx < amountVisibleRanges; rangeIdx += 2)
                        {
                            int segmentStart = visibleIndexRanges[rangeIdx];
                            int segmentCount = visibleIndexRanges[rangeIdx + 1] - segmentStart;

                            if (segmentCount <= 0)
                                continue;

                            // Example: range [10, 13) draws vertices 40..51, starting at index 60,
                            // as 6 triangles. The base vertex stays 0 because the indices already
                            // hold absolute vertex numbers.
                            int minVertexIndex = segmentStart * 4;
                            int numVertices = segmentCount * 4;
                            int startIndex = segmentStart * 6;
                            int primitiveCount = segmentCount * 2;

                            graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, minVertexIndex, numVertices, startIndex, primitiveCount);
                        }

                        pass.End();
                    }

                    sdfEffect.End();
                }
                catch (InvalidOperationException)
                {
                }

                // Returns the blend function to Add after the max-blended offscreen pass.
                graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
                // The resolve comes before GetTexture so the texture holds this frame's trail.
                graphicsDevice.ResolveRenderTarget(0);

                Texture2D resultTexture = trailTarget.GetTexture();

                graphicsDevice.SetRenderTarget(0, previousRenderTarget);
                graphicsDevice.Viewport = previousViewport;
                graphicsDevice.ScissorRectangle = previousScissorRect;

                graphicsDevice.RenderState.AlphaBlendEnable = true;
                graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                graphicsDevice.RenderState.DestinationBlend = Blend.One;
                graphicsDevice.RenderState.BlendFunction = BlendFunction.Add;

                // SaveState makes SpriteBatch restore the device state it changes once End is
                // called.
                spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                // A white tint carrying Alpha scales the opacity of the whole trail.
                spriteBatch.Draw(resultTexture, Vector2.Zero, new Microsoft.Xna.Framework.Graphics.Color(255, 255, 255, Alpha));
                spriteBatch.End();
            }
            finally
            {
                try
                {
                    graphicsDevice.SetRenderTarget(0, previousRenderTarget);
                }
                catch
                {
                    // If the saved target cannot be rebound, rendering falls back to the default
                    // target; further errors are ignored.
                    try { graphicsDevice.SetRenderTarget(0, null); } catch { }
                }

                graphicsDevice.Viewport = previousViewport;
                graphicsDevice.ScissorRectangle = previousScissorRect;
            }
        }

        /// <summary>
        /// Disposes and nulls every GPU object; Draw's null checks then trigger a rebuild. The CPU
        /// arrays are left intact.
        /// </summary>
        private void ReleaseGpuResources()
        {
            sdfEffect?.Dispose();
            sdfEffect = null;

            trailTarget?.Dispose();
            trailTarget = null;

            spriteBatch?.Dispose();
            spriteBatch = null;

            vertexDecl?.Dispose();
            vertexDecl = null;

            vertexBuffer?.Dispose();
            vertexBuffer = null;

            indexBuffer?.Dispose();
            indexBuffer = null;
        }

        /// <summary>
        /// Subscribes once per device; switching devices unhooks the old one and clears the
        /// resetting flag.
        /// </summary>
        private void HookDevice(GraphicsDevice gd)
        {
            if (_hooked && ReferenceEquals(gd, _hookedDevice))
                return;

            UnhookDevice();

            _deviceResettingOrDisposing = false;
            _hookedDevice = gd;

            if (_hookedDevice != null)
            {
                _hookedDevice.DeviceResetting += OnDeviceResetting;
                _hookedDevice.DeviceReset += OnDeviceReset;
                _hookedDevice.Disposing += OnDeviceDisposing;
                _hooked = true;
            }
        }

        private void UnhookDevice()
        {
            if (!_hooked || _hookedDevice == null)
                return;

            _hookedDevice.DeviceResetting -= OnDeviceResetting;
            _hookedDevice.DeviceReset -= OnDeviceReset;
            _hookedDevice.Disposing -= OnDeviceDisposing;

            _hookedDevice = null;
            _hooked = false;
        }

        /// <summary>
        /// Unbinds the offscreen target before releasing it; any error while doing so is ignored.
        /// </summary>
        private void OnDeviceResetting(object sender, EventArgs e)
        {
            _deviceResettingOrDisposing = true;

            try
            {
                GraphicsDevice gd = (GraphicsDevice)sender;
                gd.SetRenderTarget(0, null);
            }
            catch
            {
            }

            ReleaseGpuResources();
        }

        /// <summary>
        /// Rebuilds the GPU objects and re-uploads the CPU arrays, so existing segments carry over
        /// the reset.
        /// </summary>
        private void OnDeviceReset(object sender, EventArgs e)
        {
            _deviceResettingOrDisposing = false;

            d3dDevice = (GraphicsDevice)sender;
            CreateOrRecreateD3DResources();
            EnsureRenderTargetMatchesViewport();
        }

        /// <summary>
        /// Draw stays skipped until a reset completes or a different device is hooked.
        /// </summary>
        private void OnDeviceDisposing(object sender, EventArgs e)
        {
            _deviceResettingOrDisposing = true;
            ReleaseGpuResources();
        }

        /// <summary>
        /// Unhooking first means a later reset event cannot recreate resources after disposal.
        /// </summary>
        public void Dispose()
        {
            UnhookDevice();
            ReleaseGpuResources();
        }

        private void addInternal(Vector2 offset, Microsoft.Xna.Framework.Graphics.Color color)
        {
            // The first point has no predecessor, so it becomes a zero-length dot.
            if (!lastPos.HasValue)
                lastPos = offset;

            float quadScale = InputManager.s_Cursor.VectorScale.X * 4f * 2f + 1f;
            float onePx = Sqrt2 / Math.Max(quadScale, 0.001f);
            int vertexOffset = currentIndex * 4;
            // One clock unit ahead of the current clock, which sets how long the segment stays in
            // the visible ranges.
            float vertexTime = fadeClock + 1f;

            Vector2 segment;
            float distance;
            Vector2 previousOffset = lastPos ?? Vector2.Zero;

            // A repeated point gets a horizontal direction, so the dot quad is still a full square
            // of side 2 × quadScale.
            if (offset == previousOffset)
            {
                segment = new Vector2(quadScale, 0f);
                distance = 0f;
            }
            else
            {
                segment = offset - previousOffset;
                distance = segment.Length();
                // Scales the direction to length quadScale, so the same vector also extends the
                // quad by one half-width past each end as the cap.
                segment *= quadScale / Math.Max(distance, 0.001f);
            }

            Vector2 orthogonal = new Vector2(-segment.Y, segment.X);

            // Example: quadScale 9 and distance 18 give (9 + 9) / 9 = 2, so extent is -1. A dot
            // gives length 1 and extent 0.
            float length = (quadScale + distance / 2f) / Math.Max(quadScale, 0.001f);
            float extent = 1f - length;

            // Corner order must match BuildIndexData's triangles (0,1,3) and (1,2,3).
            vertices[vertexOffset].Position = previousOffset - segment - orthogonal;
            vertices[vertexOffset + 1].Position = previousOffset - segment + orthogonal;
            vertices[vertexOffset + 2].Position = offset + segment + orthogonal;
            vertices[vertexOffset + 3].Position = offset + segment - orthogonal;

            // Texcoords map the quad to x in ±length and y in ±1, each widened by onePx.
            vertices[vertexOffset].TexCoord = new Vector2(-length - onePx, -1f - onePx);
            vertices[vertexOffset + 1].TexCoord = new Vector2(-length - onePx, 1f + onePx);
            vertices[vertexOffset + 2].TexCoord = new Vector2(length + onePx, 1f + onePx);
            vertices[vertexOffset + 3].TexCoord = new Vector2(length + onePx, -1f - onePx);

            for (int i = 0; i < 4; i++)
            {
                vertices[vertexOffset + i].Colour = color;
                vertices[vertexOffset + i].Time = vertexTime;
                vertices[vertexOffset + i].Extent = extent;
            }

            // Flagging the slot puts it into both range lists until Draw uploads it.
            fadeTimes[currentIndex] = vertexTime;
            needsUpload[currentIndex] = true;
            currentIndex = (currentIndex + 1) % MaxSegments;

            lastPos = offset;
        }

        /// <summary>
        /// Scans every slot and writes [start, end) pairs for runs where the local visible is
        /// false, that is, fadeTimes[i] &gt;= fadeClock + alphaThreshold or needsUpload[i] is set.
        /// Returns the number of entries written. Example: clock 5, threshold 0, times 5.5, 5.5,
        /// 5.5, 4 gives [0, 3).
        /// </summary>
        private int findRanges(int[] ranges, float alphaThreshold)
        {
            int rangesCount = 0;
            float timeThreshold = fadeClock + alphaThreshold;

            for (int i = 0; i < MaxSegments; i++)
            {
                bool visible = fadeTimes[i] < timeThreshold && !needsUpload[i];

                if (visible)
                {
                    // An odd count means a run is open; a slot where the condition holds closes it
                    // at i.
                    if ((rangesCount & 1) == 1)
                    {
                        if (rangesCount >= ranges.Length)
                            break;
                        ranges[rangesCount++] = i;
                    }
                    continue;
                }

                // An even count means no run is open; a slot failing the condition opens one at i.
                if ((rangesCount & 1) == 0)
                {
                    if (rangesCount >= ranges.Length)
                        break;
                    ranges[rangesCount++] = i;
                }
            }

            // A run still open at the end is closed at MaxSegments; if there is no room, its start
            // is dropped instead.
            if ((rangesCount & 1) == 1)
            {
                if (rangesCount < ranges.Length)
                    ranges[rangesCount++] = MaxSegments;
                else
                    rangesCount--;
            }

            return rangesCount;
        }

        /// <summary>
        /// Shifts every stored time down by the current clock and restarts the clock at 0, so
        /// relative fade progress is unchanged while the values stay small enough for float
        /// precision. Every slot is flagged because all vertex Times changed.
        /// </summary>
        private void ResetTime()
        {
            timeOffset = GameBase.TimeAccurate;

            for (int i = 0; i < MaxSegments; i++)
            {
                fadeTimes[i] -= fadeClock;
                needsUpload[i] = true;

                int vertexOffset = i * 4;
                for (int j = 0; j < 4; j++)
                    vertices[vertexOffset + j].Time -= fadeClock;
            }

            fadeClock = 0f;
        }

        /// <summary>
        /// Always releases first, then returns with the fields null if the device is gone or the
        /// effect cannot be loaded.
        /// </summary>
        private void CreateOrRecreateD3DResources()
        {
            ReleaseGpuResources();

            if (d3dDevice == null || d3dDevice.IsDisposed)
                return;

            sdfEffect = dEffect.FromResource(d3dDevice, "SDFCursorTrailD3D");
            if (sdfEffect == null)
                return;

            spriteBatch = new SpriteBatch(d3dDevice);
            vertexDecl = new VertexDeclaration(d3dDevice, SDFTrailVertex2D.VertexElements);
            vertexBuffer = new VertexBuffer(d3dDevice, typeof(SDFTrailVertex2D), MaxSegments * 4, ResourceUsage.WriteOnly);
            indexBuffer = new IndexBuffer(d3dDevice, typeof(short), MaxSegments * 6, ResourceUsage.WriteOnly);

            BuildIndexData();
            // Uploads the current CPU vertices so existing segments reappear after a rebuild.
            vertexBuffer.SetData(vertices);
        }

        /// <summary>
        /// Two triangles per quad. The highest vertex number, 8191, fits in a short.
        /// </summary>
        private void BuildIndexData()
        {
            int segmentVertex = 0;
            for (int i = 0; i < MaxSegments; i++)
            {
                int baseIndex = i * 6;

                indices[baseIndex + 0] = (short)(segmentVertex + 0);
                indices[baseIndex + 1] = (short)(segmentVertex + 1);
                indices[baseIndex + 2] = (short)(segmentVertex + 3);

                indices[baseIndex + 3] = (short)(segmentVertex + 1);
                indices[baseIndex + 4] = (short)(segmentVertex + 2);
                indices[baseIndex + 5] = (short)(segmentVertex + 3);

                segmentVertex += 4;
            }

            indexBuffer.SetData(indices);
        }

        /// <summary>
        /// Keeps the offscreen target the size of the device's current viewport, at least 1×1,
        /// recreating it whenever the size changes.
        /// </summary>
        private void EnsureRenderTargetMatchesViewport()
        {
            if (d3dDevice == null || d3dDevice.IsDisposed)
                return;

            Viewport viewport = d3dDevice.Viewport;
            int width = Math.Max(1, viewport.Width);
            int height = Math.Max(1, viewport.Height);

            if (trailTarget != null)
            {
                if (trailTarget.Width != width || trailTarget.Height != height)
                {
                    // Unbinds the target first if it is bound, so the device does not keep a
                    // disposed surface.
                    if (d3dDevice.GetRenderTarget(0) as RenderTarget2D == trailTarget)
                    {
                        try { d3dDevice.SetRenderTarget(0, null); } catch { }
                    }

                    try
                    {
                        trailTarget.Dispose();
                    }
                    catch
                    {
                    }

                    trailTarget = null;
                }
            }

            if (trailTarget == null)
            {
                trailTarget = new RenderTarget2D(
                    d3dDevice,
                    width,
                    height,
                    1,
                    SurfaceFormat.Color,
                    MultiSampleType.None,
                    0);
            }
        }
    }
}
