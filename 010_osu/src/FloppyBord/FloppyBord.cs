/*
 * The FloppyBord minigame's host screen. It holds the world (512 units high, as wide as the window's
 * shape allows, drawn in window pixels at DisplayScale), the keys of this frame, and moves between the
 * title, the ready message, the run, the fall after a crash, the game over board, the shop and the stats.
 * Nothing in the client opens this screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu;
using osu.Configuration;
using osu.Graphics.Sprites;
using osu.Input.Handlers;

namespace FloppyBord
{
    internal class FloppyBord : DrawableGameComponent
    {
        internal enum TimeOfDayMode { Random, Day, Sunset, Night, Nes }
        internal enum BirdColourMode { Classic, Normal, Random, Rainbow, Custom }
        internal enum PipeMode { Auto, Green, Red, Retro, Random }
        internal enum BackgroundMode { Parallax, Silhouette }
        internal enum BackgroundTheme { Day, Sunset, Night, Nes }

        private enum State { Title, Ready, Playing, Dying, GameOver, Shop, Stats }

        private const int CLASSIC_WIDTH = 288;
        private const int REPEAT_DELAY = 400;
        private const int REPEAT_INTERVAL = 100;

        internal static SpriteManager SpriteManager;
        internal static Point Screen = new Point(CLASSIC_WIDTH, 512);
        internal static float DisplayScale = 1;
        internal static BackgroundTheme CurrentBackgroundTheme;

        /// <summary>
        /// The left edge of the classic-width play area, centred in a wider world.
        /// </summary>
        internal static float GameplayLeft => (Screen.X - CLASSIC_WIDTH) / 2f;

        private static readonly Dictionary<Keys, bool> downLastFrame = new Dictionary<Keys, bool>();
        private static readonly Dictionary<Keys, int> repeatAt = new Dictionary<Keys, int>();

        private Level level;
        private ReadyMessage readyMessage;
        private GameOver gameOver;
        private FloppyBordStore store;
        private FloppyBordOptions options;
        private StatsScreen stats;
        private State state;
        private bool deathFlash;

        internal FloppyBord(Game game)
            : base(game)
        {
        }

        internal static Vector2 WorldToScreen(Vector2 world) => world * DisplayScale;

        private static bool isDown(Keys key) => KeyboardHandler.IsKeyDown(key) || JoystickHandler.IsKeyDown(key);

        internal static bool KeyDown(Keys key) => isDown(key);

        /// <summary>
        /// True on the frame the key goes down.
        /// </summary>
        internal static bool KeyPressed(Keys key)
        {
            bool down = isDown(key);
            bool before = downLastFrame.TryGetValue(key, out bool was) && was;
            downLastFrame[key] = before;
            return down && !before;
        }

        internal static bool JoyPressed(Keys button) => KeyPressed(button);

        /// <summary>
        /// True on the frame the button goes down, then again every so often while it is held.
        /// </summary>
        internal static bool JoyPressedWithRepeat(Keys button)
        {
            if (KeyPressed(button))
            {
                repeatAt[button] = GameBase.Time + REPEAT_DELAY;
                return true;
            }

            if (!isDown(button) || !repeatAt.TryGetValue(button, out int next) || GameBase.Time < next)
                return false;
            repeatAt[button] = GameBase.Time + REPEAT_INTERVAL;
            return true;
        }

        internal static void ResetAllJoyRepeat() => repeatAt.Clear();

        internal static bool UiConfirmPressed() => KeyPressed(Keys.Enter) | KeyPressed(Keys.Space) | JoyPressed(Keys.Button0);

        internal static bool UiCancelPressed() => KeyPressed(Keys.Escape) | JoyPressed(Keys.Button1);

        internal static bool FlapPressed() => KeyPressed(Keys.Space) | KeyPressed(Keys.Up) | JoyPressed(Keys.Button0);

        public override void Initialize()
        {
            DisplayScale = GameBase.WindowHeight / (float)Screen.Y;
            Screen = new Point(System.Math.Max(CLASSIC_WIDTH, (int)(GameBase.WindowWidth / DisplayScale)), Screen.Y);
            SpriteManager = new SpriteManager(true);

            level = new Level(this);
            readyMessage = new ReadyMessage();
            gameOver = new GameOver(this);
            store = new FloppyBordStore(this);
            options = new FloppyBordOptions(this);
            stats = new StatsScreen(this);
            RefreshDeathFlashPreference();

            EnterTitle(false);
            base.Initialize();
            GameBase.LoadComplete();
        }

        internal void EnterTitle(bool allowRetry)
        {
            store.Hide();
            stats.Hide();
            options.Hide();
            readyMessage.Hide();
            level.EnterTitleScene();
            gameOver.ShowTitleOnly();
            state = State.Title;
        }

        internal void EnterLevel(bool randomizeTheme)
        {
            store.Hide();
            stats.Hide();
            gameOver.Hide();
            level.Reset(randomizeTheme);
            readyMessage.Show();
            state = State.Ready;
        }

        internal void EnterDying()
        {
            level.BeginDeath();
            if (deathFlash)
                SpriteManager.Add(new pSprite(GameBase.WhitePixel, FieldTypes.Native, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 1, false, Color.White)
                {
                    VectorScale = new Vector2(GameBase.WindowWidth, GameBase.WindowHeight),
                    UseVectorScale = true,
                    Transformations = { new Transformation(TransformationType.Fade, 0.8f, 0, GameBase.Time, GameBase.Time + 300) }
                });
            state = State.Dying;
        }

        internal void EnterShop(bool allowRetry)
        {
            gameOver.Hide();
            store.Show(allowRetry);
            state = State.Shop;
        }

        internal void EnterStats(bool allowRetry)
        {
            gameOver.Hide();
            stats.Show(allowRetry);
            state = State.Stats;
        }

        internal void RefreshBirdAppearance() => level.RefreshPlayerAppearance();

        internal void RefreshBackgroundAppearance() => level.RefreshBackgroundAppearance();

        internal void RefreshDeathFlashPreference() => deathFlash = !ConfigManager.sFloppyBordDisableFlash;

        internal void PreviewBirdHat(int hatIndex) => level.PreviewPlayerHat(hatIndex);

        internal void ClearBirdHatPreview() => level.ClearPlayerHatPreview();

        public override void Update()
        {
            switch (state)
            {
                case State.Title:
                    level.UpdateTitle();
                    if (UiCancelPressed())
                        GameBase.ChangeMode(OsuModes.Menu);
                    else if (FlapPressed())
                        EnterLevel(false);
                    break;
                case State.Ready:
                    if (FlapPressed())
                    {
                        readyMessage.Hide();
                        level.StartRun();
                        state = State.Playing;
                    }
                    break;
                case State.Playing:
                    level.HandleInput();
                    level.Update();
                    break;
                case State.Dying:
                    level.UpdateDeath();
                    if (level.DeathFinished)
                    {
                        level.HideScoreDisplay();
                        gameOver.ShowResults(level.Score);
                        state = State.GameOver;
                    }
                    break;
                case State.GameOver:
                    gameOver.HandleInput();
                    break;
                case State.Shop:
                    store.HandleInput();
                    break;
                case State.Stats:
                    stats.HandleInput();
                    break;
            }

            foreach (Keys key in new List<Keys>(downLastFrame.Keys))
                downLastFrame[key] = isDown(key);

            base.Update();
        }

        public override void Draw()
        {
            SpriteManager.Draw();
            base.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            SpriteManager?.Dispose();
            base.Dispose(disposing);
        }
    }
}
