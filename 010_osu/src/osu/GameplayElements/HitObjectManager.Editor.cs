/*
 * What the editor does to the hit objects: adds, inserts and removes them (with their sprites), sorts
 * them by time and renumbers the combos, and writes them back as [HitObjects] lines of a .osu file.
 * Bookmarks are the editor's marked times of the open beatmap.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using osu.Audio;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Scoring;

namespace osu.GameplayElements
{
    public partial class HitObjectManager
    {
        internal static List<int> Bookmarks = new List<int>();

        /// <summary>
        /// The editor plays the objects' sounds as they pass, except on the timing screen.
        /// </summary>
        internal bool AutoPlay;

        /// <summary>
        /// The play field size of a circle's sprite.
        /// </summary>
        internal float GamefieldSpriteRes => HitObjectRadius * 2;

        /// <summary>
        /// The distance a slider's ball covers between two ticks.
        /// </summary>
        internal double SliderScoringPointDistance => 100 * Beatmap.DifficultySliderMultiplier / Beatmap.DifficultySliderTickRate;

        internal HitFactory HitFactory => hitFactory;

        /// <summary>
        /// Works out the circle size and timing windows again from the beatmap's difficulty.
        /// </summary>
        internal void UpdateStaticVars(bool updateSliders = false, bool updateStacking = false)
        {
            UpdateVariables(ModManager.ModStatus);
            if (updateSliders)
                UpdateSliders();
        }

        /// <summary>
        /// Lays every slider out again, after its timing or the slider velocity changed.
        /// </summary>
        internal void UpdateSliders()
        {
            foreach (HitObject h in hitObjects)
                if (h is Slider s)
                    s.ForceUpdate();
        }

        /// <summary>
        /// The visible object whose head or slider path lies within radius of the play field point.
        /// </summary>
        internal HitObject FindObjectAt(float x, float y, float radius)
        {
            Vector2 point = new Vector2(x, y);
            for (int i = hitObjects.Count - 1; i >= 0; i--)
            {
                HitObject h = hitObjects[i];
                if (!h.IsVisible)
                    continue;
                if (Vector2.Distance(h.Position, point) < radius)
                    return h;
                if (h is Slider s && s.sliderCurveSmoothLines.Exists(p => Vector2.Distance(p, point) < radius))
                    return h;
            }
            return null;
        }

        /// <summary>
        /// The visible circle or slider head within radius of the point; unjudgedOnly skips judged ones.
        /// </summary>
        internal HitObject FindCircleAt(float x, float y, bool unjudgedOnly, bool visibleOnly, float radius)
        {
            Vector2 point = new Vector2(x, y);
            return hitObjects.Find(h => !(h is Spinner) && (!visibleOnly || h.IsVisible) && (!unjudgedOnly || !h.IsHit) &&
                Vector2.Distance(h.Position, point) < radius);
        }

        internal void Clear()
        {
            foreach (HitObject h in hitObjects.ToArray())
                Remove(h, false);
        }

        /// <summary>
        /// Writes the beatmap's file with these hit objects, the timing points, the song setup's metadata and difficulty,
        /// the slider velocity and tick rate, the background and breaks and the bookmarks in place of its own.
        /// </summary>
        internal bool SaveFile(bool forTest, bool silent, bool newFile)
        {
            List<string> lines = new List<string>();
            List<string> events = new List<string>();
            string bookmarks = @"Bookmarks: " + string.Join(@",", Bookmarks);
            if (eventManager?.backgroundEvent != null)
                events.Add(@"0,0,""" + eventManager.backgroundEvent.Filename + @""",0,0");
            foreach (EventBreak b in eventManager?.eventBreaks ?? new List<EventBreak>())
                events.Add(@"2," + b.StartTime + @"," + b.EndTime);
            Dictionary<string, object> values = new Dictionary<string, object>
            {
                { @"Title", Beatmap.Title }, { @"Artist", Beatmap.Artist }, { @"Creator", Beatmap.Creator }, { @"Version", Beatmap.Version },
                { @"Source", Beatmap.Source }, { @"Tags", Beatmap.Tags }, { @"HPDrainRate", Beatmap.DifficultyHpDrainRate },
                { @"CircleSize", Beatmap.DifficultyCircleSize }, { @"OverallDifficulty", Beatmap.DifficultyOverall },
                { @"ApproachRate", Beatmap.DifficultyApproachRate }, { @"SliderMultiplier", (float)Beatmap.DifficultySliderMultiplier },
                { @"SliderTickRate", (float)Beatmap.DifficultySliderTickRate }
            };
            bool inHitObjects = false, inEvents = false;
            foreach (string line in File.ReadAllLines(Beatmap.FilenameFull))
            {
                string trimmed = line.Trim();
                if (trimmed.StartsWith(@"[") && trimmed.EndsWith(@"]"))
                {
                    inHitObjects = trimmed == @"[HitObjects]" || trimmed == @"[TimingPoints]";
                    inEvents = trimmed == @"[Events]";
                }
                else if (inHitObjects || inEvents && new[] { @"0", @"Background", @"2", @"Break" }.Contains(trimmed.Split(',')[0].Trim()))
                    continue;
                string key = trimmed.Split(':')[0].Trim();
                lines.Add(trimmed.StartsWith(@"Bookmarks:") ? bookmarks
                    : trimmed.Contains(@":") && values.TryGetValue(key, out object value) ? key + @":" + System.Convert.ToString(value, CultureInfo.InvariantCulture) : line);
                if (trimmed == @"[Events]")
                {
                    lines.AddRange(events);
                    events.Clear();
                }
                if (trimmed == @"[HitObjects]")
                    foreach (HitObject h in hitObjects)
                        lines.Add(ToOsuLine(h));
                if (trimmed == @"[TimingPoints]")
                {
                    foreach (ControlPoint p in Beatmap.ControlPoints)
                        lines.Add(string.Format(CultureInfo.InvariantCulture, @"{0},{1},{2},{3},{4},{5},{6},{7}", p.offset, p.beatLength, p.timeSignature,
                            (int)p.sampleSet, (int)p.customSamples, p.volume, p.timingChange ? 1 : 0, p.effectFlags));
                    lines.Add(string.Empty);
                }
            }
            // A file without the section of the background, breaks or bookmarks gets one before its timing points.
            if (events.Count > 0)
                lines.InsertRange(lines.Contains(@"[TimingPoints]") ? lines.IndexOf(@"[TimingPoints]") : lines.Count, new[] { @"[Events]" }.Concat(events).Concat(new[] { string.Empty }));
            if (Bookmarks.Count > 0 && !lines.Contains(bookmarks))
            {
                if (lines.Contains(@"[Editor]"))
                    lines.Insert(lines.IndexOf(@"[Editor]") + 1, bookmarks);
                else
                    lines.InsertRange(lines.Contains(@"[TimingPoints]") ? lines.IndexOf(@"[TimingPoints]") : lines.Count, new[] { @"[Editor]", bookmarks, string.Empty });
            }
            if (!lines.Contains(@"[HitObjects]"))
            {
                lines.Add(@"[HitObjects]");
                foreach (HitObject h in hitObjects)
                    lines.Add(ToOsuLine(h));
            }
            // A difficulty or strain calculation reads the file on its own thread under the same lock.
            lock (Beatmap)
                File.WriteAllLines(Beatmap.FilenameFull, lines);
            return true;
        }

        /// <summary>
        /// How far each object of a stack is drawn from the one below it.
        /// </summary>
        internal static float StackOffset => HitObjectRadius / 10;

        internal virtual void Add(HitObject h, bool sort = true, bool addSprites = true)
        {
            hitObjects.Add(h);
            if (addSprites)
                spriteManager.AddRange(h.Sprites);
            if (sort)
                Sort(true);
        }

        internal void Insert(HitObject h, bool sort, bool addSprites = false)
        {
            int index = hitObjects.FindIndex(o => o.StartTime > h.StartTime);
            hitObjects.Insert(index < 0 ? hitObjects.Count : index, h);
            if (addSprites)
                spriteManager.AddRange(h.Sprites);
            if (sort)
                Sort(true);
        }

        internal void Remove(HitObject h, bool sort)
        {
            hitObjects.Remove(h);
            hitObjectsMinimal.Remove(h);
            spriteManager.RemoveRange(h.Sprites);
            if (sort)
                Sort(true);
        }

        internal void Remove(HitObject[] objects)
        {
            foreach (HitObject h in objects)
                Remove(h, false);
            Sort(true);
        }

        /// <summary>
        /// Orders the objects by time; the combo numbers follow the new order. The editor sorts with false after
        /// a new combo is toggled, objects are cloned or the placement circle comes and goes, each of which
        /// moves the combos as well.
        /// </summary>
        internal void Sort(bool updateCombos)
        {
            hitObjects.Sort((a, b) => a.StartTime.CompareTo(b.StartTime));
            int combo = 0;
            for (int i = 0; i < hitObjects.Count; i++)
            {
                HitObject h = hitObjects[i];
                combo = i == 0 || h.NewCombo ? 1 : combo + 1;
                h.ComboNumber = combo;
                h.LastInCombo = i == hitObjects.Count - 1 || hitObjects[i + 1].NewCombo;
            }
        }

        /// <summary>
        /// One object as a [HitObjects] line with its own samples, the form ParseHitObject reads.
        /// </summary>
        internal static string ToOsuLine(HitObject h)
        {
            StringBuilder line = new StringBuilder();
            line.Append(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", (int)h.Position.X, (int)h.Position.Y, h.StartTime,
                (int)h.Type | (h.ComboOffset & 7) << 4, (int)h.SoundType));
            if (h is Spinner)
                line.Append(',').Append(h.EndTime);
            else if (h is Slider s)
            {
                line.Append(',').Append(s.CurveType == CurveTypes.Catmull ? 'C' : s.CurveType == CurveTypes.Linear ? 'L' : s.CurveType == CurveTypes.PerfectCurve ? 'P' : 'B');
                for (int i = 1; i < s.sliderCurvePoints.Count; i++)
                {
                    Vector2 p = s.sliderCurvePoints[i];
                    line.Append('|').Append((int)p.X).Append(':').Append((int)p.Y);
                }
                line.Append(',').Append(s.SegmentCount).Append(',').Append(s.sliderLength.ToString(CultureInfo.InvariantCulture));
                if (s.SoundTypeList != null && s.SoundTypeList.Count > 0)
                {
                    line.Append(',');
                    for (int i = 0; i < s.SoundTypeList.Count; i++)
                        line.Append(i == 0 ? "" : "|").Append((int)s.SoundTypeList[i]);
                }
                // The edge sets and the slider's own samples follow its edge sounds, when it has them.
                if (s.SampleSetList.Count == 0 || s.SampleSetAdditionList.Count == 0 || s.SoundTypeList == null || s.SoundTypeList.Count == 0)
                    return line.ToString();
                line.Append(',');
                for (int i = 0; i < s.SampleSetList.Count && i < s.SampleSetAdditionList.Count; i++)
                    line.Append(i == 0 ? "" : "|").Append((int)s.SampleSetList[i]).Append(':').Append((int)s.SampleSetAdditionList[i]);
            }
            return line.Append(string.Format(CultureInfo.InvariantCulture, ",{0}:{1}:{2}:{3}:{4}", (int)h.SampleSet, (int)h.SampleSetAdditions,
                (int)h.CustomSampleSet, h.SampleVolume, h.SampleFile)).ToString();
        }
    }
}
