/*
 * One entry of a sprite menu: a text in the menu's sprite manager, hidden until the menu shows it the given number
 * of pixels below its own place.
 */
using System;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    internal class pSpriteMenuItem : IDisposable
    {
        internal readonly pText Text;
        private readonly SpriteManager spriteManager;

        internal pSpriteMenuItem(SpriteManager spriteManager, pText text)
        {
            this.spriteManager = spriteManager;
            Text = text;
            Text.CurrentAlpha = 0;
            spriteManager.Add(Text);
        }

        internal void Show(int offset)
        {
            Text.CurrentPosition = Text.StartPosition + new Vector2(0, offset);
            Text.FadeIn(100);
        }

        internal void Hide()
        {
            Text.FadeOut(100);
        }

        public void Dispose()
        {
            spriteManager.Remove(Text);
            Text.Dispose();
        }
    }
}
