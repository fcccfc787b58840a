/*
 * Fills the window, plus a margin, with a grid of small square sprites and sways the whole grid
 * every frame using game time. Initialize tries to build the grid once, and Update keeps retrying
 * until the block texture loads and at least one block exists. Each block keeps its grid position,
 * so every frame's transform is computed fresh from that position rather than added onto the last
 * frame. The sprites live in a private sprite manager, which Draw renders and Dispose releases.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;

namespace osu.GameModes.Menus
{
    class MenuBlocks : DrawableGameComponent
    {
        /// <summary>
        /// Pairs a sprite with its untransformed grid position and its fitted scale, so each frame
        /// can start again from these values.
        /// </summary>
        private sealed class MenuBlock
        {
            public pSprite Sprite;
            public Vector2 OriginalPosition;
            public float BaseScale;
        }

        bool blocksCreated;
        float rotation;
        float positionOffsetY;
        readonly System.Collections.Generic.List<MenuBlock> blocks = new System.Collections.Generic.List<MenuBlock>();
        private float scale = 1f;

        public MenuBlocks(Game game)
            : base(game)
        {
            Enabled = true;
            Visible = true;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Ensure blocks are created during initialization (graphics should be ready)
            EnsureBlocksCreated();
        }

        private void EnsureBlocksCreated()
        {
            if (blocksCreated)
                return;
            CreateBlocks();
            // Stays false when CreateBlocks returned early, for example with no texture, so the
            // next Update tries again.
            blocksCreated = blocks.Count > 0;
        }

        private void ClearBlocks()
        {
            blocks.Clear();
            if (spriteManager != null)
                spriteManager.Clear(true);
        }

        private void CreateBlocks()
        {
            ClearBlocks();

            // The extra 200 units on each axis push the grid past the window edges.
            float windowWidth = GameBase.WindowWidth + 200f;
            float windowHeight = GameBase.WindowHeight + 200f;

            // Validate window dimensions
            if (windowWidth <= 0 || windowHeight <= 0)
                return;

            // For example, a window width of 800 gives 1000 / 21 = 47.6, which truncates to 47,
            // plus 2, giving 49 columns; the result is then clamped to 1..160 columns and 1..100
            // rows.
            int horizontalBlocks = (int)(windowWidth / 21f) + 2;
            int verticalBlocks = (int)(windowHeight / 21f) + 2;

            horizontalBlocks = Math.Max(1, Math.Min(horizontalBlocks, 160));
            verticalBlocks = Math.Max(1, Math.Min(verticalBlocks, 100));

            // Starting at minus half the size centres the grid on (0,0), the point
            // UpdateTransformations rotates around.
            float offsetX = -windowWidth / 2f;
            float offsetY = -windowHeight / 2f;

            var texture = SkinManager.LoadCurrentMode("menu-hexis-background-block");

            if (texture == null || texture.Width <= 0 || texture.Height <= 0)
                return;

            float desiredSize = 20f;
            float scaleX = desiredSize / texture.Width;
            float scaleY = desiredSize / texture.Height;
            // Fits the texture's longer side to 20 units, so a 40×40 texture gets 0.5; with a
            // 21-unit pitch this leaves a 1-unit gap between blocks.
            float drawScale = Math.Min(scaleX, scaleY);

            for (int y = 0; y < verticalBlocks; y++)
            {
                for (int x = 0; x < horizontalBlocks; x++)
                {
                    // The +10 places the sprite's centre origin in the middle of its 20-unit cell.
                    float px = offsetX + x * 21f + 10f;
                    float py = offsetY + y * 21f + 10f;

                    var sprite = new pSprite(texture, FieldTypes.StandardSnapCentre, OriginTypes.Centre, osu.Graphics.Sprites.ClockTypes.Game, new Vector2(px, py), 1f, true, Color.White);
                    sprite.CurrentScale = drawScale;
                    sprite.Additive = false;
                    sprite.CurrentAlpha = 1f;
                    sprite.StartColour = Color.White;

                    var block = new MenuBlock
                    {
                        Sprite = sprite,
                        OriginalPosition = new Vector2(px, py),
                        BaseScale = drawScale
                    };

                    blocks.Add(block);
                    spriteManager.Add(sprite);
                }
            }
        }

        public override void Update()
        {
            base.Update();

            // Ensure blocks are created if Initialize didn't succeed yet
            EnsureBlocksCreated();

            if (!blocksCreated || blocks.Count == 0)
                return;

            UpdateTransformations();
        }

        private void UpdateTransformations()
        {
            if (!blocksCreated || blocks.Count == 0)
                return;

            // The vertical offset swings ±10 units, the rotation ±0.1 radians and the scale
            // between 0.95 and 1.05, each on its own slow sine wave.
            float timeSeconds = GameBase.Time / 1000.0f;
            positionOffsetY = (float)Math.Sin(timeSeconds * 0.5f) * 10f;
            rotation = (float)Math.Sin(timeSeconds * 0.3f) * 0.1f;
            scale = 1f + (float)Math.Sin(timeSeconds * 0.4f) * 0.05f;

            Vector2 center = Vector2.Zero;
            for (int i = 0; i < blocks.Count; i++)
            {
                var block = blocks[i];
                var sprite = block.Sprite;
                if (sprite == null)
                    continue;

                // Starting from OriginalPosition each frame keeps rounding errors from building up
                // over time.
                Vector2 pos = block.OriginalPosition + new Vector2(0, positionOffsetY);
                Vector2 dir = pos - center;
                float originalDist = dir.Length();
                float ang = (float)Math.Atan2(dir.Y, dir.X) + rotation;
                // Rotates the offset point about the centre while keeping its distance, so the
                // whole grid turns as one.
                pos = center + new Vector2((float)Math.Cos(ang), (float)Math.Sin(ang)) * originalDist;

                sprite.CurrentPosition = pos;
                sprite.StartPosition = pos;

                sprite.CurrentRotation = 0f;
                // Only sprite size changes, not the grid spacing, so blocks pulse in place.
                sprite.CurrentScale = block.BaseScale * scale;
            }
        }

        public override void Draw()
        {
            base.Draw();

            if (spriteManager != null)
                spriteManager.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                blocks.Clear();
                if (spriteManager != null)
                {
                    spriteManager.Dispose();
                    // Setting this to null makes Draw and ClearBlocks skip the manager after
                    // disposal.
                    spriteManager = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A field initializer runs before the constructor, so the manager already exists when
        /// Initialize first builds blocks.
        /// </summary>
        private SpriteManager spriteManager = new SpriteManager(true);
    }
}
