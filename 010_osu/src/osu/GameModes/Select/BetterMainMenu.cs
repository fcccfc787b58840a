/*
 * Builds a minimal Play/Exit menu out of sprites on a black backdrop, and Draw renders them all
 * through one sprite manager each frame. Construction may first pick a random song and adds an
 * invisible back button. Initialize subscribes to the static keyboard event and Dispose removes
 * that subscription, so a disposed menu stops receiving keys. Play picks a random beatmap and
 * switches straight to gameplay.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.GameModes.Menus;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Helpers;
using osu.Online;
using osu.Online.Social;
using osu.Input.Handlers;

namespace osu.GameModes.Select
{
    class BetterMainMenu : DrawableGameComponent
    {
        SpriteManager spriteManager;
        BackButton backButton;

        public BetterMainMenu(Game game)
            : base(game)
        {
            spriteManager = new SpriteManager(true);

            // A new random song is chosen when the flag asks for it, or in daily-challenge mode
            // when there is no current beatmap, its folder path is empty, or its files are not
            // present.
            if (MusicControl.chooseNewSongOnLoadOfSomething || ((BeatmapManager.Current == null || string.IsNullOrEmpty(BeatmapManager.Current.ContainingFolderAbsolute) || !BeatmapManager.Current.BeatmapPresent) && GameBase.Mode == OsuModes.DailyChallenge))
            {
                MusicControl.ChooseRandomSong(true);
            }

            pSprite black = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.001f, true, Color.Black)
            {
                CurrentAlpha = 1,
                UseVectorScale = true,
                VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                CurrentScale = 1.6f
            };
            spriteManager.Add(black);


            pButton playButton = new pButton("play", new Vector2(0, 20), new Vector2(GameBase.WindowWidthScaled, 100), 1, Color.Green,
                (s, e) => Start());
            spriteManager.Add(playButton.SpriteCollection);

            pButton exitButton = new pButton("exit", new Vector2(0, 370), new Vector2(GameBase.WindowWidthScaled, 100), 1, Color.Red,
                (s, e) => Exit());
            spriteManager.Add(exitButton.SpriteCollection);

            // The back button is added but made fully transparent below. It stays reachable
            // through Escape, which calls its Click to return to the main menu.
            backButton = new BackButton(delegate
                                        {
                                            GameBase.ChangeMode(OsuModes.Menu);
                                        }, true, false, false);
            spriteManager.Add(backButton.SpriteCollection);

            foreach (pSprite p in backButton.SpriteCollection)
                p.CurrentAlpha = 0;
        }

        public override void Initialize()
        {
            base.Initialize();

            GameBase.LoadComplete();

            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;
        }

        private void Start()
        {
            // With an empty beatmap list, Play does nothing.
            if (BeatmapManager.Beatmaps.Count > 0)
            {
                Beatmap b = BeatmapManager.Beatmaps[RNG.Next(0, BeatmapManager.Beatmaps.Count)];

                // Re-picks while the candidate shares the current map's sort title or has no
                // audio. The counter is tested before it is incremented, so the seventh re-pick
                // breaks out and is kept even if it still fails the test. With no current beatmap,
                // the first pick is used as is.
                int retries = 0;
                if (BeatmapManager.Current != null)
                    while (b.SortTitle == BeatmapManager.Current.SortTitle || !b.AudioPresent)
                    {
                        b = BeatmapManager.Beatmaps[RNG.Next(0, BeatmapManager.Beatmaps.Count)];
                        if (retries++ > 5) break; //dont get caught in a loop if there *are* no other maps with audio.
                    }

                BeatmapManager.Current = b;

                GameBase.ChangeModeInstant(OsuModes.Play);
            }
        }

        private void Exit()
        {
            GameBase.BeginExit(ChatEngine.IsVisible);
        }
        
        public override void Update()
        {
            base.Update();
        }

        public override void Draw()
        {
            spriteManager.Draw();
            base.Draw();
        }

        /// <summary>
        /// Returns true only for the two keys it acts on, Escape and F5, and false for every other
        /// key.
        /// </summary>
        bool GameBase_OnKeyPressed(object sender, Microsoft.Xna.Framework.Input.Keys k)
        {
            switch (k)
            {
                case Microsoft.Xna.Framework.Input.Keys.Escape:
                    backButton.Click();
                    return true;
                case Microsoft.Xna.Framework.Input.Keys.F5:
                    BeatmapImport.ForceRun(true);
                    return true;
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            spriteManager.Dispose();
            // Unsubscribing matters: otherwise the static event keeps a reference to this menu and
            // keeps routing Escape and F5 to it after disposal.
            KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;

            backButton.Dispose();

            base.Dispose(disposing);
        }
    }
}
