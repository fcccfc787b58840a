/*
 * A component of the game that is no screen: it holds its own sprites, updated and drawn by the game
 * each frame above the running screen.
 */
using System;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;

namespace osu.Graphics
{
    public abstract class pDrawableComponent : IDisposable
    {
        internal SpriteManager spriteManager;

        protected pDrawableComponent(bool widescreenAware = false)
        {
            spriteManager = new SpriteManager(widescreenAware);
        }

        internal virtual void Update(GameTime gameTime)
        {
            Update();
        }

        internal virtual void Update()
        {
            spriteManager.Update();
        }

        internal virtual void Draw()
        {
            spriteManager.Draw();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                spriteManager.Dispose();
        }
    }
}
