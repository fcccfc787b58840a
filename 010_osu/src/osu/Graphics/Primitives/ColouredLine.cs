/*
 * A line that carries its own colour: the slider renderer draws it in that colour unless it is white.
 */
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Primitives
{
    public class ColouredLine : Line
    {
        public Color colour = Color.White;

        public ColouredLine(Microsoft.Xna.Framework.Vector2 p1, Microsoft.Xna.Framework.Vector2 p2)
            : base(p1, p2)
        {
        }
    }
}
