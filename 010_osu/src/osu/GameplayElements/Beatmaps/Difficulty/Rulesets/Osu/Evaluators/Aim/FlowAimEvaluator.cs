/*
 * Rates how hard it is to move the cursor smoothly onto the current object, using the current
 * object, the one before it and the one before that. A base speed (distance over time) gets
 * multipliers for rhythm and angle changes and additive terms for angle acuteness, change in speed
 * and slider travel. Overlap between the three objects dampens the additive terms. The sum is
 * raised to the power 1.45 and faded out for short jumps.
 */
using System;
using System.Linq;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Utils;
using osu.GameplayElements.HitObjects;
using Microsoft.Xna.Framework;
using osu.Helpers;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Evaluators.Aim
{
    /// <summary>
    /// Contains methods to calculate the difficulty of flow aim.
    /// </summary>
    static class FlowAimEvaluator
    {
        /// <summary>
        /// Calculates the difficulty of flow aim required to hit <paramref name="current"/>.
        /// </summary>
        /// <param name="current">The <see cref="OsuDifficultyHitObject"/> to calculate
        /// the difficulty value of.</param>
        /// <param name="withSliderTravelDistance">Whether to use lazy travel distance.</param>
        public static double EvaluateDifficultyOf(DifficultyHitObject current, bool withSliderTravelDistance)
        {
            // Index <= 1 returns early, so Previous(1) below always exists. Spinners, on either
            // end of the jump, score zero.
            if (current.BaseObject is Spinner || current.Index <= 1 || current.Previous(0).BaseObject is Spinner)
                return 0;

            var osuCurrObj = (OsuDifficultyHitObject)current;
            var osuLastObj = (OsuDifficultyHitObject)current.Previous(0);

            var lastLastObj = (OsuDifficultyHitObject)current.Previous(1);

            // Calculate jump distance and travel distance
            var jumpDistance = withSliderTravelDistance ? osuCurrObj.LazyJumpDistance : osuCurrObj.JumpDistance;
            // Travel distance is zero unless slider travel is counted, so it has no effect on the
            // plain variant.
            var travelDistance = withSliderTravelDistance ? osuLastObj.LazyTravelDistance : 0;

            var minJumpDistance = withSliderTravelDistance ? osuLastObj.LazyJumpDistance : osuLastObj.JumpDistance;

            var minJumpTime = osuCurrObj.AdjustedDeltaTime;

            // Base difficulty
            var result = jumpDistance / minJumpTime;

            if (osuLastObj.BaseObject is Slider && withSliderTravelDistance)
            {
                // A slider's path can make the move longer. For example, with a jump of 100,
                // travel of 60 and a time of 100, the speed rises from 1 to 1.6.
                result = Math.Max(result, (jumpDistance + travelDistance) / minJumpTime);
            }

            // Bonus for rhythm changes
            var movementJudge = result;
            var LastMovementJudge = minJumpDistance / osuLastObj.AdjustedDeltaTime;

            movementJudge *= Math.Sqrt(osuCurrObj.SmallCircleBonus);

            // Uses the gap between the two delta times divided by 50, to the fourth power, capped
            // at 0.25. For example, 80 and 120 ms give 0.8^4 ≈ 0.41, capped to a ×1.25 factor. The
            // cap is reached at a gap of about 35 ms.
            movementJudge *= 1 + Math.Min(0.25, DiffUtils.Pow((Math.Max(osuCurrObj.AdjustedDeltaTime, osuLastObj.AdjustedDeltaTime) - Math.Min(osuCurrObj.AdjustedDeltaTime, osuLastObj.AdjustedDeltaTime)) / 50, 4));

            if (osuCurrObj.Angle.HasValue && osuLastObj.Angle.HasValue)
            {
                double angleBonus = Math.Abs(osuCurrObj.Angle.Value - osuLastObj.Angle.Value);
                // Half the angle change goes through sine, so the term grows with the size of the
                // turn. It is divided by a tenth of the delta time, so the same turn counts more
                // at shorter intervals.
                double anglePlus = Math.Sin  (angleBonus / 2) * 180 / (osuCurrObj.AdjustedDeltaTime * 0.1);
                movementJudge *= 0.8 + Math.Sqrt(anglePlus / 270);
            }

            double overlapImportance = 1.0;
            if (current.Index > 2)
            {
                var currAndLast       = calculateOverlapFactor(osuCurrObj, osuLastObj);
                var currAndLastLast   = calculateOverlapFactor(osuCurrObj, lastLastObj);
                var lastAndLastLast   = calculateOverlapFactor(osuLastObj, lastLastObj);

                // The product nears 1 only when all three pairs overlap. Any spread-out pair keeps
                // the importance close to 1. It stays exactly 1 for the object at index 2.
                overlapImportance = 1 - ( currAndLast * currAndLastLast * lastAndLastLast );
            }

            if (osuCurrObj.Angle.HasValue)
            {
                // Apply angle check
                movementJudge += result *
                          SnapAimEvaluator.CalcAngleAcuteness(osuCurrObj.Angle.Value) * overlapImportance;
            }

            // Add velocity change bonus, when either plain jump speed is above zero.
            if (Math.Max(LastMovementJudge, withSliderTravelDistance ? jumpDistance / minJumpTime : result) != 0)
            {
                if (withSliderTravelDistance)
                {
                    // Discards the slider-travel maximum taken earlier, so the speed change
                    // compares plain jump speeds.
                    result = jumpDistance / minJumpTime;
                }

                // The relative change in speed is between 0 and 1. For example, speeds of 2 and 1
                // give 0.5 before smoothing.
                double velocityFactor = DiffUtils.Smoothstep(Math.Abs(LastMovementJudge - result) / Math.Max(LastMovementJudge, result), 0, 1);
                // The bonus is limited by 125 over the shorter delta time, so that dense streams
                // cannot push it past that limit.
                double plus = Math.Min(125 / Math.Min(osuCurrObj.AdjustedDeltaTime, osuLastObj.AdjustedDeltaTime), Math.Abs(LastMovementJudge - result));
                movementJudge += plus * velocityFactor * overlapImportance * 0.52;
            }

            if (osuCurrObj.BaseObject is Slider && withSliderTravelDistance)
            {
                movementJudge += osuCurrObj.TravelDistance / osuCurrObj.TravelTime;
            }

            movementJudge = DiffUtils.Pow(movementJudge, 1.45);
            
            // Fade out short jumps
            return movementJudge * DiffUtils.Smootherstep(jumpDistance, 0, 50); 
        }

        private static double calculateOverlapFactor(OsuDifficultyHitObject first, OsuDifficultyHitObject second)
        {
            var hitObjec = first.BaseObject;
            var lastHitObjec = second.BaseObject;

            var distance = Vector2.Distance(hitObjec.Position, lastHitObjec.Position);

            // The factor is 1 while the centres are within one radius of the first object and
            // falls to 0 at two radii. For example, a radius of 30 and a distance of 45 give 1 −
            // 0.5² = 0.75.
            return OsuMathHelper.Clamp(1 - DiffUtils.Pow(Math.Max(distance - first.CircleRadius, 0) / first.CircleRadius, 2), 0, 1);
        }
    }
}
