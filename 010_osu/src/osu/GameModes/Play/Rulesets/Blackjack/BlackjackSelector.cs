/*
 * Shows a picker screen with two clickable images over a backdrop, with a header and a back button
 * above them. Initialize builds three sprite layers, and Draw renders them in order: the backdrop,
 * then the scrollable choice area, then the header and back button. Glow sprites spawned on each
 * beat drift toward whichever choice is hovered. Clicking the left choice sets GameBase.MenuActive
 * to true while a frmBlackJack dialog's ShowDialog call runs; clicking the right choice switches
 * to OsuModes.Blackjack. Dispose unhooks the keyboard and background events that Initialize and
 * ChooseBackgroundSprite attach.
 */
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Menus;
using osu.Graphics;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input.Handlers;
using osu_common;
using osu_common.Libraries.NetLib;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Graphics.Primitives;

namespace osu.GameModes.Play.Rulesets.Blackjack
{
    class BlackjackSelector : DrawableGameComponent
    {
        /// <summary>
        /// Backdrop layer, drawn before the choice area. It holds the black fill, the chosen
        /// backdrop and any replacement added by OnGlobalBackgroundChanged.
        /// </summary>
        SpriteManager spriteManagerBg = null;
        /// <summary>
        /// Top layer for the header strip and the back button, drawn after the choice area so both
        /// stay above it.
        /// </summary>
        SpriteManager spriteManager;
        /// <summary>
        /// Full-window scrollable area holding both choices, the glow sprites and the click
        /// flashes.
        /// </summary>
        pScrollableArea spriteManagerModes;

        /// <summary>
        /// Left choice; clicking it opens a dialog and leaves the game mode unchanged.
        /// </summary>
        pSprite blackjack2017;
        //some random number i thought looked about right
        float leftX = GameBase.WindowOffsetXScaled + 170f;

        /// <summary>
        /// Right choice; clicking it changes the game mode to OsuModes.Blackjack.
        /// </summary>
        pSprite blackjack2026;
        //some random number i thought looked about right
        float rightX = GameBase.WindowOffsetXScaled + 470f;

        /// <summary>
        /// Set only when ChooseBackgroundSprite takes the skin texture path; it stays null when the
        /// menu background is reused.
        /// </summary>
        pSprite backgroundSprite;

        /// <summary>
        /// Read once at construction. The back button goes to OsuModes.Menu only if this was Menu,
        /// and to OsuModes.Special in every other case.
        /// </summary>
        OsuModes lastMode = GameBase.LastMode;

        BackButton backButton;

        /// <summary>
        /// Reused main-menu backdrop, tracked so OnGlobalBackgroundChanged can remove and dispose
        /// it before adding the new one.
        /// </summary>
        pSprite localBackground;

