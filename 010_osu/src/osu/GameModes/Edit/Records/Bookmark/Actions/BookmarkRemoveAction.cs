/*
 * Records the removal of editor bookmarks for undo and redo, using the times held in
 * removedObjects. Undo adds those times back to HitObjectManager.Bookmarks, and redo removes them
 * again; both then sort the list.
 */
using System.Collections.Generic;
using osu.GameplayElements;

namespace osu.GameModes.Edit.Records.Bookmark.Actions
{   
    class BookmarkRemoveAction : BookmarkAction
    {
        //bookmark
        //necessary data:removed int

        internal BookmarkRemoveAction(BookmarkRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Bookmark_Remove;
        }

        internal override bool SetBackupData()
        {
            //don't need to store data because key objects act upon are separate
            return true;
        }


        internal override bool HasChange
        {
            get
            {
                // An action that removed no times reports no change.
                return removedObjects.Count > 0;
            }
        }

        internal override void ChangeState(State undoState)
        {
            switch (undoState)
            {
                case State.Undo:

                    //undo remove is done with reInsert
                    foreach (int time in removedObjects)
                    {
                        HitObjectManager.Bookmarks.Add(time);
                    }

                    // Add appends at the end, so sorting puts the re-inserted times back into time
                    // order.
                    HitObjectManager.Bookmarks.Sort();

                    break;

                case State.Redo:

                    //redo remove is done with remove
                    foreach (int time in removedObjects)
                    {
                        // List.Remove drops only the first matching entry, so each stored time
                        // removes one bookmark at that time.
                        HitObjectManager.Bookmarks.Remove(time);
                    }

                    HitObjectManager.Bookmarks.Sort();

                    break;
            }
        }
    }
}
