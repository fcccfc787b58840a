/*
 * One fruit as the difficulty calculation sees it: its x and the last fruit's, measured so that half the
 * catcher is NormalizedHitObjectRadius wide, the time to reach it, never under 40 ms, and the catcher's move
 * to it as the catch Movement skill and MovementEvaluator read it.
 */
using System;
using System.Collections.Generic;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Fruits;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch.Preprocessing
{
    internal class CatchDifficultyHitObject : DifficultyHitObject
    {
        public const float NormalizedHitObjectRadius = 41;

        public readonly float NormalizedPosition;
        public readonly float LastNormalizedPosition;

        public readonly double StrainTime;

        /// <summary>
        /// Where the catcher stands after this fruit, how far it moved for it (to within 25 of the fruit) and how
        /// far the fruit lay from where it stood, the catcher starting where the last fruit was.
        /// </summary>
        public readonly float PlayerPosition;
        public readonly float DistanceMoved;
        public readonly float ExactDistanceMoved;

        public CatchDifficultyHitObject(HitObject hitObject, HitObject lastObject, double clockRate, float halfCatcherWidth, List<DifficultyHitObject> objects, int index)
            : base(hitObject, lastObject, clockRate, objects, index)
        {
            float scalingFactor = NormalizedHitObjectRadius / halfCatcherWidth;

            NormalizedPosition = hitObject.Position.X * scalingFactor;
            LastNormalizedPosition = lastObject.Position.X * scalingFactor;

            StrainTime = Math.Max(40, DeltaTime);

            // On the first object, the player starts at the object's last normalized position.
            float lastPlayerPosition = index > 0 ? ((CatchDifficultyHitObject)objects[index - 1]).PlayerPosition : LastNormalizedPosition;

            // Calculate the new player position based on the cursor's potential movement.
            PlayerPosition = Helpers.OsuMathHelper.Clamp(
                lastPlayerPosition,
                NormalizedPosition - 25f,
                NormalizedPosition + 25f
            );

            DistanceMoved = PlayerPosition - lastPlayerPosition;

            // Distance from the last position to the exact position of the current object.
            ExactDistanceMoved = NormalizedPosition - lastPlayerPosition;

            if (lastObject is HitCircleFruits lastFruit && lastFruit.DistanceToHyperDash <= 20 && lastFruit.HyperDash)
                PlayerPosition = NormalizedPosition; //After a hyperdash we ARE in the correct position. Always!
        }
    }
}
