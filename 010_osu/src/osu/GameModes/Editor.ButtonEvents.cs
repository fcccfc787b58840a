/*
 * Handlers for the editor's buttons and menus, all working on shared editor state: the sorted
 * bookmark list, the current selection, the clipboard list, the per-addition toggle flags and the
 * current menu. Bookmark handlers seek the audio or edit the list. Beatmap-wide edits such as tick
 * rate and slider velocity sit between ChangeManager.BeginAction and finishRecord, while cut,
 * paste, clone and flip take an UndoPush snapshot first. Selection operations clone, shift, mirror
 * or rotate hit objects and then re-sort the hit object manager. Menu switching hides the old
 * controls and shows the new ones, then applies a layout for each menu.
 */
using osu.GameModes.Edit.Records;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using osu.Graphics.Primitives;
using Microsoft.Xna.Framework.Graphics;
using osu.Input;
using osu.Graphics.Sprites;
using osu.Audio;
using osu.GameplayElements.Beatmaps;
using System.Windows.Forms;
using osu.Configuration;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements;
using System.IO;
using osu.Helpers;
using osu_common;
using osu.GameplayElements.Events;
using osu.Graphics.UserInterface;

namespace osu.GameModes.Edit
{
    partial class Editor : DrawableGameComponent
    {
        #region Bookmarks

        /// <summary>
        /// Steps back to the latest bookmark more than 500 ms before the current time, so a click
        /// just after a bookmark skips to the one before it. Example: bookmarks 1000 and 5000 at
        /// time 5300 give a cutoff of 4800, the loop stops at 5000, and the seek goes to 1000. The
        /// early break depends on the list being sorted ascending.
        /// </summary>
        static void bookmarkPrev_OnClick(object sender, EventArgs e)
        {
            int t = -1;

            foreach (int i in HitObjectManager.Bookmarks)
            {
                if (i >= AudioEngine.Time - 500) break;
                t = i;
            }

            // t stays -1 when no bookmark is early enough, and then no seek happens. The seek
            // target is the bookmark minus the configured offset, in seconds.
            if (t >= 0)
                AudioEngine.seekTo((t - ConfigManager.sOffset) / 1000f);
        }

        /// <summary>
        /// Seeks to the first bookmark more than 50 ms after the current time, so a repeat click
        /// does not land on the bookmark just reached. Nothing happens when there is no later
        /// bookmark.
        /// </summary>
        static void bookmarkNext_OnClick(object sender, EventArgs e)
        {
            foreach (int i in HitObjectManager.Bookmarks)
            {
                if (i > AudioEngine.Time + 50)
                {
                    AudioEngine.seekTo((i - ConfigManager.sOffset) / 1000f);
                    break;
                }
            }
        }

