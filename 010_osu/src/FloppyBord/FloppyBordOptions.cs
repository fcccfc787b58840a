/*
 * Builds and runs the options screen of the FloppyBord mini-game: labels, three groups of
 * radio-style checkboxes (bird colour, background theme, pipe type), two hue sliders, two plain
 * toggles and a back button. The constructor creates every element once in the shared
 * FloppyBord.SpriteManager, and Show and Hide then switch them on and off. Each setting is read
 * from and written straight to ConfigManager static fields, and after most changes the owning game
 * is asked to refresh the bird, background or death flash. Radio options past the first are gated
 * by GaldaRexDatabase stats: the Update*Unlocks methods enable checkboxes, move a stored mode that
 * is locked back to a default, arm tooltip overlays on locked entries, and resync the check marks
 * from config. The constructor ends in Hide, so nothing appears until Show is called, and Show
 * re-checks the unlocks on every visit.
 */
using osu;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Graphics.Skinning;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.GameModes.Play.Rulesets.GaldaRexClicker;
using osu_common;

namespace FloppyBord
{
    /// <summary>
    /// The sprites stay registered in the sprite manager for the life of the instance; the screen
    /// is switched on and off only through alpha, Visible, Enabled and the checkbox Show/Hide
    /// calls.
    /// </summary>
    internal class FloppyBordOptions
    {
        /// <summary>
        /// Owning game, used to push setting changes (bird, background, death flash) and to return
        /// to the title screen from the back button.
        /// </summary>
        private readonly FloppyBord game;

        private readonly pText titleText;
        private readonly pText moreText;
        private readonly pText birdColourModeLabel;
        private readonly pText bodyHueLabel;
        private readonly pText beakHueLabel;
        private readonly pText timeOfDayModeLabel;
        private readonly pText pipeModeLabel;
        /// <summary>
        /// Radio-style checkboxes: each one carries its enum value in Tag, and all of them share
        /// RadioCheckbox_OnCheckChanged.
        /// </summary>
        private readonly pCheckbox birdColourClassicCheckbox;
        private readonly pCheckbox birdColourRandomCheckbox;
        private readonly pCheckbox birdColourRainbowCheckbox;
        private readonly pCheckbox birdColourCustomCheckbox;
        private readonly pCheckbox deathFlashCheckbox;
        private readonly pCheckbox backgroundParallaxCheckbox;
        private readonly pCheckbox timeOfDayRandomCheckbox;
        private readonly pCheckbox timeOfDayDayCheckbox;
        private readonly pCheckbox timeOfDayNightCheckbox;
        private readonly pCheckbox timeOfDaySunsetCheckbox;
        private readonly pCheckbox timeOfDayNesCheckbox;
        private readonly pCheckbox pipeAutoCheckbox;
        private readonly pCheckbox pipeRandomCheckbox;
        private readonly pCheckbox pipeGreenCheckbox;
        private readonly pCheckbox pipeRedCheckbox;
        private readonly pCheckbox pipeRetroCheckbox;
        /// <summary>
        /// Near-invisible hit areas laid over locked radio options so hovering shows the unlock
        /// requirement; each sits at the same position as the checkbox it covers.
        /// </summary>
        private readonly pSprite pipeGreenLockTooltip;
        private readonly pSprite pipeRandomLockTooltip;
        private readonly pSprite pipeRedLockTooltip;
        private readonly pSprite pipeRetroLockTooltip;
        /// <summary>
        /// Hue sliders over the range 0 to 1; they are visible and enabled only while the Custom
        /// colour mode is stored.
        /// </summary>
        private readonly pSliderBar bodyHueSlider;
        private readonly pSliderBar beakHueSlider;
        /// <summary>
        /// Skin-animated back button that hides this screen and returns to the title.
        /// </summary>
        private readonly pAnimation backButton;
        private readonly pSprite birdColourRandomLockTooltip;
        private readonly pSprite birdColourRainbowLockTooltip;
        private readonly pSprite birdColourCustomLockTooltip;
        private readonly pSprite timeOfDayDayLockTooltip;
        private readonly pSprite timeOfDayNightLockTooltip;
        private readonly pSprite timeOfDaySunsetLockTooltip;
        private readonly pSprite timeOfDayNesLockTooltip;

