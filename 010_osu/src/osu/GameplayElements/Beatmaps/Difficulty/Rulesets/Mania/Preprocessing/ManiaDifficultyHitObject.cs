/*
 * One mania note as the difficulty calculation sees it: its column, and the latest earlier note of every
 * column (null where a column had none yet), through which held notes are found.
 */
using System.Collections.Generic;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.HitObjects;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Mania.Preprocessing
{
    internal class ManiaDifficultyHitObject : DifficultyHitObject
    {
        public readonly int Column;

        public readonly ManiaDifficultyHitObject[] PreviousHitObjects;

        public ManiaDifficultyHitObject(HitObject hitObject, HitObject lastObject, double clockRate, List<DifficultyHitObject> objects,
            List<DifficultyHitObject>[] perColumnObjects, int index, int column)
            : base(hitObject, lastObject, clockRate, objects, index)
        {
            Column = column;
            PreviousHitObjects = new ManiaDifficultyHitObject[perColumnObjects.Length];
            for (int i = 0; i < perColumnObjects.Length; i++)
                if (perColumnObjects[i].Count > 0)
                    PreviousHitObjects[i] = (ManiaDifficultyHitObject)perColumnObjects[i][perColumnObjects[i].Count - 1];
        }
    }
}
