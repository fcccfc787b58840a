/*
 * A dialog laid out as a panel of lines: CurrentHeight is where the next line goes. The sprites it
 * collects (and those overlayed on them) are shown when it is displayed, and again by ReDisplay once
 * more were collected; ReDisplay waits for the game's thread, as panels collect while loading, and
 * leaves a dialog closed meanwhile closed.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    internal partial class pDialog
    {
        internal int CurrentHeight;
        internal bool IsDisplayed;
        internal List<pSprite> overlayedSprites = new List<pSprite>();

        internal void AddTextCenter(string text, int x, int increaseVerticalSpacingBy)
        {
            SpriteCollection.Add(new pText(text, 14, new Vector2(GameBase.WindowWidthScaled / 2f + x, CurrentHeight), 1, true, Color.White)
            {
                OriginType = OriginTypes.TopCentre,
                TextAlignment = Zallevan.Engine.Graphics.Font.TextAlignment.Centre
            });
            CurrentHeight += increaseVerticalSpacingBy;
        }

        internal void ReDisplay()
        {
            GameBase.Scheduler.Add(() =>
            {
                if (!closed)
                    Display();
            });
        }

        private void showCollected()
        {
            if (IsDisplayed)
                return;
            IsDisplayed = true;
            spriteManager.RemoveRange(SpriteCollection);
            spriteManager.RemoveRange(overlayedSprites);
            spriteManager.AddRange(SpriteCollection);
            spriteManager.AddRange(overlayedSprites);
        }
    }
}