        static void bookmarkReset_OnClick(object sender, EventArgs e)
        {
            // Only an OK answer clears the list.
            if (System.Windows.Forms.MessageBox.Show(GameBase.Form, "Remove all bookmarks?", "osu!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                HitObjectManager.Bookmarks.Clear();
        }

        /// <summary>
        /// Removes the bookmark nearest the current time, but only if it lies strictly within 2000
        /// ms. Example: bookmarks 3000 and 4500 at time 4000 give distances 1000 and 500, so 4500
        /// is removed. On a tie the earlier index wins because the comparison is strict.
        /// </summary>
        static void bookmarkDelete_OnClick(object sender, EventArgs e)
        {
            int id = -1;
            int dif = -1;

            for (int i = 0; i < HitObjectManager.Bookmarks.Count; i++)
            {
                int t = Math.Abs(HitObjectManager.Bookmarks[i] - AudioEngine.Time);
                if (t < 2000)
                {
                    if (t < dif || dif == -1)
                    {
                        id = i;
                        dif = t;
                    }
                }
            }

            if (id > -1)
                HitObjectManager.Bookmarks.RemoveAt(id);

            HitObjectManager.Bookmarks.Sort();
        }

        /// <summary>
        /// Adds the current time snapped to the beat divisor, skipping duplicates, and re-sorts so
        /// the prev/next scans keep working.
        /// </summary>
        static void bookmarkAdd_OnClick(object sender, EventArgs e)
        {
            if (!HitObjectManager.Bookmarks.Contains(beatSnapValue(AudioEngine.Time)))
                HitObjectManager.Bookmarks.Add(beatSnapValue(AudioEngine.Time));

            HitObjectManager.Bookmarks.Sort();
        }

        #endregion

        #region Storyboard

        static void changeColour_OnClick(object sender, EventArgs e)
        {
            using ColorDialog cd = new ColorDialog();
            if (System.Windows.Forms.DialogResult.OK == cd.ShowDialog(GameBase.Form))
            {
                System.Drawing.Color c = cd.Color;
                // Only the red, green and blue channels of the chosen colour are passed on.
                EventManager.ChangeColour(new Color(c.R, cd.Color.G, cd.Color.B));
            }
        }

        void insertBackground_OnClick(object sender, EventArgs e)
        {
            InsertBackground();
        }

        /// <summary>
        /// Makes the chosen image the sole background event: Cancel returns, any other dialog
        /// result goes on. The check is a case-insensitive substring test on the full path. A file
        /// outside the folder is copied in, replacing any file of the same name. Every event except
        /// breaks is then removed before the image is added at time 0.
        /// </summary>
        void InsertBackground()
        {
            using OpenFileDialog fd = new OpenFileDialog();
            fd.RestoreDirectory = true;
            if (System.Windows.Forms.DialogResult.Cancel == fd.ShowDialog(GameBase.Form))
                return;

            //If the chosen image is outside the beatmap's folder, copy it in.
            if (!fd.FileName.ToLower().Contains(BeatmapManager.Current.ContainingFolder.ToLower()))
            {
                File.Delete(BeatmapManager.Current.ContainingFolder + "\\" + Path.GetFileName(fd.FileName));
                File.Copy(fd.FileName, BeatmapManager.Current.ContainingFolder + "\\" + Path.GetFileName(fd.FileName));
            }

            for (int i = 0; i < eventManager.events.Count; i++)
            {
                if (eventManager.events[i].Type != EventTypes.Break)
                {
                    eventManager.Remove(eventManager.events[i]);
                    // Stepping back keeps the index on the element that shifted into the removed
                    // slot.
                    i--;
                }
            }

            eventManager.Add(Path.GetFileName(fd.FileName), 0);
            changed();
        }
        #endregion

        #region SliderTick
        /// <summary>
        /// Raises the tick rate along 0.5 → 1 → 2 → 3 → 4 and stops at 4. Static hit object values
        /// are refreshed at once. The action is recorded even when the rate is already 4.
        /// </summary>
        static void sliderTickRight_OnClick(object sender, EventArgs e)
        {
            Instance.ChangeManager.BeginAction(ChangeType.Timing, ActionType.Timing_ChangeTickRate, Modifier.None, null);
            if (BeatmapManager.Current.DifficultySliderTickRate == 0.5)
            {
                BeatmapManager.Current.DifficultySliderTickRate = 1;
                HitObjectManager.UpdateStaticVars();
            }
            else if (BeatmapManager.Current.DifficultySliderTickRate < 4)
            {
                BeatmapManager.Current.DifficultySliderTickRate++;
                HitObjectManager.UpdateStaticVars();
            }
            Instance.finishRecord();
        }

        /// <summary>
        /// Lowers the tick rate along 4 → 3 → 2 → 1 → 0.5 and stops at 0.5. Here sliders are only
        /// flagged for a later refresh through sliderUpdatePending.
        /// </summary>
        static void sliderTickLeft_OnClick(object sender, EventArgs e)
        {
            Instance.ChangeManager.BeginAction(ChangeType.Timing, ActionType.Timing_ChangeTickRate, Modifier.None, null);
            if (BeatmapManager.Current.DifficultySliderTickRate == 1)
            {
                BeatmapManager.Current.DifficultySliderTickRate = 0.5;
                sliderUpdatePending = true;
            }
            else if (BeatmapManager.Current.DifficultySliderTickRate > 1)
            {
                BeatmapManager.Current.DifficultySliderTickRate--;
                sliderUpdatePending = true;
            }
            Instance.finishRecord();
        }
        #endregion

        void insertBreakTime_OnClick(object sender, EventArgs e)
        {
            BreakTimeInsert();
        }

        /// <summary>
        /// Shows the timing entry dialog modally, with MenuActive set while it is open. Afterwards
        /// it rebuilds sliders and marks the map changed; the null-conditional call allows use when
        /// no editor instance exists.
        /// </summary>
        internal static void ManualTiming()
        {
            GameBase.MenuActive = true;
            osu.Forms.Editor.TimingEntry t = new osu.Forms.Editor.TimingEntry();
            t.ShowDialog(GameBase.Form);
            t.Dispose();

            GameBase.MenuActive = false;
            HitObjectManager.UpdateSliders();
            Instance?.changed();
        }

        #region sliderVelocity
        /// <summary>
        /// Adds 0.1 to the slider multiplier, capped at 2.6. Sliders are flagged for rebuild rather
        /// than rebuilt here.
        /// </summary>
        static void sliderVelocityRight_OnClick(object sender, EventArgs e)
        {
            Instance.ChangeManager.BeginAction(ChangeType.Timing, ActionType.ChangeVelocity, Modifier.None, null);
            BeatmapManager.Current.DifficultySliderMultiplier = Math.Min(2.6, BeatmapManager.Current.DifficultySliderMultiplier + 0.1);
            sliderUpdatePending = true;
            Instance.finishRecord();
        }

        /// <summary>
        /// Takes 0.1 off the slider multiplier, with a floor of 0.4.
        /// </summary>
        static void sliderVelocityLeft_OnClick(object sender, EventArgs e)
        {
            Instance.ChangeManager.BeginAction(ChangeType.Timing, ActionType.ChangeVelocity, Modifier.None, null);
            BeatmapManager.Current.DifficultySliderMultiplier = Math.Max(0.4, BeatmapManager.Current.DifficultySliderMultiplier - 0.1);
            sliderUpdatePending = true;
            Instance.finishRecord();
        }
        #endregion

        #region TransportControls
        /// <summary>
        /// Starts playback only from the Stopped state; every other state goes to Pause.
        /// </summary>
        static void buttonPlay_OnClick(object sender, EventArgs e)
        {
            if (AudioEngine.AudioState == AudioStates.Stopped)
                AudioEngine.Play();
            else
                Pause();
        }

        static void buttonPause_OnClick(object sender, EventArgs e)
        {
            Pause();
        }

        /// <summary>
        /// Besides pausing audio, stops the sounds of every hit object so none keeps playing while
        /// paused.
        /// </summary>
        static private void Pause()
        {
            AudioEngine.Pause();

            foreach (HitObject h in HitObjectManager.hitObjects)
            {
                h.StopSound();
            }
        }

        static void buttonStop_OnClick(object sender, EventArgs e)
        {
            AudioEngine.Stop();

            foreach (HitObject h in HitObjectManager.hitObjects)
            {
                h.StopSound();
            }
        }

        void buttonTest_OnClick(object sender, EventArgs e)
        {
            testLevel();
        }
        #endregion

        void timelinePlus_OnClick(object sender, EventArgs e)
        {
            // Steps zoom by 0.1 within 0.1 to 2. At Compose, zoom 1 reaches 2 after ten clicks.
            TimelineMagnification = MathHelper.Clamp(TimelineMagnification + 0.1f, 0.1f, 2);
        }

        void timelineMinus_OnClick(object sender, EventArgs e)
        {
            TimelineMagnification = MathHelper.Clamp(TimelineMagnification - 0.1f, 0.1f, 2);
        }

        void offsetLeft_OnClick(object sender, EventArgs e)
        {
            offsetDecrease();
        }

        void offsetRight_OnClick(object sender, EventArgs e)
        {
            offsetIncrease();
        }

        void bpmDown_OnClick(object sender, EventArgs e)
        {
            bpmDecrease();
        }

        void bpmUp_OnClick(object sender, EventArgs e)
        {
            bpmIncrease();
        }

        /// <summary>
        /// beatLength is milliseconds per beat, so shortening it raises BPM. Example: 500 ms (120
        /// BPM) minus 1 with Shift gives 499 ms, about 120.24 BPM; without Shift the step is 0.1
        /// ms. The length changes only under beatSync, but sliders are rebuilt and the map marked
        /// changed either way.
        /// </summary>
        void bpmIncrease()
        {
            if (AudioEngine.beatSync)
            {
                if (ShiftPressed)
                    AudioEngine.beatLength -= 1;
                else
                    AudioEngine.beatLength -= 0.1;
            }

            HitObjectManager.UpdateSliders();
            changed();
        }

        /// <summary>
        /// Mirror of bpmIncrease: a longer beat lowers BPM, by 1 ms with Shift or 0.1 ms without,
        /// again only under beatSync.
        /// </summary>
        void bpmDecrease()
        {
            if (AudioEngine.beatSync)
            {
                if (ShiftPressed)
                    AudioEngine.beatLength += 1;
                else
                    AudioEngine.beatLength += 0.1;
            }

            HitObjectManager.UpdateSliders();
            changed();
        }

        /// <summary>
        /// Moves the beat offset later by 10 ms with Shift or 2 ms without. Unlike the BPM nudges,
        /// this does not check beatSync.
        /// </summary>
        void offsetIncrease()
        {
            if (ShiftPressed)
                AudioEngine.beatOffset += 10;
            else
                AudioEngine.beatOffset += 2;
            changed();
        }

        void offsetDecrease()
        {
            if (ShiftPressed)
                AudioEngine.beatOffset -= 10;
            else
                AudioEngine.beatOffset -= 2;
            changed();
        }

        void resetButton_OnClick(object sender, EventArgs e)
        {
            TimingReset();
        }

        #region Button Events

        #region ComposeTools
        /// <summary>
        /// Maps the clicked sprite to a tool by its index in composeToolSprites, so that array must
        /// follow the ComposeTools order. A sender not in the array changes nothing.
        /// </summary>
        void ChangeComposeTool(object sender, EventArgs e)
        {
            for (int i = 0; i < composeToolSprites.Length; i++)
                if (composeToolSprites[i].Equals(sender))
                {
                    ComposeTools t = (ComposeTools)i;
                    ChangeComposeTool(t);
                    break;
                }
        }

        /// <summary>
        /// Ends any slider or spinner still being placed and clears the selection before switching.
        /// This stops a half-built object or an old selection carrying over to the new tool.
        /// </summary>
        void ChangeComposeTool(ComposeTools tool)
        {
            SliderPlacementEnd();
            SpinnerPlacementEnd();
            SelectNone();
            CurrentComposeTool = tool;

            for (int i = 0; i < composeToolSprites.Length; i++)
            {
                // Inactive tools fade from their current alpha toward 0.4 over 100 ms; the active
                // one goes from 1 to 0.9.
                if (i != (int)CurrentComposeTool)
                    composeToolSprites[i].Transformations.Add(new Transformation(TransformationType.Fade, composeToolSprites[i].CurrentColour.A / 255f, 0.4f, GameBase.Time, GameBase.Time + 100));
                else
                    composeToolSprites[i].Transformations.Add(new Transformation(TransformationType.Fade, 1, 0.9f, GameBase.Time, GameBase.Time + 100));
            }
        }

        #endregion

        #region SoundAdditions

        /// <summary>
        /// Treats the argument as a flag mask: each addition sharing a bit with it gets its status
        /// shown, and the rest fade out over 300 ms. A mask of None shares no bits and hides them
        /// all.
        /// </summary>
        void ShowSoundAddition(SoundAdditions add)
        {
            foreach (SoundAdditions toAdd in Enum.GetValues(typeof(SoundAdditions)))
            {
                if (((int)toAdd & (int)add) > 0)
                    ShowSoundAdditionStatus(toAdd);
                else
                    uiManager.GetTagged(toAdd).ForEach(p => p.FadeOut(300));
            }
        }

        void ChangeSoundAddition(object sender, EventArgs e)
        {
            // The sprite's Tag holds the SoundAdditions value it toggles.
            SoundAdditions add = (SoundAdditions)(sender as pSprite).Tag;
            ChangeSoundAddition(add);
        }

        internal void ChangeSoundAddition(SoundAdditions add)
        {
            // Flips the stored flag and writes the new value to the selected objects.
            ChangeSoundAddition(add, !soundAdditionStatus[add], true);
        }

        void ChangeSoundAddition(SoundAdditions add, bool value)
        {
            // Sets the flag and button state without touching the selected objects.
            ChangeSoundAddition(add, value, false);
        }

        void ChangeSoundAddition(SoundAdditions add, bool value, bool updateSelection)
        {
            // An unchanged value returns early, so nothing is redrawn or recorded.
            if (soundAdditionStatus[add] == value)
                return;

            soundAdditionStatus[add] = value;

            // Only the first sprite tagged with this addition is checked; the status refreshes
            // only when it is visible.
            if (uiManager.GetTagged(add)[0].IsVisible)
                ShowSoundAdditionStatus(add);

            if (updateSelection)
            {
                // Only NewCombo opens a change action, and only with a selection. finishRecord
                // still runs for every addition once updateSelection is set.
                if (add == SoundAdditions.NewCombo && selectedObjects.Count > 0)
                    ChangeManager.BeginAction(ChangeType.HitObject, ActionType.Combo, selectedObjects);
                foreach (HitObject h in selectedObjects)
                {
                    switch (add)
                    {
                        case SoundAdditions.Whistle:
                            h.Whistle = soundAdditionStatus[add];
                            break;
                        case SoundAdditions.Finish:
                            h.Finish = soundAdditionStatus[add];
                            break;
                        case SoundAdditions.NewCombo:
                            h.NewCombo = soundAdditionStatus[add];
                            // The manager is re-sorted after each NewCombo change.
                            HitObjectManager.Sort(false);
                            break;
                    }
                }
                finishRecord();
            }
        }

        void ShowSoundAdditionStatus(SoundAdditions add)
        {
            pSprite show = uiManager.GetTagged(add)[0];

            // Clearing first stops an unfinished fade from an earlier toggle fighting the new one.
            show.Transformations.Clear();

            if (soundAdditionStatus[add])
                show.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0.9f, GameBase.Time, GameBase.Time + 100));
            else
                show.Transformations.Add(new Transformation(TransformationType.Fade, show.CurrentColour.A / 255f, 0.4f, GameBase.Time, GameBase.Time + 100));
        }

