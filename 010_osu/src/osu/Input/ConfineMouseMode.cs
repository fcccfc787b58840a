/*
 * Mouse confinement setting; Never is zero and so the default value.
 */
namespace osu.Input
{
    public enum ConfineMouseMode
    {
        Never,
        Fullscreen,
        Always,
    }
}
