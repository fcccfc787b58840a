/*
 * Handles the editor's keyboard and mouse-wheel input, draws the timeline strip, and converts
 * between song time and timeline x position. The wheel and key handlers read the controlPressed,
 * altPressed and ShiftPressed flags and dispatch to seeking, snap-divisor, grid, tool and file
 * actions. Later checks in the key handler run only when an earlier modifier section did not
 * return. DrawTimeline maps times to pixels through TimeToTimelinePos and the window-scaled
 * TimelineRectangle, and it refreshes the shared TickSpacing from beatLength and beatSnapDivisor
 * when beat sync is on. Seeks snap through beatSnapValue, then convert milliseconds to seconds
 * after subtracting ConfigManager.sOffset. The flip and nudge edits push an undo state before they
 * change anything.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu_common;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Events;
using osu.Audio;
using osu.GameModes.Edit.Components;
using osu.Input;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;
using osu.Configuration;
using osu.Online;
using osu.Online.Social;
using osu.Graphics.Primitives;
using osu.Graphics;
using osu.Graphics.UserInterface;
using osu.Graphics.Notifications;

namespace osu.GameModes.Edit
{
    partial class Editor : DrawableGameComponent
    {
        /// <summary>
        /// Mirrors every selected object top-to-bottom: each y becomes GamefieldDefaultHeight - y
        /// while x is kept, so applying it twice restores the original positions.
        /// </summary>
        internal void FlipSelectionVertical()
        {
            // An empty selection returns before UndoPush, so no empty undo step is recorded.
            if (selectedObjects.Count == 0) return;
            // The undo snapshot must be taken before any position is changed, or undo would
            // restore the flipped layout.
            UndoPush();

            foreach (HitObject h in selectedObjects)
            {
                // Sliders need their curve points mirrored as well as their head; a plain
                // ModifyPosition would move only the start point and leave the path unflipped.
                if ((h.Type & HitObjectType.Slider) > 0)
                {
                    Slider s = (Slider)h;
                    for (int i = 0; i < s.sliderCurvePoints.Count; i++)
                        s.sliderCurvePoints[i] = new Vector2(s.sliderCurvePoints[i].X, GameBase.GamefieldDefaultHeight - s.sliderCurvePoints[i].Y);

                    // The start circle and the slider's own Position are both set to the mirrored
                    // head, and ForceUpdate runs last so the slider is rebuilt from the
                    // already-mirrored curve points.
                    s.sliderStartCircle.ModifyPosition(new Vector2(h.Position.X, GameBase.GamefieldDefaultHeight - h.Position.Y));
                    s.Position = new Vector2(h.Position.X, GameBase.GamefieldDefaultHeight - h.Position.Y);
                    s.ForceUpdate();
                }
                else
                {
                    h.ModifyPosition(new Vector2(h.Position.X, GameBase.GamefieldDefaultHeight - h.Position.Y));
                }
            }
        }

        /// <summary>
        /// Timeline bounds in window pixels, rebuilt on every access: all four values are scaled by
        /// WindowRatio, and only the top also gets WindowVOffset added.
        /// </summary>
        private Rectangle TimelineRectangle
        {
            get
            {
                return new Rectangle((int)(GameBase.WindowRatio * TimelineX), (int)(GameBase.WindowRatio * TimelineY + GameBase.WindowVOffset), (int)(GameBase.WindowRatio * TimelineWidth), (int)(GameBase.WindowRatio * TimelineHeight));
            }
        }

        /// <summary>
        /// Draws the compose-mode bars for long objects and breaks, then the timeline manager, then
        /// one LineList batch holding the timing points, borders, centre marker, beat ticks and
        /// bookmarks.
        /// </summary>
        private void DrawTimeline()
        {
            // TickSpacing is the gap between neighbouring ticks, for example a beatLength of 500
            // ms with divisor 4 gives 125 ms; when beat sync is off, the previous value is kept.
            if (AudioEngine.beatSync)
                TickSpacing = AudioEngine.beatLength / Editor.beatSnapDivisor;

            if (CurrentMenu == Menus.Compose)
            {
                // Picks sliders and spinners other than the cursor preview object whose start lies
                // inside the view, whose end lies inside it, or which span the whole view. The
                // comparisons are strict, so an object starting exactly on a bound is caught only
                // by another clause.
                List<HitObject> longObjectsInView = HitObjectManager.hitObjects.FindAll(delegate(HitObject o)
                {
                    if ((o.Type & HitObjectType.Slider) > 0 || (o.Type & HitObjectType.Spinner) > 0)
                        if (o != mouseCircle)
                            if ((TimelineLeftBound < o.StartTime && TimelineRightBound > o.StartTime) || (TimelineLeftBound < o.EndTime && TimelineRightBound > o.EndTime) || (TimelineLeftBound > o.StartTime && TimelineRightBound < o.EndTime)) return true;
                    return false;
                });

                // Each long object becomes a thick bar from its start to its end at the vertical
                // middle of the timeline, in the object's colour at alpha 170; TimeToTimelinePos
                // clamps both ends, so a bar reaching off-screen stops at the edge.
                foreach (HitObject h in longObjectsInView)
                {
                    List<Line> SliderLine = new List<Line>();
                    SliderLine.Add(new Line(new Vector2(TimeToTimelinePos(h.StartTime), TimelineRectangle.Top + 3 * GameBase.WindowRatio + TimelineRectangle.Height / 2), new Vector2(TimeToTimelinePos(h.EndTime), TimelineRectangle.Top + 3 * GameBase.WindowRatio + TimelineRectangle.Height / 2)));
                    GameBase.lineManager.Draw(SliderLine, HitObjectManager.GamefieldSpriteRes / 8 * GameBase.WindowRatio - 1, new Color(h.Colour.R, h.Colour.G, h.Colour.B, (byte)170), 0f, "Standard", true);
                }

                // Every break is drawn as a translucent grey bar at the same height; breaks are
                // not filtered by view, because the clamped positions collapse off-screen breaks
                // onto an edge.
                foreach (EventBreak b in eventManager.eventBreaks)
                {
                    List<Line> BreakLine = new List<Line>();
                    BreakLine.Add(new Line(new Vector2(TimeToTimelinePos(b.StartTime), TimelineRectangle.Top + 3 * GameBase.WindowRatio + TimelineRectangle.Height / 2), new Vector2(TimeToTimelinePos(b.EndTime), TimelineRectangle.Top + 3 * GameBase.WindowRatio + TimelineRectangle.Height / 2)));
                    GameBase.lineManager.Draw(BreakLine, HitObjectManager.GamefieldSpriteRes / 8 * GameBase.WindowRatio - 1, new Color((byte)100, (byte)100, (byte)100, (byte)100), 0f, "NoBlur", false);
                }
            }


            timelineManager.Draw();

            // In LineList mode each pair of AddVertex calls forms one segment, so every vertex
            // below must be added in pairs.
            GameBase.primitiveBatch.Begin(PrimitiveType.LineList);


            // Outside the timing menu, timing points inside the visible range (bounds inclusive)
            // are drawn as full-height dark red lines.
            if (CurrentMenu != Menus.Timing)
            {
                foreach (ControlPoint t in AudioEngine.TimingPoints)
                {
                    if (t.offset >= TimelineLeftBound && t.offset <= TimelineRightBound)
                    {
                        int offset = TimeToTimelinePos((int)t.offset);
                        GameBase.primitiveBatch.AddVertex(new Vector2(offset, TimelineRectangle.Top), new Color((byte)180, (byte)20, (byte)20, (byte)150));
                        GameBase.primitiveBatch.AddVertex(new Vector2(offset, TimelineRectangle.Bottom), new Color((byte)180, (byte)20, (byte)20, (byte)150));
                    }
                }
            }

            GameBase.primitiveBatch.AddVertex(new Vector2(TimelineRectangle.Left, TimelineRectangle.Bottom), lineColourWhite);
            GameBase.primitiveBatch.AddVertex(new Vector2(TimelineRectangle.Right, TimelineRectangle.Bottom), lineColourWhite);

            GameBase.primitiveBatch.AddVertex(new Vector2(TimelineRectangle.Left + TimelineRectangle.Width / 2 - 1, TimelineRectangle.Top), lineColourWhite);
            GameBase.primitiveBatch.AddVertex(new Vector2(TimelineRectangle.Left + TimelineRectangle.Width / 2 - 1, TimelineRectangle.Bottom), lineColourWhite);

            GameBase.primitiveBatch.AddVertex(new Vector2(TimelineRectangle.Left + TimelineRectangle.Width / 2 + 1, TimelineRectangle.Top), lineColourWhite);
            GameBase.primitiveBatch.AddVertex(new Vector2(TimelineRectangle.Left + TimelineRectangle.Width / 2 + 1, TimelineRectangle.Bottom), lineColourWhite);


            double tickFirst;

            // With beat sync on, the first tick is floored to a beat boundary measured from
            // beatOffset. Example: left bound 1250, offset 100 and beatLength 500 give (int)(1150
            // / 500) = 2, so 2 * 500 + 100 = 1100.
            if (AudioEngine.beatSync)
            {
                //Fix real start point of beat to get nice edges.
                tickFirst = (int)((TimelineLeftBound - AudioEngine.beatOffset) / AudioEngine.beatLength) * AudioEngine.beatLength + AudioEngine.beatOffset;
            }
            else
            {
                //Ignore initial 0-tick.
                tickFirst = (int)(TimelineLeftBound / TickSpacing) * TickSpacing + TickSpacing;
            }

            /* Special fix for timing setup. Shouldn't be applied during normal editing as it would shift ticks
             * away from the visible portion of the timeline near the left. */
            if (CurrentMenu == Menus.Timing)
                while (tickFirst < (int)AudioEngine.beatOffsetAt(tickFirst) - 50)
                    tickFirst += TickSpacing;

            // count numbers ticks from tickFirst and is never reset, so count % beatSnapDivisor
            // gives each tick's place within its beat; with beat sync, place 0 is a whole beat.
            int count = 0;
            // Ticks before the left bound are still counted but not drawn, which keeps the colour
            // pattern in step with the beat.
            for (double currentTick = tickFirst; currentTick < TimelineRightBound; currentTick += TickSpacing)
            {
                int numDiv = beatSnapDivisor;


                int currentDiv = count % numDiv;

                // White is the default, so any divisor without its own branch draws all ticks
                // white.
                Color lineColourAlpha = lineColourAlphaWhite;
                if (numDiv == 1)
                    lineColourAlpha = lineColourAlphaWhite;
                else if (numDiv == 2)
                    lineColourAlpha = currentDiv == 0 ? lineColourAlphaWhite : lineColourAlphaRed;
                else if (numDiv == 4)
                {
                    if (currentDiv == 0)
                        lineColourAlpha = lineColourAlphaWhite;
                    else if (currentDiv == 1 || currentDiv == 3)
                        lineColourAlpha = lineColourAlphaBlue;
                    else
                        lineColourAlpha = lineColourAlphaRed;
                }
                else if (numDiv == 8)
                {
                    if (currentDiv == 0)
                        lineColourAlpha = lineColourAlphaWhite;
                    else if (currentDiv == 1 || currentDiv == 3 || currentDiv == 5 || currentDiv == 7)
                        lineColourAlpha = lineColourAlphaOrange;
                    else if (currentDiv == 4)
                        lineColourAlpha = lineColourAlphaRed;
                    else
                        lineColourAlpha = lineColourAlphaBlue;
                }
                else if (numDiv == 3 || numDiv == 6)
                {
                    if (currentDiv == 3)
                        lineColourAlpha = lineColourAlphaRed;
                    else if (currentDiv == 0)
                        lineColourAlpha = lineColourAlphaWhite;
                    else
                        lineColourAlpha = lineColourAlphaViolet;
                }

                // Whole-beat ticks rise the full TimelineTickHeight from the bottom, and
                // subdivision ticks rise seven eighths of it.
                if (currentTick >= TimelineLeftBound)
                    if (count % numDiv == 0)
                    {
                        GameBase.primitiveBatch.AddVertex(new Vector2(TimeToTimelinePos(currentTick), TimelineRectangle.Bottom - TimelineTickHeight), lineColourAlpha);
                        GameBase.primitiveBatch.AddVertex(new Vector2(TimeToTimelinePos(currentTick), TimelineRectangle.Bottom), lineColourAlpha);
                    }
                    else
                    {
                        GameBase.primitiveBatch.AddVertex(new Vector2(TimeToTimelinePos(currentTick), TimelineRectangle.Bottom - (TimelineTickHeight / 8 * 7)), lineColourAlpha);
                        GameBase.primitiveBatch.AddVertex(new Vector2(TimeToTimelinePos(currentTick), TimelineRectangle.Bottom), lineColourAlpha);
                    }
                count++;
            }

            Color colourBookmark = new Color((byte)58, (byte)110, (byte)170, (byte)240);

            // Bookmarks inside the visible range (bounds inclusive) are drawn as full-height blue
            // lines.
            foreach (int t in HitObjectManager.Bookmarks)
                if (t >= TimelineLeftBound && t <= TimelineRightBound)
                {
                    GameBase.primitiveBatch.AddVertex(new Vector2(TimeToTimelinePos(t), TimelineRectangle.Top), colourBookmark);
                    GameBase.primitiveBatch.AddVertex(new Vector2(TimeToTimelinePos(t), TimelineRectangle.Bottom), colourBookmark);
                }

            GameBase.primitiveBatch.End();
            return;
        }

        /// <summary>
        /// Maps a time to x in unscaled timeline coordinates, clamped to [TimelineX, TimelineX +
        /// TimelineWidth]. Example: left bound 10000, display range 4000 and width 400 put time
        /// 11000 at TimelineX + 100.
        /// </summary>
        private int TimeToTimelinePosNoOffset(int audioTime)
        {
            return (int)Math.Min(Math.Max(TimelineX + (double)(audioTime - this.TimelineLeftBound) / this.TimelineDisplayRange * this.TimelineWidth, TimelineX), TimelineX + TimelineWidth);
        }

        /// <summary>
        /// Same mapping as above but in window pixels from TimelineRectangle; times outside the
        /// view are pinned to the left or right edge.
        /// </summary>
        private int TimeToTimelinePos(double audioTime)
        {
            return (int)Math.Min(Math.Max(TimelineRectangle.Left + (audioTime - this.TimelineLeftBound) / this.TimelineDisplayRange * this.TimelineRectangle.Width, TimelineRectangle.Left), TimelineRectangle.Right);
        }

        /// <summary>
        /// Inverse of TimeToTimelinePos without clamping, so an x outside the rectangle yields a
        /// time outside the view; the result is truncated to whole milliseconds.
        /// </summary>
        private int TimelinePosToTime(int xPos) 
        {
            return (int)(TimelineLeftBound + (double)(xPos - TimelineRectangle.Left) / TimelineRectangle.Width * TimelineDisplayRange);
        }


        /// <summary>
        /// Wheel up: while chat is visible nothing happens. Otherwise the modifier keys choose the
        /// action, and the method returns false on every path.
        /// </summary>
        private bool GameBase_OnMouseWheelUp(object sender, EventArgs e)
        {
            if (ChatEngine.IsVisible)
                return false;
            if (controlPressed && altPressed)
            {
                switch (CurrentMenu)
                {
                    case Menus.Compose:
                        // Steps to the previous compose tool. The Math.Max with 0.1 and the int
                        // cast floor the result at index 0: from index 0 the step gives -1, Max
                        // gives 0.1, and the cast gives 0.
                        ChangeComposeTool((ComposeTools)(int)Math.Max(0.1f, (int)CurrentComposeTool - 1));
                        break;
                }
            }
            else if (altPressed)
            {
                // Alt over the timeline triggers the timeline's plus button; elsewhere it raises
                // the alt spacing factor by 0.1, held within 0 to 2.
                if (InTimeline)
                    timelinePlus_OnClick(null, null);
                else
                    ChangeAltDistance(MathHelper.Clamp(altSpacingFactor + 0.1f, 0, 2));
            }
            else if (controlPressed)
            {
                // Doubles the snap divisor with a cap of 8: 1, 2, 4, 8 stays 8, and 3 goes to 6
                // then to 8, since 12 is capped.
                ChangeSnapDivisor(Math.Min(8, Editor.beatSnapDivisor * 2));
            }
            else
            {
                // Without modifiers, wheel up seeks backwards; Shift makes the step four times
                // larger.
                SeekLeft(ShiftPressed ? 4 : 1);
            }
            return false;
        }

        /// <summary>
        /// Wheel down mirrors wheel up: next compose tool, capped at Spinner; timeline minus or alt
        /// spacing -0.1; a halved divisor; a forward seek.
        /// </summary>
        private bool GameBase_OnMouseWheelDown(object sender, EventArgs e)
        {
            if (ChatEngine.IsVisible)
                return false;
            if (controlPressed && altPressed)
            {
                switch (CurrentMenu)
                {
                    case Menus.Compose:
                        ChangeComposeTool((ComposeTools)Math.Min((int)ComposeTools.Spinner, (int)CurrentComposeTool + 1));
                        break;
                }
            }
            else if (altPressed)
            {
                if (InTimeline)
                    timelineMinus_OnClick(null, null);
                else
                    ChangeAltDistance(MathHelper.Clamp(altSpacingFactor - 0.1f, 0, 2));
            }
            else if (controlPressed)
            {
                // Integer halving with a floor of 1: 8, 4, 2, 1, and 6 goes to 3 then to 1.
                ChangeSnapDivisor(Math.Max(1, Editor.beatSnapDivisor / 2));
            }
            else
            {
                SeekRight(ShiftPressed ? 4 : 1);
            }
            return false;
        }

        /// <summary>
        /// Moves playback back by one snap step times rate when beat sync is on, or by 0.4 s times
        /// rate otherwise. Times are in milliseconds until the final division by 1000 for seekTo.
        /// </summary>
        private static void SeekLeft(int rate)
        {
            float time;
            if (AudioEngine.beatSync)
            {
                // During playback, short beats get a larger multiplier: 250 / (int)beatLength + 1
                // is 1 for a 500 ms beat and 3 for a 100 ms beat, in integer division.
                if (AudioEngine.AudioState == AudioEngine.AudioStates.Playing)
                    rate *= 250 / (int)AudioEngine.beatLength + 1;

                // When stopped, a step is one snap division; in any other state it is a whole
                // beat. Example: beatLength 500, divisor 4, stopped and rate 1 give 125 ms.
                int numDiv = AudioEngine.AudioState == AudioEngine.AudioStates.Stopped ? Editor.beatSnapDivisor : 1;

                time = (float)(AudioEngine.beatLength / numDiv) * rate;
                // The target is snapped by beatSnapValue before sOffset is subtracted and the
                // result is turned into seconds.
                AudioEngine.seekTo((beatSnapValue(AudioEngine.Time - time) - ConfigManager.sOffset) / 1000f);
            }
            else
            {
                time = 0.4f * rate;
                // Without beat sync no snapping happens: the current time is converted to seconds
                // and then 0.4 * rate seconds are taken off.
                AudioEngine.seekTo((AudioEngine.Time - ConfigManager.sOffset) / 1000f - time);
            }
        }

        /// <summary>
        /// Forward counterpart of SeekLeft, with the same rate scaling, divisor choice and
        /// snapping, but adding the step.
        /// </summary>
        private static void SeekRight(int rate)
        {
            float time;
            if (AudioEngine.beatSync)
            {
                if (AudioEngine.AudioState == AudioEngine.AudioStates.Playing)
                    rate *= 250 / (int)AudioEngine.beatLength + 1;

                int numDiv = AudioEngine.AudioState == AudioEngine.AudioStates.Stopped ? Editor.beatSnapDivisor : 1;

                time = (float)(AudioEngine.beatLength / numDiv) * rate;
                AudioEngine.seekTo((beatSnapValue(AudioEngine.Time + time) - ConfigManager.sOffset) / 1000f);
            }
            else
            {
                time = 0.4f * rate;
                AudioEngine.seekTo((AudioEngine.Time - ConfigManager.sOffset) / 1000f + time);
            }
        }


        /// <summary>
        /// Runs on held or repeated keys. Without Ctrl, arrows seek and Up/Down change the audio
        /// rate by 3 with no bounds here; with Ctrl, arrows jump between bookmarks and Up/Down step
        /// the rate by 25 within 25 to 100.
        /// </summary>
        private bool Game1_OnKeyRepeat(object sender, Keys k, bool first)
        {
            if (!controlPressed)
            {
                switch (k)
                {
                    case Keys.Left:
                        SeekLeft(ShiftPressed ? 4 : 1);
                        break;
                    case Keys.Right:
                        SeekRight(ShiftPressed ? 4 : 1);
                        break;
                    case Keys.Down:
                        ChangeAudioRate(AudioEngine.audioRate - 3);
                        break;
                    case Keys.Up:
                        ChangeAudioRate(AudioEngine.audioRate + 3);
                        break;
                }
            }
            else
            {
                switch (k)
                {
                    case Keys.Left:
                        bookmarkPrev_OnClick(null, null);
                        break;
                    case Keys.Right:
                        bookmarkNext_OnClick(null, null);
                        break;
                    case Keys.Down:
                        ChangeAudioRate(Math.Max(25, AudioEngine.audioRate - 25));
                        break;
                    case Keys.Up:
                        ChangeAudioRate(Math.Min(100, AudioEngine.audioRate + 25));
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Sections run in order: Alt, Ctrl and Shift combos return true at once, so a combo such
        /// as Shift+1 or Ctrl+1 never reaches the menu-specific digit handling below. Keys that
        /// fall through can trigger both the unmodified block and a menu block, and the method then
        /// returns false.
        /// </summary>
        private bool Game1_OnKeyPressed(object sender, Keys k)
        {
            if (altPressed)
            {
                switch (k)
                {
                    case Keys.S:
                        Submit();
                        return true;
                    case Keys.P:
                        testLevel();
                        return true;
                    case Keys.B:
                        bookmarkDelete_OnClick(null, null);
                        return true;
                    case Keys.T:
                        float f = AudioEngine.calculateBpm();
                        // Sets the beat length from the detected BPM truncated to a whole number:
                        // 120.7 BPM becomes 120, so 60000 / 120 = 500 ms.
                        AudioEngine.beatLength = 60000d / (int)f;
                        return true;
                }
            }

            if (controlPressed)
            {
                switch (k)
                {
                    case Keys.P:
                        TimingAdd();
                        return true;
                    case Keys.I:
                        TimingDelete();
                        return true;
                    case Keys.B:
                        bookmarkAdd_OnClick(null, null);
                        return true;
                    case Keys.N:
                        Clear();
                        return true;
                    case Keys.S:
                        SaveFile();
                        return true;
                    case Keys.O:
                        Open();
                        return true;
                    case Keys.L:
                        LoadFile();
                        return true;
                    case Keys.D1:
                        ChangeGridSize(GridSizes.Tiny);
                        return true;
                    case Keys.D2:
                        ChangeGridSize(GridSizes.Small);
                        return true;
                    case Keys.D3:
                        ChangeGridSize(GridSizes.Medium);
                        return true;
                    case Keys.D4:
                        ChangeGridSize(GridSizes.Large);
                        return true;
                }
            }

            if (ShiftPressed)
            {
                switch (k)
                {
                    case Keys.D1:
                        ChangeSnapDivisor(1);
                        return true;
                    case Keys.D2:
                        ChangeSnapDivisor(2);
                        return true;
                    case Keys.D3:
                        ChangeSnapDivisor(3);
                        return true;
                    case Keys.D4:
                        ChangeSnapDivisor(4);
                        return true;
                    case Keys.D6:
                        ChangeSnapDivisor(6);
                        return true;
                    case Keys.D8:
                        ChangeSnapDivisor(8);
                        return true;
                }
            }

            // This block needs only Ctrl to be up, so Alt or Shift combos not consumed above still
            // reach it.
            if (!controlPressed)
            {
                if (k == Keys.M)
                    ChangeSnapDivisor(beatSnapDivisor * 2 % 15);
                if (k == Keys.H)
                    ToggleHelp();

                if (k == Keys.X)
                    AudioEngine.Play();
                // The else belongs to the inner check. With objects present and the current time
                // before the end of the last listed object, this seeks to that end; otherwise it
                // seeks to audioLength minus 5, not below 0.
                if (k == Keys.V)
                    if (HitObjectManager.hitObjects.Count > 0 && AudioEngine.Time < HitObjectManager.hitObjects[HitObjectManager.hitObjects.Count - 1].EndTime)
                        AudioEngine.seekTo((HitObjectManager.hitObjects[HitObjectManager.hitObjects.Count - 1].EndTime - ConfigManager.sOffset) / 1000f);
                    else
                        AudioEngine.seekTo(Math.Max(0f, (float)AudioEngine.audioLength - 5f));
                if (k == Keys.C || k == Keys.Space)
                    Pause();
                if (k == Keys.G)
                    ChangeGridSize((gridSize * 2 <= 64 ? gridSize * 2 : 8));
            }

            // Function keys and Escape are handled whatever modifiers are held.
            switch (k)
            {
                case Keys.F1:
                    this.LoadMenu(Menus.Compose);
                    break;
                case Keys.F2:
                    this.LoadMenu(Menus.Design);
                    break;
                case Keys.F3:
                    this.LoadMenu(Menus.Timing);
                    break;
                case Keys.F4:
                    ShowSongSetup();
                    break;
                case Keys.F5:
                    testLevel();
                    break;
                case Keys.F6:
                    ManualTiming();
                    break;
                case Keys.Escape:
                    // Escape first cancels an in-progress slider placement, then an in-progress
                    // spinner placement, and leaves the editor only when neither exists.
                    if (sliderPlacementCircle != null)
                    {
                        HitObjectManager.Remove(sliderPlacementCircle, true);
                        sliderPlacementCircle = null;
                    }
                    else if (spinnerPlacementCircle != null)
                    {
                        HitObjectManager.Remove(spinnerPlacementCircle, true);
                        spinnerPlacementCircle = null;
                    }
                    else
                        Exit();
                    break;
            }

            switch (CurrentMenu)
            {
                // Compose shortcuts; unmodified digits select tools because Ctrl and Shift digits
                // have already returned.
                case Menus.Compose:
                    switch (k)
                    {
                        case Keys.D1:
                            ChangeComposeTool(ComposeTools.Select);
                            break;
                        case Keys.D2:
                            ChangeComposeTool(ComposeTools.Normal);
                            break;
                        case Keys.D3:
                            ChangeComposeTool(ComposeTools.Slider);
                            break;
                        case Keys.D4:
                            ChangeComposeTool(ComposeTools.Spinner);
                            break;
                        case Keys.Q:
                            ChangeSoundAddition(SoundAdditions.NewCombo);
                            break;
                        case Keys.W:
                            ChangeSoundAddition(SoundAdditions.Whistle);
                            break;
                        case Keys.E:
                            ChangeSoundAddition(SoundAdditions.Finish);
                            break;
                        // R alone toggles grid snap and Ctrl+R reverses the selection; J and D
                        // below share a key between two actions in the same way.
                        case Keys.R:
                            if (!controlPressed)
                                ChangeSoundAddition(SoundAdditions.GridSnap);
                            else
                                ReverseSelection();
                            break;
                        case Keys.J:
                            if (controlPressed)
                                FlipSelectionVertical();
                            else
                                NudgeLeft();
                            break;
                        case Keys.K:
                            NudgeRight();
                            break;
                        case Keys.D:
                            if (controlPressed)
                                CloneSelection();
                            else
                                ChangeSoundAddition(SoundAdditions.DistSnap);
                            break;
                        case Keys.C:
                            if (controlPressed)
                                CopySelection();
                            break;
                        case Keys.V:
                            if (controlPressed)
                                PasteSelection();
                            break;
                        case Keys.X:
                            if (controlPressed)
                                CutSelection();
                            break;
                        // Ctrl+Z first abandons a slider being placed and performs a real undo
                        // only when no placement is pending.
                        case Keys.Z:
                            if (controlPressed)
                            {
                                if (sliderPlacementCircle != null)
                                {
                                    HitObjectManager.Remove(sliderPlacementCircle, true);
                                    sliderPlacementCircle = null;
                                }
                                else
                                    Undo();
                            }
                            break;
                        case Keys.Y:
                            if (controlPressed)
                                Redo();
                            break;
                        case Keys.A:
                            if (controlPressed)
                                SelectAll();
                            break;
                        case Keys.OemComma:
                            if (controlPressed)
                                RotateSelectionAnticlockwise();
                            break;
                        case Keys.OemPeriod:
                            if (controlPressed)
                                RotateSelectionClockwise();
                            break;
                        case Keys.Delete:
                            DeleteSelection();
                            break;
                        case Keys.H:
                            if (controlPressed)
                                FlipSelectionHorizontal();
                            break;
                    }
                    break;

                // Timing-menu keys; these checks are independent ifs, so each matching one runs.
                case Menus.Timing:
                    if (k == Keys.M && controlPressed)
                        beatSnapSong();

                    if (k == Keys.L && !controlPressed)
                        beatShiftCircle(0);

                    if (k == Keys.B && controlPressed)
                        TimingResetAll();

                    if (k == Keys.T)
                        tapButton_OnClick(null, null);

                    if (k == Keys.R)
                        TimingReset();

                    break;

                case Menus.Design:
                    switch (k)
                    {
                        case Keys.I:
                            InsertBackground();
                            break;

                        case Keys.R:
                            ChangeSoundAddition(SoundAdditions.GridSnap);
                            break;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Starts a test play from the current time, saving first and switching to play mode only
        /// when the save succeeds.
        /// </summary>
        internal void testLevel()
        {
            // Nothing happens with no objects; playback is paused and the cursor preview object is
            // removed so it is not saved or played.
            if (HitObjectManager.hitObjects.Count == 0) return;
            if (AudioEngine.AudioState == AudioEngine.AudioStates.Playing) Pause();
            if (mouseCircle != null) HitObjectManager.Remove(mouseCircle, false);
            GameBase.TestMode = true;
            GameBase.TestTime = AudioEngine.Time;

            // When no object starts after the current time, the test starts from 0, so there is
            // something to play.
            if (HitObjectManager.hitObjects.FindAll(delegate(HitObject h) { return h.StartTime > AudioEngine.Time; }).Count == 0)
                GameBase.TestTime = 0;

            if (HitObjectManager.SaveFile(true, false, false))
            {
                GameBase.Instance.ChangeMode(GameStates.Play);
            }
            else
            {
                // A failed save leaves the editor in place and clears TestMode again, so the flag
                // does not stay set.
                GameBase.TestMode = false;
            }
        }

        /// <summary>
        /// Shifts the selection one step earlier through beatShiftCircle(-1), after an undo
        /// snapshot; an empty selection is ignored and records no undo step.
        /// </summary>
        internal void NudgeLeft()
        {
            if (selectedObjects.Count == 0) return;
            UndoPush();
            beatShiftCircle(-1);
        }

        /// <summary>
        /// Same as NudgeLeft, but the step is one later, through beatShiftCircle(1).
        /// </summary>
        internal void NudgeRight()
        {
            if (selectedObjects.Count == 0) return;
            UndoPush();
            beatShiftCircle(1);
        }
    }
}
