namespace osu_common
{
    /// <summary>
    /// What a player is doing, as the server shows it to others.
    /// </summary>
    public enum bStatus
    {
        Idle,
        Afk,
        Playing,
        Editing,
        Modding,
        Multiplayer,
        Watching,
        Submitting,
        Paused,
        Lobby,
        Multiplaying,
        OsuDirect,
        WebBrowsing,
        GaldaRexPainter,
        GaldaRexClicker,
        GaldaRexBlitz
    }
}
