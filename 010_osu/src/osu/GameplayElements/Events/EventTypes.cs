/*
 * The kinds of beatmap event, numbered as the [Events] section of a .osu file numbers them.
 */
namespace osu.GameplayElements.Events
{
    public enum EventTypes
    {
        Background = 0,
        Video = 1,
        Break = 2,
        Colour = 3,
        Sprite = 4,
        Sample = 5,
        Animation = 6
    }
}
