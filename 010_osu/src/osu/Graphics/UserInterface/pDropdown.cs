using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    /// <summary>
    /// The classic dropdown: the 2014 dropdown, in the face its caller names when it names one.
    /// </summary>
    internal class pDropdown : pDropdown2014
    {
        internal pDropdown(SpriteManager spriteManager, string initialText, Vector2 position)
            : base(spriteManager, initialText, position)
        { }

        internal pDropdown(SpriteManager spriteManager, string initialText, Vector2 position, bool reverse)
            : base(spriteManager, initialText, position, reverse)
        { }

        internal pDropdown(SpriteManager spriteManager, string initialText, Vector2 position, float width, float depth)
            : base(spriteManager, initialText, position, width, depth)
        { }

        internal pDropdown(SpriteManager spriteManager, string initialText, Vector2 position, float width, float depth, bool reverse, bool centre, string fontFace)
            : base(spriteManager, initialText, position, width, depth, reverse, centre)
        {
            FontFace = fontFace;
        }
    }
}
