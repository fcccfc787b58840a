/*
 * Builds the graphics options tab: a left column for resolution, fullscreen, FPS counter, renderer
 * backend, frame limiter and language, and a right column for the skin button, detail toggles,
 * background dim, progress bar style and screenshot format. Most controls write their value
 * straight into ConfigManager when changed. Resolution and fullscreen changes instead reload the
 * current mode and park the real work in the static resolutionChangeDelegate, which the next
 * GraphicsTab constructor runs once and clears. Resolution choices come from SDL's fullscreen
 * display modes, deduplicated into a static list and grouped by aspect ratio under header rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Localisation;
using osu_common;
using osu_common.Helpers;
using osu.GameplayElements.Beatmaps;
using osu.GameModes.Play.Components;
using SDL3;
using OSystem = System.OperatingSystem;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.GameModes.Options.Tabs
{
    /// <summary>
    /// Controls are laid out with absolute coordinates in InitializeTab, where a y cursor moves
    /// down by a row step after each control.
    /// </summary>
    public class GraphicsTab : OptionsTab
    {
        private pDropdown screenshotFormat;
        private pDropdown resolutionDropdown;
        private pDropdown languageDropdown;
        /// <summary>
        /// Static, and the only checkbox whose Enabled state depends on another setting: it follows
        /// ConfigManager.sBloom.
        /// </summary>
        private static pCheckbox cSoftening;
        private pCheckbox cShader;
        /// <summary>
        /// Work queued by a resolution or fullscreen change. It is static so it outlives the tab
        /// instance that queued it, and it runs in the constructor after the mode has been
        /// reloaded.
        /// </summary>
        private static Action resolutionChangeDelegate;
        private pCheckbox cHitLighting;
        private pCheckbox cSnakingSliders;
        private pCheckbox cComboBurst;
        private pDropdown frameLimitDropdown;
        private pDropdown backendDropdown;
        private pSliderBar backgroundDim;
        private pDropdown progressBarDisplay;
        /// <summary>
        /// Countdown consumed by Update: values above 1 drop by 16 per frame down to 1, and
        /// reaching 1 reloads the Options mode once.
        /// </summary>
        private int skinPending;
        private pSprite skinText;
        private FireRenderer _fireRenderer;
        private pCheckbox _cComboFire;
        /// <summary>
        /// Distinct display sizes from every connected display. Shared by all instances and rebuilt
        /// by RefreshDisplayResolutions.
        /// </summary>
        private static List<Size> resolutions;

        public GraphicsTab(Game game) : base(game)
        {
            // Runs the change queued before the mode reload, then clears it so it runs only once.
            if (resolutionChangeDelegate != null)
            {
                resolutionChangeDelegate();
                resolutionChangeDelegate = null;
            }

            // Fills the static list from the displays as they are now.
            RefreshDisplayResolutions();
        }

        public override string Name
        {
            get
            {
                return LocalisationManager.GetString(OsuString.Options_TabGraphics);
            }
        }

        public override void InitializeTab()
        {
            _fireRenderer = new FireRenderer();
            // Layout cursor for the left column: the first row sits at y 90 and each row steps by
            // 30.
            int y = 90;
            int h = 30;

            pText pt = new pText(LocalisationManager.GetString(OsuString.Options_Graphics_ScreenResolution), 24,
                new Vector2(160, y), Vector2.Zero, 0.9f, true, Color.White, true) { OriginType = OriginTypes.Centre };

            SpriteManager.Add(pt);

            y += h;
            pt = new pText(LocalisationManager.GetString(OsuString.Options_Graphics_SelectResolution), 14, new Vector2(155, y),
                        0.9f, true, Color.White) { OriginType = OriginTypes.TopRight, TextShadow = true };

            SpriteManager.Add(pt);

            // Each option's value is a "WxH" string. Group header rows have a null value, and the
            // custom row's value is its own localised label.
            resolutionDropdown = new pDropdown(SpriteManager, string.Empty, new Vector2(160, y));
            resolutionDropdown.OnSelect += delegate(object sender, EventArgs e)
            {
                // A null value (a header row) or the custom row cannot be applied, so the list is
                // rebuilt, which also restores the selection to the current window size.
                string selectedResolution = sender as string;
                if (selectedResolution == null || selectedResolution == LocalisationManager.GetString(OsuString.Options_Graphics_CustomResolution))
                {
                    UpdateResolution();
                    return;
                }

                // For example "1280x720" splits into "1280" and "720". These are parsed only when
                // the queued delegate runs.
                string[] split = selectedResolution.Split('x');
                // Reloads the current mode first. The resize itself waits in
                // resolutionChangeDelegate until the constructor runs it.
                GameBase.ChangeMode(GameBase.Mode, true);

                resolutionChangeDelegate = delegate
                {
                    GameBase.SetScreenSize(int.Parse(split[0]), int.Parse(split[1]));
                };
            };

            // Called after OnSelect is attached, because the custom and header rows rely on that
            // handler.
            UpdateResolution();

            y += h;
            // The fullscreen checkbox is left out on mobile hosts.
            if (!GameBase.Instance.Host.IsMobile)
            {
                pCheckbox pf = new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Graphics_Fullscreen),
                    new Vector2(10, y), 0.8f, ConfigManager.sFullscreen);

                pf.OnCheckChanged += fullscreen_OnCheckChanged;
            }

            pCheckbox fpsCounter = new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Graphics_FpsCounter),
                new Vector2(160, y), 0.8f, ConfigManager.sFpsCounter) { Tooltip = LocalisationManager.GetString(OsuString.Options_Graphics_FpsCounter_Tooltip) };
            fpsCounter.OnCheckChanged += fpsCounter_OnClick;

            // Two row steps leave a blank row between sections.
            y += h;
            y += h;

            pt = new pText(LocalisationManager.GetString(OsuString.Options_Graphics_Renderer), 24, new Vector2(160, y), Vector2.Zero, 0.9f, true, Color.White, true) { OriginType = OriginTypes.Centre };
            SpriteManager.Add(pt);

            y += h;
            pt = new pText("Renderer:", 14, new Vector2(155, y),
                1, true, Color.White) { OriginType = OriginTypes.TopRight, TextShadow = true };
            SpriteManager.Add(pt);
            backendDropdown = new pDropdown(SpriteManager, string.Empty, new Vector2(160, y));
            // The tag is the GraphicsBackend value of the chosen option.
            backendDropdown.OnSelect += delegate (object tag, EventArgs _)
            {
                var oldType = ConfigManager.gGraphicsBackend;
                GraphicsBackend? newType = (GraphicsBackend?)tag;
                // Nothing happens when the value is missing or the same backend is chosen again.
                if (!newType.HasValue || newType == oldType)
                    return;

                // The new backend is saved only on Confirm, which then restarts the game. Cancel
                // puts the dropdown back on the old backend.
                var d = new pDialog(LocalisationManager.GetString(OsuString.Options_Graphics_RestartRequired), true, false);

                d.AddOption(LocalisationManager.GetString(OsuString.General_Confirm), Color.YellowGreen, delegate (object tag, EventArgs _)
                {
                    ConfigManager.gGraphicsBackend = newType.Value;
                    GameBase.Restart();
                });

                d.AddOption(LocalisationManager.GetString(OsuString.General_Cancel), Color.OrangeRed, delegate (object tag, EventArgs _)
                {
                    backendDropdown.SetSelected(oldType, true);
                });

                GameBase.ShowDialog(d);
            };
            backendDropdown.AddOption("OpenGL", GraphicsBackend.OpenGL);
            backendDropdown.AddOption("Vulkan", GraphicsBackend.Vulkan);
            // The D3D11 option is offered only on the Win32NT platform.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                backendDropdown.AddOption("D3D11", GraphicsBackend.D3D11);
            }
            // Shows the configured backend when the tab opens.
            backendDropdown.SetSelected(ConfigManager.gGraphicsBackend, true);

            y += h;
            pt = new pText(LocalisationManager.GetString(OsuString.Options_Graphics_FrameLimiter), 14, new Vector2(155, y),
                0.9f, true, Color.White) { OriginType = OriginTypes.TopRight, TextShadow = true };
            SpriteManager.Add(pt);

            frameLimitDropdown = new pDropdown(SpriteManager, string.Empty, new Vector2(160, y));
            frameLimitDropdown.OnSelect += frameSync_OnClick;

            // Option values are FrameSync members, which frameSync_OnClick casts back.
            frameLimitDropdown.AddOption(LocalisationManager.GetString(OsuString.Options_Graphics_FrameLimiter_VSync), FrameSync.VSync);
            frameLimitDropdown.AddOption(LocalisationManager.GetString(OsuString.Options_Graphics_FrameLimiter_120), FrameSync.Limit120);
            frameLimitDropdown.AddOption(LocalisationManager.GetString(OsuString.Options_Graphics_FrameLimiter_Unlim), FrameSync.Unlimited);
            frameLimitDropdown.SetSelected(ConfigManager.sFrameSync.Value, true);

            y += h;
            y += h;

            pt = new pText(LocalisationManager.GetString(OsuString.Options_Graphics_Language), 24,
                new Vector2(160, y), Vector2.Zero, 0.8f, true, Color.White, true) { OriginType = OriginTypes.Centre };

            SpriteManager.Add(pt);

            y += h;
            pt = new pText(LocalisationManager.GetString(OsuString.Options_Graphics_SelectLanguage), 14, new Vector2(155, y),
                        0.9f, true, Color.White) { OriginType = OriginTypes.TopRight, TextShadow = true };

            SpriteManager.Add(pt);

            languageDropdown = new pDropdown(SpriteManager, string.Empty, new Vector2(160, y), true);
            languageDropdown.OnSelect += delegate(object sender, EventArgs e)
            {
                // Each option's value is a culture code such as "ja". After the language is set,
                // the callback reloads Options mode so every label is rebuilt in the new language.
                LocalisationManager.SetLanguage(sender as string, () => GameBase.ChangeMode(OsuModes.Options, true));
            };

            languageDropdown.AddOption("English", "en");
            languageDropdown.AddOption("中文", "zh-CHS");
            languageDropdown.AddOption("日本語", "ja");
            languageDropdown.AddOption("한국어", "ko");
            languageDropdown.AddOption("Deutsch", "de");
            languageDropdown.AddOption("Español", "es");
            languageDropdown.AddOption("Suomi", "fi");
            languageDropdown.AddOption("Français", "fr");
            languageDropdown.AddOption("Greek", "el");
            languageDropdown.AddOption("Indonesian", "id");
            languageDropdown.AddOption("Italiano", "it");
            languageDropdown.AddOption("Nederlands", "nl");
            languageDropdown.AddOption("Polish", "pl");
            languageDropdown.AddOption("Portuguese", "pt");
            languageDropdown.AddOption("Русский", "ru");
            languageDropdown.AddOption("Svenska", "sv");
            languageDropdown.AddOption("ภาษาไทย", "th");

            languageDropdown.SetSelected(ConfigManager.sLanguage, true); //reselect the language

            // The right column uses 35-pixel rows and starts one row below y 90, at 125.
            h = 35;
            y = 90 + h;

            // RIGHT Column

            pSprite psSkin = new pText("Skin", 24, new Vector2(480, y - 16), Vector2.Zero, 1, true, Color.White, true) { OriginType = OriginTypes.Centre };
            SpriteManager.Add(psSkin);

            // Two judgement sprites from the current skin sit on either side of the "Skin" heading
            // as a preview.
            psSkin = new pSprite(SkinManager.Load("hit300g", true, false, true, SkinSource.All), FieldTypes.StandardSnapCentre, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(400, y - 16), 0.3f, true, Color.White) { CurrentScale = 0.8f };
            SpriteManager.Add(psSkin);

            psSkin = new pSprite(SkinManager.Load("hit100k", true, false, true, SkinSource.All), FieldTypes.StandardSnapCentre, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(560, y - 16), 0.3f, true, Color.White) { CurrentScale = 0.8f };
            SpriteManager.Add(psSkin);

            y += h;
            // Shows the current skin's name and author, for example "Default by Someone", drawn on
            // top of the button background.
            skinText = new pText(SkinManager.Current.SkinName + " by " + SkinManager.Current.SkinAuthor, 20,
                new Vector2(480, y), Vector2.Zero, 1, true, Color.Black, false) { OriginType = OriginTypes.Centre };
            SpriteManager.Add(skinText);

            // The button background opens the skin selection screen when clicked.
            psSkin = new pSprite(SkinManager.Load("menu-button-background", true, false, true, SkinSource.All), FieldTypes.StandardSnapCentre,
                OriginTypes.Centre, ClockTypes.Game, new Vector2(480, y), 0.8f, true, Color.White);
            psSkin.OnClick += changeSkin_OnClick;
            psSkin.CurrentScale = 0.7f;
            psSkin.CurrentAlpha = 0.7f;
            psSkin.IsClickable = true;
            // On hover the button scales from 0.7 to 1 over the time span 0 to 200 on the game
            // clock.
            psSkin.HoverEffect = new Transformation(TransformationType.Scale, 0.7f, 1, 0, 200);
            SpriteManager.Add(psSkin);
            if (psSkin.DrawWidth <= 1)
            {
                // The skin has no button image (a blank placeholder): the skin's name takes the click.
                skinText.IsClickable = true;
                skinText.OnClick += changeSkin_OnClick;
            }

            // RIGHT COLUMN

            y = 220;

            {
                pText label = new pText(LocalisationManager.GetString(OsuString.Options_Graphics_Detail), 24, new Vector2(480, y),
                    Vector2.Zero, 1, true, Color.White, true) { OriginType = OriginTypes.Centre };
                SpriteManager.Add(label);
            }

            y += h;
            // This checkbox is not kept in a field; only its handler is needed.
            new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Graphics_Video), new Vector2(340, y),
                0.8f, ConfigManager.sVideo) { Tooltip = LocalisationManager.GetString(OsuString.Options_Graphics_Video_Tooltip) }
                .OnCheckChanged += video_OnClick;

            cSnakingSliders =
                new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Graphics_Snaking), new Vector2(480, y), 0.8f, ConfigManager.sSnakingSliders);
            cSnakingSliders.Tooltip = LocalisationManager.GetString(OsuString.Options_Graphics_Snaking_Tooltip);
            cSnakingSliders.OnCheckChanged += snakingSliders_OnClick;

            y += h;
            cComboBurst = new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Graphics_Combo),
                new Vector2(340, y), 0.8f, ConfigManager.sComboBurst);
            cComboBurst.Tooltip = LocalisationManager.GetString(OsuString.Options_Graphics_Combo_Tooltip);
            cComboBurst.OnCheckChanged += comboBurst_OnClick;

            cShader = new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Graphics_Shader), new Vector2(480, y),
                0.8f, ConfigManager.sBloom);
            cShader.Tooltip = LocalisationManager.GetString(OsuString.Options_Graphics_Shader_Tooltip);
            cShader.OnCheckChanged += bloom_OnClick;

            y += h;
            _cComboFire = new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Graphics_Fire),
                new Vector2(340, y), 0.8f, ConfigManager.sComboFire) { Tooltip = LocalisationManager.GetString(OsuString.Options_Graphics_Fire_Tooltip) };
            _cComboFire.OnCheckChanged += comboFire_OnClick;

            y += h;
            cSoftening = new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Graphics_Softening),
                new Vector2(480, y), 0.8f, ConfigManager.sBloomSoftening);
            // Softening is only meaningful with bloom, so it starts disabled when bloom is off.
            if (!ConfigManager.sBloom) cSoftening.Enabled = false;
            cSoftening.Tooltip = LocalisationManager.GetString(OsuString.Options_Graphics_Softening_Tooltip);
            cSoftening.OnCheckChanged += bloomSoftening_OnClick;

            cHitLighting = new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Graphics_HitLighting),
                new Vector2(340, y), 0.8f, ConfigManager.sHitLighting);
            cHitLighting.Tooltip = LocalisationManager.GetString(OsuString.Options_Graphics_HitLighting_Tooltip);
            cHitLighting.OnCheckChanged += hitLighting_OnClick;

            //Background dim level

            y += h;
            pText pbackgrounddim = new pText("Background Dim", 15, new Vector2(465f, y), Vector2.Zero, 1, true, Color.White, true)
                { OriginType = OriginTypes.Centre };
            SpriteManager.Add(pbackgrounddim);

            // With h at 35, h / 2 is 17 because of integer division.
            y += h / 2;
            // The slider ranges from 0 to 100 percent, is 250 pixels wide and starts at the saved
            // dim level.
            backgroundDim = new pSliderBar(SpriteManager, 0, 100, ConfigManager.gDimLevel, new Vector2(340, y), 250);
            // The handler is attached before SetValue, so the initial value goes through the same
            // path as user changes.
            backgroundDim.ValueChanged += BackgroundDimChanged;
            backgroundDim.SetValue(ConfigManager.gDimLevel);

            y += h / 2;
            pt = new pText(LocalisationManager.GetString(OsuString.Options_Graphics_Progress), 14, new Vector2(475, y),
                1, true, Color.White) { OriginType = OriginTypes.TopRight };
            SpriteManager.Add(pt);

            progressBarDisplay = new pDropdown(SpriteManager, string.Empty, new Vector2(480, y));
            // The sender is the ProgressBarTypes value given to AddOption.
            progressBarDisplay.OnSelect += delegate (object sender, EventArgs e)
            {
                ConfigManager.sProgressBarType = (ProgressBarTypes)sender;
            };

            progressBarDisplay.AddOption(LocalisationManager.GetString(OsuString.Options_Graphics_Progress1), ProgressBarTypes.Pie);
            progressBarDisplay.AddOption(LocalisationManager.GetString(OsuString.Options_Graphics_Progress2), ProgressBarTypes.TopRight);
            progressBarDisplay.AddOption(LocalisationManager.GetString(OsuString.Options_Graphics_Progress3), ProgressBarTypes.BottomRight);
            progressBarDisplay.AddOption(LocalisationManager.GetString(OsuString.Options_Graphics_Progress4), ProgressBarTypes.Bottom);
            progressBarDisplay.SetSelected(ConfigManager.sProgressBarType, true);

            // (int)(35 * 0.75f) gives a 26-pixel step.
            y += (int) (h * 0.75f);
            pt = new pText(LocalisationManager.GetString(OsuString.Options_Graphics_Screenshot), 14, new Vector2(475, y),
                1, true, Color.White) { OriginType = OriginTypes.TopRight };
            SpriteManager.Add(pt);

            screenshotFormat = new pDropdown(SpriteManager, string.Empty, new Vector2(480, y));
            screenshotFormat.OnSelect += delegate (object sender, EventArgs e)
            {
                ConfigManager.sScreenshotFormat = (ImageFileFormat)sender;
            };

            // Values are stored as ints. The handler unboxes each one back to ImageFileFormat,
            // which works because the boxed value is an int.
            screenshotFormat.AddOption(LocalisationManager.GetString(OsuString.Options_Graphics_Screenshot1), (int)ImageFileFormat.Jpg);
            screenshotFormat.AddOption(LocalisationManager.GetString(OsuString.Options_Graphics_Screenshot2), (int)ImageFileFormat.Png);
            screenshotFormat.SetSelected((int)ConfigManager.sScreenshotFormat, true);

            // Sets the dependency again after the whole layout is built, so it matches bloom even
            // if the earlier line skipped it.
            cSoftening.Enabled = ConfigManager.sBloom; // dependent on bloom.
        }

        /// <summary>
        /// Saves the choice first. If enabling fails because FireRenderer.Initialize returns false,
        /// the setting goes back to off and the checkbox is unticked without raising its event
        /// again.
        /// </summary>
        private void comboFire_OnClick(object sender, bool status)
        {
            ConfigManager.sComboFire = status;
            if (status && !_fireRenderer.Initialize())
            {
                ConfigManager.sComboFire = false;
                ((pCheckbox)sender).SetStatusQuietly(false);
            }
        }

        /// <summary>
        /// For example, skinPending 50 becomes 34, 18, 2 and then 1 over four frames. On that
        /// fourth frame Options mode is reloaded and the counter is set to 0, so it stays idle.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (skinPending > 1)
                skinPending = Math.Max(1, skinPending - 16);

            if (skinPending == 1)
            {
                GameBase.ChangeMode(OsuModes.Options, true);
                skinPending = 0;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// The combo fire preview is drawn over the tab only while the fire checkbox is hovered and
        /// the effect is on. Its height comes from mapping sComboFireHeight through
        /// MapDifficultyRange with the points 0.05, 0.3 and 0.8.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            if (_cComboFire.Hovering && ConfigManager.sComboFire)
                _fireRenderer.Draw((float)BeatmapManager.MapDifficultyRange(ConfigManager.sComboFireHeight, 0.05, 0.3, 0.8));
        }

        /// <summary>
        /// The slider value is truncated to an int. The knob tooltip then reads, for example, "40%
        /// dimmed".
        /// </summary>
        private void BackgroundDimChanged(object sender, EventArgs e)
        {
            ConfigManager.gDimLevel = (int) backgroundDim.current;
            backgroundDim.knob.ToolTip = $"{ConfigManager.gDimLevel}% dimmed";
        }

        /// <summary>
        /// UpdateResolution passes the largest listed mode as native and the current display mode
        /// as desktop. The row whose size equals native gets a Recommended suffix in fullscreen or
        /// a MaximumSize suffix when windowed.
        /// </summary>
        private void AddResolution(Size res, Size native, Size desktop)
        {
            if (!ConfigManager.sFullscreen)
            {
                // windowed, do not show resolutions higher than desktop
                if (res.Width >= desktop.Width || res.Height >= desktop.Height)
                    return;
            }

            string resTag = $"{res.Width}x{res.Height}";
            string nativeTag = res == native ? $" {LocalisationManager.GetString(ConfigManager.sFullscreen ? OsuString.Options_Graphics_Recommended : OsuString.Options_Graphics_MaximumSize)}" : string.Empty;

            // The label may carry a suffix, but the value is always the plain "WxH" string that
            // the OnSelect handler parses.
            resolutionDropdown.AddOption(resTag + nativeTag, resTag);
        }

        /// <summary>
        /// Reads SDL's display list and each display's fullscreen modes through unmanaged pointer
        /// arrays. Every array is freed in a finally block, even when the loop leaves early.
        /// </summary>
        private static unsafe void RefreshDisplayResolutions()
        {
            List<Size> modes = [];

            uint* displays = SDL.SDL_GetDisplays(out int numDisplays);
            try
            {
                // If no display list comes back, the method returns before the assignment below,
                // so the previous list is kept.
                if (displays == null)
                    return;

                for (int i = 0; i < numDisplays; i++)
                {
                    SDL.SDL_DisplayMode** displayModes = SDL.SDL_GetFullscreenDisplayModes(displays[i], out int numDisplayModes);
                    try
                    {
                        // A display whose modes cannot be read is skipped and the loop moves on to
                        // the next one.
                        if (displayModes == null)
                            continue;

                        for (int j = 0; j < numDisplayModes; j++)
                        {
                            SDL.SDL_DisplayMode* displayMode = displayModes[j];
                            modes.Add(new Size(displayMode->w, displayMode->h));
                        }
                    }
                    finally
                    {
                        SDL.SDL_free(displayModes);
                    }
                }
            }
            finally
            {
                SDL.SDL_free(displays);
            }

            // Distinct removes repeats, such as modes that differ only in refresh rate or sizes
            // shared by several displays.
            resolutions = [.. modes.Distinct()];
        }

        private void UpdateResolution()
        {
            RefreshDisplayResolutions();
            resolutionDropdown.RemoveAllOptions();

            // The current display mode serves as the desktop size for windowed filtering.
            var displaySize = GameBase.graphics.GraphicsDevice.DisplayMode;
            Size nativeRes = new Size(displaySize.Width, displaySize.Height);

            // Finds the largest mode by width and then height, starting from 640x480. For example,
            // 2560x1440 beats 1920x1200 on width alone.
            Size originalRes = new Size(640, 480);
            foreach (Size res in resolutions)
            {
                if (res.Width > originalRes.Width || (res.Width == originalRes.Width && res.Height > originalRes.Height))
                {
                    originalRes = res;
                }
            }

            // Groups sizes by their float aspect ratio. 1920x1080 gives the same float as 16f/9
            // and joins the 16:9 group, and 1366x768 gives 1.7786459 and is labelled Laptop.
            var resolutionsByAspectRatio = resolutions.GroupBy(r => r.Width / (float)r.Height);
            foreach (var resSizeGroup in resolutionsByAspectRatio)
            {
                string tag;
                switch (resSizeGroup.Key)
                {
                    case 4.0f / 3:
                        tag = LocalisationManager.GetString(OsuString.Options_Graphics_ResolutionStandard);
                        // The last character of the localised heading is dropped before the ratio
                        // is appended in brackets.
                        tag = tag[..^1] + " (4:3)";
                        break;
                    case 16.0f / 9:
                        tag = LocalisationManager.GetString(OsuString.Options_Graphics_ResolutionWidescreen);
                        tag = tag[..^1] + " (16:9)";
                        break;
                    case 16.0f / 10:
                        tag = LocalisationManager.GetString(OsuString.Options_Graphics_ResolutionWidescreen);
                        tag = tag[..^1] + " (16:10)";
                        break;
                    case 1.78125f:
                        tag = LocalisationManager.GetString(OsuString.Options_Graphics_ResolutionWidescreen);
                        tag = tag[..^1] + " (Laptop)";
                        break;
                    case 1.7786459f:
                        tag = LocalisationManager.GetString(OsuString.Options_Graphics_ResolutionWidescreen);
                        tag = tag[..^1] + " (Laptop)";
                        break;
                    default:
                        // A ratio with no named case is labelled from the first size in its group,
                        // for example "Other (5:4)".
                        tag = AspectRatioString(resSizeGroup.First());
                        break;
                }

                // Header rows carry a null value, so picking one only rebuilds the list through
                // the OnSelect handler.
                resolutionDropdown.AddOption(tag, null, Color.MidnightBlue);

                foreach (Size r in resSizeGroup)
                    AddResolution(r, originalRes, nativeRes);
            }

            // If the current window size is not one of the listed sizes, a custom row is added and
            // selected. That row's value equals its label, so the handler can recognise it.
            if (!resolutionDropdown.SetSelected($"{GameBase.WindowWidth}x{GameBase.WindowHeight}", true))
            {
                resolutionDropdown.AddOption(LocalisationManager.GetString(OsuString.Options_Graphics_CustomResolution), LocalisationManager.GetString(OsuString.Options_Graphics_CustomResolution));
                resolutionDropdown.SetSelected(LocalisationManager.GetString(OsuString.Options_Graphics_CustomResolution), true);
            }
        }

        /// <summary>
        /// Euclid's algorithm. For 1280 and 1024 the steps are (1024, 256) and then (256, 0), which
        /// returns 256.
        /// </summary>
        private static int GreatestCommonDivisor(int a, int b)
        {
            while (true)
            {
                if (b == 0) return a;
                int dividend = a;
                a = b;
                b = dividend % b;
            }
        }

        /// <summary>
        /// The larger side always comes first, so both 1280x1024 and 1024x1280 give "Other (5:4)".
        /// </summary>
        private static string AspectRatioString(Size size)
        {
            int gcd = GreatestCommonDivisor(size.Width, size.Height);
            if (size.Width > size.Height)
            {
                return $"Other ({(size.Width / gcd)}:{(size.Height / gcd)})";
            }
            else
            {
                return $"Other ({(size.Height / gcd)}:{(size.Width / gcd)})";
            }
        }

        /// <summary>
        /// Only VSync turns on both vertical retrace sync and a fixed time step. Every other choice
        /// turns both off, and ApplyChanges then pushes the new settings to the device.
        /// </summary>
        private void frameSync_OnClick(object obj, EventArgs args)
        {
            ConfigManager.sFrameSync = (FrameSync)obj;

            GameBase.FirstUpdate = true; //bypasses the limiter and makes user see immediate change.
            GameBase.graphics.SynchronizeWithVerticalRetrace = ConfigManager.sFrameSync == FrameSync.VSync;
            GameBase.Instance.IsFixedTimeStep = ConfigManager.sFrameSync == FrameSync.VSync;
            GameBase.graphics.ApplyChanges();
        }

        private void fpsCounter_OnClick(object sender, bool status)
        {
            GameBase.ToggleFpsDisplay();
        }

        /// <summary>
        /// Fullscreen is toggled only after the mode reloads. The setting is then taken from the
        /// device's actual state, and the list is rebuilt because the windowed filter in
        /// AddResolution depends on it.
        /// </summary>
        private void fullscreen_OnCheckChanged(object sender, bool status)
        {
            GameBase.ChangeMode(GameBase.Mode, true);

            resolutionChangeDelegate = delegate
            {
                GameBase.ToggleFullscreen();
                ConfigManager.sFullscreen = GameBase.graphics.IsFullScreen;
                UpdateResolution();
            };
        }

        /// <summary>
        /// Plays the menu click sound and switches straight to the skin options mode.
        /// </summary>
        private void changeSkin_OnClick(object sender, EventArgs e)
        {
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            GameBase.ChangeModeInstant(OsuModes.OptionsSkin);
        }

        private static void video_OnClick(object sender, bool status)
        {
            ConfigManager.sVideo = status;
        }

        /// <summary>
        /// Initialize runs whether bloom is being turned on or off. If it fails, bloom is forced
        /// off and the checkbox is unticked without raising its event.
        /// </summary>
        private void bloom_OnClick(object sender, bool status)
        {
            ConfigManager.sBloom = status;
            if (!BloomRenderer.Initialize())
            {
                ConfigManager.sBloom = false;
                ((pCheckbox)sender).SetStatusQuietly(false);
            }

            // Keeps softening usable only while bloom is actually on, after any forced revert
            // above.
            cSoftening.Enabled = ConfigManager.sBloom; // dependent on bloom.
        }

        private void bloomSoftening_OnClick(object sender, bool status)
        {
            ConfigManager.sBloomSoftening = status;
        }

        private void hitLighting_OnClick(object sender, bool status)
        {
            ConfigManager.sHitLighting = status;
        }

        private void snakingSliders_OnClick(object sender, bool status)
        {
            ConfigManager.sSnakingSliders = status;
        }

        private void comboBurst_OnClick(object sender, bool status)
        {
            ConfigManager.sComboBurst = status;
        }

        /// <summary>
        /// Releases the fire renderer, the dropdowns and slider held in fields, and then the base
        /// tab.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _fireRenderer.Dispose();

            frameLimitDropdown.Dispose();
            resolutionDropdown.Dispose();
            progressBarDisplay.Dispose();
            screenshotFormat.Dispose();
            backgroundDim.Dispose();
            base.Dispose(disposing);
        }
    }
}
