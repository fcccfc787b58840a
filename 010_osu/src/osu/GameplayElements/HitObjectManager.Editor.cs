/*
 * What the editor does to the hit objects: adds, inserts and removes them (with their sprites), sorts
 * them by time and renumbers the combos, and writes them back as [HitObjects] lines of a .osu file.
 * Bookmarks are the editor's marked times of the open beatmap.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Xna.Framework;
using osu.GameplayElements.HitObjects;

namespace osu.GameplayElements
{
    public partial class HitObjectManager
    {
        internal static List<int> Bookmarks = new List<int>();

        /// <summary>
        /// How far each object of a stack is drawn from the one below it.
        /// </summary>
        internal static float StackOffset => HitObjectRadius / 10;

        internal void Add(HitObject h, bool sort, bool addSprites = false)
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
        /// Orders the objects by time; with updateCombos the combo numbers follow the new order.
        /// </summary>
        internal void Sort(bool updateCombos)
        {
            hitObjects.Sort((a, b) => a.StartTime.CompareTo(b.StartTime));
            if (!updateCombos)
                return;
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
        /// One object as a [HitObjects] line, the form ParseHitObject reads.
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
            }
            return line.ToString();
        }
    }
}
