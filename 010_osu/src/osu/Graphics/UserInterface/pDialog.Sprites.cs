/*
 * Sprites a dialog builds up before it shows them: LoadSprites hands them to its sprite manager.
 */
using System.Collections.Generic;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    internal partial class pDialog
    {
        internal List<pSprite> SpriteCollection = new List<pSprite>();

        internal void LoadSprites()
        {
            spriteManager.Add(SpriteCollection);
        }
    }
}
