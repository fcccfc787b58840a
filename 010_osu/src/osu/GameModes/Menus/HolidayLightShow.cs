/*
 * Turns a beatmap's hit objects into a looping, music-synced light show drawn over a scaled-down
 * playfield in the menu. LoadFromBeatmap parses the map through a reused hit-object manager. It
 * converts circles, slider nodes, slider ticks and 60 ms slider samples into one time-sorted event
 * list, and caches each slider's simplified body lines and tint. Update must run every frame: it
 * wraps audio time into the loop, spawns sprites tagged "mbp" for events entering the preempt
 * window, and re-seeks and clears them when time jumps. Draw renders slider bodies only in the
 * gameplay-preview style, sharing the cached playfield transform and a static slider renderer
 * picked for the active graphics backend.
 */
using Microsoft.Xna.Framework;
using osu.Audio;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.OpenGl;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Helpers;
using osu.Input;
using osu.Input.Handlers;
using System;
using System.Collections.Generic;
using System.Linq;
using osu.GameModes.Play;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.GameplayElements.Scoring;
using osu.Graphics.Primitives;
using osu_common;
using System.Runtime.CompilerServices;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.GameModes.Menus
{
    /// <summary>
    /// Every spawned sprite goes into the one sprite manager given to the constructor; events,
    /// slider caches and the playfield transform cache are rebuilt by LoadFromBeatmap and refreshed
    /// by UpdateTransformCache.
    /// </summary>
    internal sealed class HolidayLightShow
    {
        /// <summary>
        /// Read from ConfigManager.sHolidayLightShowStyle: GameplayPreview spawns hit circles with
        /// approach circles and lets Draw render slider bodies, while any other value takes the
        /// additive glow path in SpawnLightEvent.
        /// </summary>
        internal enum HolidayPreviewStyle
        {
            Disabled,
            LazerLights,
            GameplayPreview
        }

        /// <summary>
        /// Fraction of the largest aspect-preserving playfield fit that is used.
        /// GetPlayfieldTransform and BuildMenuPlayfieldProjMatrix both read it, so sprites and
        /// slider bodies line up; 0.9 leaves a 5% margin on each side of the limiting axis.
        /// </summary>
        private static float playfieldScale = 0.9f;
        private static readonly Vector2 playfieldOffset = Vector2.Zero;

        private readonly SpriteManager spriteManager;
        private readonly List<LightEvent> events = new List<LightEvent>();
        /// <summary>
        /// Index of the next event in the sorted list to spawn; it only moves forward, except when
        /// Update re-seeks it with FindSpawnIndex after a wrap or large jump.
        /// </summary>
        private int nextIndex;
        /// <summary>
        /// Loop-local time seen by the previous Update, used to detect wraps and jumps; reset to 0
        /// on each load.
        /// </summary>
        private int lastLocalTimeMs;

        /// <summary>
        /// Circle size and approach rate used until a beatmap loads; LoadFromBeatmap overwrites
        /// both from the map's difficulty.
        /// </summary>
        private float cs = 4f;
        private float ar = 9f;
        /// <summary>
        /// Length in ms of the loop that audio time is wrapped into; stays 30000 until a beatmap
        /// with events is loaded.
        /// </summary>
        private int loopLengthMs = 30000;

        private HitObjectManager hom;

        /// <summary>
        /// Sliders of the loaded map in map order; their cached body lines live in sliderCache,
        /// keyed by the slider object itself.
        /// </summary>
        private readonly List<SliderOsu> sliders = new List<SliderOsu>();
        private readonly Dictionary<SliderOsu, SliderCache> sliderCache = new Dictionary<SliderOsu, SliderCache>();

        private pTexture holidayLightTex;
        private pTexture texHitCircle;
        private pTexture texApproach;

        /// <summary>
        /// Base alphas for gameplay-preview sprites; SpawnGameplayCircle multiplies them by 3 and
        /// caps at 1, so 0.45 becomes 1 and 0.20 becomes 0.6.
        /// </summary>
        private float gameplayBaseAlpha = 0.45f;
        private float gameplayApproachAlpha = 0.20f;

        /// <summary>
        /// Colour keys tried first in beatmap colours; each has a legacy counterpart below that
        /// LoadHolidayColour falls back to in skin colours.
        /// </summary>
        private const string KEY_PRIMARY_1 = "Holiday2024PrimaryColour1";
        private const string KEY_PRIMARY_2 = "Holiday2024PrimaryColour2";
        private const string KEY_AMBIENT_1 = "Holiday2024AmbientColour1";

        private const string KEY_PRIMARY_1_LEGACY = "Holiday2024_Primary_Colour_1";
        private const string KEY_PRIMARY_2_LEGACY = "Holiday2024_Primary_Colour_2";
        private const string KEY_AMBIENT_1_LEGACY = "Holiday2024_Ambient_Colour_1";

        /// <summary>
        /// Static, so one renderer is shared by every instance; EnsureSliderRenderer replaces it
        /// only when its type does not match the active backend.
        /// </summary>
        internal static ISliderRenderer SliderRenderer;

        /// <summary>
        /// Incremented whenever window size or ratio changes; each SliderCache compares its
        /// ScreenStamp against it to tell when its screen-space lines are stale.
        /// </summary>
        private int transformStamp;
        /// <summary>
        /// Window size and ratio that cachedPfScale and cachedPfOffset were last computed for.
        /// </summary>
        private int cachedW, cachedH;
        private float cachedRatio;
        private float cachedPfScale;
        private Vector2 cachedPfOffset;

        public HolidayLightShow(SpriteManager spriteManager)
        {
            this.spriteManager = spriteManager;
        }

        /// <summary>
        /// Returns the same manager on every call after the first, only pointing it at the given
        /// beatmap.
        /// </summary>
        private HitObjectManager CreateHitObjectManager(Beatmap beatmap)
        {
            if (hom == null)
            {
                hom = new HitObjectManagerOsu();
            }
            hom.Beatmap = beatmap;
            return hom;
        }

        /// <summary>
        /// Backends are checked in the order D3D, OpenGL, DX11. A renderer of the right type is
        /// kept; a mismatched one is disposed before its replacement is created. If none of the
        /// three flags is set, the current renderer is left as it is.
        /// </summary>
        private void EnsureSliderRenderer()
        {
            if (GameBase.D3D)
            {
                if (SliderRenderer is ValbetraSliderRendererD3D) return;
                SliderRenderer?.Dispose();
                var r = new ValbetraSliderRendererD3D();
                r.Init(GameBase.graphics.GraphicsDevice, GameBase.content);
                SliderRenderer = r;
                return;
            }

            if (GameBase.OGL)
            {
                // Without GLSL support the Mm renderer is used directly. With it, the Valbetra
                // renderer is tried first, and any exception during its construction or Initialize
                // falls back to Mm.
                if (!GlControl.SupportsGLSL)
                {
                    if (SliderRenderer is MmSliderRendererGL) return;
                    SliderRenderer?.Dispose();
                    var mm = new MmSliderRendererGL();
                    mm.Initialize();
                    SliderRenderer = mm;
                    return;
                }

                if (SliderRenderer is ValbetraSliderRendererGL) return;
                SliderRenderer?.Dispose();
                try
                {
                    var valbetra = new ValbetraSliderRendererGL();
                    valbetra.Initialize();
                    SliderRenderer = valbetra;
                }
                catch
                {
                    var mm = new MmSliderRendererGL();
                    mm.Initialize();
                    SliderRenderer = mm;
                }
                return;
            }

            if (GameBase.DX11)
            {
                if (SliderRenderer is ValbetraSliderRendererDX11) return;
                SliderRenderer?.Dispose();
                var dx11 = new ValbetraSliderRendererDX11();
                dx11.Init(GameBase.graphics.GraphicsDevice, GameBase.content);
                SliderRenderer = dx11;
            }
        }

        /// <summary>
        /// Per-slider draw data. Body holds playfield-space lines built once per load. BodyScreen
        /// holds those lines mapped to screen space for the non-D3D renderers and is rebuilt only
        /// when ScreenStamp differs from transformStamp.
        /// </summary>
        private sealed class SliderCache
        {
            public Color Tint;
            public readonly List<Line> Body = new List<Line>(256);

            public readonly List<Line> BodyScreen = new List<Line>(256);
            /// <summary>
            /// transformStamp starts at 0 and only counts up, so -1 forces a rebuild on the first
            /// draw.
            /// </summary>
            public int ScreenStamp = -1;
        }

        /// <summary>
        /// A null beatmap returns before anything is cleared, so the previous map's events and
        /// caches stay in use.
        /// </summary>
        public void LoadFromBeatmap(Beatmap beatmap)
        {
            if (beatmap == null)
            {
                return;
            }

            events.Clear();
            nextIndex = 0;

            cs = beatmap.DifficultyCircleSize;
            ar = beatmap.DifficultyApproachRate;

            // Each texture loads only while its field is still null and is kept across later
            // loads. hitcircle falls back to a white pixel; the approach circle falls back to the
            // hit circle texture.
            if (holidayLightTex == null)
                holidayLightTex = SkinManager.Load("holiday-light", true, false, true, SkinSource.All);

            if (texHitCircle == null)
                texHitCircle = SkinManager.Load("hitcircle", SkinSource.Osu) ?? GameBase.WhitePixel;

            if (texApproach == null)
                texApproach = SkinManager.Load("approachcircle", SkinSource.Osu) ?? texHitCircle;

            HitObjectManager hom = CreateHitObjectManager(beatmap);

            // Parses the beatmap with no mods applied.
            hom.LoadFile(osu_common.Mods.None);

            sliders.Clear();
            for (int i = 0; i < hom.hitObjects.Count; i++)
            {
                SliderOsu s = hom.hitObjects[i] as SliderOsu;
                if (s != null)
                {
                    sliders.Add(s);
                }
            }

            // Runs between collecting the sliders and building their caches; BuildSliderBodyLines
            // still calls UpdateCalculations itself if a slider has no smoothed curve lines.
            hom.UpdateVariables(true, true);

            sliderCache.Clear();
            for (int i = 0; i < sliders.Count; i++)
            {
                SliderOsu s = sliders[i];
                SliderCache sc = new SliderCache();
                // The tint comes from the start time modulo 3 (see PickSliderBodyTint), so a
                // slider keeps the same colour each time the map is loaded.
                sc.Tint = PickSliderBodyTint(s.StartTime);
                BuildSliderBodyLines(s, sc.Body);
                sliderCache[s] = sc;
            }
            
            BuildLightEventsFromHom(hom, events);

            // The loop ends 2 s after the last event but is never shorter than 5 s: a last event
            // at 95000 ms gives 97000, one at 1000 ms gives 5000. The list is sorted, so its last
            // element holds the latest time.
            loopLengthMs = events.Count == 0 ? 30000 : Math.Max(5000, events[events.Count - 1].Time + 2000);
            lastLocalTimeMs = 0;
        }

        /// <summary>
        /// Recomputes playfield scale and offset only when width, height or ratio change (ratio
        /// compared within 0.0001). It bumps transformStamp so slider screen lines are rebuilt
        /// lazily on the next draw.
        /// </summary>
        private void UpdateTransformCache()
        {
            int w = GameBase.WindowWidth;
            int h = GameBase.WindowHeight;
            float r = GameBase.WindowRatio;

            if (w == cachedW && h == cachedH && Math.Abs(r - cachedRatio) < 0.0001f)
                return;

            cachedW = w;
            cachedH = h;
            cachedRatio = r;

            GetPlayfieldTransform(out cachedPfScale, out cachedPfOffset);

            transformStamp++;
        }

        /// <summary>
        /// Builds the same fit as GetPlayfieldTransform, but as a matrix. In XNA's row-vector order
        /// a playfield point is scaled, then offset, then mapped by an orthographic projection
        /// whose y axis points down from the top of the ratio-divided window.
        /// </summary>
        private static Microsoft.Xna.Framework.Matrix BuildMenuPlayfieldProjMatrix()
        {
            float w = GameBase.WindowWidth / GameBase.WindowRatio;
            float h = GameBase.WindowHeight / GameBase.WindowRatio;

            const float playfieldWidth = 512f;
            const float playfieldHeight = 384f;

            float scale = Math.Min(w / playfieldWidth, h / playfieldHeight) * playfieldScale;

            Vector2 playfieldSize = new Vector2(playfieldWidth * scale, playfieldHeight * scale);
            Vector2 screenSize = new Vector2(w, h);

            Vector2 pfOffset = (screenSize - playfieldSize) * 0.5f + playfieldOffset;

            var ortho = Microsoft.Xna.Framework.Matrix.CreateOrthographicOffCenter(0f, w, h, 0f, 0f, 1f);

            return Microsoft.Xna.Framework.Matrix.CreateScale(scale, scale, 1f)
                 * Microsoft.Xna.Framework.Matrix.CreateTranslation(pfOffset.X, pfOffset.Y, 0f)
                 * ortho;
        }

        /// <summary>
        /// Renders each slider body that is live at loop time local, from preempt before its start
        /// until 220 ms after its end. The projection swap is undone in finally, so an exception
        /// from a renderer still leaves the menu's matrix restored.
        /// </summary>
        private void DrawGameplaySliders(int local, int preempt)
        {
            // Drawing sliders like gameplay requires osu!'s playfield projection matrix.
            // The main menu does not normally set it up, so we temporarily force a
            // playfield-aligned ortho matrix and restore it afterward.
            Matrix prevProj = HitObjectManager.projMatrix;
            HitObjectManager.projMatrix = BuildMenuPlayfieldProjMatrix();

            EnsureSliderRenderer();

            try
            {
                // Match gameplay CS scaling
                float csScale = (54.4f - 4.48f * cs) * 0.55f;

                // Give the slider a short afterglow so it doesn't vanish instantly.
                const int afterMs = 220;

                // These 2 renderers expect the line width multiplier to already be
                // playfield-scaled. The playfield transform does not scale d3d/ogl
                // renderers the same way the spritemanager renderer handles Line.lineScale.
                float sliderLineMul = 0f;

                // For cs 4, csScale is (54.4 − 17.92) × 0.55 ≈ 20.06. Only the non-D3D renderers
                // take a multiplier already scaled by playfield scale and ratio. D3D gets csScale
                // directly, and sliderLineMul stays 0 on that path.
                if (!GameBase.D3D)
                {
                    UpdateTransformCache();
                    sliderLineMul = csScale * cachedPfScale * cachedRatio;
                }

                for (int i = 0; i < sliders.Count; i++)
                {
                    SliderOsu slider = sliders[i];
                    int startT = slider.StartTime;
                    int endT = slider.EndTime;

                    // With AR 9 (preempt 600), a slider from 5000 to 6000 ms is drawn for local
                    // times 4400 through 6220.
                    if (local < (startT - preempt) || local > (endT + afterMs))
                        continue;

                    // A slider with no cached body lines, for example one whose curve produced no
                    // smoothed points, is skipped rather than drawn empty.
                    if (!sliderCache.TryGetValue(slider, out SliderCache sc) || sc.Body.Count == 0)
                        continue;

                    Color tint = sc.Tint;

                    // Fade in during preempt; fade out after hit.
                    int fadeInMs = 120;
                    int fadeOutMs = afterMs;
                    // Fade-in spans only the first 120 ms of the preempt window; fade-out spans
                    // the 220 ms afterglow. With preempt 600 and start 5000, local 4460 gives
                    // 60/120 = 0.5. With an end of 6000, local 6110 gives 1 − 110/220 = 0.5.
                    float alpha;

                    if (local < startT)
                        alpha = OsuMathHelper.Clamp((local - (startT - preempt)) / (float)fadeInMs, 0f, 1f);
                    else if (local > endT)
                        alpha = OsuMathHelper.Clamp(1f - (local - endT) / (float)fadeOutMs, 0f, 1f);
                    else
                        alpha = 1f;

                    // The border alpha follows the fade: full alpha gives bodyA 63 and outerA 103,
                    // and alpha 0.5 gives bodyA 31 and outerA 71. The inner body colour is the
                    // cached tint unchanged.
                    byte bodyA = (byte)OsuMathHelper.Clamp(255f * 0.25f * alpha, 0f, 255f);

                    Color innerBody = tint;
                    byte outerA = (byte)OsuMathHelper.Clamp(bodyA + 40, 0f, 255f);
                    Color outerBorder = new Color(0, 0, 0, outerA);

                    if (GameBase.D3D)
                    {
                        // D3D drawing also lives inside the menu's width-based HUD projection,
                        // so it still benefits from a playfield-aware projection.
                        SliderRenderer.Draw(sc.Body, null, csScale, innerBody, outerBorder);
                    }
                    else
                    {
                        // This path expects screen-space slider curve points plus a pre-multiplied
                        // screen-space line width.
                        if (sc.ScreenStamp != transformStamp)
                        {
                            // Each endpoint is mapped as (offset + point × scale) × ratio. With
                            // scale 1.8, offset (222.2, 38.4) and ratio 1, playfield point (256,
                            // 192) lands at (683, 384), the centre of a 1366×768 window. Capacity
                            // only grows, so repeated rebuilds reuse the list's storage.
                            sc.BodyScreen.Clear();
                            sc.BodyScreen.Capacity = Math.Max(sc.BodyScreen.Capacity, sc.Body.Count);

                            for (int li = 0; li < sc.Body.Count; li++)
                            {
                                Line ln = sc.Body[li];

                                Vector2 p1 = (cachedPfOffset + ln.p1 * cachedPfScale) * cachedRatio;
                                Vector2 p2 = (cachedPfOffset + ln.p2 * cachedPfScale) * cachedRatio;

                                sc.BodyScreen.Add(new Line(p1, p2));
                            }

                            sc.ScreenStamp = transformStamp;
                        }

                        SliderRenderer.Draw(sc.BodyScreen, null, sliderLineMul, innerBody, outerBorder);
                    }
                }
            }
            finally
            {
                HitObjectManager.projMatrix = prevProj;
            }
        }

        /// <summary>
        /// One scheduled light. Time is the loop-local hit time in ms, EndTime is set only for
        /// slider followers, and Slider links slider node, tick and follower events back to their
        /// slider; stream events leave it null.
        /// </summary>
        private struct LightEvent
        {
            public int Time;

            public int EndTime;
            public Vector2 Pos;
            public int HitSound;
            public LightKind Kind;
            public SliderOsu Slider;
        }

        /// <summary>
        /// Main covers circles and slider start, repeat and end nodes. Tick is a slider score point
        /// that is not a node. Stream is a 60 ms sample along a slider. SliderFollower marks a
        /// slider's start.
        /// </summary>
        private enum LightKind
        {
            Main,
            Tick,
            Stream,
            SliderFollower
        }

        /// <summary>
        /// Emits one Main event per circle, and for each slider a SliderFollower at its start plus
        /// the events from AddSliderEvents; spinners and null entries are skipped. Update's forward
        /// cursor and FindSpawnIndex's binary search rely on the final sort by Time. List.Sort is
        /// not stable, so events sharing a time may come out in any order.
        /// </summary>
        private static void BuildLightEventsFromHom(HitObjectManager hom, List<LightEvent> outEvents)
        {
            outEvents.Clear();

            if (hom == null || hom.hitObjects == null)
            {
                return;
            }

            for (int i = 0; i < hom.hitObjects.Count; i++)
            {
                HitObject ho = hom.hitObjects[i];
                if (ho == null)
                {
                    continue;
                }

                if (ho is SpinnerOsu)
                {
                    continue;
                }

                SliderOsu slider = ho as SliderOsu;
                if (slider != null)
                {
                    outEvents.Add(new LightEvent
                    {
                        Time = slider.StartTime,
                        EndTime = slider.EndTime,
                        Pos = slider.Position,
                        HitSound = (int)slider.SoundType,
                        Kind = LightKind.SliderFollower,
                        Slider = slider
                    });

                    AddSliderEvents(slider, outEvents);
                }
                else
                {
                    outEvents.Add(new LightEvent
                    {
                        Time = ho.StartTime,
                        Pos = ho.Position,
                        HitSound = (int)ho.SoundType,
                        Kind = LightKind.Main,
                        Slider = slider
                    });
                }
            }

            outEvents.Sort((a, b) => a.Time.CompareTo(b.Time));
        }

        /// <summary>
        /// Adds a Main event for each node, from the start (index 0) through the end (index
        /// sliderRepeatCount), so repeat count 2 yields three nodes. Score timing points that match
        /// no node time become Tick events, and stream samples are added in either case.
        /// </summary>
        private static void AddSliderEvents(SliderOsu slider, List<LightEvent> outEvents)
        {
            // Score points are computed on demand. If they are still empty afterwards, ticks are
            // skipped and only stream samples follow the nodes.
            if (slider.sliderScoreTimingPoints == null || slider.sliderScoreTimingPoints.Count == 0)
            {
                slider.UpdateCalculations(true);
            }

            int totalNodes = slider.sliderRepeatCount;

            for (int i = 0; i <= totalNodes; i++)
            {
                int t = GetSliderNodeTime(slider, i);
                HitObjectSoundType ns = GetSliderNodeSound(slider, i);

                // If PositionAtTime throws, even-numbered nodes fall back to the slider head and
                // odd-numbered ones to its tail.
                Vector2 p;
                try
                {
                    p = slider.PositionAtTime(t);
                }
                catch
                {
                    p = (i % 2 == 0) ? slider.Position : slider.EndPosition;
                }

                outEvents.Add(new LightEvent
                {
                    Time = t,
                    Pos = p,
                    HitSound = (int)ns,
                    Kind = LightKind.Main,
                    Slider = slider
                });
            }

            if (slider.sliderScoreTimingPoints == null || slider.sliderScoreTimingPoints.Count == 0)
            {
                AddSliderStreamEvents(slider, outEvents);
                return;
            }

            // Node times are gathered again so a score point equal to a node time is not emitted a
            // second time as a tick.
            List<int> mainNodeTimes = new List<int>();
            for (int i = 0; i <= slider.sliderRepeatCount; i++)
            {
                mainNodeTimes.Add(GetSliderNodeTime(slider, i));
            }

            for (int i = 0; i < slider.sliderScoreTimingPoints.Count; i++)
            {
                int t = slider.sliderScoreTimingPoints[i];

                bool isMain = false;
                for (int m = 0; m < mainNodeTimes.Count; m++)
                {
                    if (mainNodeTimes[m] == t)
                    {
                        isMain = true;
                        break;
                    }
                }

                if (isMain)
                    continue;

                Vector2 p = slider.PositionAtTime(t);

                outEvents.Add(new LightEvent
                {
                    Time = t,
                    Pos = p,
                    HitSound = (int)slider.SoundType,
                    Kind = LightKind.Tick,
                    Slider = slider
                });
            }

            AddSliderStreamEvents(slider, outEvents);
        }

        /// <summary>
        /// Adds a Stream event every 60 ms from start through end inclusive, for sliders lasting at
        /// least 200 ms. A slider from 1000 to 1500 ms gives 9 samples: 1000, 1060, … 1480. Samples
        /// whose position lookup throws are dropped.
        /// </summary>
        private static void AddSliderStreamEvents(SliderOsu slider, List<LightEvent> outEvents)
        {
            const int stepMs = 60;

            int startT = slider.StartTime;
            int endT = slider.EndTime;

            if (endT - startT < 200) return;

            for (int t = startT; t <= endT; t += stepMs)
            {
                Vector2 p;
                try
                {
                    p = slider.PositionAtTime(t);
                }
                catch
                {
                    continue;
                }

                outEvents.Add(new LightEvent
                {
                    Time = t,
                    Pos = p,
                    HitSound = (int)slider.SoundType,
                    Kind = LightKind.Stream
                });
            }
        }

        /// <summary>
        /// Node 0 is the start, and node sliderRepeatCount or beyond is the end. Inner nodes use
        /// the stored repeat point times when there are enough of them; otherwise the span is split
        /// evenly. For example, start 1000, end 4000 and repeat count 3 put node 1 at 2000 and node
        /// 2 at 3000.
        /// </summary>
        private static int GetSliderNodeTime(SliderOsu slider, int nodeIndex)
        {
            if (nodeIndex <= 0)
                return slider.StartTime;

            if (nodeIndex >= slider.sliderRepeatCount)
                return slider.EndTime;

            if (slider.sliderRepeatPoints != null && slider.sliderRepeatPoints.Count >= nodeIndex)
                return slider.sliderRepeatPoints[nodeIndex - 1];

            double dur = (slider.EndTime - slider.StartTime) / (double)slider.sliderRepeatCount;
            return slider.StartTime + (int)Math.Round(dur * nodeIndex);
        }

        /// <summary>
        /// Per-node sounds come from SoundTypeList by node index. The slider's own sound type is
        /// used when additions are unified, when the list is missing or empty, or when the index is
        /// past its end.
        /// </summary>
        private static HitObjectSoundType GetSliderNodeSound(SliderOsu slider, int nodeIndex)
        {
            if (slider.unifiedSoundAddition || slider.SoundTypeList == null || slider.SoundTypeList.Count == 0)
                return slider.SoundType;

            if (nodeIndex >= 0 && nodeIndex < slider.SoundTypeList.Count)
                return slider.SoundTypeList[nodeIndex];

            return slider.SoundType;
        }

        /// <summary>
        /// Rebuilds a slider's smoothed curve as fewer, longer lines in playfield space, cut at the
        /// slider's length. A run of short segments is closed, including the current segment, once
        /// the distance from its first point to the current segment's end exceeds 32 units for
        /// linear curves or 6 for others.
        /// </summary>
        private static void BuildSliderBodyLines(SliderOsu s, List<Line> outLines)
        {
            outLines.Clear();
            if (s == null) return;

            if (s.sliderCurveSmoothLines == null || s.sliderCurveSmoothLines.Count == 0)
                s.UpdateCalculations(true);

            if (s.sliderCurveSmoothLines == null || s.sliderCurveSmoothLines.Count == 0)
                return;

            // The path as segments between its points, with the path's length at the end of each.
            List<Line> lines = new List<Line>();
            List<double> lengths = new List<double>();
            for (int i = 1; i < s.sliderCurveSmoothLines.Count; i++)
            {
                lines.Add(new Line(s.sliderCurveSmoothLines[i - 1], s.sliderCurveSmoothLines[i]));
                // Cumulative lengths add each segment's rho, so segment lengths 10, 10, 10, 10
                // give 10, 20, 30, 40.
                lengths.Add((lengths.Count == 0 ? 0 : lengths[lengths.Count - 1]) + lines[lines.Count - 1].rho);
            }

            // Follow gameplay draw logic
            double lengthToDraw = s.sliderLength;

            if (lengths == null || lengths.Count != lines.Count)
                s.UpdateCalculations(true);

            int linesToDraw;
            if (lengths != null && lengths.Count > 0)
            {
                // linesToDraw counts segments up to and including the first whose cumulative
                // length passes sliderLength. With cumulative 10, 20, 30, 40 and sliderLength 25
                // that is 3. If no segment passes it, every segment is kept.
                linesToDraw = lengths.FindIndex(l => l > lengthToDraw) + 1;
                if (linesToDraw == 0)
                    linesToDraw = lines.Count;
            }
            else
            {
                linesToDraw = lines.Count;
            }

            if (linesToDraw <= 0) return;

            // If cut off mid-way, we can clamp final endpoint by shrinking last line length
            float lastLenOverride = 0f;
            // Only a cut before the last segment shortens the final line. In the example above
            // prev is 20, so the third line is trimmed to length 5. When the cut falls in the last
            // segment, linesToDraw equals lines.Count and no override applies.
            if (linesToDraw < lines.Count && lengths != null && lengths.Count > 1)
            {
                double prev = linesToDraw == 1 ? 0 : lengths[linesToDraw - 2];
                lastLenOverride = (float)(lengthToDraw - prev);
            }

            // flowStatus is true while a run of merged segments is open; flowIndex is that run's
            // first segment.
            bool flowStatus = false;
            int flowIndex = 0;

            for (int k = 0; k < linesToDraw; k++)
            {
                if (!flowStatus) flowIndex = k;

                bool isLast = k == linesToDraw - 1;

                int join = s.CurveType == CurveTypes.Linear ? 32 : 6;

                // A run is also always closed at the second-to-last kept segment. The final kept
                // segment is therefore emitted on its own, and the length override is measured
                // from that segment's start.
                if (Vector2.Distance(lines[flowIndex].p1, lines[k].p2) > join
                    || isLast
                    || k == linesToDraw - 2)
                {
                    if (isLast && lastLenOverride > 0)
                    {
                        Line l = new Line(lines[flowIndex].p1, lines[k].p2);
                        // A zero-length final line is kept as is, since normalizing a zero vector
                        // gives no usable direction.
                        if (l.p2 != l.p1)
                        {
                            l.p2 = l.p1 + Vector2.Normalize(l.p2 - l.p1) * lastLenOverride;
                            l.Recalc();
                        }
                        outLines.Add(l);
                    }
                    else if (flowIndex == k)
                    {
                        outLines.Add(lines[k]);
                    }
                    else
                    {
                        outLines.Add(new Line(lines[flowIndex].p1,
                            lines[k].p2));
                    }

                    flowStatus = false;
                }
                else
                {
                    flowStatus = true;
                }
            }
        }

        /// <summary>
        /// Call once per frame. Loop-local time is audio time modulo the loop length: a 30000 ms
        /// loop at audio time 64000 gives 4000. Nothing happens when there are no events or no
        /// audio length.
        /// </summary>
        public void Update()
        {
            if (events.Count == 0)
            {
                return;
            }

            if (AudioEngine.AudioLength <= 0)
            {
                return;
            }

            int nowAbs = GameBase.Time;
            int localAbs = AudioEngine.Time;
            int local = localAbs % loopLengthMs;

            int preempt = GetPreemptMs(ar);

            // A backward step means the loop wrapped or audio moved back. A forward step larger
            // than twice the preempt (1200 ms at AR 9) counts as a skip ahead. Either way the
            // cursor is re-seeked and every sprite tagged "mbp" is removed.
            bool jumped = local < lastLocalTimeMs;
            bool bigJump = Math.Abs(local - lastLocalTimeMs) > preempt * 2 && !jumped;

            if (jumped || bigJump)
            {
                nextIndex = FindSpawnIndex(local, preempt);
                spriteManager.RemoveTagged("mbp");
            }

            lastLocalTimeMs = local;

            // cache transform once per frame (NOT per event)
            UpdateTransformCache();

            // Spawns each event whose time is within one preempt of now; the list is sorted, so
            // the loop stops at the first event still too far ahead.
            while (nextIndex < events.Count && events[nextIndex].Time <= local + preempt)
            {
                LightEvent e = events[nextIndex];
                SpawnLightEvent(nowAbs, local, e, preempt);
                nextIndex++;
            }
        }

        /// <summary>
        /// Converts loop-local times to game-clock times for sprite transformations. With game time
        /// 50000, local 10000, event time 10500 and preempt 600, the hit is 500 ms away, so the
        /// sprite appears at 49900 and is hit at 50500. Positions go through the cached playfield
        /// transform, so UpdateTransformCache must have run this frame.
        /// </summary>
        private void SpawnLightEvent(int nowAbs, int localNow, LightEvent e, int preempt)
        {
            int target = e.Time - localNow;

            int appearAbs = nowAbs + (target - preempt);
            int hitAbs = nowAbs + target;

            Vector2 pos = cachedPfOffset + e.Pos * cachedPfScale;

            int soundRaw = e.HitSound;
            bool isTick = e.Kind == LightKind.Tick;
            bool isStream = e.Kind == LightKind.Stream;

            // Tint and size come from the event's hit sound; ticks get the ambient colour and half
            // size.
            Color tint = PickTint((HitObjectSoundType)soundRaw, isTick);
            float sizeMul = PickSizeMultiplier((HitObjectSoundType)soundRaw, isTick);

            // Slider followers only exist visually while the slider is active.

            if (ConfigManager.sHolidayLightShowStyle == HolidayPreviewStyle.GameplayPreview)
            {
                // Reject events outside the slider preview window.
                if (e.Slider != null)
                {
                    // Only allow the follower spawn at the slider start.
                    if (e.Kind != LightKind.SliderFollower || e.Time != e.Slider.StartTime)
                    {
                        // In gameplay preview, every slider-linked event except the follower at
                        // the slider's start is dropped here, so a slider shows one circle at its
                        // head. Stream events carry no Slider and are dropped later, in
                        // SpawnGameplayCircle.
                        return;
                    }
                }

                SpawnGameplayCircle(pos, cachedPfScale, tint, appearAbs, hitAbs, preempt, e);
                return;
            }
            else
            {
                // Fancy style: never spawn an actual follower.
                // Streams should be subtle sparkles.

                if (isStream)
                {
                    // Stream sparkles end up at 35% size with alpha 200 of 255; a stream on a
                    // Finish sound gets 3 × 0.35 = 1.05 times the normal size.
                    sizeMul *= 0.35f;
                    tint = new Color(tint.R, tint.G, tint.B, 200);
                }

                SpawnHolidayLight(pos, cachedPfScale, tint, appearAbs, hitAbs, isTick, isStream, sizeMul);
                return;
            }
        }

        /// <summary>
        /// Adds a hit circle that fades in over 120 ms from the appear time and out over 220 ms
        /// from the hit time. Except for ticks, it also adds an approach circle that shrinks from
        /// 3× to 1× the circle size across the preempt. Diameter is twice the gameplay radius: cs 4
        /// at playfield scale 1.8 gives 36.48 × 1.8 × 2 ≈ 131.3.
        /// </summary>
        private void SpawnGameplayCircle(Vector2 pos, float playfieldScaleFactor, Color tint, int appearAbs, int hitAbs, int preempt, LightEvent e)
        {
            // Streams are not useful for the gameplay preview.
            if (e.Kind == LightKind.Stream) return;

            // If this is a slider glow, we want a subtle "trail" anchor, not a full hit circle.
            bool isTick = e.Kind == LightKind.Tick;

            // Keep circle size identical to normal HitObjects
            float diameter = (54.4f - 4.48f * cs) * playfieldScaleFactor * 2f;

            // Give lights a more visible alpha.
            float baseA = gameplayBaseAlpha * 3f * (isTick ? 0.35f : 1f);
            float approachA = gameplayApproachAlpha * 3f * (isTick ? 0.25f : 1f);
            baseA = Math.Min(1f, baseA);
            approachA = Math.Min(1f, approachA);

            var hitCircle = new pSprite(texHitCircle, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, pos, 0.31f, false,
                tint);
            // Texture width is clamped to at least 1, so an empty texture does not divide by zero.
            float texW = Math.Max(1f, texHitCircle.Width);
            hitCircle.CurrentScale = diameter / texW;
            // The "mbp" tag lets Update remove every spawned sprite at once on a wrap or jump.
            hitCircle.Tag = "mbp";
            hitCircle.CurrentAlpha = 0f;

            hitCircle.Transformations.Add(new Transformation(TransformationType.Fade, 0f, baseA, appearAbs, appearAbs + 120, EasingTypes.Out));
            hitCircle.Transformations.Add(new Transformation(TransformationType.Fade, baseA, 0f, hitAbs, hitAbs + 220, EasingTypes.In));
            spriteManager.Add(hitCircle);

            if (!isTick)
            {
                var approach = new pSprite(texApproach, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, pos, 0.30f, false,
                    tint);
                float approachScale = diameter / Math.Max(1f, texApproach.Width);

                approach.Tag = "mbp";
                approach.CurrentAlpha = 0f;
                approach.CurrentScale = approachScale * 3f;

                approach.Transformations.Add(new Transformation(TransformationType.Fade, 0f, approachA, appearAbs, appearAbs + 120, EasingTypes.Out));
                approach.Transformations.Add(new Transformation(TransformationType.Fade, approachA, 0f, hitAbs, hitAbs + 220, EasingTypes.In));
                approach.Transformations.Add(new Transformation(TransformationType.Scale, approachScale * 3f, approachScale * 1f, appearAbs, hitAbs, EasingTypes.Out));
                spriteManager.Add(approach);
            }
        }

        /// <summary>
        /// Beatmap colours take priority. If the map defines the new key, its value is returned, or
        /// transparent white when its alpha is 0, without trying the skin. Otherwise a skin colour
        /// under the legacy key is used if its alpha is above 0, and finally SkinManager.LoadColour
        /// is asked for the new key.
        /// </summary>
        private static Color LoadHolidayColour(string key, string legacyKey)
        {
            // osu! built-in (non-custom) skin may not contain the new keys,
            // but it does contain the legacy keys.
            if (SkinManager.BeatmapColours.TryGetValue(key, out Color col))
            {
                return col.A > 0 ? col : Color.TransparentWhite;
            }

            if (SkinManager.Colours.TryGetValue(legacyKey, out col) && col.A > 0)
            {
                return col;
            }

            return SkinManager.LoadColour(key, true);
        }

        /// <summary>
        /// Ticks always use the ambient colour. Otherwise Whistle picks primary 1 and wins over
        /// Clap, Clap picks ambient, and anything else, including Finish alone, uses primary 2. All
        /// three colours are looked up on every call.
        /// </summary>
        private static Color PickTint(HitObjectSoundType sound, bool isTick)
        {
            Color ambient = LoadHolidayColour(KEY_AMBIENT_1, KEY_AMBIENT_1_LEGACY);
            Color primary2 = LoadHolidayColour(KEY_PRIMARY_2, KEY_PRIMARY_2_LEGACY);
            Color primary1 = LoadHolidayColour(KEY_PRIMARY_1, KEY_PRIMARY_1_LEGACY);

            if (isTick)
            {
                return ambient;
            }

            Color t = primary2;
            if ((sound & HitObjectSoundType.Whistle) != 0)
            {
                t = primary1;
            }
            else if ((sound & HitObjectSoundType.Clap) != 0)
            {
                t = ambient;
            }

            return t;
        }

        /// <summary>
        /// Start time modulo 3 picks the colour: 1234 gives 1 and primary 1, 1235 gives 2 and
        /// ambient, and 1236 gives 0 and primary 2. A negative start time gives a negative
        /// remainder and falls to primary 2.
        /// </summary>
        private static Color PickSliderBodyTint(int seed)
        {
            Color primary1 = LoadHolidayColour(KEY_PRIMARY_1, KEY_PRIMARY_1_LEGACY);
            Color primary2 = LoadHolidayColour(KEY_PRIMARY_2, KEY_PRIMARY_2_LEGACY);
            Color ambient = LoadHolidayColour(KEY_AMBIENT_1, KEY_AMBIENT_1_LEGACY);

            int p = seed % 3;
            switch (p)
            {
                case 1: return primary1;
                case 2: return ambient;
                default: return primary2;
            }
        }

        /// <summary>
        /// Ticks are halved and Finish triples, so a Finish tick gets 1.5 and a plain circle 1.
        /// </summary>
        private static float PickSizeMultiplier(HitObjectSoundType sound, bool isTick)
        {
            float mul = 1f;
            if (isTick) mul *= 0.5f;
            if ((sound & HitObjectSoundType.Finish) != 0) mul *= 3f;
            return mul;
        }

        /// <summary>
        /// Adds one additive glow sprite. It fades in from the appear time (80 ms for streams, 250
        /// for ticks, 150 otherwise) and fades out from the hit time over 1000 ms, or 250 for
        /// streams. Base width is 50 playfield units, 15 for ticks and 10 for streams, times
        /// playfield scale and sizeMul; a plain circle at scale 1.8 is 90 pixels wide.
        /// </summary>
        private void SpawnHolidayLight(Vector2 pos, float playfieldScaleFactor, Color tint, int appearAbs, int hitAbs,
            bool isTick, bool isStream, float sizeMul)
        {
            int inMs = isTick ? 250 : (isStream ? 80 : 150);
            int baseBlackout = isStream ? 250 : 1000;

            int endAbs = hitAbs + baseBlackout;

            // Use the same playfield scaling as hit objects.
            float visual = isStream ? 10f : (isTick ? 15f : 50f);
            float width = visual * playfieldScaleFactor * sizeMul;

            var sprite = new pSprite(holidayLightTex, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, pos, 0.30f,
                false, tint);
            sprite.Tag = "mbp";
            sprite.Additive = true;
            sprite.CurrentAlpha = 0f;

            float texW = Math.Max(1, sprite.DrawWidth);
            sprite.CurrentScale = width / texW;

            var appear = new Transformation(TransformationType.Fade, 0f, 1f, appearAbs, appearAbs + inMs);
            var hit = new Transformation(TransformationType.Fade, 1f, 0f, hitAbs, endAbs);

            appear.Easing = EasingTypes.Out;
            hit.Easing = isTick ? EasingTypes.Out : EasingTypes.In;

            sprite.Transformations.Add(appear);
            sprite.Transformations.Add(hit);

            // Ticks and streams drift from the appear time toward an offset drawn by RNG.Next
            // between −20 and 20 playfield units per axis (−10 and 10 for streams), over 1400 ms
            // (220 for streams).
            if (isTick || isStream)
            {
                int wiggle = isStream ? 10 : 20;
                Vector2 dxy = new Vector2(RNG.Next(-wiggle, wiggle), RNG.Next(-wiggle, wiggle)) * playfieldScaleFactor;

                int driftMs = isStream ? 220 : 1400;
                var drift = new Transformation(TransformationType.Movement, pos, pos + dxy, appearAbs, appearAbs + driftMs);
                drift.Easing = EasingTypes.Out;
                sprite.Transformations.Add(drift);
            }

            spriteManager.Add(sprite);
        }

        /// <summary>
        /// Binary search for the first event at or after local minus preempt, clamped to 0; it
        /// relies on events being sorted. With local 10000 and preempt 600 it returns the first
        /// event at or after 9400. Events hit within the last preempt are therefore spawned again
        /// with hit times already past, before Update spawns through local + preempt.
        /// </summary>
        private int FindSpawnIndex(int local, int preempt)
        {
            int minT = Math.Max(0, local - preempt);

            int lo = 0;
            int hi = events.Count;

            while (lo < hi)
            {
                int mid = (lo + hi) >> 1;
                if (events[mid].Time < minT)
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid;
                }
            }

            return lo;
        }

        /// <summary>
        /// Fits the 512×384 playfield into the window divided by WindowRatio, keeps 90% of that fit
        /// and centres it. For example, 1366×768 at ratio 1 gives scale min(2.668, 2) × 0.9 = 1.8
        /// and offset (222.2, 38.4).
        /// </summary>
        private static void GetPlayfieldTransform(out float scale, out Vector2 offset)
        {
            float w = GameBase.WindowWidth / GameBase.WindowRatio;
            float h = GameBase.WindowHeight / GameBase.WindowRatio;

            const float playfieldWidth = 512f;
            const float playfieldHeight = 384f;

            // fit into the window while preserving aspect ratio
            scale = Math.Min(w / playfieldWidth, h / playfieldHeight) * playfieldScale;

            Vector2 playfieldSize = new Vector2(playfieldWidth * scale, playfieldHeight * scale);
            Vector2 screenSize = new Vector2(w, h);

            offset = (screenSize - playfieldSize) * 0.5f + playfieldOffset;
        }

        /// <summary>
        /// AR is clamped to 0–10. Below 5, preempt drops 120 ms per AR step from 1800; from 5 up,
        /// it drops 150 ms per step from 1200. So AR 9 gives 600 ms and AR 3 gives 1440 ms.
        /// </summary>
        private static int GetPreemptMs(float ar)
        {
            ar = OsuMathHelper.Clamp(ar, 0f, 10f);
            return (int)Math.Round(ar < 5f ? 1800.0 - 120.0 * ar : 1200.0 - 150.0 * (ar - 5.0));
        }

        /// <summary>
        /// Uses the same wrapped time and preempt as Update, so slider bodies line up with the
        /// circles it spawned.
        /// </summary>
        public void Draw()
        {
            // Draw sliders as real slider stems under the glow/follower sprites.
            if (ConfigManager.sHolidayLightShowStyle != HolidayPreviewStyle.GameplayPreview) return;

            if (AudioEngine.AudioLength <= 0) return;

            int local = AudioEngine.Time % loopLengthMs;
            int preempt = GetPreemptMs(ar);

            DrawGameplaySliders(local, preempt);
        }
    }
}
