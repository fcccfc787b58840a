/*
 * Manages mania notes. It collects notes from rows, sliders and spinners into one list, recording
 * the earliest start, the latest end, the longest duration and per-type counts. It maps logical
 * columns to displayed columns for the Random and Mirror mods and for the special style, and it
 * sets hit windows from overall difficulty and mods. ReCalculate turns control points into speed
 * segments and gives notes, barlines and warning sprites MovementY transformations so they scroll
 * past the hit position. Each frame, UpdateHitObjectsMinimal narrows the list to a window around
 * audio time, and UpdateHitObjects reads column key states to press, hold, release or miss those
 * notes through Hit and HitStart, then plays key sounds and tallies short key presses. LoadStage
 * allocates the per-column arrays, and PostProcessing fills speedChanges, which FreezeNote and
 * UnfreezeNote also read.
 */
using System;
using System.Collections.Generic;
using osu.GameModes.Play;
using osu.Graphics.Primitives;
using osu.Graphics.Skinning;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using osu.GameModes.Play.Rulesets;
using osu.Graphics.Sprites;
using osu.Configuration;
using osu.GameplayElements.HitObjects.Mania;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Scoring;
using osu_common;
using osu.GameModes.Play.Rulesets.Mania;
using System.Linq;
using osu.Audio;
using System.ExtensionMethods;
using Fields = osu.Graphics.Sprites.FieldTypes;
using Origins = osu.Graphics.Sprites.OriginTypes;
using Clocks = osu.Graphics.Sprites.ClockTypes;

namespace osu.GameplayElements
{
    internal sealed partial class HitObjectManagerMania : HitObjectManager
    {
        /// <summary>
        /// AddCounter increments CountNormal or CountLong; notes of any other type go into neither.
        /// PostProcessing sets CountTotal to their sum.
        /// </summary>
        internal int CountNormal;
        internal int CountLong;
        internal int CountTotal;

        /// <summary>
        /// Holds the barline and warning sprites built by ReCalculate, so the next ReCalculate can
        /// clear their transformations before rebuilding them.
        /// </summary>
        protected List<osu.Graphics.Sprites.pSprite> barLines;
        /// <summary>
        /// speedChanges lists segments sorted by offset in which consecutive entries differ in beat
        /// length, ending in a sentinel at positive infinity. timingChanges holds only the
        /// non-inherited points and drives barline spacing.
        /// </summary>
        private List<ControlPoint> speedChanges;
        private List<ControlPoint> timingChanges;
        /// <summary>
        /// Set in PostProcessing when the current score has the Perfect mod; Hit then turns any
        /// judgement below Hit320 into Miss.
        /// </summary>
        private bool perfectMod;

        /// <summary>
        /// For each column, the cached note whose sound plays on a key press that no note consumed.
        /// It is reset to null whenever a note takes a press, so the next free press looks it up
        /// again.
        /// </summary>
        private osu.GameplayElements.HitObjects.Mania.HitCircleMania[] nextSound;
        /// <summary>
        /// A permutation of column indices built in LoadStage and read by GetPhysicalColumn under
        /// the Random mod.
        /// </summary>
        private int[] randomIndex;
        /// <summary>
        /// For each column, the audio time of the last key press; it is compared with the release
        /// time to measure how long the key was held.
        /// </summary>
        private int[] releaseTime;

        /// <summary>
        /// Weighted tally of short key holds: 2 for a hold under 20 ms and 1 for a hold under 38
        /// ms.
        /// </summary>
        internal int PressHaxCount;

        /// <summary>
        /// Counts holds shorter than 100 ms and serves as the denominator in get_PressHax.
        /// </summary>
        private int pressHaxChecked;

        /// <summary>
        /// AddManiaNote sets this to the note with the greatest EndTime. The comparison there is
        /// strict, so among equal end times the first note added keeps the place.
        /// </summary>
        private osu.GameplayElements.HitObjects.HitObject latestHitObject; // the last "object" of the beatmap

        /// <summary>
        /// When false, ReCalculate returns at once and no scrolling transformations or barlines are
        /// built.
        /// </summary>
        private readonly bool withSpriteManager;

        /// <summary>
        /// Default windows in milliseconds; updateDifficulty replaces them, together with the
        /// base-class windows, once a beatmap is present.
        /// </summary>
        internal int hitWindowEarly = 178;
        internal int HitWindow300g = 20;
        internal int HitWindow200 = 60;

        /// <summary>
        /// These start at the opposite extremes so the first note added overwrites all three.
        /// LongestTime is the largest EndTime minus StartTime.
        /// </summary>
        internal int FirstNoteTime = Int32.MaxValue;
        internal int LastNoteTime = Int32.MinValue;
        internal int LongestTime = Int32.MinValue;

        /// <summary>
        /// Passes null as the first base argument and starts both press counters at zero.
        /// </summary>
        internal HitObjectManagerMania(bool withSpriteManager = true)
            : base(null, withSpriteManager)
        {
            this.withSpriteManager = withSpriteManager;

            PressHaxCount = 0;
            pressHaxChecked = 0;
        }

        /// <summary>
        /// True when the weighted count divided by the number of checked holds exceeds 0.6. For
        /// example, 10 checked holds of which 4 were under 20 ms gives 8 / 10 = 0.8, which is true.
        /// A hold under 38 ms is also under 100 ms and adds 2 at most, so the ratio can reach 2.
        /// The zero check avoids dividing by zero before any hold is measured.
        /// </summary>
        internal bool get_PressHax()
        {
            if (pressHaxChecked == 0)
                return false;
            return (float)PressHaxCount / pressHaxChecked > 0.6;
        }

        protected override bool IsManiaMode
        {
            get { return true; }
        }

        internal override osu.GameplayElements.HitObjects.HitObject LatestHitObject
        {
            get { return latestHitObject; }
        }

