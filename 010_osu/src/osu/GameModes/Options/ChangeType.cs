/*
 * Kinds of change entry, with None as the zero default.
 */
namespace osu.GameModes.Options
{
    public enum ChangeType { None, Added, Fixed, Removed }
}
