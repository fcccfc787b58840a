/*
 * What the taiko objects override on every hit object: whether a click at a point falls on it (on its
 * circle here; a drum object goes by time alone), its colour, and its drawing beside its sprites.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects
{
    public abstract partial class HitObject
    {
        internal virtual bool HitTest(Vector2 testPosition, bool hittableRangeOnly, float radius)
        {
            return Vector2.Distance(Position, testPosition) <= radius;
        }

        /// <summary>
        /// Tints the object's sprites, each keeping its own opacity.
        /// </summary>
        internal virtual void SetColour(Color colour)
        {
            Colour = colour;
            foreach (pSprite p in Sprites)
                p.CurrentColour = new Color(colour.R, colour.G, colour.B, (byte)(p.CurrentAlpha * 255));
        }

        internal virtual void Draw()
        {
        }
    }
}
