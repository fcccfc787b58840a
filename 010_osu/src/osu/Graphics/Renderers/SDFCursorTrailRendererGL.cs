/*
 * Draws the cursor trail as a ring buffer of up to 2048 quads, each spanning the move between two
 * successive cursor positions. Callers queue positions with Add. Update picks one colour for the
 * frame, turns the queued positions into quads stamped with a fade time, advances the fade clock
 * and finds the slot ranges to upload and to draw. Draw must follow Update: it uploads and draws
 * those ranges with the SDF shader into an offscreen target using max blending, adds that target
 * onto the screen, and restores the saved GL state.
 */
using GeckoEngine.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using osu.GameModes.Play;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;
using osu.Graphics.OpenGl;
using osu.Graphics.OpenGl.Buffers;
using osu.Graphics.Shaders;
using osu.Helpers;
using osu.Input;
using osu_common;
using System;
using System.Collections.Generic;

namespace osu.Graphics.Renderers
{
    /// <summary>
    /// Segments live in slots 0 to MaxSegments-1; a slot's fade time and upload flag are indexed by
    /// segment, while its vertices sit at slot*4 to slot*4+3.
    /// </summary>
    public class SDFCursorTrailRendererGL : ICursorTrailRenderer, IDisposable
    {
        /// <summary>
        /// Only used as the alpha of the tint when the offscreen trail is composited onto the
        /// screen.
        /// </summary>
        public byte Alpha = 255;
        /// <summary>
        /// When set, it replaces the cursor, combo and rainbow colours and also turns off the
        /// shader's white blending.
        /// </summary>
        public Color? TrailColor;

        /// <summary>
        /// Capacity of the ring buffer; once it is full, the oldest segment's slot is overwritten.
        /// </summary>
        private const int MaxSegments = 2048;

        // Each trail segment is a quad of four vertices, each containing...
        // Position of the point inside the trail quad
        // Texture position of the point (essentially, shape that generates trail segments)
        // Colour of the trail at that point
        // Time that the trail was added
        // The time is used to create the fade effect

        // Additionally there's an extent attribute copied to every point of the segment
        private VertexBuffer<SDFTrailVertex> vertexBuffer;
        /// <summary>
        /// Counts entries rather than ranges; each range takes two entries, a start slot and an
        /// exclusive end slot.
        /// </summary>
        private int amountNewRanges;
        // This is the same length of range args as visible ranges
        private int[] newIndexRanges = new int[MaxSegments * 2];
        private int amountVisibleRanges;
        private int[] visibleIndexRanges = new int[MaxSegments * 2];
        /// <summary>
        /// Grows by one for every 500 * sCursorTrailLength units of GameBase.TimeAccurate. A
        /// segment is stamped with fadeClock + 1 and stops being drawn once the clock passes that
        /// stamp.
        /// </summary>
        private float fadeClock;
        /// <summary>
        /// Fade clock is measured from this TimeAccurate value; ResetTime moves it forward.
        /// </summary>
        private double timeOffset;

        /// <summary>
        /// Unwritten slots stay at 0, so they count as visible only while fadeClock is still
        /// exactly 0.
        /// </summary>
        private float[] fadeTimes;
        /// <summary>
        /// Set when a slot's vertices change and cleared in Draw after the upload.
        /// </summary>
        private bool[] needsUpload;

        /// <summary>
        /// Stays null when GameBase.OGL is false, while instances still create their vertex buffer.
        /// </summary>
        private static readonly SDFShader cursorTrailShader;

        private int currentIndex;

        private Queue<Vector2> addQueue = new Queue<Vector2>();

        /// <summary>
        /// The previous queued position, so each new position forms a segment from it.
        /// </summary>
        private Vector2? lastPos;
        private float? lastTime;
        private float rawFadeClockLast;
        bool rawFadeInit;

        /// <summary>
        /// Runs once for the type, so the shader is shared by every instance.
        /// </summary>
        static SDFCursorTrailRendererGL()
        {
            if (!GameBase.OGL)
                return;

            cursorTrailShader = new SDFShader();
        }

