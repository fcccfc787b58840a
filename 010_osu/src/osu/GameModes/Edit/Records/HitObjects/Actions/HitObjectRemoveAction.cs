/*
 * Undo record for deleting hit objects. SetBackupData reconciles removedObjects against
 * addedObjects, and ChangeState then reinserts every removed object on Undo or removes them again
 * on Redo. After either direction the selection is refreshed, and the manager is re-sorted and
 * updated so that later code sees a consistent, ordered list.
 */
using osu.GameplayElements.HitObjects;
using osu_common;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.Helpers;
using System;

namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    internal sealed class HitObjectRemoveAction : HitObjectAction
    {
        internal HitObjectRemoveAction(HitObjectRecord record, Modifier mod = Modifier.None)
            : base(record, mod)
        {
            Type = ActionType.HitObject_Remove;
        }

        internal override bool SetBackupData()
        {
            // The reconciliation happens here, before any undo or redo iterates removedObjects.
            ListHelper.RemoveDuplicateValues(removedObjects, addedObjects);

            return true;
        }

        internal override bool HasChange
        {
            get
            {
                // True only when at least one object is still listed as removed after that
                // reconciliation.
                return removedObjects.Count > 0;
            }
        }

        internal override void ChangeState(State undoState)
        {
            switch (undoState)
            {
                case State.Undo:
                    foreach (HitObject hitObject in removedObjects)
                    {
                        ActiveManager.hitObjectManager.Insert(hitObject, false, true);
                    }
                    break;
                case State.Redo:
                    foreach (HitObject hitObject in removedObjects)
                    {
                        ActiveManager.hitObjectManager.Remove(hitObject, false);
                    }
                    break;
            }
            // Runs after the manager's contents change, so the selection reflects the objects now
            // present.
            ActiveManager.Editor.Compose.RefreshSelection();

            //sort just in case some previous hitobjects were added in the wrong place.
            ActiveManager.hitObjectManager.Sort(true);
            // Update comes after Sort, so it works on the reordered list.
            ActiveManager.hitObjectManager.Update();
        }
    }
}
