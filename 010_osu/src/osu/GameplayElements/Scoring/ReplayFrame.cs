/*
 * A single replay sample holding a time, a cursor position and the left and right button states.
 * The second constructor decodes a pButtonState flag set: Left1 sets the left button and Left2
 * sets the right.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using osu_common.Bancho.Objects;

namespace osu.GameplayElements.Scoring
{
    internal struct ReplayFrame
    {
        internal ReplayFrame(int time, Vector2 position, ButtonState left, ButtonState right)
        {
            this.position = position;
            this.left = left;
            this.right = right;
            this.time = time;
        }

        internal ReplayFrame(int time, Vector2 position, pButtonState mouse)
        {
            this.position = position;
            left = (mouse & pButtonState.Left1) > 0 ? ButtonState.Pressed : ButtonState.Released;
            right = (mouse & pButtonState.Left2) > 0 ? ButtonState.Pressed : ButtonState.Released;
            this.time = time;
        }

        internal int time;

        internal ButtonState left, right;

        internal Vector2 position;
    }
}
