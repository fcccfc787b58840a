/*
 * One hit object as the difficulty calculation sees it: its times at the play's clock rate, the object
 * before it, and its place among all difficulty objects, through which earlier and later ones are found.
 */
using System.Collections.Generic;
using osu.GameplayElements.HitObjects;

namespace osu.GameplayElements.Beatmaps.Difficulty.Preprocessing
{
    internal class DifficultyHitObject
    {
        private readonly List<DifficultyHitObject> difficultyHitObjects;

        public readonly int Index;
        public readonly HitObject BaseObject;
        public readonly HitObject LastObject;
        public readonly double ClockRate;

        /// <summary>
        /// Milliseconds since the previous object started, at the clock rate.
        /// </summary>
        public readonly double DeltaTime;

        public readonly double StartTime;
        public readonly double EndTime;

        public DifficultyHitObject(HitObject hitObject, HitObject lastObject, double clockRate, List<DifficultyHitObject> objects, int index)
        {
            difficultyHitObjects = objects;
            Index = index;
            BaseObject = hitObject;
            LastObject = lastObject;
            ClockRate = clockRate;
            DeltaTime = (hitObject.StartTime - lastObject.StartTime) / clockRate;
            StartTime = hitObject.StartTime / clockRate;
            EndTime = hitObject.EndTime / clockRate;
        }

        /// <summary>
        /// The object backwardsIndex + 1 places before this one, or null.
        /// </summary>
        public DifficultyHitObject Previous(int backwardsIndex)
        {
            int index = Index - (backwardsIndex + 1);
            return index >= 0 && index < difficultyHitObjects.Count ? difficultyHitObjects[index] : null;
        }

        /// <summary>
        /// The object forwardsIndex + 1 places after this one, or null.
        /// </summary>
        public DifficultyHitObject Next(int forwardsIndex)
        {
            int index = Index + forwardsIndex + 1;
            return index < difficultyHitObjects.Count ? difficultyHitObjects[index] : null;
        }
    }
}
