/*
 * Models one pair of scrolling pipes with a passable gap, plus an optional coin in that gap.
 * Recycle (or SetObstaclePositions) picks a random gap height and stores it as top and bottom
 * offsets from Position.Y. Layout turns Position and those offsets into screen positions for two
 * capped pipe sprites and two stretched fill strips. Update moves the pipe left each frame and
 * then lays it out again. The collision, landing, scoring and coin methods all read the same
 * derived GapTop and GapBottom lines, so they match what is drawn as long as the offsets were
 * computed for the current texture.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Helpers;
using osu_common;

namespace FloppyBord
{
    class Obstacle
    {
        /// <summary>
        /// World-space centre of the pipe pair: X is the pipe's horizontal centre, and Y is the
        /// reference that both gap offsets are added to.
        /// </summary>
        public Vector2 Position;
        public Vector2 Velocity;
        private readonly pTexture greenTexture;
        private readonly pTexture redTexture;
        private readonly pTexture retroTexture;
        /// <summary>
        /// Current pipe texture, always one of the three loaded above. Width, Height and every gap
        /// edge derive from it, and it changes only through RefreshPipeTexture.
        /// </summary>
        private pTexture texture;

        private pSprite pipeTop;
        private pSprite pipeBottom;
        private pSprite pipeTopFill;
        private pSprite pipeBottomFill;

        public int Width => texture.Width;
        public int Height => texture.Height;

        /// <summary>
        /// Offsets from Position.Y to the centres of the top and bottom pipe sprites, set by
        /// SetObstaclePositions. They include Height, so they fit the texture that was current at
        /// that call.
        /// </summary>
        private float topOffset;
        private float bottomOffset;

        private float gapCenter;

        /// <summary>
        /// Edges of the opening: the top sprite's lower edge and the bottom sprite's upper edge.
        /// With Position.Y at the screen's vertical centre, GapTop is gapCenter - 45 and GapBottom
        /// is gapCenter + 45, e.g. 155 and 245 for a gap centre of 200.
        /// </summary>
        private float GapTop => Position.Y + topOffset + (Height / 2f);
        private float GapBottom => Position.Y + bottomOffset - (Height / 2f);

        public float GapCenter => gapCenter;

        /// <summary>
        /// Collision box for the upper pipe: the pipe's full width, from world y -100 (above the
        /// screen top) down to GapTop. Values are truncated to whole units, and a negative height
        /// is clamped to 0.
        /// </summary>
        public Rectangle TopBoundingBox
        {
            get
            {
                int x = (int)(Position.X - (Width / 2f));
                int y = -100;
                int height = (int)(GapTop + 100f);

                if (height < 0)
                    height = 0;

                return new Rectangle(x, y, Width, height);
            }
        }
        /// <summary>
        /// Collision box for the lower pipe, running from GapBottom to the bottom of the screen. A
        /// gap bottom below the screen gives a height that is clamped to 0.
        /// </summary>
        public Rectangle BottomBoundingBox
        {
            get
            {
                int x = (int)(Position.X - (Width / 2f));
                int y = (int)GapBottom;
                int height = FloppyBord.Screen.Y - y;

                if (height < 0)
                    height = 0;

                return new Rectangle(x, y, Width, height);
            }
        }

        /// <summary>
        /// Horizontal speed in world units per second. Velocity is set to minus this so pipes move
        /// left: 125 units in one second, or 2 units in a 16 ms frame.
        /// </summary>
        private int speedHorizontal = 125;
        /// <summary>
        /// Set once the pipe has passed the player, so TryScore counts each pipe only once. Reset
        /// and Recycle clear it.
        /// </summary>
        private bool hasScored;

        /// <summary>
        /// The coin is created once and reused; hasCoin decides whether it is shown and can be
        /// collected.
        /// </summary>
        private readonly FloppyBordCoin coin;
        private bool hasCoin;

        /// <summary>
        /// Loads all three pipe textures up front, so a later style change only swaps references.
        /// The sprites must exist before RefreshPipeTexture runs, because it writes their textures,
        /// origins and source rectangles. Reset then sets velocity and clears the score and coin
        /// state. Gap offsets stay zero until Recycle or SetObstaclePositions is called.
        /// </summary>
        public Obstacle()
        {
            greenTexture = SkinManager.Load("floppybord-pipe-green", SkinSource.All);
            redTexture = SkinManager.Load("floppybord-pipe-red", SkinSource.All);
            retroTexture = SkinManager.Load("floppybord-pipe-retro", SkinSource.All);
            texture = greenTexture;

            pipeTop = new pSprite(
                texture,
                FieldTypes.Native,
                OriginTypes.Custom,
                ClockTypes.Game,
                Vector2.Zero,
                0.5f,
                true,
                Color.White);

            pipeBottom = new pSprite(
                texture,
                FieldTypes.Native,
                OriginTypes.Custom,
                ClockTypes.Game,
                Vector2.Zero,
                0.5f,
                true,
                Color.White);

            pipeTopFill = new pSprite(
                texture,
                FieldTypes.Native,
                OriginTypes.TopLeft,
                ClockTypes.Game,
                Vector2.Zero,
                0.49f,
                true,
                Color.White);

            pipeBottomFill = new pSprite(
                texture,
                FieldTypes.Native,
                OriginTypes.TopLeft,
                ClockTypes.Game,
                Vector2.Zero,
                0.49f,
                true,
                Color.White);

            // A centre origin makes the top pipe's rotation by pi turn about its middle. That
            // rotation mirrors both axes, and the horizontal flip undoes the left-right mirror,
            // leaving the top pipe upside down with its cap facing the gap.
            Vector2 origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
            pipeTop.OriginPosition = origin;
            pipeTop.CurrentRotation = MathHelper.Pi;
            pipeTop.SpriteEffect = SpriteEffects.FlipHorizontally;

            pipeBottom.OriginPosition = origin;

            // Each fill strip draws only the texture's last pixel row, at full width. Layout
            // stretches that one row vertically with VectorScale to carry the pipe body on to the
            // screen edge.
            pipeTopFill.DrawLeft = 0;
            pipeTopFill.DrawTop = texture.Height - 1;
            pipeTopFill.DrawWidth = texture.Width;
            pipeTopFill.DrawHeight = 1;
            pipeTopFill.UseVectorScale = true;

            pipeBottomFill.DrawLeft = 0;
            pipeBottomFill.DrawTop = texture.Height - 1;
            pipeBottomFill.DrawWidth = texture.Width;
            pipeBottomFill.DrawHeight = 1;
            pipeBottomFill.UseVectorScale = true;

            FloppyBord.SpriteManager.Add(pipeTopFill);
            FloppyBord.SpriteManager.Add(pipeBottomFill);
            FloppyBord.SpriteManager.Add(pipeTop);
            FloppyBord.SpriteManager.Add(pipeBottom);

            Velocity = new Vector2(-speedHorizontal, 0f);

            coin = new FloppyBordCoin();
            hasCoin = false;

            RefreshPipeTexture();
            Reset();
        }

        /// <summary>
        /// Chooses the texture for a pipe style. Random draws again on each call, so each recycled
        /// pipe may get a different colour. Auto follows the background theme: Sunset gives red,
        /// Nes gives retro, anything else gives green. Any other mode falls back to green.
        /// </summary>
        private pTexture GetPipeTextureForMode(FloppyBord.PipeMode mode)
        {
            switch (mode)
            {
                case FloppyBord.PipeMode.Red:
                    return redTexture;
                case FloppyBord.PipeMode.Retro:
                    return retroTexture;
                case FloppyBord.PipeMode.Random:
                    switch (RNG.Next(0, 3))
                    {
                        case 0: return greenTexture;
                        case 1: return redTexture;
                        default: return retroTexture;
                    }
                case FloppyBord.PipeMode.Auto:
                    switch (FloppyBord.CurrentBackgroundTheme)
                    {
                        case FloppyBord.BackgroundTheme.Sunset: return redTexture;
                        case FloppyBord.BackgroundTheme.Nes: return retroTexture;
                        default: return greenTexture;
                    }
                default:
                    return greenTexture;
            }
        }

        public void RefreshAppearance()
        {
            RefreshPipeTexture();
            Layout();
        }

        /// <summary>
        /// Reads the configured pipe mode and applies the chosen texture to all four sprites. It
        /// redoes the origin and the one-row source rectangle because the new texture may differ in
        /// size. It does not recompute the gap offsets; Recycle runs it before SetObstaclePositions
        /// so the offsets use the new Height.
        /// </summary>
        private void RefreshPipeTexture()
        {
            texture = GetPipeTextureForMode(ConfigManager.sCurrentFloppyBordPipeMode);

            pipeTop.Texture = texture;
            pipeBottom.Texture = texture;
            pipeTopFill.Texture = texture;
            pipeBottomFill.Texture = texture;

            Vector2 origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
            pipeTop.OriginPosition = origin;
            pipeBottom.OriginPosition = origin;

            pipeTopFill.DrawLeft = 0;
            pipeTopFill.DrawTop = texture.Height - 1;
            pipeTopFill.DrawWidth = texture.Width;
            pipeTopFill.DrawHeight = 1;

            pipeBottomFill.DrawLeft = 0;
            pipeBottomFill.DrawTop = texture.Height - 1;
            pipeBottomFill.DrawWidth = texture.Width;
            pipeBottomFill.DrawHeight = 1;
        }

        /// <summary>
        /// Chooses a random gap centre between the bounds and converts it into the two sprite
        /// offsets. When a previous gap centre is given, the range is narrowed to within 160 of it.
        /// For example, bounds 100..400 with previous 350 give 190..400.
        /// </summary>
        public void SetObstaclePositions(float minGapCenter, float maxGapCenter, float? previousGapCenter = null)
        {
            float screenCenterY = FloppyBord.Screen.Y / 2f;

            float clampedMinGapCenter = minGapCenter;
            float clampedMaxGapCenter = maxGapCenter;

            if (previousGapCenter.HasValue)
            {
                clampedMinGapCenter = Math.Max(clampedMinGapCenter, previousGapCenter.Value - 160f);
                clampedMaxGapCenter = Math.Min(clampedMaxGapCenter, previousGapCenter.Value + 160f);
            }

            // If the bounds and the previous-gap window do not overlap, the window is dropped and
            // the midpoint of the original bounds is used. For example, bounds 100..150 with
            // previous 400 give 240..150, so the gap centre becomes 125.
            if (clampedMaxGapCenter < clampedMinGapCenter)
                clampedMaxGapCenter = clampedMinGapCenter = (minGapCenter + maxGapCenter) / 2f;

            gapCenter = RNG.Next((int)clampedMinGapCenter, (int)clampedMaxGapCenter + 1);

            // These offsets put the top sprite's lower edge 45 above the gap centre and the bottom
            // sprite's upper edge 45 below it, measured from the screen's vertical centre. That
            // gives a 90-unit opening.
            topOffset = gapCenter - 45f - (Height / 2f) - screenCenterY;
            bottomOffset = gapCenter + 45f + (Height / 2f) - screenCenterY;
        }

        /// <summary>
        /// Converts world positions to screen positions for every sprite and applies the current
        /// display scale. It must run after anything that moves the pipe or changes its texture or
        /// offsets. A fill strip whose computed height is zero or less is bypassed instead of being
        /// scaled.
        /// </summary>
        public void Layout()
        {
            float displayScale = FloppyBord.DisplayScale;

            Vector2 topWorldPosition = new Vector2(
                Position.X,
                Position.Y + topOffset);

            Vector2 bottomWorldPosition = new Vector2(
                Position.X,
                Position.Y + bottomOffset);

            pipeTop.CurrentPosition = FloppyBord.WorldToScreen(topWorldPosition);
            pipeTop.CurrentScale = displayScale;

            pipeBottom.CurrentPosition = FloppyBord.WorldToScreen(bottomWorldPosition);
            pipeBottom.CurrentScale = displayScale;

            float worldLeftX = Position.X - (Width / 2f);

            // The top fill covers world y -100 down to the top edge of the top pipe sprite (GapTop
            // - Height). This matches the upper bound of the top bounding box.
            float topFillHeight = GapTop - Height + 100f;

            if (topFillHeight > 0)
            {
                pipeTopFill.Bypass = false;
                pipeTopFill.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(worldLeftX, -100f));
                pipeTopFill.CurrentScale = displayScale;
                pipeTopFill.VectorScale = new Vector2(1f, topFillHeight);
            }
            else
            {
                pipeTopFill.Bypass = true;
            }

            // The bottom fill starts at the lower edge of the bottom pipe sprite and runs to the
            // bottom of the screen.
            float bottomFillY = GapBottom + Height;
            float bottomFillHeight = FloppyBord.Screen.Y - bottomFillY;

            if (bottomFillHeight > 0)
            {
                pipeBottomFill.Bypass = false;
                pipeBottomFill.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(worldLeftX, bottomFillY));
                pipeBottomFill.CurrentScale = displayScale;
                pipeBottomFill.VectorScale = new Vector2(1f, bottomFillHeight);
            }
            else
            {
                pipeBottomFill.Bypass = true;
            }

            UpdateCoinPosition();
        }

        /// <summary>
        /// Advances the pipe by Velocity times the frame time in seconds, then re-lays out the
        /// sprites and updates the coin. Nothing here detects the pipe leaving the screen.
        /// </summary>
        public void Update()
        {
            Position += Velocity * (float)(osu.GameBase.ElapsedMilliseconds / 1000d);
            Layout();
            coin.Update();
        }

        /// <summary>
        /// Returns true only on the first call after the pipe's centre X has moved left of playerX.
        /// Later calls return false until Reset or Recycle.
        /// </summary>
        public bool TryScore(float playerX)
        {
            if (hasScored)
                return false;

            if (Position.X < playerX)
            {
                hasScored = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether a player moving up or level inside the opening has reached the top pipe's
        /// lower edge; ceilingY is set to GapTop even when the result is false. The player's centre
        /// must be more than 8 units inside both pipe edges and below GapTop, with its head top no
        /// more than 12 above GapTop. For example, with GapTop 155 and a 40-tall player, a centre Y
        /// of 163 or more qualifies.
        /// </summary>
        public bool TryGetDeathCeilingY(FloppyBordPlayer player, out float ceilingY)
        {
            ceilingY = GapTop;

            float playerLeft = player.Position.X - (player.Width / 2f);
            float playerRight = player.Position.X + (player.Width / 2f);

            float pipeLeft = Position.X - (Width / 2f);
            float pipeRight = Position.X + (Width / 2f);

            bool horizontalOverlap = playerRight > pipeLeft && playerLeft < pipeRight;

            bool strictlyCenteredAboveOpening =
                player.Position.X > pipeLeft + 8f &&
                player.Position.X < pipeRight - 8f;

            bool movingUpOrLevel = player.Velocity.Y <= 0f;

            bool belowCeiling = player.Position.Y > GapTop;

            // Allow a small collision tolerance so clipping into the opening still kills you.
            bool topOfHeadPastCeiling = player.Position.Y - (player.Height / 2f) >= GapTop - 12f;

            return horizontalOverlap &&
                   strictlyCenteredAboveOpening &&
                   movingUpOrLevel &&
                   belowCeiling &&
                   topOfHeadPastCeiling;
        }

        /// <summary>
        /// Mirrors TryGetDeathCeilingY for the bottom pipe, with the same 8-unit centring margin.
        /// The player must be moving down or level and above GapBottom, with its lower edge no more
        /// than 12 below GapBottom. landingY is set to GapBottom even when the result is false.
        /// </summary>
        public bool TryGetDeathLandingY(FloppyBordPlayer player, out float landingY)
        {
            landingY = GapBottom;

            float playerLeft = player.Position.X - (player.Width / 2f);
            float playerRight = player.Position.X + (player.Width / 2f);

            float pipeLeft = Position.X - (Width / 2f);
            float pipeRight = Position.X + (Width / 2f);

            bool horizontalOverlap = playerRight > pipeLeft && playerLeft < pipeRight;

            bool strictlyCenteredAboveOpening =
                player.Position.X > pipeLeft + 8f &&
                player.Position.X < pipeRight - 8f;

            bool movingDownOrLevel = player.Velocity.Y >= 0f;

            bool aboveFloor = player.Position.Y < GapBottom;

            // Allow a small collision tolerance so clipping near the floor still kills you.
            bool bottomOfBodyPastFloor = player.Position.Y + (player.Height / 2f) <= GapBottom + 12f;

            return horizontalOverlap &&
                   strictlyCenteredAboveOpening &&
                   movingDownOrLevel &&
                   aboveFloor &&
                   bottomOfBodyPastFloor;
        }

        /// <summary>
        /// A swept landing test: true when the player's bottom went from at or above GapBottom on
        /// the last step to at or below it now, while overlapping the pipe's width. A fall that
        /// skips past the line in one frame is therefore still caught. No centring margin or
        /// velocity check applies here.
        /// </summary>
        public bool TryGetLandingY(FloppyBordPlayer player, float previousBottom, float currentBottom, out float landingY)
        {
            landingY = GapBottom;

            float playerLeft = player.Position.X - (player.Width / 2f);
            float playerRight = player.Position.X + (player.Width / 2f);

            float pipeLeft = Position.X - (Width / 2f);
            float pipeRight = Position.X + (Width / 2f);

            bool horizontalOverlap = playerRight > pipeLeft && playerLeft < pipeRight;
            bool crossedFloor = previousBottom <= landingY && currentBottom >= landingY;

            return horizontalOverlap && crossedFloor;
        }

        /// <summary>
        /// Tests the player's bounding box against both pipe boxes and returns true if either
        /// overlaps.
        /// </summary>
        public bool CollidesWith(FloppyBordPlayer player)
        {
            return TopBoundingBox.Intersects(player.BoundingBox) ||
                   BottomBoundingBox.Intersects(player.BoundingBox);
        }

        /// <summary>
        /// Restores the leftward velocity, clears scoring and removes the coin. Position and gap
        /// are left unchanged.
        /// </summary>
        public void Reset()
        {
            Velocity = new Vector2(-speedHorizontal, 0f);
            hasScored = false;
            ClearCoin();
        }

        /// <summary>
        /// Places the pipe at (x, y) and clears the score flag. It then picks the texture before
        /// the gap, so the offsets use the new texture's Height, and lays out once. Velocity and
        /// coin state are left unchanged.
        /// </summary>
        public void Recycle(
            float x,
            float y,
            float minGapCenter,
            float maxGapCenter,
            float? previousGapCenter = null)
        {
            Position = new Vector2(x, y);
            hasScored = false;

            RefreshPipeTexture();
            SetObstaclePositions(minGapCenter, maxGapCenter, previousGapCenter);
            Layout();
        }

        /// <summary>
        /// Shows the coin at the pipe's X with a world Y equal to GapCenter, or hides it when
        /// spawned is false. coinType is used only when spawning.
        /// </summary>
        public void SetCoinSpawned(bool spawned, FloppyBordCoin.CoinType coinType = FloppyBordCoin.CoinType.Bronze)
        {
            hasCoin = spawned;

            if (!hasCoin)
            {
                coin.SetActive(false);
                return;
            }

            coin.SetType(coinType);
            coin.SetPosition(new Vector2(Position.X, GapCenter));
            coin.SetActive(true);
        }

        public void ClearCoin()
        {
            hasCoin = false;
            coin.SetActive(false);
        }

        /// <summary>
        /// Returns the coin's value when the player's box collects it, otherwise 0. After a
        /// collection hasCoin is cleared, and the next Layout hides the coin through
        /// UpdateCoinPosition.
        /// </summary>
        public int TryCollectCoin(FloppyBordPlayer player)
        {
            if (!hasCoin)
                return 0;

            int coinValue = coin.TryCollect(player.BoundingBox);
            if (coinValue <= 0)
                return 0;

            hasCoin = false;
            return coinValue;
        }

        /// <summary>
        /// Runs on every Layout, so an active coin follows the pipe as it scrolls. While hasCoin is
        /// false, the coin stays hidden.
        /// </summary>
        private void UpdateCoinPosition()
        {
            if (!hasCoin)
            {
                coin.SetActive(false);
                return;
            }

            coin.SetPosition(new Vector2(Position.X, GapCenter));
            coin.SetActive(true);
        }
    }
}
