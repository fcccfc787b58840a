/*
 * The editor adds a screen's sprites as a group under one tag.
 */
using System.Collections.Generic;

namespace osu.Graphics.Sprites
{
    public partial class SpriteManager
    {
        internal void Add(IEnumerable<pSprite> sprites, object tag)
        {
            foreach (pSprite s in sprites)
            {
                if (s.Tag == null)
                    s.Tag = tag;
                Add(s);
            }
        }
    }
}
