/*
 * A slider: its start circle is clicked, then the ball is followed along the path, there and back
 * repeatCount times. The path runs through the control points by its curve type and is cut or drawn out
 * to sliderLength; the ball moves at the beatmap's slider velocity of the section it starts in. Ticks fall
 * every beat / tick rate; sliderScoreTimingPoints holds the time of every tick, repeat and the end, and
 * sliderRepeatPoints the repeats. Each is scored as the ball passes it, with the cursor on the ball and a
 * button held; the end judgement goes by the share of the head, ticks, repeats and end that were made.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.Audio;

namespace osu.GameplayElements.HitObjects
{
    public partial class Slider : HitObject
    {
        internal CurveTypes CurveType;
        internal List<Vector2> sliderCurvePoints;
        internal double sliderLength;
        internal int SegmentCount;
        internal double SpanDuration;
        internal List<HitObjectSoundType> SoundTypeList;
        internal List<Vector2> sliderCurveSmoothLines = new List<Vector2>();
        internal List<int> sliderRepeatPoints = new List<int>();
        internal List<int> sliderScoreTimingPoints = new List<int>();
        internal HitCircle sliderStartCircle;

        protected readonly HitObjectManager hitObjectManager;
        private readonly List<double> cumulativeLength = new List<double>();
        private int scoringIndex;
        private int scoringHits;

        internal Slider(HitObjectManager hitObjectManager, Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, CurveTypes curveType, int repeatCount, double sliderLength, List<Vector2> sliderPoints, List<HitObjectSoundType> soundTypes, int comboOffset)
        {
            this.hitObjectManager = hitObjectManager;
            Position = startPosition;
            StartTime = startTime;
            Type = HitObjectType.Slider | (newCombo ? HitObjectType.NewCombo : 0);
            SoundType = soundType;
            CurveType = curveType;
            SegmentCount = Math.Max(1, repeatCount);
            sliderCurvePoints = sliderPoints;
            SoundTypeList = soundTypes;
            ComboOffset = comboOffset;

            CalculatePath(sliderLength);
            CalculateTimes();
        }

        internal override Vector2 EndPosition => SegmentCount % 2 == 1 ? PositionAtLength(sliderLength) : Position;

        /// <summary>
        /// Where the ball is at a time: clamped to the slider's span, going back on every other pass.
        /// </summary>
        internal Vector2 PositionAtTime(double time)
        {
            double progress = SpanDuration <= 0 ? 0 : Math.Max(0, Math.Min(time - StartTime, Length)) / SpanDuration;
            int span = Math.Min((int)progress, SegmentCount - 1);
            double along = progress - span;
            if (span % 2 == 1)
                along = 1 - along;
            return PositionAtLength(along * sliderLength);
        }

        internal Vector2 PositionAtLength(double length)
        {
            if (sliderCurveSmoothLines.Count == 1)
                return sliderCurveSmoothLines[0];
            int i = cumulativeLength.BinarySearch(length);
            if (i < 0) i = ~i;
            i = Math.Max(1, Math.Min(i, cumulativeLength.Count - 1));
            double segment = cumulativeLength[i] - cumulativeLength[i - 1];
            float t = segment <= 0 ? 0 : (float)((length - cumulativeLength[i - 1]) / segment);
            return lerp(sliderCurveSmoothLines[i - 1], sliderCurveSmoothLines[i], t);
        }

        private void CalculatePath(double length)
        {
            List<Vector2> points = new List<Vector2>();
            switch (CurveType)
            {
                case CurveTypes.Linear:
                    points.AddRange(sliderCurvePoints);
                    break;
                case CurveTypes.Catmull:
                    for (int i = 0; i < sliderCurvePoints.Count - 1; i++)
                    {
                        Vector2 v1 = i > 0 ? sliderCurvePoints[i - 1] : sliderCurvePoints[i];
                        Vector2 v2 = sliderCurvePoints[i];
                        Vector2 v3 = sliderCurvePoints[i + 1];
                        Vector2 v4 = i < sliderCurvePoints.Count - 2 ? sliderCurvePoints[i + 2] : v3 + v3 - v2;
                        for (int c = 0; c < 50; c++)
                            points.Add(catmullRom(v1, v2, v3, v4, c / 50f));
                    }
                    points.Add(sliderCurvePoints[sliderCurvePoints.Count - 1]);
                    break;
                case CurveTypes.PerfectCurve:
                    if (sliderCurvePoints.Count == 3 && CircleArc(sliderCurvePoints[0], sliderCurvePoints[1], sliderCurvePoints[2], points))
                        break;
                    goto default;
                default:
                    // A control point given twice ends one Bezier piece and starts the next.
                    int start = 0;
                    for (int i = 1; i <= sliderCurvePoints.Count; i++)
                    {
                        if (i < sliderCurvePoints.Count && sliderCurvePoints[i] != sliderCurvePoints[i - 1])
                            continue;
                        points.AddRange(Bezier(sliderCurvePoints.GetRange(start, i - start)));
                        start = i;
                    }
                    break;
            }

            sliderCurveSmoothLines.Clear();
            cumulativeLength.Clear();
            double total = 0;
            foreach (Vector2 p in points)
            {
                if (sliderCurveSmoothLines.Count > 0)
                {
                    double d = Vector2.Distance(sliderCurveSmoothLines[sliderCurveSmoothLines.Count - 1], p);
                    if (d == 0) continue;
                    total += d;
                }
                sliderCurveSmoothLines.Add(p);
                cumulativeLength.Add(total);
            }
            if (sliderCurveSmoothLines.Count == 0)
            {
                sliderCurveSmoothLines.Add(Position);
                cumulativeLength.Add(0);
            }

            // A path the beatmap states no length for keeps its own; a longer length draws the last piece out.
            sliderLength = length > 0 ? length : total;
            int last = sliderCurveSmoothLines.Count - 1;
            if (sliderLength > total && last > 0)
            {
                Vector2 dir = Vector2.Normalize(sliderCurveSmoothLines[last] - sliderCurveSmoothLines[last - 1]);
                sliderCurveSmoothLines[last] += dir * (float)(sliderLength - total);
                cumulativeLength[last] = sliderLength;
            }
        }

        private static List<Vector2> Bezier(List<Vector2> control)
        {
            List<Vector2> output = new List<Vector2>();
            int steps = Math.Max(1, control.Count == 2 ? 1 : 50 * (control.Count - 1));
            Vector2[] work = new Vector2[control.Count];
            for (int s = 0; s <= steps; s++)
            {
                float t = s / (float)steps;
                control.CopyTo(work);
                for (int k = control.Count - 1; k > 0; k--)
                    for (int j = 0; j < k; j++)
                        work[j] = lerp(work[j], work[j + 1], t);
                output.Add(work[0]);
            }
            return output;
        }

        /// <summary>
        /// The arc from a through b to c, or false when the three lie on one line.
        /// </summary>
        private static bool CircleArc(Vector2 a, Vector2 b, Vector2 c, List<Vector2> output)
        {
            float d = 2 * (a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y));
            if (Math.Abs(d) < 0.001f)
                return false;
            float aSq = a.LengthSquared(), bSq = b.LengthSquared(), cSq = c.LengthSquared();
            Vector2 centre = new Vector2((aSq * (b.Y - c.Y) + bSq * (c.Y - a.Y) + cSq * (a.Y - b.Y)) / d,
                                         (aSq * (c.X - b.X) + bSq * (a.X - c.X) + cSq * (b.X - a.X)) / d);
            double radius = Vector2.Distance(a, centre);
            double startAngle = Math.Atan2(a.Y - centre.Y, a.X - centre.X);
            double endAngle = Math.Atan2(c.Y - centre.Y, c.X - centre.X);
            // Turn the way that passes b.
            bool clockwise = (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X) < 0;
            if (clockwise) { while (endAngle > startAngle) endAngle -= 2 * Math.PI; }
            else { while (endAngle < startAngle) endAngle += 2 * Math.PI; }
            int steps = Math.Max(2, (int)(Math.Abs(endAngle - startAngle) * radius / 4));
            for (int i = 0; i <= steps; i++)
            {
                double angle = startAngle + (endAngle - startAngle) * i / steps;
                output.Add(centre + new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius)));
            }
            return true;
        }

        private static Vector2 lerp(Vector2 a, Vector2 b, float t)
        {
            return a + (b - a) * t;
        }

        private static Vector2 catmullRom(Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2 * v2 + (v3 - v1) * t + (2 * v1 - 5 * v2 + 4 * v3 - v4) * t2 + (3 * v2 - v1 - 3 * v3 + v4) * t3);
        }

        private void CalculateTimes()
        {
            double velocity = hitObjectManager.SliderVelocityAt(StartTime);
            SpanDuration = velocity > 0 ? sliderLength / velocity : 0;
            EndTime = StartTime + (int)Math.Round(SpanDuration * SegmentCount);

            double tickInterval = hitObjectManager.Beatmap.BeatLengthAt(StartTime) / Math.Max(0.1, hitObjectManager.Beatmap.DifficultySliderTickRate);
            for (int span = 0; span < SegmentCount; span++)
            {
                double spanStart = StartTime + span * SpanDuration;
                double spanEnd = spanStart + SpanDuration;
                if (tickInterval > 0)
                    for (double t = spanStart + tickInterval; t < spanEnd - 10; t += tickInterval)
                        sliderScoreTimingPoints.Add((int)Math.Round(t));
                if (span < SegmentCount - 1)
                    sliderRepeatPoints.Add((int)Math.Round(spanEnd));
                sliderScoreTimingPoints.Add(span < SegmentCount - 1 ? (int)Math.Round(spanEnd) : EndTime);
            }
        }

        internal override IncreaseScoreType Hit()
        {
            return sliderStartCircle.Hit();
        }

        internal override IncreaseScoreType GetScorePoints(Vector2 cursorPosition)
        {
            return Track(WindowToGamefield(cursorPosition), ButtonHeld, AudioEngine.Time);
        }

        /// <summary>
        /// Scores the next tick, repeat or end the ball has reached by now, if any.
        /// </summary>
        internal IncreaseScoreType Track(Vector2 pos, bool held, int time)
        {
            if (IsHit || scoringIndex >= sliderScoreTimingPoints.Count || sliderScoreTimingPoints[scoringIndex] > time)
                return IncreaseScoreType.Ignore;

            int pointTime = sliderScoreTimingPoints[scoringIndex++];
            bool tracking = held && Vector2.Distance(pos, PositionAtTime(pointTime)) <= HitObjectManager.HitObjectRadius * 2.4f;
            if (!tracking)
                return IncreaseScoreType.MissHpOnly;

            scoringHits++;
            bool isTick = !sliderRepeatPoints.Contains(pointTime) && scoringIndex < sliderScoreTimingPoints.Count;
            if (isTick)
            {
                AudioEngine.PlaySample(@"normal-slidertick");
                return IncreaseScoreType.SliderTick;
            }
            int edge = sliderRepeatPoints.IndexOf(pointTime) + 1;
            if (edge == 0) edge = SegmentCount;
            PlaySound(SoundTypeList != null && edge < SoundTypeList.Count ? SoundTypeList[edge] : SoundType);
            return IncreaseScoreType.SliderRepeat;
        }

        internal override IncreaseScoreType CheckEnd()
        {
            IsHit = true;
            sliderStartCircle.IsHit = true;
            Disarm();
            scoringIndex = sliderScoreTimingPoints.Count;
            int possible = sliderScoreTimingPoints.Count + 1;
            int made = scoringHits + (sliderStartCircle.scoreValue > 0 ? 1 : 0);
            if (made == possible) return IncreaseScoreType.Hit300;
            if (made * 2 >= possible) return IncreaseScoreType.Hit100;
            return made > 0 ? IncreaseScoreType.Hit50 : IncreaseScoreType.Miss;
        }

        internal override void Disarm()
        {
            base.Disarm();
            sliderStartCircle.Disarm();
        }
    }
}
