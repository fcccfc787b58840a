/*
 * What replay rendering asks of the player: the random seed of the replay to show, and whether this player
 * is the running screen with its beatmap loaded, so that frames can be taken from it.
 */
namespace osu.GameModes.Play
{
    internal partial class Player
    {
        internal static int Seed;

        internal bool ReplayRenderReady => GameBase.RunningGameMode == this && hitObjectManager != null && !denied;
    }
}
