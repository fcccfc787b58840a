/*
 * Undo and redo for adding hit objects, along with any objects removed by the same action. The
 * backup first drops values that appear in both the added and removed lists. Undo removes the
 * added objects and puts back the removed ones; redo does the reverse. Both then refresh the
 * selection, sort the objects and update them.
 */
using System;
using System.Collections.Generic;

using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.Helpers;

namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    internal sealed class HitObjectAddAction : HitObjectAction
    {
        internal HitObjectAddAction(HitObjectRecord record, Modifier mod = Modifier.None)
            : base(record, mod)
        {
            Type = ActionType.Hitobject_Add;
        }

        protected override bool allowListSwapping { get { return true; } }

        internal override bool SetBackupData()
        {
            // Values shared by addedObjects and removedObjects are dropped through ListHelper
            // before anything is replayed.
            ListHelper.RemoveDuplicateValues<object>(addedObjects, removedObjects);
            return true;
        }

        /// <summary>
        /// An action that ended with no added objects counts as no change, even if it holds
        /// removals.
        /// </summary>
        internal override bool HasChange { get { return addedObjects.Count > 0; } }

        internal override void ChangeState(State undoState)
        {
            // The placement object is removed before any hit objects are added or removed.
            ActiveManager.Editor.Compose.RemovePlacementObject();

            // Undo and redo do mirrored steps, so applying them one after the other returns the
            // beatmap to where it started.
            switch (undoState)
            {
                case State.Undo:
                    // Removes objects that were added during the redo state.
                    foreach (HitObject h in addedObjects)
                    {
                        ActiveManager.hitObjectManager.Remove(h, false);
                    }

                    // Put back removed objects from the redo state.
                    if (removedObjects.Count > 0)
                    {
                        foreach (HitObject h in removedObjects)
                        {
                            ActiveManager.hitObjectManager.Add(h, false, true);
                        }
                    }
                    break;

                case State.Redo:
                    // Remove objects that were removed during the undo state.
                    if (removedObjects.Count > 0)
                    {
                        foreach (HitObject h in removedObjects)
                        {
                            ActiveManager.hitObjectManager.Remove(h, false);
                        }
                    }

                    foreach (HitObject h in addedObjects)
                    {
                        ActiveManager.hitObjectManager.Add(h, false, true);
                    }
                    break;
            }

            // The selection is refreshed once every add and remove is done.
            ActiveManager.Editor.Compose.RefreshSelection();

            // Sorting runs once after all adds and removes, not for each object, and Update
            // follows on the sorted objects.
            ActiveManager.hitObjectManager.Sort(true);
            ActiveManager.hitObjectManager.Update();
        }
    }
}
