/*
 * Builds and runs the Bejeweled mode menu: a dimmed background, a title flanked by two clickable
 * sprites, four buttons that start Blitz, Classic or Endless play or open the leaderboard, a
 * gem-count dropdown and three option checkboxes. Initialize creates every sprite and wires the
 * handlers; options write straight to ConfigManager, and mode buttons store the chosen mode in
 * GameBase before switching mode. Clicks on the two side sprites are checked against a fixed
 * left/right sequence that shares its progress counter across both sprites. Dispose removes the
 * handlers this instance attached to the static keyboard and background events.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Color = Microsoft.Xna.Framework.Graphics.Color;

using osu.Graphics.Sprites;
using osu.Graphics.Notifications;
using osu.Graphics.Skinning;
using osu.Graphics.UserInterface;
using osu.Input.Handlers;
using osu.GameModes.Menus;
using osu.Audio;
using osu.Configuration;
using osu.Input;
using osu.Localisation;
using osu.Graphics.Renderers;
using osu_common.Helpers;

namespace osu.GameModes.Play.Rulesets.Bejeweled
{
    public class BejeweledModeSelector : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>
        /// Owns every sprite on this screen; Draw renders it and Dispose releases it.
        /// </summary>
        SpriteManager spriteManager;

        /// <summary>
        /// Read once in the field initializer, at construction, so later changes to
        /// GameBase.LastMode do not change where the back button leads.
        /// </summary>
        OsuModes lastMode = GameBase.LastMode;

        pText title;

        pButton btnClassic;
        pButton btnEndless;
        pButton btnBlitz;
        pButton btnLeaderboards;

        pSprite GaldaRexLeft;
        pSprite GaldaRexRight;

        BackButton backButton;

        /// <summary>
        /// The dimmed menu background, set only when not in cross-menu-bar mode;
        /// OnGlobalBackgroundChanged replaces it and may leave it null.
        /// </summary>
        pSprite localBackground;

        public BejeweledModeSelector(Microsoft.Xna.Framework.Game game)
            : base(game)
        { }

        enum SecretClick
        {
            Left,
            Right
        }

        /// <summary>
        /// Twenty clicks that must be made in this exact order on the two side sprites.
        /// </summary>
        private SecretClick[] secretSequence = {
            SecretClick.Left, 
            SecretClick.Left, 
            SecretClick.Right,
            SecretClick.Right,
            SecretClick.Left,
            SecretClick.Right,
            SecretClick.Left,
            SecretClick.Right,
            SecretClick.Left,
            SecretClick.Right,
            SecretClick.Left,
            SecretClick.Left,
            SecretClick.Left,
            SecretClick.Right,
            SecretClick.Right,
            SecretClick.Right,
            SecretClick.Left,
            SecretClick.Left,
            SecretClick.Right,
            SecretClick.Left
        };

        /// <summary>
        /// Index of the next expected entry in secretSequence, from 0 up to its length.
        /// </summary>
        private int secretProgress = 0;

        public override void Initialize()
        {
            base.Initialize();

            GameBase.LoadComplete();

            spriteManager = new SpriteManager(true);

            KeyboardHandler.OnKeyPressed += this.GameBase_OnKeyPressed;

            // Without the cross-menu-bar background, an opaque black pane sits under a menu
            // background tinted to grey 80,80,80; otherwise a half-transparent black overlay goes
            // over the renderer that Update and Draw drive.
            if (ConfigManager.sBackgroundImageSource != Menu.BackgroundImageSource.CrossMenuBar)
            {
                pSprite pane = new pSprite(GameBase.WhitePixel,
                    FieldTypes.Standard,
                    OriginTypes.TopLeft,
                    ClockTypes.Game,
                    new Vector2(0, 0),
                    0.001f,
                    true,
                    Color.Black)
                {
                    CurrentAlpha = 1,
                    UseVectorScale = true,
                    VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    CurrentScale = 1.6f,
                };
                spriteManager.Add(pane);
                
                // Subscribed only on this branch so the dimmed copy can be rebuilt when the global
                // background changes.
                Menu.BackgroundChanged += this.OnGlobalBackgroundChanged;
                pSprite bg = Menu.MakeBackgroundSprite();
                bg.StartColour = new Color(80, 80, 80);
                spriteManager.Add(bg);
                localBackground = bg;
            }
            else
            {
                pSprite overlayWhite = new pSprite(GameBase.WhitePixel,
                    FieldTypes.Standard,
                    OriginTypes.TopLeft,
                    ClockTypes.Game,
                    new Vector2(0, 0),
                    0.68f,
                    true,
                    Color.TransparentBlack)
                {
                    CurrentAlpha = 0.5f,
                    UseVectorScale = true,
                    VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    CurrentScale = 1.6f,
                };
                overlayWhite.StartColour = Color.Black;
                spriteManager.Add(overlayWhite);
            }

            title = new pText(LocalisationManager.GetString(OsuString.GaldaRexBlitz_Title), 36, new Vector2(GameBase.WindowWidthScaled / 2f, 40), 0.9f, true, Color.White);
            title.OriginType = OriginTypes.Centre;
            spriteManager.Add(title);

            // Centred at x = screen centre - (title width / 2 + 15 + texture width * 0.15 / 2),
            // which is half the scaled sprite width, so its inner edge sits 15 units left of the
            // title; the right sprite mirrors this.
            GaldaRexLeft = new pSprite(SkinManager.LoadCurrentMode("options-GaldaRex"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                                        new Vector2(GameBase.WindowWidthScaled / 2f - title.MeasureText(false).X / 2 - 15 - SkinManager.LoadCurrentMode("options-GaldaRex").Width * 0.15f / 2, 40),
                                        0.69f, true, Color.White);
            GaldaRexLeft.CurrentScale = 0.15f;
            GaldaRexLeft.IsClickable = true;
            GaldaRexLeft.OnClick += this.GaldaRexLeft_OnClick;
            spriteManager.Add(GaldaRexLeft);

            GaldaRexRight = new pSprite(SkinManager.LoadCurrentMode("options-GaldaRex"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                                        new Vector2(GameBase.WindowWidthScaled / 2f + title.MeasureText(false).X / 2 + 15 + SkinManager.LoadCurrentMode("options-GaldaRex").Width * 0.15f / 2, 40),
                                        0.69f, true, Color.White);
            GaldaRexRight.CurrentScale = 0.15f;
            GaldaRexRight.IsClickable = true;
            GaldaRexRight.OnClick += this.GaldaRexRight_OnClick;
            spriteManager.Add(GaldaRexRight);

            // Despite its name, startX is the top Y of the button column; rows are 60 high plus 15
            // apart, so the buttons sit at y = 90, 165, 240 and 315, and posX centres the 300-wide
            // column.
            Vector2 sz = new Vector2(300, 60);
            float startX = 90;
            float offsetY = sz.Y + 15;
            float posX = GameBase.WindowWidthScaled / 2f - sz.X / 2;
            const float depth = 0.95f;

            btnBlitz = new pButton(LocalisationManager.GetString(OsuString.GaldaRexBlitz_Mode_Blitz), new Vector2(posX, startX + offsetY * 0), sz, depth, new Color(0, 101, 247), onBlitz);
            spriteManager.Add(btnBlitz.SpriteCollection);

            btnClassic = new pButton(LocalisationManager.GetString(OsuString.GaldaRexBlitz_Mode_Classic), new Vector2(posX, startX + offsetY * 1), sz, depth, new Color(0, 219, 49), onClassic);
            spriteManager.Add(btnClassic.SpriteCollection);

            btnEndless = new pButton(LocalisationManager.GetString(OsuString.GaldaRexBlitz_Mode_Endless), new Vector2(posX, startX + offsetY * 2), sz, depth, new Color(247, 89, 8), onEndless);
            spriteManager.Add(btnEndless.SpriteCollection);

            btnLeaderboards = new pButton(LocalisationManager.GetString(OsuString.GaldaRexBlitz_Mode_Leaderboard), new Vector2(posX, startX + offsetY * 3), sz, depth, new Color(222, 8, 198), onLeaderboards);
            spriteManager.Add(btnLeaderboards.SpriteCollection);

            // Fractional rows put the checkboxes at y = 405, 427.5 and 450, under the gem-count
            // row at 382.5.
            pCheckbox useSkinAssets = new pCheckbox(LocalisationManager.GetString(OsuString.GaldaRexBlitz_UseSkinAssets), new Vector2(posX, startX + offsetY * 4.2f), 0.7f, ConfigManager.sBejeweledUseSkinAssets);
            spriteManager.Add(useSkinAssets.SpriteCollection);

            pCheckbox usePatchouliGems = new pCheckbox(LocalisationManager.GetString(OsuString.GaldaRexBlitz_UsePatchouliGems), new Vector2(posX, startX + offsetY * 4.5f), 0.7f, ConfigManager.sBejeweledUsePatchouliGems);
            spriteManager.Add(usePatchouliGems.SpriteCollection);

            pCheckbox fixLevelGoalText = new pCheckbox(LocalisationManager.GetString(OsuString.GaldaRexBlitz_LevelGoalTextFix), new Vector2(posX, startX + offsetY * 4.8f), 0.7f, ConfigManager.sBejeweledFixText);
            fixLevelGoalText.Tooltip = LocalisationManager.GetString(OsuString.GaldaRexBlitz_LevelGoalTextFix_Tooltip);
            fixLevelGoalText.OnCheckChanged += (obj, bl) => ConfigManager.sBejeweledFixText = bl;
            spriteManager.Add(fixLevelGoalText.SpriteCollection);

            // Skin assets and the alternate gem set exclude each other: turning one on clears both
            // the other checkbox and its config value.
            useSkinAssets.OnCheckChanged += delegate(object obj, bool bl)
            {
                ConfigManager.sBejeweledUseSkinAssets = bl;
                if (bl && usePatchouliGems.Checked)
                {
                    usePatchouliGems.SetStatusQuietly(false);
                    ConfigManager.sBejeweledUsePatchouliGems = false;
                }
            };

            usePatchouliGems.OnCheckChanged += delegate(object obj, bool bl)
            {
                ConfigManager.sBejeweledUsePatchouliGems = bl;
                if (bl && useSkinAssets.Checked)
                {
                    useSkinAssets.SetStatusQuietly(false);
                    ConfigManager.sBejeweledUseSkinAssets = false;
                }
            };

            pText label = new pText(LocalisationManager.GetString(OsuString.GaldaRexBlitz_GemCount), 16, new Vector2(posX, startX + offsetY * 3.9f), 0.7f, true, Color.White);
            spriteManager.Add(label);

            // The option values 5 and 7 are the gem counts, and the stored config value, cast to
            // int, picks the starting selection.
            IDropdown jewelCount = DropdownFactory.Create(DropdownStyle.StablePreferred, spriteManager,
                LocalisationManager.GetString(OsuString.GaldaRexBlitz_GemCount_5_Default),
                new Vector2(posX + 80, startX + offsetY * 3.9f + 2), 118, 0.98F, false, false);

            jewelCount.AddOption(LocalisationManager.GetString(OsuString.GaldaRexBlitz_GemCount_5_Default), 5);
            jewelCount.AddOption(LocalisationManager.GetString(OsuString.GaldaRexBlitz_GemCount_7_Expert), 7);
            jewelCount.SetSelected((int)ConfigManager.sBejeweledGemCount, true);

            // Writes the count to config and to BejeweledGameBoard.BasicTypes, so the board uses
            // it without reading config again.
            jewelCount.OnSelect += delegate(object s, EventArgs e)
            {
                ConfigManager.sBejeweledGemCount = (BejeweledGemCount)jewelCount.SelectedObject;
                BejeweledGameBoard.BasicTypes = (int)ConfigManager.sBejeweledGemCount;
            };

            // Returns to the main menu only if that is where this screen was entered from; any
            // other previous mode leads to OsuModes.Special.
            backButton = new BackButton(delegate
            {
                if (lastMode == OsuModes.Menu)
                    GameBase.ChangeMode(OsuModes.Menu);
                else
                    GameBase.ChangeMode(OsuModes.Special);
            }, true, false, false);
            
            spriteManager.Add(backButton.SpriteCollection);
        }

        /// <summary>
        /// A wrong click resets progress to 0 and is not counted as a new first step: after Left,
        /// Left, a third Left resets, so the sequence must begin again with the next click.
        /// </summary>
        private void ProcessSecretClick(SecretClick clickType)
        {
            if (secretProgress < secretSequence.Length && secretSequence[secretProgress] == clickType)
            {
                secretProgress++;
                // On completion the counter is reset, so the whole sequence can be entered again.
                if (secretProgress >= secretSequence.Length)
                {
                    AudioEngine.PlaySample("applause");
                    NotificationManager.ShowMessageMassive(LocalisationManager.GetString(OsuString.GaldaRexBlitz_SecretPasswordMessage), 4000);

                    // These 720-degree spins are started after the 360-degree spin that the same
                    // click's handler began.
                    GaldaRexLeft.SpinOnceAndReturn(720, EasingTypes.OutElasticHalf, true);
                    GaldaRexRight.SpinOnceAndReturn(720, EasingTypes.OutElasticHalf, false);

                    ResetSecretProgress();
                }
            }
            else
            {
                ResetSecretProgress();
            }
        }

        private void ResetSecretProgress()
        {
            secretProgress = 0;
        }

        /// <summary>
        /// Every click spins the sprite, whether or not it advances the sequence.
        /// </summary>
        private void GaldaRexLeft_OnClick(object sender, EventArgs e)
        {
            GaldaRexLeft.SpinOnceAndReturn(360, EasingTypes.OutElasticHalf, true);
            ProcessSecretClick(SecretClick.Left);
        }

        private void GaldaRexRight_OnClick(object sender, EventArgs e)
        {
            GaldaRexRight.SpinOnceAndReturn(360, EasingTypes.OutElasticHalf, false);
            ProcessSecretClick(SecretClick.Right);
        }

        /// <summary>
        /// The pending mode is assigned before the mode change is requested; the three play buttons
        /// differ only in the value stored.
        /// </summary>
        private void onClassic(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit, true);

            GameBase.PendingBejeweledMode = BejeweledGameMode.Classic;
            GameBase.ChangeMode(OsuModes.BejeweledGameComponent);
        }

        private void onEndless(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit, true);

            GameBase.PendingBejeweledMode = BejeweledGameMode.Endless;
            GameBase.ChangeMode(OsuModes.BejeweledGameComponent);
        }

        private void onBlitz(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit, true);

            GameBase.PendingBejeweledMode = BejeweledGameMode.Blitz;
            GameBase.ChangeMode(OsuModes.BejeweledGameComponent);
        }

        /// <summary>
        /// Unlike the play buttons, this leaves GameBase.PendingBejeweledMode unchanged.
        /// </summary>
        private void onLeaderboards(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit, true);

            GameBase.ChangeMode(OsuModes.BejeweledLeaderboard);
        }

        /// <summary>
        /// Removes and disposes the old dimmed copy first, then builds a new one only when the
        /// global background exists and is not marked Disposable; otherwise localBackground stays
        /// null.
        /// </summary>
        private void OnGlobalBackgroundChanged(object sender, EventArgs e)
        {
            if (localBackground != null)
            {
                spriteManager.Remove(localBackground);
                localBackground.Dispose();
                localBackground = null;
            }

            if (Menu.s_MenuBackground != null && !Menu.s_MenuBackground.Disposable)
            {
                pSprite newBg = Menu.MakeBackgroundSprite();
                newBg.StartColour = new Color(80, 80, 80);
                localBackground = newBg;
                spriteManager.Add(localBackground);
            }
        }

        /// <summary>
        /// Escape acts like the back button and returns true to mark the key handled; every other
        /// key returns false.
        /// </summary>
        bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (k == Keys.Escape)
            {
                backButton.Click();
                return true;
            }

            return false;
        }

        public override void Update()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
                CrossMenuBarBackgroundRenderer.Update();
    
            base.Update();
        }

        public override void Draw()
        {
            // The cross-menu-bar renderer draws first, so the overlay and all sprites appear on
            // top of it.
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
                CrossMenuBarBackgroundRenderer.Draw();
    
            base.Draw();

            spriteManager.Draw();
        }

        /// <summary>
        /// Both static events are unsubscribed so they no longer call into this disposed screen;
        /// removing the background handler is harmless when it was never added.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            spriteManager.Dispose();
            KeyboardHandler.OnKeyPressed -= this.GameBase_OnKeyPressed;
            Menu.BackgroundChanged -= this.OnGlobalBackgroundChanged;
            base.Dispose(disposing);
            backButton.Dispose();
        }
    }
}