        public SDFCursorTrailRendererGL()
        {
            vertexBuffer = new QuadVertexBuffer<SDFTrailVertex>(MaxSegments, BufferUsageHint.DynamicDraw);

            fadeTimes = new float[MaxSegments];
            needsUpload = new bool[MaxSegments];
        }

        /// <summary>
        /// Only queues the position, so any number of Add calls between updates get the colour that
        /// Update picks for that frame.
        /// </summary>
        public void Add(Vector2 offset)
        {
            addQueue.Enqueue(offset);
        }

        /// <summary>
        /// Writes one quad into the slot at currentIndex. The first call starts from the point
        /// itself, giving a zero-length segment.
        /// </summary>
        private void add(Vector2 offset, Color color)
        {
            if (lastPos == null)
                lastPos = offset;

            // Half the trail width in pixels; with VectorScale.X = 1 it is 9.
            float half_px = 8 * InputManager.s_Cursor.VectorScale.X + 1;

            // This is used for AA
            float OnePx = (float)Math.Sqrt(2) / half_px;

            // First vertex of the current slot.
            int index = currentIndex * 4;

            // All four vertices and fadeTimes share this stamp, so the whole segment fades as one.
            float time = fadeClock + 1;

            Vector2 point0 = (Vector2)lastPos;

            if (lastTime == null)
                lastTime = time;

            Vector2 point1;
            float length;

            // Handle 0 length cases on first add (Prevents nan)
            if (offset == point0)
            {
                // A fixed direction along +X avoids dividing by a zero length. The quad becomes a
                // square of side 2 * half_px around the point, with p0Up = 1 and Extent = 0.
                point1 = new Vector2(half_px, 0);
                length = 0;
            }
            else
            {
                point1 = offset - point0;
                length = point1.Length();
                // point1 becomes the unit direction scaled to half_px, so the quad reaches half_px
                // past each endpoint and half_px to each side.
                point1 *= half_px / length;
            }

            Vector2 perpendicularDisp = new Vector2(-point1.Y, point1.X);

            // These weird calculations are just to make the trail appear consistent while being generated with decimated points
            // It's not actually linear interpolation (Due to arc calculations)
            float p0Up = (half_px + length / 2) / half_px;
            float p0Down = 1 - p0Up;

            vertexBuffer.Vertices[index].Position = point0 - point1 - perpendicularDisp;
            // OnePx widens the texture range by one pixel's worth past the ±p0Up and ±1 edges.
            vertexBuffer.Vertices[index].TexturePosition = new Vector2(-p0Up - OnePx, -1 - OnePx);
            vertexBuffer.Vertices[index].Colour = color;
            vertexBuffer.Vertices[index].Time = time;
            vertexBuffer.Vertices[index].Extent = p0Down;

            vertexBuffer.Vertices[index + 1].Position = point0 - point1 + perpendicularDisp;
            vertexBuffer.Vertices[index + 1].TexturePosition = new Vector2(-p0Up - OnePx, 1 + OnePx);
            vertexBuffer.Vertices[index + 1].Colour = color;
            vertexBuffer.Vertices[index + 1].Time = time;
            vertexBuffer.Vertices[index + 1].Extent = p0Down;

            vertexBuffer.Vertices[index + 2].Position = offset + point1 + perpendicularDisp;
            vertexBuffer.Vertices[index + 2].TexturePosition = new Vector2(p0Up + OnePx, 1 + OnePx);
            vertexBuffer.Vertices[index + 2].Colour = color;
            vertexBuffer.Vertices[index + 2].Time = time;
            vertexBuffer.Vertices[index + 2].Extent = p0Down;

            vertexBuffer.Vertices[index + 3].Position = offset + point1 - perpendicularDisp;
            vertexBuffer.Vertices[index + 3].TexturePosition = new Vector2(p0Up + OnePx, -1 - OnePx);
            vertexBuffer.Vertices[index + 3].Colour = color;
            vertexBuffer.Vertices[index + 3].Time = time;
            vertexBuffer.Vertices[index + 3].Extent = p0Down;

            fadeTimes[currentIndex] = time;
            needsUpload[currentIndex] = true;

            // Wraps after slot 2047 back to 0, overwriting the oldest segment.
            currentIndex = ++currentIndex % MaxSegments;
            lastPos = offset;
            lastTime = time;
        }

