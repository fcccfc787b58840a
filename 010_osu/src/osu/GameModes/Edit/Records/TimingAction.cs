/*
 * Base of the timing actions: the backed-up values of the changed control points, one list per kind
 * of value, filled through BackupData in the order of changedObjects.
 */
using System.Collections.Generic;
using osu.Audio;

namespace osu.GameModes.Edit.Records
{
    internal abstract class TimingAction : Action
    {
        protected List<double> startOffsets;
        protected List<double> beatLengths;
        protected List<bool> kiaiValues;
        protected List<int> volumes;
        protected List<SampleSet> sampleSets;
        protected List<CustomSampleSet> sampleValues;
        protected List<int> tempos;
        protected List<EffectFlags> effectFlags;
        protected double sliderTickRate;
        protected double sliderVelocity;

        internal TimingAction(TimingRecord record, Modifier mod) : base(record, mod) { }

        internal delegate void ApplyBackup(ControlPoint p);

        internal void BackupData(ApplyBackup backup)
        {
            for (int i = storageIndex; i < changedObjects.Count; i++)
                backup((ControlPoint)changedObjects[i]);
        }
    }
}
