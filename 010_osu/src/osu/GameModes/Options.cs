/*
 * Builds a settings screen in the constructor by stacking sprites, checkboxes and slider bars down
 * two columns, each placed by a running y coordinate. All drawing goes through one private
 * SpriteManager, while the five sliders are also registered as game components so they update
 * themselves. Checkbox handlers write straight into ConfigManager or GameBase. Each frame, Update
 * copies slider values into AudioEngine and ConfigManager, runs a countdown that reloads the
 * screen after a skin change, and plays a looping calibration sample with metronome ticks while
 * the offset slider is hovered. Dispose undoes the key subscription, the BASS handles and the
 * component registrations.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Configuration;
using Un4seen.Bass;
using osu.Helpers;
using osu_common.Helpers;
using System.IO;
using osu.Graphics;

namespace osu.GameModes
{
    class Options : DrawableGameComponent
    {
        private pSprite account;
        private pSliderBar audioOffset;
        private pSprite audioOffsetText;
        private pCheckbox pc1024;
        private pCheckbox pc640;
        private pCheckbox pc800;
        /// <summary>
        /// Index of the current 500 ms beat in the calibration sample, shifted by the chosen
        /// offset.
        /// </summary>
        private int currBeatTotal;
        private pSliderBar mouseSpeed;
        private pSprite mouseSpeedText;

        /// <summary>
        /// BASS sample and channel handles for the calibration sound; they are loaded only while
        /// the offset slider is hovered.
        /// </summary>
        private int offsetSample;
        private int offsetStream;

        /// <summary>
        /// Beat index seen on the previous frame, so each new beat ticks the metronome once.
        /// </summary>
        private int lastMetronomeBeat;
        /// <summary>
        /// True while the calibration sample is playing, so loading happens on the first hovered
        /// frame and freeing on the first frame after.
        /// </summary>
        private bool localHovering;

        private pSliderBar masterVolume;
        private pSliderBar musicVolume;
        private pSliderBar effectVolume;
        private pSprite skinPreview;
        private pSprite skinText;
        /// <summary>
        /// Countdown after a skin change: 0 means idle, above 1 means counting, and reaching 1
        /// triggers the reload.
        /// </summary>
        private int skinPending;

        private SpriteManager spriteManager;
        /// <summary>
        /// Offset at the time the screen opened, compared in Dispose to see whether the user
        /// changed it.
        /// </summary>
        private int startOffset;

        internal Options(Game game)
            : base(game)
        {
            // The handler stays attached to the static event until Dispose removes it.
            KeyboardHandler.OnKeyPressed += new KeyboardHandler.KeyEventHandler(GameBase_OnKeyPressed);

            spriteManager = new SpriteManager();

            // offset is the vertical gap between rows and start is the running y coordinate; the
            // left column sits at x = 10.
            int offset = 30;
            int start = 10;

            startOffset = ConfigManager.sOffset;

            // Reloading the skin first means every SkinManager.Load below uses the currently
            // configured skin.
            osu.Graphics.SkinManager.LoadSkin();

            pSprite sprite;

            sprite = new pSprite(SkinManager.Load("menu-back"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 480), 0.8f, true, new Color(255, 255, 255, 153));
            // The point 146 pixels down the texture is placed at y = 480, so the button hangs up
            // from the bottom edge of the window.
            sprite.OriginPosition = new Vector2(0, 146);
            sprite.OnClick += new EventHandler(back_OnClick);
            sprite.IsClickable = true;
            sprite.HoverEffect = new Transformation(TransformationType.Fade, 0.6f, 1, 0, 300);
            spriteManager.Add(sprite);

            Color bg_panel_color = Color.AntiqueWhite;
            Color main_text_color = new Color(bg_panel_color.R, Color.AntiqueWhite.G, Color.AntiqueWhite.B, 178); 

            
            sprite = new pSprite(SkinManager.Load("playfield"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0f, true, new Color(44, 82, 108));
            spriteManager.Add(sprite);

            pText text;
            text = new pText("Resolution", 24, new Vector2(160, 20), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);
            start += offset;

            // All three resolution boxes start unchecked; the call after them ticks the one that
            // matches the window.
            pc640 = new pCheckbox(spriteManager, "640x480", new Vector2(10, start), 0.8f, false);
            // Any change, checked or not, switches to this size and then re-syncs all three boxes
            // from the resulting window width.
            pc640.OnCheckChanged += delegate(object sender, bool status)
            {
                GameBase.SetScreenSize(640, 480);

                UpdateResolutionCheckboxes();
            };

            start += offset;

            pc800 = new pCheckbox(spriteManager, "800x600", new Vector2(10, start), 0.8f, false);
            pc800.OnCheckChanged += delegate(object sender, bool status)
            {
                GameBase.SetScreenSize(800, 600);

                UpdateResolutionCheckboxes();
            };

            start += offset;

            pc1024 = new pCheckbox(spriteManager, "1024x768", new Vector2(10, start), 0.8f, false);
            pc1024.OnCheckChanged += delegate(object sender, bool status)
            {
                GameBase.SetScreenSize(1024, 768);
                
                UpdateResolutionCheckboxes();
            };

            UpdateResolutionCheckboxes();

            start += offset;

            pCheckbox checkbox;

            checkbox = new pCheckbox(spriteManager, "Fullscreen Mode", new Vector2(10, start), 0.8f, ConfigManager.sFullscreen);
            checkbox.OnCheckChanged += new CheckboxCallbackDelegate(fullscreen_OnCheckChanged);

            // Extra 30 pixels of space separate the display section from the graphics section.
            start += offset + 30;

            text = new pText("Graphical Detail", 24, new Vector2(160, start), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);

            start += offset;

            checkbox = new pCheckbox(spriteManager, "Combo Fire (requires pixel shader 2.0)", new Vector2(10, start), 0.8f, ConfigManager.sComboFire);
            checkbox.OnCheckChanged += new CheckboxCallbackDelegate(comboFire_OnClick);

            start += offset;

            checkbox = new pCheckbox(spriteManager, "Background Video (requires ffdshow)", new Vector2(10, start), 0.8f, ConfigManager.sVideo);
            checkbox.OnCheckChanged += new CheckboxCallbackDelegate(video_OnClick);

            start += offset;

            checkbox = new pCheckbox(spriteManager, "Internal Frame Sync (may help on slower pcs)", new Vector2(10, start), 0.8f, ConfigManager.sFrameSync);
            checkbox.OnCheckChanged += new CheckboxCallbackDelegate(frameSync_OnClick);

            text = new pText("Online Functionality", 24, new Vector2(480, 20), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);

            // The right column restarts near the top and centres its items on x = 480.
            start = 60;

            // The clickable button background and the account label share the same position, so
            // the label appears on the button.
            sprite = new pSprite(SkinManager.Load("menu-button-background"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(480, start), 0.8f, true, Color.White);
            sprite.OnClick += new EventHandler(provideLogin_OnClick);
            sprite.CurrentScale = 0.7f;
            sprite.CurrentColour = new Color(0,0,0,178);
            sprite.IsClickable = true;
            sprite.HoverEffect = new Transformation(TransformationType.Fade, 0.7f, 1f, 0, 200);
            spriteManager.Add(sprite);

            account = new pText("Register Account Details", 20, new Vector2(480, start), Vector2.Zero, 1, true, Color.Black, false);
            account.OriginType = OriginTypes.Centre;
            spriteManager.Add(account);

            start += 30;

            offset = 35;

            start += offset;
            
            text = new pText("Skin", 24, new Vector2(480, start - 16), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);

            // Two skin sprites on either side of the Skin heading show a preview of the loaded
            // skin.
            sprite = new pSprite(SkinManager.Load("hit300g"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(400, start - 16), 0.3f, true, Color.White);
            sprite.CurrentScale = 0.8f;

            spriteManager.Add(sprite);

            sprite = new pSprite(SkinManager.Load("hit100k"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(560, start - 16), 0.3f, true, Color.White);
            sprite.CurrentScale = 0.8f;
            spriteManager.Add(sprite);

            start += offset;

            // The constructor's last lines fill this with "name by author"; a skin click replaces
            // it with just the folder name.
            skinText = new pText("", 20, new Vector2(480, start), Vector2.Zero, 1, true, Color.DarkMagenta, false);
            skinText.OriginType = OriginTypes.Centre;

            spriteManager.Add(skinText);

            sprite = new pSprite(SkinManager.Load("menu-button-background"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(480, start), 0.8f, true, Color.White);
            sprite.OnClick += new EventHandler(changeSkin_OnClick);
            sprite.CurrentScale = 0.7f;
            sprite.CurrentColour = new Color(0, 0, 0, 178);
            sprite.IsClickable = true;
            sprite.HoverEffect = new Transformation(TransformationType.Fade, 0.7f, 1f, 0, 200);
            spriteManager.Add(sprite);

            start += offset + 10;

            text = new pText("Volume", 24, new Vector2(480, start), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);

            start += offset - 8;

            offset = 25;

            text = new pText("Master", 20, new Vector2(390, start), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);

            // Volume sliders run from 0 to 100 and start from the engine's current levels; being
            // game components, they must be removed in Dispose.
            masterVolume = new pSliderBar(spriteManager, 0, 100, AudioEngine.VolumeUniversal, new Vector2(440, start), 180);
            game.Components.Add(masterVolume);

            start += offset;

            text = new pText("Music", 20, new Vector2(390, start), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);

            musicVolume = new pSliderBar(spriteManager, 0, 100, AudioEngine.VolumeMusicRaw, new Vector2(440, start), 180);
            game.Components.Add(musicVolume);

            start += offset;

            text = new pText("Effect", 20, new Vector2(390, start), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);

            offset = 35;

            effectVolume = new pSliderBar(spriteManager, 0, 100, AudioEngine.VolumeEffectRaw, new Vector2(440, start), 180);
            game.Components.Add(effectVolume);

            start += offset;

            text = new pText("Universal Audio Offset", 20, new Vector2(480, start), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);

            start += 25;

            text = new pText("Use left/right arrows to adjust until you can no longer\nhear the two separate sounds.", 14,
                             new Vector2(480, start), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);

            start += offset;

            // The offset slider covers -300 to 300 ms and starts from the saved offset.
            audioOffset = new pSliderBar(spriteManager, -300, 300, ConfigManager.sOffset, new Vector2(370, start), 200);
            game.Components.Add(audioOffset);

            audioOffsetText = new pText("", 20, new Vector2(600, start), Vector2.Zero, 1, true, Color.White, true);
            audioOffsetText.OriginType = OriginTypes.Centre;
            spriteManager.Add(audioOffsetText);

            start += offset;

            text = new pText("Mouse Sensitivity", 20, new Vector2(480, start), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);

            start += 15;

            text = new pText("The default rate is the same as your desktop mouse speed!", 14,
                             new Vector2(480, start), Vector2.Zero, 1, true, Color.White, true);
            text.OriginType = OriginTypes.Centre;
            spriteManager.Add(text);

            start += offset;

            // Mouse speed runs from 0.5x to 4x.
            mouseSpeed = new pSliderBar(spriteManager, 0.5, 4, ConfigManager.sMouseSpeed, new Vector2(370, start), 200);
            game.Components.Add(mouseSpeed);

            mouseSpeedText = new pText("", 20, new Vector2(600, start), Vector2.Zero, 1, true, Color.White, true);
            mouseSpeedText.OriginType = OriginTypes.Centre;
            spriteManager.Add(mouseSpeedText);

            // Sets the account label from the saved username.
            updateAccount();

            skinText.Text = String.Format("{1} by {0}", SkinManager.SkinAuthor, SkinManager.SkinName);

            GameBase.LoadComplete();
        }

        /// <summary>
        /// Saves the setting and applies it to the running game's fixed time step right away.
        /// </summary>
        private void frameSync_OnClick(object sender, bool status)
        {
            ConfigManager.sFrameSync = status;

            GameBase.Instance.IsFixedTimeStep = ConfigManager.sFrameSync;
        }

        /// <summary>
        /// Ticks only the box whose width equals the window width; for example, after
        /// SetScreenSize(800, 600) only pc800 stays ticked. The height is not compared.
        /// </summary>
        private void UpdateResolutionCheckboxes()
        {
            pc640.SetStatusQuietly(GameBase.WindowWidth == 640);
            pc800.SetStatusQuietly(GameBase.WindowWidth == 800);
            pc1024.SetStatusQuietly(GameBase.WindowWidth == 1024);
        }

        /// <summary>
        /// The checkbox status is ignored; the handler flips fullscreen and then saves the state it
        /// reads back from the graphics device.
        /// </summary>
        private void fullscreen_OnCheckChanged(object sender, bool status)
        {
            GameBase.ToggleFullscreen();

            ConfigManager.sFullscreen = GameBase.graphics.IsFullScreen;
   
        }

        /// <summary>
        /// Cycles the skin: Default, then each folder under Skins in order, then back to Default.
        /// With folders Skins\A and Skins\B, Default becomes A and A becomes B. From B the loop
        /// below never reaches the last entry, so found stays false and the skin becomes Default.
        /// An unknown name also falls back to Default.
        /// </summary>
        void changeSkin_OnClick(object sender, EventArgs e)
        {
            string[] skins = Directory.GetDirectories("Skins");

            if (skins.Length == 0 || ConfigManager.sSkin == skins[skins.Length-1])
                ConfigManager.sSkin = "Default";
            else if (ConfigManager.sSkin == "Default")
                ConfigManager.sSkin = skins[0].Replace("Skins\\", "");
            else
            {
                bool found = false;

                // The loop stops one short of the end, so skins[t + 1] is always in range.
                for (int t = 0; t < skins.Length-1; t++)
                {
                    if (skins[t].Replace("Skins\\", "") == ConfigManager.sSkin)
                    {
                        ConfigManager.sSkin = skins[t + 1].Replace("Skins\\", "");
                        found = true;
                        break;
                    }
                }

                if (!found)
                    ConfigManager.sSkin = "Default";
            }
            
            // Starts the countdown that Update turns into a reload; each new click restarts it at
            // 1200, so fast cycling reloads only once.
            skinPending = 1200;
            skinText.Text = String.Format("{0}", ConfigManager.sSkin);
        }

        private void updateAccount()
        {
            // An empty username shows the register prompt instead.
            if (ConfigManager.sUsername.Length > 0)
                account.Text = "Logged in as [" + ConfigManager.sUsername + "]";
            else 
                account.Text = "Register Account Details";
        }

        private static void comboFire_OnClick(object sender, bool status)
        {
            ConfigManager.sComboFire = status;
        }

        private static void video_OnClick(object sender, bool status)
        {
            ConfigManager.sVideo = status;
        }

        /// <summary>
        /// Plays the back sound and returns to the menu.
        /// </summary>
        static void back_OnClick(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuBack);
            
            GameBase.Instance.ChangeMode(GameStates.Menu);
        }

        /// <summary>
        /// The label is refreshed after the login prompt, so it reflects any username saved there.
        /// </summary>
        void provideLogin_OnClick(object sender, EventArgs e)
        {
            GameBase.ShowLogin();
            updateAccount();
        }

        /// <summary>
        /// Q or Escape returns to the menu without the back sound that the on-screen button plays.
        /// </summary>
        private static void GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (k == Keys.Q || k == Keys.Escape)
                GameBase.Instance.ChangeMode(GameStates.Menu);
        }

        protected override void Dispose(bool disposing)
        {
            KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;

            // Frees the calibration handles in case the screen closes while the offset slider is
            // still hovered.
            Bass.BASS_StreamFree(offsetStream);
            Bass.BASS_SampleFree(offsetSample);

            // These sliders were added to the game's components in the constructor, so they are
            // removed here along with the screen.
            GameBase.Instance.Components.Remove(masterVolume);
            GameBase.Instance.Components.Remove(musicVolume);
            GameBase.Instance.Components.Remove(effectVolume);
            GameBase.Instance.Components.Remove(audioOffset);
            GameBase.Instance.Components.Remove(mouseSpeed);

            // OffsetOverride is set only when the offset differs from its value when the screen
            // opened.
            if (startOffset != ConfigManager.sOffset)
                ConfigManager.ConfigurationInt["OffsetOverride"] = 1;

            spriteManager.Dispose();
            
            base.Dispose(disposing);
        }

        public override void Update(GameTime gameTime)
        {
            // Settings are written and the skin countdown advances only while no screen fade is
            // running.
            if (GameBase.FadeState == FadeStates.Idle)
            {
                AudioEngine.VolumeUniversal = (int)masterVolume.current;
                AudioEngine.VolumeEffect = (int)effectVolume.current;
                AudioEngine.VolumeMusic = (int)musicVolume.current;

                ConfigManager.sOffset = (int)audioOffset.current;
                ConfigManager.sMouseSpeed = mouseSpeed.current;

                // Each frame takes 16 off the countdown but never goes below 1. Starting from
                // 1200, 74 frames leave 16, and the 75th gives 0, which is clamped to 1.
                if (skinPending > 1)
                    skinPending = Math.Max(1, skinPending - 16);

                if (skinPending == 1)
                {
                    // Reloading the Options mode rebuilds the screen, and the constructor loads
                    // the newly chosen skin; zeroing the countdown stops a repeat.
                    GameBase.Instance.ChangeMode(GameStates.Options,true);
                    skinPending = 0;
                }
            }

            // The labels refresh every frame, even during a fade.
            audioOffsetText.Text = (int)audioOffset.current + "ms";
            mouseSpeedText.Text = String.Format("{0:0.0}x",mouseSpeed.current);

            if (audioOffset.hovering)
            {
                // On the first hovered frame, game audio is paused and the embedded calibration
                // resource is loaded as a looping sample with up to 10 playbacks, then a channel
                // of it is played from the start.
                if (!localHovering)
                {
                    localHovering = true;
                    AudioEngine.Pause();
                    byte[] rawData = (byte[])Resource1.ResourceManager.GetObject("offsetfinder");

                    offsetSample = Bass.BASS_SampleLoad(rawData, 0L, rawData.Length, 10, BASSFlag.BASS_SAMPLE_LOOP);
                    offsetStream = Bass.BASS_SampleGetChannel(offsetSample, false);
                    Bass.BASS_ChannelPlay(offsetStream, true);
                }

                long pos = Bass.BASS_ChannelGetPosition(offsetStream);
                // Converts the playback position to milliseconds, then adds the chosen offset plus
                // 60. For example, at 0.75 s with an offset of 20, this gives 750 + 20 + 60 = 830,
                // which is beat 1 after dividing by 500.
                int currBeatTime = (int)(Bass.BASS_ChannelBytes2Seconds(offsetStream, pos) * 1000) + ConfigManager.sOffset + 60;

                currBeatTotal = (int)Math.Floor(currBeatTime / 500f);
  
                // Ticks when the beat index has moved up by exactly one, or has dropped back, as
                // happens when the looping sample wraps or the offset is lowered. A jump of two or
                // more beats gives no tick.
                if (lastMetronomeBeat == currBeatTotal - 1 || lastMetronomeBeat > currBeatTotal)
                {
                    AudioEngine.PlaySample(AudioEngine.s_MetronomeLow);
                }

                lastMetronomeBeat = currBeatTotal;

            }
            else if (localHovering)
            {
                // On the first frame after hovering stops, the calibration handles are freed and
                // AudioEngine.Pause is called again, matching the call made on entry.
                localHovering = false;

                Bass.BASS_StreamFree(offsetStream);
                Bass.BASS_SampleFree(offsetSample);

                AudioEngine.Pause();
            }


            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // The base draw runs first, and this screen's sprites are then drawn after it.
            base.Draw(gameTime);

            spriteManager.Draw();
            
        }

        public override void Initialize()
        {
            // Signals load complete again once base initialisation has finished.
            base.Initialize();
            GameBase.LoadComplete();
        }
    }
}
