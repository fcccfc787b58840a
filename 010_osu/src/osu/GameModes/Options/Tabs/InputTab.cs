/*
 * Builds the input options page and keeps it in step with the stored settings. Mouse sensitivity
 * and precision sit on the right, centred near x 480. General mouse and exit toggles sit on the
 * left at x 10, with the key binding list below them. Each checkbox handler writes its new state
 * straight into ConfigManager. The sensitivity slider only refreshes its label when moved; Update
 * copies its value into the config each frame. InitializeTab must run before Update, Draw,
 * OnLeaving or Dispose, because those all use the binding list it creates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Helpers;
using osu.Audio;
using osu.Input;
using osu.Input.Handlers;
using osu.Localisation;

namespace osu.GameModes.Options.Tabs
{
    public class InputTab : OptionsTab
    {
        pSliderBar mouseSpeed;
        /// <summary>
        /// Created at the end of InitializeTab and drawn, updated, disabled and disposed by this
        /// tab rather than through SpriteManager.
        /// </summary>
        OptionsBindingList bindingList;
        pCheckbox cExtraPrecision;

        public InputTab(Game game)
            : base(game)
        {
        }

        public override string Name
        {
            get { return LocalisationManager.GetString(OsuString.Options_TabInput); }
        }

        public override void InitializeTab()
        {
            // Rows step down by diff, so the right column's rows fall at y 90, 112, 134 and 156.
            int yStart = 90;
            int diff = 22;

            pText MouseOptions = new pText(LocalisationManager.GetString(OsuString.Options_Input_MouseSensitivity), 24, new Vector2(480, yStart), Vector2.Zero, 1, true, Color.White, true);
            MouseOptions.OriginType = OriginTypes.Centre;
            SpriteManager.Add(MouseOptions);

            yStart += diff;

            pText MouseSenString = new pText(LocalisationManager.GetString(OsuString.Options_Input_MouseSensitivity_Tooltip), 12, new Vector2(480, yStart), Vector2.Zero, 1, true, Color.White, true);
            MouseSenString.OriginType = OriginTypes.Centre;
            SpriteManager.Add(MouseSenString);

            yStart += diff;

            // Sensitivity is limited to 0.5 to 4 and starts from the saved sMouseSpeed.
            mouseSpeed = new pSliderBar(SpriteManager, 0.5, 4, ConfigManager.sMouseSpeed, new Vector2(370, yStart), 200);
            // The handler only updates the label; the value reaches the config in Update.
            mouseSpeed.ValueChanged += MouseSpeedChanged;

            mouseSpeedText = new pText(string.Empty, 20, new Vector2(600, yStart), Vector2.Zero, 1, true, Color.White, true);
            mouseSpeedText.OriginType = OriginTypes.Centre;
            SpriteManager.Add(mouseSpeedText);

            yStart += diff;

            cExtraPrecision = new pCheckbox(SpriteManager, "Enable mouse precision mode", new Vector2(370, yStart), 0.8f, ConfigManager.sMousePrecision);
            cExtraPrecision.Tooltip = "Changes the way how the mouse sensitivity affects the mouse movement to ensure better precision.";

            // Fills the label once with the starting value, so a saved 1.0 shows "1.0x" before the
            // slider is touched; the null arguments are not read.
            MouseSpeedChanged(null, null);
            cExtraPrecision.OnCheckChanged += enableMousePrecision_OnClick;

            // Restarts at 90 so the left column's heading lines up with the right column's
            // heading.
            yStart = 90;

            pText GeneralOptions = new pText(LocalisationManager.GetString(OsuString.Options_General), 24, new Vector2(160, yStart), Vector2.Zero, 1, true, Color.White, true);
            GeneralOptions.OriginType = OriginTypes.Centre;
            SpriteManager.Add(GeneralOptions);

            yStart += diff;

            pCheckbox p = new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Input_DisableWheel), new Vector2(10, yStart), 0.8f, ConfigManager.sMouseDisableWheel);
            p.Tooltip = LocalisationManager.GetString(OsuString.Options_Input_DisableWheel_Tooltip);
            p.OnCheckChanged += disableMouseWheel_OnClick;

            yStart += diff;

            p = new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Input_DisableButtons), new Vector2(10, yStart), 0.8f, ConfigManager.sMouseDisableButtons);
            p.Tooltip = LocalisationManager.GetString(OsuString.Options_Input_DisableButtons_Tooltip);
            p.OnCheckChanged += disableMouseButtons_OnClick;

            yStart += diff;

            pCheckbox WiiOptions = new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Input_Wii), new Vector2(10, yStart), 0.8f, ConfigManager.sWiimote);
            WiiOptions.Tooltip = LocalisationManager.GetString(OsuString.Options_Input_Wii_Tooltip);
            // The setting is stored first, then the driver is added or removed to match it.
            WiiOptions.OnCheckChanged += (sender, status) =>
            {
                ConfigManager.sWiimote = status;

                if (status)
                {
                    // If the Wiimote driver cannot be registered, both the config value and the
                    // checkbox go back to off, so neither reports a device that is not active.
                    if (!InputManager.RegisterDriver(new WiimoteHandler()))
                    {
                        ConfigManager.sWiimote = false;
                        WiiOptions.SetStatusQuietly(false);
                        return;
                    }
                }
                else
                {
                    // Unticking removes the registered WiimoteHandler driver by its type.
                    InputManager.UnregisterDriver<WiimoteHandler>();
                }
            };

            yStart += diff;

            p = new pCheckbox(SpriteManager, LocalisationManager.GetString(OsuString.Options_Input_ConfirmExit), new Vector2(10, yStart), 0.8f, ConfigManager.sConfirmExit);
            p.Tooltip = LocalisationManager.GetString(OsuString.Options_Input_ConfirmExit_Tooltip);
            p.OnCheckChanged += confirmexit_OnClick;

            yStart += diff;

            // After the four left-hand options this heading lands at y 200, centred at x 320
            // across both columns.
            pText KeyOptions = new pText(LocalisationManager.GetString(OsuString.Options_Input_KeyBindings), 24, new Vector2(320, yStart), Vector2.Zero, 1, true, Color.White, true);
            KeyOptions.OriginType = OriginTypes.Centre;
            SpriteManager.Add(KeyOptions);

            bindingList = new OptionsBindingList();
        }

        public override void OnLeaving()
        {
            // Leaving the tab disables the binding list, so it stops acting while another tab is
            // shown.
            bindingList.Disable();
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteManager.Draw();
            // The binding list is drawn after the tab's sprites.
            bindingList.Draw();

            base.Draw(gameTime);
        }

        pText mouseSpeedText;

        public override void Update(GameTime gameTime)
        {
            bindingList.Update();

            // Writes only while no fade is running, rounded to one decimal, so a slider value of
            // 1.37 is saved as 1.4.
            if (GameBase.FadeState == FadeStates.Idle)
                ConfigManager.sMouseSpeed = Math.Round(mouseSpeed.current, 1);

            base.Update(gameTime);
        }

        private void MouseSpeedChanged(object sender, EventArgs e)
        {
            // Shows one decimal and an "x" suffix, so 1.46 displays as "1.5x".
            mouseSpeedText.Text = string.Format("{0:0.0}x", mouseSpeed.current);
        }

        private void disableMouseButtons_OnClick(object sender, bool status)
        {
            ConfigManager.sMouseDisableButtons = status;
        }

        private void disableMouseWheel_OnClick(object sender, bool status)
        {
            ConfigManager.sMouseDisableWheel = status;
        }

        private void enableMousePrecision_OnClick(object sender, bool status)
        {
            ConfigManager.sMousePrecision = status;
        }

        private void confirmexit_OnClick(object sender, bool status)
        {
            ConfigManager.sConfirmExit = status;
        }

        protected override void Dispose(bool disposing)
        {
            // Disabled before disposal, the same step OnLeaving takes.
            bindingList.Disable();
            bindingList.Dispose();

            base.Dispose(disposing);
        }
    }
}
