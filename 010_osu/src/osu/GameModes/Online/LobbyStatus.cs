namespace osu.GameModes.Online
{
    /// <summary>
    /// Where the player stands in multiplayer: outside it, in the lobby, in a match's setup, or playing.
    /// </summary>
    internal enum LobbyStatus
    {
        Off,
        Idle,
        Setup,
        MapSelect,
        ReadyToPlay,
        Playing,
        Play = Playing
    }
}