        internal BlackjackSelector(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Handles Menu.BackgroundChanged, which is attached only when the main-menu background
        /// option is on. The old sprite is removed and disposed first. A new one is made only if
        /// the menu background exists and is not marked Disposable, so the layer can be left with
        /// just the black fill.
        /// </summary>
        void OnGlobalBackgroundChanged(object sender, EventArgs e)
        {
            if (localBackground != null)
            {
                spriteManagerBg.Remove(localBackground);
                localBackground.Dispose();
                localBackground = null;
            }

            if (Menu.s_MenuBackground != null && !Menu.s_MenuBackground.Disposable)
            {
                pSprite b = Menu.MakeBackgroundSprite();
                // Tint 80 out of 255 leaves each colour channel at about 31 percent, matching
                // ChooseBackgroundSprite.
                b.StartColour = new Color(80, 80, 80);

                localBackground = b;
                spriteManagerBg.Add(localBackground);
            }
        }

        /// <summary>
        /// With sUseMainMenuBackgroundInSpecial set, reuses the menu background and follows its
        /// changes. Otherwise it loads the skin's special-background, falling back to
        /// menu-background from SkinSource.Osu when that texture is null or disposed.
        /// </summary>
        private pSprite ChooseBackgroundSprite()
        {
            pTexture backgroundTexture = null;

            if (ConfigManager.sUseMainMenuBackgroundInSpecial)
            {
                // Unsubscribed in Dispose; until then, later menu background swaps are mirrored
                // here.
                Menu.BackgroundChanged += OnGlobalBackgroundChanged;

                pSprite backdrop = Menu.MakeBackgroundSprite();
                backdrop.StartColour = new Color(80, 80, 80);
                localBackground = backdrop;
                return backdrop;
            }

            backgroundTexture = SkinManager.Load("special-background");

            if (backgroundTexture == null || backgroundTexture.IsDisposed)
            {
                backgroundTexture = SkinManager.Load("menu-background", SkinSource.Osu);
            }

            // Depth 0.02 puts it just above the black fill at 0.001; ScaleToScreen then fits it to
            // the window.
            backgroundSprite = new pSprite(backgroundTexture, FieldTypes.StandardSnapCentre, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 0.02F, true, Color.White);
            backgroundSprite.ScaleToScreen(true);

            return backgroundSprite;
        }

        /// <summary>
        /// Adds every sprite first; base.Initialize and GameBase.LoadComplete run only after all
        /// layers are filled.
        /// </summary>
        public override void Initialize()
        {
            // Escape handling, removed again in Dispose.
            KeyboardHandler.OnKeyRepeat += GameBase_OnKeyRepeat;

            spriteManagerBg = new SpriteManager(true);
            spriteManager = new SpriteManager(true);

            // The header texture is optional; when it is null, no header is drawn.
            pTexture t = SkinManager.Load(@"special-header");
            if (t != null)
            {
                pSprite pHead = new pSprite(t, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.1F, true, Color.White);
                spriteManager.Add(pHead);

                // When the window is wider than the texture, a second sprite stretches the
                // texture's last pixel column across the remaining width. Example: a 1024-wide
                // texture in a 1366-wide window draws column 1023, scaled 343 wide, so the header
                // reaches the right edge.
                if (GameBase.WindowWidth > t.Width)
                {
                    pSprite pHead2 = new pSprite(t, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2((t.Width - 1) / GameBase.WindowRatio, 0), 0.1F, true, Color.White)
                    {
                        DrawLeft = t.Width - 1,
                        DrawWidth = 1,
                        UseVectorScale = true,
                        VectorScale = new Vector2(GameBase.WindowWidth - (t.Width - 1), 1)
                    }; spriteManager.Add(pHead2);
                }

            }

            // With the CrossMenuBar source, CrossMenuBarBackgroundRenderer paints the backdrop in
            // Update and Draw, so no fill or image is added here.
            if (ConfigManager.sBackgroundImageSource != Menu.BackgroundImageSource.CrossMenuBar)
            {
                // Black full-window fill at the lowest depth, behind the backdrop sprite.
                pSprite blackScreen = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                    new Vector2(), 0.001F, true, Color.Black)
                {
                    CurrentAlpha = 1,
                    UseVectorScale = true,
                    VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    CurrentScale = 1.6f,
                };
                spriteManagerBg.Add(blackScreen);

                pSprite background = ChooseBackgroundSprite();
                spriteManagerBg.Add(background);
            }

            // Runs on a click, and also when GameBase_OnKeyRepeat calls backButton.Click for
            // Escape.
            backButton = new BackButton(delegate
                                        {
                                            if (lastMode == OsuModes.Menu)
                                                GameBase.ChangeMode(OsuModes.Menu);
                                            else
                                                GameBase.ChangeMode(OsuModes.Special);
                                        });

            spriteManager.Add(backButton.SpriteCollection);

            /*****************
             *  Interface    *
             *****************/


            RectangleF modeScrollArea = new RectangleF(0, 0, GameBase.WindowWidthScaled, GameBase.WindowHeightScaled);
            // Its content size is set only after both choices have been added.
            spriteManagerModes = new pScrollableArea(modeScrollArea, new Vector2(GameBase.WindowWidthScaled, 0), true);

            // Both choices start LightGray at half scale; their hover effect brightens them to
            // White.
            blackjack2017 = new pSprite(SkinManager.Load(@"blackjackselector-blackjack2017"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, new Vector2(leftX, 265), 0.5F, true, Color.LightGray)
            {
                CurrentScale = 0.5f,
                IsClickable = true,
                HoverEffect = new Transformation(Color.LightGray, Color.White, 0, 60)
            };

            blackjack2017.OnHover += blackjack2017_OnHover;
            blackjack2017.OnClick += blackjack2017_OnClick;

            spriteManagerModes.SpriteManager.Add(blackjack2017);


            blackjack2026 = new pSprite(SkinManager.Load(@"blackjackselector-blackjack2026"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, new Vector2(rightX, 265), 0.5F, true, Color.LightGray)
            {
                CurrentScale = 0.5f,
                IsClickable = true,
                HoverEffect = new Transformation(Color.LightGray, Color.White, 0, 60)
            };

            blackjack2026.OnHover += blackjack2026_OnHover;
            blackjack2026.OnClick += blackjack2026_OnClick;

            spriteManagerModes.SpriteManager.Add(blackjack2026);

            spriteManagerModes.SetContentDimensions(new Vector2(GameBase.WindowWidthScaled, 480));

            base.Initialize();

            // Called last, once base.Initialize has run.
            GameBase.LoadComplete();
        }

        /// <summary>
        /// Sends every visible glow sprite toward this choice over 4000 and plays a short click.
        /// </summary>
        void blackjack2017_OnHover(object sender, EventArgs e)
        {
            spriteManagerModes.SpriteManager.GetTagged(@"glow").ForEach(delegate (pSprite p)
            {
                if (p.IsVisible)
                    p.MoveTo(blackjack2017.CurrentPosition, 4000, EasingTypes.In);
            });

            AudioEngine.Click(null, "click-short");
        }

        void blackjack2017_OnClick(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            // Half-alpha additive copy that fades out over 500 while growing from 0.7 to 1 scale,
            // drawn over the original.
            pSprite flash = blackjack2017.Clone();
            flash.CurrentAlpha = 0.5F;
            flash.FadeOut(500);
            flash.Transformations.Add(new Transformation(TransformationType.Scale, 0.7F, 1F, GameBase.Time, GameBase.Time + 500, EasingTypes.In));
            flash.Additive = true;
            spriteManagerModes.SpriteManager.Add(flash);

            // MenuActive is true for the whole ShowDialog call; after the call returns, it is
            // cleared and the dialog is disposed.
            var bj = new global::Blackjack.frmBlackJack();
            GameBase.MenuActive = true;

            bj.ShowDialog();
            GameBase.MenuActive = false;
            bj.Dispose();
        }

        /// <summary>
        /// Same as blackjack2017_OnHover, but aims the glows at the right choice.
        /// </summary>
        void blackjack2026_OnHover(object sender, EventArgs e)
        {
            spriteManagerModes.SpriteManager.GetTagged(@"glow").ForEach(delegate (pSprite p)
            {
                if (p.IsVisible)
                    p.MoveTo(blackjack2026.CurrentPosition, 4000, EasingTypes.In);
            });

            AudioEngine.Click(null, "click-short");
        }

        /// <summary>
        /// Requests the mode change before adding the same flash used by blackjack2017_OnClick.
        /// </summary>
        void blackjack2026_OnClick(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);

            GameBase.ChangeMode(OsuModes.Blackjack);

            pSprite flash = blackjack2026.Clone();
            flash.CurrentAlpha = 0.5F;
            flash.FadeOut(500);
            flash.Transformations.Add(new Transformation(TransformationType.Scale, 0.7F, 1F, GameBase.Time, GameBase.Time + 500, EasingTypes.In));
            flash.Additive = true;
            spriteManagerModes.SpriteManager.Add(flash);
        }

        /// <summary>
        /// Only the first press of Escape is handled: it clicks the back button and returns true.
        /// Repeats and all other keys return false.
        /// </summary>
        private bool GameBase_OnKeyRepeat(object sender, Keys k, bool first)
        {
            if (!first) return false;
            switch (k)
            {
                case Keys.Escape:
                    backButton.Click();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Unhooks both static events first, so they stop calling into this screen, and then
        /// disposes the three layers and the back button. Removing a BackgroundChanged handler that
        /// was never added has no effect.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            KeyboardHandler.OnKeyRepeat -= GameBase_OnKeyRepeat;
            Menu.BackgroundChanged -= OnGlobalBackgroundChanged;
            spriteManagerBg.Dispose();
            spriteManager.Dispose();
            spriteManagerModes.Dispose();
            backButton.Dispose();
            base.Dispose(disposing);
        }



        /// <summary>
        /// Spawns glows on each new beat, then updates the base component and the choice area.
        /// </summary>
        public override void Update()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
                CrossMenuBarBackgroundRenderer.Update();

            if (AudioEngine.SyncNewBeat)
            {
                // Ten glows per beat, each placed at a random point. A glow stays invisible until
                // half a beat in, reaches 0.1 alpha at one beat, then fades out until 1000 after
                // spawn. Example: with a beat length of 500, it fades in from +250 to +500 and out
                // from +500 to +1000.
                for (int i = 0; i < 10; i++)
                {
                    pSprite pSpriteLocal = new pSprite(SkinManager.Load("lighting", false), OriginTypes.Centre, new Vector2(GameBase.random.Next(0, GameBase.WindowWidthScaled), GameBase.random.Next(2, GameBase.WindowHeightScaled)),
                        0.6F, false, new Color(255, 255, 255, 0));
                    pSpriteLocal.Tag = "glow";
                    pSpriteLocal.Additive = true;
                    pSpriteLocal.CurrentScale = 2;
                    int beatLength = (int)AudioEngine.beatLength;
                    pSpriteLocal.Transformations.Add(new Transformation(TransformationType.Fade, 0, 0.1F,
                        GameBase.Time + beatLength / 2, GameBase.Time + beatLength));
                    pSpriteLocal.Transformations.Add(new Transformation(TransformationType.Fade, 0.1F, 0, GameBase.Time + beatLength,
                        GameBase.Time + 1000, EasingTypes.Out));

                    spriteManagerModes.SpriteManager.Add(pSpriteLocal);

                    // New glows head for the choice hovered right now; with neither hovered they
                    // stay where they spawned until a hover event moves them.
                    if (blackjack2017.Hovering)
                        pSpriteLocal.MoveTo(blackjack2017.CurrentPosition, 4000, EasingTypes.In);
                    else if (blackjack2026.Hovering)
                        pSpriteLocal.MoveTo(blackjack2026.CurrentPosition, 4000, EasingTypes.In);
                }
            }

            base.Update();
            if (spriteManagerModes != null)
                spriteManagerModes.Update();
        }

        /// <summary>
        /// The call order sets the layering: the CrossMenuBar renderer, then the backdrop layer,
        /// then the choice area, then the header and back button on top.
        /// </summary>
        public override void Draw()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
                CrossMenuBarBackgroundRenderer.Draw();

            spriteManagerBg.Draw();

            if (spriteManagerModes != null)
                spriteManagerModes.Draw();

            spriteManager.Draw();

            base.Draw();
        }
    }
}