        /// <summary>
        /// Fills ranges with start and exclusive-end pairs of consecutive slots that are pending
        /// upload or whose fade time is at least fadeClock + alphaThreshold, and returns the number
        /// of entries. For example, active slots 3 to 5 and 2047 give [3, 6, 2047, 2048] and return
        /// 4.
        /// </summary>
        private int findRanges(int[] ranges, float alphaThreshold)
        {
            // Essentially all consecutive sections that are still visible or need to be uploaded
            int activeRanges = 0;

            // Threshold 1 picks almost only slots waiting for upload, since segments already
            // written are stamped at most fadeClock + 1 and the clock has moved on. Threshold 0
            // picks every slot that has not faded out.
            float maxTime = fadeClock + alphaThreshold;

            unsafe
            {
                fixed (float* fadeTimes = this.fadeTimes)
                fixed (bool* needsUpload = this.needsUpload)
                {
                    for (int j = 0; j < MaxSegments; j++)
                    {
                        if (fadeTimes[j] < maxTime && !needsUpload[j])
                        {
                            // Range has finished
                            if ((activeRanges & 1) == 1)
                            {
                                if (activeRanges >= ranges.Length)
                                    break;
                                ranges[activeRanges++] = j;
                            }
                        }
                        else
                        {
                            // Range begins
                            if ((activeRanges & 1) == 0)
                            {
                                if (activeRanges >= ranges.Length)
                                    break;
                                ranges[activeRanges++] = j;
                            }
                        }
                    }
                }
            }

            // If a range is still open when the loop ends, it runs to the end of the buffer; if
            // there is no space left, the open start is dropped instead.
            if ((activeRanges & 1) == 1)
            {
                // End of last "range"
                if (activeRanges >= ranges.Length)
                {
                    // Just close the final range
                    --activeRanges;
                }
                else
                {
                    ranges[activeRanges] = MaxSegments;
                    ++activeRanges;
                }
            }

            return activeRanges;
        }

