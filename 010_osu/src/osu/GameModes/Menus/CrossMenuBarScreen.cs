/*
 * Hides the music-control sprites, the FPS display and both cursors while this screen is shown. It
 * draws the cross menu bar background only when that is the configured background source. Pressing
 * Escape restores those elements and switches back to the main menu. The key handler is attached
 * in the constructor and detached in Dispose.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.Graphics.Renderers;
using osu.Input;
using osu.Input.Handlers;

namespace osu.GameModes.Menus
{
    internal class CrossMenuBarScreen : DrawableGameComponent
    {
        public CrossMenuBarScreen(Game game) : base(game)
        {
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;

            MusicControl.DisableMetadata();
            MusicControl.SpriteManager.Alpha = 0f;
            // Each change made here is reversed in GameBase_OnKeyPressed, so edits to one list
            // must be mirrored in the other.
            MusicControl.updateHack = true;

            // Only the Classic and Mid2014 FPS styles have a display to hide; any other style is
            // left as it is.
            if (ConfigManager.sFpsStyle == GameBase.fpsStyles.Classic)
                GameBase.fpsDisplay.CurrentAlpha = 0f;
            else if (ConfigManager.sFpsStyle == GameBase.fpsStyles.Mid2014)
                GameBase.fpsDisplay2014.SetVisible(false);

            InputManager.s_Cursor.CurrentScale = 0f;
            InputManager.s_Cursor2.CurrentScale = 0f;
        }

        public override void Initialize()
        {
            base.Initialize();
            GameBase.LoadComplete();
        }

        public override void Update()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
                CrossMenuBarBackgroundRenderer.Update();

            base.Update();
        }

        public override void Draw()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
                CrossMenuBarBackgroundRenderer.Draw();

            base.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;

            base.Dispose(disposing);
        }

        private bool GameBase_OnKeyPressed(object sender, Keys key)
        {
            // Any other key returns false without changing state, while Escape does the restoring
            // work and returns true.
            if (key != Keys.Escape)
                return false;

            MusicControl.SpriteManager.Alpha = 1f;
            MusicControl.updateHack = false;

            if (ConfigManager.sFpsStyle == GameBase.fpsStyles.Classic)
                GameBase.fpsDisplay.CurrentAlpha = 1f;
            else if (ConfigManager.sFpsStyle == GameBase.fpsStyles.Mid2014)
                GameBase.fpsDisplay2014.SetVisible(true);

            InputManager.s_Cursor.CurrentScale = 1f;
            InputManager.s_Cursor2.CurrentScale = 1f;

            GameBase.ChangeMode(OsuModes.Menu);
            return true;
        }
    }
}
