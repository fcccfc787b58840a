/*
 * Shows a stats panel with five stored counters drawn as right-aligned digit sprites, plus menu
 * and retry buttons. The constructor loads the textures, builds the panel and button sprites,
 * registers them with the shared sprite manager and hides them. Show then positions the panel,
 * digits and buttons and makes them visible; Hide sets every sprite's alpha to zero. HandleInput
 * is polled by the caller and, like the two click handlers, ends in Retry or ReturnToTitle, both
 * of which hide the screen before handing control back to the game. The allowRetry flag set by
 * Show decides whether the retry button appears and can take focus.
 */
using System;
using System.Collections.Generic;
using FloppyBord;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.GameModes.Play.Rulesets.GaldaRexClicker;

namespace FloppyBord
{
    internal class StatsScreen
    {
        private readonly FloppyBord game;
        private readonly osu.Graphics.pTexture boardTexture;
        private readonly pSprite boardSprite;
        private readonly pSprite menuButtonSprite;
        private readonly pSprite retryButtonSprite;

        /// <summary>
        /// Index i holds the small texture for digit i, so a character c of a decimal string maps
        /// to digitTextures[c - '0'].
        /// </summary>
        private readonly pTexture[] digitTextures = new pTexture[10];
        /// <summary>
        /// World-space gap placed between adjacent digits only, never after the last one.
        /// </summary>
        private const float digitSpacing = 2f;

        /// <summary>
        /// One pool of digit sprites per stat row. Pools only grow; surplus sprites are hidden
        /// rather than removed from the sprite manager.
        /// </summary>
        private readonly List<pSprite> bestScoreSprites = new List<pSprite>();
        private readonly List<pSprite> totalScoreSprites = new List<pSprite>();
        private readonly List<pSprite> currentCoinsSprites = new List<pSprite>();
        private readonly List<pSprite> totalCoinsSprites = new List<pSprite>();
        private readonly List<pSprite> deathsSprites = new List<pSprite>();
        /// <summary>
        /// Replaced on every Show call. When false, the retry button stays hidden and every confirm
        /// returns to the title.
        /// </summary>
        private bool allowRetry = false;
        /// <summary>
        /// Button that keyboard or controller focus is on. Show resets it to Menu.
        /// </summary>
        private StatsControllerPosition controllerPosition = StatsControllerPosition.Menu;

        public StatsScreen(FloppyBord game)
        {
            this.game = game;
            boardTexture = SkinManager.Load("floppybord-panel-stats", true, false, true, SkinSource.All);

            for (int i = 0; i < 10; i++)
            {
                digitTextures[i] = SkinManager.Load($"floppybord-number-{i}-small", true, false, true, SkinSource.All);
            }

            boardSprite = new pSprite(boardTexture, FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.61f, true, Color.White);
            // Centring the origin makes CurrentPosition, set in LayoutCore, refer to the middle of
            // the panel.
            boardSprite.OriginPosition = new Vector2(boardTexture.Width / 2f, boardTexture.Height / 2f);
            boardSprite.CurrentAlpha = 0;

            menuButtonSprite = new pSprite(SkinManager.Load("floppybord-button-menu-small", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Color.White);
            menuButtonSprite.OriginPosition = new Vector2(menuButtonSprite.Texture.Width / 2f, menuButtonSprite.Texture.Height / 2f);
            menuButtonSprite.CurrentAlpha = 0;
            menuButtonSprite.IsClickable = true;
            menuButtonSprite.OnClick += MenuButtonSprite_OnClick;
            // Uses the same 1.05 factor as RefreshControllerFocusVisuals, so mouse hover and
            // controller focus enlarge the button by the same amount.
            menuButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);

            retryButtonSprite = new pSprite(SkinManager.Load("floppybord-button-retry-small", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Color.White);
            retryButtonSprite.OriginPosition = new Vector2(retryButtonSprite.Texture.Width / 2f, retryButtonSprite.Texture.Height / 2f);
            retryButtonSprite.CurrentAlpha = 0;
            retryButtonSprite.IsClickable = true;
            retryButtonSprite.OnClick += RetryButtonSprite_OnClick;
            retryButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);


            FloppyBord.SpriteManager.Add(boardSprite);
            FloppyBord.SpriteManager.Add(menuButtonSprite);
            FloppyBord.SpriteManager.Add(retryButtonSprite);

            // Starts hidden, so nothing is visible until Show is called.
            Hide();
        }

