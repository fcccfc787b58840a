/*
 * A collectible coin for the FloppyBord game. It loads six animation frames for each of four coin
 * types and shows them through one sprite registered with FloppyBord.SpriteManager, which stays
 * hidden until the coin is activated. Callers set a type, a position and an active state. Update
 * then cycles the frames, and TryCollect tests overlap with the player's rectangle, deactivating
 * the coin and returning its value on a hit. SetActive, SetPosition, Update and a successful
 * TryCollect all end in ApplyVisualState, which maps the world Position to the screen and shows or
 * hides the sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu_common;

namespace FloppyBord
{
    internal class FloppyBordCoin
    {
        /// <summary>
        /// The order matters because (int)currentType indexes the outer texture array: Bronze is 0
        /// and Platinum is 3, matching the order of the inner arrays built in the constructor.
        /// </summary>
        public enum CoinType
        {
            Bronze,
            Silver,
            Gold,
            Platinum
        }

        /// <summary>
        /// The outer index is the coin type and the inner index is the animation frame.
        /// </summary>
        readonly pTexture[][] textures;
        readonly pSprite sprite;

        /// <summary>
        /// Seconds each frame is shown, so a six-frame loop lasts 0.84 seconds.
        /// </summary>
        const float frameDuration = 0.14f;

        /// <summary>
        /// Seconds gathered toward the next frame change; Update keeps this below frameDuration.
        /// </summary>
        float animationTime;
        int animationFrame;

        CoinType currentType = CoinType.Bronze;

        /// <summary>
        /// Position is in world coordinates and goes through WorldToScreen. Writing it directly
        /// moves the sprite only at the next ApplyVisualState, while SetPosition applies it at
        /// once.
        /// </summary>
        public Vector2 Position;
        /// <summary>
        /// Assigning Active directly skips the frame reset and sprite update that SetActive
        /// performs.
        /// </summary>
        public bool Active;

        /// <summary>
        /// Taken from the current frame's texture in unscaled texture pixels, so it follows frame
        /// size and ignores DisplayScale.
        /// </summary>
        public int Width
        {
            get { return sprite.Texture.Width; }
        }

        public int Height
        {
            get { return sprite.Texture.Height; }
        }

        /// <summary>
        /// Bronze, and any type not listed, is worth 1.
        /// </summary>
        public int Value
        {
            get
            {
                switch (currentType)
                {
                    case CoinType.Silver: return 3;
                    case CoinType.Gold: return 5;
                    case CoinType.Platinum: return 7;
                    default: return 1;
                }
            }
        }

        /// <summary>
        /// Centred on Position and truncated toward zero. For example, Position (100, 50) with a
        /// 20x16 frame gives the rectangle (90, 42, 20, 16).
        /// </summary>
        public Rectangle BoundingBox
        {
            get
            {
                return new Rectangle(
                    (int)(Position.X - Width / 2f),
                    (int)(Position.Y - Height / 2f),
                    Width,
                    Height);
            }
        }

        public FloppyBordCoin()
        {
            textures = new[]
            {
                new[]
                {
                    SkinManager.Load("floppybord-coin-bronze-1", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-bronze-2", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-bronze-3", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-bronze-4", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-bronze-5", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-bronze-6", true, false, true, SkinSource.All)
                },
                new[]
                {
                    SkinManager.Load("floppybord-coin-silver-1", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-silver-2", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-silver-3", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-silver-4", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-silver-5", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-silver-6", true, false, true, SkinSource.All)
                },
                new[]
                {
                    SkinManager.Load("floppybord-coin-gold-1", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-gold-2", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-gold-3", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-gold-4", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-gold-5", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-gold-6", true, false, true, SkinSource.All)
                },
                new[]
                {
                    SkinManager.Load("floppybord-coin-platinum-1", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-platinum-2", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-platinum-3", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-platinum-4", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-platinum-5", true, false, true, SkinSource.All),
                    SkinManager.Load("floppybord-coin-platinum-6", true, false, true, SkinSource.All)
                }
            };

            // Starts on the first bronze frame at Vector2.Zero; ApplyVisualState sets the real
            // screen position later.
            sprite = new pSprite(
                textures[0][0],
                FieldTypes.Native,
                OriginTypes.Custom,
                ClockTypes.Game,
                Vector2.Zero,
                0.545f,
                true,
                Color.White);

            // A centred origin draws the sprite around Position, matching BoundingBox. It is
            // recomputed after every texture swap because frames may differ in size.
            sprite.OriginPosition = new Vector2(
                sprite.Texture.Width / 2f,
                sprite.Texture.Height / 2f);

            // Hidden until SetActive(true).
            sprite.CurrentAlpha = 0f;

            FloppyBord.SpriteManager.Add(sprite);
        }

        /// <summary>
        /// Restarts the animation on the new type's first frame, but does not change position or
        /// alpha until a later call runs ApplyVisualState.
        /// </summary>
        public void SetType(CoinType type)
        {
            currentType = type;
            animationTime = 0f;
            animationFrame = 0;
            sprite.Texture = textures[(int)currentType][0];
            sprite.OriginPosition = new Vector2(
                sprite.Texture.Width / 2f,
                sprite.Texture.Height / 2f);
        }

        public void SetActive(bool active)
        {
            // The frame reset happens only when going from inactive to active, so calling
            // SetActive(true) again does not restart the animation.
            if (Active != active)
            {
                Active = active;

                if (Active)
                {
                    animationTime = 0f;
                    animationFrame = 0;
                    sprite.Texture = textures[(int)currentType][0];
                    sprite.OriginPosition = new Vector2(
                        sprite.Texture.Width / 2f,
                        sprite.Texture.Height / 2f);
                }
            }

            // Runs even when the state did not change, refreshing position, scale and alpha.
            ApplyVisualState();
        }

        public void SetPosition(Vector2 position)
        {
            Position = position;
            ApplyVisualState();
        }

        /// <summary>
        /// Returns 0 if the coin is inactive or does not overlap; otherwise returns Value and
        /// deactivates, so each activation pays out once. playerBounds must use the same world
        /// coordinates as BoundingBox.
        /// </summary>
        public int TryCollect(Rectangle playerBounds)
        {
            if (!Active)
                return 0;

            if (!playerBounds.Intersects(BoundingBox))
                return 0;

            int value = Value;
            Active = false;
            ApplyVisualState();
            return value;
        }

        public void Update()
        {
            if (Active)
            {
                // Converts elapsed milliseconds to seconds.
                float dt = (float)(osu.GameBase.ElapsedMilliseconds / 1000.0);
                animationTime += dt;

                // A loop rather than an if, so a long frame catches up: 0.30 s gathered advances
                // two frames and leaves 0.02 s.
                while (animationTime >= frameDuration)
                {
                    animationTime -= frameDuration;
                    // Wraps by the frame count, so with six frames, index 5 is followed by 0.
                    animationFrame = (animationFrame + 1) % textures[(int)currentType].Length;

                    sprite.Texture = textures[(int)currentType][animationFrame];
                    sprite.OriginPosition = new Vector2(
                        sprite.Texture.Width / 2f,
                        sprite.Texture.Height / 2f);
                }
            }

            // Also runs while inactive, which keeps the sprite hidden.
            ApplyVisualState();
        }

        /// <summary>
        /// An inactive coin only gets alpha 0, so its screen position and scale are left as they
        /// were.
        /// </summary>
        void ApplyVisualState()
        {
            if (!Active)
            {
                sprite.CurrentAlpha = 0f;
                return;
            }

            sprite.CurrentPosition = FloppyBord.WorldToScreen(Position);
            sprite.CurrentScale = FloppyBord.DisplayScale;
            sprite.CurrentAlpha = 1f;
        }
    }
}
