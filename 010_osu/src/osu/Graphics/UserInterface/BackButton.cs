/*
 * The "back" button in the bottom-left corner of a screen. Clicking it, or calling Click (as a
 * screen does for Escape), runs its action once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    internal class BackButton
    {
        internal List<pSprite> SpriteCollection = new List<pSprite>();

        private readonly EventHandler action;
        private readonly pSprite box;

        internal BackButton(EventHandler action, bool playSound = true, bool fadeIn = false, bool hidden = false)
        {
            this.action = action;

            box = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.BottomLeft, ClockTypes.Game, new Vector2(0, 480), 0.99f, true, new Color(238, 51, 153))
            {
                VectorScale = new Vector2(90, 30),
                UseVectorScale = true,
                IsClickable = true,
                HoverEffect = new Transformation(new Color(238, 51, 153), new Color(255, 110, 190), 0, 100)
            };
            box.OnClick += (sender, e) => Click();
            this.playSound = playSound;

            SpriteCollection.Add(box);
            SpriteCollection.Add(new pText("back", 16, new Vector2(45, 465), 0.991f, true, Color.White) { OriginType = OriginTypes.Centre });

            foreach (pSprite p in SpriteCollection)
            {
                if (hidden)
                    p.CurrentAlpha = 0;
                else if (fadeIn)
                    p.FadeInFromZero(300);
            }
        }

        private readonly bool playSound;

        internal void Click()
        {
            if (playSound)
                AudioEngine.PlaySample(@"menuback");
            action?.Invoke(this, EventArgs.Empty);
        }

        internal void Dispose()
        {
            foreach (pSprite p in SpriteCollection)
                p.Dispose();
        }
    }
}
