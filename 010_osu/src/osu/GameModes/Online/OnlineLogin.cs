/*
 * This login screen offers username and password boxes plus login, register and logout/exit
 * buttons. Login saves the username, and the MD5 of the password when it was edited, into
 * ConfigManager. It then either reconnects or clears the BanchoClient values that keep the client
 * offline. The outcome arrives through the static BanchoClient.LoginResult event: success goes to
 * the menu, while failure shows an error and selects the password. ButtonsEnabled locks the form
 * while an attempt is pending, and UpdateFields works out the login button state and the logout
 * button label.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NotEnoughLogs;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input.Handlers;
using osu.Localisation;
using osu.Online;
using osu_common.Helpers;
using Zallevan.Engine.Graphics.Font;

namespace osu.GameModes.Online
{
    public class OnlineLogin : DrawableGameComponent
    {
        private pText _description;
        private pText _status;
        private pText _warning;

        private pSprite _menuBackground;

        private pButton _buttonOk;
        private pButton _buttonLogout;
        private pButton _buttonRegister;

        private pTextBox _username;
        private pTextBoxPassword _password;

        private pText _usernameLabel;
        private pText _passwordLabel;

        /// <summary>
        /// The Tab cycle order of the text boxes and the index of the box that currently has focus
        /// within it.
        /// </summary>
        private pTextBox[] _focusOrder;
        private int _focusedIndex;

        /// <summary>
        /// Set only by the password box's OnChange. While it stays false, the existing hash in
        /// ConfigManager.sPassword is kept rather than hashing the text shown in the box.
        /// </summary>
        private bool _passwordModified;
        private bool ButtonsEnabled
        {
            get => _buttonsEnabled;
            // The login button is not set here directly. UpdateFields works it out from this flag,
            // and the logout button is never disabled, so it can cancel a pending attempt.
            set
            {
                _buttonsEnabled = value;

                _buttonRegister.Enabled = value;
                _username.Enabled = value;
                _password.Enabled = value;

                UpdateFields();
            }
        }

        private readonly SpriteManager _spriteManagerBackground = new SpriteManager();
        private readonly SpriteManager _spriteManager = new SpriteManager(false);

        /// <summary>
        /// Starts true, so the form is unlocked until the first login attempt.
        /// </summary>
        private bool _buttonsEnabled = true;

        public OnlineLogin(Game game) : base(game)
        {
            // The fade is reset and LoadComplete is called in the constructor, before Initialize
            // builds any sprites.
            GameBase.fadeLevel = 0;
            GameBase.FadeState = FadeStates.Idle;

            GameBase.LoadComplete();

            KeyboardHandler.OnKeyPressed += KeyboardHandler_OnKeyPressed;
            // LoginResult is static and carries the success flag as a boxed bool in sender.
            BanchoClient.LoginResult += BanchoClient_LoginResult;
        }

        public override void Initialize()
        {
            _menuBackground = GameModes.Menu.LoadMenuBackground();
            _menuBackground.StartColour = Color.Gray;
            _spriteManagerBackground.Add(_menuBackground);

            _description = new pText("Please enter your login details.\nIf you don't have an account, click below to create one!", 16F,
                new Vector2(2, 40), new Vector2(GameBase.WindowDefaultWidth - 2, 0), 0.92F, true, Color.White, true)
            {
                TextAlignment = TextAlignment.Centre
            };

            _spriteManager.Add(_description);

            _status = new pText("", 20F, new Vector2(2, 250),
                new Vector2(GameBase.WindowDefaultWidth - 2, 0), 0.92F, true, Color.White, true)
            {
                TextAlignment = TextAlignment.Centre
            };
            _spriteManager.Add(_status);

            // Centres the 520-wide login button. For example, with WindowDefaultWidth 640, x is
            // 60. Register then spans 60–315 and logout spans 325–580, leaving a 10 px gap.
            float buttonOkX = GameBase.WindowDefaultWidth / 2f - 260f;

            _buttonOk = new pButton(LocalisationManager.GetString(OsuString.General_Login),
                new Vector2(buttonOkX, 400), new Vector2(520, 30), 1, Color.GreenYellow,
                buttonOk_Click);
            _spriteManager.Add(_buttonOk.SpriteCollection);

            // The "..." label is replaced by UpdateFields before the first draw.
            _buttonLogout = new pButton("...", new Vector2(buttonOkX + 260f + 5f, 440), new Vector2(255, 30), 1,
                Color.IndianRed, playOffline_Click);
            _spriteManager.Add(_buttonLogout.SpriteCollection);

            _buttonRegister = new pButton(LocalisationManager.GetString(OsuString.Options_CreateAnAccount),
                new Vector2(buttonOkX, 440), new Vector2(255, 30), 1,
                Color.CornflowerBlue, delegate
                {
                    GameBase.Instance.Host.PresentWebpage(
                        ConfigManager.sWebHost + "/forum/ucp.php?mode=register");
                });
            _spriteManager.Add(_buttonRegister.SpriteCollection);

            _usernameLabel = new pText(LocalisationManager.GetString(OsuString.Options_Username), 16, new Vector2(buttonOkX - 2, 80),
                new Vector2(GameBase.WindowDefaultWidth - 2, 0), 0.92F, true, Color.White, true);
            _spriteManager.Add(_usernameLabel);

            _username = new pTextBox(ConfigManager.sUsername, 16, new Vector2(buttonOkX, 100),
                520, 1);

            _spriteManager.Add(_username.SpriteCollection);

            _passwordLabel = new pText(LocalisationManager.GetString(OsuString.Options_Password), 16, new Vector2(buttonOkX - 2, 130),
                new Vector2(GameBase.WindowDefaultWidth - 2, 0), 0.92F, true, Color.White, true);
            _spriteManager.Add(_passwordLabel);

            // The box is filled only when a password hash is already stored, so an empty box means
            // none is saved.
            _password = new pTextBoxPassword(ConfigManager.sPassword.Length > 0 ? "oldpasswordhere" : "", 16,
                new Vector2(buttonOkX, 150), 520, 1);

            _spriteManager.Add(_password.SpriteCollection);

            _focusOrder = new[]
            {
                _username, _password
            };
            // This is worked out before the Focus calls below, but HandleTabSwitch reads HasFocus
            // again before using it.
            _focusedIndex = _username.HasFocus ? 0 : 1;

            _warning = new pText(
                "Text input is currently a bit broken. If you can't select any fields, press tab or exit and try again.",
                16, new Vector2(2, 190), new Vector2(GameBase.WindowDefaultWidth - 2, 0), 0.92F, true, Color.Orange,
                true)
            {
                TextAlignment = TextAlignment.Centre
            };
            _spriteManager.Add(_warning);

            // When a username is remembered, the password box gets focus first.
            if (_username.Text.Length > 0)
                _password.Focus(false);
            else
                _username.Focus(false);

            _username.OnChange += (_, _) => UpdateFields();
            _password.OnChange += (_, _) => 
            {
                _passwordModified = true;
                UpdateFields();
            };

            UpdateFields();

            // The status line stays hidden until a login attempt or result fades it in.
            _status.CurrentAlpha = 0;

            base.Initialize();
        }

        public override void Draw(GameTime gameTime)
        {
            _spriteManagerBackground.Draw();
            _spriteManager.Draw();

            base.Draw(gameTime);
        }

        private bool KeyboardHandler_OnKeyPressed(object sender, Keys k)
        {
            switch (k)
            {
                case Keys.Tab: // This is handled separately as Microsoft are idiots
                    HandleTabSwitch();
                    break;
                case Keys.Enter:
                    // Enter submits only when login is enabled, that is, when both fields are
                    // filled and no attempt is pending.
                    if (_buttonOk.Enabled)
                        buttonOk_Click(_buttonOk, EventArgs.Empty);
                    break;
                case Keys.Escape:
                    Close();
                    break;
            }

            return false;
        }
        
        private void BanchoClient_LoginResult(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a bool throws InvalidCastException, which is caught and
                // logged below.
                bool success = (bool)sender;

                if (success)
                    LoginSuccess();
                else
                    LoginFailure();
            }
            catch (Exception ex)
            {
                GameBase.Instance.Logger.LogError(GeckoEngine.GeckoCategory.Online, $"Failed to handle login: {ex}".AsSpan());
            }
        }
        
        private void LoginFailure()
        {
            ButtonsEnabled = true;

            _status.FadeIn(500);
            _status.FadeColour(Color.Red, 500);
            _status.Text = LocalisationManager.GetString(OsuString.BanchoClient_AuthenticationFailed);
            
            // Misses first character when doing this in Initialize :/
            _password.InputControl.SelectionStart = 0;
            // Selecting the whole password lets the next keystrokes replace it.
            _password.InputControl.SelectionLength = _password.Text.Length;

            _password.Focus(true);
        }

        private void LoginSuccess()
        {
            ButtonsEnabled = true;
            _status.Text = LocalisationManager.GetString(OsuString.BanchoClient_WelcomeToBancho);
            _status.FadeColour(Color.Green, 500);
            Close();
        }

        private void Close()
        {
            // The saved username, which is empty after the logout/exit button, is copied to the
            // user before returning to the menu.
            GameBase.User.Name = ConfigManager.sUsername;
            GameBase.User.Refresh();

            GameBase.ChangeMode(OsuModes.Menu);
        }

        private void HandleTabSwitch()
        {
            // Focus may have moved outside this method, so the index is read from the boxes' real
            // focus first.
            if (_username.HasFocus)
                _focusedIndex = 0;
            else if (_password.HasFocus)
                _focusedIndex = 1;
            else
            {
                // Focus _username, ignore visual hint
                _username.Focus(true);
                _focusedIndex = 0;
                return;
            }

            bool shift = KeyboardHandler.IsKeyDown(Keys.LeftShift) || KeyboardHandler.IsKeyDown(Keys.RightShift);

            _focusOrder[_focusedIndex].Blur();
            _focusedIndex += shift ? -1 : 1;

            // Wraps around in both directions. Shift+Tab from 0 becomes -1 and then 1, and Tab
            // from 1 becomes 2 and then 0.
            if (_focusedIndex < 0)
                _focusedIndex = _focusOrder.Length - 1;
            else
                _focusedIndex %= _focusOrder.Length;

            _focusOrder[_focusedIndex].Focus(true);
        }
        
        private void UpdateFields()
        {
            // Login needs both fields to be non-empty and no attempt to be pending.
            _buttonOk.Enabled = ButtonsEnabled && _username.Text.Length > 0 && _password.Text.Length > 0;
            // The label follows BanchoClient.Connected only at the time of each call.
            _buttonLogout.Text = LocalisationManager.GetString(BanchoClient.Connected
                ? OsuString.Options_LogOut
                : OsuString.ButtonTemplates_Exit);
            
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            _status.FadeIn(500);
            _status.FadeColour(Color.White, 500);
            _status.Text = LocalisationManager.GetString(OsuString.BanchoClient_ConnectingToBancho);
            ButtonsEnabled = false;

            // The username is saved before the attempt, whatever its result.
            ConfigManager.sUsername = _username.Text;

            // Check if we're only reauthenticating, password not modified
            // Not great, but works!
            if (!_passwordModified && BanchoClient.Connected)
            {
                // The form stays locked until LoginResult arrives.
                BanchoClient.Reconnect();
                return;
            }

            if (_passwordModified)
                ConfigManager.sPassword = CryptoHelper.GetMd5String(_password.Text);
            // No connect call is made here. The screen only clears these two values, and the
            // outcome comes later through LoginResult.
            BanchoClient.PingTimeout = 0;
            BanchoClient.DisableBancho = false;
        }

        private void playOffline_Click(object sender, EventArgs e)
        {
            // Disconnects and erases the saved credentials whichever branch follows.
            BanchoClient.DisconnectImmediately();
            ConfigManager.sUsername = string.Empty;
            ConfigManager.sPassword = string.Empty;

            // When the form is idle, this leaves for the menu. During a pending attempt it only
            // cancels and unlocks the form, staying on this screen.
            if (ButtonsEnabled)
            {
                Close();
                return;
            }

            ButtonsEnabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Both events are static, so they must be unsubscribed or they would keep reaching
            // this disposed screen.
            KeyboardHandler.OnKeyPressed -= KeyboardHandler_OnKeyPressed;
            BanchoClient.LoginResult -= BanchoClient_LoginResult;
            _spriteManager.Dispose();
            _spriteManagerBackground.Dispose();

            base.Dispose(disposing);
        }
    }
}
