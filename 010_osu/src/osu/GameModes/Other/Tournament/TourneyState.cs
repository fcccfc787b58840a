/*
 * Initialising is member zero, so a TourneyState field left unset reads as Initialising.
 */
namespace osu.GameModes.Other.Tournament
{
    internal enum TourneyState
    {
        Initialising,
        Idle,
        WaitingForClients,
        Playing,
        Ranking,
    }
}
