/*
 * Shows a screen with two clickable game tiles and a button, each of which starts an external
 * executable from a folder under the assets directory, over a background and beat-synced glowing
 * flares. Initialize builds three sprite layers: a background layer, a scrollable layer holding
 * the tiles, the button and the flares, and a foreground layer with the header and back button.
 * Draw paints these layers in that order. All three click handlers share the launching flag, so
 * further clicks are ignored while a launch is pending, and all of them hand off to
 * LaunchExternal. Dispose removes the keyboard and background-change handlers that Initialize and
 * ChooseBackgroundSprite subscribe.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Menus;
using osu.Input;
using osu.Input.Handlers;
using osu_common;

namespace osu.GameModes.Play.Rulesets.Minecraft
{
    internal class MinecraftSelector : DrawableGameComponent
    {
        /// <summary>
        /// Holds the black fill and the chosen background sprite; drawn first so everything else
        /// sits on top of it.
        /// </summary>
        private SpriteManager spriteManagerBg;
        /// <summary>
        /// Holds the header strip and the back button; drawn last so they stay above the scrollable
        /// content.
        /// </summary>
        private SpriteManager spriteManager;

        /// <summary>
        /// Contains the two tiles, the direct-launch button, the click flashes and the flares, so
        /// all of them scroll together.
        /// </summary>
        private pScrollableArea spriteManagerModes;

        private pSprite classicSharp;
        private pSprite betaSharp;

        private pSprite backgroundSprite;

        private pButton launchBetaSharpClientDirectly;
        private pSprite localBackground;

        private BackButton backButton;

        /// <summary>
        /// Horizontal centres of the two tiles, shifted by the window offset; the direct-launch
        /// button is placed relative to rightX.
        /// </summary>
        private float leftX = GameBase.WindowOffsetXScaled + 170.0f;
        private float rightX = GameBase.WindowOffsetXScaled + 470.0f;

        /// <summary>
        /// Captured at construction; the back button returns to Menu only when that was the
        /// previous mode, and to Special otherwise.
        /// </summary>
        private OsuModes lastMode = GameBase.LastMode;

        private readonly string _classicSharpFolder;
        private readonly string _betaSharpFolder;
        /// <summary>
        /// Set by every click handler before launching, and cleared only when LaunchExternal fails;
        /// after a successful start it stays set while the mode changes away.
        /// </summary>
        private bool launching;

        internal MinecraftSelector(Game game) : base(game)
        {
            _classicSharpFolder = Path.Combine(Constants.General.assetsDirectory, "ClassicSharp");
            _betaSharpFolder = Path.Combine(Constants.General.assetsDirectory, "BetaSharp");
        }

        public override void Initialize()
        {
            // Removed again in Dispose; a handler left attached would keep this screen reachable
            // after it closes.
            KeyboardHandler.OnKeyRepeat += GameBase_OnKeyRepeat;

            spriteManagerBg = new SpriteManager(true);
            spriteManager = new SpriteManager(true);

            // Header
            pTexture header = SkinManager.Load("special-header", true, false, true);

            if (header != null)
            {
                pSprite headerSprite = new pSprite(header, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.1f, true, Color.White);
                spriteManager.Add(headerSprite);

                // When the window is wider than the header texture, the texture's last pixel
                // column is stretched across the gap. Example: a 1024-wide header in a 1366-wide
                // window draws column 1023 scaled by 1366 - 1023 = 343.
                if (GameBase.WindowWidth > header.Width)
                {
                    pSprite ext = new pSprite(header, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2((header.Width - 1.0f) / GameBase.WindowRatio, 0.0f), 0.1f, true, Color.White);
                    ext.DrawLeft = header.Width - 1;
                    ext.DrawWidth = 1;
                    ext.UseVectorScale = true;
                    ext.VectorScale = new Vector2(GameBase.WindowWidth - (header.Width - 1.0f), 1);
                    spriteManager.Add(ext);
                }
            }

            // With the CrossMenuBar source, no fill or background sprite is added; Update and Draw
            // call CrossMenuBarBackgroundRenderer instead.
            if (ConfigManager.sBackgroundImageSource != Menu.BackgroundImageSource.CrossMenuBar)
            {
                pSprite blackScreen = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                    new Vector2(0.0f, 0.0f), 0.001f, true, Color.Black);

                blackScreen.CurrentAlpha = 1.0f;
                blackScreen.UseVectorScale = true;
                blackScreen.VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled);

                blackScreen.CurrentScale = 1.6f;

                spriteManagerBg.Add(blackScreen);

                pSprite background = ChooseBackgroundSprite();
                spriteManagerBg.Add(background);
            }

            // Escape reaches this same delegate through GameBase_OnKeyRepeat.
            backButton = new BackButton(delegate { GameBase.ChangeMode((lastMode == OsuModes.Menu) ? OsuModes.Menu : OsuModes.Special); }, true);
            spriteManager.Add(backButton.SpriteCollection);

            RectangleF baseRectangle = new RectangleF(0,0, GameBase.WindowWidthScaled, GameBase.WindowHeightScaled);
            spriteManagerModes = new pScrollableArea(baseRectangle,
                new Vector2(GameBase.WindowWidthScaled, 0.0f), true);

            classicSharp = new pSprite(SkinManager.Load("special-classicube", true, false, true), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(leftX, 230.0f), 0.5f, true, Color.LightGray);
            classicSharp.ToolTip = "Minecraft Classic recreated in C# with extra features!\nThis will run on any PC that can run Digital Client";
            classicSharp.CurrentScale = 0.7f;
            classicSharp.IsClickable = true;
            classicSharp.HoverEffect = new Transformation(Color.LightGray, Color.White, 0, 60);
            classicSharp.OnHover += classicSharp_OnHover;
            classicSharp.OnClick += classicSharp_OnClick;
            spriteManagerModes.SpriteManager.Add(classicSharp);

            betaSharp = new pSprite(SkinManager.Load("special-betasharp", true, false, true), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(rightX, 230.0f), 0.5f, true, Color.LightGray);
            betaSharp.ToolTip = "Minecraft Beta 1.7.3 ported to C# with extra features!\nThis will only run on modern PCs";
            betaSharp.CurrentScale = 0.7f;
            betaSharp.IsClickable = true;
            betaSharp.HoverEffect = new Transformation(Color.LightGray, Color.White, 0, 60);
            betaSharp.OnHover += betaSharp_OnHover;
            betaSharp.OnClick += betaSharp_OnClick;
            spriteManagerModes.SpriteManager.Add(betaSharp);

            // Placed at rightX - 125 so the 250-wide button is centred under the BetaSharp tile.
            launchBetaSharpClientDirectly = new pButton("Launch client directly (no login required)",
                new Vector2(rightX - 125.0f, 300.0f),
                new Vector2(250.0f, 28.0f),
                0.56f,
                Color.CornflowerBlue,
                launchBetaSharpClientDirectly_OnClick,
                true,
                false,
                12.0f);
            launchBetaSharpClientDirectly.TextShadow = true;
            launchBetaSharpClientDirectly.ToolTip = "Use this if login fails or cannot be completed";
            spriteManagerModes.SpriteManager.Add(launchBetaSharpClientDirectly.SpriteCollection);

            // Content height is fixed at 480, independent of the window height used for the
            // visible rectangle.
            spriteManagerModes.SetContentDimensions(new Vector2(GameBase.WindowWidthScaled, 480));

            base.Initialize();

            // Runs last, after every sprite and handler is in place.
            GameBase.LoadComplete();
        }

        /// <summary>
        /// Rebuilds localBackground whenever the menu background changes. The old sprite is removed
        /// and disposed first. A new dimmed sprite is added only when a menu background exists and
        /// is not marked Disposable; otherwise the layer is left without one.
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
                pSprite fgTemp = Menu.MakeBackgroundSprite();
                fgTemp.StartColour = new Color(80, 80, 80);
                localBackground = fgTemp;

                spriteManagerBg.Add(localBackground);
            }
        }

        /// <summary>
        /// When the main-menu background is configured for this screen, the method subscribes to
        /// background changes and stores the sprite in localBackground so OnGlobalBackgroundChanged
        /// can swap it later. Otherwise it loads special-background from any skin source. If that
        /// is missing or disposed, it falls back to the menu-background from the Osu source, which
        /// is dimmed to grey because dark becomes false.
        /// </summary>
        private pSprite ChooseBackgroundSprite()
        {
            if (ConfigManager.sUseMainMenuBackgroundInSpecial)
            {
                Menu.BackgroundChanged += OnGlobalBackgroundChanged;

                pSprite fgTemp = Menu.MakeBackgroundSprite();
                fgTemp.StartColour = new Color(80, 80, 80);
                localBackground = fgTemp;
                return fgTemp;
            }
            pTexture _background = SkinManager.Load(@"special-background", SkinSource.All);

            bool dark = true;
            if (_background == null || _background.IsDisposed)
            {
                _background = SkinManager.Load(@"menu-background", SkinSource.Osu);
                dark = false;
            }

            backgroundSprite = new pSprite(_background, FieldTypes.StandardSnapCentre, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 0.02f, true, Color.White);
            backgroundSprite.ScaleToScreen(true);

            if (!dark)
            {
                backgroundSprite.StartColour = new Color(80, 80, 80);
            }

            return backgroundSprite;
        }

        /// <summary>
        /// Steers every visible glow flare toward this tile over 4000 ms and plays a click sound;
        /// flares spawned later are steered in Update.
        /// </summary>
        void classicSharp_OnHover(object sender, EventArgs e)
        {
            spriteManagerModes.SpriteManager.GetTagged("glow").ForEach(p =>
            {
                if (p.IsVisible)
                    p.MoveTo(classicSharp.CurrentPosition, 4000, EasingTypes.In);
            });

            AudioEngine.Click();
        }

        void betaSharp_OnHover(object sender, EventArgs e)
        {
            spriteManagerModes.SpriteManager.GetTagged("glow").ForEach(p =>
            {
                if (p.IsVisible)
                    p.MoveTo(betaSharp.CurrentPosition, 4000, EasingTypes.In);
            });

            AudioEngine.Click();
        }

        /// <summary>
        /// The flag check comes first, so a double click cannot start two processes or create two
        /// flashes.
        /// </summary>
        void classicSharp_OnClick(object sender, EventArgs e)
        {
            if (launching)
                return;

            launching = true;
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            ClickFlash(classicSharp);

            // Both tiles launch from their own folder, which is also passed as the working
            // directory.
            string exePath = Path.Combine(_classicSharpFolder, "ClassicalSharp.exe");
            LaunchExternal(exePath, _classicSharpFolder);
        }

        void betaSharp_OnClick(object sender, EventArgs e)
        {
            if (launching)
                return;

            launching = true;
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            ClickFlash(betaSharp);

            string exePath = Path.Combine(_betaSharpFolder, "BetaSharp.Launcher.exe");
            LaunchExternal(exePath, _betaSharpFolder);
        }

        /// <summary>
        /// Launches the client executable from the BetaSharp folder, skipping the launcher; unlike
        /// the tiles, it shows no click flash.
        /// </summary>
        void launchBetaSharpClientDirectly_OnClick(object sender, EventArgs e)
        {
            if (launching)
                return;

            launching = true;
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);

            string exePath = Path.Combine(_betaSharpFolder, "BetaSharp.Client.exe");
            LaunchExternal(exePath, _betaSharpFolder);
        }

        /// <summary>
        /// Adds a copy of the tile at half alpha that fades out over 500 ms while scaling from 0.7,
        /// the tiles' own scale, to 1, drawn additively.
        /// </summary>
        private void ClickFlash(pSprite source)
        {
            pSprite flash = source.Clone();
            flash.CurrentAlpha = 0.5f;
            flash.FadeOut(500, EasingTypes.None);
            flash.Transformations.Add(new Transformation(TransformationType.Scale, 0.7f, 1, GameBase.Time, GameBase.Time + 500, EasingTypes.In));
            flash.Additive = true;

            spriteManagerModes.SpriteManager.Add(flash);
        }

        private void LaunchExternal(string exePath, string workingDir)
        {
            try
            {
                // A missing executable is reported and clears the launching flag, so the user can
                // try again.
                if (!File.Exists(exePath))
                {
                    NotificationManager.ShowMessage("Could not find: " + exePath);
                    launching = false;
                    return;
                }

                ProcessStartInfo pi = new ProcessStartInfo();
                pi.FileName = exePath;
                pi.WorkingDirectory = workingDir;
                // Starts the process through the shell with no arguments; the call does not wait
                // for the process.
                pi.UseShellExecute = true;
                pi.Arguments = string.Empty;

                Process.Start(pi);
                // Only reached when Process.Start did not throw.
                GameBase.ChangeMode(OsuModes.Menu);
            }
            catch (Exception ex)
            {
                NotificationManager.ShowMessage("Failed to launch: " + ex.Message);
                launching = false;
            }
        }

        /// <summary>
        /// Acts only on the first press, not on repeats. Escape behaves like a back-button click
        /// and returns true so the key counts as handled; every other key returns false.
        /// </summary>
        private bool GameBase_OnKeyRepeat(object sender, Microsoft.Xna.Framework.Input.Keys k, bool first)
        {
            if (!first) return false;

            if (k == Microsoft.Xna.Framework.Input.Keys.Escape)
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

            // On each new beat, ten flares appear at random points across the window. Each fades
            // from 0 to 0.1 between half a beat and one beat after now, then fades out by now +
            // 1000 ms. Example: with a 500 ms beat, the fade-in runs from +250 to +500 and the
            // fade-out from +500 to +1000.
            if (AudioEngine.SyncNewBeat)
            {
                for (int i = 0; i < 10; i++)
                {
                    Vector2 spawnPoint = new Vector2(GameBase.random.Next(0, GameBase.WindowWidthScaled), GameBase.random.Next(2, GameBase.WindowHeightScaled));
                    pSprite flare = new pSprite(SkinManager.Load(@"lighting", false), OriginTypes.Centre, spawnPoint, 0.6f, false, new Color(255, 255, 255, 0));
                    // The "glow" tag is how the hover handlers find existing flares.
                    flare.Tag = "glow";
                    flare.Additive = true;
                    flare.CurrentScale = 2.0f;

                    int beatLength = (int)AudioEngine.beatLength;
                    flare.Transformations.Add(new Transformation(TransformationType.Fade, 0.0f, 0.1f, GameBase.Time + beatLength / 2, GameBase.Time + beatLength));
                    flare.Transformations.Add(new Transformation(TransformationType.Fade, 0.1f, 0.0f, GameBase.Time + beatLength, GameBase.Time + 1000, EasingTypes.Out));

                    spriteManagerModes.SpriteManager.Add(flare);
                    // New flares head for whichever tile is hovered; ClassicSharp is checked
                    // first, and if neither is hovered they stay in place.
                    if (classicSharp.Hovering)
                    {
                        flare.MoveTo(classicSharp.CurrentPosition, 4000, EasingTypes.In);
                    }
                    else if (betaSharp.Hovering)
                    {
                        flare.MoveTo(betaSharp.CurrentPosition, 4000, EasingTypes.In);
                    }
                }
            }

            base.Update();

            // The null check guards against an Update that arrives before Initialize has created
            // the area.
            if (spriteManagerModes != null) spriteManagerModes.Update();
        }

        /// <summary>
        /// The CrossMenuBar renderer is drawn before every sprite layer, so it acts as the backmost
        /// background.
        /// </summary>
        public override void Draw()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
                CrossMenuBarBackgroundRenderer.Draw();

            spriteManagerBg.Draw();
            if (spriteManagerModes != null) spriteManagerModes.Draw();

            spriteManager.Draw();

            base.Draw();
        }

        /// <summary>
        /// Unsubscribing from BackgroundChanged runs even when ChooseBackgroundSprite never
        /// subscribed; removing a handler that is not attached has no effect.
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
    }
}
