/*
 * What a slider event is: a tick, a repeat or the slider's end, the points a slider scores.
 */
namespace osu.GameplayElements.HitObjects
{
    public enum SliderEventType
    {
        Tick,
        Repeat,
        End
    }
}
