/*
 * None is zero, so an unset ScoreMeterType reads as None.
 */
namespace osu.GameModes.Play.Components
{
    public enum ScoreMeterType
    {
        None,
        Colour,
        Error
    }
}
