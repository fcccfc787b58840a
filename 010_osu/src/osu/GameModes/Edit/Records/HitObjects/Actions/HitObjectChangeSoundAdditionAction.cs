/*
 * Undoes and redoes changes to the hit-sound additions of selected hit objects, including the
 * per-node sound lists of sliders. SetBackupData saves each object's sound type and, for sliders,
 * a copy of its node sound list. HasChange compares the live objects against those copies.
 * ChangeState swaps saved and live values, so repeating it alternates between undo and redo.
 * Afterwards the selection is restored in the editor, along with any slider node indexes that were
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects.Osu;
using osu_common;
using osu_common.Helpers;
using osu.Helpers;
using Microsoft.Xna.Framework;

namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    internal sealed class HitObjectChangeSoundAdditionAction : HitObjectSoundAction
    {
        internal HitObjectChangeSoundAdditionAction(HitObjectRecord record, Modifier mod = 0)
            : base(record, mod)
        {
            Type = ActionType.HitObjectChangeSoundAddition;
        }
        internal override bool SetBackupData()
        {
            // Throws when no objects were given, so an empty action is rejected.
            if (!hasNewData)
                throw new NotEnoughObjectsException(Strings.SelectAnObject);
            if (initializeStorage)
            {
                soundAdditions = new List<HitObjectRecord.SoundAdditionData>();
                soundAdditionsList = new List<HitObjectRecord.SoundAdditionData>();
            }
            
            // Saved slider node indexes later narrow the slider comparison and are reselected
            // after a state change.
            backupSelectedIndexes(false);
            BackupData(new ApplyBackup(h =>
            {
                soundAdditions.Add(new HitObjectRecord.SoundAdditionData(h.SoundType));
                SliderOsu s = h as SliderOsu;
                if (s != null)
                    soundAdditionsList.Add(new HitObjectRecord.SoundAdditionData(s.SoundTypeList));
            }));
            return true;
        }

        internal override void RemoveBackupData()
        {
            selectedSliderIndexes = null;
            // Both lists are queued for removal before the base cleanup runs.
            removeList.Add(soundAdditions);
            removeList.Add(soundAdditionsList);
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                HitObjectRecord.SoundAdditionData data;
                int index = 0;
                int idxList = 0;
                // soundAdditions has one entry per changed object while soundAdditionsList has one
                // per slider, so idxList moves only on sliders. For circle, slider, circle, slider
                // the indexes run 0 to 3 and 0 to 1.
                foreach (HitObject obj in changedObjects)
                {
                    data = soundAdditions[index];
                    if (obj.SoundType != data.GetSoundType(0))
                        return true;
                    SliderOsu s = obj as SliderOsu;
                    if (s != null)
                    {
                        data = soundAdditionsList[idxList];
                        if (s.SoundTypeList.Count != data.SoundTypes.Count)
                            return true;
                        if (checkSoundList(s.SoundTypeList, data))
                            return true;
                        ++idxList;
                    }
                    ++index;
                }
                return false;
            }
        }

        private bool checkSoundList(List<HitObjectSoundType> soundTypeList, HitObjectRecord.SoundAdditionData data)
        {
            // When slider node indexes were saved, only those nodes are compared; otherwise every
            // saved entry is.
            if (selectedSliderIndexes != null && selectedSliderIndexes.Count > 0)
            {
                foreach (int i in selectedSliderIndexes)
                {
                    if (soundTypeList[i] != data.GetSoundType(i))
                        return true;
                }
                return false;
            }
            for (int i = 0; i < data.SoundTypes.Count; ++i)
            {
                if (soundTypeList[i] != data.GetSoundType(i))
                    return true;
            }
            return false;
        }

        internal override void ChangeState(State undoState)
        {
            int index = 0;
            int idxList = 0;
            SliderOsu s;
            foreach (HitObject obj in changedObjects)
            {
                // Swapping rather than copying keeps the replaced values in storage for the
                // opposite step.
                ListHelper.Swap(soundAdditions[index].SoundTypes, 0, ref obj.SoundType);
                s = obj as SliderOsu;
                if (s != null)
                {
                    ListHelper.Swap(soundAdditionsList[idxList].SoundTypes, s.SoundTypeList);
                    updateUnifiedStatus(s, s.SoundTypeList);
                    ++idxList;
                }
                ++index;
            }
            ActiveManager.Editor.Compose.ReplaceSelection(changedObjects);
            if (selectedSliderIndexes != null)
                ActiveManager.Editor.Compose.SelectIndexes((SliderOsu)changedObjects[0], selectedSliderIndexes, 0);
        }
    }
}