        public void Update()
        {
            // Work out one colour for every position queued this frame.
            Color color = TrailColor ?? InputManager.s_Cursor.CurrentColour;
            if (TrailColor == null)
            {
                if (Configuration.ConfigManager.sComboColorCursorTrail && Player.Instance?.hitObjectManager != null && Player.Mode == PlayModes.Osu)
                {
                    HitObjectManager hitObjectManager = Player.Instance.hitObjectManager;
                    List<HitObject> hitObjects = hitObjectManager?.hitObjects;
                    if (hitObjects != null && hitObjects.Count > 0 && HitObjectManager.ComboColours.Count > 0)
                    {
                        // Binary search from the preempt window, then walk forward to the last
                        // object that has already started. For objects at 1000, 2000 and 3000 with
                        // Time 2500, the walk stops at index 2 and steps back to 1.
                        int i = Audio.AudioEngine.Time - HitObjectManager.PreEmpt;
                        // find index in hitObjects closest to PreEmpt preceeding current time
                        int index = hitObjects.BinarySearch(new HitObjectDummy(hitObjectManager, i));
                        // A negative result is the bitwise complement of the insertion point.
                        if (index < 0) index = ~index;
                        while (index < hitObjectManager.hitObjectsCount)
                        {
                            if (hitObjects[index].StartTime > Audio.AudioEngine.Time)
                            {
                                index--;
                                break;
                            }
                            index++;
                        }

                        // Either no object has started yet (index -1) or the walk ran off the end;
                        // the else branch then uses the first or last object.
                        if (index >= 0 && index < hitObjects.Count)
                        {
                            var o = hitObjects[index];

                            // A combo index beyond the colour list keeps the colour chosen so far.
                            color = o.ComboColourIndex >= HitObjectManager.ComboColours.Count ? color : HitObjectManager.ComboColours[o.ComboColourIndex];
                            if (index < hitObjects.Count - 1)
                            {
                                var next = hitObjects[index + 1];
                                var nextColor = next.ComboColourIndex >= HitObjectManager.ComboColours.Count ? color : HitObjectManager.ComboColours[next.ComboColourIndex];

                                // If the next object starts before this one ends, the blend begins
                                // at this object's start; otherwise it begins when this object
                                // ends.
                                var startOfLerp = next.StartTime < o.EndTime ? o.StartTime : Math.Max(o.StartTime, o.EndTime);
                                // Both checks keep the divisor positive. The next object has not
                                // started, so the fraction stays in (0, 1): with an end at 2200, a
                                // next start at 3000 and Time 2600, it is 0.5.
                                if (Audio.AudioEngine.Time > startOfLerp && next.StartTime > startOfLerp)
                                {
                                    color = ColourHelper.ColourLerpWithGamma(color, nextColor, ((Audio.AudioEngine.Time - startOfLerp) / (float)(next.StartTime - startOfLerp)));
                                }
                            }
                        }
                        else
                        {
                            var follow = hitObjects[index < 0 ? 0 : hitObjects.Count - 1];
                            color = follow.ComboColourIndex >= HitObjectManager.ComboColours.Count ? color : HitObjectManager.ComboColours[follow.ComboColourIndex];
                        }
                    }
                }
                else if (Configuration.ConfigManager.sRainbowCursor)
                {
                    double hue = GameBase.TimeAccurate / 2000;
                    // Keeps only the fractional part, so the hue cycles once every 2000 units of
                    // TimeAccurate.
                    double r = hue - Math.Truncate(hue);
                    color = ColourHelper.HSL2RGB(r, 0.95, 0.55);
                }
            }

            while (addQueue.Count > 0)
                add(addQueue.Dequeue(), color);

            // TimeAccurate keeps the cursor trail fading while frozen on a beatmap
            var rawFadeClockNext = (float)((GameBase.TimeAccurate - timeOffset) / 500);
            // After creation or a reset, the first frame records a baseline and adds no fade.
            if (!rawFadeInit)
            {
                rawFadeClockLast = rawFadeClockNext;
                rawFadeInit = true;
            }

            float rawFade = rawFadeClockNext - rawFadeClockLast;
            rawFadeClockLast = rawFadeClockNext;

            // A larger trail length setting slows the clock, so segments stay visible longer.
            fadeClock += rawFade / (float)Configuration.ConfigManager.sCursorTrailLength;

            // Prevent the fade clock from losing precision
            float maxFadeClock = GameBase.IdleTime > 60000 || !GameBase.IsActive ? 10000 : 1000000;
            if (fadeClock > maxFadeClock)
                ResetTime();

            // Ranges are rebuilt every frame after the new segments are added, so Draw sees this
            // frame's quads.
            amountNewRanges = findRanges(newIndexRanges, 1f);
            amountVisibleRanges = findRanges(visibleIndexRanges, 0f);
        }

        /// <summary>
        /// Moves every fade stamp and every vertex time back by fadeClock, so each segment keeps
        /// its age relative to the clock while the clock returns to 0. All slots are marked for
        /// re-upload so the buffer gets the shifted times.
        /// </summary>
        private void ResetTime()
        {
            timeOffset = GameBase.TimeAccurate;
            rawFadeInit = false;

            for (int i = 0; i < MaxSegments; i++)
            {
                fadeTimes[i] -= fadeClock;
                needsUpload[i] = true;
                var index = i * 4;
                vertexBuffer.Vertices[index].Time -= fadeClock;
                vertexBuffer.Vertices[index + 1].Time -= fadeClock;
                vertexBuffer.Vertices[index + 2].Time -= fadeClock;
                vertexBuffer.Vertices[index + 3].Time -= fadeClock;
            }
            fadeClock = 0;
        }