        protected override void LoadStage()
        {
            // With a sprite manager the stage is built from a mania skin loaded for the column
            // count after mods; without one it is built from this manager alone.
            if (spriteManager != null)
                ManiaStage = new StageMania(Graphics.Skinning.SkinManager.LoadManiaSkin(StageMania.ColumnsWithMods(Beatmap, ActiveMods), ActiveMods), false, 0, 480, float.NaN, 1, 0, 0);
            else
                ManiaStage = new StageMania(this);

            // These arrays are indexed by column, so they take their size from the stage built
            // just above.
            nextSound = new osu.GameplayElements.HitObjects.Mania.HitCircleMania[ManiaStage.Columns.Count];
            releaseTime = new int[ManiaStage.Columns.Count];

            // Builds randomIndex as a permutation seeded by Player.Seed, so the same seed
            // reproduces the same column layout. When the special style is allowed, column 0 is
            // pinned to the last column (right style) or the first. All other columns draw from
            // the unused targets.
            randomIndex = new int[ManiaStage.Columns.Count];
            // Used as a set of target columns already assigned, so no two columns map to the same
            // place.
            Dictionary<int, bool> randomGenerator = new Dictionary<int, bool>(ManiaStage.Columns.Count);
            Random random = new Random(GameModes.Play.Player.Seed);
            for (int i = 0; i < ManiaStage.Columns.Count; ++i)
            {
                // The first else pairs with the SpecialStyleRight test and the second with the
                // outer condition, so only column 0 under the special style is pinned.
                if (ManiaStage.AllowSpecialStyle && i == 0)
                    if (ManiaStage.SpecialStyleRight)
                    {
                        randomIndex[0] = ManiaStage.Columns.Count - 1;
                        randomGenerator[ManiaStage.Columns.Count - 1] = true;
                    }
                    else
                    {
                        randomIndex[0] = 0;
                        randomGenerator[0] = true;
                    }
                else
                {
                    // Redraws until it hits an unused target. Fewer than Count targets are taken
                    // at this point, so a free one always remains.
                    int nextRandom = random.Next(0, ManiaStage.Columns.Count);
                    while (randomGenerator.ContainsKey(nextRandom))
                        nextRandom = random.Next(0, ManiaStage.Columns.Count);
                    randomIndex[i] = nextRandom;
                    randomGenerator[nextRandom] = true;
                }
            }
            randomGenerator.Clear();
        }
        public override void Dispose()
        {
            // The stage is disposed before the base class tears down the rest.
            if (ManiaStage != null)
                ManiaStage.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Stacking, combo colours and slider ticks are all switched off for this mode.
        /// </summary>
        protected override bool AllowStacking
        {
            get { return false; }
        }

        protected override bool AllowComboColours
        {
            get { return false; }
        }

        protected override bool AllowSliderTicks
        {
            get { return false; }
        }

        internal override osu.GameplayElements.HitObjects.HitFactory CreateHitFactory()
        {
            // The factory receives this manager, so parsed beatmap objects arrive here as mania
            // notes, rows, sliders and spinners.
            return new osu.GameplayElements.HitObjects.Mania.HitFactoryMania(this);
        }

        /// <summary>
        /// HardRock divides by 1.4, or else Easy multiplies by 1.4; DoubleTime then multiplies by
        /// 1.5, or else HalfTime by 0.75. The result is truncated toward zero. For example, 64 with
        /// HardRock and DoubleTime gives 64 / 1.4 = 45.71, then 68.57, then 68.
        /// </summary>
        private int VariablesCalcu(double val)
        {
            if ((ActiveMods & Mods.HardRock) > 0)
                val = val / 1.4;
            else if ((ActiveMods & Mods.Easy) > 0)
                val = val * 1.4;

            if ((ActiveMods & Mods.DoubleTime) > 0)
                val = val * 1.5;
            else if ((ActiveMods & Mods.HalfTime) > 0)
                val = val * .75;

            return (int)val;
        }

        /// <summary>
        /// Piecewise linear with 5 as the midpoint: 0 gives min, 5 gives mid and 10 gives max. For
        /// example, difficulty 8 with (64, 49, 34) gives 49 + (34 - 49) * 3 / 5 = 40. Values
        /// outside 0 to 10 extrapolate and are not clamped.
        /// </summary>
        public override double MapDifficultyRange(double difficulty, double min, double mid, double max)
        {
            if (difficulty > 5)
                return mid + (max - mid) * (difficulty - 5) / 5;
            if (difficulty < 5)
                return mid - (mid - min) * (5 - difficulty) / 5;

            return mid;
        }

        internal override void updateDifficulty(bool redrawSliders, bool updateActiveTimingPoint, bool setPlayMultipliers = false)
        {
            // Always passes true for setPlayMultipliers, whatever the caller requested, before the
            // mania windows are set below.
            base.updateDifficulty(redrawSliders, updateActiveTimingPoint, true);

            if (Beatmap == null)
                return;

            // When a score processor exists, each window comes from MapDifficultyRange. For
            // example, OD 8 gives HitWindow300 = 40 and HitWindow300g = 19.4 - 5.5 * 3 / 5 = 16.1,
            // truncated to 16, both before mods.
            if (Player.currentScore?.Processor != null)
            {
                HitWindow300g = VariablesCalcu(MapDifficultyRange(Beatmap.DifficultyOverall, 22.4, 19.4, 13.9));
                HitWindow300 = VariablesCalcu(MapDifficultyRange(Beatmap.DifficultyOverall, 64, 49, 34));
                HitWindow200 = VariablesCalcu(MapDifficultyRange(Beatmap.DifficultyOverall, 97, 82, 67));
                HitWindow100 = VariablesCalcu(MapDifficultyRange(Beatmap.DifficultyOverall, 127, 112, 97));
                HitWindow50 = VariablesCalcu(MapDifficultyRange(Beatmap.DifficultyOverall, 151, 136, 121));
                hitWindowEarly = VariablesCalcu(MapDifficultyRange(Beatmap.DifficultyOverall, 188, 173, 158));
                return;
            }

            if (Beatmap.PlayMode == PlayModes.OsuMania)
            {
                // Inverts overall difficulty into 0 to 10 and widens every window except 300g by 3
                // ms per step. For example, OD 7 gives 3, so HitWindow300 = 34 + 9 = 43 before
                // mods.
                float difficulty = Math.Min(10, Math.Max(0, 10 - Beatmap.DifficultyOverall));
                HitWindow300g = VariablesCalcu(16);
                HitWindow300 = VariablesCalcu(34 + 3 * difficulty);
                HitWindow200 = VariablesCalcu(67 + 3 * difficulty);
                HitWindow100 = VariablesCalcu(97 + 3 * difficulty);
                HitWindow50 = VariablesCalcu(121 + 3 * difficulty);
                hitWindowEarly = VariablesCalcu(158 + 3 * difficulty);
            }
            else
            {
                // Converted beatmaps use one of two fixed window sets. Math.Round rounds halves to
                // even, so OD 4.5 rounds to 4 and takes the wider set, while 5.5 takes the
                // narrower one.
                if (Math.Round(Beatmap.DifficultyOverall) > 4)
                {
                    HitWindow300g = VariablesCalcu(16);
                    HitWindow300 = VariablesCalcu(34);
                    HitWindow200 = VariablesCalcu(67);
                    HitWindow100 = VariablesCalcu(97);
                    HitWindow50 = VariablesCalcu(121);
                    hitWindowEarly = VariablesCalcu(158);
                }
                else
                {
                    HitWindow300g = VariablesCalcu(16);
                    HitWindow300 = VariablesCalcu(47);
                    HitWindow200 = VariablesCalcu(77);
                    HitWindow100 = VariablesCalcu(97);
                    HitWindow50 = VariablesCalcu(121);
                    hitWindowEarly = VariablesCalcu(158);
                }
            }
        }

        /// <summary>
        /// Under Random the permutation decides the column. Otherwise the right special style moves
        /// column 0 to the last place and shifts every other column left by one. Mirror then
        /// reverses the result. For example, with 7 columns, the right style and Mirror, column 3
        /// becomes 2 and then 4, and column 0 becomes 6 and then 0.
        /// </summary>
        internal int GetPhysicalColumn(int column)
        {
            int toDisplaceColumn = column;
            if ((ActiveMods & Mods.Random) > 0)
                toDisplaceColumn = randomIndex[column];
            else if (ManiaStage.SpecialStyleRight)
            {
                if (column == 0)
                    toDisplaceColumn = ManiaStage.Columns.Count - 1;
                else
                    toDisplaceColumn = column - 1;
            }
            if ((ActiveMods & Mods.Mirror) > 0)
                toDisplaceColumn = ManiaStage.Columns.Count - 1 - toDisplaceColumn;

            return toDisplaceColumn;
        }

        private void AddCounter(osu.GameplayElements.HitObjects.Mania.HitCircleMania h)
        {
            switch (h.ManiaType)
            {
                case osu.GameplayElements.HitObjects.Mania.ManiaNoteType.Normal:
                    ++CountNormal;
                    break;
                case osu.GameplayElements.HitObjects.Mania.ManiaNoteType.Long:
                    ++CountLong;
                    break;
            }
        }

        /// <summary>
        /// Always passes false for addToSpriteManager, whatever the caller requested; ReCalculate
        /// puts note sprites into the stage sprite managers instead.
        /// </summary>
        internal override void Add(osu.GameplayElements.HitObjects.HitObject h, bool removeExisting = false, bool addToSpriteManager = false)
        {
            base.Add(h, removeExisting, false);
        }

        /// <summary>
        /// Updates the first-time, last-time and longest-duration records and the type counters
        /// before the note is added to the list.
        /// </summary>
        private void AddManiaNote(osu.GameplayElements.HitObjects.Mania.HitCircleMania note)
        {
            if (note.StartTime < FirstNoteTime)
                FirstNoteTime = note.StartTime;

            if (note.EndTime > LastNoteTime)
            {
                LastNoteTime = note.EndTime;
                latestHitObject = note;
            }

            if (note.EndTime - note.StartTime > LongestTime)
                LongestTime = note.EndTime - note.StartTime;

            AddCounter(note);
            Add(note);
        }

        protected override void AddCircle(osu.GameplayElements.HitObjects.HitCircle h)
        {
            // A single mania note is added directly. Any other circle is cast to
            // HitCircleManiaRow, and each of its notes is added separately.
            if (h is osu.GameplayElements.HitObjects.Mania.HitCircleMania)
            {
                AddManiaNote(h as osu.GameplayElements.HitObjects.Mania.HitCircleMania);
                return;
            }
            foreach (osu.GameplayElements.HitObjects.Mania.HitCircleMania note in (h as osu.GameplayElements.HitObjects.Mania.HitCircleManiaRow).HitObjects)
                AddManiaNote(note);
        }

        protected override void AddSlider(Slider s)
        {
            // Sliders and spinners are unpacked the same way, so the list holds only individual
            // mania notes.
            foreach (osu.GameplayElements.HitObjects.Mania.HitCircleMania note in (s as osu.GameplayElements.HitObjects.Mania.SliderMania).HitObjects)
                AddManiaNote(note);
        }

        protected override void AddSpinner(osu.GameplayElements.HitObjects.Spinner s)
        {
            foreach (osu.GameplayElements.HitObjects.Mania.HitCircleMania note in (s as osu.GameplayElements.HitObjects.Mania.SpinnerMania).HitObjects)
                AddManiaNote(note);
        }

        protected override void PostProcessing()
        {
            // PreEmpt is the larger of SpeedMania.TimeAt(0, HitPosition) and the longest note
            // duration, plus 200 ms. UpdateHitObjectsMinimal uses it as its look-back window.
            PreEmpt = Math.Max((int)SpeedMania.TimeAt(0, ManiaStage.Skin.HitPosition), LongestTime) + 200;

            CountTotal = CountNormal + CountLong;

            Score currentScore = GameModes.Play.Player.currentScore;
            if (currentScore != null)
            {
                // Checks the score's enabled mods, so Perfect takes effect even if ActiveMods
                // differs.
                if ((currentScore.EnabledMods & Mods.Perfect) > 0)
                    perfectMod = true;
            }

            // An audio time of -1 makes the 1000 ms look-back in the barline loop reach every
            // timing section, so the whole map is laid out.
            ReCalculate(-1);
        }

        /// <summary>
        /// Rebuilds scrolling motion for every unfinished note, then rebuilds the barlines and the
        /// warning sprites. Audio is paused while it works, and the stage sprite managers take bulk
        /// adds with ForwardPlayOptimisedAdd set. Both changes are undone on each return path after
        /// the pause.
        /// </summary>
        internal void ReCalculate(int audioTime)
        {
            if (!withSpriteManager) return;

            bool upsideDown = ManiaStage.Skin.UpsideDown;

            // Nothing remains to scroll after the last note ends; this check runs before the audio
            // is paused, so it needs no undo.
            if (audioTime > LastNoteTime)
                return;

            bool pausedAudio = false;
            if (AudioEngine.AudioState == AudioStates.Playing)
            {
                AudioEngine.TogglePause();
                pausedAudio = true;
            }

            // Clears up previous barlines
            if (barLines != null)
            {
                // Old barline sprites lose their transformations before the list is emptied, and
                // the same list object is reused.
                barLines.ForEach(b => b.Transformations.Clear());
                barLines.Clear();
            }
            else
                barLines = new List<osu.Graphics.Sprites.pSprite>();

            foreach (osu.GameplayElements.HitObjects.HitObject h in hitObjects)
            {
                // Only MovementY and Scale transformations are removed, so hit animations already
                // running stay. Without this step the new motion would stack on the old.
                if (!(h as osu.GameplayElements.HitObjects.Mania.HitCircleMania).IsFinished)
                    h.SpriteCollection.ForEach(s => s.Transformations.RemoveAll(t => (t.Type & (TransformationType.MovementY | TransformationType.Scale)) > 0)); //All but hitAnimations
            }
            foreach (StageMania s in ManiaStage)
            {
                // The note managers are emptied so each unfinished note's sprites can be added
                // once more below.
                s.SpriteManagerNotes.Clear(false);
                s.SpriteManagerNotes.ForwardPlayOptimisedAdd = true;
            }

            // Yep! This is the part which calculates all notes and barlines.

            List<ControlPoint> controlPoints = (Beatmap.PlayMode != PlayModes.OsuMania) ? Beatmap.TimingPoints : Beatmap.ControlPoints;

            // Converted beatmaps read TimingPoints and mania beatmaps read ControlPoints. With no
            // points or no notes there is nothing to lay out, so the flags and the audio are
            // restored here.
            if (controlPoints.Count == 0 || hitObjects.Count == 0)
            {
                foreach (StageMania stage in ManiaStage)
                    stage.SpriteManagerNotes.ForwardPlayOptimisedAdd = false;
                if (pausedAudio)
                    AudioEngine.TogglePause();
                return;
            }

            speedChanges = new List<ControlPoint>();
            timingChanges = new List<ControlPoint>();

            // Tracks the beat length of the most recent non-inherited point, which inherited
            // points scale.
            double lastBeatLength = controlPoints[0].BeatLength;

            foreach (ControlPoint c in controlPoints)
            {
                // An inherited point (negative BeatLength) becomes lastBeatLength times
                // BpmMultiplierMania; for example, 500 ms with a multiplier of 2 gives 1000. Each
                // copy starts with TimingChange false.
                ControlPoint cPoint = new ControlPoint
                {
                    TimingChange = false,
                    BeatLength = c.BeatLength < 0 ? (lastBeatLength * c.BpmMultiplierMania) : c.BeatLength,
                    TimeSignature = c.TimeSignature,
                    Offset = c.Offset,
                    EffectFlags = c.EffectFlags
                };

                // A point at or before the last kept offset replaces that entry, so among points
                // at the same time the last one wins.
                if (speedChanges.Count > 0 && cPoint.Offset <= speedChanges[speedChanges.Count - 1].Offset)
                    speedChanges.RemoveAt(speedChanges.Count - 1);

                // A point is kept only if its beat length differs from the new last entry, so runs
                // of equal speed merge into one segment.
                if (speedChanges.Count == 0 || cPoint.BeatLength != speedChanges[speedChanges.Count - 1].BeatLength)
                    speedChanges.Add(cPoint);

                // Only non-inherited points count as timing changes. The same object may also sit
                // in speedChanges, so later offset edits reach both lists.
                if (c.BeatLength >= 0)
                {
                    timingChanges.Add(cPoint);
                    lastBeatLength = cPoint.BeatLength;
                }
            }

            // Steps back whole measures until the time is negative, then one more. For example,
            // offset 1000, beat 500 and 4/4 give a measure of 2000, so 1000 becomes -1000 and then
            // -3000. Moving both first entries there gives every note and warning a segment to
            // start in.
            double currentTime = controlPoints[0].Offset;
            while (currentTime >= 0)
                currentTime -= controlPoints[0].BeatLength * (int)controlPoints[0].TimeSignature;
            currentTime -= controlPoints[0].BeatLength * (int)controlPoints[0].TimeSignature;

            speedChanges[0].Offset = currentTime;
            timingChanges[0].Offset = currentTime;
            // This sentinel closes the last real segment, so the forward walk always has a next
            // offset.
            speedChanges.Add(new ControlPoint { Offset = double.PositiveInfinity });

            for (int i = 0; i < hitObjects.Count; i++)
            {
                HitCircleMania note = hitObjects[i] as HitCircleMania;
                HitCircleManiaLong hl = hitObjects[i] as HitCircleManiaLong;
                if (!note.IsFinished)
                {
                    float noteHeight = SpriteHeight(note.s_note);
                    // The head reaches the hit position at StartTime, and the tail reaches it at
                    // EndTime.
                    addTransformations(note.s_note, note.StartTime, noteHeight, 0, 0);
                    if (hl != null)
                    {
                        float holdRearHeight = SpriteHeight(hl.s_rear);
                        addTransformations(hl.s_rear, note.EndTime, holdRearHeight, 0, 0);

                        // The body is anchored at StartTime with half the head's height as extra
                        // distance, shifted up by that half. It is given the hold duration as
                        // extra time, so its tag-2 phase lasts while the note is held.
                        addTransformations(hl.s_body, note.StartTime, noteHeight / 2, - noteHeight / 2, note.EndTime - note.StartTime);

                        float endTime = 0;
                        float endPosition = 0;
                        // Despite its name, endTime here holds the Y where the first tag-2 segment
                        // starts, and endPosition the Y where the last one ends. Their gap, times
                        // 1.6 (the factor SpriteHeight divides out), is the on-screen length of
                        // the body. A zero-length hold keeps both at 0.
                        if (hl.Length > 0)
                        {
                            endTime = hl.s_body.Transformations.Find(t => t.Type == TransformationType.MovementY && t.TagNumeric == 2).StartFloat;
                            endPosition = hl.s_body.Transformations.FindLast(t => t.Type == TransformationType.MovementY && t.TagNumeric == 2).EndFloat;
                        }
                        float vectorLength = Math.Abs(endPosition - endTime) * 1.6f;

                        // The sign of VectorScale.Y is reset on each pass, and any previous manual
                        // draw size is undone. Repeated ReCalculate calls therefore start from the
                        // texture's own size and do not compound.
                        hl.s_body.VectorScale.Y = hl.s_body.FlipVertical ? -1 : 1;
                        if (hl.s_body.DrawDimensionsManualOverride)
                        {
                            hl.s_body.WrapTexture = false;
                            hl.s_body.DrawDimensionsManualOverride = false;
                            hl.s_body.UpdateTextureSize();
                        }
                        ManiaNoteBodyStyle nbStyle = ManiaStage.Skin.GetNoteBodyStyle((int)note.Column);
                        switch (nbStyle)
                        {
                            case osu.Graphics.Skinning.ManiaNoteBodyStyle.Stretch:
                                // Stretch scales the texture so its drawn height equals the body
                                // length.
                                hl.s_body.VectorScale.Y *= vectorLength / hl.s_body.DrawHeight;
                                break;
                            default:
                                // Repeat styles tile the texture instead. DrawHeight becomes the
                                // body length in unscaled units, and DrawTop picks which part of
                                // the texture lines up. RepeatTop offsets by oldHeight minus the
                                // length, RepeatTopAndBottom by half of that, and RepeatBottom or
                                // any other style by 0.
                                hl.s_body.WrapTexture = true;
                                hl.s_body.VectorScale.Y *= ManiaStage.HeightRatio;
                                float oldHeight = hl.s_body.DrawHeight / ManiaStage.HeightRatio;
                                hl.s_body.Height = hl.s_body.DrawHeight = (int)(vectorLength / ManiaStage.HeightRatio);
                                hl.s_body.DrawDimensionsManualOverride = true;
                                switch (nbStyle)
                                {
                                    case osu.Graphics.Skinning.ManiaNoteBodyStyle.RepeatTop:
                                        hl.s_body.DrawTop = (int)(oldHeight - vectorLength);
                                        break;
                                    case osu.Graphics.Skinning.ManiaNoteBodyStyle.RepeatBottom:
                                    default:
                                        hl.s_body.DrawTop = 0;
                                        break;
                                    case osu.Graphics.Skinning.ManiaNoteBodyStyle.RepeatTopAndBottom:
                                        hl.s_body.DrawTop = (int)((oldHeight - vectorLength) / 2);
                                        break;
                                }
                                break;
                        }
                        hl.s_body.UpdateTextureAlignment();

                        // The transformations were just rebuilt, so a note that was frozen or
                        // unfrozen gets its freeze pin and clip again. One already unfrozen is
                        // then unfrozen again at its stored UnfreezeTime.
                        if (hl.IsFrozen || hl.IsUnfrozen)
                            FreezeNote(hl);
                        if (hl.IsUnfrozen)
                        {
                            UnfreezeNote(hl);
                        }
                    }

                    // Each note's sprites go into the sprite manager of the stage that hosts its
                    // column.
                    note.Column.Host.SpriteManagerNotes.Add(note.SpriteCollection);
                }
            }

            if (!ConfigManager.sIgnoreBarline)
            {
                Color barline = ManiaStage.Skin.GetColour(new SpecialColours("BeatmapColourAll", "BeatmapColourTransparency").Barline);
                for (int i = 0; i < timingChanges.Count; i++)
                {
                    // Each timing section draws bars one measure apart from its offset up to 1 ms
                    // before the next section. The last section runs to 1 ms after the last note.
                    // Sections ending more than 1000 ms before audioTime are skipped.
                    double barPosition = timingChanges[i].Offset;

                    double endTimeBarline = LastNoteTime + 1;
                    if (i + 1 < timingChanges.Count)
                        endTimeBarline = timingChanges[i + 1].Offset - 1;

                    if (endTimeBarline < audioTime - 1000)
                        continue;

                    while (barPosition < endTimeBarline)
                    {
                        foreach (StageMania stage in ManiaStage)
                        {
                            // The bar at a section's own offset is drawn only if that section
                            // lacks OmitFirstBarLine; later bars in the section are always drawn.
                            if (barPosition > timingChanges[i].Offset || ((timingChanges[i].EffectFlags & EffectFlags.OmitFirstBarLine) == 0))
                            {
                                // A white pixel stretched to the stage width times 1.6 and to the
                                // skin's barline height. It is added to each stage at the same
                                // beat time.
                                pSprite sprite = new pSprite(GameBase.WhitePixel, Fields.TopLeft, Origins.CentreLeft, Clocks.Audio, new Vector2(0, -100), 0.62f, false, barline);
                                sprite.VectorScale = new Vector2(stage.Width * 1.6f, ManiaStage.Skin.BarlineHeight);
                                addTransformations(sprite, barPosition, ManiaStage.Skin.BarlineHeight, 0, 0);
                                barLines.Add(sprite);
                                stage.SpriteManagerNotes.Add(sprite);
                            }
                        }
                        // Advances one measure. A measure below 0.001 ms ends the section, since
                        // barPosition would otherwise never reach the end.
                        double timeEffect = timingChanges[i].BeatLength * (int)timingChanges[i].TimeSignature;

                        if (timeEffect < 0.001)
                            break;

                        barPosition += timeEffect;
                    }
                }
            }

            // Places up to three warning sprites 1000, 2000 and 3000 ms before the first note,
            // stopping at the start of the first speed segment. For example, a first note at 2500
            // with that start at -3000 gives sprites at 1500, 500 and -500.
            const int count = 3;
            for (int i = FirstNoteTime - 1000, j = 0; i > speedChanges[0].Offset && j < count; i -= 1000, j++)
                foreach (StageMania stage in ManiaStage)
                {
                    pSprite sprite = new pSprite(ManiaStage.Skin.Load("mania-warning", "mania-warning@2x", ManiaStage.SkinSource), Fields.TopLeft, ManiaStage.FlipOrigin(Origins.TopCentre), Clocks.Audio, new Vector2(stage.Width / 2f, 0), 0.63f, false, Color.White);
                    // Scaled by MinimumRatio on skins of version 2.4 or higher, or on stages
                    // squashed below a height ratio of 1.
                    if (Graphics.Skinning.SkinManager.Current.Version >= 2.4 || stage.HeightRatio < 1)
                        sprite.Scale = stage.MinimumRatio;

                    sprite.FlipVertical = upsideDown;
                    // A negative extra distance makes the approach begin a full sprite height
                    // above the top edge. The forward walk adds no extra distance for it.
                    addTransformations(sprite, i, -SpriteHeight(sprite), 0, 0);
                    barLines.Add(sprite);
                    stage.SpriteManagerNotes.Add(sprite);
                }

            foreach (StageMania stage in ManiaStage)
                stage.SpriteManagerNotes.ForwardPlayOptimisedAdd = false;
            if (pausedAudio)
                AudioEngine.TogglePause();
        }

        /// <summary>
        /// Finds the speed segment that holds the time and builds the approach and departure motion
        /// from there. The result is sorted because the backward pass adds segments latest-first.
        /// </summary>
        private void addTransformations(pSprite sprite, double time, double extraDistance, float offsetY, double extraTime)
        {
            int offsetIndex = findOffsetIndex(time, speedChanges);

            addBackwardsTransformations(sprite, time, offsetIndex, extraDistance, offsetY);
            addForwardsTransformations(sprite, time, offsetIndex, extraDistance, offsetY, extraTime);

            sprite.Transformations.Sort();
        }

        /// <summary>
        /// Walks segments from the note's own back toward the earliest. Each segment adds a tag-1
        /// movement ending where the next one starts, using SpeedMania.DistanceAt for its beat
        /// length and duration. When a segment would start above topExtra, its start time is moved
        /// to the moment the sprite was at topExtra, and the walk stops, since earlier motion lies
        /// off screen.
        /// </summary>
        private void addBackwardsTransformations(pSprite sprite, double endTime, int index, double extraDistance, float offsetY)
        {
            double hitPosition = ManiaStage.Skin.HitPosition;

            double topExtra = Math.Min(extraDistance, 0);

            for (int i = index; i >= 0; i--)
            {
                double time = speedChanges[i].Offset;
                double position = hitPosition - SpeedMania.DistanceAt(speedChanges[i].BeatLength, endTime - time);
                int tag = 1;

                // Skips a zero-length segment when the time falls exactly on a segment offset.
                if (time != endTime)
                {
                    if (position < topExtra)
                    {
                        time = endTime - SpeedMania.TimeAt(speedChanges[i].BeatLength, hitPosition - topExtra);
                        position = topExtra;
                    }
                    sprite.Transformations.Add(new Transformation(TransformationType.MovementY, ScaleFlipPosition((float)(position + offsetY)), ScaleFlipPosition((float)(hitPosition + offsetY)), (int)time, (int)endTime, EasingTypes.None) { TagNumeric = tag });
                    if (position == topExtra)
                        break;

                    endTime = time;
                    hitPosition = position;
                }
            }
        }

        /// <summary>
        /// Walks segments forward from startTime. Tag-2 movements cover the extra time (the hold,
        /// for bodies), then tag-3 movements run until the sprite has moved 480 minus HitPosition,
        /// plus any positive extra distance, past where tag 2 ended. With no extra time, the first
        /// pass only switches the phase.
        /// </summary>
        private void addForwardsTransformations(pSprite sprite, double startTime, int index, double extraDistance, float offsetY, double extraTime)
        {
            double hitPosition = ManiaStage.Skin.HitPosition;
            double bottomExtra = double.PositiveInfinity;
            double endTime = startTime + extraTime;
            int tag = 2;

            int i = index;
            while (i + 1 < speedChanges.Count)
            {
                // Each movement ends at the next segment's offset or at the phase end, whichever
                // comes first.
                double time = Math.Min(speedChanges[i + 1].Offset, endTime);
                double position = hitPosition + SpeedMania.DistanceAt(speedChanges[i].BeatLength, time - startTime);

                if (startTime != time)
                {
                    // When the sprite would pass bottomExtra, the end time is moved to the moment
                    // it reaches it, and the walk stops.
                    if (position > bottomExtra)
                    {
                        time = startTime + SpeedMania.TimeAt(speedChanges[i].BeatLength, bottomExtra - hitPosition);
                        position = bottomExtra;
                    }
                    sprite.Transformations.Add(new Transformation(TransformationType.MovementY, ScaleFlipPosition((float)hitPosition + offsetY), ScaleFlipPosition((float)position + offsetY), (int)startTime, (int)time, EasingTypes.None) { TagNumeric = tag });
                    if (position == bottomExtra)
                        break;

                    startTime = time;
                    hitPosition = position;
                }

                // At the phase end the target becomes the far bottom limit and the tag becomes 3.
                // The loop continues without advancing i, so the rest of the same segment is
                // walked again in the new phase.
                if (time == endTime)
                {
                    bottomExtra = position - ManiaStage.Skin.HitPosition + 480 + Math.Max(extraDistance, 0);
                    endTime = double.PositiveInfinity;
                    tag = 3;
                    continue;
                }

                i++;
            }
        }

        /// <summary>
        /// Searches with a probe ControlPoint at the given time, marked TimingChange. It returns
        /// one less than the found index, or one less than the insertion point when BinarySearch
        /// reports no match, and never less than 0.
        /// </summary>
        private static int findOffsetIndex(double endTime, List<ControlPoint> speedChanges)
        {
            ControlPoint timeControlPoint = new ControlPoint { Offset = endTime };
            timeControlPoint.TimingChange = true;

            int match = speedChanges.BinarySearch(timeControlPoint);
            if (match < 0) match = ~match;

            return Math.Max(match - 1, 0);
        }

        internal float ScaleFlipPosition(float position)
        {
            // Positions are in a 480-unit stage space: flipped stages mirror them, then
            // HeightRatio scales them. For example, 400 on a flipped stage with ratio 1.5 becomes
            // 80 * 1.5 = 120.
            position = ManiaStage.UpsideDown ? 480 - position : position;
            return position * ManiaStage.HeightRatio;
        }

        internal float SpriteHeight(pSprite p)
        {
            // Converts a sprite's drawn height back into 480-unit stage space. The absolute value
            // covers bodies whose VectorScale.Y was made negative for flipping.
            return Math.Abs(p.DrawHeight / 1.6f * p.Scale * p.VectorScale.Y / ManiaStage.HeightRatio);
        }


        internal override void UpdateHitObjectsMinimal()
        {
            // Finds the first object starting at or after now minus PreEmpt minus 200, as
            // HitObjectDummy orders it. Long notes that started earlier are still in range.
            int i = hitObjects.BinarySearch(new HitObjectDummy(this, osu.Audio.AudioEngine.Time - PreEmpt - 200));
            if (i < 0)
                i = ~i;

            int j = i;
            //Find first object > time, make sure we don't go out of bounds
            while (j < hitObjectsCount - 1)
            {
                if (hitObjects[j].StartTime > osu.Audio.AudioEngine.Time + 300)
                {
                    break;
                }
                j++;
            }

            // When every object starts before the look-back, the minimal list is emptied instead
            // of taking a range from past the end.
            if (i == hitObjectsCount)
            {
                hitObjectsMinimal.Clear();
                return;
            }

            hitObjectsMinimal = hitObjects.GetRange(i, 1 + j - i);
        }

        internal override void UpdateHitObjects()
        {
            osu.GameModes.Play.Player.IsSliding = false;
            osu.GameplayElements.HitObjects.Mania.HitCircleMania note;
            osu.GameplayElements.HitObjects.Mania.HitCircleMania candidate;
            osu.GameplayElements.HitObjects.Mania.HitCircleManiaLong hlong = null;
            // Marks a column whose key event a note consumed this frame. Later notes in that
            // column ignore the key, and no key sound plays for it.
            bool[] columnHandled = new bool[ManiaStage.Columns.Count];
            ColumnMania column;

            osu.GameplayElements.HitObjects.Mania.HitCircleMania[] nextHitObject = new osu.GameplayElements.HitObjects.Mania.HitCircleMania[ManiaStage.Columns.Count];
            int index = 0;

            // With a score processor present, this pass picks one note per column that may accept
            // a press. It walks the minimal list from latest to earliest and stops for a column at
            // the first hit note it meets.
            bool scoringHax = Player.currentScore?.Processor != null;

            if (scoringHax)
            {
                bool[] nextHitObjectFound = new bool[ManiaStage.Columns.Count];
                for (index = hitObjectsMinimal.Count - 1; index >= 0; index--)
                {
                    candidate = (osu.GameplayElements.HitObjects.Mania.HitCircleMania)hitObjectsMinimal[index];
                    osu.GameplayElements.HitObjects.Mania.HitCircleMania row = nextHitObject[(int)candidate.Column];
                    if (!nextHitObjectFound[(int)candidate.Column])
                    {
                        if (candidate.IsHit)
                        {
                            nextHitObjectFound[(int)candidate.Column] = true;
                        }
                        else if (nextHitObject[(int)candidate.Column] == null || osu.Audio.AudioEngine.Time < candidate.StartTime)
                        {
                            nextHitObject[(int)candidate.Column] = candidate;
                        }
                        else // Checking a row
                        {
                            // The earlier note keeps priority until 50-window late, or 1 ms before
                            // the later note, whichever is sooner, plus any gap beyond two 50
                            // windows. For example, with HitWindow50 121 and notes at 1000 and
                            // 1500, the limit is 1121 + 258 = 1379, which is 121 ms before the
                            // second note.
                            int time = System.Math.Min(candidate.StartTime + HitWindow50, row.StartTime - 1);
                            time += System.Math.Max(0, row.StartTime - candidate.StartTime - HitWindow50 - HitWindow50);

                            if (osu.Audio.AudioEngine.Time <= time)
                                // We are within the HitWindow50 of this note, or either the delta to the next note.
                                nextHitObject[(int)candidate.Column] = candidate;
                            nextHitObjectFound[(int)candidate.Column] = true;
                        }
                    }
                }
            }

            // HIT DETECTION CODE

            foreach (osu.GameplayElements.HitObjects.HitObject item in hitObjectsMinimal)
            {
                note = (osu.GameplayElements.HitObjects.Mania.HitCircleMania)item;
                hlong = note as osu.GameplayElements.HitObjects.Mania.HitCircleManiaLong;
                // Each note checks its own state before key input is applied.
                note.CheckHit();

                if (note.IsHit)
                    // We've just hit this note. Don't send a second key foward. NOTE: Hit holds are checked later in the code
                    // Don't bar sending the next key when not scoring HAX - holds would be released right after being hit
                {
                    // Only a note hit before its StartTime blocks the column, and only when there
                    // is no score processor.
                    if (!scoringHax && note.StartTime > osu.Audio.AudioEngine.Time)
                        columnHandled[(int)note.Column] = true;
                    continue;
                }
                // tryApplyMissJudgement runs only when the column is free and the note is within
                // hitWindowEarly, because it may judge the note as a side effect.
                if (columnHandled[(int)note.Column] || osu.Audio.AudioEngine.Time < note.StartTime - hitWindowEarly || tryApplyMissJudgement(item))
                    continue;

                if (note.Column.KeyState && !note.Column.KeyStateLast) // Button pressed
                {
                    // With a score processor only the chosen note accepts the press; without one,
                    // the first eligible note in list order takes it.
                    if (!scoringHax || note == nextHitObject[(int)note.Column])
                    {
                        // Normal and special notes are judged at once on the press, and their hit
                        // error is logged.
                        if (note.ManiaType == ManiaNoteType.Normal || note.ManiaType == ManiaNoteType.Special)
                        {
                            note.Pressed = true;
                            note.TimePress = osu.Audio.AudioEngine.Time;
                            columnHandled[(int)note.Column] = true;
                            nextSound[(int)note.Column] = null;

                            Player.Instance.LogHitError(note);

                            Hit(note);
                        }
                        else if (note.ManiaType == ManiaNoteType.Long && !note.Pressed)
                        {
                            // A long note can be pressed more than once; TimesPressed counts
                            // presses, and only the first logs a hit error. HitStart judges the
                            // head.
                            Player.IsSliding = true;

                            note.TimePress = osu.Audio.AudioEngine.Time;
                            columnHandled[(int)note.Column] = true;
                            nextSound[(int)note.Column] = null;
                            note.Pressed = true;
                            hlong.TimesPressed++;

                            if (hlong.TimesPressed <= 1)
                                Player.Instance.LogHitError(note);

                            HitStart(hlong);
                            note.Column.HasLongHitLight = true;
                        }
                    }
                }
                else if (note.Column.KeyState && note.Column.KeyStateLast) // Button still down
                {
                    // Each frame the key stays down on a pressed long note, Holding scores it and
                    // its hit light stays on.
                    if (note.ManiaType == ManiaNoteType.Long && note.Pressed)
                    {
                        columnHandled[(int)note.Column] = true;
                        nextSound[(int)note.Column] = null;

                        Holding(hlong);

                        Player.IsSliding = true;

                        note.Column.HasLongHitLight = true;
                    }
                }
                else if (!note.Column.KeyState) // Button released
                {
                    // Releasing a pressed long note records the time and judges it. Only the first
                    // release logs an error, measured against EndTime. An unpressed long note not
                    // marked IsMissing is judged on release too.
                    if (note.ManiaType == ManiaNoteType.Long)
                    {
                        if (note.Pressed)
                        {
                            note.Pressed = false;
                            note.TimeRelease = osu.Audio.AudioEngine.Time;
                            hlong.TimesReleased++;

                            if (hlong.TimesReleased <= 1)
                                Player.Instance.LogHitError(note, osu.Audio.AudioEngine.Time - note.EndTime);
                            Hit(note);
                        }
                        else if (!hlong.IsMissing)
                            Hit(note);
                    }
                    note.Column.HasLongHitLight = false;
                }
            }

            // SOUND EMISSION CODE

            if (osu.GameModes.Play.Player.Instance.Status != osu.GameModes.Play.PlayerStatus.Playing)
                return;

            // Sound emission
            for (int i = 0; i < ManiaStage.Columns.Count; i++)
            {
                // Key sounds and hold timing are handled only while the player status is Playing.
                column = ManiaStage.Columns[i];

                // The press time is stored so the release can measure how long the key was held.
                if (column.KeyState && !column.KeyStateLast)
                {
                    // New button pressed!

                    releaseTime[i] = osu.Audio.AudioEngine.Time;
                }
                else if (!column.KeyState && column.KeyStateLast && releaseTime[i] != 0)
                {
                    // Old button released!
                    int time = osu.Audio.AudioEngine.Time - releaseTime[i];

                    // For example, a 15 ms hold adds 2 to PressHaxCount and 1 to pressHaxChecked,
                    // while a 150 ms hold adds to neither.
                    if (time < 20)
                        PressHaxCount += 2;
                    else if (time < 38)
                        PressHaxCount += 1;

                    if (time < 100) // Check anything < 100ms for average.
                        pressHaxChecked++;
                }

                // A sound plays only on a fresh press that no note consumed this frame.
                if (columnHandled[i] || !column.KeyState || column.KeyStateLast) //Don't send a sound
                    continue;
                if (nextSound[i] == null)
                {
                    // Takes the first object in list order that starts after now in this column.
                    // It stays cached until a note consumes a press, so repeated free presses
                    // replay the same note's sound.
                    nextSound[i] = (osu.GameplayElements.HitObjects.Mania.HitCircleMania)hitObjects.Find(delegate (osu.GameplayElements.HitObjects.HitObject hitObject)
                    {
                        return hitObject.StartTime > osu.Audio.AudioEngine.Time && (int)((osu.GameplayElements.HitObjects.Mania.HitCircleMania)hitObject).Column == i;
                    });
                }
                if (nextSound[i] != null)
                    nextSound[i].PlaySound();
            }
        }

        private bool tryApplyMissJudgement(osu.GameplayElements.HitObjects.HitObject h)
        {
            HitCircleMania note = (HitCircleMania)h;
            HitCircleManiaLong hLong = note as osu.GameplayElements.HitObjects.Mania.HitCircleManiaLong;

            // A note is missed HitWindow100 after its EndTime; with a processor, long notes wait
            // 1.5 times as long. For example, a window of 97 and an end at 5000 miss at 5145.5.
            // Also with a processor, a head left unhit HitWindow100 past its start is judged
            // through HitStart first.
            float passOverDistance = HitWindow100;
            if (GameModes.Play.Player.currentScore?.Processor != null && hLong != null)
            {
                passOverDistance *= 1.5f;
                if (osu.Audio.AudioEngine.Time >= hLong.StartTime + HitWindow100 && !hLong.StartWasHit)
                    HitStart(hLong);
            }
            // Returns true only after a miss judgement, so the caller skips key handling for that
            // note this frame.
            if (osu.Audio.AudioEngine.Time >= note.EndTime + passOverDistance && !note.IsHit)
            {
                Hit(note);
                return true;
            }
            return false;
        }

        internal void FreezeNote(HitCircleManiaLong note)
        {
            // Removes the head's tag-3 motion, which for a head with no hold time is all its
            // motion past the hit position. A zero-length tag-4 movement at EndTime plus
            // HitWindow50 then pins it at the hit position.
            note.s_note.Transformations.RemoveAll(t => t.Type == TransformationType.MovementY && t.TagNumeric == 3);
            float position = ScaleFlipPosition(ManiaStage.Skin.HitPosition);
            int time = note.EndTime + HitWindow50;
            note.s_note.Transformations.AddInPlace(new Transformation(TransformationType.MovementY, position, position, time, time, EasingTypes.None)
            {
                TagNumeric = 4
            });

            // Clips body and tail from the top down to half a head height above the hit position,
            // so they vanish as they pass the pinned head.
            note.s_rear.ClipRectangle = note.s_body.ClipRectangle = note.Column.Host.ScaleFlipRectangleFromTB(0, ManiaStage.Skin.HitPosition - SpriteHeight(note.s_note) / 2);
            note.IsFrozen = true;
        }

        internal void UnfreezeNote(HitCircleManiaLong note)
        {
            if (!note.IsFrozen)
                return;
            note.s_note.Transformations.RemoveAll(t => t.Type == TransformationType.MovementY && t.TagNumeric == 4);

            // A note already unfrozen resumes at its stored UnfreezeTime, which keeps a rebuild in
            // ReCalculate consistent. Otherwise it resumes at the later of its start and now.
            int time = note.IsUnfrozen ? note.UnfreezeTime : Math.Max(note.StartTime, osu.Audio.AudioEngine.Time);

            // Gives the head forward motion again from the resume time. With no extra time this is
            // all tag 3, which the loop below reads.
            addForwardsTransformations(note.s_note, time, findOffsetIndex(time, speedChanges), SpriteHeight(note.s_note), 0, 0);
            note.s_note.Transformations.Sort();

            // FreezeNote set this clip and the IsFrozen check above ensures it ran. Each head
            // tag-3 segment then adds a clip transformation to body and tail, growing the clip by
            // the distance the head moves. A negative distance also moves the top of the clip.
            RectangleF lastClip = note.s_body.ClipRectangle.Value;
            foreach (Transformation t in note.s_note.Transformations)
            {
                if (t.Type == TransformationType.MovementY && t.TagNumeric == 3)
                {
                    float distanceForClip = t.EndFloat - t.StartFloat;
                    RectangleF nextClip = new osu.Graphics.Primitives.RectangleF(lastClip.X, lastClip.Y + Math.Min(distanceForClip, 0), lastClip.Width, lastClip.Height + Math.Abs(distanceForClip));
                    Transformation clipTransform = new osu.Graphics.Sprites.Transformation(lastClip, nextClip, t.Time1, t.Time2, EasingTypes.None);
                    
                    note.s_body.Transformations.Add(clipTransform);
                    note.s_rear.Transformations.Add(clipTransform);
                    lastClip = nextClip;
                }
            }
            note.s_body.Transformations.Sort();
            note.s_rear.Transformations.Sort();

            note.IsFrozen = false;
            note.IsUnfrozen = true;
            note.UnfreezeTime = time;
        }

        internal IncreaseScoreType Holding(HitCircleManiaLong h)
        {
            // Records the note as the last one handled, asks it for a hold judgement, and passes
            // only positive results to OnHit.
            lastHitObject = h;
            IncreaseScoreType returnValue = h.Holding();
            if (returnValue > 0)
                OnHit(returnValue, string.Empty, h);

            return returnValue;
        }

        /// <returns>Judgement issued</returns>
        internal IncreaseScoreType HitStart(HitCircleManiaLong h)
        {
            // Judges the head of a long note. Ignore ends here with no score display. A positive
            // result also counts as a hit success and lights the column. OnHit receives every
            // other result, misses included.
            lastHitObject = h;
            IncreaseScoreType result = h.HitStart();

            if (result == IncreaseScoreType.Ignore)
                return result;

            // With SeparateScore only the note's own stage shows the score increase; otherwise
            // every stage does.
            if (ManiaStage.Skin.SeparateScore)
                h.Column.Host.TriggerScoreIncrease(result);
            else
                foreach (StageMania stage in ManiaStage)
                    stage.TriggerScoreIncrease(result);

            if (result > 0)
            {
                Player.Instance.OnHitSuccess(h);
                h.Column.AddHitLight();
            }
            OnHit(result, string.Empty, h);

            return result;
        }

        internal override IncreaseScoreType Hit(osu.GameplayElements.HitObjects.HitObject h)
        {
            // A note already hit yields Ignore, so callers may call Hit again safely.
            if (h.IsHit)
                return IncreaseScoreType.Ignore;

            lastHitObject = h;
            IncreaseScoreType result = h.Hit();
            // Points currentHitObjectIndex at the note's position in the list, or at where it
            // would go when the search misses.
            int index = hitObjects.BinarySearch(h);
            currentHitObjectIndex = index < 0 ? ~index : index;

            if (result == IncreaseScoreType.Ignore)
                return result;

            if (perfectMod && result < IncreaseScoreType.Hit320)
                result = IncreaseScoreType.Miss; //Perfect mod instant fails

            HitCircleMania note = (osu.GameplayElements.HitObjects.Mania.HitCircleMania)h;
            if (ManiaStage.Skin.SeparateScore)
                note.Column.Host.TriggerScoreIncrease(result);
            else
                foreach (StageMania stage in ManiaStage)
                    stage.TriggerScoreIncrease(result);

            if (result > 0)
            {
                Player.Instance.OnHitSuccess(h);
                note.Column.AddHitLight();
            }

            // Any judgement ends the column's long-note light, whatever the result.
            note.Column.HasLongHitLight = false;
            OnHit(result, string.Empty, h);
            return result;
        }

        /// <summary>
        /// Holds no state; its only member is an empty constructor.
        /// </summary>
        private sealed class TransformationTag
        {
            public TransformationTag()
            {
            }
        }
    }
}
