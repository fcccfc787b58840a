/*
 * Whom a comment on a play is for; the program names none of the kinds.
 */
namespace osu.GameModes.Play.Components
{
    internal enum CommentTargets
    {
    }
}
