/*
 * Builds and runs the FloppyBord game-over panel: a title, a scoreboard with current and best
 * score digits, a medal, a new-best badge and six buttons in a two-column, three-row grid. The
 * constructor loads the textures, creates the fixed sprites hidden and registers them with
 * FloppyBord.SpriteManager once. After that, showing and hiding only changes texture, position,
 * scale and alpha. ShowResults updates the stored high score, lays everything out and puts
 * controller focus on Retry, while ShowTitleOnly shows just the title. HandleInput moves that
 * focus across the grid or runs the focused button's click handler. The handlers that leave the
 * screen call Hide before handing control to the game.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using osu.GameModes.Play.Rulesets.GaldaRexClicker;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu_common;

namespace FloppyBord
{
    internal class GameOver
    {
        /// <summary>
        /// Controller directions expressed as Keys values; they are passed only to
        /// FloppyBord.JoyPressedWithRepeat, never to KeyPressed.
        /// </summary>
        private const Keys JoyLeft = (Keys)340;
        private const Keys JoyRight = (Keys)341;
        private const Keys JoyUp = (Keys)342;
        private const Keys JoyDown = (Keys)343;

        /// <summary>
        /// Owning game, used by the button handlers to switch to the level, title, stats or shop
        /// screen.
        /// </summary>
        private readonly FloppyBord game;

        private readonly pTexture scoreboardTexture;
        private readonly pTexture medalBronzeTexture;
        private readonly pTexture medalSilverTexture;
        private readonly pTexture medalGoldTexture;
        private readonly pTexture medalPlatinumTexture;
        /// <summary>
        /// Indexed by digit value 0 to 9; LayoutDigits maps each character of a score to an index
        /// by subtracting '0'.
        /// </summary>
        private readonly pTexture[] digitTextures = new pTexture[10];

        private readonly pSprite titleSprite;
        private readonly pSprite scoreboardSprite;

        private readonly pSprite medalSprite;
        private readonly pSprite newBestSprite;

        private readonly pSprite retryButtonSprite;
        private readonly pSprite shareButtonSprite;
        private readonly pSprite menuButtonSprite;
        private readonly pSprite scoresButtonSprite;
        private readonly pSprite shopButtonSprite;
        private readonly pSprite statsButtonSprite;

        /// <summary>
        /// Digit sprite pools for the two score rows. LayoutDigits grows them on demand and never
        /// removes entries, so unused trailing sprites are kept and hidden instead.
        /// </summary>
        private readonly List<pSprite> scoreSprites = new List<pSprite>();
        private readonly List<pSprite> bestSprites = new List<pSprite>();

        /// <summary>
        /// Gap in world units between neighbouring digits. It is counted in the total width so the
        /// number's right edge lands exactly on its anchor.
        /// </summary>
        private const float digitSpacing = 2f;

        /// <summary>
        /// Set by ShowResults and read by LayoutMedal and LayoutNew, so ShowResults must assign
        /// them before those layout calls.
        /// </summary>
        private int currentScore;
        private int bestScore;
        private bool isNewHighScore;

        /// <summary>
        /// Keyboard and controller focus cursor. It starts at Retry and is reset to Retry on every
        /// ShowResults.
        /// </summary>
        private GameOverControllerPosition controllerPosition = GameOverControllerPosition.Retry;

        public GameOver(FloppyBord game)
        {
            this.game = game;

            scoreboardTexture = SkinManager.Load("floppybord-panel-gameover");

            medalBronzeTexture = SkinManager.Load("floppybord-medal-bronze");
            medalSilverTexture = SkinManager.Load("floppybord-medal-silver");
            medalGoldTexture = SkinManager.Load("floppybord-medal-gold");
            medalPlatinumTexture = SkinManager.Load("floppybord-medal-platinum");

            for (int i = 0; i < 10; i++)
                digitTextures[i] = SkinManager.Load("floppybord-number-" + i + "-small");

            titleSprite = new pSprite(SkinManager.Load("floppybord-gameover"), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.6f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            // Centre origin, so the position LayoutCore assigns is the sprite's centre.
            titleSprite.OriginPosition = new Vector2(titleSprite.Texture.Width / 2f, titleSprite.Texture.Height / 2f);
            titleSprite.CurrentAlpha = 0;

            scoreboardSprite = new pSprite(scoreboardTexture, FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.61f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            scoreboardSprite.OriginPosition = new Vector2(scoreboardTexture.Width / 2f, scoreboardTexture.Height / 2f);
            scoreboardSprite.CurrentAlpha = 0;

            // Bronze is only the initial texture. LayoutMedal swaps the texture and sets the
            // origin each time, so no origin is set here.
            medalSprite = new pSprite(medalBronzeTexture, FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.62f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            medalSprite.CurrentAlpha = 0;

            newBestSprite = new pSprite(SkinManager.Load("floppybord-new"), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.63f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            newBestSprite.OriginPosition = new Vector2(newBestSprite.Texture.Width / 2f, newBestSprite.Texture.Height / 2f);
            newBestSprite.CurrentAlpha = 0;

            retryButtonSprite = new pSprite(SkinManager.Load("floppybord-button-retry-small"), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            retryButtonSprite.OriginPosition = new Vector2(retryButtonSprite.Texture.Width / 2f, retryButtonSprite.Texture.Height / 2f);
            retryButtonSprite.CurrentAlpha = 0;
            retryButtonSprite.IsClickable = true;
            retryButtonSprite.OnClick += RetryButtonSprite_OnClick;
            // Hover grows the button from DisplayScale to 5% larger, the same factor
            // RefreshControllerFocusVisuals uses for controller focus, so mouse hover and focus
            // enlarge a button equally.
            retryButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);

            shareButtonSprite = new pSprite(SkinManager.Load("floppybord-button-share-small"), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            shareButtonSprite.OriginPosition = new Vector2(shareButtonSprite.Texture.Width / 2f, shareButtonSprite.Texture.Height / 2f);
            shareButtonSprite.CurrentAlpha = 0;
            shareButtonSprite.IsClickable = true;
            shareButtonSprite.OnClick += ShareButtonSprite_OnClick;
            shareButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);

            shopButtonSprite = new pSprite(SkinManager.Load("floppybord-button-shop-small"), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            shopButtonSprite.OriginPosition = new Vector2(shopButtonSprite.Texture.Width / 2f, shopButtonSprite.Texture.Height / 2f);
            shopButtonSprite.CurrentAlpha = 0;
            shopButtonSprite.IsClickable = true;
            shopButtonSprite.OnClick += ShopButtonSprite_OnClick;
            shopButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);

            statsButtonSprite = new pSprite(SkinManager.Load("floppybord-button-stats-small"), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            statsButtonSprite.OriginPosition = new Vector2(statsButtonSprite.Texture.Width / 2f, statsButtonSprite.Texture.Height / 2f);
            statsButtonSprite.CurrentAlpha = 0;
            statsButtonSprite.IsClickable = true;
            statsButtonSprite.OnClick += StatsButtonSprite_OnClick;
            statsButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);

            menuButtonSprite = new pSprite(SkinManager.Load("floppybord-button-menu-small"), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            menuButtonSprite.OriginPosition = new Vector2(menuButtonSprite.Texture.Width / 2f, menuButtonSprite.Texture.Height / 2f);
            menuButtonSprite.CurrentAlpha = 0;
            menuButtonSprite.IsClickable = true;
            menuButtonSprite.OnClick += MenuButtonSprite_OnClick;
            menuButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);

            scoresButtonSprite = new pSprite(SkinManager.Load("floppybord-button-scores-small"), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            scoresButtonSprite.OriginPosition = new Vector2(scoresButtonSprite.Texture.Width / 2f, scoresButtonSprite.Texture.Height / 2f);
            scoresButtonSprite.CurrentAlpha = 0;
            scoresButtonSprite.IsClickable = true;
            scoresButtonSprite.OnClick += ScoreButtonSprite_OnClick;
            scoresButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);

            // Each sprite is registered exactly once here; every later show or hide only toggles
            // alpha on these same objects.
            FloppyBord.SpriteManager.Add(titleSprite);
            FloppyBord.SpriteManager.Add(scoreboardSprite);
            FloppyBord.SpriteManager.Add(medalSprite);
            FloppyBord.SpriteManager.Add(newBestSprite);
            FloppyBord.SpriteManager.Add(retryButtonSprite);
            FloppyBord.SpriteManager.Add(shareButtonSprite);
            FloppyBord.SpriteManager.Add(shopButtonSprite);
            FloppyBord.SpriteManager.Add(statsButtonSprite);
            FloppyBord.SpriteManager.Add(menuButtonSprite);
            FloppyBord.SpriteManager.Add(scoresButtonSprite);

            // Starts fully hidden, even though each sprite's alpha was already zeroed above; Hide
            // also clears any digit sprites.
            Hide();
        }

        public void HandleInput()
        {
            // Arrow keys use a plain press check while controller directions use the repeat-aware
            // check; either one triggers the same move.
            bool leftPressed = FloppyBord.KeyPressed(Keys.Left) || FloppyBord.JoyPressedWithRepeat(JoyLeft);
            bool rightPressed = FloppyBord.KeyPressed(Keys.Right) || FloppyBord.JoyPressedWithRepeat(JoyRight);
            bool upPressed = FloppyBord.KeyPressed(Keys.Up) || FloppyBord.JoyPressedWithRepeat(JoyUp);
            bool downPressed = FloppyBord.KeyPressed(Keys.Down) || FloppyBord.JoyPressedWithRepeat(JoyDown);
            bool confirmPressed = FloppyBord.UiConfirmPressed();

            // Cancel is checked before the focus switch, so from any position it acts like the
            // Menu button and ignores other inputs pressed in the same frame.
            if (FloppyBord.UiCancelPressed())
            {
                MenuButtonSprite_OnClick(this, EventArgs.Empty);
                return;
            }

            // Buttons form a grid of Retry/Share, Shop/Stats and Menu/Scores rows. Each case
            // returns after its first matching input, so a move is checked before confirm, and
            // moves off the grid edge (such as left on Retry) do nothing.
            switch (controllerPosition)
            {
                case GameOverControllerPosition.Retry:
                    if (rightPressed) { SetControllerPosition(GameOverControllerPosition.Share); return; }
                    if (downPressed) { SetControllerPosition(GameOverControllerPosition.Shop); return; }
                    if (confirmPressed) { RetryButtonSprite_OnClick(this, EventArgs.Empty); return; }
                    break;

                case GameOverControllerPosition.Share:
                    if (leftPressed) { SetControllerPosition(GameOverControllerPosition.Retry); return; }
                    if (downPressed) { SetControllerPosition(GameOverControllerPosition.Stats); return; }
                    if (confirmPressed) { ShareButtonSprite_OnClick(this, EventArgs.Empty); return; }
                    break;

                case GameOverControllerPosition.Shop:
                    if (upPressed) { SetControllerPosition(GameOverControllerPosition.Retry); return; }
                    if (rightPressed) { SetControllerPosition(GameOverControllerPosition.Stats); return; }
                    if (downPressed) { SetControllerPosition(GameOverControllerPosition.Menu); return; }
                    if (confirmPressed) { ShopButtonSprite_OnClick(this, EventArgs.Empty); return; }
                    break;

                case GameOverControllerPosition.Stats:
                    if (upPressed) { SetControllerPosition(GameOverControllerPosition.Share); return; }
                    if (leftPressed) { SetControllerPosition(GameOverControllerPosition.Shop); return; }
                    if (downPressed) { SetControllerPosition(GameOverControllerPosition.Scores); return; }
                    if (confirmPressed) { StatsButtonSprite_OnClick(this, EventArgs.Empty); return; }
                    break;

                case GameOverControllerPosition.Menu:
                    if (upPressed) { SetControllerPosition(GameOverControllerPosition.Shop); return; }
                    if (rightPressed) { SetControllerPosition(GameOverControllerPosition.Scores); return; }
                    if (confirmPressed) { MenuButtonSprite_OnClick(this, EventArgs.Empty); return; }
                    break;

                case GameOverControllerPosition.Scores:
                    if (upPressed) { SetControllerPosition(GameOverControllerPosition.Stats); return; }
                    if (leftPressed) { SetControllerPosition(GameOverControllerPosition.Menu); return; }
                    if (confirmPressed) { ScoreButtonSprite_OnClick(this, EventArgs.Empty); return; }
                    break;
            }
        }

        private void RetryButtonSprite_OnClick(object sender, EventArgs e)
        {
            Restart();
        }

        /// <summary>
        /// Hides the panel before EnterLevel so no game-over sprite stays visible on the new level.
        /// </summary>
        private void Restart()
        {
            Hide();
            game.EnterLevel(true);
        }

        private void ShareButtonSprite_OnClick(object sender, EventArgs e)
        {
            // Nothing is hidden and focus is unchanged, so the panel remains on screen after the
            // screenshot call.
            Screenshot.TakeScreenshot(true);
        }

        private void MenuButtonSprite_OnClick(object sender, EventArgs e)
        {
            Hide();
            game.EnterTitle(true);
        }

        private void ScoreButtonSprite_OnClick(object sender, EventArgs e)
        {
            // Only shows a notification, with 2500 as its display length argument; the panel stays
            // open.
            NotificationManager.ShowMessageMassive("Online leaderboards are not ready yet", 2500, NotificationManager.NotificationType.Info);
        }

        private void StatsButtonSprite_OnClick(object sender, EventArgs e)
        {
            Hide();
            game.EnterStats(true);
        }

        private void ShopButtonSprite_OnClick(object sender, EventArgs e)
        {
            Hide();
            game.EnterShop(true);
        }

        public void ShowTitleOnly()
        {
            // LayoutCore positions the title for the current screen size before it is made
            // visible.
            LayoutCore();

            titleSprite.CurrentAlpha = 1f;
            scoreboardSprite.CurrentAlpha = 0f;
            medalSprite.CurrentAlpha = 0f;
            newBestSprite.CurrentAlpha = 0f;
            retryButtonSprite.CurrentAlpha = 0f;
            shareButtonSprite.CurrentAlpha = 0f;
            shopButtonSprite.CurrentAlpha = 0f;
            statsButtonSprite.CurrentAlpha = 0f;

            // Clears digits left over from an earlier ShowResults.
            HideDigits(scoreSprites);
            HideDigits(bestSprites);
        }

        public void ShowResults(int score)
        {
            currentScore = score;
            isNewHighScore = false;

            // Strictly greater: with a stored best of 12, a score of 12 leaves the badge hidden,
            // while 13 is saved and shows the badge.
            if (currentScore > GaldaRexDatabase.FloppyBordHighestScore)
            {
                GaldaRexDatabase.FloppyBordHighestScore = currentScore;
                isNewHighScore = true;
            }

            // Read after the possible update, so bestScore is never below currentScore.
            bestScore = GaldaRexDatabase.FloppyBordHighestScore;

            LayoutCore();

            titleSprite.CurrentAlpha = 1f;
            scoreboardSprite.CurrentAlpha = 1f;

            // Digit rows are anchored by fractions of the unscaled board texture: the right edge
            // sits at 90% of its width, and the rows sit at 31% and 68% of its height. For a board
            // 200 wide and 100 tall, the score's right edge is BoardLeft + 180 and its top is
            // BoardTop + 31.
            LayoutDigits(scoreSprites, currentScore, BoardLeft + scoreboardTexture.Width * 0.90f, BoardTop + scoreboardTexture.Height * 0.31f);
            LayoutDigits(bestSprites, bestScore, BoardLeft + scoreboardTexture.Width * 0.90f, BoardTop + scoreboardTexture.Height * 0.68f);
            LayoutMedal();
            LayoutNew();
            LayoutButtons();
            // Joystick repeat state is cleared before focus is reset to Retry.
            FloppyBord.ResetAllJoyRepeat();
            SetControllerPosition(GameOverControllerPosition.Retry);
        }

        public void Hide()
        {
            titleSprite.CurrentAlpha = 0f;
            scoreboardSprite.CurrentAlpha = 0f;

            medalSprite.CurrentAlpha = 0f;
            newBestSprite.CurrentAlpha = 0f;

            retryButtonSprite.CurrentAlpha = 0f;
            shareButtonSprite.CurrentAlpha = 0f;
            shopButtonSprite.CurrentAlpha = 0f;
            statsButtonSprite.CurrentAlpha = 0f;
            menuButtonSprite.CurrentAlpha = 0f;
            scoresButtonSprite.CurrentAlpha = 0f;

            HideDigits(scoreSprites);
            HideDigits(bestSprites);
        }

        private void LayoutCore()
        {
            // Positions are in world units and converted by WorldToScreen; the board's y of 250
            // must stay equal to the constant in BoardTop.
            Vector2 titleWorld = new Vector2(FloppyBord.Screen.X / 2f, 120f);
            Vector2 boardWorld = new Vector2(FloppyBord.Screen.X / 2f, 250f);

            titleSprite.CurrentPosition = FloppyBord.WorldToScreen(titleWorld);
            titleSprite.CurrentScale = FloppyBord.DisplayScale;

            scoreboardSprite.CurrentPosition = FloppyBord.WorldToScreen(boardWorld);
            scoreboardSprite.CurrentScale = FloppyBord.DisplayScale;
        }

        /// <summary>
        /// Top-left corner of the board in world units. It uses the unscaled texture size and is
        /// valid only because LayoutCore centres the board at (Screen.X / 2, 250). For a board 200
        /// wide, BoardLeft is Screen.X / 2 - 100.
        /// </summary>
        private float BoardLeft => FloppyBord.Screen.X / 2f - scoreboardTexture.Width / 2f;
        private float BoardTop => 250f - scoreboardTexture.Height / 2f;

        private void LayoutMedal()
        {
            pTexture medal = null;

            // The medal depends on the current run's score, not the best, and thresholds are
            // checked from the highest down: 25 gives silver, 40 or more gives platinum, and 9
            // gives no medal.
            if (currentScore >= 40)
                medal = medalPlatinumTexture;
            else if (currentScore >= 30)
                medal = medalGoldTexture;
            else if (currentScore >= 20)
                medal = medalSilverTexture;
            else if (currentScore >= 10)
                medal = medalBronzeTexture;

            // Below 10 the medal is hidden and no texture is changed.
            if (medal == null)
            {
                medalSprite.CurrentAlpha = 0f;
                return;
            }

            medalSprite.Texture = medal;
            // Origin is recomputed from the chosen texture so each medal stays centred even if the
            // textures differ in size.
            medalSprite.OriginPosition = new Vector2(medal.Width / 2f, medal.Height / 2f);
            medalSprite.CurrentScale = FloppyBord.DisplayScale;
            // Medal centre sits at 21% of the board width and 57% of its height.
            medalSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(BoardLeft + scoreboardTexture.Width * 0.21f, BoardTop + scoreboardTexture.Height * 0.57f));
            medalSprite.CurrentAlpha = 1f;
        }

        private void LayoutNew()
        {
            if (!isNewHighScore)
            {
                newBestSprite.CurrentAlpha = 0f;
                return;
            }

            newBestSprite.CurrentScale = FloppyBord.DisplayScale;
            // Badge shares the medal's row at 57% height but sits at 65% of the board width.
            newBestSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(BoardLeft + scoreboardTexture.Width * 0.65f, BoardTop + scoreboardTexture.Height * 0.57f));
            newBestSprite.CurrentAlpha = 1f;
        }

        private void LayoutDigits(List<pSprite> sprites, int value, float rightXWorld, float yWorld)
        {
            // Decimal text of the score; each character is later turned into a digitTextures
            // index.
            string digits = value.ToString();

            // Adds only as many sprites as the longest number shown so far needs; existing ones
            // are reused.
            while (sprites.Count < digits.Length)
            {
                // Top-left origin, so each x computed below is a digit's left edge; the texture
                // given here is replaced in the placement loop.
                pSprite digit = new pSprite(digitTextures[0], FieldTypes.Native, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.62f, true, Microsoft.Xna.Framework.Graphics.Color.White);
                digit.CurrentAlpha = 1f;
                FloppyBord.SpriteManager.Add(digit);
                sprites.Add(digit);
            }

            // Width of all digits plus one gap between each pair. For "105" with digits 7 wide,
            // this is 7 + 2 + 7 + 2 + 7 = 25, so drawing starts at rightXWorld - 25.
            float totalWidth = 0f;

            for (int i = 0; i < digits.Length; i++)
            {
                int digit = digits[i] - '0';
                totalWidth += digitTextures[digit].Width;

                if (i < digits.Length - 1)
                    totalWidth += digitSpacing;
            }

            float x = rightXWorld - totalWidth;

            // Walks the whole pool, not just the digit count, so sprites beyond the current number
            // get hidden.
            for (int i = 0; i < sprites.Count; i++)
            {
                pSprite sprite = sprites[i];

                // For example, showing 7 after 105 leaves pool entries 1 and 2 unused, so they are
                // hidden.
                if (i >= digits.Length)
                {
                    sprite.CurrentAlpha = 0f;
                    continue;
                }

                int digit = digits[i] - '0';
                pTexture texture = digitTextures[digit];

                sprite.Texture = texture;
                sprite.CurrentScale = FloppyBord.DisplayScale;
                // Position is computed in world units and converted to the screen on each layout,
                // while the scale is set directly to DisplayScale.
                sprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(x, yWorld));
                sprite.CurrentAlpha = 1f;

                // Advance by this digit's own width plus the gap, matching the sum used for
                // totalWidth.
                x += texture.Width + digitSpacing;
            }
        }

        private void LayoutButtons()
        {
            retryButtonSprite.CurrentScale = FloppyBord.DisplayScale;
            // Columns sit 55 world units either side of the centre, on rows 345, 383 and 421 (38
            // apart), matching the grid in HandleInput.
            retryButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f - 55f, 345f));
            retryButtonSprite.CurrentAlpha = 1f;

            shareButtonSprite.CurrentScale = FloppyBord.DisplayScale;
            shareButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f + 55f, 345f));
            shareButtonSprite.CurrentAlpha = 1f;

            shopButtonSprite.CurrentScale = FloppyBord.DisplayScale;
            shopButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f - 55f, 383f));
            shopButtonSprite.CurrentAlpha = 1f;

            statsButtonSprite.CurrentScale = FloppyBord.DisplayScale;
            statsButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f + 55f, 383f));
            statsButtonSprite.CurrentAlpha = 1f;

            menuButtonSprite.CurrentScale = FloppyBord.DisplayScale;
            menuButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f - 55f, 421f));
            menuButtonSprite.CurrentAlpha = 1f;

            scoresButtonSprite.CurrentScale = FloppyBord.DisplayScale;
            scoresButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f + 55f, 421f));
            scoresButtonSprite.CurrentAlpha = 1f;

            // Overrides the plain scale just set, enlarging whichever button currently has focus.
            RefreshControllerFocusVisuals();
        }

        private void HideDigits(List<pSprite> sprites)
        {
            for (int i = 0; i < sprites.Count; i++)
                sprites[i].CurrentAlpha = 0f;
        }

        /// <summary>
        /// Every focus change goes through here so the enlarged button always matches
        /// controllerPosition.
        /// </summary>
        private void SetControllerPosition(GameOverControllerPosition position)
        {
            controllerPosition = position;
            RefreshControllerFocusVisuals();
        }

        /// <summary>
        /// Exactly one button gets focusScale; the other five are set back to DisplayScale.
        /// </summary>
        private void RefreshControllerFocusVisuals()
        {
            // For example, with DisplayScale 2, the focused button is drawn at 2.1 and the others
            // at 2.
            float normalScale = FloppyBord.DisplayScale;
            float focusScale = FloppyBord.DisplayScale * 1.05f;

            retryButtonSprite.CurrentScale = controllerPosition == GameOverControllerPosition.Retry ? focusScale : normalScale;
            shareButtonSprite.CurrentScale = controllerPosition == GameOverControllerPosition.Share ? focusScale : normalScale;
            shopButtonSprite.CurrentScale = controllerPosition == GameOverControllerPosition.Shop ? focusScale : normalScale;
            statsButtonSprite.CurrentScale = controllerPosition == GameOverControllerPosition.Stats ? focusScale : normalScale;
            menuButtonSprite.CurrentScale = controllerPosition == GameOverControllerPosition.Menu ? focusScale : normalScale;
            scoresButtonSprite.CurrentScale = controllerPosition == GameOverControllerPosition.Scores ? focusScale : normalScale;
        }

        /// <summary>
        /// Numbered from 1; the field initializer and ShowResults both set Retry explicitly, so the
        /// default value 0 is never used.
        /// </summary>
        private enum GameOverControllerPosition
        {
            Retry = 1,
            Share = 2,
            Shop = 3,
            Stats = 4,
            Menu = 5,
            Scores = 6
        }
    }
}
