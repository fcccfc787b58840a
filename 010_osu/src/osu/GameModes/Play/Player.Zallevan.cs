namespace osu.GameModes.Play
{
    internal partial class Player
    {
        /// <summary>
        /// Whether a play has its hit objects loaded.
        /// </summary>
        internal static bool Loaded => Instance?.hitObjectManager != null;

        /// <summary>
        /// Made when first asked for after a multiplayer match started (PlayerVs.Reset clears it).
        /// </summary>
        protected static Components.Scoreboard matchScoreboard;

        /// <summary>
        /// The players of the last multiplayer match with the latest scores it reported.
        /// </summary>
        internal static Components.Scoreboard scoreBoard => matchScoreboard ??= PlayerVs.Match == null ? null : new Components.Scoreboard(PlayerVs.Match, PlayerVs.Scores);
    }
}
