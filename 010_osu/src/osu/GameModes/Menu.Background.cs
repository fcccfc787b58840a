using System;
using osu.Graphics.Sprites;

namespace osu.GameModes
{
    internal partial class Menu
    {
        /// <summary>
        /// What other screens show behind themselves: the menu's background picture, or the animated cross menu bar.
        /// </summary>
        internal enum BackgroundImageSource
        {
            MenuBackground,
            CrossMenuBar
        }

        /// <summary>
        /// Raised when the menu shows a new background, so screens showing a copy of it can take the new one.
        /// </summary>
        internal static event EventHandler BackgroundChanged;

        /// <summary>
        /// A sprite of the menu's background for a screen to show behind itself.
        /// </summary>
        internal static pSprite MakeBackgroundSprite() => LoadMenuBackground();
    }
}
