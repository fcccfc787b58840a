using System.Diagnostics;
using osu.GameModes.Play.Rulesets.Bejeweled;
using osu.Graphics.DirectX11;

namespace osu
{
    public partial class GameBase
    {
        /// <summary>
        /// The DirectX 11 renderer, set when it is created (only where DX11 draws; this machine draws with OpenGL).
        /// </summary>
        internal static Dx11Renderer Dx11Renderer;

        /// <summary>
        /// Milliseconds since the game started, read from the clock itself (it keeps running while the game time stands).
        /// </summary>
        internal static double TimeAccurate => Instance?.clock.Elapsed.TotalMilliseconds ?? 0;

        /// <summary>
        /// The window is wider than the classic 4:3 field.
        /// </summary>
        internal static bool Widescreen => WindowWidthScaled > WindowDefaultWidth;

        /// <summary>
        /// The mode the gem game starts in when its screen is entered next (set by its mode selector).
        /// </summary>
        internal static BejeweledGameMode PendingBejeweledMode;

        /// <summary>
        /// The player's osu!coins; nothing in the client gives any, so it stays null (the FloppyBord store then offers no exchange).
        /// </summary>
        internal static OsuCoins Coins;

        /// <summary>
        /// Opens a web address or file with the program the system has for it.
        /// </summary>
        internal static void ProcessStart(string target)
        {
            Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
        }
    }
}
