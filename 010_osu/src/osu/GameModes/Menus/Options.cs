/*
 * Builds the options screen and runs it each frame. The constructor builds a header and a tab
 * strip. The strip's pages are the SpriteManagers of seven OptionsTab objects plus an Online page
 * built here. Graphics, Audio and Input sections are also built into their own managers, which are
 * never added to the strip, although Update still reads their sliders. Update copies the combo
 * fire slider into the config, counts down a pending reload, refreshes slider labels, plays a
 * looping offset sample with a metronome while the audio offset slider is hovered, and then
 * forwards to the active tab. Draw renders the header, then the active page, then an optional fire
 * preview. A static key handler is subscribed in the constructor and removed in Dispose.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using osu.Input;
using osu.GameplayElements;
using osu.Graphics;
using osu.Audio;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;
using osu.Graphics.UserInterface;
using osu.Graphics.Renderers;
using osu.Input.Handlers;
using osu_common;
using osu.GameplayElements.Beatmaps;
using osu.Configuration;
using osu.GameModes.Play;
using osu.GameModes.Options;
using osu.GameModes.Options.Tabs;
using GeckoEngine;
#endregion

namespace osu.GameModes.Menus
{
    public partial class Options : DrawableGameComponent
    {
        /// <summary>
        /// Online page label whose text updateAccount sets from the stored username.
        /// </summary>
        pSprite account;

        /// <summary>
        /// Range -300 to 300, starting at sOffset. Update reads its hover state to start and stop
        /// the offset preview, and reads its value for the millisecond label.
        /// </summary>
        pSliderBar audioOffset;
        pSprite audioOffsetText;

        /// <summary>
        /// Range 0 to 10. Update writes its truncated value into sComboFireHeight on every idle
        /// frame, and Draw shows a fire preview while it is hovered.
        /// </summary>
        pSliderBar comboFireHeight;

        pSliderBar effectVolume;

        /// <summary>
        /// Built in the constructor while the fire height setting is forced to 10. Only Draw uses
        /// it, for the hover preview.
        /// </summary>
        FireRenderer fireRender;

        pSliderBar masterVolume;

        pSliderBar mouseSpeed;
        pSprite mouseSpeedText;

        pSliderBar musicVolume;

        /// <summary>
        /// These four boxes behave as one radio group through UpdateResolutionCheckboxes, which
        /// ticks only the box whose width matches the current window width.
        /// </summary>
        pCheckbox pc1024;
        pCheckbox pc1280;
        pCheckbox pc640;
        pCheckbox pc800;

        pSprite skinText;

        /// <summary>
        /// Holds the shared chrome: the header bar, build label, titles, playfield background, back
        /// button and tab strip. Draw renders it on every frame before the page.
        /// </summary>
        private SpriteManager spriteManager;
        /// <summary>
        /// The value of sOffset at the moment the screen was constructed.
        /// </summary>
        int startOffset;
        
        /// <summary>
        /// Labels for the four key bindings. pt1 shows bind 1, pt2 shows bind 3, pt3 shows bind 2
        /// and pt4 shows bind 4, and UpdateBindings must keep this same mapping.
        /// </summary>
        pText pt1, pt2, pt3, pt4;

        pDropdown progressBarDisplay;

        /// <summary>
        /// Starts as the engine's paused state. While the offset slider is hovered it instead
        /// records whether Update paused the music itself, which decides what happens when hovering
        /// ends.
        /// </summary>
        bool wasPaused;

        /// <summary>
        /// Of these four page managers, only spriteManagerOnline is added to the tab strip.
        /// </summary>
        SpriteManager spriteManagerAudio;
        SpriteManager spriteManagerGraphics;
        SpriteManager spriteManagerInput;
        SpriteManager spriteManagerOnline;
        /// <summary>
        /// The page manager most recently passed to pt_OnTabChanged. Draw renders it directly only
        /// when no OptionsTab owns that page.
        /// </summary>
        SpriteManager spriteManagerActive;

        /// <summary>
        /// The y position of the first heading in each column. The layout resets its height cursor
        /// to this value at the top of every column.
        /// </summary>
        int topHeight;

        /// <summary>
        /// The tabs that are classes of their own; Graphics, Audio and Input take the place of the sections built below.
        /// </summary>
        OptionsTab[] tabs;
        /// <summary>
        /// The OptionsTab whose SpriteManager is the selected page. It is null while the Online
        /// page is selected, because that page has no OptionsTab.
        /// </summary>
        OptionsTab activeTab;

        internal Options(Game game)
            : base(game)
        {

            wasPaused = AudioEngine.Paused;

            topHeight = 90;
            // The handler is static and is removed again in Dispose, so while the screen exists Q,
            // Escape and E keep working anywhere.
            KeyboardHandler.OnKeyPressed += new KeyboardHandler.KeyEventHandler(GameBase_OnKeyPressed);

            spriteManager = new SpriteManager();
            spriteManagerAudio = new SpriteManager();
            spriteManagerGraphics = new SpriteManager();
            spriteManagerInput = new SpriteManager();
            spriteManagerOnline = new SpriteManager();

            int yOffset = 30;

            // Copied before any slider can change the setting.
            startOffset = ConfigManager.sOffset;

            // The renderer is constructed while the height setting is temporarily 10, and the
            // user's value is put back straight away so the saved setting does not change.
            int originalHeight = ConfigManager.sComboFireHeight;

            ConfigManager.sComboFireHeight = 10;
            fireRender = new FireRenderer();
            ConfigManager.sComboFireHeight = originalHeight;

            SkinManager.LoadSkin();

            // A black bar 1024 by 83 pixels at depth 0.7, stretched from the white pixel through
            // VectorScale, sitting behind the header text.
            spriteManager.Add(new pSprite(GameBase.WhitePixel, FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.7F, true, Color.Black) { VectorScale = new Vector2(1024, 83), UseVectorScale = true });

            pText pt = new pText("osu! " + osu.Constants.General.BUILD_NAME, 10, new Vector2(640, 0), 0.99F, true, Color.White) { OriginType = OriginTypes.TopRight }; spriteManager.Add(pt);

            pTabCollection tabMenu = new pTabCollection(spriteManager, 5, new Vector2(230, 52), 0.9F, true) { TabColour = Color.Tomato };
            // Each tab is initialised before its SpriteManager is handed to the strip and before
            // it can be updated, drawn or disposed.
            tabs = new OptionsTab[] { new GraphicsTab(game), new AudioTab(game), new InputTab(game), new TabletTab((GeckoGame)game), new XRTab(game), new MaintenanceTab(game), new GeckoNetTab(game) };
            foreach (OptionsTab tab in tabs)
                tab.InitializeTab();
            // The Online page goes in fourth place, between tabs[2] and tabs[3]. Strip positions
            // therefore do not line up with indices into tabs after the third entry.
            tabMenu.Add(tabs[0].Name, tabs[0].SpriteManager);
            tabMenu.Add(tabs[1].Name, tabs[1].SpriteManager);
            tabMenu.Add(tabs[2].Name, tabs[2].SpriteManager);
            tabMenu.Add("Online", spriteManagerOnline);
            tabMenu.Add(tabs[3].Name, tabs[3].SpriteManager);
            tabMenu.Add(tabs[4].Name, tabs[4].SpriteManager);
            tabMenu.Add(tabs[5].Name, tabs[5].SpriteManager);
            tabMenu.Add(tabs[6].Name, tabs[6].SpriteManager);
            // The handler is attached before the first selection, so that if selecting raises the
            // event, activeTab and spriteManagerActive are set before the first Draw.
            tabMenu.OnTabChanged += new System.EventHandler(pt_OnTabChanged);
            tabMenu.SetSelected(tabs[0].SpriteManager);
            
            // The back button's origin (0,146) is placed at y 480, which anchors the image to the
            // bottom-left corner. Hovering fades it between 0.6 and 1 over 300 ms.
            pAnimation back = new pAnimation(SkinManager.LoadAll(@"menu-back"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 480), 0.80F, true, new Color(255, 255, 255, 153));
            back.SetFramerateFromSkin();
            back.OriginPosition = new Vector2(0, 146);
            back.OnClick += new EventHandler(back_OnClick); back.IsClickable = true; 
            back.HoverEffect = new Transformation(TransformationType.Fade, 0.6F, 1, 0, 300);
            spriteManager.Add(back);
            
            pText title = new pText("Options", 30, new Vector2(0, 0), 0.955F, true, new Color(255, 255, 255, 255));
            spriteManager.Add(title);

            pText subtitle = new pText("Change the way osu! behaves", 16, new Vector2(4, 26), 0.955F, true, new Color(255, 255, 255, 255));
            spriteManager.Add(subtitle);

            // A tinted full-window playfield image at depth 0, acting as the page background.
            pSprite bottom = new pSprite(SkinManager.Load(@"playfield"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0, true, new Color(44, 82, 108));
            spriteManager.Add(bottom);

            // height is a y cursor for the layout. Later sections either add row spacing to it or
            // jump it to fixed values for each row.
            int height = topHeight;

            #region Graphics Tab

            pText pTextTemp = new pText("Renderer", 24, new Vector2(160, height), Vector2.Zero, 1, true, Color.White, true); pTextTemp.OriginType = OriginTypes.Centre; spriteManagerGraphics.Add(pTextTemp);
            height += 30;

            // Each renderer box starts ticked from GameBase.OGL or GameBase.D3D.
            pCheckbox openGlCheckbox = new pCheckbox(spriteManagerGraphics, "OpenGl", new Vector2(10, height), 0.8F, GameBase.OGL);
            openGlCheckbox.Tooltip = "New backwards-compatibility renderer.\nRuns about 90% performance of DirectX in general and does not yet have all graphical features implemented.";
            pCheckbox directXCheckbox = new pCheckbox(spriteManagerGraphics, "DirectX", new Vector2(160, height), 0.8F, GameBase.D3D);
            directXCheckbox.Tooltip = "Default renderer.\nUses shaders to accelerate performance, but may run worse on very old machines.\nUse this unless you experience problems.";

            // The handler runs on any change of the box and offers a restart into OpenGL.
            openGlCheckbox.OnCheckChanged += delegate(object a, bool b)
            {
                // Clearing the other box at once means only one renderer appears ticked while the
                // dialog is open.
                directXCheckbox.SetStatusQuietly(false);
                pDialog diag = new pDialog("osu! will restart using the new renderer", true);
                diag.AddOption("Let's do it!", Color.YellowGreen, delegate(object sender, EventArgs e)
                {
                    // The renderer setting is written only on confirmation, and the restart then
                    // applies it.
                    ConfigManager.sRenderer = "opengl";
                    GameBase.Restart();
                });
                diag.AddOption("Cancel", Color.OrangeRed, delegate(object sender, EventArgs e)
                {
                    // Cancel puts both boxes back to the DirectX-selected state.
                    openGlCheckbox.SetStatusQuietly(false);
                    directXCheckbox.SetStatusQuietly(true);
                });
                GameBase.ShowDialog(diag);
            };

            // The mirror of the OpenGL handler: confirming writes "d3d" and restarts, and
            // cancelling restores OpenGL as the ticked box.
            directXCheckbox.OnCheckChanged += delegate(object a, bool b)
            {
                openGlCheckbox.SetStatusQuietly(false);
                pDialog diag = new pDialog("osu! will restart using the new renderer", true);
                diag.AddOption("Let's do it!", Color.YellowGreen, delegate(object sender, EventArgs e)
                {
                    ConfigManager.sRenderer = "d3d";
                    GameBase.Restart();
                });
                diag.AddOption("Cancel", Color.OrangeRed, delegate(object sender, EventArgs e)
                {
                    openGlCheckbox.SetStatusQuietly(true);
                    directXCheckbox.SetStatusQuietly(false);
                });
                GameBase.ShowDialog(diag);

            };

            height = 220;
            pTextTemp = new pText("Resolution", 24, new Vector2(160, 220), Vector2.Zero, 1, true, Color.White, true); pTextTemp.OriginType = OriginTypes.Centre; spriteManagerGraphics.Add(pTextTemp);

            height = 250;
            pc640 = new pCheckbox(spriteManagerGraphics, "640x480", new Vector2(10, 250), 0.8F, false);
            // Each resolution box resizes the window and then re-syncs all four boxes. For
            // example, after SetScreenSize(800, 600) only pc800 stays ticked, even if the user had
            // clicked a different one.
            pc640.OnCheckChanged += delegate(object a, bool b)
            {
                GameBase.SetScreenSize(640, 480);
                UpdateResolutionCheckboxes();
            };

            // The fullscreen box is not kept in a field. Its handler reads the real fullscreen
            // state back into the config.
            new pCheckbox(spriteManagerGraphics, "Fullscreen Mode", new Vector2(160, 250), 0.8F, ConfigManager.sFullscreen).OnCheckChanged += new CheckboxCheckedDelegate(fullscreen_OnCheckChanged);

            height = 280;
            pc800 = new pCheckbox(spriteManagerGraphics, "800x600", new Vector2(10, 280), 0.8F, false);
            pc800.OnCheckChanged += delegate(object a, bool b)
            {
                GameBase.SetScreenSize(800, 600);
                UpdateResolutionCheckboxes();
            };

            // Starts ticked for any sync mode other than Unlimited.
            pCheckbox fs = new pCheckbox(spriteManagerGraphics, "Limit Framerate", new Vector2(160, 280), 0.8F, ConfigManager.sFrameSync.Value != FrameSync.Unlimited);
            fs.Tooltip = "Limits all internal calculations to 60fps.\nThis will help fix lag problems - try toggling it if you experience lag!";
            fs.OnCheckChanged += new CheckboxCheckedDelegate(frameSync_OnClick);
 
            height = 310;
            pc1024 = new pCheckbox(spriteManagerGraphics, "1024x768", new Vector2(10, 310), 0.8F, false);
            pc1024.OnCheckChanged += delegate(object a, bool b)
            {
                GameBase.SetScreenSize(1024, 768);
                UpdateResolutionCheckboxes();
            };

            pCheckbox fps = new pCheckbox(spriteManagerGraphics, "Show FPS Counter", new Vector2(160, 310), 0.8F, ConfigManager.sFpsCounter);
            fps.Tooltip = "Show a subtle FPS counter in the bottom right corner of the screen.";
            fps.OnCheckChanged += new CheckboxCheckedDelegate(fpsCounter_OnClick);

            height = 340;
            pc1280 = new pCheckbox(spriteManagerGraphics, "1280x960", new Vector2(10, 340), 0.8F, false);
            pc1280.Tooltip = "Note that as this is above the sprite resolution, there may be slight blurring";
            pc1280.OnCheckChanged += delegate(object a, bool b)
            {
                GameBase.SetScreenSize(1280, 960);
                UpdateResolutionCheckboxes();
            };

            // Sets the initial ticks from the current window width. If the width is none of 640,
            // 800, 1024 or 1280, every box stays clear.
            UpdateResolutionCheckboxes();
            
            
            
            // Starts the right-hand column. yOffset becomes 35 here, and the Audio section below
            // relies on that value for its first row.
            height = topHeight;
            yOffset = 35;

            height += 35;
            // The "Skin" heading sits at x 480, flanked by two skin hit images at x 400 and x 560
            // that are shown at scale 0.8.
            pSprite skinTitle = new pText("Skin", 24, new Vector2(480, height - 16), Vector2.Zero, 1, true, Color.White, true); skinTitle.OriginType = OriginTypes.Centre; spriteManagerGraphics.Add(skinTitle);
            
            skinTitle = new pSprite(SkinManager.Load(@"hit300g"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(400, height - 16), 0.3F, true, Color.White); 
            skinTitle.CurrentScale = 0.8F;
            spriteManagerGraphics.Add(skinTitle);
            
            skinTitle = new pSprite(SkinManager.Load(@"hit100k"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(560, height - 16), 0.3F, true, Color.White);
            skinTitle.CurrentScale = 0.8F;
            spriteManagerGraphics.Add(skinTitle);

            height += 35;
            // Shows the current skin name and author in black, centred on the darkened button
            // image placed at the same point.
            skinText = new pText(SkinManager.Current.SkinName + " by " + SkinManager.Current.SkinAuthor, 20, new Vector2(480, height), Vector2.Zero, 1, true, Color.Black, false) { OriginType = OriginTypes.Centre };
            spriteManagerGraphics.Add(skinText);

            // Clicking this button image plays the menu hit sound and switches instantly to the
            // skin chooser mode.
            skinTitle = new pSprite(SkinManager.Load(@"menu-button-background"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(480, height), 0.8F, true, Color.White); skinTitle.OnClick += new EventHandler(changeSkin_OnClick); skinTitle.CurrentScale = 0.7F; skinTitle.CurrentColour = new Color(0, 0, 0, 178); skinTitle.IsClickable = true; skinTitle.HoverEffect = new Transformation(TransformationType.Fade, 0.7F, 1, 0, 200);
            spriteManagerGraphics.Add(skinTitle);
            

            height = 220;
            pTextTemp = new pText("Detail Settings", 24, new Vector2(480, 220), Vector2.Zero, 1, true, Color.White, true); pTextTemp.OriginType = OriginTypes.Centre; spriteManagerGraphics.Add(pTextTemp);

            height = 255;

            pCheckbox cb = new pCheckbox(spriteManagerGraphics, "Background Video", new Vector2(320, 255), 0.8F, ConfigManager.sVideo);
            cb.Tooltip = "Enable full-window video playback.\nThis requires ffdshow (available from the osu! site).\nNote that if your ffdshow doesn't have a red system-tray icon, it is outdated and will not work correctly";
            cb.OnCheckChanged += new CheckboxCheckedDelegate(video_OnClick);

            cb = new pCheckbox(spriteManagerGraphics, "Snaking Sliders", new Vector2(480, 255), 0.8F, ConfigManager.sSnakingSliders);
            cb.Tooltip = "Sliders gradually snake out from their starting point.\nThis should run fine unless you have an ancient machine.";
            cb.OnCheckChanged += new CheckboxCheckedDelegate(snakingSliders_OnClick);

            height = 290;
            cb = new pCheckbox(spriteManagerGraphics, "Combo Bursts", new Vector2(320, 290), 0.8F, ConfigManager.sComboBurst);
            cb.Tooltip = "A character image bursts from the side of the screen at combo milestones.";
            cb.OnCheckChanged += new CheckboxCheckedDelegate(comboBurst_OnClick);

            cb = new pCheckbox(spriteManagerGraphics, "Shader Effects", new Vector2(480, 290), 0.8F, ConfigManager.sBloom);
            cb.Tooltip = "Enables application of a softening and other shader special effects in gameplay.\nThis requires Pixel Shader 2.0 support, and a relatively powerful PC.\nIf your card is unsupported, this will be automatically disabled.";
            cb.OnCheckChanged += new CheckboxCheckedDelegate(bloom_OnClick);

            height = 325;
            cb = new pCheckbox(spriteManagerGraphics, "Show Combo Fire", new Vector2(320, 325), 0.8F, ConfigManager.sComboFire);
            cb.Tooltip = "When you achieve a combo of 30 or greater, fire will burn from the bottom of the screen.\nThis requires Pixel Shader 2.0 support.\nIf your card is unsupported, this will be automatically disabled.";
            cb.OnCheckChanged += new CheckboxCheckedDelegate(comboFire_OnClick);
            // The slider is placed 10 pixels lower than its checkbox row, and it is only visible
            // while combo fire is enabled.
            comboFireHeight = new pSliderBar(spriteManagerGraphics, 0, 10, ConfigManager.sComboFireHeight, new Vector2(480, 335), 120);
            comboFireHeight.SpriteCollection[1].ToolTip = "Adjust the maximum height of combo fire.";
            comboFireHeight.Visible = ConfigManager.sComboFire;

            height = 360;
            spriteManagerGraphics.Add(new pText("Progress Bar Position:", 14, new Vector2(320, 360), 1, true, Color.White));

            progressBarDisplay = new pDropdown(spriteManagerGraphics, "", new Vector2(480, 360));
            // The sender passed to OnSelect is the chosen option's value, so casting it gives the
            // new bar position directly.
            progressBarDisplay.OnSelect += delegate(object sender, EventArgs e)
            {
                ConfigManager.sProgressBarPosition = (ProgressBarPosition)sender;
            };
            progressBarDisplay.AddOption("Off", ProgressBarPosition.Off);
            progressBarDisplay.AddOption("Top-Right", ProgressBarPosition.TopRight);
            progressBarDisplay.AddOption("Bottom-Right", ProgressBarPosition.BottomRight);
            progressBarDisplay.AddOption("Bottom (long)", ProgressBarPosition.Bottom);

            // The dropdown starts on the stored position.
            progressBarDisplay.SetSelected(ConfigManager.sProgressBarPosition, true);

            #endregion

            #region Audio Tab

            height = topHeight;

            pSprite volumeTitle = new pText("Volume", 24, new Vector2(320, height), Vector2.Zero, 1, true, Color.White, true); volumeTitle.OriginType = OriginTypes.Centre; spriteManagerAudio.Add(volumeTitle);

            // yOffset is still 35 from the Graphics layout, so Master sits at 90 + 27 = 117. With
            // yOffset then set to 25, Music sits at 142 and Effect at 167.
            height += yOffset - 8;
            yOffset = 25;

            pSprite audioLabel = new pText("Master", 20, new Vector2(230, height), Vector2.Zero, 1, true, Color.White, true) { OriginType = OriginTypes.Centre };
            spriteManagerAudio.Add(audioLabel);
            // The three volume sliders run from 0 to 100 and start at the engine's current
            // volumes.
            masterVolume = new pSliderBar(spriteManagerAudio, 0, 100, AudioEngine.VolumeUniversal, new Vector2(280, height), 180);

            height += yOffset;
            audioLabel = new pText("Music", 20, new Vector2(230, height), Vector2.Zero, 1, true, Color.White, true) { OriginType = OriginTypes.Centre };
            spriteManagerAudio.Add(audioLabel);
            musicVolume = new pSliderBar(spriteManagerAudio, 0, 100, AudioEngine.VolumeMusic, new Vector2(280, height), 180);

            height += yOffset;
            audioLabel = new pText("Effect", 20, new Vector2(230, height), Vector2.Zero, 1, true, Color.White, true) { OriginType = OriginTypes.Centre };
            spriteManagerAudio.Add(audioLabel);
            yOffset = 35;
            effectVolume = new pSliderBar(spriteManagerAudio, 0, 100, AudioEngine.VolumeEffect, new Vector2(280, height), 180);

            // yOffset is 35 again here, so this heading lands at 167 + 105 = 272. The note follows
            // at 297, the slider at 332 and the wizard button at 367.
            height += yOffset * 3;
            audioLabel = new pText("Universal Audio Offset", 20, new Vector2(320, height), Vector2.Zero, 1, true, Color.White, true) { OriginType = OriginTypes.Centre };
            spriteManagerAudio.Add(audioLabel);
            height += 25;
            audioLabel = new pText("Use left/right arrows to adjust until you can no longer hear the two\nseparate sounds.  This is not perfect, but will be improved soon.", 12, new Vector2(320, height), Vector2.Zero, 1, true, Color.White, true) { OriginType = OriginTypes.Centre };
            spriteManagerAudio.Add(audioLabel);

            height += yOffset;
            // The audio tab's offset slider takes the arrow keys: this section is never shown.
            audioOffset = new pSliderBar(spriteManagerAudio, -300, 300, ConfigManager.sOffset, new Vector2(180, height), 200);
            // The label starts empty. Update refills it every frame from the slider value.
            audioOffsetText = new pText("", 20, new Vector2(440, height), Vector2.Zero, 1, true, Color.White, true); audioOffsetText.OriginType = OriginTypes.Centre; spriteManagerAudio.Add(audioOffsetText);

            height += yOffset;
            // The wizard button takes the same path as pressing E: it switches to the offset
            // wizard mode.
            pButton wizard = new pButton("Run Offset Wizard", new Vector2(230, height), new Vector2(180, 30), 1.0F, Color.Orchid,
                delegate(object sender, EventArgs e)
                {
                    OpenOffsetWizard();
                });
            spriteManagerAudio.Add(wizard.SpriteCollection);
            #endregion

            #region Input Tab

            height = topHeight;

            pSprite inputLabel = new pText("Mouse Sensitivity", 24, new Vector2(480, height), Vector2.Zero, 1, true, Color.White, true); inputLabel.OriginType = OriginTypes.Centre; spriteManagerInput.Add(inputLabel);
            height += yOffset;

            inputLabel = new pText("The default rate is the same as your desktop mouse speed.", 14, new Vector2(480, height), Vector2.Zero, 1, true, Color.White, true); inputLabel.OriginType = OriginTypes.Centre; spriteManagerInput.Add(inputLabel);
            height += yOffset;

            // Range 0.5 to 4 multipliers, starting from the stored mouse speed. The label to its
            // right is refreshed by Update.
            mouseSpeed = new pSliderBar(spriteManagerInput, 0.5, 4, ConfigManager.sMouseSpeed, new Vector2(370, height), 200);
            mouseSpeedText = new pText("", 20, new Vector2(600, height), Vector2.Zero, 1, true, Color.White, true); mouseSpeedText.OriginType = OriginTypes.Centre; spriteManagerInput.Add(mouseSpeedText);
            
            // The left column restarts at 90 with 35-pixel rows. The three toggles sit at 125, 160
            // and 195, the Key Bindings heading at 230, and the four bindings at 255, 290, 325 and
            // 360.
            height = topHeight;
            inputLabel = new pText("Toggles", 24, new Vector2(160, height), Vector2.Zero, 1, true, Color.White, true); inputLabel.OriginType = OriginTypes.Centre; spriteManagerInput.Add(inputLabel);
            height += yOffset;

            pCheckbox pCheckboxTemp = new pCheckbox(spriteManagerInput, "Disable mouse wheel in play mode", new Vector2(10, height), 0.8F, ConfigManager.sMouseDisableWheel);
            pCheckboxTemp.Tooltip = "During play, you can use the mouse wheel to adjust the volume and pause the game.\nThis will disable that functionality";
            pCheckboxTemp.OnCheckChanged += new CheckboxCheckedDelegate(disableMouseWheel_OnClick);
            height += yOffset;
            
            pCheckboxTemp = new pCheckbox(spriteManagerInput, "Disable mouse buttons in play mode", new Vector2(10, height), 0.8F, ConfigManager.sMouseDisableButtons);
            pCheckboxTemp.Tooltip = "This option will disable all mouse buttons.\nSpecifically for people who use Z/X/Ctrl/Space to click.";
            pCheckboxTemp.OnCheckChanged += new CheckboxCheckedDelegate(disableMouseButtons_OnClick);
            height += yOffset;

            pCheckboxTemp = new pCheckbox(spriteManagerInput, "Force TabletPC support", new Vector2(10, height), 0.8F, ConfigManager.sTablet);
            pCheckboxTemp.Tooltip = "osu! attempts to auto-detect if you are running on a tablet PC.\nThis sometimes fails depending on the operating sytem.\nEnable this if you are running a TabletPC or using a tablet and your clicks aren't handled correctly.";
            pCheckboxTemp.OnCheckChanged += new CheckboxCheckedDelegate(tablet_OnClick);

            height += yOffset;

            inputLabel = new pText("Key Bindings", 24, new Vector2(320, height), Vector2.Zero, 1, true, Color.White, true); inputLabel.OriginType = OriginTypes.Centre; spriteManagerInput.Add(inputLabel);
            height += yOffset - 10;

            // The first row shows bind 1. The rows below deliberately show bind 3, then bind 2,
            // then bind 4.
            pt1 = new pText(ConfigManager.sKeyboardBind1.ToString(), 24, new Vector2(330, height), Vector2.Zero, 1, true, Color.White, true); 
            // The button opens a key capture dialog. Its callback receives the chosen key as the
            // sender object and stores it in bind 1.
            pButton pb = new pButton("Main 1 (Taiko Inner-Left)", new Vector2(20, height), new Vector2(260, 30), 0.9F, Color.DarkOrange, delegate(object sender, EventArgs e) { GameBase.ShowDialog(new OptionsBindKey(new EventHandler(
                delegate(object obj, EventArgs e2)
                {
                    ConfigManager.sKeyboardBind1 = (Keys)obj;
                    // After the binding is stored, the bindings are checked and then all four
                    // labels are rewritten, because checking may change more than the one key just
                    // set.
                    InputManager.CheckBindings();
                    UpdateBindings();
                }), "Binding: Main 1 (Taiko Centre-Left)")); });
            spriteManagerInput.AddRange(pb.SpriteCollection);
            spriteManagerInput.Add(pt1);

            height += yOffset;
            // The second row stores into and shows bind 3, not bind 2.
            pt2 = new pText(ConfigManager.sKeyboardBind3.ToString(), 24, new Vector2(330, height), Vector2.Zero, 1, true, Color.White, true);
            pb = new pButton("Main 2 (Taiko Inner-Right)", new Vector2(20, height), new Vector2(260, 30), 0.9F, Color.DarkOrange, delegate(object sender, EventArgs e) { GameBase.ShowDialog(new OptionsBindKey(new EventHandler(
                delegate(object obj, EventArgs e2)
                {
                    ConfigManager.sKeyboardBind3 = (Keys)obj;
                    InputManager.CheckBindings();
                    UpdateBindings();
                }), "Binding: Main 2 (Taiko Inner-Right)")); });
            spriteManagerInput.AddRange(pb.SpriteCollection);
            spriteManagerInput.Add(pt2);
            
            height += yOffset;
            // The third row stores into and shows bind 2.
            pt3 = new pText(ConfigManager.sKeyboardBind2.ToString(), 24, new Vector2(330, height), Vector2.Zero, 1, true, Color.White, true);
            pb = new pButton("Alt 1 (Taiko Outer-Left)", new Vector2(20, height), new Vector2(260, 30), 0.9F, Color.DarkOrange, delegate(object sender, EventArgs e) { GameBase.ShowDialog(new OptionsBindKey(new EventHandler(
                delegate(object obj, EventArgs e2)
                {
                    ConfigManager.sKeyboardBind2 = (Keys)obj;
                    InputManager.CheckBindings();
                    UpdateBindings();
                }), "Binding: Alt 1 (Taiko Outer-Left)")); });
            spriteManagerInput.AddRange(pb.SpriteCollection);
            spriteManagerInput.Add(pt3);
            
            height += yOffset;
            pt4 = new pText(ConfigManager.sKeyboardBind4.ToString(), 24, new Vector2(330, height), Vector2.Zero, 1, true, Color.White, true);
            pb = new pButton("Alt 2 (Taiko Outer-Right)", new Vector2(20, height), new Vector2(260, 30), 0.9F, Color.DarkOrange, delegate(object sender, EventArgs e) { GameBase.ShowDialog(new OptionsBindKey(new EventHandler(
                delegate(object obj, EventArgs e2)
                {
                    ConfigManager.sKeyboardBind4 = (Keys)obj;
                    InputManager.CheckBindings();
                    UpdateBindings();
                }), "Binding: Alt 2 (Taiko Outer-Right)")); });
            spriteManagerInput.AddRange(pb.SpriteCollection);
            spriteManagerInput.Add(pt4);
            #endregion

            #region Online Tab

            // The Online page has a left column of toggles at 90 plus multiples of 35 and a right
            // column for the active account.
            height = topHeight;
            pSprite onlineStuff = new pText("Toggles", 24, new Vector2(160, height), Vector2.Zero, 1, true, Color.White, true); onlineStuff.OriginType = OriginTypes.Centre; spriteManagerOnline.Add(onlineStuff);
            height += yOffset;

            pCheckbox tickerCheckbox = new pCheckbox(spriteManagerOnline, "Show chat ticker", new Vector2(10, height), 0.8F, ConfigManager.sTicker);
            tickerCheckbox.Tooltip = "Popup new chat messages in a one-line display at the bottom of the screen\nwhen the chat console is not visible";
            // The ticker is toggled through the chat engine rather than by using the box's new
            // state. The box is then re-synced from the config, so it always shows what the engine
            // stored.
            tickerCheckbox.OnCheckChanged += delegate(object a, bool b) { osu.Online.Social.ChatEngine.ticker_OnClick(null, null); tickerCheckbox.SetStatusQuietly(ConfigManager.sTicker); };
            height += yOffset;

            pCheckbox chatHideCheckbox = new pCheckbox(spriteManagerOnline, "Automatically hide chat", new Vector2(10, height), 0.8F, ConfigManager.sAutoChatHide);
            chatHideCheckbox.Tooltip = "When enabled, chat will automatically hide itself during gameplay.\nIt will be visible during breaks and intro/outro time.";
            // Same pattern as the ticker: the chat engine toggles the setting, and the box mirrors
            // the stored value afterwards.
            chatHideCheckbox.OnCheckChanged += delegate(object a, bool b) { osu.Online.Social.ChatEngine.hideMode_OnClick(null, null); chatHideCheckbox.SetStatusQuietly(ConfigManager.sAutoChatHide); };
            height += yOffset;

            pCheckbox highlightNameCheckbox = new pCheckbox(spriteManagerOnline, "Popup notification when someone says your name", new Vector2(10, height), 0.8F, ConfigManager.sChatHighlightName);
            highlightNameCheckbox.Tooltip = "A message will flash at the bottom of your screen (even during gameplay)\nwhen someone mentions yourname in chat.";
            // The handler flips the stored flag instead of copying the box's state, then re-syncs
            // the box so the two cannot drift apart.
            highlightNameCheckbox.OnCheckChanged += delegate(object a, bool b) { ConfigManager.sChatHighlightName = !ConfigManager.sChatHighlightName; highlightNameCheckbox.SetStatusQuietly(ConfigManager.sChatHighlightName); };
            height += yOffset;

            pCheckbox cityLocationCheckbox = new pCheckbox(spriteManagerOnline, "Share your city location with others", new Vector2(10, height), 0.8F, ConfigManager.sDisplayCityLocation);
            cityLocationCheckbox.Tooltip = "By default, other users will only be able to see your country.  Enabling this adds your city to the\npublicly visible location.  This is usually quite accurate.";
            cityLocationCheckbox.OnCheckChanged += delegate(object a, bool b) { ConfigManager.sDisplayCityLocation = !ConfigManager.sDisplayCityLocation; cityLocationCheckbox.SetStatusQuietly(ConfigManager.sDisplayCityLocation); };


            height = topHeight;
            onlineStuff = new pText("Active User", 24, new Vector2(480, height), Vector2.Zero, 1, true, Color.White, true); onlineStuff.OriginType = OriginTypes.Centre; spriteManagerOnline.Add(onlineStuff);
            height += yOffset;

            // A darkened button image that opens the login dialog. The account label is drawn at
            // the same point on top of it.
            onlineStuff = new pSprite(SkinManager.Load(@"menu-button-background"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(480, height), 0.8F, true, Color.White); onlineStuff.OnClick += new EventHandler(provideLogin_OnClick); onlineStuff.CurrentScale = 0.7F; onlineStuff.CurrentColour = new Color(0, 0, 0, 178); onlineStuff.IsClickable = true; onlineStuff.HoverEffect = new Transformation(TransformationType.Fade, 0.7F, 1, 0, 200);
            spriteManagerOnline.Add(onlineStuff);
            account = new pText("Click to login!", 20, new Vector2(480, height), Vector2.Zero, 1, true, Color.Black, false) { OriginType = OriginTypes.Centre, };


            spriteManagerOnline.Add(account);
            // Replaces the placeholder text with the logged-in name or a registration prompt.
            updateAccount();

            #endregion
            
            // LoadComplete is called here at the end of construction, and again from Initialize.
            GameBase.LoadComplete();
        }

        /// <summary>
        /// Rewrites all four labels using the same crossed mapping as the constructor. For example,
        /// pt2 shows bind 3.
        /// </summary>
        private void UpdateBindings()
        {
            pt1.Text = ConfigManager.sKeyboardBind1.ToString();
            pt2.Text = ConfigManager.sKeyboardBind3.ToString();
            pt3.Text = ConfigManager.sKeyboardBind2.ToString();
            pt4.Text = ConfigManager.sKeyboardBind4.ToString();
        }

        /// <summary>
        /// Receives the newly selected page's SpriteManager as the sender.
        /// </summary>
        private void pt_OnTabChanged(Object sender, EventArgs e)
        {
            if (spriteManagerActive != null)
            {
                // The outgoing page is set fully transparent and drawn once at that alpha.
                spriteManagerActive.Alpha = 0;
                spriteManagerActive.Draw();
            }

            // The outgoing tab is told it is leaving before the active references move to the new
            // page.
            activeTab?.OnLeaving();
            spriteManagerActive = (SpriteManager)sender;
            spriteManagerActive.Alpha = 1;
            // The matching OptionsTab is found by its SpriteManager. For the Online page no tab
            // matches, so activeTab becomes null and Draw falls back to spriteManagerActive.
            activeTab = Array.Find(tabs, t => t.SpriteManager == spriteManagerActive);


        }

        /// <summary>
        /// Turning the option on stores true first, so the flag is already set while
        /// InitialiseTablet runs. Its result then replaces the flag, so a failed initialisation
        /// leaves the option stored as off.
        /// </summary>
        private void tablet_OnClick(object sender, bool status)
        {
            if (status)
            {
                ConfigManager.sTablet = true;
                ConfigManager.sTablet = TabletHandler.InitialiseTablet();
            }
            else
            {
                ConfigManager.sTablet = false;
            }
        }

        private void snakingSliders_OnClick(object sender, bool status)
        {
            ConfigManager.sSnakingSliders = status;
        }

        private void comboBurst_OnClick(object sender, bool status)
        {
            ConfigManager.sComboBurst = status;
        }

        private void disableMouseButtons_OnClick(object sender, bool status)
        {
            ConfigManager.sMouseDisableButtons = status;
        }

        private void disableMouseWheel_OnClick(object sender, bool status)
        {
            ConfigManager.sMouseDisableWheel = status;
        }



        /// <summary>
        /// Checked means Limit120 and unchecked means Unlimited. The setting is applied live or by
        /// restarting, depending on the renderer.
        /// </summary>
        private void frameSync_OnClick(object sender, bool status)
        {
            //Can be done live on D3D
            if (GameBase.D3D)
            {
                ConfigManager.sFrameSync.Value = status ? FrameSync.Limit120 : FrameSync.Unlimited;
                // Vertical sync is taken from ConfigManager.VSync after the new sync mode is
                // stored, and ApplyChanges then pushes it to the device.
                GameBase.graphics.SynchronizeWithVerticalRetrace = ConfigManager.VSync;
                GameBase.graphics.ApplyChanges();
            }
            else
            {

                // On the non-D3D path the mode is only stored when the user confirms, just before
                // the restart.
                pDialog diag = new pDialog("osu! will restart to " + (status ? "enable" : "disable") + " frame sync", true);
                diag.AddOption("Let's do it!", Color.YellowGreen, delegate(object obj, EventArgs e)
                {
                    ConfigManager.sFrameSync.Value = status ? FrameSync.Limit120 : FrameSync.Unlimited;
                    GameBase.Restart();
                });
                diag.AddOption("Cancel", Color.OrangeRed, delegate(object obj, EventArgs e)
                {
                    (sender as pCheckbox).SetStatusQuietly(ConfigManager.sFrameSync.Value != FrameSync.Unlimited);
                });
                GameBase.ShowDialog(diag);
            }
        }

        /// <summary>
        /// Turning the counter on adds the shared FPS text to the overlay and zeroes its elapsed
        /// time and frame count, so it shows "Calculating..." until a new measurement is taken.
        /// Turning it off removes the text.
        /// </summary>
        private void fpsCounter_OnClick(object sender, bool status)
        {
            ConfigManager.sFpsCounter = status;
            if (status)
            {
                GameBase.spriteManagerOverlay.Add(GameBase.fpsDisplay);
                GameBase.fpsDisplay.Text = "Calculating...";
                GameBase.fpsElapsedTime = TimeSpan.Zero;
                GameBase.frameCounter = 0;                
            }
            else
                GameBase.spriteManagerOverlay.Remove(GameBase.fpsDisplay);
        }

        /// <summary>
        /// Only the window width is compared. A window 1024 wide ticks pc1024 whatever its height.
        /// </summary>
        private void UpdateResolutionCheckboxes()
        {
            pc640.SetStatusQuietly(GameBase.WindowWidth == 640);
            pc800.SetStatusQuietly(GameBase.WindowWidth == 800);
            pc1024.SetStatusQuietly(GameBase.WindowWidth == 1024);
            pc1280.SetStatusQuietly(GameBase.WindowWidth == 1280);
        }

        /// <summary>
        /// The config stores the fullscreen state the graphics device reports after the toggle, not
        /// the box's state. The resolution boxes are then re-synced from the window width.
        /// </summary>
        private void fullscreen_OnCheckChanged(object sender, bool status)
        {
            GameBase.ToggleFullscreen();
            ConfigManager.sFullscreen = GameBase.graphics.IsFullScreen;
            UpdateResolutionCheckboxes();
        }

        private void changeSkin_OnClick(object sender, EventArgs e)
        {
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            GameBase.ChangeModeInstant(OsuModes.OptionsSkin);
        }

        /// <summary>
        /// An empty username shows the registration prompt. Any other value is shown in brackets.
        /// </summary>
        private void updateAccount()
        {
            if (ConfigManager.sUsername.Length > 0)
                account.Text = "Logged in as [" + ConfigManager.sUsername + "]";
            else
                account.Text = "Register Account Details";
        }

        /// <summary>
        /// Enabling or disabling combo fire also shows or hides the height slider, which in turn
        /// controls the preview in Draw.
        /// </summary>
        private void comboFire_OnClick(object sender, bool status)
        {
            ConfigManager.sComboFire = status;
            comboFireHeight.Visible = status;
        }

        private static void video_OnClick(object sender, bool status)
        {
            ConfigManager.sVideo = status;
        }

        /// <summary>
        /// The setting is stored before BloomRenderer.Initialize runs. If initialisation fails,
        /// both the setting and the box are turned back off.
        /// </summary>
        private static void bloom_OnClick(object sender, bool status)
        {
            ConfigManager.sBloom = status;
            if (!BloomRenderer.Initialize())
            {
                ConfigManager.sBloom = false;
                (sender as pCheckbox).SetStatusQuietly(false);
            }
        }

        /// <summary>
        /// Sets continuePlayback before the mode change back to the main menu. Neither argument is
        /// read, which is why the key handler can pass nulls.
        /// </summary>
        private static void back_OnClick(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuBack);
            GameBase.ChangeMode(OsuModes.Menu);
        }

        /// <summary>
        /// The account label is refreshed right after the login dialog is shown.
        /// </summary>
        private void provideLogin_OnClick(object sender, EventArgs e)
        {
            GameBase.ShowLogin();
            updateAccount();
        }

        /// <summary>
        /// Returns true when the key was handled here. Q or Escape leaves for the menu, E opens the
        /// offset wizard, and every other key returns false.
        /// </summary>
        static bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (k == Keys.Q || k == Keys.Escape)//Escape (exit)
            {
                back_OnClick(null, null);
                return true;
            }

            if (k == Keys.E)
                OpenOffsetWizard();
            return k == Keys.E;
        }

        private static void OpenOffsetWizard()
        {
            GameBase.ChangeMode(OsuModes.OptionsOffsetWizard);
        }

        /// <summary>
        /// Removes the static key subscription, frees the BASS stream and sample handles from the
        /// latest offset preview, and then disposes the page managers and every tab.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
            Un4seen.Bass.Bass.BASS_StreamFree(offsetStream);
            Un4seen.Bass.Bass.BASS_SampleFree(offsetSample);
            spriteManager.Dispose();
            spriteManagerAudio.Dispose();
            spriteManagerGraphics.Dispose();
            spriteManagerInput.Dispose();
            spriteManagerOnline.Dispose();
            foreach (OptionsTab tab in tabs)
                tab.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// A countdown toward reloading the options mode. Update lowers it only on idle frames.
        /// </summary>
        int skinPending;

        /// <summary>
        /// Work that depends on the fade state only happens when no transition is running. Labels,
        /// the offset preview and the active tab's update run on every frame.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (GameBase.FadeState == FadeStates.Idle)
            {
                // The value is truncated, so a slider value of 7.9 is stored as 7.
                ConfigManager.sComboFireHeight = (int)comboFireHeight.current;

                // The countdown drops by 16 per idle frame and never goes below 1. For example, 40
                // becomes 24, then 8, then 1, and the reload fires on that same frame, resetting
                // the counter to 0.
                if (skinPending > 1)
                    skinPending = Math.Max(1, skinPending - 16);

                if (skinPending == 1)
                {
                    GameBase.ChangeMode(OsuModes.Options, true);
                    skinPending = 0;
                }
            }

            // The cast truncates toward zero, so a value of -12.7 is shown as "-12ms".
            audioOffsetText.Text = ((int)audioOffset.current).ToString() + "ms";
            // Shown with one decimal place, so a value of 2.04 becomes "2.0x".
            mouseSpeedText.Text = string.Format("{0:0.0}x",mouseSpeed.current);

            // The offset preview only starts or stops while the game window is active.
            if (GameBase.IsActive)
            {
                if (audioOffset.hovering && audioOffset.Visible)
                {
                    // The first hovered frame sets up the preview, and the flag keeps it from
                    // being set up again on the frames that follow.
                    if (!localHovering)
                    {
                        localHovering = true;

                        // wasPaused becomes true only when music was playing and this code paused
                        // it.
                        if (AudioEngine.AudioState == AudioEngine.AudioStates.Playing)
                        {
                            wasPaused = true;
                            AudioEngine.Pause();
                        }
                        else
                            wasPaused = false;

                        byte[] resourceOffsetSample = (byte[])mellerio.ResourceStore.ResourceManager.GetObject(@"offsetfinder");
                        // The sample is loaded from the in-memory resource with up to 10
                        // simultaneous playbacks and looping enabled. A channel is then taken from
                        // it and started at the position that FindSilence returns.
                        offsetSample = Un4seen.Bass.Bass.BASS_SampleLoad(resourceOffsetSample, 0, resourceOffsetSample.Length, 10, Un4seen.Bass.BASSFlag.BASS_SAMPLE_LOOP);
                        offsetStream = Un4seen.Bass.Bass.BASS_SampleGetChannel(offsetSample, false);
                        Un4seen.Bass.Bass.BASS_ChannelSetPosition(offsetStream, AudioEngine.FindSilence(offsetSample));
                        Un4seen.Bass.Bass.BASS_ChannelPlay(offsetStream, true);


                    }

                    long bytePos = Un4seen.Bass.Bass.BASS_ChannelGetPosition(offsetStream);
                    // The channel position is converted to milliseconds, then the stored offset
                    // plus 30 is added. For example, 1.26 s with sOffset 20 gives 1260 + 20 + 30 =
                    // 1310.
                    int time = (int)(Un4seen.Bass.Bass.BASS_ChannelBytes2Seconds(offsetStream, bytePos) * 1000) + ConfigManager.sOffset + 30;

                    // Beats are 500 ms apart, so a time of 1310 gives beat 2.
                    currBeatTotal = (int)Math.Floor(time / 500f);

                    // A click plays when the beat count moves up by exactly one. It also plays
                    // when the count goes down, which happens when the looping sample wraps back
                    // to its start.
                    if (lastMetronomeBeat == (currBeatTotal - 1) || lastMetronomeBeat > currBeatTotal)//we discovered a beat (or missed, if now < last)
                    {
                        AudioEngine.PlaySample(AudioEngine.s_MetronomeLow);
                    }
                    lastMetronomeBeat = currBeatTotal;
                }
                else
                {
                    // When hovering ends, the preview stream and sample are freed. If this code
                    // had paused the music, AudioEngine.Pause is called again.
                    if (localHovering)
                    {
                        localHovering = false;

                        Un4seen.Bass.Bass.BASS_StreamFree(offsetStream);
                        Un4seen.Bass.Bass.BASS_SampleFree(offsetSample);
                        if (wasPaused) AudioEngine.Pause();
                    }

                }
            }
            // Runs after this screen's own logic. While the Online page is selected there is no
            // tab to update.
            activeTab?.Update(gameTime);
            base.Update(gameTime);
        }


        /// <summary>
        /// Beat index from the current frame and from the previous hovered frame, used to detect
        /// beat changes for the metronome click.
        /// </summary>
        private int currBeatTotal;
        private int lastMetronomeBeat;

        /// <summary>
        /// True while the offset preview is running, so setup and teardown each happen once per
        /// hover.
        /// </summary>
        bool localHovering;
        /// <summary>
        /// BASS handles for the looping offset sample and its playing channel, replaced on every
        /// new hover.
        /// </summary>
        int offsetSample, offsetStream;
        /// <summary>
        /// The header and background are drawn first, then the selected page over them.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            spriteManager.Draw();
            // OptionsTab pages draw themselves. The Online page has no tab, so its SpriteManager
            // is drawn directly.
            if (activeTab != null)
                activeTab.Draw(gameTime);
            else
                spriteManagerActive.Draw();

            // The fire preview appears only while the height slider is visible, hovered and combo
            // fire is on. The stored height is mapped through MapDifficultyRange with 0.05, 0.3
            // and 0.8 before drawing.
            if (comboFireHeight.Visible && comboFireHeight.hovering && ConfigManager.sComboFire)
                fireRender.Draw((float)BeatmapManager.MapDifficultyRange(ConfigManager.sComboFireHeight, 0.05, 0.3, 0.8), PlayModes.Osu);
        }

        /// <summary>
        /// The base initialisation runs first, then LoadComplete is called, as it also is at the
        /// end of the constructor.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            GameBase.LoadComplete();
        }
    }
}
