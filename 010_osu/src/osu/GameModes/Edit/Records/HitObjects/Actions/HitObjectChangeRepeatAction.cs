/*
 * Records a change to a slider's repeat count in the editor for undo and redo. SetBackupData keeps
 * the first changed object's segment count, its sound types and both sample-set lists. ChangeState
 * exchanges each stored value with the slider's live value and then recalculates the slider, so
 * undo and redo share one path. HasChange compares the live segment count with the stored one.
 */
using System.Collections.Generic;
using osu.Audio;

using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.Helpers;



namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    //ChangeAdditions handles hitsounds and repeats
    class HitObjectChangeRepeatAction : HitObjectAction
    {
        /// <summary>
        /// Holds one entry, the slider's sound types at backup time; ChangeState reads only index
        /// 0.
        /// </summary>
        private List<HitObjectRecord.SoundAdditionData> soundAdditions;
        private List<SampleSet> sliderSampleSets;
        private List<SampleSet> sliderSampleSetAdditions;
        private int segmentCount;

        internal HitObjectChangeRepeatAction(HitObjectRecord record, Modifier mod = Modifier.None)
            : base(record, mod)
        {
            soundAdditions = new List<HitObjectRecord.SoundAdditionData>();
            sliderSampleSets = new List<SampleSet>();
            sliderSampleSetAdditions = new List<SampleSet>();

            Type = ActionType.HitObject_ChangeRepeat;
        }


        internal override bool SetBackupData()
        {
            // Only the first changed object is backed up, and only if it is a SliderOsu; any other
            // type makes the backup fail by returning false.
            SliderOsu slider = changedObjects[0] as SliderOsu;
            if (slider != null)
            {
                segmentCount = slider.SegmentCount;
                soundAdditions.Add(new HitObjectRecord.SoundAdditionData(slider.SoundTypeList)); //there should only be one for storage ever
                sliderSampleSets.AddRange(slider.SampleSetList);
                sliderSampleSetAdditions.AddRange(slider.SampleSetAdditionList);

                return true;
            }

            return false;
        }

        internal override void RemoveBackupData()
        {
            // Sets the stored count to -1 and queues the three lists on removeList before the base
            // cleanup runs.
            segmentCount = -1;
            removeList.Add(soundAdditions);
            removeList.Add(sliderSampleSets);
            removeList.Add(sliderSampleSetAdditions);

            base.RemoveBackupData();
        }
        internal override bool HasChange
        {
            get
            {
                // The cast is unchecked, so the first changed object must be a SliderOsu here. For
                // example, with 3 segments stored and 5 live, Equals is false and a change is
                // reported.
                return changedObjects.Count > 0 &&
                    !((SliderOsu)changedObjects[0]).SegmentCount.Equals(segmentCount);
            }
        }

        internal override void ChangeState(State undoState)
        {
            SliderOsu slider = changedObjects[0] as SliderOsu;

            if (slider != null)
            {
                ListHelper.Swap(soundAdditions[0].SoundTypes, slider.SoundTypeList);
                ListHelper.Swap(sliderSampleSets, slider.SampleSetList);
                ListHelper.Swap(sliderSampleSetAdditions, slider.SampleSetAdditionList);

                // Exchanges the live and stored counts. Live 5 and stored 3 become live 3 and
                // stored 5, so the next call brings back 5.
                int temp = slider.SegmentCount;
                slider.SegmentCount = segmentCount;
                segmentCount = temp;

                // Recalculates the slider after its segment count and sound lists are replaced.
                slider.UpdateCalculations(true);
            }
        }
    }
}
