/*
 * Renders the editor each frame and rebuilds its timeline strip. Draw paints, in order: the base
 * component, the optional aiMod, the Timing menu's beat squares, events and hit objects, the
 * playfield grid and frame, the UI, the slider-velocity demo bar, the timeline, any drag-selection
 * area, the seekbar with bookmarks, and the selected slider's control points. UpdateTimeline
 * discards all timeline sprites and refills timelineManager and TimelineVisibleObjects for a time
 * window centred on AudioEngine.Time, choosing content by CurrentMenu. The remaining methods
 * handle confirmation dialogs and the snap-divisor and alt-spacing slider, which both share
 * beatDivisorSlider and beatDivisorText.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using osu.Helpers;
using osu.Input;
using osu.Audio;
using osu.Graphics.Sprites;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements;
using osu.GameModes;
using osu.GameModes.Edit;
using System.Windows.Forms;
using osu.GameplayElements.Scoring;
using osu.GameplayElements.Events;
using osu.Graphics.Notifications;
using Vector2=Microsoft.Xna.Framework.Vector2;
using osu.Graphics;
using osu.Graphics.Primitives;
using osu.Graphics.Skinning;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

#endregion Using Statements

namespace osu.GameModes.Edit
{
    /// <summary>
    /// This is an amazing class.  Some would agree it is perhaps the best class in the entire osu! project.  But most others would not, claiming that it should not even exist,
    /// and its various functions split between other sub-components of the project.  Way too complex and messy, this class also happens to be the key to the – beautiful – song editor.
    /// </summary>
    partial class Editor : DrawableGameComponent
    {        
        /// <summary>
        /// Still messy.
        /// </summary>
        private void UpdateTimeline()
        {
            // Both collections are emptied first because every call rebuilds the timeline from
            // nothing; without this, sprites and visible objects would pile up on each call.
            timelineManager.Clear();
            TimelineVisibleObjects.Clear();
            // The window shrinks as magnification grows: magnification 1 gives 6000 ms, 2 gives
            // 3000 ms, so the bounds become Time - 1500 and Time + 1500.
            TimelineDisplayRange = (int)(6000 / TimelineMagnification);
            TimelineLeftBound = AudioEngine.Time - TimelineDisplayRange / 2;
            TimelineRightBound = AudioEngine.Time + TimelineDisplayRange / 2;

            // Only Compose and Timing add sprites; Design leaves the timeline empty after the
            // clear above.
            switch (CurrentMenu)
            {
                case Menus.Compose:
                    //Breaks
                    for (int i = 0; i < eventManager.eventBreaks.Count; i++)
                    {
                        EventBreak e = eventManager.eventBreaks[i];
                        // A break is tested by its start time only, so a break that began before
                        // the left bound is not labelled even while it is still running.
                        if (e.StartTime >= TimelineLeftBound && e.StartTime <= TimelineRightBound)
                        {
                            int x = TimeToTimelinePosNoOffset(e.StartTime);
                            // Alpha fades sprites near either end of the timeline: it takes the
                            // pixel distance to the nearer edge over a 40 px ramp, capped at 255.
                            // For example, 10 px from the left edge gives 255 * 10 / 40 = 63.75,
                            // cast to 63; 40 px or more gives 255.
                            byte alpha1 = (byte)Math.Min(255, 255 * Math.Min(x - TimelineX, TimelineWidth - (x - TimelineX)) / 40.0);
                            Color colour1 = new Color((byte)255, (byte)255, (byte)255, alpha1);

                            // The label sits 5 px right of the break's position at y 45, scaled to
                            // 0.8.
                            pSprite breakText = new pSprite(GameBase.NormalFont, "Break", osu.Graphics.Sprites.FieldTypes.Window,
                                OriginTypes.TopLeft, ClockTypes.Audio, new Vector2((float)x + 5, (float)45), 1, true,
                                colour1);
                            breakText.CurrentScale = 0.8f;
                            timelineManager.Add(breakText);
                        }
                    }

                    //HitObjects
                    for (int i = 0; i < HitObjectManager.hitObjects.Count; i++)
                    {
                        HitObject h = HitObjectManager.hitObjects[i];
                        // An object qualifies if its start lies in the window, or if it starts
                        // before the window but its end reaches at least the left bound. In that
                        // second case the start circle is placed left of the visible range.
                        if ((h.StartTime >= TimelineLeftBound && h.StartTime <= TimelineRightBound) || (h.StartTime < TimelineLeftBound && h.EndTime >= TimelineLeftBound))
                        {
                            int x = TimeToTimelinePosNoOffset(h.StartTime);
                            byte alpha1 = (byte)Math.Min(255, 255 * Math.Min(x - TimelineX, TimelineWidth - (x - TimelineX)) / 40.0);
                            Color colour1 = new Color((byte)255, (byte)255, (byte)255, alpha1);

                            Color colour2 = new Color(h.Colour.R, h.Colour.G, h.Colour.B, alpha1);

                            // The circle takes the object's combo colour with the edge-fade alpha,
                            // and the hit object itself is passed to this sprite. The depths
                            // drawOrderBwd(StartTime), StartTime - 1, - 2 and - 3 give the circle,
                            // overlay, number and selection ring separate depths, so one object's
                            // layers stack in a fixed order.
                            pSprite circle = new pSprite(SkinManager.Load(@"hitcircle"), osu.Graphics.Sprites.FieldTypes.Window, 
                                OriginTypes.Centre, ClockTypes.Audio, new Vector2((float)x, (float)45),
                                SpriteManager.drawOrderBwd(h.StartTime), true,
                                colour2, h);
                            circle.CurrentScale = 0.4f;

                            
                            pSprite circleoverlay = new pSprite(SkinManager.Load(@"hitcircleoverlay"), osu.Graphics.Sprites.FieldTypes.Window,
                                OriginTypes.Centre, ClockTypes.Audio, new Vector2((float)x, (float)45),
                                SpriteManager.drawOrderBwd(h.StartTime - 1), true,
                                colour1);
                            circleoverlay.CurrentScale = 0.4f;

                            pSprite numberText = new pSprite(GameBase.HitCircleFont, h.ComboNumber.ToString(), osu.Graphics.Sprites.FieldTypes.Window,
                                OriginTypes.Centre, ClockTypes.Audio, new Vector2((float)x, (float)45),
                                SpriteManager.drawOrderBwd(h.StartTime - 2), true,
                                colour1);
                            numberText.CurrentScale = 0.4f;

                            // The selection ring is added only for selected objects.
                            if (h.Selected)
                            {
                                pSprite circleSelect = new pSprite(content.Load<Texture2D>(@"hitcircleselect"), osu.Graphics.Sprites.FieldTypes.Window,
                                    OriginTypes.Centre, ClockTypes.Audio, new Vector2((float)x, (float)45),
                                    SpriteManager.drawOrderBwd(h.StartTime - 3), true,
                                    colour1);
                                circleSelect.CurrentScale = 0.4f;
                                timelineManager.Add(circleSelect);
                            }

                            timelineManager.Add(circle);
                            timelineManager.Add(circleoverlay);
                            // Each object drawn by its start is recorded here once; the end-marker
                            // branch below avoids adding it twice.
                            TimelineVisibleObjects.Add(h);
                            timelineManager.Add(numberText);
                        }
                        // Only objects with a duration (end differs from start) get an end marker
                        // and, for sliders, repeat markers.
                        if (h.EndTime != h.StartTime)
                        {
                            if (h.EndTime >= TimelineLeftBound && h.EndTime <= TimelineRightBound)
                            {

                                // The Contains check stops a duplicate entry when both start and
                                // end fall inside the window.
                                if (!TimelineVisibleObjects.Contains(h))
                                    TimelineVisibleObjects.Add(h);

                                // The end marker reuses the circle and overlay but shows no combo
                                // number, so its selection ring takes depth offset 2 rather than
                                // 3.
                                int x = TimeToTimelinePosNoOffset(h.EndTime);
                                byte alpha1 = (byte)Math.Min(255, 255 * Math.Min(x - TimelineX, TimelineWidth - (x - TimelineX)) / 40.0);
                                Color colour1 = new Color((byte)255, (byte)255, (byte)255, alpha1);
                                Color colour2 = new Color(h.Colour.R, h.Colour.G, h.Colour.B, alpha1);
                                pSprite circle = new pSprite(SkinManager.Load(@"hitcircle"), osu.Graphics.Sprites.FieldTypes.Window,
                                    OriginTypes.Centre, ClockTypes.Audio, new Vector2((float)x, (float)45),
                                    SpriteManager.drawOrderBwd(h.EndTime), true,
                                    colour2, h);
                                circle.CurrentScale = 0.4f;

                                pSprite circleoverlay = new pSprite(SkinManager.Load(@"hitcircleoverlay"), osu.Graphics.Sprites.FieldTypes.Window,
                                    OriginTypes.Centre, ClockTypes.Audio, new Vector2((float)x, (float)45),
                                    SpriteManager.drawOrderBwd(h.EndTime - 1), true,
                                    colour1);
                                circleoverlay.CurrentScale = 0.4f;

                                if (h.Selected)
                                {
                                    pSprite circleSelect = new pSprite(content.Load<Texture2D>(@"hitcircleselect"), osu.Graphics.Sprites.FieldTypes.Window,
                                        OriginTypes.Centre, ClockTypes.Audio, new Vector2((float)x, (float)45),
                                        SpriteManager.drawOrderBwd(h.EndTime - 2), true,
                                        colour1);
                                    circleSelect.CurrentScale = 0.4f;
                                    timelineManager.Add(circleSelect);
                                }

                                timelineManager.Add(circle);
                                timelineManager.Add(circleoverlay);
                            }

                            // Type is a bit set, so the slider flag is tested with a mask before
                            // the cast.
                            if ((h.Type & HitObjectType.Slider) > 0)
                            {
                                Slider the_slider = (Slider)h;
                                // Each repeat time inside the window gets a circle, an overlay and
                                // a reverse arrow, with depth offsets 0, 1 and 2.
                                foreach (int timing in the_slider.sliderRepeatPoints)
                                {
                                    if (timing >= TimelineLeftBound && timing <= TimelineRightBound)
                                    {
                                        int x = TimeToTimelinePosNoOffset(timing);
                                        byte alpha1 = (byte)Math.Min(255, 255 * Math.Min(x - TimelineX, TimelineWidth - (x - TimelineX)) / 40.0);
                                        Color colour1 = new Color((byte)255, (byte)255, (byte)255, alpha1);
                                        Color colour2 = new Color(h.Colour.R, h.Colour.G, h.Colour.B, alpha1);
                                        pSprite circle = new pSprite(SkinManager.Load(@"hitcircle"), osu.Graphics.Sprites.FieldTypes.Window,
                                            OriginTypes.Centre, ClockTypes.Audio, new Vector2((float)x, (float)45),
                                            SpriteManager.drawOrderBwd(timing), true,
                                            colour2, the_slider);
                                        circle.CurrentScale = 0.4f;


                                        pSprite circleoverlay = new pSprite(SkinManager.Load(@"hitcircleoverlay"), osu.Graphics.Sprites.FieldTypes.Window,
                                            OriginTypes.Centre, ClockTypes.Audio, new Vector2((float)x, (float)45),
                                            SpriteManager.drawOrderBwd(timing - 1), true,
                                            colour1);
                                        circleoverlay.CurrentScale = 0.4f;

                                        pSprite reverseArrow = new pSprite(SkinManager.Load(@"reversearrow"), osu.Graphics.Sprites.FieldTypes.Window,
                                            OriginTypes.Centre, ClockTypes.Audio, new Vector2((float)x, (float)45),
                                            SpriteManager.drawOrderBwd(timing - 2), true,
                                            colour1);
                                        reverseArrow.CurrentScale = 0.4f;
                                        timelineManager.Add(reverseArrow);
                                        timelineManager.Add(circle);
                                        timelineManager.Add(circleoverlay);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case Menus.Timing:
                    //TimingPoints
                    foreach (ControlPoint t in AudioEngine.TimingPoints)
                    {
                        // Timing points are filtered by offset only, using the same inclusive
                        // window as hit objects.
                        if (t.offset >= TimelineLeftBound && t.offset <= TimelineRightBound)
                        {
                            // The marker is shifted 4 px left of the point's time position.
                            int x = TimeToTimelinePosNoOffset((int)t.offset) - 4;
                            // Math.Max clamps a negative edge distance to 0, so a marker left of
                            // the timeline start gets alpha 0 rather than a wrapped byte.
                            byte alpha1 = (byte)Math.Min(255, 255 * Math.Max(0, Math.Min(x - TimelineX, TimelineWidth - (x - TimelineX))) / 40.0);

                            Color colour1 = new Color((byte)255, (byte)255, (byte)255, alpha1);
                            Color colour2 = new Color((byte)0, (byte)0, (byte)0, alpha1);

                            // BPM is 60000 / beatLength, so a beatLength of 500 ms shows
                            // "BPM:120". The offset is shown in seconds with no decimals.
                            String val = String.Format("BPM:{0:0}\nOffset:{1:0}s", 1000 / t.beatLength * 60, t.offset / 1000);
                            // The background is anchored 37 px above the timeline bottom, and the
                            // text sits 7 px right and 3 px lower inside it, drawn in black at
                            // scale 0.7.
                            pSprite thisBG = new pSprite(content.Load<Texture2D>(@"editor-timeline-timinginfo"), osu.Graphics.Sprites.FieldTypes.Window,
                                OriginTypes.TopLeft, ClockTypes.Audio, new Vector2((float)x, (float)TimelineY + TimelineHeight - 37),
                                SpriteManager.drawOrderBwd((int)t.offset), true,
                                colour1);

                            pSprite thisInfo = new pSprite(GameBase.NormalFont, val, osu.Graphics.Sprites.FieldTypes.Window,
                                OriginTypes.TopLeft, ClockTypes.Audio, new Vector2((float)x + 7, (float)TimelineY + TimelineHeight - 34),
                                SpriteManager.drawOrderBwd((int)t.offset - 2), true,
                                colour2);
                            thisInfo.CurrentScale = 0.7f;


                            timelineManager.Add(thisBG);
                            timelineManager.Add(thisInfo);
                        }
                    }
                break;
                case Menus.Design:
                    
                    break;
            }

            
        }


        /// <summary>
        /// Where it all comes together. Like, five hundred different things draw at once. Amazing.
        /// </summary>
        /// <param name="gameTime">GameTime object.</param>
        public override void Draw(GameTime gameTime)
        {
            // The base component draws first, and everything below is layered on top of it.
            base.Draw(gameTime);
            // aiMod is drawn only when it is not null.
            aiMod?.Draw();
            if (CurrentMenu == Menus.Timing)
            {
                // All four squares stay dark unless the section is beat-synced and playback has
                // reached the beat offset.
                Byte beat0Bright = 0;
                Byte beat1Bright = 0;
                Byte beat2Bright = 0;
                Byte beat3Bright = 0;

                if (AudioEngine.beatSync)
                {
                    // For example, a beatLength of 500 gives "120.00".
                    beatBpmDisplay.Text = String.Format("{0:N}", 60000 / AudioEngine.beatLength);
                    beatOffsetDisplay.Text = String.Format("{0:0,0}", AudioEngine.beatOffset);
                    sliderVelocityDisplay.Text = String.Format("{0:N}", BeatmapManager.Current.DifficultySliderMultiplier);
                    sliderTickDisplay.Text = String.Format("{0}",BeatmapManager.Current.DifficultySliderTickRate);
                    beatDisplay.Text = String.Format("Current Stanza: {0}:{1}", currStanza, currBeat);

                    if (AudioEngine.Time >= AudioEngine.beatOffset)
                    {
                        // beat counts down from the time signature toward 0 across one bar. For
                        // example, with signature 4, beatLength 500, offset 0 and Time 600: 600 %
                        // 2000 = 600, 600 / 500 = 1.2, so beat = 2.8. That falls in (2,3], so
                        // beat1Bright = 255 * 0.8 = 204. At Time 0, beat is 4 and Beat0 is fully
                        // lit; each square then fades as its beat passes.
                        double beat = ((int)AudioEngine.timeSignature - (AudioEngine.Time - AudioEngine.beatOffset) % (AudioEngine.beatLength * (int)AudioEngine.timeSignature) / AudioEngine.beatLength);
                        if (beat <= 1) beat3Bright = (byte)(255 * beat);
                        if (beat <= 2 && beat > 1) beat2Bright = (byte)(255 * (beat - 1));
                        if (beat <= 3 && beat > 2) beat1Bright = (byte)(255 * (beat - 2));
                        if (beat <= 4 && beat > 3) beat0Bright = (byte)(255 * (beat - 3));
                    }
                }
                else
                {
                    beatDisplay.Text = "This timing section is not yet timed.\nTo begin, tap from the first beat.";
                    beatBpmDisplay.Text = "-";
                    beatOffsetDisplay.Text = "-";
                }

                // The colours use alpha 0 and only the grey level changes with the brightness
                // computed above.
                beatSquares[(int)Beats.Beat0].StartColour = new Color(beat0Bright, beat0Bright, beat0Bright, (byte)0);
                beatSquares[(int)Beats.Beat1].StartColour = new Color(beat1Bright, beat1Bright, beat1Bright, (byte)0);
                beatSquares[(int)Beats.Beat2].StartColour = new Color(beat2Bright, beat2Bright, beat2Bright, (byte)0);
                beatSquares[(int)Beats.Beat3].StartColour = new Color(beat3Bright, beat3Bright, beat3Bright, (byte)0);
            }

            // Events are drawn before hit objects.
            eventManager.Draw();
            HitObjectManager.Draw();


            #region Editor
            Color colour_grid = gridColour1;
            Color colour_grid2 = gridColour2;

            float gridGap = GameBase.GamefieldRatio * gridSize;
            Vector2 textureOffset = GameBase.GamefieldOffsetVector1;
            GameBase.primitiveBatch.Begin(PrimitiveType.LineList);

            // gridSwap lets only the first line at or past the centre use gridColour2, which marks
            // the middle of the field; every other line uses gridColour1.
            bool gridSwap = false;
            // Lines are drawn at 0, gap, 2*gap and so on, up to and including the width. In a
            // LineList, each pair of vertices forms one segment.
            for (float x = 0; x <= GameBase.GamefieldWidth; x += gridGap)
            {
                if (!gridSwap && x >= GameBase.GamefieldWidth / 2)
                {
                    gridSwap = true;
                    GameBase.primitiveBatch.AddVertex(new Vector2(x, 0) + textureOffset, colour_grid2);
                    GameBase.primitiveBatch.AddVertex(new Vector2(x, GameBase.GamefieldHeight) + textureOffset, colour_grid2);
                }
                else
                {
                    GameBase.primitiveBatch.AddVertex(new Vector2(x, 0) + textureOffset, colour_grid);
                    GameBase.primitiveBatch.AddVertex(new Vector2(x, GameBase.GamefieldHeight) + textureOffset, colour_grid);
                }
            }

            gridSwap = false;
            for (float y = 0; y <= GameBase.GamefieldHeight; y += gridGap)
            {
                if (!gridSwap && y >= GameBase.GamefieldHeight / 2)
                {
                    gridSwap = true;
                    GameBase.primitiveBatch.AddVertex(new Vector2(0, y) + textureOffset, colour_grid2);
                    GameBase.primitiveBatch.AddVertex(new Vector2(GameBase.GamefieldWidth, y) + textureOffset, colour_grid2);
                }
                else
                {
                    GameBase.primitiveBatch.AddVertex(new Vector2(0, y) + textureOffset, colour_grid);
                    GameBase.primitiveBatch.AddVertex(new Vector2(GameBase.GamefieldWidth, y) + textureOffset, colour_grid);
                }
            }

            // The outer frame is sized from the window and the window-independent ratio, not from
            // the gamefield values used above.
            int width = (int)(GameBase.WindowWidth * GameBase.GamefieldRatioWindowIndependent);
            int height = (int)(GameBase.WindowHeight * GameBase.GamefieldRatioWindowIndependent);

            int gridX = (GameBase.WindowWidth - width) / 2;
            // The frame is centred horizontally. Vertically, it sits three quarters of the spare
            // height down, plus WindowVOffset. Integer division applies: a spare height of 150
            // gives 150 / 4 = 37, and 37 * 3 = 111.
            int gridY = (GameBase.WindowHeight - height) / 4 * 3 + GameBase.WindowVOffset;

            // Each of the four edges is a separate vertex pair, because LineList does not join
            // consecutive segments.
            GameBase.primitiveBatch.AddVertex(new Vector2(gridX, gridY), colour_grid);
            GameBase.primitiveBatch.AddVertex(new Vector2(gridX + width, gridY), colour_grid);

            GameBase.primitiveBatch.AddVertex(new Vector2(gridX + width, gridY), colour_grid);
            GameBase.primitiveBatch.AddVertex(new Vector2(gridX + width, gridY + height), colour_grid);

            GameBase.primitiveBatch.AddVertex(new Vector2(gridX + width, gridY + height), colour_grid);
            GameBase.primitiveBatch.AddVertex(new Vector2(gridX, gridY + height), colour_grid);

            GameBase.primitiveBatch.AddVertex(new Vector2(gridX, gridY + height), colour_grid);
            GameBase.primitiveBatch.AddVertex(new Vector2(gridX, gridY), colour_grid);

            // End closes the batch opened for the grid and frame, before uiManager draws.
            GameBase.primitiveBatch.End();

            uiManager.Draw();


            // The demo shows the slider-velocity setting as a bar with a marker that bounces along
            // it in time with the beat.
            if (CurrentMenu == Menus.Timing)
            {
                List<Line> period = new List<Line>();
                Color kBar = new Color((byte)250, (byte)250, (byte)250, (byte)140);
                Color kBar2 = new Color((byte)50, (byte)50, (byte)50, (byte)140);

                Vector2 beatmapStart = new Vector2(330, 360);

                // size is the largest multiple of beats that does not exceed 300. Multiplier 1.0
                // gives beats 100, interval 3 and size 300; multiplier 1.4 gives 140, 2 and 280.
                int beats = (int)(100 * BeatmapManager.Current.DifficultySliderMultiplier);
                int scoreInterval = 300 / beats;
                int size = (int)Math.Floor(beats * scoreInterval * 1.0f);

                Vector2 linep, linep2;

                // The bar is centred on (330, 360) in unscaled coordinates. WindowRatioApply maps
                // every point to the current window.
                linep = beatmapStart - (new Vector2(size / 2f, 0));
                linep2 = beatmapStart + new Vector2(size / 2f, 0);
                period.Add(new Line(GameBase.WindowRatioApply(linep), GameBase.WindowRatioApply(linep2)));

                GameBase.lineManager.Draw(period, HitObjectManager.HitObjectRadius, kBar, 0, "Standard");
                period.Clear();

                linep = beatmapStart - (new Vector2(size / 2f, 0));
                // linep2 serves as the step vector between ticks: SliderScoringPointDistance along
                // X.
                linep2 = new Vector2((float)HitObjectManager.SliderScoringPointDistance, 0);

                Vector2 tick = linep;
                // Ticks run from the left end to the right end inclusive. Each one is a
                // zero-length line, which draws as a dot of 0.2 times the hit-object radius.
                while (tick.X <= beatmapStart.X + size / 2f)
                {
                    period.Add(new Line(GameBase.WindowRatioApply(tick), GameBase.WindowRatioApply(tick)));
                    tick += linep2;
                }

                GameBase.lineManager.Draw(period, HitObjectManager.HitObjectRadius * 0.2F, Color.White, 0, "Standard");
                period.Clear();

                double current_beatOffset = AudioEngine.beatOffseActualtAt(AudioEngine.Time);
                // mod is the number of beats elapsed since the current section's offset, times
                // beats. The marker therefore moves beats pixels per beat.
                double mod = (AudioEngine.Time - current_beatOffset) / AudioEngine.beatLengthAt(AudioEngine.Time) * beats;

                // These steps make the marker bounce back and forth. The value is first wrapped
                // into [0, 2*size); negative values, from times before the offset, are raised by
                // whole cycles. Anything past size is then mirrored back. With size 300, a mod of
                // 450 becomes 600 - 450 = 150.
                mod %= size * 2;
                while (mod < 0)
                    mod += size * 2;

                if (mod >= size)
                {
                    mod = size * 2 - mod;
                }

                // linep still holds the bar's left end here, so the marker is drawn mod pixels to
                // its right.
                linep += (new Vector2((float)mod, 0));

                period.Add(new Line(GameBase.WindowRatioApply(linep), GameBase.WindowRatioApply(linep)));
                GameBase.lineManager.Draw(period, HitObjectManager.HitObjectRadius, kBar2, 0, "Standard");
            }
            #endregion

            // The timeline is drawn after the playfield and UI, so it is layered above them.
            DrawTimeline();

            // The rectangle is drawn only when the drag has both nonzero width and nonzero height.
            if (dragSelection && DragPoint1.X != DragPoint2.X && DragPoint1.Y != DragPoint2.Y)
            {
                Color kDragBorder = new Color((byte)255, (byte)255, (byte)255, (byte)180);

                // delta1 and delta2 are the other two corners; the four edges go around them in
                // order.
                Vector2 delta1 = new Vector2(DragPoint2.X, DragPoint1.Y);
                Vector2 delta2 = new Vector2(DragPoint1.X, DragPoint2.Y);
                GameBase.primitiveBatch.Begin(PrimitiveType.LineList);
                GameBase.primitiveBatch.AddVertex(DragPoint1, kDragBorder);
                GameBase.primitiveBatch.AddVertex(delta1, kDragBorder);

                GameBase.primitiveBatch.AddVertex(delta1, kDragBorder);
                GameBase.primitiveBatch.AddVertex(DragPoint2, kDragBorder);

                GameBase.primitiveBatch.AddVertex(DragPoint2, kDragBorder);
                GameBase.primitiveBatch.AddVertex(delta2, kDragBorder);

                GameBase.primitiveBatch.AddVertex(delta2, kDragBorder);
                GameBase.primitiveBatch.AddVertex(DragPoint1, kDragBorder);
                GameBase.primitiveBatch.End();

                Color kDragSelectArea = new Color((byte)255, (byte)255, (byte)255, (byte)20);
                // A faint fill is laid over the outlined area.
                GameBase.lineManager.DrawQuad(DragPoint1, DragPoint2, kDragSelectArea, 0, "NoBlur");
            }
            else if (timelineDragSelect && timelineDrag1 != timelineDrag2)
            {
                // The timeline selection shows only when no playfield drag rectangle is drawn. Its
                // ends are clamped to the timeline rectangle, so a range wholly off one side
                // collapses to x1 == x2 and is skipped.
                Color kDragSelectArea = new Color((byte)255, (byte)255, (byte)255, (byte)50);

                int x1 = Math.Max(TimelineRectangle.Left, TimeToTimelinePos(Math.Min(timelineDrag1, timelineDrag2)));
                int x2 = Math.Min(TimelineRectangle.Right, TimeToTimelinePos(Math.Max(timelineDrag1, timelineDrag2)));
                if (x1 != x2)
                    GameBase.lineManager.DrawQuad(
                        new Vector2(x1, TimelineRectangle.Top),
                        new Vector2(x2, TimelineRectangle.Bottom),
                        kDragSelectArea, 0, "NoBlur");
            }


            #region Seekbar
            Color kBorder = new Color((byte)255, (byte)255, (byte)255, (byte)180);
            Color kBookmark = new Color((byte)58, (byte)110, (byte)170, (byte)240);
            GameBase.primitiveBatch.Begin(PrimitiveType.LineList);

            // The seekbar is a horizontal line across its middle.
            GameBase.primitiveBatch.AddVertex(new Vector2(seekbarRectangle.Left, seekbarRectangle.Top + seekbarRectangle.Height / 2), kBorder);
            GameBase.primitiveBatch.AddVertex(new Vector2(seekbarRectangle.Right, seekbarRectangle.Top + seekbarRectangle.Height / 2), kBorder);

            foreach (int bookmark in HitObjectManager.Bookmarks)
            {
                // A bookmark's x position is its time divided by the audio length in milliseconds
                // (audioLength * 1000), scaled across the seekbar's width. Each bookmark is drawn
                // as a vertical line the full height of the bar.
                GameBase.primitiveBatch.AddVertex(new Vector2((float)(seekbarRectangle.Left + seekbarRectangle.Width * (bookmark / (AudioEngine.audioLength * 1000))), seekbarRectangle.Top), kBookmark);
                GameBase.primitiveBatch.AddVertex(new Vector2((float)(seekbarRectangle.Left + seekbarRectangle.Width * (bookmark / (AudioEngine.audioLength * 1000))), seekbarRectangle.Top + seekbarRectangle.Height), kBookmark);
            }

            GameBase.primitiveBatch.End();

            // Time in milliseconds is formatted as minutes:seconds:centiseconds; for example,
            // 83450 shows "01:23:45".
            timeText.Text = String.Format("{0:00}:{1:00}:{2:00}", AudioEngine.Time / 60000, AudioEngine.Time % 60000 / 1000, AudioEngine.Time % 1000 / 10);
            // This is the same fraction as a percentage: Time 60000 with audioLength 120 gives
            // 60000 / 10 / 120 = "50.0%".
            timeText2.Text = String.Format("{0:0.0}%", AudioEngine.Time / 10.0 / AudioEngine.audioLength);

            // The playhead marker is moved to the current time's fraction along the midline, with
            // a MoveTo argument of 50.
            seekbar1.MoveTo(new Vector2((float)(seekbarRectangle.Left + AudioEngine.Time / (AudioEngine.audioLength * 1000) * seekbarRectangle.Width), (float)(seekbarRectangle.Top + seekbarRectangle.Height / 2)), 50);
            #endregion;
            
            
            // Each control point of the selected slider is drawn as a 6 px square over an 8 px
            // dark square. The point at selectedSliderIndex is fully white.
            if (selectedSlider != null)
            {
                Color colourSliderPoint = new Color((byte)255, (byte)255, (byte)255, (byte)150);
                Color colourSliderPoint2 = new Color((byte)0, (byte)0, (byte)0, (byte)100);
                Color colourSliderPointSelect = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                for (int i = 0; i < selectedSlider.sliderCurvePoints.Count; i++)
                {
                    Vector2 sliderPoint = GameBase.GamefieldToDisplay(selectedSlider.sliderCurvePoints[i]);
                    GameBase.lineManager.DrawQuad(sliderPoint - Vector2.One * 4, sliderPoint + Vector2.One * 4, colourSliderPoint2, 0, "NoBlur");
                    GameBase.lineManager.DrawQuad(sliderPoint - Vector2.One * 3, sliderPoint + Vector2.One * 3, (i == selectedSliderIndex) ? colourSliderPointSelect : colourSliderPoint, 0, "NoBlur");
                }
                GameBase.primitiveBatch.Begin(PrimitiveType.LineList);
                // Segments join consecutive points. Each end takes its own point's colour, so
                // segments touching the selected point shade toward white.
                for (int i = 1; i < selectedSlider.sliderCurvePoints.Count; i++)
                {
                    GameBase.primitiveBatch.AddVertex(GameBase.GamefieldToDisplay(selectedSlider.sliderCurvePoints[i - 1]), (i - 1 == selectedSliderIndex) ? colourSliderPointSelect : colourSliderPoint);
                    GameBase.primitiveBatch.AddVertex(GameBase.GamefieldToDisplay(selectedSlider.sliderCurvePoints[i]), (i == selectedSliderIndex) ? colourSliderPointSelect : colourSliderPoint);
                }
                GameBase.primitiveBatch.End();
            }

            // LoadComplete is called at the end of Draw, so it runs only after a whole frame has
            // been drawn while the fade waits for load.
            if (GameBase.FadeState == FadeStates.WaitingLoad)
                GameBase.LoadComplete();
        }




        /// <summary>
        /// Only a Yes answer proceeds. No, Cancel or any other result returns before anything is
        /// cleared. On Yes, the hit objects are cleared and then HistoryClear runs.
        /// </summary>
        internal void Clear()
        {
            switch (MessageBox.Show("Are you sure you want to clear all beats?", "osu!", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1))
            {
                case DialogResult.Yes:
                    break;
                case DialogResult.No:
                    return;
                case DialogResult.Cancel:
                    return;
                default:
                    return;
            }

            HitObjectManager.Clear();
            HistoryClear();
        }

        /// <summary>
        /// The 1/8 warning appears only when moving to 8 from another divisor, and only until it
        /// has been accepted once (SnapDivisorAlerted). Cancel resets the slider to 4 and returns
        /// without changing beatSnapDivisor.
        /// </summary>
        internal void ChangeSnapDivisor(int div)
        {
            if (div == 8 && beatSnapDivisor != 8 && !SnapDivisorAlerted)
            {
                DialogResult result = MessageBox.Show("Using 1/8 snap interval is NOT RECOMMENDED unless you are a very experienced beatmapper.  If you find yourself using this, please consult someone about the timing of your map in the Beatmap Help forum!  Do you really want to use this divisor?", "Are you SURE?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Cancel)
                {
                    beatDivisorSlider.KillCapture();
                    beatDivisorSlider.SetValue(4, true);
                    return;
                }
                else
                {
                    beatDivisorSlider.KillCapture();
                    beatDivisorSlider.SetValue(8, true);
                    SnapDivisorAlerted = true;
                }
            }
            // Slider values 5 and 7 are lowered to 4 and 6, so picking 7 shows "1/6".
            if (div == 5) div = 4; //5 and 7 are not valid beatsnapdivisors
            if (div == 7) div = 6;
            beatSnapDivisor = div;
            // The stored divisor and EditorControl are updated every time. The slider and label
            // change only when alt is not held, because alt switches the same slider to show
            // spacing.
            GameBase.EditorControl.BeatSnapDivisorChanged(div);
            if (!altPressed)
            {
                beatDivisorSlider.SetValue((float)div, true);
                beatDivisorText.Text = "1/" + div;
            }
        }

        /// <summary>
        /// The factor is always stored, but the shared slider and label are updated only while alt
        /// is held. For example, 1.5 shows "1.5x".
        /// </summary>
        internal void ChangeAltDistance(float f)
        {
            altSpacingFactor = f;
            if (altPressed) {
                beatDivisorSlider.SetValue(f, true);
                beatDivisorText.Text = String.Format("{0:0.0}x", altSpacingFactor);
            }
        }

        /// <summary>
        /// This overload just calls beatSnapSong with false.
        /// </summary>
        internal void beatSnapSong()
        {
            beatSnapSong(false);
        }
    }
}
