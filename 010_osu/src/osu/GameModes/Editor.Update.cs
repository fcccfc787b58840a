/*
 * Runs the editor's per-frame update. It reads modifier keys and turns them into temporary grid
 * and distance snapping. It works out a snapped cursor point and uses it for whatever drag is
 * active: moving slider curve points, timeline scrolling, resizing, range selection or moving
 * objects, or rectangle selection and moving in the gamefield. When nothing is being dragged, it
 * finds the hovered event, object and slider point and rebuilds the placement preview held in
 * mouseCircle. After that it syncs the sound-addition toggles with the selection, advances slider
 * and spinner placement, updates hit objects, computes the beat counters that drive the metronome,
 * and shows or hides the seekbar bookmark buttons. selectionChanged is read during the frame and
 * cleared at its end, so it only reports changes made since the previous Update.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.GameModes.Edit.Extensions;
using osu.GameModes.Play;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Skinning;
using osu.GameplayElements.Events;
using osu.GameplayElements.Scoring;
using osu.GameplayElements.HitObjects;
using osu.Graphics.UserInterface;
using Un4seen.Bass;
using osu.GameplayElements;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using osu.Helpers;
using osu.Input;
using osu.Audio;
using osu.Graphics.Renderers;
using osu.Graphics.Primitives;
using osu.Configuration;
using osu.Graphics.Sprites;
using osu_common;

namespace osu.GameModes.Edit
{
    partial class Editor : DrawableGameComponent
    {
        #region IGameMode Implementation

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Editor extensions update before anything else here, so any state they change is
            // visible to the rest of this frame.
            foreach (EditorExtension extension in EditorExtensions.Extensions)
                extension.Update();

            // A pending slider refresh waits until the left button is released, so
            // HitObjectManager.UpdateStaticVars runs once after a drag finishes instead of while
            // it is in progress.
            if (MouseManager.mouseLeft == ButtonState.Released && sliderUpdatePending)
            {
                sliderUpdatePending = false;
                HitObjectManager.UpdateStaticVars(true, true);
            }

            controlPressed = InputManager.keyboard.IsKeyDown(Keys.LeftControl) || InputManager.keyboard.IsKeyDown(Keys.RightControl);

            altPressed = InputManager.keyboard.IsKeyDown(Keys.LeftAlt) || InputManager.keyboard.IsKeyDown(Keys.RightAlt);

            ShiftPressed = InputManager.keyboard.IsKeyDown(Keys.LeftShift) || InputManager.keyboard.IsKeyDown(Keys.RightShift);

            // The override flags make ChangeSoundAddition fire only on the frame Shift changes
            // state, not on every frame it is held. The same one-argument call is made on press
            // and on release.
            if (ShiftPressed && !gridSnapOverride)
            {
                ChangeSoundAddition(SoundAdditions.GridSnap);
                gridSnapOverride = true;
            }
            else if (!ShiftPressed && gridSnapOverride)
            {
                ChangeSoundAddition(SoundAdditions.GridSnap);
                gridSnapOverride = false;
            }

            // Holding Alt switches the shared slider from beat divisor (range 1 to 8) to distance
            // spacing (range 0 to 2) and loads altSpacingFactor into it. Releasing Alt restores
            // the divisor range and reapplies beatSnapDivisor.
            if (altPressed && !distSnapOverride)
            {
                ChangeSoundAddition(SoundAdditions.DistSnap);
                sliderBarTitle.Text = "Distance spacing:";
                beatDivisorSlider.min = 0;
                beatDivisorSlider.max = 2;
                ChangeAltDistance(altSpacingFactor);
                distSnapOverride = true;
            }
            else if (!altPressed && distSnapOverride)
            {
                ChangeSoundAddition(SoundAdditions.DistSnap);
                sliderBarTitle.Text = "Beat snap divisor:";
                beatDivisorSlider.min = 1;
                beatDivisorSlider.max = 8;
                ChangeSnapDivisor(beatSnapDivisor);
                distSnapOverride = false;
            }

            // all events are updated regardless of song position, because some may still be happening, but banner style events
            // appear ahead of time.
            eventManager.Update();

            // The preview object from the previous frame is taken out here. It is re-created
            // further down only when the current tool and cursor call for one.
            if (mouseCircle != null)
                HitObjectManager.Remove(mouseCircle, false);

            UpdateTimeline();

            // snapX_temp and snapY_temp keep the raw gamefield cursor position, while snapX and
            // snapY start equal to it and are then adjusted by distance and grid snapping. Hover
            // detection below uses the raw values.
            int snapX_temp = GameBase.DisplayToGamefieldX(InputManager.CursorPoint.X);
            int snapY_temp = GameBase.DisplayToGamefieldY(InputManager.CursorPoint.Y);
            Vector2 cursorPos = InputManager.CursorPosition;
            Vector2 cursorGamePos = new Vector2(snapX_temp, snapY_temp);
            snapX = snapX_temp;
            snapY = snapY_temp;
			#region "Distance Snapping"
            // Distance snapping applies only while dragging or while a preview circle exists. It
            // also requires that no slider is being placed and that no slider point past the head
            // is being edited (selectedSliderIndex below 1).
            if ((IsDragging || mouseCircle != null) && soundAdditionStatus[SoundAdditions.DistSnap] && sliderPlacementCircle == null && (selectedSlider == null || selectedSliderIndex < 1))
            {
                // The reference time is the earliest start time among the selected objects, or the
                // current audio time when nothing is selected.
                int referenceTime = AudioEngine.Time;
                if (selectedObjects.Count > 0)
                {
                    int earliestTime = -1;
                    for (int i = 0; i < selectedObjects.Count; i++)
                    {
                        if (selectedObjects[i].StartTime < earliestTime || earliestTime == -1)
                            earliestTime = selectedObjects[i].StartTime;
                    }
                    if (earliestTime != -1)
                        referenceTime = earliestTime;
                }

                Vector2 matchObjEndPos = Vector2.Zero;
                int matchObjEndTime = -1;
                // The scan stops at the first object whose end time is at or after the reference
                // time. Spinners are skipped, so on a time-ordered list the last non-spinner
                // ending before the reference is the anchor. If none is found, matchObjEndTime
                // stays -1 and no snapping happens.
                foreach (HitObject h in HitObjectManager.hitObjects)
                {
                    if (h.EndTime >= referenceTime)
                        break;

                    // spinners don't apply distance snap (duh!)
                    if ((h.Type & HitObjectType.Spinner) > 0)
                        continue;

                    matchObjEndPos = h.EndPosition;
                    matchObjEndTime = h.EndTime;
                }

                if (matchObjEndTime >= 0)
                {
                    // snap the destination to the nearest valid distance snap point along the "spoke" between the cursor position
                    // and the last hitobject.
                    Vector2 theoDest = Vector2.Normalize(new Vector2(snapX, snapY) - matchObjEndPos);
                    // The snap distance is velocity × spacing factor × gap in seconds. For
                    // example, a SliderVelocityAt of 140, a factor of 1 and a 500 ms gap put the
                    // point 70 units from the anchor, in the cursor's direction.
                    Vector2 realDest = matchObjEndPos + theoDest * (float)HitObjectManager.SliderVelocityAt(referenceTime) * altSpacingFactor * (referenceTime - matchObjEndTime) / 1000.0f;

                    // don't snap cursor to a position outside the game field
                    if (realDest.X >= 0 && realDest.X < GameBase.GamefieldDefaultWidth && realDest.Y >= 0 && realDest.Y < GameBase.GamefieldDefaultHeight)
                    {
                        snapX = (int)realDest.X;
                        snapY = (int)realDest.Y;

                        // The fifth sound-addition sprite turns red when the snapped point would
                        // fall outside the gamefield. It fades back to white once a valid point is
                        // found or distance snapping no longer applies.
                        if (soundAdditionSprites[4].StartColour == Color.Red)
                            soundAdditionSprites[4].FadeColour(Color.White, 100);
                    }
                    else
                        soundAdditionSprites[4].FadeColour(Color.Red, 100);
                }
            }
            else if (soundAdditionSprites[4].StartColour == Color.Red)
                soundAdditionSprites[4].FadeColour(Color.White, 100);
			#endregion
			#region "Grid Snapping"
			if (soundAdditionStatus[SoundAdditions.GridSnap] == true)
			{
                // Rounds to the nearest grid line, and an exact half rounds down. With gridSize
                // 16, a value of 100 gives 6 remainder 4, so 96. A value of 105 gives remainder 9,
                // which is above 8, so 112.
                snapX = (snapX / gridSize + (snapX % gridSize > gridSize / 2 ? 1 : 0)) * gridSize;
				snapY = (snapY / gridSize + (snapY % gridSize > gridSize / 2 ? 1 : 0)) * gridSize;
			}
            #endregion
            
            // Timeline sprites that carry a Tag are the ones tied to hit objects; the hover search
            // later casts each Tag to HitObject.
            List<pSprite> spritesInTimeline = timelineManager.SpriteList.FindAll(
                delegate(pSprite s)
                {
                    return s.Tag != null;
                });

            InGamefield = GameBase.IsDisplayInGamefield(cursorPos);
            InTimeline = TimelineRectangle.Contains(new Point(InputManager.CursorPoint.X, InputManager.CursorPoint.Y));

            // With no drag in progress, the drag capture, both drag-selection modes and the edited
            // slider point index are cleared, so each drag starts from a clean state.
            if (!IsDragging)
            {
                DragCaptured = DragCapture.None;
                dragSelection = false;
                timelineDragSelect = false;
                selectedSliderIndex = -1;
            }

            // seekbar drag contains
            if (DragCaptured == DragCapture.Seekbar && (GameBase.Time % 125 < 16))
            {
                // While the seekbar is captured, holding the cursor past either end steps playback
                // by 10 seconds. The GameBase.Time % 125 < 16 test limits these steps to a short
                // window of each 125-tick period.
                if (InputManager.CursorPoint.X < seekbar1.Rectangle.Left) AudioEngine.seekTo((float)AudioEngine.audioTime - ConfigManager.sOffset / 1000f - 10);
                if (InputManager.CursorPoint.X > seekbar1.Rectangle.Right) AudioEngine.seekTo((float)AudioEngine.audioTime - ConfigManager.sOffset / 1000f + 10);
            }

            // seekbar drag to! :D
            if (DragCaptured == DragCapture.SeekbarFollow && ((GameBase.Time % 125 < 16) || AudioEngine.AudioState == AudioEngine.AudioStates.Stopped))
                AudioEngine.seekTo((float)AudioEngine.audioLength * (float)(InputManager.CursorPoint.X - seekbarRectangle.Left) / (float)seekbarRectangle.Width);

            switch (CurrentMenu)
            {
                case Menus.Compose:

                    // add slider for beat divisor
                    if (!altPressed && beatDivisorSlider.Visible && beatDivisorSlider.current != beatSnapDivisor)
                    {
                        // The slider value is rounded to a whole divisor. The change is applied
                        // only when it differs from the current one, and only while Alt is up,
                        // because Alt repurposes the slider for spacing.
                        ChangeSnapDivisor((int)Math.Round(beatDivisorSlider.current));
                    }
                    if (altPressed && beatDivisorSlider.Visible && beatDivisorSlider.current != altSpacingFactor)
                    {
                        ChangeAltDistance((float)beatDivisorSlider.current);
                    }

                    if (selectedSlider != null && selectedSliderIndex >= 0)
                    {
                        // oldPos is kept so the edit can be undone if it produces an invalid
                        // curve.
                        Vector2 oldPos = selectedSlider.sliderCurvePoints[selectedSliderIndex];

                        // if editing last point on slider, we are making a new end
                        if (selectedSliderIndex == selectedSlider.sliderCurvePoints.Count - 1)
                        {
                            // The last curve point follows the snapped cursor, and so does the
                            // head. Middle control points use the unsnapped cursor position.
                            selectedSlider.sliderCurvePoints[selectedSliderIndex] = new Vector2(snapX, snapY);
                            IsDragModified = true;
                        }
                        else if (selectedSliderIndex == 0) // editing head
                        {
                            Vector2 newPos = new Vector2(snapX, snapY);
                            if (newPos != selectedSlider.Position)
                            {
                                selectedSlider.sliderCurvePoints[selectedSliderIndex] = newPos;

                                // Moving the head also moves the slider's Position and its start
                                // circle, so all three stay together.
                                selectedSlider.Position = newPos;
                                selectedSlider.sliderStartCircle.ModifyPosition(newPos);

                                IsDragModified = true;
                            }
                        }
                        else
                        {
                            if (selectedSlider.sliderCurvePoints[selectedSliderIndex] != cursorGamePos)
                            {
                                selectedSlider.sliderCurvePoints[selectedSliderIndex] = cursorGamePos;
                                IsDragModified = true;
                            }
                        }

                        // revert our change if it resulted in an illegal curve :D
                        selectedSlider.sliderLength = 0;
                        // Length is reset to 0 and the curve rebuilt. If the rebuild still leaves
                        // a length of 0, the new point produced no usable curve, so the old point
                        // (and the head position, if the head was moved) is restored and the curve
                        // rebuilt again.
                        selectedSlider.ForceUpdate();
                        selectedSlider.Update();
                        if (selectedSlider.sliderLength == 0)
                        {
                            selectedSlider.sliderCurvePoints[selectedSliderIndex] = oldPos;

                            // edited head => change back, too
                            if (selectedSliderIndex == 0)
                            {
                                selectedSlider.Position = oldPos;
                                selectedSlider.sliderStartCircle.ModifyPosition(oldPos);
                            }

                            selectedSlider.sliderLength = 0;
                            selectedSlider.ForceUpdate();
                        }
                    }
                    else if (DragCaptured == DragCapture.Timeline)
                    {
                        #region //Timeline Drag
                        // timelineDrag2 holds the time under the cursor and is updated on every
                        // frame of a timeline drag.
                        timelineDrag2 = TimelinePosToTime(InputManager.CursorPoint.X);

                        // During playback, dragging past a timeline edge seeks by the overshoot in
                        // milliseconds, minus the audio offset, converted to seconds. This scrolls
                        // the view toward the cursor.
                        if (AudioEngine.AudioState != AudioEngine.AudioStates.Stopped)
                        {
                            float timeChange = 0;

                            if (timelineDrag2 < TimelineLeftBound)
                                timeChange = (float)(timelineDrag2 - TimelineLeftBound);
                            else if (timelineDrag2 > TimelineRightBound)
                                timeChange = (float)(timelineDrag2 - TimelineRightBound);

                            if (timeChange != 0)
                                AudioEngine.seekTo((float)AudioEngine.audioTime + (timeChange - ConfigManager.sOffset) / 1000);
                        }

                        // In resize mode, dragging a slider's end changes its repeat count, and
                        // dragging a spinner's end sets its end time to the beat-snapped cursor
                        // time.
                        if (hoveredResizeMode)
                        {

                            if ((hoveredObject.Type & osu.GameplayElements.HitObjects.HitObjectType.Slider) > 0)
                                ((Slider)hoveredObject).AdjustRepeats(timelineDrag2);
                            if ((hoveredObject.Type & HitObjectType.Spinner) > 0)
                                hoveredObject.EndTime = beatSnapValue(timelineDrag2);

                            IsDragModified = true;
                            hoveredObject.Update();


                        }
                        else if (timelineDragSelect)
                        {
                            // The drag end is clamped to the visible timeline. Each object is then
                            // selected if its start or end lies between the two drag times,
                            // whichever way the drag went, and deselected otherwise.
                            int timelineDragEnd = Math.Min(Math.Max(TimelineLeftBound, timelineDrag2), TimelineRightBound);

                            for (int i = 0; i < HitObjectManager.hitObjects.Count; i++)
                            {
                                HitObject hitObject = HitObjectManager.hitObjects[i];

                                if (
                                    (hitObject.StartTime >= timelineDrag1 && hitObject.StartTime <= timelineDragEnd) ||
                                    (hitObject.StartTime <= timelineDrag1 && hitObject.StartTime >= timelineDragEnd) ||
                                    (hitObject.EndTime >= timelineDrag1 && hitObject.EndTime <= timelineDragEnd) ||
                                    (hitObject.EndTime <= timelineDrag1 && hitObject.EndTime >= timelineDragEnd)
                                   )
                                    Select(hitObject);
                                else
                                    Deselect(hitObject);
                            }
                        }
                        else if (selectedObjects.Count > 0 && hoveredObject != null)
                        {
                            // The drop time is the cursor time minus dragStartTimeOffset, and it
                            // is beat-snapped unless Shift is held. Every selected object moves by
                            // the same offset the hovered object would move.
                            int newhitpoint = TimelinePosToTime(InputManager.CursorPoint.X);

                            if (!ShiftPressed) newhitpoint = beatSnapValue(newhitpoint - dragStartTimeOffset);
                            else newhitpoint -= dragStartTimeOffset;

                            int objectOffset = newhitpoint - hoveredObject.StartTime;

                            bool isok = true;

                            // The move is all or nothing. If any selected object would start
                            // before 0 or at or past the song's end (audioLength is in seconds,
                            // hence × 1000), nothing moves.
                            foreach (HitObject h in selectedObjects)
                            {
                                if (h.StartTime + objectOffset < 0 || h.StartTime + objectOffset >= AudioEngine.audioLength * 1000) //we get the audio length here incase the value is increased past the end of the song
                                {
                                    isok = false;
                                    break;
                                }
                            }

                            if (isok)
                            {
                                IsDragModified = true;
                                foreach (HitObject h in selectedObjects)
                                {
                                    h.ModifyTime(h.StartTime + objectOffset);
                                }
                            }
                        }
                        else
                        {
                            // A timeline press that grabs no object starts a range selection at
                            // the cursor time and clears the current selection.
                            timelineDrag1 = TimelinePosToTime(InputManager.CursorPoint.X);
                            timelineDrag2 = timelineDrag1;

                            SelectNone();
                            timelineDragSelect=true;
                        }
                        #endregion
                    }
                    else if (DragCaptured == DragCapture.Gamefield && CurrentComposeTool == ComposeTools.Select)
                    {
                        if (dragSelection)
                        {
                            DragPoint2 = cursorPos;

                            
                            // The selection rectangle is built in display coordinates from the two
                            // drag corners, in either order, and each visible object's position is
                            // converted to display coordinates before testing.
                            Rectangle selRect = new Rectangle((int)Math.Min(DragPoint1.X, DragPoint2.X), (int)Math.Min(DragPoint1.Y, DragPoint2.Y), (int)Math.Abs(DragPoint2.X - DragPoint1.X), (int)Math.Abs(DragPoint2.Y - DragPoint1.Y));

                            List<HitObject> visibleHitobjects = HitObjectManager.hitObjects.FindAll(
                                delegate(HitObject h)
                                {
                                    return h.IsVisible;
                                });


                            foreach (HitObject h in visibleHitobjects)
                            {
                                if (selRect.Contains((int)GameBase.GamefieldToDisplayX((int)h.Position.X), (int)GameBase.GamefieldToDisplayY((int)h.Position.Y)))
                                    Select(h);
                                else
                                    Deselect(h);
                            }

                            // An empty rectangle selection turns off the whistle, finish and new
                            // combo toggles.
                            if (selectedObjects.Count == 0)
                            {
                                ChangeSoundAddition(SoundAdditions.Whistle, false);
                                ChangeSoundAddition(SoundAdditions.Finish, false);
                                ChangeSoundAddition(SoundAdditions.NewCombo, false);
                            }
                        }
                        else if (selectedObjects.Count > 0)
                        {
                            if (hoveredObject != null && selectedObjects.Count > 0)
                            {
                                bool dragok = true;
                                int dragNewX = snapX;
                                int dragNewY = snapY;
								// With distance snapping on, the already snapped snapX and snapY
								// are used. Otherwise the target is the cursor minus the grab
								// offset, rounded to the grid the same way as above when grid
								// snapping is on.
								if (soundAdditionStatus[SoundAdditions.DistSnap] == false)
								{
									if (soundAdditionStatus[SoundAdditions.GridSnap] == true)
									{
                                        dragNewX = (((int)cursorGamePos.X - (int)dragStartPosOffset.X) / gridSize + (((int)cursorGamePos.X - (int)dragStartPosOffset.X) % gridSize > gridSize / 2 ? 1 : 0)) * gridSize;
                                        dragNewY = (((int)cursorGamePos.Y - (int)dragStartPosOffset.Y) / gridSize + (((int)cursorGamePos.Y - (int)dragStartPosOffset.Y) % gridSize > gridSize / 2 ? 1 : 0)) * gridSize;
									}
									else
									{
                                        dragNewX = (int)cursorGamePos.X - (int)dragStartPosOffset.X;
                                        dragNewY = (int)cursorGamePos.Y - (int)dragStartPosOffset.Y;
									}
								}
								
                                // The hovered object is what the cursor is dragging, and every
                                // other selected object shifts by that object's displacement.
                                int newX_offset = dragNewX - (int)hoveredObject.Position.X;
                                int newY_offset = dragNewY - (int)hoveredObject.Position.Y;

                                foreach (HitObject h in selectedObjects)
                                {
                                    // Both Position and Position2 of every selected object must
                                    // stay inside the gamefield, otherwise the whole move is
                                    // dropped for this frame.
                                    if (!GameBase.IsInGamefield(new Vector2(h.Position.X + newX_offset, h.Position.Y + newY_offset)) ||
                                        !GameBase.IsInGamefield(new Vector2(h.Position2.X + newX_offset, h.Position2.Y + newY_offset)))
                                    {
                                        dragok = false;
                                        break;
                                    }
                                }

                                if (dragok)
                                {
                                    IsDragModified = true;
                                    foreach (HitObject h in selectedObjects)
                                    {
                                        h.ModifyPosition(new Vector2(h.Position.X + newX_offset, h.Position.Y + newY_offset));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Pressing on empty gamefield with nothing selected starts a rectangle
                            // selection whose corners both begin at the cursor.
                            dragSelection = true;
                            SelectNone();
                            DragPoint1 = cursorPos;
                            DragPoint2 = cursorPos;
                        }
                    }
                    break;
            }


            if (!IsDragging)
            {
                if (selectedSlider != null)
                {
                    // The first curve point of the current slider within 4 units of the cursor
                    // becomes the point that a following drag edits.
                    for (int i = 0; i < selectedSlider.sliderCurvePoints.Count; i++)
                    {
                        if (Vector2.Distance(cursorGamePos, selectedSlider.sliderCurvePoints[i]) < 4)
                        {
                            selectedSliderIndex = i;
                            break;
                        }
                    }
                }
                else
                    selectedSliderIndex = -1;


                #region search mouse over events first so we over the hitobjects in cover-mode
                Event newHoveredEvent = null;
                if (InTimeline) //Mouse position == ingame mousepos, so don't use a weird check 
                { // Find breaks as well
                    // In the timeline, a break whose time span strictly contains the cursor time
                    // becomes the hovered event.
                    for (int i = 0; i < eventManager.eventBreaks.Count; ++i)
                    {
                        EventBreak eventBreak = eventManager.eventBreaks[i];
                        if (TimelinePosToTime(InputManager.CursorPoint.X) > eventBreak.StartTime
                            && TimelinePosToTime(InputManager.CursorPoint.X) < eventBreak.EndTime)
                        {
                            newHoveredEvent = eventBreak;
                            break;
                        }
                    }
                }
                hoveredEvent = newHoveredEvent;
                #endregion
                #region get the hoveredObject
                HitObject newHoveredObject = null;

                // Selected objects are checked first, against their position or any point on a
                // visible slider's smoothed curve, so an already selected object wins over others
                // under the cursor.
                for (int i = 0; i < selectedObjects.Count; ++i)
                {
                    HitObject h = selectedObjects[i];

                    if (Vector2.Distance(GameBase.DisplayToGamefield(cursorPos), h.Position) < HitObjectManager.HitObjectRadius)
                        newHoveredObject = h;
                    
                    if ((h.Type & HitObjectType.Slider) > 0 && h.IsVisible)
                    {
                        foreach (Vector2 l in ((Slider)h).sliderCurveSmoothLines)
                        {
                            if (Vector2.Distance(GameBase.DisplayToGamefield(cursorPos), l) < HitObjectManager.HitObjectRadius)
                            {
                                newHoveredObject = h;
                                break;
                            }
                        }
                    }

                    if (newHoveredObject != null)
                        break;
                }

                if (newHoveredObject == null)
                {
                    // Otherwise the search depends on the tool. The select tool uses the raw
                    // cursor and 0.8 of the radius, distance snapping uses the raw cursor and 0.5,
                    // and the other compose tools use the snapped point and 0.8.
                    if (CurrentMenu == Menus.Compose && CurrentComposeTool == ComposeTools.Select)
                        newHoveredObject = HitObjectManager.FindObjectAt(snapX_temp, snapY_temp, HitObjectManager.HitObjectRadius * 0.8f);
                    else if (soundAdditionStatus[SoundAdditions.DistSnap] && CurrentMenu == Menus.Compose)
                        newHoveredObject = HitObjectManager.FindCircleAt(snapX_temp, snapY_temp, false, true, HitObjectManager.HitObjectRadius * 0.5f);
                    else if (CurrentMenu == Menus.Compose)
                        newHoveredObject = HitObjectManager.FindCircleAt(snapX, snapY, false, true, HitObjectManager.HitObjectRadius * 0.8f);
                }

                bool candidate = false;
                //sprites
                if (newHoveredObject == null && sliderPlacementCircle == null)
                {
                    // As a last resort, timeline sprites are matched by screen distance (within a
                    // fifth of the scaled width) or by the cursor time falling inside the object's
                    // span. The nearest match wins, but a selected object ends the search at once.
                    double candidateDistance = 1000;
                    for (int i = 0; i < spritesInTimeline.Count; i++)
                    {
                        pSprite p = spritesInTimeline[i];
                        float dist = Vector2.Distance(cursorPos, (p.CurrentPosition * GameBase.WindowRatio + new Vector2(0, GameBase.WindowVOffset)));
                        HitObject h = (HitObject)p.Tag;

                        bool timelineComparison = TimelinePosToTime(InputManager.CursorPoint.X) > h.StartTime && TimelinePosToTime(InputManager.CursorPoint.X) < h.EndTime && InTimeline;

                        bool selectedContains = selectedObjects.Contains(h);

                        if ((dist < p.DrawWidth * p.CurrentScale * GameBase.WindowRatio / 5 && (dist < candidateDistance || selectedContains)) || timelineComparison)
                        {
                            candidate = true;
                            candidateDistance = dist;
                            newHoveredObject = h;
                            if (selectedContains) break;
                        }
                    }
                }
				
                // If Changing the End field
                if (candidate && (newHoveredObject.Type & HitObjectType.Normal) == 0 && Math.Abs(InputManager.CursorPoint.X - TimeToTimelinePos(newHoveredObject.EndTime)) < 6)
                {
                    MouseManager.ChangeCursor(Cursors.SizeWE);
                    hoveredResizeMode = true;
                }
                else if (InGamefield && CurrentMenu == Menus.Compose && CurrentComposeTool != ComposeTools.Select)
                {
                    MouseManager.ChangeCursor(Cursors.Cross);
                }
                else
                {
                    MouseManager.ChangeCursor();
                    hoveredResizeMode = false;
                }

                hoveredObject = newHoveredObject;
                #endregion

                if (CurrentMenu == Menus.Compose && CurrentComposeTool == ComposeTools.Spinner && spinnerPlacementCircle == null && InGamefield)
                {
                    // The spinner tool previews a shrunken spinner spanning a moment around the
                    // current time. It is marked hit and sounded so the preview does not play or
                    // score.
                    mouseCircle = new Spinner(AudioEngine.Time - 1, AudioEngine.Time + 1, soundAdditionSoundType);

                    foreach (pSprite p in mouseCircle.Sprites)
                    {
                        p.CurrentScale = 0.4f;

                        if (p.OriginType == OriginTypes.TopLeft)
                            p.Transformations.Clear(); //Remove any transformations (init falls first)
                    }

                    mouseCircle.IsHit = true;
                    mouseCircle.Sounded = true;
                    HitObjectManager.Add(mouseCircle, false);
                }
                else
                {
                    if (CurrentMenu == Menus.Compose && InGamefield && (CurrentComposeTool == ComposeTools.Normal ||
                        CurrentComposeTool == ComposeTools.Slider && sliderPlacementCircle == null))
                    {
                        // A circle preview snaps onto the hovered object: to its start when the
                        // cursor is within a radius of it, otherwise to its Position2.
                        if (hoveredObject != null)
                        {
                            if (Vector2.Distance(cursorGamePos, hoveredObject.Position) < HitObjectManager.HitObjectRadius)
                            {
                                snapX = (int)hoveredObject.Position.X;
                                snapY = (int)hoveredObject.Position.Y;
                            }
                            else
                            {
                                snapX = (int)hoveredObject.Position2.X;
                                snapY = (int)hoveredObject.Position2.Y;
                            }
                        }
                        // The preview circle is created at the current time minus one, takes the
                        // new combo toggle and the current sound type, and the list is re-sorted
                        // so it sits in time order.
                        mouseCircle = HitObjectManager.HitFactory.CreateHitCircle(new Vector2(snapX, snapY), AudioEngine.Time - 1, soundAdditionStatus[SoundAdditions.NewCombo], soundAdditionSoundType, 0);
                        mouseCircle.IsHit = true;
                        mouseCircle.Sounded = true;
                        HitObjectManager.Add(mouseCircle, false);
                        HitObjectManager.Sort(false);
                    }
                    else if (mouseCircle != null)
                    {
                        HitObjectManager.Sort(false);
                        mouseCircle = null;
                    }
                }
            }

            // update selection whenever we selected another object
            if (selectedObjects.Count > 0)
            {
                if (selectionChanged)
                {
                    // if selection changed w/o any user action (e.g. mouse down), deselect
                    if (CurrentMenu != Menus.Compose || (DragCaptured != DragCapture.Timeline && CurrentComposeTool != ComposeTools.Select && InGamefield))
                    {
                        ChangeSoundAddition(SoundAdditions.Whistle, false);
                        ChangeSoundAddition(SoundAdditions.Finish, false);
                        ChangeSoundAddition(SoundAdditions.NewCombo, false);
                        SelectNone();
                    }
                    else
                    {
                        bool allfinish = true;
                        bool allwhistle = true;
                        bool allnew = true;

                        // Each toggle is on only if every selected object has that flag. For
                        // example, with two selected objects where only one has whistle, whistle
                        // turns off.
                        foreach (HitObject h in selectedObjects)
                        {
                            allnew &= (h.Type & HitObjectType.NewCombo) > 0;
                            allwhistle &= (h.SoundType & HitObjectSoundType.Whistle) > 0;
                            allfinish &= (h.SoundType & HitObjectSoundType.Finish) > 0;

                        }

                        ChangeSoundAddition(SoundAdditions.Whistle, allwhistle);
                        ChangeSoundAddition(SoundAdditions.Finish, allfinish);
                        ChangeSoundAddition(SoundAdditions.NewCombo, allnew);
                    }
                }
            }
			// get selected object
			if (selectedObjects.Count == 1 && (selectedObjects[0].Type & HitObjectType.Slider) > 0)
				selectedSlider = (Slider)selectedObjects[0];
			else if (sliderPlacementCircle != null)
				selectedSlider = sliderPlacementCircle;
			else if (hoveredObject != null && (hoveredObject.Type & HitObjectType.Slider) > 0)
				selectedSlider = (Slider)hoveredObject;
			else
				selectedSlider = null;
			
			// While a slider is being placed, its next point follows the snapped cursor and its
			// repeats are recalculated from the current time.
			if (CurrentMenu == Menus.Compose && CurrentComposeTool == ComposeTools.Slider && sliderPlacementCircle != null)
			{
				sliderPlacementPoint = new Vector2(snapX, snapY);

				sliderPlacementCircle.AdjustRepeats2(AudioEngine.Time);
				sliderPlacementCircle.PlacePointNext(sliderPlacementPoint);
			}
			else if (CurrentMenu == Menus.Compose && CurrentComposeTool == ComposeTools.Spinner && spinnerPlacementCircle != null) //Hit been placed
				spinnerPlacementCircle.EndTime = Math.Max(spinnerPlacementCircle.StartTime, GetCurrentSnappedTime() + (int)AudioEngine.beatLength);
            
            //This is for when we move hitobjects within the song.
            HitObjectManager.AutoPlay = CurrentMenu != Menus.Timing;
            HitObjectManager.Update();
            HitObjectManager.UpdateHitObjects();

            // For example, with beatOffset 1000, beatLength 500, a time of 3250 and
            // (int)timeSignature of 4, this gives 4 elapsed beats, currBeat 0, currBeatTotal 4 and
            // currStanza 1.
            currBeat = (int)((AudioEngine.Time - AudioEngine.beatOffset) / AudioEngine.beatLength) % (int)AudioEngine.timeSignature;
            currBeatTotal = (int)Math.Floor((AudioEngine.Time - AudioEngine.beatOffset) / AudioEngine.beatLength);
            currStanza = ((int)((AudioEngine.Time - AudioEngine.beatOffset) / AudioEngine.beatLength) / (int)AudioEngine.timeSignature);
            // Before the offset, the integer division truncates toward zero. At a time of 800 in
            // the same example this gives currBeat 0 and currStanza 0, which are corrected to 3
            // and -1, matching the floored currBeatTotal of -1.
            if (AudioEngine.Time - AudioEngine.beatOffset < 0) //Correct for timing prior to the offset.
            {
                currBeat = (int)AudioEngine.timeSignature - 1 + currBeat;
                currStanza--;
            }

            //Hide menus for timeline
            if (seekbarRectangle.Contains(InputManager.CursorPoint)) // Timeline composing
            {
                // Hovering the seekbar fades the bookmark buttons in. The empty transformation
                // list stops the fade-in from being restarted on every frame.
                if (seekAdd.Transformations.Count == 0)
                {
                    seekAdd.FadeIn(200);
                    seekDel.FadeIn(200);
                    seekPrev.FadeIn(200);
                    seekNext.FadeIn(200);
                    seekReset.FadeIn(200);
                }
                bookmarkMenuActive = false;
            }
            else if (!seekbarRectangle2.Contains(InputManager.CursorPoint) && seekAdd.CurrentColour.A == 255)
            {
                seekAdd.FadeOut(200);
                seekDel.FadeOut(200);
                seekPrev.FadeOut(200);
                seekNext.FadeOut(200);
                seekReset.FadeOut(200);
                bookmarkMenuActive = false;
            }
            else if (seekAdd.IsVisible) //not in seekbarRectangle2 here
            {
                if (mouseCircle != null)
                    HitObjectManager.Remove(mouseCircle, false);

                bookmarkMenuActive = true;
            }
            else
            {
                bookmarkMenuActive = false;
            }
            //Metronome
            if (CurrentMenu == Menus.Timing && AudioEngine.beatSync)
            {
                // A tick plays when the total beat count has moved on by exactly one, or has
                // dropped because of a seek back. It plays only while audio is stopped and the
                // metronome is enabled.
                if (lastMetronomeBeat == currBeatTotal - 1 || lastMetronomeBeat > currBeatTotal)
                {
                    if (AudioEngine.AudioState == AudioEngine.AudioStates.Stopped && Metronome)
                    {
                        if (AudioEngine.timeSignature == TimeSignatures.SimpleQuadruple)
                        {
                            switch (currBeat)
                            {
                                case 0:
                                    // The downbeat uses the high sound at full universal volume.
                                    // The other beats use the low sound at 80 percent, or 60
                                    // percent on the third beat of quadruple time; for example,
                                    // volume 50 gives 0.4 or 0.3.
                                    Bass.BASS_ChannelSetAttribute(s_metronomeHigh, BASSAttribute.BASS_ATTRIB_VOL, AudioEngine.VolumeUniversal / 100.0f);
                                    Bass.BASS_ChannelPlay(s_metronomeHigh, true);
                                    break;
                                case 1:
                                case 3:
                                    Bass.BASS_ChannelSetAttribute(s_metronomeLow, BASSAttribute.BASS_ATTRIB_VOL, Math.Max(0, (int)(AudioEngine.VolumeUniversal * 0.8D)) / 100.0f);
                                    Bass.BASS_ChannelPlay(s_metronomeLow, true);
                                    break;
                                case 2:
                                    Bass.BASS_ChannelSetAttribute(s_metronomeLow, BASSAttribute.BASS_ATTRIB_VOL, Math.Max(0, (int)(AudioEngine.VolumeUniversal * 0.6D)) / 100.0f);
                                    Bass.BASS_ChannelPlay(s_metronomeLow, true);
                                    break;
                            }
                        }
                        else if (AudioEngine.timeSignature == TimeSignatures.SimpleTriple)
                        {
                            switch (currBeat)
                            {
                                case 0:
                                    Bass.BASS_ChannelSetAttribute(s_metronomeHigh, BASSAttribute.BASS_ATTRIB_VOL, AudioEngine.VolumeUniversal / 100.0f);
                                    Bass.BASS_ChannelPlay(s_metronomeHigh, true);
                                    break;
                                case 1:
                                case 2:
                                    Bass.BASS_ChannelSetAttribute(s_metronomeLow, BASSAttribute.BASS_ATTRIB_VOL, Math.Max(0, (int)(AudioEngine.VolumeUniversal * 0.8D)) / 100.0f);
                                    Bass.BASS_ChannelPlay(s_metronomeLow, true);
                                    break;
                            }
                        }
                    }
                }
                lastMetronomeBeat = currBeatTotal;
            }

            // The editor control is told about the time signature only when the active timing
            // point changes, not on every frame.
            if (AudioEngine.activeTimingPoint != currTimingPoint)
            {
                currTimingPoint = AudioEngine.activeTimingPoint;
                GameBase.EditorControl.TimeSignatureChanged(AudioEngine.timeSignature);
            }

            // Clearing the flag here means the selection sync above only reacts to changes made
            // since the previous Update.
            selectionChanged = false;
        }
        #endregion
    }
}
