/*
 * Undoable addition of sprite transformations. Each record in addedTransformations holds the
 * event, the transformation and the index it had in the sprite's list. Undo removes each
 * transformation; redo inserts it back at its recorded index.
 */
using System.Collections.Generic;
using osu.GameModes.Edit.Core;
using Action = osu.GameModes.Edit.Core.Action;
using osu_common.Helpers;
using osu.GameplayElements.Events;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventAddTransformationAction : EventAction
    {
        internal EventAddTransformationAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.EventAddTransformation;
        }

        /// <summary>
        /// The added transformations are already kept in addedTransformations, so nothing more is
        /// captured.
        /// </summary>
        internal override bool SetBackupData() => true;

        internal override bool HasChange => addedTransformations.Count > 0;

        internal override void ChangeState(State undoState)
        {
            switch (undoState)
            {
                case State.Undo:
                    foreach (EventRecord.TransformationData t in addedTransformations)
                    {
                        Event e = t.Event;
                        // Records whose event or sprite is now null are skipped rather than
                        // failing.
                        if (e == null || e.Sprite == null) continue;
                        e.Sprite.Transformations.Remove(t.Data);
                    }
                    break;
                case State.Redo:
                    foreach (EventRecord.TransformationData t in addedTransformations)
                    {
                        Event e = t.Event;
                        if (e == null || e.Sprite == null) continue;
                        // An index past the end is appended instead, because Insert would throw.
                        // Example: index 5 on a list of 3 places the item at position 3.
                        if (t.Index >= e.Sprite.Transformations.Count)
                            e.Sprite.Transformations.Add(t.Data);
                        else
                            e.Sprite.Transformations.Insert(t.Index, t.Data);
                    }
                    break;
            }
        }
    }
}
