/*
 * Undoes and redoes the adding of transformations to storyboard event sprites. Each entry of
 * addedTransformations carries its event, the transformation and the index it held. Undo removes
 * each one from its sprite's list, and redo puts it back at that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using osu.Graphics.Sprites;
using osu.GameplayElements.Events;
using osu.Helpers;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    /// <summary>
    /// Adds a transformation to an event.
    /// </summary>
    internal sealed class EventAddTransformationAction : EventAction
    {
        /// <summary>
        /// Constructs an action that is being reverted.
        /// </summary>
        /// <param name="record"></param>
        internal EventAddTransformationAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.EventAddTransformation;
        }

        internal override bool SetBackupData()
        {
            // Backup not necessary.
            return true;
        }

        /// <summary>
        /// Counts as a change only when at least one transformation was recorded; with an empty
        /// list, undo and redo do nothing.
        /// </summary>
        internal override bool HasChange { get { return addedTransformations.Count > 0; } }

        internal override void ChangeState(EventAction.State undoState)
        {
            switch (undoState)
            {
                case State.Undo:
                    // Remove.
                    foreach (EventRecord.TransformationData td in addedTransformations)
                    {
                        Event e = td.Event;

                        // Entries whose event or sprite is null are skipped instead of failing.
                        if (e != null && e.Sprite != null)
                            e.Sprite.Transformations.Remove(td.Data);
                    }
                    break;

                case State.Redo:
                    // Insert.
                    foreach (EventRecord.TransformationData td in addedTransformations)
                    {
                        Event e = td.Event;

                        if (e != null && e.Sprite != null)
                        {
                            // If the list is now shorter than the saved index, Insert would throw,
                            // so the transformation is appended; for example, index 5 in a list of
                            // 3 items ends up at position 3.
                            if (td.Index >= e.Sprite.Transformations.Count)
                                e.Sprite.Transformations.Add(td.Data);
                            else
                                e.Sprite.Transformations.Insert(td.Index, td.Data);
                        }
                    }
                    break;
            }
        }
    }
}