        public FloppyBordOptions(FloppyBord game)
        {
            this.game = game;

            titleText = new pText("OPTIONS", 28, new Vector2(10, 10), 0.85f, true, Color.White);
            titleText.FontFace = osu.Constants.General.FONT_FACE_04_03__;
            titleText.TextBold = true;
            titleText.TextShadow = true;
            FloppyBord.SpriteManager.Add(titleText);

            birdColourModeLabel = new pText("Bird colour mode", 18, new Vector2(12.5f, 45), 0.85f, true, Color.White);
            birdColourModeLabel.FontFace = osu.Constants.General.FONT_FACE_04_03__;
            birdColourModeLabel.TextShadow = true;
            FloppyBord.SpriteManager.Add(birdColourModeLabel);

            // The score in each tooltip text repeats the threshold tested in
            // UpdateBirdColourUnlocks, so changing one means changing the other.
            birdColourRandomLockTooltip = CreateLockTooltipOverlay(new Vector2(15, 85), 100, 20, "Unlocked after reaching 25 score");
            birdColourRainbowLockTooltip = CreateLockTooltipOverlay(new Vector2(120, 65), 100, 20, "Unlocked after reaching 50 score");
            birdColourCustomLockTooltip = CreateLockTooltipOverlay(new Vector2(120, 85), 100, 20, "Unlocked after reaching 100 score");
            // A radio starts checked only if its value equals the stored mode, and the enum value
            // passed as the tag is how the shared handler tells which group and option a change
            // belongs to.
            birdColourClassicCheckbox = CreateRadioCheckbox("Classic", new Vector2(15, 65), ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Classic, FloppyBord.BirdColourMode.Classic, "The classic 3 bird colors!");
            birdColourRandomCheckbox = CreateRadioCheckbox("Random", new Vector2(15, 85), ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Random, FloppyBord.BirdColourMode.Random, "Randomize the bird and beak color!");
            birdColourRainbowCheckbox = CreateRadioCheckbox("RGB Rainbow", new Vector2(120, 65), ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Rainbow, FloppyBord.BirdColourMode.Rainbow, "RGB bird and beak color!");
            birdColourCustomCheckbox = CreateRadioCheckbox("Custom", new Vector2(120, 85), ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Custom, FloppyBord.BirdColourMode.Custom, "Set the bird and beak color to anything you want!");
            // Runs before the hue sliders are built; it only touches these checkboxes and
            // overlays, and it may already reset a locked stored mode to Classic.
            UpdateBirdColourUnlocks();

            bodyHueLabel = new pText("Body hue", 16, new Vector2(12.5f, 110), 0.85f, true, Color.White);
            bodyHueLabel.FontFace = osu.Constants.General.FONT_FACE_04_03__;
            bodyHueLabel.TextShadow = true;
            FloppyBord.SpriteManager.Add(bodyHueLabel);
            // Seeded from the stored body hue, and the track draws a hue gradient so the knob
            // position maps to a colour.
            bodyHueSlider = new pSliderBar(FloppyBord.SpriteManager, 0, 1, ConfigManager.sFloppyBordBodyHue, new Vector2(15, 137), 170, pSliderBar.SliderColorScheme.White, pSliderBar.ImageStyle.SeekbarOverHexis, pSliderBar.TrackStyle.HueGradient, 10);
            bodyHueSlider.knob.StartColour = Color.White;
            // 0.015625 is 1/64, so the keyboard crosses the full 0 to 1 range in 64 presses.
            bodyHueSlider.KeyboardStep = 0.015625;
            // The handler writes each new value to config right away; there is no separate apply
            // step.
            bodyHueSlider.ValueChanged += BodyHueSlider_ValueChanged;

            beakHueLabel = new pText("Beak hue", 16, new Vector2(194, 110), 0.85f, true, Color.White);
            beakHueLabel.FontFace = osu.Constants.General.FONT_FACE_04_03__;
            beakHueLabel.TextShadow = true;
            FloppyBord.SpriteManager.Add(beakHueLabel);
            beakHueSlider = new pSliderBar(FloppyBord.SpriteManager, 0, 1, ConfigManager.sFloppyBordBeakHue, new Vector2(197, 137), 170, pSliderBar.SliderColorScheme.White, pSliderBar.ImageStyle.SeekbarOverHexis, pSliderBar.TrackStyle.HueGradient, 10);
            beakHueSlider.knob.StartColour = Color.White;
            beakHueSlider.KeyboardStep = 0.015625;
            beakHueSlider.ValueChanged += BeakHueSlider_ValueChanged;

            timeOfDayModeLabel = new pText("Background theme", 18, new Vector2(12.5f, 160), 0.85f, true, Color.White);
            timeOfDayModeLabel.FontFace = osu.Constants.General.FONT_FACE_04_03__;
            timeOfDayModeLabel.TextShadow = true;
            FloppyBord.SpriteManager.Add(timeOfDayModeLabel);
            // Theme unlocks use accumulated total score, not the best single run; Random needs no
            // overlay because it is always enabled.
            timeOfDayDayLockTooltip = CreateLockTooltipOverlay(new Vector2(120, 180), 100, 20, "Unlocked after reaching 500 total score");
            timeOfDayNightLockTooltip = CreateLockTooltipOverlay(new Vector2(15, 200), 100, 20, "Unlocked after reaching 1000 total score");
            timeOfDaySunsetLockTooltip = CreateLockTooltipOverlay(new Vector2(120, 200), 100, 20, "Unlocked after reaching 2500 total score");
            timeOfDayNesLockTooltip = CreateLockTooltipOverlay(new Vector2(15, 220), 100, 20, "Unlocked after reaching 5000 total score");
            timeOfDayRandomCheckbox = CreateRadioCheckbox("Random", new Vector2(15, 180), ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Random, FloppyBord.TimeOfDayMode.Random, "Use random background themes");
            timeOfDayDayCheckbox = CreateRadioCheckbox("Day", new Vector2(120, 180), ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Day, FloppyBord.TimeOfDayMode.Day, "Always use the daytime background");
            timeOfDayNightCheckbox = CreateRadioCheckbox("Night", new Vector2(15, 200), ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Night, FloppyBord.TimeOfDayMode.Night, "Always use the nighttime background");
            timeOfDaySunsetCheckbox = CreateRadioCheckbox("Sunset", new Vector2(120, 200), ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Sunset, FloppyBord.TimeOfDayMode.Sunset, "Always use the sunset background");
            timeOfDayNesCheckbox = CreateRadioCheckbox("NES", new Vector2(15, 220), ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Nes, FloppyBord.TimeOfDayMode.Nes, "Use the NES-inspired background. Goes great with the retro pipe!");
            // May turn a locked stored theme into Random before the screen is ever shown.
            UpdateTimeOfDayUnlocks();

            pipeModeLabel = new pText("Pipe type", 18, new Vector2(12.5f, 250), 0.85f, true, Color.White);
            pipeModeLabel.FontFace = osu.Constants.General.FONT_FACE_04_03__;
            pipeModeLabel.TextShadow = true;
            FloppyBord.SpriteManager.Add(pipeModeLabel);
            // Pipe unlocks are keyed to total coins collected; Auto needs no overlay because it is
            // always enabled.
            pipeRandomLockTooltip = CreateLockTooltipOverlay(new Vector2(120, 270), 100, 20, "Unlocked after collecting 50 total coins");
            pipeGreenLockTooltip = CreateLockTooltipOverlay(new Vector2(15, 290), 100, 20, "Unlocked after collecting 100 total coins");
            pipeRedLockTooltip = CreateLockTooltipOverlay(new Vector2(120, 290), 100, 20, "Unlocked after collecting 250 total coins");
            pipeRetroLockTooltip = CreateLockTooltipOverlay(new Vector2(15, 310), 100, 20, "Unlocked after collecting 500 total coins");
            pipeAutoCheckbox = CreateRadioCheckbox("Auto", new Vector2(15, 270), ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Auto, FloppyBord.PipeMode.Auto, "Chooses pipes depending on theme");
            pipeRandomCheckbox = CreateRadioCheckbox("Random", new Vector2(120, 270), ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Random, FloppyBord.PipeMode.Random, "Randomize pipe styles");
            pipeGreenCheckbox = CreateRadioCheckbox("Green", new Vector2(15, 290), ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Green, FloppyBord.PipeMode.Green, "Classic green pipes");
            pipeRedCheckbox = CreateRadioCheckbox("Red", new Vector2(120, 290), ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Red, FloppyBord.PipeMode.Red, "Use red pipes");
            pipeRetroCheckbox = CreateRadioCheckbox("Retro", new Vector2(15, 310), ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Retro, FloppyBord.PipeMode.Retro, "Use retro pipes");
            // May turn a locked stored pipe mode into Auto.
            UpdatePipeUnlocks();

            moreText = new pText("More Options", 18, new Vector2(12.5f, 340), 0.85f, true, Color.White);
            moreText.FontFace = osu.Constants.General.FONT_FACE_04_03__;
            moreText.TextBold = true;
            moreText.TextShadow = true;
            FloppyBord.SpriteManager.Add(moreText);

            // Checked means the flash is turned off: the box maps straight onto the stored
            // "disable" flag, not inverted.
            deathFlashCheckbox = new pCheckbox(FloppyBord.SpriteManager, "Disable death flash", new Vector2(15, 360), 0.85f, ConfigManager.sFloppyBordDisableFlash, pCheckboxStyles.FloppyBord);
            deathFlashCheckbox.Tooltip = "For those disturbed by screen flashes";
            deathFlashCheckbox.OnCheckChanged += DeathFlashCheckbox_OnCheckChanged;

            // Checked only when the stored background mode is Parallax; unchecking later stores
            // Silhouette.
            backgroundParallaxCheckbox = new pCheckbox(FloppyBord.SpriteManager, "Background parallax", new Vector2(15, 380), 0.85f, ConfigManager.sCurrentFloppyBordBackgroundMode == FloppyBord.BackgroundMode.Parallax, pCheckboxStyles.FloppyBord);
            backgroundParallaxCheckbox.Tooltip = "Enable layered parallax backgrounds";
            backgroundParallaxCheckbox.OnCheckChanged += BackgroundParallaxCheckbox_OnCheckChanged;

            // Frames come from the skin; the colour's alpha of 153 out of 255 draws the button at
            // about 60% opacity.
            backButton = new pAnimation(
                SkinManager.LoadAll("floppybord-button-back-small", SkinSource.ExceptBeatmap, true),
                FieldTypes.Standard,
                OriginTypes.Centre,
                ClockTypes.Game,
                new Vector2(90, 440),
                0.8f, true, new Color(255, 255, 255, 153));
            // Playback speed comes from the skin's own frame rate setting.
            backButton.SetFramerateFromSkin();
            backButton.OnClick += BackButton_OnClick;
            backButton.IsClickable = true;
            // The hover effect below starts at 3, the same as this base scale, and eases out to
            // 3.05 between times 0 and 80.
            backButton.CurrentScale = 3;
            backButton.HoverEffect = new osu.Graphics.Sprites.Transformation(
                osu.Graphics.Sprites.TransformationType.Scale,
                3, 3.05f, 0, 80, osu.Graphics.Sprites.EasingTypes.Out);
            FloppyBord.SpriteManager.Add(backButton);

            // Everything starts hidden. Hide also runs the bird and theme unlock checks, so locked
            // stored modes are reset while the screen is built.
            Hide();
        }

