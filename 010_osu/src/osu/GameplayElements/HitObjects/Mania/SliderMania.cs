/*
 * A slider of another mode as mania notes: one hold in the column of its start, from its start to its
 * end (all its repeats), sounding its head's sound at the start and its tail's at the end.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace osu.GameplayElements.HitObjects.Mania
{
    internal sealed class SliderMania : Slider
    {
        internal readonly List<HitCircleMania> HitObjects = new List<HitCircleMania>();

        internal SliderMania(HitObjectManager hom, int column, Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, CurveTypes curveType, int repeatCount, double sliderLength, List<Vector2> sliderPoints, List<HitObjectSoundType> soundTypes, int comboOffset)
            : base(hom, startPosition, startTime, newCombo, soundType, curveType, repeatCount, sliderLength, sliderPoints, soundTypes, comboOffset)
        {
            HitObjects.Add(new HitCircleManiaLong(hom, column, StartTime, EndTime, soundType)
            {
                SoundTypeStart = soundTypes.Count > 0 ? soundTypes[0] : soundType,
                SoundTypeEnd = soundTypes.Count > 0 ? soundTypes[soundTypes.Count - 1] : soundType,
                SampleSet = SampleSet,
                SampleSetAdditions = SampleSetAdditions,
                SampleSetAtEnd = SampleSet,
                SampleSetAdditionsAtEnd = SampleSetAdditions
            });
        }
    }
}
