/*
 * The player as the newer callers see it: the play mode that runs, whether the play is running or paused,
 * and whether the cursor is on a slider or spinner.
 */
using osu_common;

namespace osu.GameModes.Play
{
    internal enum PlayerStatus
    {
        Busy,
        Playing,
        Paused
    }

    internal partial class Player
    {
        internal static PlayModes Mode = PlayModes.Osu;

        internal static bool IsSliding => Sliding;

        internal static bool IsSpinning => Spinning;

        internal PlayerStatus Status => Paused ? PlayerStatus.Paused : (denied || Failed || Passed ? PlayerStatus.Busy : PlayerStatus.Playing);
    }
}