        /// <summary>
        /// Builds a checkbox in the FloppyBordRadio style, stores the enum value in Tag for
        /// dispatch, and routes its changes to the shared radio handler.
        /// </summary>
        private pCheckbox CreateRadioCheckbox(string text, Vector2 position, bool isChecked, object tag, string tooltip)
        {
            pCheckbox checkbox = new pCheckbox(FloppyBord.SpriteManager, text, position, 0.85f, isChecked, pCheckboxStyles.FloppyBordRadio);
            checkbox.Tag = tag;
            checkbox.Tooltip = tooltip;
            checkbox.OnCheckChanged += RadioCheckbox_OnCheckChanged;
            return checkbox;
        }

        /// <summary>
        /// Stretches the 1x1 white pixel by VectorScale, so width and height are the overlay size.
        /// The colour alpha of 1/255 and CurrentAlpha 0 keep it unseen; the unlock methods raise it
        /// to 0.001 and make it clickable only while its option is locked, and Hide zeroes it
        /// again.
        /// </summary>
        private pSprite CreateLockTooltipOverlay(Vector2 position, float width, float height, string tooltip)
        {
            pSprite overlay = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, position, 1, true, new Color(255, 255, 255, 1));
            overlay.UseVectorScale = true;
            overlay.VectorScale = new Vector2(width, height);
            overlay.IsClickable = true;
            overlay.ToolTip = tooltip;
            overlay.CurrentAlpha = 0;
            FloppyBord.SpriteManager.Add(overlay);
            return overlay;
        }

