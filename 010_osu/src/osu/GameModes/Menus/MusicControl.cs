using osu.Graphics.Sprites;

namespace osu.GameModes.Menus
{
    /// <summary>
    /// The menu's music control: its own sprites, and whether it shows the playing song's title.
    /// </summary>
    internal static class MusicControl
    {
        internal static SpriteManager SpriteManager = new SpriteManager(true);

        /// <summary>
        /// A full-screen minigame hides the control and asks it to keep its state while it is away.
        /// </summary>
        internal static bool updateHack;

        internal static bool ShowMetadata = true;

        internal static void DisableMetadata()
        {
            ShowMetadata = false;
        }
    }
}
