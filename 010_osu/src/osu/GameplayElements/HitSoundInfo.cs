/*
 * A hit sound as it is played: its sound types, the sample sets of the normal sound and of the additions
 * (None: as the normal sound), the custom sample index and the volume.
 */
using osu.Audio;
using osu.GameplayElements.HitObjects;

namespace osu.GameplayElements
{
    internal class HitSoundInfo
    {
        internal HitObjectSoundType SoundType;
        internal SampleSet SampleSet;
        internal SampleSet SampleSetAdditions;
        internal CustomSampleSet CustomSampleSet;
        internal int Volume;

        internal HitSoundInfo(HitObjectSoundType soundType, SampleSet sampleSet, CustomSampleSet customSampleSet, int volume, SampleSet sampleSetAdditions)
        {
            SoundType = soundType;
            SampleSet = sampleSet;
            CustomSampleSet = customSampleSet;
            Volume = volume;
            SampleSetAdditions = sampleSetAdditions;
        }
    }
}
