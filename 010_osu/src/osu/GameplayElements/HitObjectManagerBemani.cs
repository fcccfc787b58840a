/*
 * Runs mania-style column play for a beatmap. Notes built by HitFactoryBemani have their columns
 * remapped, and each note's vertical scroll is precomputed as chains of MovementY transformations
 * derived from the timing points, so notes and barlines simply replay against the audio clock.
 * PostProcessing must run after all notes are added, because it sets PreEmpt, loads lighting
 * textures and calls ReCalculate, which reads LastNoteTime and the hitObjects list. Each frame,
 * UpdateBasic narrows hitObjects to a window around the current time, and UpdateHitObjects reads
 * per-column key state from InputManager to press, hold, release or miss notes. Judgements end in
 * Hit, which turns the score type into a judgement animation, hit lighting and OnHit, using static
 * hit windows set by UpdateVariables.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Play;
using osu.GameModes.Play.Rulesets;
using osu.GameModes.Play.Rulesets.Bemani;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Bemani;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Input;
using osu_common;
using System;
using System.Collections.Generic;

namespace osu.GameplayElements;

internal class HitObjectManagerBemani : HitObjectManager
{
#pragma warning disable CS0414, CS0169, IDE1006, IDE0044, CS1030
    /// <summary>
    /// Per-type note counts kept by AddCounter; CountTotal is only their sum, set in
    /// PostProcessing.
    /// </summary>
    internal int CountNormal = 0;
    internal int CountLong = 0;
    internal int CountSpecial = 0;
    internal int CountTotal = 0;
    /// <summary>
    /// One hit-light animation per column; UpdateHitObjects stores the long-note light for a column
    /// here and hides it on frames where no note took that column.
    /// </summary>
    private pAnimation[] s_hitLights;
    private pTexture[] s_light;
    private pTexture[] s_lightLong;
    /// <summary>
    /// False when the skin has no lightingL frames and s_lightLong is a copy of s_light; Hit then
    /// uses a different fade for the normal light.
    /// </summary>
    private bool hasLightLong;
    private pAnimation s_score;
    /// <summary>
    /// Judgement windows in milliseconds, static so every instance shares them; UpdateVariables
    /// overwrites these and the base class windows each time it runs.
    /// </summary>
    internal static int hitWindowEarly = 178;
    internal static int hitWindow300g = 20;
    internal static int hitWindow200 = 60;
    private bool perfectMod = false;
    /// <summary>
    /// These start at opposite extremes so the first note added sets all three; LongestTime is the
    /// largest EndTime minus StartTime and feeds PreEmpt.
    /// </summary>
    internal int FirstNoteTime = int.MaxValue, LastNoteTime = int.MinValue, LongestTime = int.MinValue;
    /// <summary>
    /// Barline and warning-arrow sprites created by ReCalculate, kept so a later ReCalculate with
    /// clear can remove and dispose them.
    /// </summary>
    protected List<pSprite> s_beatLine;
    /// <summary>
    /// Set by the constructor; when true and Random is off, SpecialPosAdjust shifts every column
    /// down by one and wraps the first column to the last.
    /// </summary>
    internal static bool NeedAdjust = false;
    /// <summary>
    /// Cached hit sound per column for key presses that no note takes; a Volume of -1 marks it
    /// stale, so the next free press looks up the upcoming note again.
    /// </summary>
    private HitSoundInfo[] nextSound;
    /// <summary>
    /// Column permutation used with the Random mod, built once in the constructor.
    /// </summary>
    private int[] randomIndex;

    /// <summary>
    /// Combo bonuses, combo colours and the base class's hit lighting are switched off; Hit and
    /// UpdateHitObjects draw their own column lighting instead.
    /// </summary>
    protected override bool AllowComboBonuses
    {
        get => false;
    }

    protected override bool UseComboColours
    {
        get => false;
    }

    protected override bool useHitLighting
    {
        get => false;
    }

    internal HitObjectManagerBemani()
    {
        // Mouse clicks are not handled, and forward-play-optimised adding is off; AddManiaNote and
        // ReCalculate force it off again before adding sprites.
        spriteManager = new SpriteManager(true)
        {
            HandleMouseClicks = false,
            ForwardPlayOptimisedAdd = false
        };

        nextSound = new HitSoundInfo[ConfigMania.Column];
        // Every column's cached sound starts stale (-1).
        for (int i = 0; i < nextSound.Length; i++)
        {
            nextSound[i].Volume = -1;
        }

        // Only 6- and 8-column layouts are adjusted, and only when the beatmap or mania skin uses
        // the special style without placing the special column on the left.
        NeedAdjust = (ConfigMania.Column == 6 || ConfigMania.Column == 8) && (BeatmapManager.Current.SpecialStyle || SkinManager.CurrentManiaSkin.SpecialStyle) && !SkinManager.CurrentManiaSkin.SpecialPositionLeft;

        // With 6 or 8 columns, slot 0 is fixed first: to the last column when NeedAdjust is set,
        // otherwise to 0. The special column therefore keeps its place while the others are
        // shuffled.
        randomIndex = new int[ConfigMania.Column];
        var done = new Dictionary<int, bool>(ConfigMania.Column);
        bool adjustRandom = ConfigMania.Column == 6 || ConfigMania.Column == 8;
        // Seeded from Player.Seed, so the same seed gives the same permutation.
        Random r = new Random(Player.Seed);

        for (int i = 0; i < ConfigMania.Column; i++)
        {
            if (adjustRandom && i == 0)
            {
                if (NeedAdjust)
                {
                    randomIndex[0] = ConfigMania.Column - 1;
                    done[ConfigMania.Column - 1] = true;
                }
                else
                {
                    randomIndex[0] = 0;
                    done[0] = true;
                }
                continue;
            }

            // Rejection sampling: the draw repeats until an unused index comes up. The last slot
            // may need several draws because only one index remains.
            int newIndex = r.Next(0, ConfigMania.Column);
            while (done.ContainsKey(newIndex))
            {
                newIndex = r.Next(0, ConfigMania.Column);
            }

            randomIndex[i] = newIndex;
            done[newIndex] = true;
        }
        done.Clear();
    }

    /// <summary>
    /// Drops the lighting texture arrays and disposes the judgement animation before the base
    /// disposal.
    /// </summary>
    internal override void Dispose()
    {
        s_light = null;
        s_lightLong = null;

        if (s_score != null)
        {
            s_score.Dispose();
        }

        base.Dispose();
    }

    internal override HitFactory CreateHitFactory()
    {
        return new HitFactoryBemani(this);
    }

    /// <summary>
    /// Scales a window by the active mods. HardRock divides by 1.4 and Easy multiplies by 1.4; then
    /// DoubleTime multiplies by 1.5 and HalfTime by 0.75, each step truncated to int. For example,
    /// 40 under HardRock and DoubleTime becomes (int)(40 / 1.4) = 28, then (int)(28 * 1.5) = 42.
    /// Without a current score the value is returned unchanged.
    /// </summary>
    private int VariablesCalcu(int val)
    {
        if (Player.currentScore != null)
        {
            if (ModManager.CheckActive(Player.currentScore.enabledMods, Mods.HardRock))
            {
                val = (int)(val / 1.4);
            }
            else if (ModManager.CheckActive(Player.currentScore.enabledMods, Mods.Easy))
            {
                val = (int)(val * 1.4);
            }

            if (ModManager.CheckActive(Player.currentScore.enabledMods, Mods.DoubleTime))
            {
                val = (int)(val * 1.5);
            }
            else if (ModManager.CheckActive(Player.currentScore.enabledMods, Mods.HalfTime))
            {
                val = (int)(val * 0.75);
            }
        }

        return val;
    }

    /// <summary>
    /// Recomputes all hit windows after the base update. The first branch returns early, so only
    /// non-mania maps reach the two fixed tables.
    /// </summary>
    internal override void UpdateVariables(bool redrawSliders, bool lazy)
    {
        base.UpdateVariables(redrawSliders, lazy);

        if (Beatmap.PlayMode == PlayModes.OsuMania)
        {
            // d is 10 minus overall difficulty, clamped to 0..10 and truncated, so every window
            // except 300g widens by 3 ms per point below OD 10. For OD 8, d = 2, giving 300 = 40,
            // 200 = 73, 100 = 103, 50 = 127 and early = 164 before mods.
            double d = Math.Min(10, Math.Max(0, 10 - Beatmap.DifficultyOverall));

            hitWindow300g = VariablesCalcu(16);
            HitObjectManager.hitWindow300 = VariablesCalcu(34 + 3 * (int)d);
            hitWindow200 = VariablesCalcu(67 + 3 * (int)d);
            HitObjectManager.hitWindow100 = VariablesCalcu(97 + 3 * (int)d);
            HitObjectManager.hitWindow50 = VariablesCalcu(121 + 3 * (int)d);
            hitWindowEarly = VariablesCalcu(158 + 3 * (int)d);
            return;
        }

        // Converted maps get one of two fixed tables; OD 4 or below widens only the 300 and 200
        // windows, to 47 and 77 instead of 34 and 67.
        if (Beatmap.DifficultyOverall > 4)
        {
            hitWindow300g = VariablesCalcu(16);
            HitObjectManager.hitWindow300 = VariablesCalcu(34);
            hitWindow200 = VariablesCalcu(67);
            HitObjectManager.hitWindow100 = VariablesCalcu(97);
            HitObjectManager.hitWindow50 = VariablesCalcu(121);
            hitWindowEarly = VariablesCalcu(158);
        }
        else
        {
            hitWindow300g = VariablesCalcu(16);
            HitObjectManager.hitWindow300 = VariablesCalcu(47);
            hitWindow200 = VariablesCalcu(77);
            HitObjectManager.hitWindow100 = VariablesCalcu(97);
            HitObjectManager.hitWindow50 = VariablesCalcu(121);
            hitWindowEarly = VariablesCalcu(158);
        }
    }

    /// <summary>
    /// Remaps a note's column before it is stored. With the Random mod the column goes through
    /// randomIndex. Otherwise, with NeedAdjust, columns shift down by one and column 0 wraps to the
    /// last: with 8 columns, 0 becomes 7, 1 becomes 0 and 7 becomes 6.
    /// </summary>
    protected virtual void SpecialPosAdjust(HitCircleBemani h)
    {
        if (Player.currentScore != null && ModManager.CheckActive(Player.currentScore.enabledMods, osu_common.Mods.Random))
        {
            h.SetColumn(randomIndex[h.Column]);
        }
        else if (NeedAdjust)
        {
            if (h.Column == 0)
            {
                h.SetColumn(ConfigMania.Column - 1);
            }
            else
            {
                h.SetColumn(h.Column - 1);
            }
        }
    }

    /// <summary>
    /// Any type other than Normal or Long counts as special.
    /// </summary>
    private void AddCounter(HitCircleBemani h)
    {
        if (h.BemaniType == BemaniNoteType.Normal)
        {
            CountNormal++;
        }
        else if (h.BemaniType == BemaniNoteType.Long)
        {
            CountLong++;
        }
        else
        {
            CountSpecial++;
        }
    }

    /// <summary>
    /// Records the note's time extremes, remaps its column, counts it, then adds it with
    /// forward-play-optimised adding forced off.
    /// </summary>
    private void AddManiaNote(HitCircleBemani note)
    {
        if (FirstNoteTime > note.StartTime)
        {
            FirstNoteTime = note.StartTime;
        }

        if (LastNoteTime < note.EndTime)
        {
            LastNoteTime = note.EndTime;
        }

        if (note.EndTime - note.StartTime > LongestTime)
        {
            LongestTime = note.EndTime - note.StartTime;
        }

        SpecialPosAdjust(note);
        AddCounter(note);

        spriteManager.ForwardPlayOptimisedAdd = false;
        Add(note, false);
    }

    /// <summary>
    /// A circle is either a single mania note or a row of them; anything that is not a
    /// HitCircleBemani is cast to HitCircleBemaniRow, and each of its notes is added separately.
    /// </summary>
    protected override void AddCircle(HitCircle h)
    {
        if (h is HitCircleBemani)
        {
            AddManiaNote((HitCircleBemani)h);
        }
        else
        {
            foreach (HitObject ho in ((HitCircleBemaniRow)h).HitObjects)
            {
                AddManiaNote((HitCircleBemani)ho);
            }
        }
    }

    /// <summary>
    /// Sliders and spinners from the factory carry their mania notes in HitObjects, and each one is
    /// added as its own note.
    /// </summary>
    protected override void AddSlider(Slider s)
    {
        foreach (HitObject ho in ((SliderBemani)s).HitObjects)
        {
            AddManiaNote((HitCircleBemani)ho);
        }
    }

    protected override void AddSpinner(Spinner s)
    {
        foreach (HitObject ho in ((SpinnerBemani)s).HitObjects)
        {
            AddManiaNote((HitCircleBemani)ho);
        }
    }

    /// <summary>
    /// Runs once after all notes are added. PreEmpt is the larger of ConfigMania.TimeAt(0,
    /// HitPosition) and the longest note, plus 200 ms, so UpdateBasic keeps a long note inside its
    /// window for the note's whole length.
    /// </summary>
    protected override void PostProcessing()
    {
        PreEmpt = Math.Max(ConfigMania.TimeAt(0, ConfigMania.HitPosition), LongestTime) + 200;
        CountTotal = CountNormal + CountLong + CountSpecial;

        // Native mania maps may load lighting from any skin source; converted maps only from the
        // osu default and the user skin.
        SkinSource source = BeatmapManager.Current.PlayMode == PlayModes.OsuMania ? SkinSource.All : SkinSource.Osu | SkinSource.Skin;
        s_hitLights = new pAnimation[ConfigMania.Column];
        s_light = SkinManager.LoadAll(@"lightingN", source);
        s_lightLong = SkinManager.LoadAll(@"lightingL", source);
        // Without lightingL frames, the long-note light reuses a copy of the normal frames, and
        // hasLightLong records this for the fade choice in Hit.
        if (s_lightLong == null || s_lightLong.Length == 0)
        {
            s_lightLong = new pTexture[s_light.Length];
            s_light.CopyTo(s_lightLong, 0);
            hasLightLong = false;
        }
        else
        {
            hasLightLong = true;
        }
        // The single judgement animation, centred across all columns at the skin's score position,
        // or at 480 minus it when upside down; Hit swaps its textures for each judgement.
        s_score = new pAnimation(null, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Audio, new Vector2(ConfigMania.ColumnStart + ConfigMania.ColumnWidthTotal / 2, ConfigMania.UpsideDown ? 480 - SkinManager.CurrentManiaSkin.ScorePosition : SkinManager.CurrentManiaSkin.ScorePosition), 0.998f, true, Color.White);
        s_score.frameSkip = 3;
        spriteManager.Add(s_score);

        if (Player.currentScore != null && ModManager.CheckActive(Player.currentScore.enabledMods, osu_common.Mods.Perfect))
        {
            perfectMod = true;
        }

        // Builds every note's movement from the start of the map; this also fills s_beatLine,
        // which the capacity estimate below reads.
        ReCalculate(-1, false);
        spriteManager.SpriteList.Capacity = Math.Max(100 + CountNormal + 3 * CountLong + CountLong + CountNormal + CountLong + s_beatLine.Count, spriteManager.SpriteList.Count);
    }

    /// <summary>
    /// Rebuilds the scrolling of all notes ending after audioTime and recreates barlines and
    /// warning arrows, pausing playing audio while it works and resuming it at the end. With clear
    /// set, old barlines are removed and disposed, and unhit notes lose their MovementY
    /// transformations first so the new ones do not stack on the old. Throws when there are no
    /// timing points and returns early when no note ends after audioTime.
    /// </summary>
    internal void ReCalculate(int audioTime, bool clear, bool addBeatline = true)
    {
        bool isPaused = false;
        bool upsideDown = ConfigMania.UpsideDown;

        if (AudioEngine.AudioState == osu_common.AudioState.Playing)
        {
            AudioEngine.TogglePause();
            isPaused = true;
        }

        if (clear)
        {
            if (s_beatLine != null)
            {
                spriteManager.RemoveRange(s_beatLine);
                s_beatLine.ForEach(delegate(pSprite x) { x.Dispose(); });
                s_beatLine.Clear();
            }

            hitObjects.ForEach(delegate(HitObject h)
            {
                if (h.IsHit) return;

                h.SpriteCollection.ForEach(delegate(pSprite s)
                {
                    s.Transformations.RemoveAll(delegate(Transformation t)
                    {
                        return t.Type == TransformationType.MovementY;
                    });
                });

                // After the reset, long notes call ScaleAdjust for their column again.
                var bm = (HitCircleBemani)h;

                if (bm.BemaniType == BemaniNoteType.Long)
                {
                    bm.ScaleAdjust(bm.Column);
                }
            });
        }

        bool isMania = BeatmapManager.Current.PlayMode == osu_common.PlayModes.OsuMania;
        // Native mania maps scroll by all control points, inherited ones included; converted maps
        // scroll only by uninherited timing points.
        List<ControlPoint> timingPoints = isMania ? AudioEngine.ControlPoints : AudioEngine.TimingPoints;
        var maniaPoints = new List<ManiaTiming>();
        var notes = hitObjects.FindAll(delegate(HitObject h)
        {
            return h.EndTime > audioTime;
        });

        if (timingPoints.Count == 0) throw new Exception("WTF?");
        if (notes.Count == 0) return;

        // Walks back from the first timing point by whole bars until it is below 0, then one bar
        // more. With offset 500, beatLength 500 and 4/4, a bar is 2000: 500 becomes -1500, then
        // -3500. This first segment sits at Distance HitPosition.
        double beat = timingPoints[0].offset;
        while (beat >= 0) beat -= timingPoints[0].beatLength * (int)timingPoints[0].timeSignature;
        beat -= timingPoints[0].beatLength * (int)timingPoints[0].timeSignature; //To make sure we don't go backwards.

        var position = new ManiaTiming { BeatLength = timingPoints[0].beatLength, Offset = beat, Distance = ConfigMania.HitPosition, DeltaDistance = 0, DeltaOffset = 0, inherited = false };
        maniaPoints.Add(position);

        double beatLength = timingPoints[0].beatLength;

        // Each kept ManiaTiming stores a cumulative Distance: the previous Distance minus the
        // scroll covered since the previous point at the previous beat length. DeltaOffset and
        // DeltaDistance hold the change from the previous kept point.
        for (int i = 1; i < timingPoints.Count; i++)
        {
            int latestPointIndex = maniaPoints.Count - 1;
            ControlPoint cp = timingPoints[i];
            //Ignore any timing points with the same bpm as the latest.
            if (cp.beatLength != maniaPoints[latestPointIndex].BeatLength && cp.beatLength != timingPoints[i - 1].beatLength)
            {
                //Make sure the above point isn't going infinitely slow or super fast.
                if (cp.beatLength < 0 && beatLength * cp.bpmMultiplier == maniaPoints[latestPointIndex].BeatLength) continue;

                // An inherited point (negative beatLength) keeps the last uninherited beatLength
                // and scales it by bpmMultiplier; an uninherited point replaces it.
                if (cp.beatLength > 0)
                {
                    beatLength = cp.beatLength;
                }

                var mp = new ManiaTiming();
                mp.Offset = cp.offset;

                // On converted maps, a timing change falling strictly inside a note's span is
                // moved to 1 ms after that note's end.
                if (!isMania)
                {
                    //Oh yes... The one of the most interesting stuff... Doesn't work correctly if you do some modification after this block.
                    HitObject p = notes.Find(delegate(HitObject x) { return (x.StartTime < cp.offset && x.EndTime > cp.offset); });
                    if (p != null) mp.Offset = p.EndTime + 1;
                }

                mp.Distance = maniaPoints[latestPointIndex].Distance - ConfigMania.DistanceAt(maniaPoints[latestPointIndex].BeatLength, mp.Offset - maniaPoints[latestPointIndex].Offset);
                mp.BeatLength = cp.beatLength < 0 ? beatLength * cp.bpmMultiplier : cp.beatLength;
                mp.DeltaOffset = mp.Offset - maniaPoints[latestPointIndex].Offset;
                mp.DeltaDistance = mp.Distance - maniaPoints[latestPointIndex].Distance;
                // Inherited points are flagged so the barline pass below starts only from
                // uninherited ones.
                mp.inherited = cp.beatLength < 0;

                maniaPoints.Add(mp);
            }
        }

        ManiaTiming mpc = new ManiaTiming();
        int index = -1;

        // For each unhit note, the segment holding its EndTime is found, and delta is the note's
        // scroll coordinate: where its sprites sit at the first segment's offset.
        for (int i = 0; i < notes.Count; i++)
        {
            if (notes[i].IsHit) continue;

            var note = (HitCircleBemani)notes[i];
            mpc.Offset = note.EndTime;
            index = maniaPoints.BinarySearch(mpc);
            index = getIndex(index);

            double delta = maniaPoints[index].Distance - ConfigMania.DistanceAt(maniaPoints[index].BeatLength, note.EndTime - maniaPoints[index].Offset);

            //Move each sprite
            note.SpriteCollection.ForEach(delegate(pSprite p)
            {
                // A sprite's Tag, when set, is a float offset added to its whole path, including
                // its final position at HitPosition.
                float correct = p.Tag != null ? (float)p.Tag : 0;

                double p1 = delta + correct;
                double p2;

                // One MovementY per earlier segment moves the sprite by that segment's
                // DeltaDistance over the segment's time span; a segment whose end position is
                // below 0 adds no transformation. The final transformation carries the sprite from
                // the current segment's offset to HitPosition at EndTime, mirrored to 480 minus
                // the value when upside down.
                for (int j = 0; j < index; j++)
                {
                    p2 = p1 - maniaPoints[j + 1].DeltaDistance;

                    if (p2 >= 0)
                    {
                        p.Transformations.Add(new Transformation(TransformationType.MovementY, upsideDown ? 480 - (float)p1 : (float)p1, upsideDown ? 480 - (float)p2 : (float)p2, (int)maniaPoints[j].Offset, (int)maniaPoints[j + 1].Offset));
                    }

                    p1 = p2;
                }

                p.Transformations.Add(new Transformation(TransformationType.MovementY, upsideDown ? 480 - (float)p1 : (float)p1, upsideDown ? 480 - (ConfigMania.HitPosition + correct) : ConfigMania.HitPosition + correct, (int)maniaPoints[index].Offset, note.EndTime));
            });
        }

        // previousPosition holds the coordinate compared against when deciding whether to place a
        // barline, starting at the first segment's Distance.
        double previousPosition = maniaPoints[0].Distance;
        s_beatLine = new List<pSprite>();

        spriteManager.ForwardPlayOptimisedAdd = false;
        if (addBeatline && !ConfigManager.sIgnoreBarline)
        {
            // Skin barline colour, or white when the skin sets none.
            if (!SkinManager.CurrentManiaSkin.Colours.TryGetValue("ColourBarline", out Color colourBarline))
            {
                colourBarline = Color.White;
            }

            // Barlines start at each uninherited point and step by four beats until the next
            // uninherited point, or until LastNoteTime for the last one; sections ending more than
            // 1000 ms before audioTime are skipped.
            for (int i = 0; i < maniaPoints.Count; i++)
            {
                if (!maniaPoints[i].inherited)
                {
                    double bt = maniaPoints[i].Offset;

                    double endTime = LastNoteTime;

                    if (i < maniaPoints.Count - 1)
                    {
                        int j;
                        for (j = i + 1; j < maniaPoints.Count && maniaPoints[j].inherited; j++) ;

                        if (j < maniaPoints.Count) endTime = maniaPoints[j].Offset;
                    }

                    if (endTime < audioTime - 1000) continue;

                    while (bt < endTime - 1)
                    {
                        mpc.Offset = bt;
                        index = maniaPoints.BinarySearch(mpc);
                        index = getIndex(index);

                        double pd1 = maniaPoints[index].Distance - ConfigMania.DistanceAt(maniaPoints[index].BeatLength, bt - maniaPoints[index].Offset);

                        // A barline is added only when its coordinate differs from
                        // previousPosition by at least the distance covered in four beats at this
                        // segment's beat length.
                        if (Math.Abs(previousPosition - pd1) >= ConfigMania.DistanceAt(maniaPoints[index].BeatLength, maniaPoints[index].BeatLength * 4))
                        {
                            // A thin bar ColumnWidthTotal times 1.6 wide and BarlineWidth tall,
                            // whose path is built like a note's and ends at HitPosition at time
                            // bt.
                            var bs = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.CentreLeft, ClockTypes.Audio, new Vector2(ConfigMania.ColumnStart, -100), 0.62f, false, colourBarline);
                            bs.UseVectorScale = true;
                            bs.VectorScale = new Vector2(ConfigMania.ColumnWidthTotal * 1.6f, SkinManager.CurrentManiaSkin.BarlineWidth);

                            double pd2;
                            for (int j = 0; j < index; j++)
                            {
                                pd2 = pd1 - maniaPoints[j + 1].DeltaDistance;

                                if (pd2 >= 0)
                                {
                                    bs.Transformations.Add(new Transformation(TransformationType.MovementY, upsideDown ? 480 - (float)pd1 : (float)pd1, upsideDown ? 480 - (float)pd2 : (float)pd2, (int)maniaPoints[j].Offset, (int)maniaPoints[j + 1].Offset));
                                }

                                pd1 = pd2;
                            }

                            bs.Transformations.Add(new Transformation(TransformationType.MovementY, upsideDown ? 480 - (float)pd1 : (float)pd1, (float)(upsideDown ? 480 - ConfigMania.HitPosition : ConfigMania.HitPosition), (int)maniaPoints[index].Offset, (int)bt));

                            s_beatLine.Add(bs);
                            spriteManager.Add(bs);

                            // The stored value is pd1 after the segment loop, not the coordinate
                            // first computed for this barline.
                            previousPosition = pd1;
                        }

                        bt += maniaPoints[i].BeatLength * 4;
                    }
                }
            }
        }

        // Up to three warning arrows, one every 1000 ms before the first note, each only when its
        // time is after the first segment's offset; with the first note at 5000 they reach
        // HitPosition at 4000, 3000 and 2000. They go into s_beatLine, so a clearing ReCalculate
        // removes them too.
        for (int j = hitObjects[0].StartTime - 1000, k = 1; j > maniaPoints[0].Offset && k <= 3; j -= 1000, k++)
        {
            // Started off screen at -100, or at 580 when upside down, and turned a quarter turn in
            // opposite directions for the two orientations.
            var an = new pSprite(SkinManager.Load(@"play-warningarrow", SkinSource.Osu), FieldTypes.Standard, OriginTypes.CentreLeft, ClockTypes.Audio, new Vector2(ConfigMania.ColumnStart + ConfigMania.ColumnWidthTotal / 2, upsideDown ? 580 : -100), 0.62f, false, Color.White);
            if (upsideDown)
            {
                an.CurrentRotation = -MathHelper.PiOver2;
            }
            else
            {
                an.CurrentRotation = MathHelper.PiOver2;
            }

            // The arrow's path is a single MovementY computed from the first segment alone.
            double at = maniaPoints[0].Distance - ConfigMania.DistanceAt(maniaPoints[0].BeatLength, j - maniaPoints[0].Offset);
            an.Transformations.Add(new Transformation(TransformationType.MovementY, upsideDown ? 480 - (float)at : (float)at, (float)(upsideDown ? 480 - ConfigMania.HitPosition : ConfigMania.HitPosition), (int)maniaPoints[0].Offset, j));

            s_beatLine.Add(an);
            spriteManager.Add(an);
        }

        if (isPaused)
        {
            AudioEngine.TogglePause();
        }
    }

    /// <summary>
    /// Turns a List.BinarySearch result into the index one before the insertion point, or one
    /// before an exact match, clamped at 0; for example ~3 gives 2, and both ~0 and 0 give 0.
    /// </summary>
    private int getIndex(int index)
    {
        if (index < 0)
        {
            index = ~index;
        }

        index--;

        if (index < 0)
        {
            index = 0;
        }

        return index;
    }

    internal override void UpdateBasic()
    {
        //First of all, work out the range of hitobjects which are relevant to Now.
        //this is to avoid cpu overhead iterating through to first hitobject every cycle.
        //note that this range might mean FirstVisible > LastVisible at times (for example, those
        //between objects and not in range of any specific object. that is okay.

        //preEmpt & 200 is to allow for lazybuffer loading of sprites and early-add caching.
        int n = hitObjects.BinarySearch(new HitObjectDummy(this, (int)AudioEngine.Time - (int)HitObjectManager.PreEmpt - 200));
        // The search result becomes the first object at or after the search point, and the scan
        // below runs to the first object starting more than 300 ms after now, or to the last
        // object.
        if (n < 0) n = ~n;
        int i = n;

        //Last visible needs to go one beyond for Sliders sake.
        for (; i < hitObjectsCount - 1; i++)
        {
            if (hitObjects[i].StartTime > (int)AudioEngine.Time + 300)
            {
                break;
            }
        }

        // When the search point lies past the last object, the window is emptied.
        if (n == hitObjectsCount)
        {
            //empty
            hitObjectsMinimal.Clear();
            hitObjectsMinimalCount = 0;
            return;
        }

        // GetRange returns a new list each frame, holding the window inclusive of index i.
        hitObjectsMinimal = hitObjects.GetRange(n, 1 + i - n);
        hitObjectsMinimalCount = hitObjectsMinimal.Count;
    }

    /// <summary>
    /// Processes one frame of input. Objects are walked in list order, and skip marks a column once
    /// a note has taken its press or hold there, so later notes in that column ignore the same
    /// input this frame.
    /// </summary>
    internal override void UpdateHitObjects()
    {
        bool[] skip = new bool[ConfigMania.Column];
        Player.IsSliding = false;

        for (int i = 0; i < hitObjectsMinimalCount; i++)
        {
            var note = (HitCircleBemani)hitObjectsMinimal[i];

            // A note whose EndTime has passed stops drawing its sprites, and only once, because
            // HasAdded is cleared.
            if (note.HasAdded && note.EndTime < (int)AudioEngine.Time)
            {
                note.HasAdded = false;
                note.SpriteCollection.ForEach(delegate(pSprite p) { p.Bypass = true; });
            }

            note.Update();

            if (!skip[note.Column] && !note.IsHit)
            {
                // Input reaches a note only from hitWindowEarly before its start; a still-unhit
                // note is judged as missed once hitWindow100 has passed since its end.
                if ((int)AudioEngine.Time >= note.StartTime - hitWindowEarly)
                {
                    if ((int)AudioEngine.Time - hitWindow100 >= note.EndTime && !note.IsHit)//We've missed it
                    {
                        Hit(note);
                        continue;
                    }
                    else if (InputManager.ManiaKeyState[note.Column] && !InputManager.ManiaKeyStateLast[note.Column])
                    {
                        // Key pressed.

                        if (note.BemaniType == BemaniNoteType.Normal || note.BemaniType == BemaniNoteType.Special)
                        {
                            // Normal and special notes are judged on the press itself; resetting
                            // nextSound makes the next free press in this column look up its sound
                            // again.
                            note.Pressed = true;
                            note.TimePress = (int)AudioEngine.Time;
                            skip[note.Column] = true;
                            nextSound[note.Column].Volume = -1;
                            Player.Instance.LogHitError(note, null);
                            Hit(note);
                        }
                        else if (note.BemaniType == BemaniNoteType.Long && !note.Pressed)
                        {
                            // A long note begins its hold here; the column's looping light is kept
                            // in s_hitLights until Hit fades it or a frame without a hold hides
                            // it.
                            Player.IsSliding = true;
                            note.TimePress = (int)AudioEngine.Time;
                            skip[note.Column] = true;
                            nextSound[note.Column].Volume = -1;
                            note.Pressed = true;

                            //Used for hit lightings
                            pAnimation s = new pAnimation(s_lightLong, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Audio, new Vector2(ConfigMania.ColumnOffset[note.Column] + ConfigMania.ColumnWidth[note.Column] / 2, (float)(ConfigMania.UpsideDown ? 480 - ConfigMania.HitPosition : ConfigMania.HitPosition)), 0.98f, true, Color.White);
                            if (s_lightLong != null)
                            {
                                // The 170 ms cycle is split over the frames, so 10 frames play at
                                // 17 ms each.
                                s.SetFrameDelay(170f / s_lightLong.Length);
                            }
                            s.Additive = true;
                            s.Transformations.Add(new Transformation(TransformationType.Fade, 0.4f, 1, (int)AudioEngine.Time, (int)AudioEngine.Time + 40, EasingTypes.Out));
                            s_hitLights[note.Column] = s;
                            spriteManager.Add(s);

                            Player.Instance.LogHitError(note, null);

                            // HitStart may reject the start and judge the note at once; the start
                            // sound plays only when the hold was accepted.
                            if (HitStart((HitCircleBemaniLong)note))
                            {
                                note.SoundStart();
                            }
                        }
                    }
                    else if (InputManager.ManiaKeyState[note.Column] && InputManager.ManiaKeyStateLast[note.Column])
                    {
                        //key holding (not pressed)

                        if (note.BemaniType == BemaniNoteType.Long && note.Pressed)
                        {
                            // While the key stays down, Holding lets the note report a result and
                            // the column stays marked, which keeps its light visible.
                            skip[note.Column] = true;
                            nextSound[note.Column].Volume = -1;
                            Holding((HitCircleBemaniLong)note);
                            Player.IsSliding = true;
                        }
                    }
                    else if (!InputManager.ManiaKeyState[note.Column] && note.BemaniType == BemaniNoteType.Long)
                    {
                        //key released. (not pressed)

                        if (note.Pressed) //released before finishing
                        {
                            // An early release records the release time and logs the error against
                            // EndTime before judging.
                            note.Pressed = false;
                            note.TimeRelease = (int)AudioEngine.Time;

                            Player.Instance.LogHitError(note, (int)AudioEngine.Time - note.EndTime);
                            Hit(note);
                        }
                        else if (!((HitCircleBemaniLong)note).Missing) //still holding before the end.
                        {
                            // A long note that was never pressed and is not marked Missing is
                            // judged once its key is up.
                            Hit(note);
                        }
                    }
                }
            }
        }

        // Free key presses and light hiding are handled only while the player status is Playing.
        if (Player.Instance.Status != PlayerStatus.Playing) return;

        for (int i = 0; i < ConfigMania.Column; i++)
        {
            if (!skip[i])
            {
                // A column that no note took this frame loses its long-note light.
                if (s_hitLights[i] != null)
                {
                    s_hitLights[i].Hide();
                }

                if (InputManager.ManiaKeyState[i] && !InputManager.ManiaKeyStateLast[i])
                {
                    // A stale sound is refreshed from the first note in the full list starting
                    // after now in this column (its start sound for long notes), or from the
                    // normal set when none remains, at the current effect volume.
                    if (nextSound[i].Volume == -1)
                    {
                        var note = (HitCircleBemani)hitObjects.Find(delegate(HitObject obj){
                            return obj.StartTime > (int)AudioEngine.Time && ((HitCircleBemani)obj).Column == i;
                        });
                        if (note != null)
                        {
                            nextSound[i].SoundType = note.BemaniType == BemaniNoteType.Long ? ((HitCircleBemaniLong)note).SoundTypeStart : note.SoundType;
                            nextSound[i].SampleSet = note.SampleSet;
                            nextSound[i].SampleSetAdditions = note.SampleSetAdditions;
                            nextSound[i].CustomSampleSet = note.CustomSampleSet;
                        }
                        else
                        {
                            // We do not touch key sounds on mania unless specifically assigned
                            nextSound[i].SoundType = HitObjectSoundType.Normal;
                            nextSound[i].SampleSet = SampleSet.Normal;
                            nextSound[i].SampleSetAdditions = SampleSet.None;
                            nextSound[i].CustomSampleSet = CustomSampleSet.Default;
                        }
                        nextSound[i].Volume = (int)AudioEngine.VolumeEffect;
                    }
                    // Plays on every fresh press that no note took this frame.
                    AudioEngine.PlayHitSamples(nextSound[i], 0, true);
                }
            }
        }
    }

    /// <summary>
    /// Marks the long note as the last hit object and passes any positive result of its Holding to
    /// OnHit directly, without going through Hit.
    /// </summary>
    internal IncreaseScoreType Holding(HitCircleBemaniLong h)
    {
        lastHitObject = h;

        IncreaseScoreType iscore = h.Holding();
        if (iscore > 0)
            OnHit(iscore, "", h);
        return iscore;
    }

    /// <summary>
    /// A negative result from the note's HitStart is a failed start: the release time is set 1 ms
    /// after StartTime, the note is unpressed and judged through Hit. Returns true when the start
    /// was accepted.
    /// </summary>
    internal bool HitStart(HitCircleBemaniLong h)
    {
        lastHitObject = h;
        IncreaseScoreType iscore = h.HitStart();
        
        if (iscore < 0)
        {
            h.TimeRelease = h.StartTime + 1;
            h.Pressed = false;
            Hit(h);
        }

        return iscore >= 0;
    }

    /// <summary>
    /// currentHitObjectIndex comes from a binary search, taking the insertion point when h is not
    /// found. Ignore returns before any visuals or OnHit, and under the Perfect mod every result
    /// below BemaniHit300 becomes MissBemani.
    /// </summary>
    internal override IncreaseScoreType Hit(HitObject h)
    {
        lastHitObject = h;
        IncreaseScoreType iscore = h.Hit();

        int c = hitObjects.BinarySearch(h);
        currentHitObjectIndex = c < 0 ? ~c : c;

        if (iscore == IncreaseScoreType.Ignore) return iscore;

        if (perfectMod && iscore < IncreaseScoreType.BemaniHit300)
        {
            iscore = IncreaseScoreType.MissBemani;
        }

        HitCircleBemani h2 = (HitCircleBemani)h;

        // Positive results fade the note's sprites out over 60 ms.
        if (iscore > 0)
        {
            h2.SpriteCollection.ForEach(delegate(pSprite p) { p.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, (int)AudioEngine.Time, (int)AudioEngine.Time + 60)); });
        }

        // Each judgement maps to a mania-hit texture; any other result, misses included, shows
        // mania-hit0.
        string s = "hit0";
        switch (iscore)
        {
            case IncreaseScoreType.BemaniHit300g:
                s = "mania-hit300g";
                break;
            case IncreaseScoreType.BemaniHit300:
                s = "mania-hit300";
                break;
            case IncreaseScoreType.BemaniHit200:
                s = "mania-hit200";
                break;
            case IncreaseScoreType.BemaniHit100:
                s = "mania-hit100";
                break;
            case IncreaseScoreType.BemaniHit50:
                s = "mania-hit50";
                break;
            default:
                s = "mania-hit0";
                break;
        }

        // A hold break leaves the judgement animation untouched. Otherwise it restarts from its
        // current alpha: misses pop from 1.2 scale with a small random tilt, other judgements grow
        // from 0.8 and then shrink, and both fade out between 180 and 220 ms.
        if (iscore != IncreaseScoreType.MissBemaniHoldBreak)
        {
            s_score.TextureArray = SkinManager.LoadAll(s);
            s_score.Transformations.Clear();
            s_score.CurrentRotation = 0;

            float scoreScale = 1;
            s_score.Transformations.Add(new Transformation(TransformationType.Fade, s_score.CurrentAlpha, 1, (int)AudioEngine.Time, (int)AudioEngine.Time + 20, EasingTypes.Out));
            if (iscore == IncreaseScoreType.MissBemani)
            {
                s_score.Transformations.Add(new Transformation(TransformationType.Scale, scoreScale * 1.2f, scoreScale, (int)AudioEngine.Time, (int)AudioEngine.Time + 100, EasingTypes.Out));
                s_score.Transformations.Add(new Transformation(TransformationType.Rotation, 0, ((float)GameBase.random.NextDouble() - 0.5f) * 0.2f, (int)AudioEngine.Time, (int)AudioEngine.Time + 100, EasingTypes.Out));
            }
            else
            {
                s_score.Transformations.Add(new Transformation(TransformationType.Scale, scoreScale * 0.8f, scoreScale, (int)AudioEngine.Time, (int)AudioEngine.Time + 40));
                s_score.Transformations.Add(new Transformation(TransformationType.Scale, scoreScale, scoreScale * 0.7f, (int)AudioEngine.Time, (int)AudioEngine.Time + 80));
                s_score.Transformations.Add(new Transformation(TransformationType.Scale, scoreScale * 0.7f, scoreScale * 0.4f, (int)AudioEngine.Time + 180, (int)AudioEngine.Time + 220, EasingTypes.In));
            }
            s_score.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, (int)AudioEngine.Time + 180, (int)AudioEngine.Time + 220, EasingTypes.In));
        }

        // A long-note light that is still looping with no transformations fades out over 40 ms
        // when its note is judged.
        if (h2.BemaniType == BemaniNoteType.Long && h2.Pressed && s_hitLights[h2.Column] != null && s_hitLights[h2.Column].Transformations.Count == 0)
        {
            s_hitLights[h2.Column].Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, (int)AudioEngine.Time, (int)AudioEngine.Time + 40, EasingTypes.In));
        }

        // Positive results and bombs call OnHitSuccess and play a one-shot column light. Bombs
        // flash with alpha rising to 4, hits without lightingL hold full alpha, and hits with
        // lightingL fade the light in and then out.
        if (iscore > 0 || iscore == IncreaseScoreType.BombBemani)
        {
            Player.Instance.OnHitSuccess(h);

            //Hit Lighting
            pAnimation s = new pAnimation(s_light, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Audio, new Vector2(ConfigMania.ColumnOffset[h2.Column] + ConfigMania.ColumnWidth[h2.Column] / 2, (float)(ConfigMania.UpsideDown ? 480 - ConfigMania.HitPosition : ConfigMania.HitPosition)), 0.98f, false, Color.White);
            s.Additive = true;
            if (s_light != null)
            {
                s.SetFrameDelay(170f / s_light.Length);
            }
            s.LoopType = LoopTypes.LoopOnce;
            if (iscore == IncreaseScoreType.BombBemani)
            {
                s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 4, (int)AudioEngine.Time, (int)AudioEngine.Time + 80, EasingTypes.Out));
                s.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, (int)AudioEngine.Time + 130, (int)AudioEngine.Time + 170, EasingTypes.In));
            }
            else
            {
                if (!hasLightLong)
                {
                    s.Transformations.Add(new Transformation(TransformationType.Fade, 1, 1, (int)AudioEngine.Time - 50, (int)AudioEngine.Time, EasingTypes.Out));
                }
                else
                {
                    s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, (int)AudioEngine.Time, (int)AudioEngine.Time + 60, EasingTypes.Out));
                    s.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, (int)AudioEngine.Time + 130, (int)AudioEngine.Time + 170, EasingTypes.In));
                }
            }
            spriteManager.Add(s);
        }

        // OnHit receives every result that is not Ignore, including misses and hold breaks.
        OnHit(iscore, "", h);
        return iscore;
    }
}