        /// <summary>
        /// Does nothing without a trail render target. Everything it changes is saved or pushed
        /// first and restored at the end.
        /// </summary>
        public void Draw()
        {
            if (GameBase.TrailRenderTarget == null)
                return;

            // Nothing to draw
            if (amountVisibleRanges == 0)
                return;

            // Save state
            int lastFbo = 0;
            // Viewport, scissor and framebuffer binding are not part of the pushed attribute bits,
            // so they are read back and restored by hand.
            int[] lastVp = new int[4];
            int[] lastScissorBox = new int[4];
            GL.GetInteger(GetPName.DrawFramebufferBinding, out lastFbo);
            GL.GetInteger(GetPName.Viewport, lastVp);
            GL.GetInteger(GetPName.ScissorBox, lastScissorBox);
            GL.PushAttrib(AttribMask.EnableBit | AttribMask.ColorBufferBit | AttribMask.DepthBufferBit);
            GL.Disable(EnableCap.CullFace);
            GL.Disable(EnableCap.DepthTest);
            GL.DepthMask(false);
            GL.Enable(EnableCap.Blend);

            GameBase.TrailRenderTarget.Bind();
            GL.ClearColor(0, 0, 0, 0);
            // Each frame redraws every visible segment, so the target starts fully transparent.
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            cursorTrailShader.Begin();
            cursorTrailShader.Set("g_ProjMatrix", GlControl.ProjectionMatrix);
            // Same one-pixel width that add puts into texture coordinates.
            cursorTrailShader.Set("g_OnePx", (float)Math.Sqrt(2) / (8 * InputManager.s_Cursor.VectorScale.X + 1));
            cursorTrailShader.Set("g_WhiteBlend", TrailColor == null);

            cursorTrailShader.Set("g_FadeClock", fadeClock);

            // Can set this to min to just allow trails to overlap (would have to correct the clamping)
            GL.BlendEquation(BlendEquationMode.Max);
            // Max blending with One and Zero keeps the per-component maximum where segments
            // overlap, so overlapping segments do not add up in brightness.
            GlControl.SetBlend(BlendingFactorSrc.One, BlendingFactorDest.Zero);

            // Upload new points
            for (int i = 0; i < amountNewRanges; i += 2)
            {
                // Ranges are in slots and the buffer takes vertex indices, hence the factor of 4.
                vertexBuffer.UpdateRange(newIndexRanges[i] * 4, newIndexRanges[i + 1] * 4);
                for (int j = newIndexRanges[i]; j < newIndexRanges[i + 1]; j++)
                    needsUpload[j] = false;
            }

            // Runs after the upload, so segments added this frame are drawn with their new data.
            for (int i = 0; i < amountVisibleRanges; i += 2)
                vertexBuffer.DrawRange(visibleIndexRanges[i] * 4, visibleIndexRanges[i + 1] * 4);

            vertexBuffer.Unbind();

            cursorTrailShader.End();
            // Puts back the default additive equation before any other drawing.
            GL.BlendEquation(BlendEquationMode.FuncAdd);
            System.Drawing.Rectangle viewPort = GlControl.Viewport;

            GameBase.TrailRenderTarget.Unbind(viewPort.Width, viewPort.Height);

            GL.BindFramebuffer(FramebufferTarget.Framebuffer, lastFbo);
            GL.Viewport(lastVp[0], lastVp[1], lastVp[2], lastVp[3]);
            GL.Scissor(lastScissorBox[0], lastScissorBox[1], lastScissorBox[2], lastScissorBox[3]);
            GlControl.ResetViewport(false);

            // Additive compositing adds the trail's light onto the scene; the Alpha tint scales
            // how much is added.
            GlControl.SetBlend(BlendingFactorSrc.One, BlendingFactorDest.One);
            // Inside the pushed enable bits: the target's texture draws textured whatever the state cache holds.
            GL.Enable(EnableCap.Texture2D);
            GameBase.TrailRenderTarget.Texture.Draw(
                Vector2.Zero, Vector2.Zero,
                new Color(255, 255, 255, Alpha),
                Vector2.One, 0, null,
                SpriteEffects.FlipVertically);

            // Restores standard alpha blending, then rebinds the saved framebuffer before popping
            // the pushed state.
            GlControl.SetBlend(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, lastFbo);
            GL.PopAttrib();
        }

        /// <summary>
        /// Frees only the vertex buffer; the static shader is shared and not disposed here.
        /// </summary>
        public void Dispose()
        {
            vertexBuffer.Dispose();
        }
    }
}
