/*
 * Declares CSChanger with three named values: Normal, Reversed, None.
 */
namespace osu.valvafen
{
    public enum CSChanger
    {
        Normal,
        Reversed,
        None,
    }
}
