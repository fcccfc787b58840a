/*
 * One fruit as the difficulty calculation sees it: its x and the last fruit's, measured so that half the
 * catcher is NormalizedHitObjectRadius wide, and the time to reach it, never under 40 ms.
 */
using System;
using System.Collections.Generic;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.HitObjects;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch.Preprocessing
{
    internal class CatchDifficultyHitObject : DifficultyHitObject
    {
        public const float NormalizedHitObjectRadius = 41;

        public readonly float NormalizedPosition;
        public readonly float LastNormalizedPosition;

        public readonly double StrainTime;

        public CatchDifficultyHitObject(HitObject hitObject, HitObject lastObject, double clockRate, float halfCatcherWidth, List<DifficultyHitObject> objects, int index)
            : base(hitObject, lastObject, clockRate, objects, index)
        {
            float scalingFactor = NormalizedHitObjectRadius / halfCatcherWidth;

            NormalizedPosition = hitObject.Position.X * scalingFactor;
            LastNormalizedPosition = lastObject.Position.X * scalingFactor;

            StrainTime = Math.Max(40, DeltaTime);
        }
    }
}