        #endregion


        void rateChangeButton(object sender, EventArgs e)
        {
            // Tag holds the rate as an int. The button pulses from 1.2 back to scale 1 over 100
            // ms.
            ChangeAudioRate((int)(sender as pSprite).Tag);
            (sender as pSprite).Transformations.Add(new Transformation(TransformationType.Scale, 1.2f, 1f, GameBase.Time, GameBase.Time + 100));
        }

        /// <summary>
        /// Tap-tempo. A tap counts only if an earlier tap exists and came less than 1000 ms ago;
        /// the first counted gap becomes beatLength outright. Later taps compare beats elapsed
        /// since the offset at the current length with beats at the tapped gap. Example: offset 0,
        /// time 10000, length 500 and gap 480 give 20 against about 20.83. That difference of 0.83
        /// exceeds 0.5, so the length moves 2% toward the gap: 0.98*500 + 0.02*480 = 499.6.
        /// </summary>
        void tapButton_OnClick(object sender, EventArgs e)
        {
            if (lastBeat != 0 && Math.Abs(AudioEngine.Time - lastBeat) < 1000)
            {
                if (AudioEngine.beatLength == 0)
                    AudioEngine.beatLength = AudioEngine.Time - lastBeat;
                else
                {
                    // Where the current time falls inside the current beat; this is the phase used
                    // by the finer corrections below.
                    double timeSinceLastOffset = (AudioEngine.Time - AudioEngine.beatOffset) % AudioEngine.beatLength;
                    double totalBeatsSinceLastOffset = (AudioEngine.Time - AudioEngine.beatOffset) / AudioEngine.beatLength;

                    double totalBeats = (AudioEngine.Time - AudioEngine.beatOffset) / (AudioEngine.Time - lastBeat);

                    double d = Math.Abs(totalBeatsSinceLastOffset - totalBeats);

                    if (d > 0.5)
                        AudioEngine.beatLength = 0.98 * AudioEngine.beatLength + 0.02 * (AudioEngine.Time - lastBeat);
                    else if (timeSinceLastOffset > AudioEngine.beatLength / 2)
                        AudioEngine.beatLength = 0.95 * AudioEngine.beatLength + 0.05 * (AudioEngine.beatLength - (AudioEngine.beatLength - timeSinceLastOffset));
                    else
                        AudioEngine.beatLength = 0.95 * AudioEngine.beatLength + 0.05 * (AudioEngine.beatLength + timeSinceLastOffset);
                }
            }

            // Without beatSync, each tap also moves the offset to this tap's time.
            if (!AudioEngine.beatSync)
                AudioEngine.beatOffset = AudioEngine.Time;

            lastBeat = AudioEngine.Time;
        }