        public void HandleInput()
        {
            bool leftPressed = FloppyBord.KeyPressed(Microsoft.Xna.Framework.Input.Keys.Left) || FloppyBord.JoyPressedWithRepeat((Microsoft.Xna.Framework.Input.Keys)340);
            bool rightPressed = FloppyBord.KeyPressed(Microsoft.Xna.Framework.Input.Keys.Right) || FloppyBord.JoyPressedWithRepeat((Microsoft.Xna.Framework.Input.Keys)341);

            // Cancel is checked first and returns at once, so it wins over a confirm in the same
            // frame.
            if (FloppyBord.UiCancelPressed())
            {
                ReturnToTitle();
                return;
            }

            // Left and right move focus only when retry is allowed; otherwise focus stays on Menu.
            if (allowRetry)
            {
                if (leftPressed)
                    SetControllerPosition(StatsControllerPosition.Menu);
                else if (rightPressed)
                    SetControllerPosition(StatsControllerPosition.Retry);
            }

            if (FloppyBord.UiConfirmPressed())
            {
                // Retry needs both the Retry focus and allowRetry. Any other state, including Menu
                // focus, returns to the title.
                if (controllerPosition == StatsControllerPosition.Retry && allowRetry)
                {
                    Retry();
                }
                else
                {
                    ReturnToTitle();
                }
            }

            return;
        }
        private void RetryButtonSprite_OnClick(object sender, EventArgs e)
        {
            Retry();
        }
        private void MenuButtonSprite_OnClick(object sender, EventArgs e)
        {
            ReturnToTitle();
        }

        private void Retry()
        {
            Hide();
            game.EnterLevel(true);
        }

        private void ReturnToTitle()
        {
            Hide();
            // The current allowRetry value is passed on to EnterTitle.
            game.EnterTitle(allowRetry);
        }

        public void Show(bool allowRetry)
        {
            // allowRetry must be stored before SetControllerPosition and LayoutButtons, because
            // both of them read it.
            this.allowRetry = allowRetry;
            FloppyBord.ResetAllJoyRepeat();
            SetControllerPosition(StatsControllerPosition.Menu);
            LayoutCore();
            LayoutValues();
            LayoutButtons();
            // Must run after LayoutButtons. That method resets both buttons to the base
            // DisplayScale, which would otherwise undo the focus enlargement applied by
            // SetControllerPosition above.
            RefreshControllerFocusVisuals();
            boardSprite.CurrentAlpha = 1;
        }

        public void Hide()
        {
            FloppyBord.ResetAllJoyRepeat();
            boardSprite.CurrentAlpha = 0;
            menuButtonSprite.CurrentAlpha = 0;
            retryButtonSprite.CurrentAlpha = 0;
            // Digit sprites stay registered with the sprite manager; only their alpha changes, so
            // Show can reuse them.
            HideDigits(bestScoreSprites);
            HideDigits(totalScoreSprites);
            HideDigits(currentCoinsSprites);
            HideDigits(totalCoinsSprites);
            HideDigits(deathsSprites);
        }

        private void LayoutCore()
        {
            // Positions are computed in world units and converted once by WorldToScreen. The panel
            // is centred horizontally at y = 240, and BoardLeft and BoardTop derive its top-left
            // corner from that same centre and the unscaled texture size.
            Vector2 boardWorldPosition = new Vector2(FloppyBord.Screen.X / 2f, 240f);
            boardSprite.CurrentPosition = FloppyBord.WorldToScreen(boardWorldPosition);
            boardSprite.CurrentScale = FloppyBord.DisplayScale;
        }

        private float BoardLeft => FloppyBord.Screen.X / 2f - boardTexture.Width / 2f;
        private float BoardTop => 240f - boardTexture.Height / 2f;

        private void LayoutValues()
        {
            // Each row's digits end at 90% of the panel width. The rows sit at 14%, 31.5%, 49%,
            // 66.5% and 84% of its height, 17.5% apart.
            float valueRightX = BoardLeft + boardTexture.Width * 0.9f;

            LayoutDigits(bestScoreSprites, GaldaRexDatabase.FloppyBordHighestScore, valueRightX, BoardTop + boardTexture.Height * 0.14f);
            LayoutDigits(totalScoreSprites, GaldaRexDatabase.FloppyBordTotalScore, valueRightX, BoardTop + boardTexture.Height * 0.315f);
            LayoutDigits(currentCoinsSprites, GaldaRexDatabase.FloppyBordCoins, valueRightX, BoardTop + boardTexture.Height * 0.49f);
            LayoutDigits(totalCoinsSprites, GaldaRexDatabase.FloppyBordTotalCoinsCollected, valueRightX, BoardTop + boardTexture.Height * 0.665f);
            LayoutDigits(deathsSprites, GaldaRexDatabase.FloppyBordTotalDeaths, valueRightX, BoardTop + boardTexture.Height * 0.84f);
        }

