/*
 * A standard-mode object as the aim and speed evaluators see it. Distances are scaled to a circle of
 * radius 50, so small circles count as longer moves. The cursor is taken to follow a slider lazily: it
 * only moves when the ball leaves the follow circle on its way through the ticks, repeats and the end,
 * and the next jump starts where the cursor was left.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.HitObjects;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Preprocessing
{
    internal class OsuDifficultyHitObject : DifficultyHitObject
    {
        private const float normalised_radius = 50;
        private const double min_delta_time = 25;

        /// <summary>
        /// Time since the previous object, never under 25 ms.
        /// </summary>
        public readonly double AdjustedDeltaTime;

        /// <summary>
        /// Scaled distance from where the previous object ended to this one.
        /// </summary>
        public readonly double JumpDistance;

        /// <summary>
        /// Scaled distance from where the cursor was left after the previous object to this one.
        /// </summary>
        public readonly double LazyJumpDistance;

        /// <summary>
        /// Scaled distance the cursor moves to follow this object when it is a slider.
        /// </summary>
        public readonly double LazyTravelDistance;

        public readonly double TravelDistance;

        /// <summary>
        /// Time the cursor follows this slider, at the clock rate.
        /// </summary>
        public readonly double TravelTime;

        /// <summary>
        /// The angle at the previous object between the move into it and the move out to this one, in radians.
        /// </summary>
        public readonly double? Angle;

        public readonly double CircleRadius;

        /// <summary>
        /// Width of the 300 window at the clock rate.
        /// </summary>
        public readonly double HitWindowGreat;

        public readonly double PreEmpt;

        /// <summary>
        /// Above 1 for circles smaller than radius 30.
        /// </summary>
        public readonly double SmallCircleBonus;

        internal readonly Vector2 LazyEndPosition;

        public OsuDifficultyHitObject(HitObject hitObject, HitObject lastObject, HitObject lastLastObject, double clockRate, double hitWindow300, float radius, double preEmpt, int index, List<DifficultyHitObject> objects)
            : base(hitObject, lastObject, clockRate, objects, index)
        {
            CircleRadius = radius;
            HitWindowGreat = 2 * hitWindow300 / clockRate;
            PreEmpt = preEmpt / clockRate;
            SmallCircleBonus = Math.Max(1, 1 + (30 - radius) / 40);
            AdjustedDeltaTime = Math.Max(DeltaTime, min_delta_time);

            float scale = normalised_radius / radius;

            LazyEndPosition = followSlider(hitObject, radius, out double travel, out double travelTime);
            LazyTravelDistance = travel * scale;
            TravelDistance = LazyTravelDistance;
            TravelTime = Math.Max(travelTime / clockRate, min_delta_time);

            if (hitObject is Spinner || lastObject is Spinner)
                return;

            Vector2 lastCursor = Previous(0) is OsuDifficultyHitObject last ? last.LazyEndPosition : followSlider(lastObject, radius, out _, out _);
            JumpDistance = Vector2.Distance(hitObject.Position, lastObject.EndPosition) * scale;
            LazyJumpDistance = Vector2.Distance(hitObject.Position, lastCursor) * scale;

            if (lastLastObject != null && !(lastLastObject is Spinner))
            {
                Vector2 lastLastCursor = Previous(1) is OsuDifficultyHitObject lastLast ? lastLast.LazyEndPosition : lastLastObject.EndPosition;
                Vector2 v1 = lastLastCursor - lastObject.Position;
                Vector2 v2 = hitObject.Position - lastCursor;
                double dot = Vector2.Dot(v1, v2);
                double det = v1.X * v2.Y - v1.Y * v2.X;
                Angle = Math.Abs(Math.Atan2(det, dot));
            }
        }

        /// <summary>
        /// Where the cursor ends following the object; for a slider also how far it moved and for how long.
        /// </summary>
        private static Vector2 followSlider(HitObject hitObject, float radius, out double travel, out double travelTime)
        {
            travel = 0;
            travelTime = 0;
            if (!(hitObject is Slider slider))
                return hitObject.EndPosition;

            float followRadius = radius * 2.4f;
            Vector2 cursor = slider.Position;
            List<int> times = slider.sliderScoreTimingPoints;
            for (int i = 0; i < times.Count; i++)
            {
                // The end need only be reached a little before the slider ends.
                double time = i == times.Count - 1 ? Math.Max(slider.StartTime + slider.Length / 2.0, times[i] - 36) : times[i];
                Vector2 ball = slider.PositionAtTime(time);
                float distance = Vector2.Distance(cursor, ball);
                if (distance > followRadius)
                {
                    cursor += (ball - cursor) * ((distance - followRadius) / distance);
                    travel += distance - followRadius;
                }
                travelTime = time - slider.StartTime;
            }
            return cursor;
        }

        /// <summary>
        /// How far this note and the next can be hit with one press (0 to 1): when the next follows much
        /// sooner than this one did, and inside the 300 window, the two need not be tapped apart.
        /// </summary>
        public double CalculateDoubleTapFeasibility(OsuDifficultyHitObject next)
        {
            if (next == null || next.AdjustedDeltaTime >= AdjustedDeltaTime)
                return 0;

            double speedUp = 1 - next.AdjustedDeltaTime / AdjustedDeltaTime;
            double insideWindow = Math.Max(0, 1 - next.AdjustedDeltaTime / HitWindowGreat);
            return Math.Min(1, speedUp * insideWindow);
        }
    }
}
