/*
 * Draws one background texture as a horizontal row of tiles that scrolls at a fixed speed and
 * wraps without seams. SetTexture loads the image, grows the tile pool if needed and lays it out.
 * Update adds speed times frame time to the scroll offset and wraps it into [0, texture width).
 * Layout then places tile i at i texture widths minus that offset. Visibility and a missing
 * texture are both handled through tile alpha; tiles are never removed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Helpers;
using osu_common;
using System.Collections.Generic;

namespace FloppyBord
{
    class RepeatingBackgroundLayer
    {
        private pTexture texture;
        private readonly float depth;
        private readonly float scrollSpeed;
        private float scrollX;
        private readonly List<pSprite> tileSprites = new List<pSprite>();
        private bool visible = true;

        public RepeatingBackgroundLayer(string assetName, float depth, float scrollSpeed)
        {
            this.depth = depth;
            this.scrollSpeed = scrollSpeed;

            SetTexture(assetName);
        }

        public void SetTexture(string assetName)
        {
            texture = SkinManager.Load(assetName, SkinSource.All);
            EnsureSprites();
            Layout();
        }

        public void SetVisible(bool visible)
        {
            this.visible = visible;

            for (int i = 0; i < tileSprites.Count; i++)
                tileSprites[i].CurrentAlpha = (visible && texture != null) ? 1f : 0f;
        }

        public void Reset()
        {
            scrollX = 0f;
            Layout();
        }

        public void Update()
        {
            if (!visible || texture == null)
                return;

            float elapsedSeconds = (float)(osu.GameBase.ElapsedMilliseconds / 1000d);

            scrollX += scrollSpeed * elapsedSeconds;

            // Wrapping by whole texture widths keeps the tiles aligned. The second loop handles a
            // negative scrollSpeed, which scrolls the other way.
            while (scrollX >= texture.Width)
                scrollX -= texture.Width;

            while (scrollX < 0f)
                scrollX += texture.Width;

            Layout();
        }

        private void EnsureSprites()
        {
            if (texture == null)
                return;

            // Enough tiles to span the screen with room for the scroll shift. A 100-wide texture
            // on a 250-wide screen gives 2 + 3 = 5 tiles covering 500 units, which still covers
            // the screen at the full 99-unit shift. The pool only grows, so a wider texture keeps
            // the extra tiles.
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
                // New tiles start transparent until Layout or SetVisible shows them.
                sprite.CurrentAlpha = 0f;

                FloppyBord.SpriteManager.Add(sprite);
                tileSprites.Add(sprite);
            }

            for (int i = 0; i < tileSprites.Count; i++)
                tileSprites[i].Texture = texture;
        }

        /// <summary>
        /// Lays tiles along world y 0, starting at minus the scroll offset. A null texture hides
        /// every tile instead.
        /// </summary>
        private void Layout()
        {
            if (texture == null)
            {
                for (int i = 0; i < tileSprites.Count; i++)
                    tileSprites[i].CurrentAlpha = 0f;
                return;
            }

            float baseX = -scrollX;

            for (int i = 0; i < tileSprites.Count; i++)
            {
                var sprite = tileSprites[i];

                sprite.Texture = texture;
                sprite.OriginPosition = Vector2.Zero;
                sprite.CurrentScale = FloppyBord.DisplayScale;
                sprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(
                    baseX + (i * texture.Width),
                    0f));
                sprite.CurrentAlpha = visible ? 1f : 0f;
            }
        }
    }
}
