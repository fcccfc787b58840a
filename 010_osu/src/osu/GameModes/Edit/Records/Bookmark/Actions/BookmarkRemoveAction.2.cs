/*
 * Records the removal of bookmarks so the editor can undo it by adding the removed bookmarks back
 * and redo it by removing them again. The bookmarks to restore are read from removedObjects, so
 * SetBackupData has nothing to save and simply reports success.
 */
using System;
using System.Collections.Generic;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.Records.Bookmark.Actions
{
    internal sealed class BookmarkRemoveAction : BookmarkAction
    {
        internal BookmarkRemoveAction(BookmarkRecord record, BookmarkRecord.Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.BookmarkRemove;
        }

        internal override bool SetBackupData()
        {
            return true;
        }

        /// <summary>
        /// A removal counts as a change only if it took out at least one bookmark.
        /// </summary>
        internal override bool HasChange { get { return removedObjects.Count > 0; } }

        internal override void ChangeState(State undoState)
        {
            switch (undoState)
            {
                case State.Undo:
                    // add the bookmarks back in
                    foreach (var b in removedObjects) ActiveManager.hitObjectManager.Bookmarks.Add(b);
                    // Re-added bookmarks are not in their original places, so the list is sorted
                    // again.
                    ActiveManager.hitObjectManager.Bookmarks.Sort();
                    break;
                case State.Redo:
                    // remove them again
                    foreach (var b in removedObjects) ActiveManager.hitObjectManager.Bookmarks.Remove(b);
                    ActiveManager.hitObjectManager.Bookmarks.Sort();
                    break;
            }
        }
    }
}
