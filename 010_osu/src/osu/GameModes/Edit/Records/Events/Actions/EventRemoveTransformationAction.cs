/*
 * Undoable removal of sprite transformations, the mirror of the add action. Each record in
 * removedTransformations keeps the event, the transformation and its former index. Undo puts each
 * transformation back at that index, and redo removes it again.
 */
using System.Collections.Generic;
using osu.GameModes.Edit.Core;
using Action = osu.GameModes.Edit.Core.Action;
using osu_common.Helpers;
using osu.GameplayElements.Events;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventRemoveTransformationAction : EventAction
    {
        internal EventRemoveTransformationAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.EventRemoveTransformation;
        }

        /// <summary>
        /// The removed transformations are already kept in removedTransformations, so nothing more
        /// is captured.
        /// </summary>
        internal override bool SetBackupData() => true;

        internal override bool HasChange => removedTransformations.Count > 0;

        internal override void ChangeState(State undoState)
        {
            switch (undoState)
            {
                case State.Undo:
                    foreach (EventRecord.TransformationData t in removedTransformations)
                    {
                        Event e = t.Event;
                        // Records whose event or sprite is now null are skipped rather than
                        // failing.
                        if (e == null || e.Sprite == null) continue;
                        // An index at or past the current count is appended, since Insert accepts
                        // at most Count. Records are restored in list order, so earlier inserts
                        // can shift the positions of later ones.
                        if (t.Index >= e.Sprite.Transformations.Count)
                            e.Sprite.Transformations.Add(t.Data);
                        else
                            e.Sprite.Transformations.Insert(t.Index, t.Data);
                    }
                    break;
                case State.Redo:
                    foreach (EventRecord.TransformationData t in removedTransformations)
                    {
                        Event e = t.Event;
                        if (e == null || e.Sprite == null) continue;
                        // Removal finds the transformation by the stored object, not by its index.
                        e.Sprite.Transformations.Remove(t.Data);
                    }
                    break;
            }
        }
    }
}
