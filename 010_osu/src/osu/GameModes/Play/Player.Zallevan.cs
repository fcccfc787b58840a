namespace osu.GameModes.Play
{
    internal partial class Player
    {
        /// <summary>
        /// Whether a play has its hit objects loaded.
        /// </summary>
        internal static bool Loaded => Instance?.hitObjectManager != null;
    }
}
