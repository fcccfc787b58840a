/*
 * Four game modes numbered 0 to 3; OsuStandard and Fruits alias Osu and CatchTheBeat.
 */
namespace osu_common
{
    public enum PlayModes
    {
        Osu = 0,
        Taiko,
        CatchTheBeat,
        OsuMania,
        OsuStandard = Osu,
        Fruits = CatchTheBeat
    }
}
