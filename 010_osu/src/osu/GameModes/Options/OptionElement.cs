/*
 * The base of an element of the options list (a dropdown bound to a setting, a spinner); the program's options
 * screen builds its tabs from widgets directly. An element keeps its size and its own sprites, which Dispose frees.
 */
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;

namespace osu.GameModes.Options
{
    internal abstract class OptionElement
    {
        internal Vector2 Size;
        protected readonly SpriteManager spriteManager = new SpriteManager(true);

        public virtual void Dispose()
        {
            spriteManager.Dispose();
        }
    }
}
