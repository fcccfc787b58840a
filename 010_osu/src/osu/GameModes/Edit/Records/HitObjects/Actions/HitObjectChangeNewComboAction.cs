/*
 * Undoable editor action that records the new-combo flag of each changed hit object and toggles
 * between the stored and live values. SetBackupData fills hasNewCombo in the order BackupData
 * visits changedObjects, so index i of the list always pairs with the i-th changed object.
 * HasChange and ChangeState both walk changedObjects in that same order. Because ChangeState swaps
 * each flag, one call undoes the change and the next call redoes it.
 */
using System.Collections.Generic;
using osu.GameplayElements.HitObjects;
using System;

namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    internal sealed class HitObjectChangeNewComboAction : HitObjectAction
    {
        private List<bool> hasNewCombo;

        internal HitObjectChangeNewComboAction(HitObjectRecord record, Modifier mod = Modifier.None)
            : base(record, mod)
        {
            hasNewCombo = new List<bool>();
            Type = ActionType.Combo;
        }

        internal override bool SetBackupData()
        {
            if (!hasNewData)
                throw new NotEnoughObjectsException("osu! did not have any information to store.");

            if (initializeStorage)
                hasNewCombo = new List<bool>();

            BackupData(delegate(HitObject h) { hasNewCombo.Add(h.NewCombo); });

            return true;
        }

        internal override void RemoveBackupData()
        {
            removeList.Add(hasNewCombo);
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                int i = 0;
                // Returns true as soon as any object's flag differs from its backup; an empty
                // changedObjects yields false.
                foreach (object o in changedObjects)
                {
                    if (((HitObject)o).NewCombo != hasNewCombo[i])
                        return true;
                    i++;
                }

                return false;
            }
        }

        internal override void ChangeState(State undoState)
        {
            int i = 0;
            foreach (HitObject o in changedObjects)
            {
                bool temp = o.NewCombo;
                o.NewCombo = hasNewCombo[i];
                hasNewCombo[i] = temp;
                i++;
            }

            // After the flags change, the hit object manager is re-sorted and the affected objects
            // become the editor selection again.
            ActiveManager.hitObjectManager.Sort(false);

            ActiveManager.Editor.Compose.ReplaceSelection(changedObjects);
        }
    }
}
