/*
 * The clock a sprite's transformations are timed against: the game clock or the audio track's.
 */
namespace osu.Graphics.Sprites
{
    public enum ClockTypes
    {
        Game,
        Audio,
        AudioOnce,
        Mode,
        None
    }
}