        /// <summary>
        /// Fills the clipboard with clones, reusing the list after the first copy. Later edits to
        /// the originals do not reach the clipboard.
        /// </summary>
        internal void CopySelection()
        {
            if (copyingObjects == null)
                copyingObjects = new List<HitObject>();
            else
                copyingObjects.Clear();

            foreach (HitObject h in selectedObjects)
            {
                HitObject hc = h.Clone(HitObjectManager);
                copyingObjects.Add(hc);
            }
        }

        internal void CutSelection()
        {
            // With nothing selected, no undo step is pushed.
            if (selectedObjects.Count == 0) return;

            UndoPush();
            CopySelection();
            HitObjectManager.Remove(selectedObjects.ToArray());
            selectedObjects.Clear();
            HitObjectManager.Sort(true);
        }

        /// <summary>
        /// Pastes the clipboard so its earliest object starts at the current time, snapped when
        /// beatSync is on. Example: clipboard starts 1000 and 1500 with the time at 4000 give an
        /// offset of 3000, so objects land at 4000 and 4500. Each object is cloned again so the
        /// clipboard can be pasted repeatedly. Every pasted object ends up selected.
        /// </summary>
        internal void PasteSelection()
        {
            if (copyingObjects == null) return;

            UndoPush();
            SelectNone();

            // Sorting puts the earliest object first so it can serve as the anchor for the offset.
            copyingObjects.Sort(delegate(HitObject h1, HitObject h2) { return h1.StartTime.CompareTo(h2.StartTime); });

            int offset = 0;
            if (copyingObjects.Count > 0) 
                offset = (AudioEngine.beatSync ? beatSnapValue(AudioEngine.Time) : AudioEngine.Time) - copyingObjects[0].StartTime;

            foreach (HitObject h1 in copyingObjects)
            {
                HitObject h = h1.Clone(HitObjectManager);
                h.ModifyTime(h.StartTime + offset);
                HitObjectManager.hitObjects.RemoveAll(o => o.StartTime == h.StartTime);  //Remove any object which would have been overwritten (not the best place for this..)
                HitObjectManager.Add(h, false);
                Select(h);
            }

            HitObjectManager.Sort(true);
        }

