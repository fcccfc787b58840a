/*
 * Draws the ground strip along the bottom of the screen as tiles that scroll left at 125 units per
 * second, the same speed Obstacle gives its pipes. RefreshAppearance picks the NES or standard
 * base texture from the current background theme, grows the tile pool if needed and lays it out.
 * Update advances and wraps the offset each frame and re-runs Layout. TopY gives the world Y of
 * the ground's top edge.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu_common;
using System.Collections.Generic;

namespace FloppyBord
{
    class ScrollingBase
    {
        private pTexture texture;
        private float scrollOffset;

        private const float speed = 125f;
        private const float depth = 0.55f;

        /// <summary>
        /// Zero when no texture is loaded, so TopY is then the screen's bottom edge.
        /// </summary>
        public int Height => texture?.Height ?? 0;

        public float TopY => FloppyBord.Screen.Y - Height;

        private readonly List<pSprite> tileSprites = new List<pSprite>();

        public ScrollingBase()
        {
            RefreshAppearance();
            Reset();
        }

        public void RefreshAppearance()
        {
            string textureName =
                FloppyBord.CurrentBackgroundTheme == FloppyBord.BackgroundTheme.Nes
                    ? "floppybord-base-nes"
                    : "floppybord-base";

            SetTexture(textureName);
        }

        private void SetTexture(string assetName)
        {
            texture = SkinManager.Load(assetName, SkinSource.All);
            EnsureSprites();
            Layout();
        }

        private void EnsureSprites()
        {
            if (texture == null)
                return;

            // Screen width divided by tile width, plus 3 spare tiles so the scroll shift never
            // leaves a gap. The pool never shrinks.
            int neededTileCount = (FloppyBord.Screen.X / texture.Width) + 3;

            while (tileSprites.Count < neededTileCount)
            {
                var sprite = new pSprite(
                    texture,
                    FieldTypes.Native,
                    OriginTypes.TopLeft,
                    ClockTypes.Game,
                    Vector2.Zero,
                    depth,
                    true,
                    Color.White);

                sprite.OriginPosition = Vector2.Zero;
                sprite.CurrentAlpha = 1f;

                FloppyBord.SpriteManager.Add(sprite);
                tileSprites.Add(sprite);
            }

            for (int i = 0; i < tileSprites.Count; i++)
                tileSprites[i].Texture = texture;
        }

        public void Update()
        {
            if (texture == null)
                return;

            float elapsedSeconds = (float)(osu.GameBase.ElapsedMilliseconds / 1000d);

            // The offset only grows because speed is positive, so wrapping needs only the upper
            // bound. For example, a 336-wide texture at offset 330 after a 0.1 s frame reaches
            // 342.5 and wraps to 6.5.
            scrollOffset += speed * elapsedSeconds;

            while (scrollOffset >= texture.Width)
                scrollOffset -= texture.Width;

            Layout();
        }

        public void Layout()
        {
            if (texture == null)
                return;

            // Bottom-aligns the strip: its top edge sits one texture height above the bottom of
            // the screen.
            float y = FloppyBord.Screen.Y - texture.Height;

            for (int i = 0; i < tileSprites.Count; i++)
            {
                var sprite = tileSprites[i];
                sprite.Texture = texture;
                sprite.CurrentScale = FloppyBord.DisplayScale;
                sprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(
                    (i * texture.Width) - scrollOffset,
                    y));
                sprite.CurrentAlpha = 1f;
            }
        }

        public void Reset()
        {
            scrollOffset = 0f;
            Layout();
        }
    }
}
