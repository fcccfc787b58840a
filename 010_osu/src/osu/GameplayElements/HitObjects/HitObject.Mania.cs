/*
 * The custom sample set of an object's sounds (none: the timing point's).
 */
using osu.Audio;

namespace osu.GameplayElements.HitObjects
{
    public abstract partial class HitObject
    {
        internal CustomSampleSet CustomSampleSet;
    }
}