        /// <summary>
        /// Mirrors the selection in time within its span, reverses the new-combo flags and reverses
        /// slider paths. Example: objects 1000–1200 and 2000–2500 span 1000 to 2500. The first
        /// moves to 1000 + (2500 − 1200) = 2300 and the second to 1000.
        /// </summary>
        internal void ReverseSelection()
        {
            if (selectedObjects.Count < 1) return;

            selectedObjects.Sort();
            ChangeManager.BeginAction(ChangeType.HitObject, ActionType.HitObject_Reverse, selectedObjects);

            //Work out time extents
            int latestEndTime = selectedObjects[0].EndTime, firstStartTime = selectedObjects[0].StartTime;
            // Combo flags are saved before any object moves, since the loop below reassigns them
            // in reverse order.
            bool[] oldCombos = new bool[selectedObjects.Count];

            for (int i = 0; i < selectedObjects.Count; i++)
            {
                oldCombos[i] = (selectedObjects[i].Type & HitObjectType.NewCombo) > 0;
                
                if (selectedObjects[i].EndTime > latestEndTime)
                    latestEndTime = selectedObjects[i].EndTime;

                if (selectedObjects[i].StartTime < firstStartTime)
                    firstStartTime = selectedObjects[i].StartTime;

            }

            int oldIndex = 1;
            foreach (HitObject h in selectedObjects)
            {
                // The object at position i takes the flag that belonged to position count − 1 − i.
                h.NewCombo = oldCombos[selectedObjects.Count - oldIndex];
                oldIndex++;

                h.ModifyTime(firstStartTime + (latestEndTime - h.EndTime));

                if ((h.Type & HitObjectType.Slider) > 0)
                {
                    Slider s = ((Slider)h);
                    List<Vector2> newCurvePoints = new List<Vector2>();
                    // A copy of the points is reversed so the slider's own list is replaced in one
                    // assignment rather than changed in place.
                    newCurvePoints.AddRange(s.sliderCurvePoints);
                    Vector2 lastPos = h.Position2;

                    h.ModifyPosition(lastPos); //Move the slider so it starts at its old end
                    
                    newCurvePoints.Reverse(); //Reverse the order of the curvepoints
                    newCurvePoints[0] = lastPos; //Fix up the first curvepoint
                    s.sliderCurvePoints = newCurvePoints; //Set curvepoints so it gets updated
                    ((Slider)h).ForceUpdate();
                }
            }

            HitObjectManager.Sort(true);
            finishRecord();
        }

