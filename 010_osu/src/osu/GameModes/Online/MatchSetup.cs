namespace osu.GameModes.Online
{
    /// <summary>
    /// A multiplayer match's setup: the match the player is in.
    /// </summary>
    internal partial class MatchSetup
    {
        internal static ClientSideMatch Match;
    }
}
