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
            LineSpacing = (int)Math.Ceiling(size * 1.2f);
        }

        public string FontName { get; }

        public float Size { get; }

        public bool Bold { get; }

        /// <summary>
        /// The height of one line of text, in pixels.
        /// </summary>
        public int LineSpacing { get; }
    }
}
