using Microsoft.Xna.Framework;

namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        /// <summary>
        /// Stays where it is when its manager's view scrolls (a scroll bar, a header).
        /// </summary>
        internal bool ViewOffsetImmune;

        /// <summary>
        /// The scroll of the given manager that applies to this sprite, in field units.
        /// </summary>
        internal Vector2 ViewOffsetIn(SpriteManager manager)
        {
            return manager == null || ViewOffsetImmune ? Vector2.Zero : manager.ViewOffset;
        }
    }
}