        /// <summary>
        /// If the mode is already current, only the marks and hue controls are resynced and the
        /// bird is not redrawn. Otherwise the mode is stored first, because the sync and visibility
        /// helpers read ConfigManager rather than taking the mode, and then the game redraws the
        /// bird.
        /// </summary>
        private void SetBirdColourMode(FloppyBord.BirdColourMode mode)
        {
            if (ConfigManager.sCurrentFloppyBordColourMode == mode)
            {
                SyncBirdColourModeCheckboxes();
                UpdateCustomColourControlsVisibility();
                return;
            }

            ConfigManager.sCurrentFloppyBordColourMode = mode;
            SyncBirdColourModeCheckboxes();
            UpdateCustomColourControlsVisibility();
            game.RefreshBirdAppearance();
        }

        /// <summary>
        /// Same pattern as the bird setter, but no game refresh method is called after a pipe
        /// change.
        /// </summary>
        private void SetPipeMode(FloppyBord.PipeMode mode)
        {
            if (ConfigManager.sCurrentFloppyBordPipeMode == mode)
            {
                SyncPipeModeCheckboxes();
                return;
            }

            ConfigManager.sCurrentFloppyBordPipeMode = mode;
            SyncPipeModeCheckboxes();
        }

        /// <summary>
        /// Dispatches on the runtime type of Tag, so the three groups share one handler and their
        /// enum values never mix. Checking an option applies it. Unchecking the option that is
        /// currently stored quietly re-checks it, so a group is never left empty: clicking the
        /// checked Day box while Day is stored sends isChecked false, and Day is re-marked.
        /// Unchecking any other option changes nothing.
        /// </summary>
        private void RadioCheckbox_OnCheckChanged(object sender, bool isChecked)
        {
            pCheckbox checkbox = sender as pCheckbox;
            // Ignores senders that are not pCheckboxes or that carry no tag.
            if (checkbox == null || checkbox.Tag == null)
            {
                return;
            }

            if (checkbox.Tag is FloppyBord.BirdColourMode)
            {
                FloppyBord.BirdColourMode mode = (FloppyBord.BirdColourMode)checkbox.Tag;
                if (isChecked)
                {
                    SetBirdColourMode(mode);
                }
                else if (ConfigManager.sCurrentFloppyBordColourMode == mode)
                {
                    // Only the mark is restored; the stored mode and the bird stay as they were.
                    checkbox.SetStatusQuietly(true);
                }

                return;
            }

            if (checkbox.Tag is FloppyBord.TimeOfDayMode)
            {
                FloppyBord.TimeOfDayMode mode = (FloppyBord.TimeOfDayMode)checkbox.Tag;
                if (isChecked)
                {
                    SetTimeOfDayMode(mode);
                }
                else if (ConfigManager.sCurrentFloppyBordTimeOfDayMode == mode)
                {
                    checkbox.SetStatusQuietly(true);
                }

                return;
            }

            if (checkbox.Tag is FloppyBord.PipeMode)
            {
                FloppyBord.PipeMode mode = (FloppyBord.PipeMode)checkbox.Tag;
                if (isChecked)
                {
                    SetPipeMode(mode);
                }
                else if (ConfigManager.sCurrentFloppyBordPipeMode == mode)
                {
                    checkbox.SetStatusQuietly(true);
                }
            }
        }