        /// <summary>
        /// Duplicates the selection one beat after its latest end, keeping each object's spacing
        /// from the first start. Example: a selection over 1000–2000 with a 500 ms beat starts the
        /// copy at snap(2500), so an object at 1500 lands at 3000. The clones then replace the
        /// selection.
        /// </summary>
        internal void CloneSelection()
        {
            if (selectedObjects.Count < 1) return;
            UndoPush();
            List<HitObject> workingSelection = new List<HitObject>();

            int latestEndTime = selectedObjects[0].EndTime, firstStartTime = selectedObjects[0].StartTime;
            for (int i = 0; i < selectedObjects.Count; i++)
            {
                if (selectedObjects[i].EndTime > latestEndTime)
                    latestEndTime = selectedObjects[i].EndTime;

                if (selectedObjects[i].StartTime < firstStartTime)
                    firstStartTime = selectedObjects[i].StartTime;
            }

            // The target start is snapped so the copy lines up with the beat divisor.
            latestEndTime = beatSnapValue(latestEndTime + AudioEngine.beatLength);
           
            foreach (HitObject h in selectedObjects)
            {
                HitObject c = h.Clone(HitObjectManager);
                c.ModifyTime(latestEndTime + (h.StartTime - firstStartTime));

                workingSelection.Add(c);
                HitObjectManager.Add(c, false);
            }

            SelectNone();
            selectedObjects = workingSelection;
            DoSelection();
            // This re-sort passes false, where cut and paste pass true.
            HitObjectManager.Sort(false);
        }

        /// <summary>
        /// Deletion is recorded through ChangeManager before the objects are removed.
        /// </summary>
        internal void DeleteSelection()
        {
            if (selectedObjects.Count == 0) return;

            ChangeManager.BeginAction(ChangeType.HitObject, ActionType.HitObject_Remove, selectedObjects);
            HitObjectManager.Remove(selectedObjects.ToArray());
            selectedObjects.Clear();
            finishRecord();
        }

        internal void SelectAll()
        {
            SelectNone();
            // Switching to the Select tool also clears the selection and ends any placement before
            // every object is added.
            ChangeComposeTool(ComposeTools.Select);

            selectedObjects.AddRange(HitObjectManager.hitObjects);
            DoSelection();
        }

        /// <summary>
        /// Marks each selected object and sets selectionChanged.
        /// </summary>
        void DoSelection()
        {
            foreach (HitObject h in selectedObjects)
                h.Selected = true;
            selectionChanged = true;
        }

