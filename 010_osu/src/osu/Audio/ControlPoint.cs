/*
 * One timing point of a beatmap: from offset on, a beat lasts beatLength ms (an inherited point, with a
 * negative beatLength, only makes the slider velocity of its section -100 / beatLength times as fast),
 * with its time signature, hit-sound set, custom sample index and volume, and whether kiai time is on.
 */
namespace osu.Audio
{
    public partial class ControlPoint
    {
        internal double offset;
        internal double beatLength;
        internal int timeSignature = 4;
        internal SampleSet sampleSet = SampleSet.Normal;
        internal CustomSampleSet customSamples;
        internal int volume = 100;
        internal bool timingChange = true;
        internal bool kiaiMode;

        internal ControlPoint()
        {
        }

        internal ControlPoint(double offset, double beatLength, int timeSignature, SampleSet sampleSet, int customSamples, int volume, bool timingChange, bool kiaiMode)
        {
            this.offset = offset;
            this.beatLength = beatLength;
            this.timeSignature = timeSignature;
            this.sampleSet = sampleSet;
            this.customSamples = (CustomSampleSet)customSamples;
            this.volume = volume;
            this.timingChange = timingChange;
            this.kiaiMode = kiaiMode;
        }

        /// <summary>
        /// What an inherited point multiplies the beat length by for slider speed (1 for a timing change), kept
        /// between 0.1 and 10: -50 halves it, doubling the speed.
        /// </summary>
        internal float bpmMultiplier => beatLength >= 0 ? 1 : (float)System.Math.Min(10, System.Math.Max(0.1, -beatLength / 100));

        internal ControlPoint Clone()
        {
            return (ControlPoint)MemberwiseClone();
        }
    }
}
