/*
 * Rates how hard catcher movement is in the fruit-catching mode as a strain value for each object,
 * which the base class decays and weights per section. Each call scores the distance the catcher
 * moved (CatchDifficultyHitObject.DistanceMoved, to within 25 units of the object). It adds bonuses for
 * direction changes and near-hyperdash jumps, zeroes repeated back-and-forth buzzing, and divides
 * by a weighted gap time. The last move, exact move and strain time carry over between
 * calls, so objects must be passed in order.
 */
using System;
using osu_common;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Skills;
using osu.GameplayElements.HitObjects.Fruits;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch.Skills
{
    internal sealed partial class Movement : StrainDecaySkill
    {
        public Movement(Mods mods, float halfCatcherWidth, double clockRate) : base(mods)
        {
            HalfCatcherWidth = halfCatcherWidth;
            catcherSpeedMultiplier = clockRate;
        }

        protected override double SkillMultiplier => 1;

        protected override double StrainDecayBase => 0.2;
        protected override double DecayWeight => 0.94;

        protected override int SectionLength => 750;

        protected override double StrainValueOf(DifficultyHitObject current)
        {
            var currentObject = (CatchDifficultyHitObject)current;

            float distanceMoved = currentObject.DistanceMoved;
            float exactDistanceMoved = currentObject.ExactDistanceMoved;

            // Padding the gap keeps very short gaps from inflating strain. At clock rate 1.5, the
            // padding is 13 + 3/1.5 = 15.
            double weightedStrainTime = currentObject.StrainTime + 13 + (3 / catcherSpeedMultiplier);
            double distanceAddition = Math.Pow(Math.Abs(distanceMoved), 1.3) / 510;
            double sqrtStrainTime = Math.Sqrt(weightedStrainTime);
            double hyperdashBonus = 0;

            if (Math.Abs(distanceMoved) > 0.1)
            {
                // Bonus for changing direction
                if (Math.Abs(lastDistanceMoved) > 0.1 && Math.Sign(distanceMoved) != Math.Sign(lastDistanceMoved))
                {
                    const float distanceFactor = 50,
                        directionFactor = 70;
                    const double jackhammerFactor = 21,
                        sameDirectionNerf = 0.38;

                    double distanceFactorBuff = Math.Min(distanceFactor, Math.Abs(distanceMoved)) / distanceFactor;
                    // The previous move's size scales the buff, but the buff never drops below
                    // 0.38. The cubic term removes the bonus completely once the weighted gap
                    // reaches 1000.
                    double directionFactorBuff = Math.Max(Math.Min(directionFactor, Math.Abs(lastDistanceMoved)) / directionFactor, sameDirectionNerf);
                    distanceAddition += jackhammerFactor / Math.Sqrt(lastStrainTime + 16) * distanceFactorBuff * directionFactorBuff * Math.Max(1 - Math.Pow(weightedStrainTime / 1000, 3), 0);
                }
                // Moves are capped at 82. For example, a move of 100 adds 12.5*82/246 = 4.17
                // divided by the square root of the weighted time.
                distanceAddition += 12.5 * Math.Min(Math.Abs(distanceMoved), 82f) / 246 / sqrtStrainTime;
            }

            var lastObject = currentObject.LastObject as HitCircleFruits;
            // This applies only when the previous fruit was within 20 of needing a hyperdash. For
            // example, a non-hyperdash at distance 10 with a gap of 265 or more multiplies the
            // addition by 1 + 5.7*0.5*1 = 3.85.
            if (lastObject != null && lastObject.DistanceToHyperDash <= 20)
            {
                if (!lastObject.HyperDash) hyperdashBonus = 5.7;

                distanceAddition *= 1 + hyperdashBonus * ((20 - lastObject.DistanceToHyperDash) / 20) * Math.Pow(Math.Min(currentObject.StrainTime * catcherSpeedMultiplier, 265) / 265, 1.5);
            }

            // A buzz is an exact move within twice the half catcher width that reverses the last
            // exact move with the same timing. The first such object still scores, and repeats
            // score zero.
            if (Math.Abs(exactDistanceMoved) <= HalfCatcherWidth * 2 && exactDistanceMoved == -lastExactDistanceMoved && currentObject.StrainTime == lastStrainTime)
            {
                if (isInBuzzSection)
                    distanceAddition = 0;
                else
                    isInBuzzSection = true;
            }
            else
                isInBuzzSection = false;

            lastDistanceMoved = distanceMoved;
            lastStrainTime = currentObject.StrainTime;
            lastExactDistanceMoved = exactDistanceMoved;

            return distanceAddition / weightedStrainTime;
        }
    }
}