        /// <summary>
        /// Each character of value.ToString() is used as a digit index, so value is expected to be
        /// non-negative. For 305 the width is w3 + 2 + w0 + 2 + w5; drawing starts at rightXWorld
        /// minus that width, so the right edge of the 5 lands on rightXWorld.
        /// </summary>
        private void LayoutDigits(List<pSprite> sprites, int value, float rightXWorld, float yWorld)
        {
            string text = value.ToString();

            // Pool grows to the digit count and never shrinks. After showing 1234 and then 56,
            // sprites 2 and 3 are hidden by the loop below.
            while (sprites.Count < text.Length)
            {
                // The digit-0 texture is a placeholder; the real one is assigned in the layout
                // loop. The TopLeft origin makes the position mark the digit's left edge.
                pSprite sprite = new pSprite(digitTextures[0], FieldTypes.Native, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.62f, true, Color.White);
                sprite.CurrentAlpha = 1;
                FloppyBord.SpriteManager.Add(sprite);
                sprites.Add(sprite);
            }

            // Width is summed from unscaled texture widths in world units, matching the world
            // coordinates of rightXWorld.
            float totalWidth = 0f;
            for (int i = 0; i < text.Length; i++)
            {
                int digit = text[i] - '0';
                totalWidth += digitTextures[digit].Width;
                if (i < text.Length - 1)
                    totalWidth += digitSpacing;
            }

            float currentXWorld = rightXWorld - totalWidth;

            for (int i = 0; i < sprites.Count; i++)
            {
                pSprite sprite = sprites[i];

                // Surplus sprites left over from a longer earlier value.
                if (i >= text.Length)
                {
                    sprite.CurrentAlpha = 0;
                    continue;
                }

                int digitValue = text[i] - '0';
                pTexture texture = digitTextures[digitValue];

                sprite.Texture = texture;
                sprite.CurrentScale = FloppyBord.DisplayScale;
                sprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(currentXWorld, yWorld));
                sprite.CurrentAlpha = 1;

                // Advances by the unscaled width plus spacing; WorldToScreen and DisplayScale are
                // applied per sprite.
                currentXWorld += texture.Width + digitSpacing;
            }
        }

        private void LayoutButtons()
        {
            // With retry, the two buttons sit 55 world units left and right of centre at y = 390;
            // without it, the menu button is centred alone.
            if (allowRetry)
            {
                menuButtonSprite.CurrentScale = FloppyBord.DisplayScale;
                menuButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f - 55f, 390f));
                menuButtonSprite.CurrentAlpha = 1;

                retryButtonSprite.CurrentScale = FloppyBord.DisplayScale;
                retryButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f + 55f, 390f));
                retryButtonSprite.CurrentAlpha = 1;
            }
            else
            {
                menuButtonSprite.CurrentScale = FloppyBord.DisplayScale;
                menuButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f, 390f));
                menuButtonSprite.CurrentAlpha = 1;

                retryButtonSprite.CurrentAlpha = 0;
            }
        }

        private void HideDigits(List<pSprite> sprites)
        {
            for (int i = 0; i < sprites.Count; i++)
                sprites[i].CurrentAlpha = 0;
        }

        private void SetControllerPosition(StatsControllerPosition position)
        {
            // Clamps Retry to Menu when retry is not allowed, so focus never rests on a hidden
            // button.
            if (position == StatsControllerPosition.Retry && !allowRetry)
                position = StatsControllerPosition.Menu;

            controllerPosition = position;
            RefreshControllerFocusVisuals();
        }

        private void RefreshControllerFocusVisuals()
        {
            float baseScale = FloppyBord.DisplayScale;
            float focusedScale = FloppyBord.DisplayScale * 1.05f;

            menuButtonSprite.CurrentScale = controllerPosition == StatsControllerPosition.Menu ? focusedScale : baseScale;
            // Also checks allowRetry, so the hidden retry button keeps its base scale.
            retryButtonSprite.CurrentScale = controllerPosition == StatsControllerPosition.Retry && allowRetry ? focusedScale : baseScale;
        }

        private enum StatsControllerPosition
        {
            /// <summary>
            /// Menu is the default focus set by both the field initialiser and Show.
            /// </summary>
            Menu = 1,
            Retry = 2,
        }
    }
}
