/*
 * A text box that widens while it has the focus: FocusedLength then, UnfocusedLength again after.
 */
using Microsoft.Xna.Framework;

namespace osu.Graphics.UserInterface
{
    internal partial class pTextBox
    {
        internal bool ExpandOnFocus;
        internal float FocusedLength;
        internal float UnfocusedLength;

        private void expand(bool focused)
        {
            if (ExpandOnFocus)
                Box.TextBounds = new Vector2(focused ? FocusedLength : UnfocusedLength, Box.TextBounds.Y);
        }
    }
}
