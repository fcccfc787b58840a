/*
 * The part of the editor that its screens call and do not hold: the open editor (Instance), its hit
 * objects and events, the compose mode that outside tools read the selection through, loading,
 * saving, undo and redo, the mouse handlers that place, select and move objects, placing and ending
 * sliders and spinners, timing points, and leaving the editor. Undo keeps UndoState steps; every
 * step pushed, undone or redone counts as a change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Forms.Editor;
using osu.Graphics.Notifications;
using osu.Input;
using osu.Graphics.Sprites;
using osu.GameModes.Edit.Extensions;
using osu.GameModes.Edit.Modes;
using osu.GameModes.Edit.Records;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using RetroGecko.PluginSdk.Editor;

namespace osu.GameModes.Edit
{
    internal partial class Editor : DrawableGameComponent
    {
        /// <summary>
        /// The editor on screen, or null.
        /// </summary>
        internal static Editor Instance => GameBase.RunningGameMode as Editor;

        internal HitObjectManager hitObjectManager;
        internal EventManager eventManager;
        private EditorModeCompose compose;
        internal EditorModeCompose Compose => compose ?? (compose = new EditorModeCompose(this));
        internal static int beatSnapDivisor = 4;

        /// <summary>
        /// The colours of the compose screen's grid lines and of its middle lines.
        /// </summary>
        static Microsoft.Xna.Framework.Graphics.Color gridColour1, gridColour2;

        /// <summary>
        /// Takes the grid line colours of the settings into the grid the compose screen draws.
        /// </summary>
        internal static void UpdateGridColors()
        {
            System.Drawing.Color c1 = osu.Configuration.ConfigManager.sGridLineColor1, c2 = osu.Configuration.ConfigManager.sGridLineColor2;
            gridColour1 = new Microsoft.Xna.Framework.Graphics.Color(c1.R, c1.G, c1.B, c1.A);
            gridColour2 = new Microsoft.Xna.Framework.Graphics.Color(c2.R, c2.G, c2.B, c2.A);
        }

        /// <summary>
        /// Whether the beatmap has changes that are not saved.
        /// </summary>
        internal bool Dirty;

        List<UndoState> HistoryBackward = new List<UndoState>();
        Stack<UndoState> HistoryForward = new Stack<UndoState>();

        /// <summary>
        /// The hit objects of the editor on screen.
        /// </summary>
        internal static HitObjectManager HitObjectManager
        {
            get { return Instance?.hitObjectManager; }
            set { Instance.hitObjectManager = value; }
        }

        internal List<HitObject> SelectedObjects => selectedObjects;
        internal HitObject HoveredObject => hoveredObject;
        internal Slider SliderPlacementCircle => sliderPlacementCircle;

        /// <summary>
        /// The undo step taken when a drag began; it is kept once the drag changes something.
        /// </summary>
        private UndoState dragUndo;

        /// <summary>
        /// What the last press took hold of, for the drag that follows it.
        /// </summary>
        private DragCapture clickCapture;

        /// <summary>
        /// Reads the current beatmap into the editor. A reload of the open beatmap can be undone.
        /// </summary>
        internal void LoadFile(bool reload = true)
        {
            if (reload)
                UndoPush();
            else
            {
                HistoryBackward.Clear();
                HistoryForward.Clear();
                EditorExtensions.Initialize();
            }
            SelectNone();
            hitObjectManager.Beatmap = BeatmapManager.Current;
            hitObjectManager.LoadFile();
            eventManager = hitObjectManager.eventManager;
            ChangeManager.RefreshManagers();
            ChangeManager.HistoryClear();
            HitObjectManager.Bookmarks = new List<int>();
            foreach (string line in File.ReadAllLines(BeatmapManager.Current.FilenameFull))
                if (line.StartsWith(@"Bookmarks:"))
                    foreach (string time in line.Substring(10).Split(','))
                        if (int.TryParse(time.Trim(), out int bookmark))
                            HitObjectManager.Bookmarks.Add(bookmark);
            Dirty = reload;
            EditorExtensions.FireEvent(EditorEvent.MapLoaded);
        }

        /// <summary>
        /// Writes the beatmap's file with the editor's hit objects, timing, background, breaks and bookmarks in place of its own.
        /// </summary>
        internal void SaveFile()
        {
            removeMouseCircle();
            hitObjectManager.SaveFile(false, false, false);
            Dirty = false;
            EditorExtensions.FireEvent(EditorEvent.MapSaved);
        }

        /// <summary>
        /// Keeps the state before a change, so that Undo can bring it back.
        /// </summary>
        internal void UndoPush()
        {
            removeMouseCircle();
            HistoryBackward.Add(new UndoState(this));
            HistoryForward.Clear();
            changed();
        }

        internal void Undo()
        {
            if (HistoryBackward.Count == 0)
                return;
            removeMouseCircle();
            if (undoRecord())
                return;
            HistoryForward.Push(new UndoState(this));
            UndoState state = HistoryBackward[HistoryBackward.Count - 1];
            HistoryBackward.RemoveAt(HistoryBackward.Count - 1);
            state.Restore(this);
            changed();
        }

        internal void Redo()
        {
            if (HistoryForward.Count == 0)
                return;
            removeMouseCircle();
            if (redoRecord())
                return;
            HistoryBackward.Add(new UndoState(this));
            HistoryForward.Pop().Restore(this);
            changed();
        }

        /// <summary>
        /// The circle that follows the cursor is no part of the beatmap: it leaves before the beatmap is kept.
        /// </summary>
        private void removeMouseCircle()
        {
            if (mouseCircle == null)
                return;
            hitObjectManager.Remove(mouseCircle, false);
            mouseCircle = null;
        }

        private void changed()
        {
            Dirty = true;
            EditorExtensions.FireEvent(EditorEvent.Changed);
        }

        /// <summary>
        /// The editor's screens, picked from its top menu or F1-F3.
        /// </summary>
        internal enum Menus
        {
            Compose,
            Design,
            Timing,
            Help
        }

        /// <summary>
        /// The toggles at the right of the compose screen; each is a bit, so that a screen can show several.
        /// </summary>
        [Flags]
        internal enum SoundAdditions
        {
            None = 0,
            NewCombo = 1,
            Whistle = 2,
            Finish = 4,
            GridSnap = 8,
            DistSnap = 16
        }

        /// <summary>
        /// The four beat lamps of the timing screen.
        /// </summary>
        enum Beats
        {
            Beat0,
            Beat1,
            Beat2,
            Beat3
        }

        /// <summary>
        /// The set of controls on the left of the screen.
        /// </summary>
        enum LeftControlset
        {
            None,
            ComposeTools
        }

        /// <summary>
        /// What a drag that began with the mouse held moves.
        /// </summary>
        enum DragCapture
        {
            None,
            Gamefield,
            Timeline,
            Seekbar,
            SeekbarFollow
        }

        internal void SelectSingle(HitObject h)
        {
            SelectNone();
            Select(h);
        }

        internal void HistoryClear()
        {
            HistoryBackward.Clear();
            HistoryForward.Clear();
        }

        /// <summary>
        /// The current time, snapped to the beat divisor.
        /// </summary>
        int GetCurrentSnappedTime()
        {
            return beatSnapValue(AudioEngine.Time);
        }

        /// <summary>
        /// Lays out the sliders again after a change of timing.
        /// </summary>
        internal void RecalculateSliders()
        {
            hitObjectManager.UpdateSliders();
        }

        internal void ChangeSliderCurve(CurveTypes type)
        {
            SliderCurveType = type;
            GameBase.EditorControl.SliderCurveTypeChanged(type);
        }

        /// <summary>
        /// A press of a mouse button. On the seekbar it seeks; on the timeline it picks the object there;
        /// on the play field the compose tool acts: select (and begin a move), place a circle, begin a
        /// slider or add a point to the one being placed, begin or end a spinner. The right button ends a
        /// placement.
        /// </summary>
        void Game1_OnClick(object sender, EventArgs e)
        {
            Vector2 cursor = InputManager.CursorPosition;
            bool right = MouseManager.MouseRight == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
            finishRecord(IsDragModified);
            IsDragModified = false;
            dragUndo = null;
            clickCapture = DragCapture.None;

            if (seekbarRectangle.Contains(InputManager.CursorPoint))
            {
                DragCaptured = clickCapture = DragCapture.SeekbarFollow;
                return;
            }

            if (CurrentMenu != Menus.Compose)
                return;

            if (InTimeline)
            {
                DragCaptured = clickCapture = DragCapture.Timeline;
                if (hoveredObject != null)
                {
                    if (!hoveredObject.Selected)
                    {
                        if (!controlPressed)
                            SelectNone();
                        Select(hoveredObject);
                    }
                    dragStartTimeOffset = TimelinePosToTime(InputManager.CursorPoint.X) - hoveredObject.StartTime;
                    dragUndo = new UndoState(this);
                }
                return;
            }

            if (!InGamefield)
                return;

            if (right)
            {
                if (sliderPlacementCircle != null)
                    SliderPlacementEnd();
                else if (spinnerPlacementCircle != null)
                    SpinnerPlacementEnd();
                return;
            }

            DragCaptured = clickCapture = DragCapture.Gamefield;
            Vector2 snapped = new Vector2(snapX, snapY);

            switch (CurrentComposeTool)
            {
                case ComposeTools.Select:
                    if (hoveredObject != null)
                    {
                        if (!hoveredObject.Selected)
                        {
                            if (!controlPressed)
                                SelectNone();
                            Select(hoveredObject);
                        }
                        dragStartPosOffset = GameBase.DisplayToGamefield(cursor) - hoveredObject.Position;
                        ChangeManager.BeginAction(ChangeType.HitObject, ActionType.Move, Modifier.WithObjects, null);
                        ChangeManager.BackupData(selectedObjects, false);
                    }
                    else if (!controlPressed && selectedSliderIndex < 0)
                        SelectNone();
                    // A drag of a selected slider's point past its head changes its curve, which a move does not keep.
                    if (selectedSliderIndex > 0)
                        dragUndo = new UndoState(this);
                    break;
                case ComposeTools.Normal:
                    if (mouseCircle == null)
                        break;
                    HitObject circle = mouseCircle;
                    removeMouseCircle();
                    circle.IsHit = false;
                    circle.Sounded = false;
                    circle.ModifyTime(GetCurrentSnappedTime());
                    HitObjectManager.Add(circle, true, true);
                    recordAdd(circle);
                    break;
                case ComposeTools.Slider:
                    if (sliderPlacementCircle == null)
                    {
                        if (mouseCircle != null)
                        {
                            HitObjectManager.Remove(mouseCircle, false);
                            mouseCircle = null;
                        }
                        sliderPlacementCircle = HitObjectManager.HitFactory.CreateSlider(snapped, GetCurrentSnappedTime(), soundAdditionStatus[SoundAdditions.NewCombo],
                            soundAdditionSoundType, SliderCurveType, 1, 0, new List<Vector2> { snapped, snapped }, null, 0);
                        HitObjectManager.Add(sliderPlacementCircle, true, true);
                        recordAdd(sliderPlacementCircle);
                    }
                    else
                        sliderPlacementCircle.sliderCurvePoints.Add(snapped);
                    break;
                case ComposeTools.Spinner:
                    if (spinnerPlacementCircle == null)
                    {
                        if (mouseCircle != null)
                        {
                            HitObjectManager.Remove(mouseCircle, false);
                            mouseCircle = null;
                        }
                        int time = GetCurrentSnappedTime();
                        spinnerPlacementCircle = HitObjectManager.HitFactory.CreateSpinner(time, time + (int)AudioEngine.beatLength, soundAdditionSoundType);
                        HitObjectManager.Add(spinnerPlacementCircle, true, true);
                        recordAdd(spinnerPlacementCircle);
                    }
                    else
                        SpinnerPlacementEnd();
                    break;
            }
        }

        /// <summary>
        /// A second click ends the slider being placed.
        /// </summary>
        void Game1_OnDoubleClick(object sender, EventArgs e)
        {
            SliderPlacementEnd();
        }

        /// <summary>
        /// The drag goes on with what the press took hold of.
        /// </summary>
        bool Game1_OnDrag(object sender, EventArgs e)
        {
            if (!IsDragging)
                DragCaptured = clickCapture;
            IsDragging = true;
            return false;
        }

        /// <summary>
        /// A drag that moved objects in time or place becomes one undo step.
        /// </summary>
        void Game1_OnEndDrag(object sender, EventArgs e)
        {
            IsDragging = false;
            finishRecord(IsDragModified);
            if (IsDragModified)
            {
                if (dragUndo != null)
                {
                    HistoryBackward.Add(dragUndo);
                    HistoryForward.Clear();
                    changed();
                }
                HitObjectManager.Sort(true);
                sliderUpdatePending = true;
            }
            dragUndo = null;
            IsDragModified = false;
            DragCaptured = DragCapture.None;
        }

        /// <summary>
        /// Holding the button on a repeating control (the seek arrows) clicks it again.
        /// </summary>
        void GameBase_OnClickRepeat(object sender, EventArgs e)
        {
            pSprite hovered = uiManager.CurrentHoverSprite;
            if (hovered != null && hovered.IsClickRepeatable)
                hovered.Click();
        }

        /// <summary>
        /// Ends the slider being placed; one that has no length is dropped.
        /// </summary>
        void SliderPlacementEnd()
        {
            if (sliderPlacementCircle == null)
                return;
            Slider s = sliderPlacementCircle;
            sliderPlacementCircle = null;
            if (s.sliderLength <= 0 || s.sliderCurvePoints.Count < 2)
                HitObjectManager.Remove(s, true);
            else
            {
                s.IsHit = false;
                HitObjectManager.Sort(true);
            }
        }

        /// <summary>
        /// Ends the spinner being placed at its current end; one that ends before it begins is dropped.
        /// </summary>
        void SpinnerPlacementEnd()
        {
            if (spinnerPlacementCircle == null)
                return;
            Spinner s = spinnerPlacementCircle;
            spinnerPlacementCircle = null;
            if (s.EndTime <= s.StartTime)
                HitObjectManager.Remove(s, true);
            else
                HitObjectManager.Sort(true);
        }

        /// <summary>
        /// Adds a timing section at the current time with the tapped beat length (or that of the section in force).
        /// </summary>
        internal void TimingAdd()
        {
            double length = AudioEngine.beatLength > 0 ? AudioEngine.beatLength : AudioEngine.beatLengthAt(AudioEngine.Time);
            ControlPoint point = new ControlPoint(AudioEngine.Time, length > 0 ? length : 500, (int)AudioEngine.timeSignature, AudioEngine.CurrentSampleSet, 0, 100, true, false);
            ChangeManager.BeginAction(ChangeType.Timing, ActionType.Add, point);
            AudioEngine.TimingPoints.Add(point);
            finishRecord();
            AudioEngine.TimingPoints.Sort((a, b) => a.offset.CompareTo(b.offset));
            HitObjectManager.UpdateSliders();
            changed();
        }

        /// <summary>
        /// Removes the timing section in force.
        /// </summary>
        internal void TimingDelete()
        {
            int active = AudioEngine.activeTimingPoint;
            if (active < 0)
                return;
            ChangeManager.BeginAction(ChangeType.Timing, ActionType.Remove, AudioEngine.TimingPoints[active]);
            AudioEngine.TimingPoints.RemoveAt(active);
            finishRecord();
            HitObjectManager.UpdateSliders();
            changed();
        }

        /// <summary>
        /// Forgets the tapped beat, so tapping starts afresh: the song is untimed until the timing points time it again.
        /// </summary>
        internal void TimingReset()
        {
            AudioEngine.beatSync = false;
            AudioEngine.beatLength = 0;
            lastBeat = 0;
        }

        /// <summary>
        /// Saves, then sends the beatmap's set to the beatmap server through the submission window.
        /// </summary>
        internal void Submit()
        {
            SaveFile();
            GameBase.MenuActive = true;
            using (BeatmapSubmissionSystem submission = new BeatmapSubmissionSystem())
                submission.ShowDialog(GameBase.Form);
            GameBase.MenuActive = false;
        }

        /// <summary>
        /// The song setup: the beatmap's metadata and difficulty, changed in place.
        /// </summary>
        internal void ShowSongSetup()
        {
            GameBase.MenuActive = true;
            using (Form form = new Form { Text = @"Song Setup", Width = 400, Height = 500 })
            {
                form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = new SongSetup(BeatmapManager.Current) });
                form.ShowDialog(GameBase.Form);
            }
            GameBase.MenuActive = false;
            HitObjectManager.UpdateStaticVars(true);
            changed();
        }

        /// <summary>
        /// The beatmap's metadata and difficulty as properties, which the song setup's grid shows (the beatmap keeps them in fields).
        /// </summary>
        private class SongSetup
        {
            private readonly Beatmap b;
            internal SongSetup(Beatmap beatmap) => b = beatmap;
            public string Artist { get => b.Artist; set => b.Artist = value; }
            public string Title { get => b.Title; set => b.Title = value; }
            public string Creator { get => b.Creator; set => b.Creator = value; }
            public string Version { get => b.Version; set => b.Version = value; }
            public string Source { get => b.Source; set => b.Source = value; }
            public string Tags { get => b.Tags; set => b.Tags = value; }
            public float HPDrainRate { get => b.DifficultyHpDrainRate; set => b.DifficultyHpDrainRate = value; }
            public float CircleSize { get => b.DifficultyCircleSize; set => b.DifficultyCircleSize = value; }
            public float OverallDifficulty { get => b.DifficultyOverall; set => b.DifficultyOverall = value; }
            public float ApproachRate { get => b.DifficultyApproachRate; set => b.DifficultyApproachRate = value; }
        }

        /// <summary>
        /// Leaves the editor for the beatmap list to open another.
        /// </summary>
        internal void Open()
        {
            Exit();
        }

        /// <summary>
        /// Leaves the editor for the editor's beatmap list, offering to save unsaved changes first.
        /// </summary>
        internal void Exit()
        {
            if (Dirty)
            {
                switch (MessageBox.Show(@"Save changes before leaving the editor?", @"osu!", MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question))
                {
                    case DialogResult.Yes:
                        SaveFile();
                        break;
                    case DialogResult.Cancel:
                        return;
                }
            }
            GameBase.ChangeMode(OsuModes.SelectEdit);
        }
    }
}
