// Stand-in for the XNA framework: SpriteFont, the sprite fonts the player and editor write their text
// sprites with. It names a system font face and a size; the client renders text in that face through its
// own text renderer, so the font holds no glyphs of its own.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteFont
    {
        public SpriteFont(string fontName, float size, bool bold = false)
        {
            FontName = fontName;
            Size = size;
            Bold = bold;
            LineSpacing = (int)Math.Ceiling(size * 2);
        }

        public string FontName { get; }

        public float Size { get; }

        public bool Bold { get; }

        /// <summary>
        /// The distance from one line's top to the next's, in pixels: twice the size, the rendered line
        /// (about 1.6 times the size) and the gap below it.
        /// </summary>
        public int LineSpacing { get; }
    }
}
