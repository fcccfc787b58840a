namespace osu.Audio
{
    public partial class ControlPoint
    {
        // The editor's change records read and swap these values by reference.
        internal ref double Offset => ref offset;
        internal ref double BeatLength => ref beatLength;
        internal ref bool KiaiMode => ref kiaiMode;
        internal ref int Volume => ref volume;
        internal ref SampleSet SampleSet => ref sampleSet;
        internal ref CustomSampleSet CustomSamples => ref customSamples;
        internal ref bool TimingChange => ref timingChange;
    }
}