        /// <summary>
        /// Mirrors the selection left-to-right: x becomes GamefieldDefaultWidth − x and y is kept.
        /// Sliders mirror every curve point and move both the start circle and Position, then
        /// ForceUpdate rebuilds the path. Times are untouched.
        /// </summary>
        internal void FlipSelectionHorizontal()
        {
            if (selectedObjects.Count == 0) return;
            UndoPush();

            foreach (HitObject h in selectedObjects)
            {
                if ((h.Type & HitObjectType.Slider) > 0)
                {
                    Slider s = ((Slider)h);
                    for (int i = 0; i < s.sliderCurvePoints.Count; i++)
                    {
                        s.sliderCurvePoints[i] = new Vector2(GameBase.GamefieldDefaultWidth - s.sliderCurvePoints[i].X, s.sliderCurvePoints[i].Y);
                    }
                    s.sliderStartCircle.ModifyPosition(new Vector2(GameBase.GamefieldDefaultWidth - h.Position.X, h.Position.Y));
                    s.Position = new Vector2(GameBase.GamefieldDefaultWidth - h.Position.X, h.Position.Y);
                    s.ForceUpdate();
                }
                else    
                    h.ModifyPosition(new Vector2(GameBase.GamefieldDefaultWidth - h.Position.X, h.Position.Y)); //Invert it in place by subtracting from the gamefield width
            }
        }

        /// <summary>
        /// Turns the selection a quarter turn about the gamefield centre: (x, y) goes to (cx + (y −
        /// cy), cy − (x − cx)). Example: a point 10 right of centre moves to 10 above it, since
        /// screen y grows downward. The selection is backed up before any position changes.
        /// </summary>
        internal void RotateSelectionAnticlockwise()
        {
            if (selectedObjects.Count == 0) return;
            ChangeManager.BeginAction(ChangeType.HitObject, ActionType.Rotate, Modifier.TimingLevel, null);
            ChangeManager.BackupData(selectedObjects, false);

            Vector2 center = new Vector2(GameBase.GamefieldDefaultWidth / 2, GameBase.GamefieldDefaultHeight / 2);

            foreach (HitObject h in selectedObjects)
            {
                Vector2 rot = new Vector2(h.Position.Y - center.Y + center.X, -(h.Position.X - center.X) + center.Y);
                if ((h.Type & HitObjectType.Slider) > 0)
                {
                    Slider s = ((Slider)h);
                    for (int i = 0; i < s.sliderCurvePoints.Count; i++)
                    {
                        // Curve points take the same formula so the slider's shape turns with its
                        // start.
                        s.sliderCurvePoints[i] = new Vector2(s.sliderCurvePoints[i].Y - center.Y + center.X, -(s.sliderCurvePoints[i].X - center.X) + center.Y);
                    }
                    s.sliderStartCircle.ModifyPosition(rot);
                    s.Position = rot;
                    s.ForceUpdate();
                }
                else
                    h.ModifyPosition(rot);
            }
            finishRecord();
        }

        /// <summary>
        /// Opposite quarter turn: (x, y) goes to (cx − (y − cy), cy + (x − cx)). Example: a point
        /// 10 right of centre moves to 10 below it.
        /// </summary>
        internal void RotateSelectionClockwise()
        {
            if (selectedObjects.Count == 0) return;
            ChangeManager.BeginAction(ChangeType.HitObject, ActionType.Rotate, Modifier.DifficultyLevel, null);
            ChangeManager.BackupData(selectedObjects, false);

            Vector2 center = new Vector2(GameBase.GamefieldDefaultWidth / 2, GameBase.GamefieldDefaultHeight / 2);

            foreach (HitObject h in selectedObjects)
            {
                Vector2 rot = new Vector2(-(h.Position.Y - center.Y) + center.X, (h.Position.X - center.X) + center.Y);
                if ((h.Type & HitObjectType.Slider) > 0)
                {
                    Slider s = ((Slider)h);
                    for (int i = 0; i < s.sliderCurvePoints.Count; i++)
                    {
                        s.sliderCurvePoints[i] = new Vector2(-(s.sliderCurvePoints[i].Y - center.Y) + center.X, (s.sliderCurvePoints[i].X - center.X) + center.Y);
                    }
                    s.sliderStartCircle.ModifyPosition(rot);
                    s.Position = rot;
                    s.ForceUpdate();
                }
                else
                    h.ModifyPosition(rot);
            }
            finishRecord();
        }

        #endregion

