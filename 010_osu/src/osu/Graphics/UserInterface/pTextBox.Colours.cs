/*
 * The colours a text box shows with and without the keyboard focus (a screen may set its own).
 */
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.UserInterface
{
    internal partial class pTextBox
    {
        internal Color BackgroundFocused = new Color(0, 0, 0, 180);
        internal Color BorderFocused = Color.Yellow;

        private Color backgroundUnfocused = new Color(0, 0, 0, 180);

        internal Color BackgroundUnfocused
        {
            get => backgroundUnfocused;
            set
            {
                backgroundUnfocused = value;
                if (!HasFocus)
                    Box.BackgroundColour = value;
            }
        }
    }
}
