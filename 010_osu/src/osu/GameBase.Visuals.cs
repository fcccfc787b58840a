namespace osu
{
    public partial class GameBase
    {
        internal static float WindowRatioInverse => 1 / WindowRatio;

        /// <summary>
        /// The options screen while it is the running mode.
        /// </summary>
        internal static GameModes.Menus.Options Options => RunningGameMode as GameModes.Menus.Options;
    }
}
