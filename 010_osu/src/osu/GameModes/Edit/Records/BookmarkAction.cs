/*
 * Base of the bookmark actions; the bookmark times themselves are the objects they keep.
 */
namespace osu.GameModes.Edit.Records
{
    internal abstract class BookmarkAction : Action
    {
        internal BookmarkAction(BookmarkRecord record, Modifier mod) : base(record, mod) { }
    }
}
