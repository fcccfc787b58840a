/*
 * Shows and hides a pre-start overlay made of two skin images: a get-ready banner and an
 * instructions image. The constructor creates both sprites with a centred origin and fully
 * transparent. Show places them at the horizontal centre, at a quarter and at half the screen
 * height, applies the display scale and makes them opaque. Hide only drops their alpha back to 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu_common;

namespace FloppyBord
{
    class ReadyMessage
    {
        private readonly pSprite getReadySprite;
        private readonly pSprite instructionsSprite;

        /// <summary>
        /// Both sprites are registered with the shared sprite manager once. Nothing here removes
        /// them; they are only made transparent or opaque.
        /// </summary>
        public ReadyMessage()
        {
            getReadySprite = new pSprite(
                SkinManager.Load("floppybord-getready", SkinSource.All),
                FieldTypes.Native,
                OriginTypes.Custom,
                ClockTypes.Game,
                Vector2.Zero,
                0.7f,
                true,
                Color.White);

            getReadySprite.OriginPosition = new Vector2(
                getReadySprite.Texture.Width / 2f,
                getReadySprite.Texture.Height / 2f);

            getReadySprite.CurrentAlpha = 0f;

            instructionsSprite = new pSprite(
                SkinManager.Load("floppybord-instructions", SkinSource.All),
                FieldTypes.Native,
                OriginTypes.Custom,
                ClockTypes.Game,
                Vector2.Zero,
                0.71f,
                true,
                Color.White);

            instructionsSprite.OriginPosition = new Vector2(
                instructionsSprite.Texture.Width / 2f,
                instructionsSprite.Texture.Height / 2f);

            instructionsSprite.CurrentAlpha = 0f;

            FloppyBord.SpriteManager.Add(getReadySprite);
            FloppyBord.SpriteManager.Add(instructionsSprite);
        }

        /// <summary>
        /// Positions and scale are recomputed on each call, so a change in display scale or
        /// world-to-screen mapping takes effect the next time the message is shown.
        /// </summary>
        public void Show()
        {
            float displayScale = FloppyBord.DisplayScale;

            getReadySprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(
                FloppyBord.Screen.X / 2f,
                FloppyBord.Screen.Y * 0.25f));
            getReadySprite.CurrentScale = displayScale;
            getReadySprite.CurrentAlpha = 1f;

            instructionsSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(
                FloppyBord.Screen.X / 2f,
                FloppyBord.Screen.Y / 2f));
            instructionsSprite.CurrentScale = displayScale;
            instructionsSprite.CurrentAlpha = 1f;
        }

        public void Hide()
        {
            getReadySprite.CurrentAlpha = 0f;
            instructionsSprite.CurrentAlpha = 0f;
        }
    }
}
