/*
 * Undoable move of hit objects, in one of two modes picked by Modifier.WithObjects. In that mode,
 * each non-spinner's base position is stored in startPositions, and ChangeState swaps stored and
 * current positions one by one. Otherwise, only the first non-spinner's position is stored.
 * ChangeState measures how far that object moved from the stored point and shifts every changed
 * non-spinner back by that distance. Spinners are skipped when indexing, so startPositions is indexed
 * by a counter that advances only for non-spinners.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu_common.Helpers;

namespace osu.GameModes.Edit.Records.HitObjects.Actions
{
    internal sealed class HitObjectMoveGamefieldAction : HitObjectAction
    {
        internal HitObjectMoveGamefieldAction(HitObjectRecord record, Modifier mod)
            : base(record, mod)
        {
            // The list is made here once; SetBackupData clears it only when storage is being
            // initialised.
            startPositions = new List<Vector2>();
            Type = ActionType.Move;
        }

        internal override bool SetBackupData()
        {
            if (!hasNewData) throw new Action.NotEnoughObjectsException("coloursActionNoData");

            if (HasModifier(Modifier.WithObjects))
            {
                if (initializeStorage)
                    startPositions.Clear();

                BackupData(h =>
                {
                    //Spinners do not need to move because of a hard requirement for the position to be
                    //a static point (256, 192).
                    if (h is SpinnerOsu)
                        return;

                    startPositions.Add(h.BasePosition);
                });

                return true;
            }

            // Without WithObjects, only this one object's position is kept. The other objects are
            // moved later by the same offset as this one.
            HitObject firstObject = changedObjects.Find(obj => !(obj is SpinnerOsu)) as HitObject;

            // A selection made only of spinners has nothing to record, so no backup is made.
            if (firstObject == null)
                return false;

            firstPosition = firstObject.BasePosition;
            return true;
        }

        internal override bool HasChange
        {
            get
            {
                if (HasModifier(Modifier.WithObjects))
                {
                    // j follows startPositions, which holds no spinner entries, so it advances
                    // only for non-spinners.
                    int j = 0;
                    foreach (HitObject h in changedObjects)
                    {
                        if (h is SpinnerOsu)
                            continue;

                        if (h.BasePosition == startPositions[j])
                        {
                            j++;
                            continue;
                        }
                        return true;
                    }
                    return false;
                }
                foreach (HitObject h in changedObjects)
                {
                    // Only the first non-spinner is compared with the single stored position, as it
                    // is the one whose start was kept.
                    if (!(h is SpinnerOsu)) return h.BasePosition != firstPosition;
                }
                return false;
            }
        }

        internal override void ChangeState(State undoState)
        {
            if (HasModifier(Modifier.WithObjects))
            {
                int j = 0;
                foreach (HitObject h in changedObjects)
                {
                    //Spinners do not need to move because of a hard requirement for the position to be
                    //a static point (256, 192).
                    if (h is SpinnerOsu)
                        continue;

                    // Swapping, rather than just restoring, keeps the current position in the
                    // list, so the next call moves the object back.
                    Vector2 temp = h.BasePosition;
                    h.SetBasePosition(startPositions[j], false);
                    startPositions[j] = temp;
                    j++;
                }

                // The manager is updated only if at least one non-spinner was moved.
                if (j > 0)
                    ActiveManager.hitObjectManager.Update();
            }
            else
            {
                HitObject firstObject = changedObjects.Find(obj => !(obj is SpinnerOsu)) as HitObject;

                // SetBackupData returned false for a selection made only of spinners, so reaching
                // here with no such object throws.
                if (firstObject == null)
                    throw new System.Exception();

                Vector2 temp = firstObject.BasePosition;

                //Find out how much we positionally shifted the first hitobject by.
                float xChange = temp.X - firstPosition.X;
                // Example: stored (100,100) with the object now at (130,90) gives a change of
                // (30,-10).
                float yChange = temp.Y - firstPosition.Y;

                // Storing the current spot lets the next call measure the opposite offset. In the
                // example, the next call reads (100,100) against (130,90) and moves everything
                // back.
                firstPosition = temp;

                //Move the rest of the hitobjects according to that offset.
                foreach (HitObject h in changedObjects)
                    if (!(h is SpinnerOsu))
                        h.SetBasePosition(new Vector2(h.BasePosition.X - xChange, h.BasePosition.Y - yChange), false);

                ActiveManager.hitObjectManager.Update();
            }
        }
    }
}
