/*
 * The search field of a list: an always-listening text box of at most the given number of
 * characters. IsDefault tells that nothing has been typed, so the list shows everything.
 */
using Microsoft.Xna.Framework;
using Zallevan.Engine.Graphics.Font;

namespace osu.Graphics.UserInterface
{
    internal class pSearchBox : pTextBoxOmniscient
    {
        internal pSearchBox(float textSize, Vector2 position, int lengthLimit, TextAlignment alignment)
            : base(textSize, position, GameBase.WindowWidthScaled - 2 * position.X, false)
        {
            LengthLimit = lengthLimit;
            Box.TextAlignment = alignment;
        }

        internal bool IsDefault => Text.Length == 0;
    }
}
