/*
 * Records bookmark times added in the editor. Undo removes each of them from the bookmark list,
 * and redo adds them back. It counts as a change only when something was added.
 */
using System;
using System.Collections.Generic;
using osu.GameplayElements;
using osu.GameplayElements.Events;
using osu_common;
using osu_common.Helpers;

namespace osu.GameModes.Edit.Records.Bookmark.Actions
{
    internal sealed class BookmarkAddAction : BookmarkAction
    {
        internal BookmarkAddAction(BookmarkRecord record, Modifier mod) : base(record, mod)
        {
            Type = ActionType.BookmarkAdd;
        }

        internal override bool SetBackupData()
        {
            return true;
        }

        internal override bool HasChange
        {
            get
            {
                return (addedObjects.Count > 0);
            }
        }

        internal override void ChangeState(State undoState)
        {
            switch (undoState)
            {
                case State.Undo:
                    foreach (int i in addedObjects)
                    {
                        HitObjectManager.Bookmarks.Remove(i);
                    }
                    break;
                case State.Redo:
                    foreach (int i in addedObjects)
                    {
                        HitObjectManager.Bookmarks.Add(i);
                    }
                    break;
            }
            // Sorting after either path keeps bookmarks in order, wherever Add places the restored
            // times.
            HitObjectManager.Bookmarks.Sort();
        }
    }
}
