/*
 * Keeps a single background image fixed at one world position and re-lays it out on every Update
 * so display-scale changes apply. Visibility and a missing texture are both expressed through
 * alpha. The sprite is registered once and is never removed here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu_common;

namespace FloppyBord
{
    class StaticBackgroundSprite
    {
        private pTexture texture;
        private readonly pSprite sprite;
        private readonly Vector2 worldPosition;
        private bool visible = true;

        public StaticBackgroundSprite(
            string assetName,
            float depth,
            Vector2 worldPosition)
        {
            this.worldPosition = worldPosition;

            texture = SkinManager.Load(assetName, SkinSource.All);

            sprite = new pSprite(
                texture,
                FieldTypes.Native,
                OriginTypes.TopLeft,
                ClockTypes.Game,
                Vector2.Zero,
                depth,
                true,
                Color.White);

            sprite.OriginPosition = Vector2.Zero;
            // Starts transparent. Because visible defaults to true, the Layout call below shows it
            // right away if the texture loaded.
            sprite.CurrentAlpha = 0f;

            FloppyBord.SpriteManager.Add(sprite);
            Layout();
        }

        public void SetTexture(string assetName)
        {
            texture = SkinManager.Load(assetName, SkinSource.All);
            sprite.Texture = texture;
            Layout();
        }

        /// <summary>
        /// Only alpha changes here. A null texture keeps the sprite hidden whatever visible is, the
        /// same rule Layout applies.
        /// </summary>
        public void SetVisible(bool visible)
        {
            this.visible = visible;
            sprite.CurrentAlpha = (visible && texture != null) ? 1f : 0f;
        }

        public void Reset()
        {
            Layout();
        }

        public void Update()
        {
            Layout();
        }

        private void Layout()
        {
            if (texture == null)
            {
                sprite.CurrentAlpha = 0f;
                return;
            }

            sprite.Texture = texture;
            sprite.OriginPosition = Vector2.Zero;
            sprite.CurrentScale = FloppyBord.DisplayScale;
            sprite.CurrentPosition = FloppyBord.WorldToScreen(worldPosition);
            sprite.CurrentAlpha = visible ? 1f : 0f;
        }
    }
}
