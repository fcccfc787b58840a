/*
 * What a knockout render asks of the cursor: its picture and scale, which the knockout players' cursors copy,
 * its colour, and its alpha, which hides it (0) or shows it as CurrentScale does. Buffering is whether a watched
 * replay waits for frames; the knockout's analysis clears it with the other replay state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;

namespace osu.Input
{
    internal static partial class InputManager
    {
        internal static bool Buffering;

        internal sealed partial class SystemCursor
        {
            internal pTexture Texture => TextureManager.Load(@"cursor");

            internal Vector2 VectorScale => Vector2.One;

            internal Color CurrentColour => Color.White;

            internal float CurrentAlpha
            {
                get { return CurrentScale; }
                set { CurrentScale = value; }
            }
        }
    }
}