        /// <summary>
        /// Gates colour modes on the best single-run score: Random at 25, Rainbow at 50, Custom at
        /// 100, and Classic always. For example, with a highest score of 60 Random and Rainbow are
        /// enabled and Custom is not, so a stored Custom falls back to Classic.
        /// </summary>
        private void UpdateBirdColourUnlocks()
        {
            birdColourClassicCheckbox.Enabled = true;
            birdColourRandomCheckbox.Enabled = GaldaRexDatabase.FloppyBordHighestScore >= 25;
            birdColourRainbowCheckbox.Enabled = GaldaRexDatabase.FloppyBordHighestScore >= 50;
            birdColourCustomCheckbox.Enabled = GaldaRexDatabase.FloppyBordHighestScore >= 100;

            // A locked stored mode falls back to Classic. This writes config directly without
            // asking the game to redraw the bird.
            if (ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Random && !birdColourRandomCheckbox.Enabled)
            {
                ConfigManager.sCurrentFloppyBordColourMode = FloppyBord.BirdColourMode.Classic;
            }
            if (ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Rainbow && !birdColourRainbowCheckbox.Enabled)
            {
                ConfigManager.sCurrentFloppyBordColourMode = FloppyBord.BirdColourMode.Classic;
            }
            if (ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Custom && !birdColourCustomCheckbox.Enabled)
            {
                ConfigManager.sCurrentFloppyBordColourMode = FloppyBord.BirdColourMode.Classic;
            }

            // 0.001 keeps a locked overlay practically invisible; an unlocked one goes to 0 and
            // stops being clickable, so the real checkbox beneath gets the input.
            birdColourRandomLockTooltip.CurrentAlpha = birdColourRandomCheckbox.Enabled ? 0 : 0.001f;
            birdColourRainbowLockTooltip.CurrentAlpha = birdColourRainbowCheckbox.Enabled ? 0 : 0.001f;
            birdColourCustomLockTooltip.CurrentAlpha = birdColourCustomCheckbox.Enabled ? 0 : 0.001f;
            birdColourRandomLockTooltip.IsClickable = !birdColourRandomCheckbox.Enabled;
            birdColourRainbowLockTooltip.IsClickable = !birdColourRainbowCheckbox.Enabled;
            birdColourCustomLockTooltip.IsClickable = !birdColourCustomCheckbox.Enabled;

            // Resync last, so the marks reflect any fallback made above.
            SyncBirdColourModeCheckboxes();
        }

