/*
 * Records bookmarks moved along the timeline: the bookmark list from before the move is kept when the
 * action is pushed, and undo and redo swap it with the list in use.
 */
using System.Collections.Generic;
using osu.GameplayElements;

namespace osu.GameModes.Edit.Records.Bookmark.Actions
{
    internal sealed class BookmarkMoveTimelineAction : BookmarkAction
    {
        private List<int> bookmarks;

        internal BookmarkMoveTimelineAction(BookmarkRecord record, Modifier mod) : base(record, mod)
        {
            Type = ActionType.Bookmark_MoveTimeline;
        }

        protected override bool usesActiveStorage => false;

        internal override bool SetBackupData()
        {
            bookmarks = new List<int>(HitObjectManager.Bookmarks);
            return true;
        }

        internal override bool HasChange => !bookmarks.TrueForAll(HitObjectManager.Bookmarks.Contains) || bookmarks.Count != HitObjectManager.Bookmarks.Count;

        internal override void ChangeState(State undoState)
        {
            List<int> current = HitObjectManager.Bookmarks;
            HitObjectManager.Bookmarks = bookmarks;
            bookmarks = current;
        }
    }
}