        internal void ToggleHelp()
        {
            // Help exists only in the Compose menu; elsewhere the toggle does nothing.
            if (CurrentMenu != Menus.Compose) return;

            if (!HelpDisplayed)
                helpScreens[(int)CurrentMenu].FadeIn(100);
            else
                uiManager.GetTagged(Menus.Help).ForEach(p => p.FadeOut(100)); //Hide EVERY help screen, not just the active one (in case you changed menu while help is opening/closing)

            HelpDisplayed = !HelpDisplayed;
        }
        /// <summary>
        /// Changes the current menu
        /// </summary>
        /// <param name="menu">The new menu</param>
        internal void LoadMenu(Menus menu) 
        {
            // Help is closed first so no help screen remains when the menu changes.
            if (HelpDisplayed) ToggleHelp();

            if (AudioEngine.TimingPoints.Count == 0 && menu != Menus.Timing) //Forbid not having any BPM points
            {
                MessageBox.Show("Please time the song first!  This is imperative to creating a good beatmap.  Read the guide on the site if you don't understand timing, or ask in the Beatmap Help forum.", "denied", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Choosing the menu already open is a no-op, which comes after the timing check so
            // that check still applies.
            if (menu == CurrentMenu)
                return;

            SliderPlacementEnd();
            SpinnerPlacementEnd();

            // Outgoing controls fade over 300 ms while sliding 40 px up; incoming ones fade in
            // while sliding down from 40 px above over 400 ms.
            uiManager.GetTagged(CurrentMenu).ForEach(p =>
                {
                    p.FadeOut(300);
                    p.MoveTo(p.StartPosition + new Vector2(0, -40), 400);
                });

            CurrentMenu = menu;

            uiManager.GetTagged(CurrentMenu).ForEach(p =>
                {
                    p.FadeIn(300);
                    p.Transformations.Add(new Transformation(p.StartPosition + new Vector2(0, -40), p.StartPosition, GameBase.Time, GameBase.Time + 400));
                });

            topmenuSelection.MoveTo(new Vector2((int)CurrentMenu * 100 - 100, 0), 500); //-100 because the first menu button is Null

            LoadLeftControls();
            LoadRightControls();

            // Per-menu layout: Compose and Timing use the default gamefield width, with Timing
            // using a narrower, less zoomed timeline. Design shrinks the gamefield to 400 and
            // makes the background opaque.
            switch (menu)
            {
                case Menus.Compose:
                    GameBase.ResizeGamefield(GameBase.GamefieldDefaultWidth);
                    TimelineTickHeight = 8;
                    TimelineWidth = 420;
                    TimelineMagnification = 1;
                    beatDivisorSlider.Visible = true;
                    EventManager.backgroundTexture.CurrentColour = new Color(0, 0, 0, 120);
                    break;
                case Menus.Timing:
                    GameBase.ResizeGamefield(GameBase.GamefieldDefaultWidth);
                    SelectNone();
                    TimelineTickHeight = 5;
                    TimelineWidth = 200;
                    TimelineMagnification = 0.4f;
                    beatDivisorSlider.Visible = false;
                    EventManager.backgroundTexture.CurrentColour = new Color(0, 0, 0, 120);
                    break;
                case Menus.Design:
                    GameBase.ResizeGamefield(400);
                    SelectNone();
                    TimelineTickHeight = 5;
                    TimelineWidth = 420;
                    TimelineMagnification = 1;
                    beatDivisorSlider.Visible = false;
                    EventManager.backgroundTexture.CurrentColour = new Color(0, 0, 0, 255);
                    break;
                default:
                    break;
            }
            GameBase.EditorControl.MenuChanged(menu);
        }

        /// <summary>
        /// Updates the left control set depending on which options are available in a given menu
        /// </summary>
        void LoadLeftControls()
        {
            // The previous left set fades out. Compose then re-applies the current tool, which
            // also clears the selection.
            uiManager.GetTagged(CurrentLeftControlset).ForEach(p => p.FadeOut(300));

            switch (CurrentMenu)
            {
                case Menus.Compose:
                    ChangeComposeTool(CurrentComposeTool);
                    CurrentLeftControlset = LeftControlset.ComposeTools;
                    break;
                default:
                    CurrentLeftControlset = LeftControlset.None;
                    break;
            }
        }

        /// <summary>
        /// Updates the right control set depending on which options are available in a given menu
        /// </summary>
        void LoadRightControls()
        {
            // Compose shows whistle, finish and new combo, Design shows grid snap, and other menus
            // hide them all.
            switch (CurrentMenu)
            {
                case Menus.Compose:
                    ShowSoundAddition(SoundAdditions.Whistle | SoundAdditions.Finish | SoundAdditions.NewCombo);
                    break;
                case Menus.Design:
                    ShowSoundAddition(SoundAdditions.GridSnap);
                    break;
                default:
                    ShowSoundAddition(SoundAdditions.None);
                    break;
            }
        }

        /// <summary>
        /// Represents a tool in the compose editor state
        /// </summary>
        enum ComposeTools
        {
            /// <summary>
            /// Declaration order gives the indices matched against composeToolSprites.
            /// </summary>
            Select,
            Normal,
            Slider,
            Spinner,
            Finisher,
            TimelineZoom
        }

        /// <summary>
        /// Returns the tip at the stored index and stores the next one, wrapping at the end.
        /// Example: with 5 tips and a stored 4, tip 4 is returned and 0 is stored.
        /// </summary>
        static string GetTip()
        {
            int t = ConfigManager.sEditorTip;
            ConfigManager.sEditorTip = (t + 1) % Constants.General.EditorTips.Length;
            return Constants.General.EditorTips[t];
        }
    }
}