        private void SyncBirdColourModeCheckboxes()
        {
            birdColourClassicCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Classic);
            birdColourRandomCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Random);
            birdColourRainbowCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Rainbow);
            birdColourCustomCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Custom);
        }

        /// <summary>
        /// Mirrors SetBirdColourMode: an unchanged mode only resyncs the marks, while a new one is
        /// stored before syncing and then the game refreshes the background.
        /// </summary>
        private void SetTimeOfDayMode(FloppyBord.TimeOfDayMode mode)
        {
            if (ConfigManager.sCurrentFloppyBordTimeOfDayMode == mode)
            {
                SyncTimeOfDayCheckboxes();
                return;
            }

            ConfigManager.sCurrentFloppyBordTimeOfDayMode = mode;
            SyncTimeOfDayCheckboxes();
            game.RefreshBackgroundAppearance();
        }

        /// <summary>
        /// Gates themes on accumulated total score: Day at 500, Night at 1000, Sunset at 2500, NES
        /// at 5000, and Random always. For example, a total of 1200 enables Day and Night, so a
        /// stored Sunset falls back to Random.
        /// </summary>
        private void UpdateTimeOfDayUnlocks()
        {
            timeOfDayRandomCheckbox.Enabled = true;
            timeOfDayDayCheckbox.Enabled = GaldaRexDatabase.FloppyBordTotalScore >= 500;
            timeOfDayNightCheckbox.Enabled = GaldaRexDatabase.FloppyBordTotalScore >= 1000;
            timeOfDaySunsetCheckbox.Enabled = GaldaRexDatabase.FloppyBordTotalScore >= 2500;
            timeOfDayNesCheckbox.Enabled = GaldaRexDatabase.FloppyBordTotalScore >= 5000;

            // Each check tests a different mode, so at most one of these fallbacks can fire, and
            // their order does not matter.
            if (ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Day && !timeOfDayDayCheckbox.Enabled)
            {
                ConfigManager.sCurrentFloppyBordTimeOfDayMode = FloppyBord.TimeOfDayMode.Random;
            }
            if (ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Night && !timeOfDayNightCheckbox.Enabled)
            {
                ConfigManager.sCurrentFloppyBordTimeOfDayMode = FloppyBord.TimeOfDayMode.Random;
            }
            if (ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Sunset && !timeOfDaySunsetCheckbox.Enabled)
            {
                ConfigManager.sCurrentFloppyBordTimeOfDayMode = FloppyBord.TimeOfDayMode.Random;
            }
            if (ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Nes && !timeOfDayNesCheckbox.Enabled)
            {
                ConfigManager.sCurrentFloppyBordTimeOfDayMode = FloppyBord.TimeOfDayMode.Random;
            }

            // Same overlay rule as the bird group: a tiny alpha and clickable while locked, alpha
            // 0 and not clickable once unlocked.
            timeOfDayDayLockTooltip.CurrentAlpha = timeOfDayDayCheckbox.Enabled ? 0 : 0.001f;
            timeOfDayNightLockTooltip.CurrentAlpha = timeOfDayNightCheckbox.Enabled ? 0 : 0.001f;
            timeOfDaySunsetLockTooltip.CurrentAlpha = timeOfDaySunsetCheckbox.Enabled ? 0 : 0.001f;
            timeOfDayNesLockTooltip.CurrentAlpha = timeOfDayNesCheckbox.Enabled ? 0 : 0.001f;
            timeOfDayDayLockTooltip.IsClickable = !timeOfDayDayCheckbox.Enabled;
            timeOfDayNightLockTooltip.IsClickable = !timeOfDayNightCheckbox.Enabled;
            timeOfDaySunsetLockTooltip.IsClickable = !timeOfDaySunsetCheckbox.Enabled;
            timeOfDayNesLockTooltip.IsClickable = !timeOfDayNesCheckbox.Enabled;

            SyncTimeOfDayCheckboxes();
        }

        private void SyncTimeOfDayCheckboxes()
        {
            timeOfDayRandomCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Random);
            timeOfDayDayCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Day);
            timeOfDayNightCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Night);
            timeOfDaySunsetCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Sunset);
            timeOfDayNesCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordTimeOfDayMode == FloppyBord.TimeOfDayMode.Nes);
        }

        /// <summary>
        /// Any unchecked state maps to Silhouette; the background is redrawn right away so the
        /// change shows behind the menu.
        /// </summary>
        private void BackgroundParallaxCheckbox_OnCheckChanged(object sender, bool isChecked)
        {
            ConfigManager.sCurrentFloppyBordBackgroundMode = isChecked ? FloppyBord.BackgroundMode.Parallax : FloppyBord.BackgroundMode.Silhouette;
            game.RefreshBackgroundAppearance();
        }

        /// <summary>
        /// Stores the flag and lets the game re-read its flash preference straight away.
        /// </summary>
        private void DeathFlashCheckbox_OnCheckChanged(object sender, bool isChecked)
        {
            ConfigManager.sFloppyBordDisableFlash = isChecked;
            game.RefreshDeathFlashPreference();
        }

        /// <summary>
        /// The hue is always stored, so it is kept even in other modes, but the bird is redrawn
        /// only while Custom is the stored mode.
        /// </summary>
        private void BodyHueSlider_ValueChanged(object sender, System.EventArgs e)
        {
            ConfigManager.sFloppyBordBodyHue = bodyHueSlider.Value;

            if (ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Custom)
            {
                game.RefreshBirdAppearance();
            }
        }

        /// <summary>
        /// Same rule as the body hue: always stored, redrawn only in Custom mode.
        /// </summary>
        private void BeakHueSlider_ValueChanged(object sender, System.EventArgs e)
        {
            ConfigManager.sFloppyBordBeakHue = beakHueSlider.Value;

            if (ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Custom)
            {
                game.RefreshBirdAppearance();
            }
        }

        /// <summary>
        /// The hue labels and sliders are shown and made interactive only in Custom mode; in any
        /// other mode they are hidden and disabled together, so they cannot take input while
        /// unseen.
        /// </summary>
        private void UpdateCustomColourControlsVisibility()
        {
            bool showControls = ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Custom;

            bodyHueLabel.CurrentAlpha = showControls ? 1 : 0;
            beakHueLabel.CurrentAlpha = showControls ? 1 : 0;
            bodyHueSlider.Enabled = showControls;
            beakHueSlider.Enabled = showControls;

            if (showControls)
            {
                bodyHueSlider.Visible = true;
                beakHueSlider.Visible = true;
            }
            else
            {
                bodyHueSlider.Visible = false;
                beakHueSlider.Visible = false;
            }
        }

        /// <summary>
        /// Gates pipe styles on total coins collected: Random at 50, Green at 100, Red at 250,
        /// Retro at 500, and Auto always. For example, 120 coins enables Random and Green, so a
        /// stored Red falls back to Auto.
        /// </summary>
        private void UpdatePipeUnlocks()
        {
            pipeAutoCheckbox.Enabled = true;
            pipeRandomCheckbox.Enabled = GaldaRexDatabase.FloppyBordTotalCoinsCollected >= 50;
            pipeGreenCheckbox.Enabled = GaldaRexDatabase.FloppyBordTotalCoinsCollected >= 100;
            pipeRedCheckbox.Enabled = GaldaRexDatabase.FloppyBordTotalCoinsCollected >= 250;
            pipeRetroCheckbox.Enabled = GaldaRexDatabase.FloppyBordTotalCoinsCollected >= 500;

            // A locked stored pipe mode falls back to Auto; each check tests a different mode, so
            // the order of these checks does not matter.
            if (ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Green && !pipeGreenCheckbox.Enabled)
            {
                ConfigManager.sCurrentFloppyBordPipeMode = FloppyBord.PipeMode.Auto;
            }

            if (ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Random && !pipeRandomCheckbox.Enabled)
            {
                ConfigManager.sCurrentFloppyBordPipeMode = FloppyBord.PipeMode.Auto;
            }

            if (ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Red && !pipeRedCheckbox.Enabled)
            {
                ConfigManager.sCurrentFloppyBordPipeMode = FloppyBord.PipeMode.Auto;
            }

            if (ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Retro && !pipeRetroCheckbox.Enabled)
            {
                ConfigManager.sCurrentFloppyBordPipeMode = FloppyBord.PipeMode.Auto;
            }

            // Same overlay rule as the other groups: a tiny alpha and clickable only while the
            // option is locked.
            pipeGreenLockTooltip.CurrentAlpha = pipeGreenCheckbox.Enabled ? 0 : 0.001f;
            pipeRandomLockTooltip.CurrentAlpha = pipeRandomCheckbox.Enabled ? 0 : 0.001f;
            pipeRedLockTooltip.CurrentAlpha = pipeRedCheckbox.Enabled ? 0 : 0.001f;
            pipeRetroLockTooltip.CurrentAlpha = pipeRetroCheckbox.Enabled ? 0 : 0.001f;
            pipeGreenLockTooltip.IsClickable = !pipeGreenCheckbox.Enabled;
            pipeRandomLockTooltip.IsClickable = !pipeRandomCheckbox.Enabled;
            pipeRedLockTooltip.IsClickable = !pipeRedCheckbox.Enabled;
            pipeRetroLockTooltip.IsClickable = !pipeRetroCheckbox.Enabled;

            SyncPipeModeCheckboxes();
        }

        private void SyncPipeModeCheckboxes()
        {
            pipeAutoCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Auto);
            pipeRandomCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Random);
            pipeGreenCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Green);
            pipeRedCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Red);
            pipeRetroCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordPipeMode == FloppyBord.PipeMode.Retro);
        }

        /// <summary>
        /// Hides this screen before handing control back to the title screen.
        /// </summary>
        private void BackButton_OnClick(object sender, System.EventArgs e)
        {
            Hide();
            game.EnterTitle(false);
        }

        /// <summary>
        /// Makes the screen visible again. The unlock methods run before the checkboxes are shown,
        /// so new unlocks take effect and any fallback is already reflected in the marks. Slider
        /// values are reloaded from config before the Custom-only controls are shown or hidden.
        /// </summary>
        public void Show()
        {
            titleText.CurrentAlpha = 1;
            moreText.CurrentAlpha = 1;
            birdColourModeLabel.CurrentAlpha = 1;
            timeOfDayModeLabel.CurrentAlpha = 1;
            backButton.CurrentAlpha = 1;

            // Re-read from config on each visit, quietly, so the parallax handler does not fire
            // and trigger a refresh.
            backgroundParallaxCheckbox.SetStatusQuietly(ConfigManager.sCurrentFloppyBordBackgroundMode == FloppyBord.BackgroundMode.Parallax);
            backgroundParallaxCheckbox.Enabled = true;
            backgroundParallaxCheckbox.Show();

            // These also arm or clear each lock overlay for the current stats, which is the only
            // place the overlays become active.
            UpdateBirdColourUnlocks();
            UpdateTimeOfDayUnlocks();
            UpdatePipeUnlocks();

            birdColourClassicCheckbox.Show();
            birdColourRandomCheckbox.Show();
            birdColourRainbowCheckbox.Show();
            birdColourCustomCheckbox.Show();

            timeOfDayRandomCheckbox.Show();
            timeOfDayDayCheckbox.Show();
            timeOfDayNightCheckbox.Show();
            timeOfDaySunsetCheckbox.Show();
            timeOfDayNesCheckbox.Show();

            deathFlashCheckbox.SetStatusQuietly(ConfigManager.sFloppyBordDisableFlash);
            deathFlashCheckbox.Enabled = true;
            deathFlashCheckbox.Show();

            // Sliders are reset to the stored hues before the visibility check decides whether
            // they appear.
            bodyHueSlider.SetValue(ConfigManager.sFloppyBordBodyHue, true);
            beakHueSlider.SetValue(ConfigManager.sFloppyBordBeakHue, true);
            UpdateCustomColourControlsVisibility();

            // The pipe label is shown here; the pipe overlays were already set by
            // UpdatePipeUnlocks above.
            pipeModeLabel.CurrentAlpha = 1;
            pipeAutoCheckbox.Show();
            pipeRandomCheckbox.Show();
            pipeGreenCheckbox.Show();
            pipeRedCheckbox.Show();
            pipeRetroCheckbox.Show();
        }

        /// <summary>
        /// Hides every element and leaves the checkboxes, sliders and overlays unable to take input
        /// while the screen is off.
        /// </summary>
        public void Hide()
        {
            titleText.CurrentAlpha = 0;
            moreText.CurrentAlpha = 0;
            birdColourModeLabel.CurrentAlpha = 0;
            timeOfDayModeLabel.CurrentAlpha = 0;
            backButton.CurrentAlpha = 0;

            // These can reset locked stored modes; the overlays they arm are forced back to alpha
            // 0 and made unclickable just below.
            UpdateBirdColourUnlocks();
            UpdateTimeOfDayUnlocks();

            birdColourClassicCheckbox.Hide(true);
            birdColourRandomCheckbox.Hide(true);
            birdColourRainbowCheckbox.Hide(true);
            birdColourCustomCheckbox.Hide(true);
            timeOfDayRandomCheckbox.Hide(true);
            timeOfDayDayCheckbox.Hide(true);
            timeOfDayNightCheckbox.Hide(true);
            timeOfDaySunsetCheckbox.Hide(true);
            timeOfDayNesCheckbox.Hide(true);

            // Overlays are zeroed after the unlock calls; in the reverse order the unlock methods
            // would raise locked ones back to 0.001 and make them clickable.
            birdColourRandomLockTooltip.CurrentAlpha = 0;
            birdColourRainbowLockTooltip.CurrentAlpha = 0;
            birdColourCustomLockTooltip.CurrentAlpha = 0;
            birdColourRandomLockTooltip.IsClickable = false;
            birdColourRainbowLockTooltip.IsClickable = false;
            birdColourCustomLockTooltip.IsClickable = false;

            timeOfDayDayLockTooltip.CurrentAlpha = 0;
            timeOfDayNightLockTooltip.CurrentAlpha = 0;
            timeOfDaySunsetLockTooltip.CurrentAlpha = 0;
            timeOfDayNesLockTooltip.CurrentAlpha = 0;
            timeOfDayDayLockTooltip.IsClickable = false;
            timeOfDayNightLockTooltip.IsClickable = false;
            timeOfDaySunsetLockTooltip.IsClickable = false;
            timeOfDayNesLockTooltip.IsClickable = false;

            // The toggles are disabled as well as hidden, so neither can change a setting while
            // the screen is off.
            deathFlashCheckbox.Enabled = false;
            deathFlashCheckbox.Hide(true);
            backgroundParallaxCheckbox.Enabled = false;
            backgroundParallaxCheckbox.Hide(true);

            // Hue controls are hidden here directly, whatever the colour mode; Show decides again
            // through UpdateCustomColourControlsVisibility.
            bodyHueLabel.CurrentAlpha = 0;
            beakHueLabel.CurrentAlpha = 0;
            bodyHueSlider.Enabled = false;
            beakHueSlider.Enabled = false;
            bodyHueSlider.Visible = false;
            beakHueSlider.Visible = false;

            pipeModeLabel.CurrentAlpha = 0;
            pipeAutoCheckbox.Hide(true);
            pipeRandomCheckbox.Hide(true);
            pipeGreenCheckbox.Hide(true);
            pipeRedCheckbox.Hide(true);
            pipeRetroCheckbox.Hide(true);

            // Pipe overlays are cleared here directly, since Hide does not run the pipe unlock
            // check.
            pipeRandomLockTooltip.CurrentAlpha = 0;
            pipeGreenLockTooltip.CurrentAlpha = 0;
            pipeRedLockTooltip.CurrentAlpha = 0;
            pipeRetroLockTooltip.CurrentAlpha = 0;
            pipeRandomLockTooltip.IsClickable = false;
            pipeGreenLockTooltip.IsClickable = false;
            pipeRedLockTooltip.IsClickable = false;
            pipeRetroLockTooltip.IsClickable = false;
        }
    }
}
