using System.Collections.Generic;
using osu.Graphics.Sprites;

namespace osu.Graphics
{
    /// <summary>
    /// What stays behind the screens as they change: the sprites of GameBase.spriteManager, which
    /// outlive the screen that added them.
    /// </summary>
    internal sealed class TransitionManager
    {
        /// <summary>
        /// Takes the sprites behind the screens away: at once when instant, else after they fade out
        /// (over 500 ms when fadeOut, else in the next frame).
        /// </summary>
        internal void ClearBackground(bool fadeOut, bool instant)
        {
            SpriteManager background = GameBase.spriteManager;
            if (background == null)
                return;

            if (instant)
            {
                background.Clear();
                return;
            }

            List<pSprite> sprites = new List<pSprite>(background.SpriteList);
            int duration = fadeOut ? 500 : 0;
            sprites.ForEach(s => s.FadeOut(duration));
            GameBase.Scheduler.AddDelayed(() => background.RemoveRange(sprites), duration);
        }
    }
}
