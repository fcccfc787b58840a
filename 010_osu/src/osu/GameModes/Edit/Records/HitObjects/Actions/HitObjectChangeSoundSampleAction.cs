/*
 * Undoable change of hit sounds, in three modes chosen by the modifier. ChangeSampleType covers
 * both the sample set and its additions, ChangeSliderSampleType covers only the sample set, and
 * ChangeSliderSampleAdditionType covers only the additions. Every object adds one entry to
 * sampleSets or sampleSetAdditions, but only sliders add per-node entries to sampleSetsList and
 * sampleSetAdditionsList. The slider lists therefore use a separate counter that advances only on
 * sliders. All four methods test the modifiers in the same order so that they touch the same
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using osu.Audio;
using osu.Helpers;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;


namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    internal sealed class HitObjectChangeSoundSampleAction : HitObjectSoundAction
    {
        internal HitObjectChangeSoundSampleAction(HitObjectRecord record, Modifier mod = Modifier.None)
            : base(record, mod)
        {
            Type = ActionType.ChangeSampleType;
        }

        internal override bool SetBackupData()
        {
            // An action whose modifier is reported as Modifier.None cannot tell which lists to
            // fill, so it is rejected before any backup happens.
            if (HasModifier(Modifier.None))
                throw new Exception("No modifier was given.");

            if (!hasNewData)
                throw new NotEnoughObjectsException("osu! did not have any information to store.");

            // This call runs before any modifier branch, so it applies in all three modes.
            backupSelectedIndexes(false);

            // Modifiers are tested in a fixed order and only the first match runs, so
            // ChangeSampleType takes precedence over the two slider-only modes.
            if (HasModifier(Modifier.ChangeSampleType))
            {
                // The lists are recreated only when initializeStorage is set; otherwise new
                // entries are appended to the existing lists.
                if (initializeStorage)
                {
                    sampleSets = new List<HitObjectRecord.SampleAdditionData>();
                    sampleSetAdditions = new List<HitObjectRecord.SampleAdditionData>();
                    sampleSetsList = new List<HitObjectRecord.SampleAdditionData>();
                    sampleSetAdditionsList = new List<HitObjectRecord.SampleAdditionData>();
                }

                // HasChange later reads the single-object entries back through GetSampleType(0)
                // and the slider entries node by node.
                BackupData(delegate(HitObject h)
                {
                    sampleSets.Add(new HitObjectRecord.SampleAdditionData(h.SampleSet));
                    sampleSetAdditions.Add(new HitObjectRecord.SampleAdditionData(h.SampleSetAdditions));
                    SliderOsu slider = h as SliderOsu;
                    if (slider != null)
                    {
                        sampleSetsList.Add(new HitObjectRecord.SampleAdditionData(slider.SampleSetList));
                        sampleSetAdditionsList.Add(new HitObjectRecord.SampleAdditionData(slider.SampleSetAdditionList));
                    }
                });


            }
            else if (HasModifier(Modifier.ChangeSliderSampleType))
            {
                // Only the sample-set lists are reset here; the addition lists keep whatever they
                // already held.
                if (initializeStorage)
                {
                    sampleSets = new List<HitObjectRecord.SampleAdditionData>();
                    sampleSetsList = new List<HitObjectRecord.SampleAdditionData>();
                }
                BackupData(delegate(HitObject h)
                {
                    sampleSets.Add(new HitObjectRecord.SampleAdditionData(h.SampleSet));
                    SliderOsu slider = h as SliderOsu;
                    if (slider != null)
                        sampleSetsList.Add(new HitObjectRecord.SampleAdditionData(slider.SampleSetList));
                });

            }
            else if (HasModifier(Modifier.ChangeSliderSampleAdditionType))
            {
                // Only the addition lists are reset here; the sample-set lists are left as they
                // are.
                if (initializeStorage)
                {
                    sampleSetAdditions = new List<HitObjectRecord.SampleAdditionData>();
                    sampleSetAdditionsList = new List<HitObjectRecord.SampleAdditionData>();
                }
                BackupData(delegate(HitObject h)
                {
                    sampleSetAdditions.Add(new HitObjectRecord.SampleAdditionData(h.SampleSetAdditions));
                    SliderOsu slider = h as SliderOsu;
                    if (slider != null)
                        sampleSetAdditionsList.Add(new HitObjectRecord.SampleAdditionData(slider.SampleSetAdditionList));
                });

            }
            return true;
        }

        internal override void RemoveBackupData()
        {
            // removeList receives exactly the lists that SetBackupData filled for this modifier,
            // and this happens before the base call.
            if (HasModifier(Modifier.ChangeSampleType))
            {
                removeList.Add(sampleSets);
                removeList.Add(sampleSetAdditions);
                removeList.Add(sampleSetsList);
                removeList.Add(sampleSetAdditionsList);
            }
            else if (HasModifier(Modifier.ChangeSliderSampleType))
            {
                removeList.Add(sampleSets);
                removeList.Add(sampleSetsList);
            }
            else if (HasModifier(Modifier.ChangeSliderSampleAdditionType))
            {
                removeList.Add(sampleSetAdditions);
                removeList.Add(sampleSetAdditionsList);
            }
            // Clearing the selection makes a later checkSampleList compare every node and makes
            // ChangeState skip node reselection.
            selectedSliderIndexes = null;
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                // index advances for every object and sliderIndex only for sliders, mirroring how
                // the lists were filled. For example, objects circle, slider, circle, slider use
                // sampleSets[0..3] and sampleSetsList[0..1].
                int index = 0;
                int sliderIndex = 0;
                HitObjectRecord.SampleAdditionData data;
                if (HasModifier(Modifier.ChangeSampleType))
                {
                    foreach (HitObject h in changedObjects)
                    {
                        data = sampleSets[index];
                        if (h.SampleSet != data.GetSampleType(0) || h.SampleSetAdditions != sampleSetAdditions[index].GetSampleType(0))
                            return true;

                        SliderOsu slider = h as SliderOsu;
                        if (slider != null)
                        {
                            data = sampleSetsList[sliderIndex];
                            // Node counts are compared first; only once they match does
                            // checkSampleList index both lists up to the backup's count.
                            if (slider.SampleSetList.Count != data.SampleTypes.Count || slider.SampleSetAdditionList.Count != sampleSetAdditionsList[sliderIndex].SampleTypes.Count)
                                return true;
                            if (checkSampleList(slider.SampleSetList, data) || checkSampleList(slider.SampleSetAdditionList, sampleSetAdditionsList[sliderIndex]))
                                return true;

                            sliderIndex++;
                        }
                        index++;
                    }
                    return false;
                }
                if (HasModifier(Modifier.ChangeSliderSampleType))
                {
                    foreach (HitObject h in changedObjects)
                    {
                        data = sampleSets[index];
                        if (h.SampleSet != data.GetSampleType(0))
                            return true;

                        SliderOsu slider = h as SliderOsu;
                        if (slider != null)
                        {
                            data = sampleSetsList[sliderIndex];
                            if (slider.SampleSetList.Count != data.SampleTypes.Count)
                                return true;
                            if (checkSampleList(slider.SampleSetList, data))
                                return true;

                            sliderIndex++;
                        }
                        index++;
                    }
                    return false;
                }
                if (HasModifier(Modifier.ChangeSliderSampleAdditionType))
                {
                    foreach (HitObject h in changedObjects)
                    {
                        data = sampleSetAdditions[index];
                        if (h.SampleSetAdditions != data.GetSampleType(0))
                            return true;

                        SliderOsu slider = h as SliderOsu;
                        if (slider != null)
                        {
                            data = sampleSetAdditionsList[sliderIndex];
                            if (slider.SampleSetAdditionList.Count != data.SampleTypes.Count)
                                return true;
                            if (checkSampleList(slider.SampleSetAdditionList, data))
                                return true;

                            sliderIndex++;
                        }
                        index++;
                    }
                    return false;
                }
                // When none of the three modifiers is set, the action always reports a change.
                return true;
            }
        }

        /// <summary>
        /// Returns true when any compared node differs. With a non-empty selection, only the
        /// selected node indexes are checked; for example, a selection of {2} compares only node 2.
        /// Otherwise every node up to the backup's count is compared.
        /// </summary>
        private bool checkSampleList(List<SampleSet> sampleList, HitObjectRecord.SampleAdditionData data)
        {
            if (selectedSliderIndexes != null && selectedSliderIndexes.Count > 0)
            {
                foreach (int i in selectedSliderIndexes)
                    if (sampleList[i] != data.GetSampleType(i))
                        return true;
                return false;
            }

            for (int i = 0; i < data.SampleTypes.Count; i++)
                if (sampleList[i] != data.GetSampleType(i))
                    return true;

            return false;
        }

        internal override void ChangeState(State undoState)
        {
            int index = 0;
            int sliderIndex = 0;

            // The loops must visit changedObjects in backup order, because the swaps pair backup
            // entries with objects by position, and a second call restores the other state.
            if (HasModifier(Modifier.ChangeSampleType))
            {
                foreach (HitObject h in changedObjects)
                {
                    ListHelper.Swap(sampleSets[index].SampleTypes, 0, ref h.SampleSet);
                    ListHelper.Swap(sampleSetAdditions[index].SampleTypes, 0, ref h.SampleSetAdditions);

                    SliderOsu slider = h as SliderOsu;
                    if (slider != null)
                    {
                        ListHelper.Swap(sampleSetsList[sliderIndex].SampleTypes, slider.SampleSetList);
                        ListHelper.Swap(sampleSetAdditionsList[sliderIndex].SampleTypes, slider.SampleSetAdditionList);
                        // After a full swap the slider refreshes its node samples; the two partial
                        // modes call updateUnifiedStatus on the list that changed instead.
                        slider.UpdateNodalSamples();
                        sliderIndex++;
                    }
                    index++;
                }
            }
            else if (HasModifier(Modifier.ChangeSliderSampleType))
            {
                foreach (HitObject h in changedObjects)
                {
                    ListHelper.Swap(sampleSets[index].SampleTypes, 0, ref h.SampleSet);
                    SliderOsu slider = h as SliderOsu;
                    if (slider != null)
                    {
                        ListHelper.Swap(sampleSetsList[sliderIndex].SampleTypes, slider.SampleSetList);
                        updateUnifiedStatus(slider, slider.SampleSetList);
                        sliderIndex++;
                    }
                    index++;
                }
            }
            else if (HasModifier(Modifier.ChangeSliderSampleAdditionType))
            {
                foreach (HitObject h in changedObjects)
                {
                    ListHelper.Swap(sampleSetAdditions[index].SampleTypes, 0, ref h.SampleSetAdditions);
                    SliderOsu slider = h as SliderOsu;
                    if (slider != null)
                    {
                        ListHelper.Swap(sampleSetAdditionsList[sliderIndex].SampleTypes, slider.SampleSetAdditionList);
                        updateUnifiedStatus(slider, slider.SampleSetAdditionList);
                        sliderIndex++;
                    }
                    index++;
                }
            }

            // The changed objects become the selection again. If slider nodes were selected, those
            // node indexes are reselected on the first changed object, which is cast to SliderOsu,
            // so that case expects a slider in first place.
            ActiveManager.Editor.Compose.ReplaceSelection(changedObjects);
            if (selectedSliderIndexes != null && selectedSliderIndexes.Count > 0)
                ActiveManager.Editor.Compose.SelectIndexes((SliderOsu)changedObjects[0], selectedSliderIndexes, 0);

            // The sample display is refreshed last, after the selection has been restored.
            ActiveManager.Editor.Compose.UpdateSamples();
        }
    }
}
