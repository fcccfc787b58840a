/*
 * Rates how hard the catcher's move to one fruit is. A base term grows with distance to the power
 * 1.3, and a direction reversal adds a bonus. The total is then damped for runs of steady
 * same-direction moves, boosted near hyperdash range, and zeroed for exact back-and-forth streams.
 * It is finally divided by the padded strain time, so shorter gaps score higher.
 */
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Utils;
using osu.GameplayElements.HitObjects.Fruits;
using System;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch.Evaluators
{
    /// <summary>
    /// MovementEvaluator gives a complexity factor for a given HitObject given player movement.
    /// </summary>
    internal static class MovementEvaluator
    {
        /// <summary>
        /// Evaluates the difficulty of hitting the HitObject given player movement.
        /// </summary>
        /// <param name="current">HitObject being evaluated</param>
        /// <returns>Evaluated difficulty</returns>
        public static double EvaluateDifficultyOf(DifficultyHitObject current)
        {
            var catchCurrent = (CatchDifficultyHitObject)current;
            var catchPrevious = (CatchDifficultyHitObject)current.Previous(0);
            var catchPreviousPrevious = (CatchDifficultyHitObject)current.Previous(1);

            double clockRate = current.ClockRate;
            // Pads strain time by 13 ms plus 3/clockRate ms, which keeps the final divisor above
            // 13; at clock rate 1.5 the pad is 15 ms.
            double weightedStrainTime = catchCurrent.StrainTime + 13.0 + 3.0 / clockRate;

            // Example: a 100-unit move gives 100^1.3 ≈ 398, divided by 510 ≈ 0.78.
            double distanceAddition = DiffUtils.Pow((double)Math.Abs(catchCurrent.DistanceMoved), 1.3) / 510.0;
            double sqrtStrain = Math.Sqrt(weightedStrainTime);

            double edgeDashBonus = 0.0;

            if (Math.Abs(catchCurrent.DistanceMoved) > 0.1)
            {
                // Bonus for changing direction after a previous movement.
                if (current.Index >= 1 && Math.Abs(catchPrevious.DistanceMoved) > 0.1 && Math.Sign(catchCurrent.DistanceMoved) != Math.Sign(catchPrevious.DistanceMoved))
                {
                    // The current move saturates at 50 units and the previous one at 70, with a
                    // 0.38 floor; the last factor fades the bonus to zero once weightedStrainTime
                    // reaches 1000 ms.
                    double bonusFactor = Math.Min(50f, Math.Abs(catchCurrent.DistanceMoved)) / 50f;
                    double antiflowFactor = Math.Max((double)(Math.Min(70f, Math.Abs(catchPrevious.DistanceMoved)) / 70f), 0.38);
                    distanceAddition += 21.0 / Math.Sqrt(catchPrevious.StrainTime + 16.0) * bonusFactor * antiflowFactor * Math.Max(1.0 - DiffUtils.Pow(weightedStrainTime / 1000.0, 3), 0.0);
                }

                distanceAddition += 12.5 * Math.Min(Math.Abs(catchCurrent.DistanceMoved), 82f) / 246.0 / sqrtStrain;
            }

            // Reduce the value of consistent movements in the same direction at the same speed.
            int consistentMovements = 0;
            // Counts up to 10 earlier moves with the same direction and a speed within 5% of the
            // current one; a reversal, a zero move or a speed change ends the count.
            for (int i = 0; i < Math.Min(current.Index, 10); i++)
            {
                var previous = (CatchDifficultyHitObject)catchCurrent.Previous(i);
                if (Math.Sign(catchCurrent.DistanceMoved) != Math.Sign(previous.DistanceMoved) || catchCurrent.DistanceMoved == 0f || previous.DistanceMoved == 0f)
                    break;

                double currentVelocity = Math.Abs(catchCurrent.DistanceMoved / catchCurrent.StrainTime);
                double previousVelocity = Math.Abs(previous.DistanceMoved / previous.StrainTime);
                if (Math.Abs(currentVelocity / previousVelocity - 1.0) > 0.05)
                    break;

                consistentMovements++;
            }

            // Three consistent moves leave 0.7^3 ≈ 0.34 of the value.
            distanceAddition *= DiffUtils.Pow(0.7, consistentMovements);

            // Jump distance from the last fruit which was not caught perfectly with Hyper Dash
            var lastFruit = (HitCircleFruits)catchCurrent.LastObject;
            // A hyperdash fruit keeps edgeDashBonus at 0 and the multiplier at 1; otherwise a gap
            // of 10 units with at least 265 ms of real time gives 1 + 5.7 × 0.5 × 1 = 3.85.
            if (lastFruit.DistanceToHyperDash <= 20f)
            {
                if (!lastFruit.IsHyperDash())
                    edgeDashBonus += 5.7;

                distanceAddition *= 1.0 + edgeDashBonus * ((20f - lastFruit.DistanceToHyperDash) / 20f) * DiffUtils.Pow(Math.Min(catchCurrent.StrainTime * clockRate, 265.0) / 265.0, 1.5);
            }

            // Ignore alternating streams.
            if (current.Index >= 2 &&
                // Stream on the small movement.
                Math.Abs(catchCurrent.ExactDistanceMoved) <= 82f &&
                //.. on the same locations and..
                catchCurrent.ExactDistanceMoved == -catchPrevious.ExactDistanceMoved &&
                catchPrevious.ExactDistanceMoved == -catchPreviousPrevious.ExactDistanceMoved &&
                // .. have the same stream speed.
                catchCurrent.StrainTime == catchPrevious.StrainTime &&
                catchPrevious.StrainTime == catchPreviousPrevious.StrainTime)
            {
                distanceAddition = 0.0;
            }

            return distanceAddition / weightedStrainTime;
        }
    }
}
