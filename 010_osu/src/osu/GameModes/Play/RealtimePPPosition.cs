/*
 * Screen placement choices for the realtime PP display; Disabled is the zero default.
 */
namespace osu.GameModes.Play
{
    enum RealtimePPPosition { Disabled, AboveHitError, BelowScoreboard, AboveComboCounter, BottomRight, InScoreBoard }
}
