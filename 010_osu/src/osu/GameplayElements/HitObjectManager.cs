/*
 * The hit objects of one play: LoadFile reads the beatmap's difficulty, events and objects; Update judges
 * what has run out (missed circles and slider heads, finished sliders and spinners) and Hit what is
 * clicked, each judgement reported through ForcedHit with the combo-end bonus ("g" geki when the whole
 * combo was 300s, "k" katu when it had no 50 or miss, "b" otherwise). hitObjectsMinimal holds the objects
 * near the current time. Timing windows, pre-empt and circle radius follow the difficulty of the loaded
 * beatmap and are shared (static) by the managers of one thread. A caller whose field is named
 * hitObjectManager reaches the instance members through a member named HitObjectManager, as the editor has.
 * A mania hold (type 128) gives its end time after the sounds; modes without holds leave it out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using osu.Audio;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.GameplayElements.Scoring;
using osu.Graphics.Sprites;
using osu_common;

namespace osu.GameplayElements
{
    internal delegate void ForcedHitHandler(IncreaseScoreType value, bool increaseCombo, string comboBonus);

    public partial class HitObjectManager : IDisposable
    {
        // Each thread has its own: a star rating worked out in the background leaves the play's alone.
        [ThreadStatic] internal static int PreEmpt = 1200;
        [ThreadStatic] internal static int hitWindow50 = 150;
        [ThreadStatic] internal static int hitWindow100 = 100;
        [ThreadStatic] internal static int hitWindow300 = 50;
        [ThreadStatic] internal static float HitObjectRadius = 32;
        [ThreadStatic] internal static double OverallDifficulty = 5;

        /// <summary>
        /// The object judged last.
        /// </summary>
        internal static HitObject lastHitObject;

        internal static event ForcedHitHandler ForcedHit;

        internal Beatmap Beatmap;
        internal List<HitObject> hitObjects = new List<HitObject>();
        internal List<HitObject> hitObjectsMinimal = new List<HitObject>();
        internal int currentHitObjectIndex;
        internal SpriteManager spriteManager = new SpriteManager();
        internal EventManager eventManager;
        internal int CurrentComboBad;
        internal int CurrentComboKatu;

        internal readonly HitFactory hitFactory;

        internal HitObjectManager(bool editor = false)
        {
            hitFactory = CreateHitFactory();
            if (editor)
                Instances.Add(this);
        }

        internal int hitObjectsCount => hitObjects.Count;

        internal virtual HitFactory CreateHitFactory()
        {
            return new HitFactoryOsu(this);
        }

        /// <summary>
        /// Reads the current beatmap (or the one set in Beatmap): its difficulty, with the active mods applied,
        /// its events and its hit objects. Lines that cannot be read are left out.
        /// </summary>
        internal void LoadFile()
        {
            if (Beatmap == null)
                Beatmap = BeatmapManager.Current;
            Dictionary<string, List<string>> sections = Beatmap.ReadSections();
            Beatmap.ApplySections(sections);

            updateDifficulty(false, false);
            LoadStage();

            eventManager?.Dispose();
            eventManager = new EventManager(Beatmap, sections.TryGetValue(@"Events", out List<string> events) ? events : new List<string>());

            foreach (HitObject h in hitObjects)
                spriteManager?.RemoveRange(h.Sprites);
            hitObjects.Clear();
            if (AllowComboColours)
                ComboColoursReset();
            if (sections.TryGetValue(@"HitObjects", out List<string> lines))
                foreach (string line in lines)
                {
                    HitObject h = ParseHitObject(line);
                    if (h is Slider s)
                        AddSlider(s);
                    else if (h is Spinner sp)
                        AddSpinner(sp);
                    else if (h is HitCircle c)
                        AddCircle(c);
                    else if (h != null)
                        Add(h);
                }
            hitObjects.Sort((a, b) => a.StartTime.CompareTo(b.StartTime));

            int combo = 0, colour = 0;
            for (int i = 0; i < hitObjects.Count; i++)
            {
                HitObject h = hitObjects[i];
                combo = i == 0 || h.NewCombo ? 1 : combo + 1;
                colour = i == 0 ? h.ComboOffset : h.NewCombo ? colour + 1 + h.ComboOffset : colour;
                h.ComboColourIndex = HitObjectManager.ComboColours.Count > 0 ? colour % HitObjectManager.ComboColours.Count : 0;
                h.ComboNumber = combo;
                h.LastInCombo = i == hitObjects.Count - 1 || hitObjects[i + 1].NewCombo;
                spriteManager?.AddRange(h.Sprites);
            }
            PostProcessing();
        }

        /// <summary>
        /// Sets the timing windows, approach time and circle size from the beatmap's difficulty:
        /// HardRock makes it 1.4 times harder (circles 1.3 times smaller), Easy half as hard.
        /// </summary>
        internal void UpdateVariables(Mods mods)
        {
            double multiplier = (mods & Mods.HardRock) > 0 ? 1.4 : (mods & Mods.Easy) > 0 ? 0.5 : 1;
            double circleSize = Math.Min(10, Beatmap.DifficultyCircleSize * ((mods & Mods.HardRock) > 0 ? 1.3 : multiplier));
            OverallDifficulty = Math.Min(10, Beatmap.DifficultyOverall * multiplier);
            double approachRate = Math.Min(10, Beatmap.DifficultyApproachRate * multiplier);

            PreEmpt = (int)BeatmapManager.MapDifficultyRange(approachRate, 1800, 1200, 450);
            hitWindow50 = (int)BeatmapManager.MapDifficultyRange(OverallDifficulty, 200, 150, 100);
            hitWindow100 = (int)BeatmapManager.MapDifficultyRange(OverallDifficulty, 140, 100, 60);
            hitWindow300 = (int)BeatmapManager.MapDifficultyRange(OverallDifficulty, 80, 50, 20);
            HitObjectRadius = (float)(32 * (1 - 0.7 * (circleSize - 5) / 5));
        }

        /// <summary>
        /// One [HitObjects] line: x,y,time,type,sounds and, for a slider, curve|points,repeats,length,edge
        /// sounds,edge sets; for a spinner, its end time; then the object's own samples. Null when the line cannot be read.
        /// </summary>
        internal HitObject ParseHitObject(string line)
        {
            string[] parts = line.Split(',');
            if (parts.Length < 5)
                return null;
            try
            {
                Vector2 pos = new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
                int time = (int)double.Parse(parts[2], CultureInfo.InvariantCulture);
                HitObjectType type = (HitObjectType)int.Parse(parts[3]);
                HitObjectSoundType sound = (HitObjectSoundType)int.Parse(parts[4]);
                bool newCombo = (type & HitObjectType.NewCombo) > 0;
                int comboOffset = (int.Parse(parts[3]) >> 4) & 7;

                if ((type & HitObjectType.Normal) > 0)
                    return withSamples(hitFactory.CreateHitCircle(pos, time, newCombo, sound, comboOffset), parts, 5);

                if ((type & HitObjectType.Spinner) > 0)
                    return withSamples(hitFactory.CreateSpinner(time, int.Parse(parts[5]), sound), parts, 6);

                if ((type & HitObjectType.Hold) > 0)
                    return hitFactory.CreateHold(pos, time, int.Parse(parts[5].Split(':')[0]), sound);

                if ((type & HitObjectType.Slider) > 0)
                {
                    string[] curve = parts[5].Split('|');
                    CurveTypes curveType;
                    switch (curve[0])
                    {
                        case "C": curveType = CurveTypes.Catmull; break;
                        case "L": curveType = CurveTypes.Linear; break;
                        case "P": curveType = CurveTypes.PerfectCurve; break;
                        default: curveType = CurveTypes.Bezier; break;
                    }
                    List<Vector2> points = new List<Vector2> { pos };
                    for (int i = 1; i < curve.Length; i++)
                    {
                        string[] xy = curve[i].Split(':');
                        points.Add(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
                    }
                    int repeatCount = int.Parse(parts[6]);
                    double length = parts.Length > 7 ? double.Parse(parts[7], CultureInfo.InvariantCulture) : 0;
                    List<HitObjectSoundType> soundTypes = new List<HitObjectSoundType>();
                    if (parts.Length > 8)
                        foreach (string s in parts[8].Split('|'))
                            soundTypes.Add((HitObjectSoundType)int.Parse(s));
                    if (points.Count < 2 || repeatCount < 1)
                        return null;
                    Slider slider = hitFactory.CreateSlider(pos, time, newCombo, sound, curveType, repeatCount, length, points, soundTypes, comboOffset);
                    if (parts.Length > 9)
                        foreach (string s in parts[9].Split('|'))
                        {
                            slider.SampleSetList.Add((SampleSet)int.Parse(s.Split(':')[0]));
                            slider.SampleSetAdditionList.Add((SampleSet)int.Parse(s.Split(':')[1]));
                        }
                    return withSamples(slider, parts, 10);
                }
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
            {
            }
            return null;
        }

        /// <summary>
        /// The object's own sample set, addition set, custom set, volume and file, from the line's "set:addition:custom:volume:file" part.
        /// </summary>
        private static HitObject withSamples(HitObject h, string[] parts, int index)
        {
            string[] samples = parts.Length > index ? parts[index].Split(':') : new string[0];
            if (samples.Length < 5)
                return h;
            h.SampleSet = (SampleSet)int.Parse(samples[0]);
            h.SampleSetAdditions = (SampleSet)int.Parse(samples[1]);
            h.CustomSampleSet = (CustomSampleSet)int.Parse(samples[2]);
            h.SampleVolume = int.Parse(samples[3]);
            h.SampleFile = samples[4].Length > 0 ? samples[4] : null;
            return h;
        }

        /// <summary>
        /// Slider ball speed in gamefield units per millisecond at a time: 100 units times the slider multiplier
        /// a beat, the beat shortened or drawn out by the section's multiplier.
        /// </summary>
        internal double SliderVelocityAt(int time)
        {
            ControlPoint point = Beatmap.ControlPointAt(time);
            double beatLength = Beatmap.BeatLengthAt(time) * (point?.bpmMultiplier ?? 1);
            return beatLength <= 0 ? 0 : 100 * Beatmap.DifficultySliderMultiplier / beatLength;
        }

        /// <summary>
        /// Judges what has run out by the audio time and keeps the objects near it in hitObjectsMinimal.
        /// </summary>
        internal virtual void Update()
        {
            int time = AudioEngine.Time;
            hitObjectsMinimal.Clear();
            currentHitObjectIndex = hitObjects.Count;
            for (int i = 0; i < hitObjects.Count; i++)
            {
                HitObject h = hitObjects[i];
                if (h.EndTime >= time && i < currentHitObjectIndex)
                    currentHitObjectIndex = i;
                if (time >= h.StartTime - PreEmpt && time <= h.EndTime + 1000)
                    hitObjectsMinimal.Add(h);
                if (h.IsHit || time < h.StartTime)
                    continue;

                Slider s = h as Slider;
                if (s != null && !s.sliderStartCircle.IsHit && time > h.StartTime + hitWindow50)
                {
                    s.sliderStartCircle.IsHit = true;
                    s.sliderStartCircle.Disarm();
                    lastHitObject = h;
                    ForcedHit?.Invoke(IncreaseScoreType.MissHpOnly, true, string.Empty);
                }

                if (s != null || h is Spinner ? time >= h.EndTime : time > h.StartTime + hitWindow50)
                    Judge(h, h.CheckEnd());
            }
        }

        /// <summary>
        /// A click on h, judged by the object; Ignore when it was already judged.
        /// </summary>
        internal virtual IncreaseScoreType Hit(HitObject h)
        {
            IncreaseScoreType result = h.Hit();
            if (result == IncreaseScoreType.Ignore)
                return result;
            if (result > 0)
                h.PlaySound();
            return Judge(h, result);
        }

        private IncreaseScoreType Judge(HitObject h, IncreaseScoreType result)
        {
            if (result == IncreaseScoreType.Hit100)
                CurrentComboKatu++;
            else if (result == IncreaseScoreType.Hit50 || result <= IncreaseScoreType.Miss)
                CurrentComboBad++;

            string comboBonus = string.Empty;
            if (h.LastInCombo)
            {
                int variant;
                if (CurrentComboBad == 0 && CurrentComboKatu == 0) { comboBonus = @"g"; variant = 3; }
                else if (CurrentComboBad == 0) { comboBonus = @"k"; variant = 2; }
                else { comboBonus = @"b"; variant = 1; }
                if (result > 0)
                    result += variant;
                CurrentComboBad = 0;
                CurrentComboKatu = 0;
            }

            h.scoreValue = result;
            lastHitObject = h;
            ForcedHit?.Invoke(result, true, comboBonus);
            if (result > 0)
            {
                EventManager.InvokeOnHitObjectHit(h);
                EventManager.InvokeOnHitSound(h);
            }
            return result;
        }

        /// <summary>
        /// The first unjudged circle, or slider with its head unclicked, near the time whose head lies under
        /// the gamefield point x,y.
        /// </summary>
        internal virtual HitObject FindCircleAt(float x, float y, bool unjudgedOnly)
        {
            Vector2 point = new Vector2(x, y);
            return hitObjectsMinimal.Find(h =>
                (!unjudgedOnly || !(h is Slider s ? s.sliderStartCircle.IsHit : h.IsHit)) && !(h is Spinner) &&
                h.HitTest(point, true, HitObjectRadius));
        }

        internal virtual void Draw()
        {
            foreach (HitObject h in hitObjectsMinimal)
                h.Draw();
            spriteManager.Draw();
        }

        public virtual void Dispose()
        {
            spriteManager?.Dispose();
            eventManager?.Dispose();
            Instances.Remove(this);
        }
    }
}
