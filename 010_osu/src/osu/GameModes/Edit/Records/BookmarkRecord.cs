/*
 * Ties editor bookmark changes to the change manager: the record registers itself as a bookmark
 * change and builds the matching undoable action when asked for one.
 */
using osu.GameModes.Edit.Records.Bookmark.Actions;

namespace osu.GameModes.Edit.Records
{
    /// <summary>
    /// Change record capable of altering Timeline bookmarks.
    /// </summary>
    public sealed class BookmarkRecord : ChangeRecord
    {
        /// <summary>
        /// Creates a new record.
        /// </summary>
        /// <param name="manager">Change manager that will own this record.</param>
        public BookmarkRecord(ChangeManager manager)
        {
            InitializeRecord(ChangeType.Bookmark, manager);
        }

        /// <summary>
        /// Maps each bookmark action type to its action class, passing this record and the modifier
        /// along; any other action type throws NotImplementedException.
        /// </summary>
        internal override Action CreateAction(ActionType action, Modifier modifier)
        {
            switch (action)
            {
                case ActionType.Bookmark_MoveTimeline:
                    return new BookmarkMoveTimelineAction(this, modifier);
                case ActionType.Bookmark_Add:
                    return new BookmarkAddAction(this, modifier);
                case ActionType.Bookmark_Remove:
                    return new BookmarkRemoveAction(this, modifier);
                default:
                    throw new System.NotImplementedException();
            }
        }
    }
}
