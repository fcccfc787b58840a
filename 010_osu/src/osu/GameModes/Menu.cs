/*
 * The game's main menu screen, which also runs a small music player that previews random beatmaps.
 * Initialize builds the menu sprites, the five player buttons and the tip text, and hooks the
 * keyboard handlers. Dispose unhooks them and restores the music volume. Draw moves started from 0
 * to 1, and the next Update then picks the first song, so audio starts only after a frame has been
 * drawn. Draw also pulses the logo and spawns stars in time with the beat. ChooseRandomSong,
 * p_prev and p_next share two stacks of beatmap checksums that give back and forward navigation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Input;
using osu.Input.Handlers;
using osu.Graphics.Sprites;
using osu.GameplayElements.Beatmaps;
using osu.Online;
using osu.Configuration;
using osu.Online.Social;
using osu.Graphics.UserInterface;
using osu.Localisation;

namespace osu.GameModes
{
    internal partial class Menu : DrawableGameComponent
    {
        /// <summary>
        /// Static, so it outlives a single Menu: once the first fade-in completes, later menus
        /// never open the login prompt on their own.
        /// </summary>
        internal static bool firstLoad = true;

        /// <summary>
        /// Music volume captured in Initialize; the Up and Down keys change the live value, and
        /// Dispose writes this back, so volume changes made in the menu are dropped on leaving it.
        /// </summary>
        int initialAudioVolume;

        pSprite s_Edit;
        pSprite s_Exit;
        internal static pSprite s_MenuBackground;
        pSprite s_Options;
        /// <summary>
        /// Clickable logo; its beat pulse and hover scaling are set every frame in Draw, not by
        /// HoverEffect.
        /// </summary>
        pSprite s_Osu;
        /// <summary>
        /// Second copy of the logo texture, recoloured each frame in Draw as black with a fading
        /// alpha and a slightly larger scale.
        /// </summary>
        pSprite s_Osu2;
        pSprite s_Play;

        readonly GameBase main;

        SpriteManager spriteManager;

        /// <summary>
        /// 0 before the first Draw, 1 after it, 2 once Update has chosen the first song.
        /// </summary>
        int started;
        /// <summary>
        /// The four text buttons that fadeButtons slides away; the logo is not in this list.
        /// </summary>
        List<pSprite> buttons;

        /// <summary>
        /// Set when the user stops or pauses; while true, Update does not advance to a new song
        /// when audio is stopped.
        /// </summary>
        private bool manualPause;

        ContentManager content;

        Color pink = new Color(255, 173, 188);

        pSprite avatar;

        pSprite generalText;

        pSprite loginText;

        internal Menu(Game game)
            : base(game)
        {
            main = (GameBase)game;

            // Textures loaded through this manager come from embedded resources and are unloaded
            // in Dispose along with the menu.
            content = new ResourceContentManager(GameBase.Instance.Services, osu.Resource1.ResourceManager); //define content as the content manager.
        }

        /// <summary>
        /// Checksums for back/forward navigation: p_prev moves the current beatmap onto playFuture,
        /// p_next moves it onto playHistory, and a forced random pick also pushes onto playHistory
        /// without clearing playFuture.
        /// </summary>
        Stack<string> playFuture = new Stack<string>();
        Stack<string> playHistory = new Stack<string>();

        /// <summary>
        /// Returns the tip at the stored index and stores the next index, wrapping, so each call
        /// shows the following tip; with 3 tips and a stored 2, tip 2 is returned and 0 is stored.
        /// </summary>
        string GetTip()
        {
            int tip = ConfigManager.sMenuTip;

            ConfigManager.sMenuTip = (tip + 1) % osu.Constants.General.MenuTips.Length;

            return osu.Constants.General.MenuTips[tip];
        }
        /// <summary>
        /// Opens the web page only while no update is flagged as available.
        /// </summary>
        static void copyright_OnClick(object sender, EventArgs e)
        {
            if (!GameBase.UpdateAvailable)
                System.Diagnostics.Process.Start(@"http://game.example/");
        }

        /// <summary>
        /// base.Initialize runs first; the handlers attached here are detached in Dispose, and the
        /// fade-in handler removes itself.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            initialAudioVolume = AudioEngine.VolumeMusicRaw;

            KeyboardHandler.OnKeyPressed += Game1_OnKeyPressed;
            KeyboardHandler.OnKeyRepeat += GameBase_OnKeyRepeat;

            spriteManager = new SpriteManager();

            buttons = new List<pSprite>();

            // Circular hit area of radius 300 around the centre; a click starts play just like the
            // Play button.
            s_Osu = new pSprite(content.Load<Texture2D>(@"menu-osu"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(180, 200), 0.94f, true, Color.White);
            s_Osu.OnClick += s_Play_OnClick;
            s_Osu.HoverEffect = new Transformation();
            s_Osu.Circular = true;
            s_Osu.Radius = 300;
            s_Osu.IsClickable = true;
            spriteManager.Add(s_Osu);

            s_Play = new pSprite(content.Load<Texture2D>(@"menu-button-play"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                new Vector2(100, 75), 0.8f, true, Color.White);
            s_Play.IsClickable = true;
            // Hover slides the button 20 px right over 200 ms with an In easing while tinting it
            // from white to pink; each button gets a fresh Transformation built from its own
            // position.
            Transformation st = new Transformation(s_Play.CurrentPosition, s_Play.CurrentPosition + new Vector2(20, 0), 0, 200);
            st.Easing = EasingTypes.In;
            st.Type |= TransformationType.Colour;
            st.StartColour = Color.White;
            st.EndColour = pink;
            s_Play.HoverEffect = st;
            s_Play.OnClick += s_Play_OnClick;
            spriteManager.Add(s_Play);
            buttons.Add(s_Play);

            s_Edit = new pSprite(content.Load<Texture2D>(@"menu-button-edit"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                new Vector2(120, 140), 0.8f, true, Color.White);
            s_Edit.IsClickable = true;
            st = new Transformation(s_Edit.CurrentPosition, s_Edit.CurrentPosition + new Vector2(20, 0), 0, 200);
            st.Easing = EasingTypes.In;
            st.Type |= TransformationType.Colour;
            st.StartColour = Color.White;
            st.EndColour = pink;
            s_Edit.HoverEffect = st;
            s_Edit.OnClick += s_Edit_OnClick;
            spriteManager.Add(s_Edit);
            buttons.Add(s_Edit);

            s_Options = new pSprite(content.Load<Texture2D>(@"menu-button-options"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                new Vector2(110, 205), 0.8f, true, Color.White);
            s_Options.IsClickable = true;
            st = new Transformation(s_Options.CurrentPosition, s_Options.CurrentPosition + new Vector2(20, 0), 0, 200);
            st.Easing = EasingTypes.In;
            st.Type |= TransformationType.Colour;
            st.StartColour = Color.White;
            st.EndColour = pink;
            s_Options.HoverEffect = st;
            s_Options.OnClick += s_Options_OnClick;
            spriteManager.Add(s_Options);
            buttons.Add(s_Options);

            s_Exit = new pSprite(content.Load<Texture2D>(@"menu-button-exit"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                new Vector2(90, 270), 0.8f, true, Color.White);
            s_Exit.IsClickable = true;
            st = new Transformation(s_Exit.CurrentPosition, s_Exit.CurrentPosition + new Vector2(20, 0), 0, 200);
            st.Easing = EasingTypes.In;
            st.Type |= TransformationType.Colour;
            st.StartColour = Color.White;
            st.EndColour = pink;
            s_Exit.HoverEffect = st;
            s_Exit.OnClick += s_Exit_OnClick;
            spriteManager.Add(s_Exit);
            buttons.Add(s_Exit);

            s_Osu2 = new pSprite(content.Load<Texture2D>(@"menu-osu"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(180, 200), 0.95f, true, Color.White);

            s_MenuBackground = new pSprite(content.Load<Texture2D>(@"menu-background"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(320, 240), 0f, true, Color.White);

            spriteManager.Add(s_MenuBackground);
            // Raised only after s_MenuBackground is reassigned, so handlers see the new sprite.
            BackgroundChanged?.Invoke(this, EventArgs.Empty);

            pSprite copyright = new pSprite(content.Load<Texture2D>(@"menu-copyright"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                new Vector2(225, 460), 0.1f, true, Color.White);
            copyright.IsClickable = true;
            copyright.HoverEffect = new Transformation(Color.White, Color.LightSteelBlue, 0, 40);
            copyright.OnClick += copyright_OnClick;
            spriteManager.Add(copyright);

            spriteManager.Add(s_Osu2);

            generalText = new pText(string.Empty, 14, new Vector2(240, 0), Vector2.Zero, 0.95f, true, Color.White, true);
            spriteManager.Add(generalText);
            // Fills generalText right away so it is never drawn empty.
            UpdateGeneral();

            loginText = new pText(string.Empty, 14, new Vector2(64, 0), Vector2.Zero, 0.95f, true, Color.White, true);
            spriteManager.Add(loginText);
            loginText.OnClick += loginText_OnClick;
            loginText.IsClickable = true;

            // Shared by all five player buttons: hover scales 1.0 to 1.4 and click 1.1 to 1.4,
            // each over 100 ms.
            Transformation tb = new Transformation(TransformationType.Scale, 1.0f, 1.4f, 0, 100);
            tb.Easing = EasingTypes.In;
            Transformation cl = new Transformation(TransformationType.Scale, 1.1f, 1.4f, 0, 100);
            cl.Easing = EasingTypes.In;

            // The player buttons are tagged "b" and go into ChatEngine.spriteManager, not the
            // menu's own manager; ChooseRandomSong finds them by that tag. The previous button
            // reuses the fast-forward texture turned by π.
            pSprite b = new pSprite(content.Load<Texture2D>(@"editor-button-ff"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(540, 15), 0.9f, true, Color.White, "b");
            b.IsClickable = true;
            b.ClickEffect = cl;
            b.HoverEffect = tb;
            b.CatchUniversal = true;
            b.CurrentRotation = (float)Math.PI;
            b.OnClick += p_prev;
            ChatEngine.spriteManager.Add(b);

            b = new pSprite(content.Load<Texture2D>(@"editor-button-play"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(560, 15), 0.9f, true, Color.White, "b");
            b.IsClickable = true;
            b.ClickEffect = cl;
            b.HoverEffect = tb;
            b.CatchUniversal = true;
            b.OnClick += p_play;
            ChatEngine.spriteManager.Add(b);

            b = new pSprite(content.Load<Texture2D>(@"editor-button-pause"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                            new Vector2(580, 15), 0.9f, true, Color.White, "b");
            b.IsClickable = true;
            b.ClickEffect = cl;
            b.HoverEffect = tb;
            b.CatchUniversal = true;
            b.OnClick += p_pause;
            ChatEngine.spriteManager.Add(b);

            b = new pSprite(content.Load<Texture2D>(@"editor-button-stop"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                            new Vector2(600, 15), 0.9f, true, Color.White, "b");
            b.IsClickable = true;
            b.ClickEffect = cl;
            b.HoverEffect = tb;
            b.CatchUniversal = true;
            b.OnClick += p_stop;
            ChatEngine.spriteManager.Add(b);

            b = new pSprite(content.Load<Texture2D>(@"editor-button-ff"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                            new Vector2(620, 15), 0.9f, true, Color.White, "b");
            b.IsClickable = true;
            b.ClickEffect = cl;
            b.HoverEffect = tb;
            b.CatchUniversal = true;
            b.OnClick += p_next;
            ChatEngine.spriteManager.Add(b);

            // Starts at y 480, the bottom edge of the 640x480 field, then rises to y 360 over 1 s
            // while fading in, and fades out between 12 and 12.5 s after load.
            pText tipText = new pText(GetTip(), 18, new Vector2(0, 480), new Vector2(640, 80), 1f, false, Color.White, false);
            
            tipText.BackgroundColour = new Color(0, 0, 0, 180);
            tipText.TextAlignment = Zallevan.Engine.Graphics.Font.TextAlignment.Centre;

            tipText.MoveTo(new Vector2(0, 360), 1000, EasingTypes.In);
            // Fade times are absolute GameBase.Time values, so they count from when Initialize
            // ran.
            tipText.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, GameBase.Time, GameBase.Time + 1000));
            tipText.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, GameBase.Time + 12000, GameBase.Time + 12500));
            spriteManager.Add(tipText);

            GameBase.User.PopulateSprites(new Vector2(0, 0), true);
            GameBase.User.Sprites[0].Depth = 0.8f;

            spriteManager.AddRange(GameBase.User.Sprites);
            GameBase.User.Refresh();

            // Subscribed before LoadComplete so the handler is in place for the fade-in that
            // follows.
            GameBase.FadeInComplete += GameBase_FadeInComplete;
            GameBase.LoadComplete();
        }

        /// <summary>
        /// The menu's background, for screens that show it behind themselves.
        /// </summary>
        internal static pSprite LoadMenuBackground()
        {
            // Loaded through GameBase.content rather than the menu's own manager, so the texture
            // is not unloaded by this menu's Dispose.
            return new pSprite(GameBase.content.Load<Texture2D>(@"menu-background"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(320, 240), 0f, true, Color.White);
        }

        void GameBase_FadeInComplete(object sender, EventArgs e)
        {
            // On the first menu with no stored username, opens the login prompt and refreshes the
            // status text.
            if (firstLoad && ConfigManager.sUsername.Length == 0)
            {
                GameBase.ShowLogin();
                UpdateGeneral();
            }
            firstLoad = false;
            // Unsubscribes itself, so it runs once per Menu instance.
            GameBase.FadeInComplete -= GameBase_FadeInComplete;
        }

        /// <summary>
        /// With force false and a current beatmap, only reloads its audio. Otherwise picks a random
        /// beatmap, redrawing while it shares the current title or has no audio, for at most 8
        /// draws in all. The last draw is kept even if it fails, so with one beatmap it replays.
        /// The previous beatmap goes onto playHistory. It then shows a "now playing" banner and
        /// nudges the player buttons down.
        /// </summary>
        private void ChooseRandomSong(bool force, bool previewPosition)
        {
            // No beatmaps: nothing is loaded and no banner is shown.
            if (BeatmapManager.BeatmapAvailable.Count == 0)
                return;

            if (BeatmapManager.Current == null || force)
            {
                Beatmap newSong = BeatmapManager.BeatmapAvailable[GameBase.random.Next(0, BeatmapManager.BeatmapAvailable.Count)];
                int attempts = 0;
                while (BeatmapManager.Current != null && (newSong.SortTitle == BeatmapManager.Current.SortTitle || !newSong.AudioPresent))
                {
                    newSong = BeatmapManager.BeatmapAvailable[GameBase.random.Next(0, BeatmapManager.BeatmapAvailable.Count)];
                    if (attempts++ > 5)
                        break;
                }
                if (BeatmapManager.Current != null)
                   playHistory.Push(BeatmapManager.Current.BeatmapChecksum);
                BeatmapManager.Current = newSong;
            }

            AudioEngine.LoadAndPreviewMp3(BeatmapManager.Current.AudioFilename, previewPosition);

            if (BeatmapManager.Current != null)
            {
                // Removes the previous banner and its plate so repeated calls don't stack them.
                ChatEngine.spriteManager.RemoveTagged("np");
                string nowPlaying = "♪ " + BeatmapManager.Current.SortTitle;
                pText np = new pText(nowPlaying, 14, Vector2.Zero, Vector2.Zero, 0.999f, false, Color.White, false);
                np.Tag = "np";
                // The banner slides left by 90 px from x = 720 − width to x = 630 − width; for a
                // 200 px title that is 520 to 430, leaving the right edge 10 px inside the 640 px
                // field. The reversed copy slides it back out from 6 to 8 s.
                float length = np.MeasureText().X;
                Transformation intro = new Transformation();
                intro.Type = TransformationType.Movement | TransformationType.Fade;
                intro.Easing = EasingTypes.In;
                intro.StartAlpha = 0;
                intro.EndAlpha = 1;
                intro.StartPosition = new Vector2(720 - length, 0);
                intro.EndPosition = new Vector2(630 - length, 0);
                intro.Time1 = GameBase.Time;
                intro.Time2 = GameBase.Time + 1000;
                Transformation outro = intro.CloneReverse();
                outro.Time1 = GameBase.Time + 6000;
                outro.Time2 = GameBase.Time + 8000;
                np.Transformations.Add(intro);
                np.Transformations.Add(outro);
                ChatEngine.spriteManager.Add(np);

                pSprite bg = new pSprite(content.Load<Texture2D>(@"menu-button-background"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                    new Vector2(620, 0), 0.998f, false, new Color(0, 0, 0, 180), "np");
                bg.OriginPosition = new Vector2(24, 76);
                // The plate uses the same intro and outro objects as the text, so both move and
                // fade together.
                bg.Transformations.Add(intro);
                bg.Transformations.Add(outro);
                ChatEngine.spriteManager.Add(bg);
                Vector2 offset = new Vector2(0, 20);
                foreach (pSprite p in ChatEngine.spriteManager.GetTagged("b"))
                {
                    // Clearing first makes each call restart from the button's current spot.
                    // Buttons drop 20 px below StartPosition in 400 ms and return between 7.6 and
                    // 8 s, as the banner leaves.
                    p.Transformations.Clear();
                    intro = new Transformation(p.CurrentPosition, p.StartPosition + offset, GameBase.Time, GameBase.Time + 400);
                    outro = intro.CloneReverse();
                    outro.EndPosition = p.StartPosition;
                    outro.Time1 = GameBase.Time + 7600;
                    outro.Time2 = GameBase.Time + 8000;
                    p.Transformations.Add(intro);
                    p.Transformations.Add(outro);
                }
            }
        }

        private void loginText_OnClick(object sender, EventArgs e)
        {
            GameBase.ShowLogin();
            GameBase.User.Refresh();
            UpdateGeneral();
        }

        /// <summary>
        /// Text depends on whether a username is stored; it is refreshed at load and after each
        /// login prompt.
        /// </summary>
        void UpdateGeneral()
        {
            string s;
            if (ConfigManager.sUsername.Length > 0)
                s = string.Format("Beatmaps Available: {0}\nHit 'F8' open the chat console!\n'F9' to toggle extended chat mode!", BeatmapManager.BeatmapAvailable.Count);
            else
                s = string.Format("Beatmaps Available: {0}\nPlease login to enable online facilities.", BeatmapManager.BeatmapAvailable.Count);

            generalText.Text = s;
        }

        protected override void Dispose(bool disposing)
        {
            KeyboardHandler.OnKeyPressed -= Game1_OnKeyPressed;
            KeyboardHandler.OnKeyRepeat -= GameBase_OnKeyRepeat;
            AudioEngine.VolumeMusicRaw = initialAudioVolume;
            GameBase.spriteManagerOverlay.RemoveTagged("b");
            GameBase.spriteManagerOverlay.RemoveTagged("np");
            if (spriteManager != null)
                spriteManager.Dispose();
            content.Unload();
            base.Dispose(disposing);
        }

        public override void Draw(GameTime gameTime)
        {
            // Marks that a frame has been drawn; Update waits for this before choosing the first
            // song.
            if (started == 0)
                started = 1;

            // Without beat sync, the pulse follows a fixed 1000 ms cycle of game time.
            int localTime = gameTime.TotalGameTime.Milliseconds % 1000;
            int localBeatLength = 1000;

            if (BeatmapManager.Current != null && AudioEngine.beatSync && AudioEngine.Time - AudioEngine.beatOffset > 0)
            {
                // Phase within the beat, or within a half beat while the logo is hovered. With
                // beatLength 500, offset 100 and Time 1350: 1250 % 500 = 250, or 1250 % 250 = 0
                // when hovered. localBeatLength stays the full beat either way.
                localTime = (int)((AudioEngine.Time - AudioEngine.beatOffset) % (s_Osu.Hovering ? AudioEngine.beatLength / 2 : AudioEngine.beatLength));
                localBeatLength = (int)AudioEngine.beatLength;
            }

            // A star spawns in the first 50 ms of each cycle. The 2000 ms threshold while hovering
            // exceeds the 1000 ms fallback cycle, so in that case a star spawns every frame.
            if (localTime < (s_Osu.Hovering ? 2000 : 50))
            {
                // Random spot in the 640x480 field; over 1 s the star grows from 1 to 2, fades out
                // and turns between two random angles in [-2, 2).
                pSprite star = new pSprite(content.Load<Texture2D>("star2"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(GameBase.random.Next(0, 640), GameBase.random.Next(0, 480)), 0.2f, false, Color.White);
                star.CurrentScale = 0.8f;
                Transformation t = new Transformation(TransformationType.Scale, 1, 2, GameBase.Time, GameBase.Time + 1000);
                t.Type |= TransformationType.Fade | TransformationType.Rotation;
                t.StartAlpha = 1;
                t.EndAlpha = 0;
                t.StartRotation = (float)(GameBase.random.NextDouble() * 4 - 2);
                t.EndRotation = (float)(GameBase.random.NextDouble() * 4 - 2);
                t.Easing = EasingTypes.In;
                star.Transformations.Add(t);
                spriteManager.Add(star);
            }

            // Across each beat the logo eases from 1.05 to 1 (1.15 to 1.10 when hovered), while
            // the shadow copy fades from 70% alpha to 0 and grows slightly.
            s_Osu.CurrentScale = SpriteManager.easeInVal(localTime, s_Osu.Hovering ? 1.15f : 1.05f, s_Osu.Hovering ? 1.10f : 1f, localBeatLength);
            s_Osu2.CurrentColour = new Color(0, 0, 0, (byte)(255 * SpriteManager.easeInVal(localTime, 0.7f, 0f, localBeatLength)));
            s_Osu2.CurrentScale = SpriteManager.easeInVal(localTime, s_Osu.Hovering ? 1.15f : 1.05f, s_Osu.Hovering ? 1.20f : 1.10f, localBeatLength);

            spriteManager.Draw();
            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            if (started == 1)
            {
                // First update after the first draw loads the current or a random song with
                // previewPosition set.
                ChooseRandomSong(false, true);
                started = 2;
            }

            // Auto-advance: once audio has stopped, the user has not stopped or paused it, and no
            // fade is running, a new random song is forced.
            if (AudioEngine.AudioState == AudioEngine.AudioStates.Stopped && !manualPause && BeatmapManager.BeatmapAvailable.Count > 0 && GameBase.FadeState == FadeStates.Idle)
                ChooseRandomSong(true, false);

            base.Update(gameTime);
        }

        private void s_Play_OnClick(object sender, EventArgs e)
        {
            // Play, Edit and Options share one sequence: set continuePlayback, play the hit
            // sample, change mode, then fade the other buttons. Key shortcuts call them with a
            // null sender.
            AudioEngine.continuePlayback = true;

            AudioEngine.PlaySample(AudioEngine.s_MenuHit);

            main.ChangeMode(GameStates.SelectPlay);

            fadeButtons(sender);
        }

        /// <summary>
        /// Buttons other than the sender slide 50 px left and fade out in 100 ms. A null sender or
        /// the logo matches no button, so all four go.
        /// </summary>
        void fadeButtons(object sender)
        {
            foreach (pSprite p in buttons)
                if (p != sender)
                {
                    p.MoveToRelative(new Vector2(-50, 0), 100);
                    p.FadeOut(100);
                }
        }

        void s_Edit_OnClick(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;

            AudioEngine.PlaySample(AudioEngine.s_MenuHit);

            main.ChangeMode(GameStates.SelectEdit);

            fadeButtons(sender);
        }

        void s_Options_OnClick(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;

            AudioEngine.PlaySample(AudioEngine.s_MenuHit);

            main.ChangeMode(GameStates.Options);

            fadeButtons(sender);
        }

        void s_Exit_OnClick(object sender, EventArgs e)
        {
            // Unlike the other buttons, Exit does not set continuePlayback, and the buttons fade
            // even when a confirm dialog opens instead of quitting.
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);

            quit();

            fadeButtons(sender);
        }

        /// <summary>
        /// Non-null while the confirm dialog is open, so a second quit closes it rather than
        /// opening another.
        /// </summary>
        private pDialog confirmExit;

        /// <summary>
        /// Quits; while sConfirmExit is set, a dialog asks first, and the key that asked closes it again.
        /// </summary>
        private void quit()
        {
            if (!ConfigManager.sConfirmExit)
            {
                main.ChangeMode(GameStates.Quit);
                return;
            }

            if (confirmExit != null)
            {
                confirmExit.Close();
                return;
            }

            confirmExit = new pDialog(LocalisationManager.GetString(OsuString.Options_Input_ConfirmExit), true);
            confirmExit.AddOption(LocalisationManager.GetString(OsuString.General_Confirm), Color.YellowGreen, delegate { main.ChangeMode(GameStates.Quit); });
            // Cancel has no action; closing the dialog is enough.
            confirmExit.AddOption(LocalisationManager.GetString(OsuString.General_Cancel), Color.OrangeRed, null);
            // cleared after this key press, which the dialog may have closed before the menu saw it
            confirmExit.Closed += delegate { GameBase.Scheduler.Add(() => confirmExit = null, true); };
            GameBase.ShowDialog(confirmExit);
        }

        /// <summary>
        /// Up and Down change music volume in steps of 5, clamped to 0..100 (98 + 5 gives 100);
        /// Left and Right act as previous and next. Returns false for every key.
        /// </summary>
        private bool GameBase_OnKeyRepeat(object sender, Keys k, bool first)
        {
            switch (k)
            {
                case Keys.Down:
                    AudioEngine.VolumeMusicRaw = Math.Max(0, AudioEngine.VolumeMusicRaw - 5);
                    AudioEngine.SetVolumeMusic(AudioEngine.VolumeMusicRaw);
                    break;
                case Keys.Up:
                    AudioEngine.VolumeMusicRaw = Math.Min(100, AudioEngine.VolumeMusicRaw + 5);
                    AudioEngine.SetVolumeMusic(AudioEngine.VolumeMusicRaw);
                    break;
                case Keys.Left:
                    p_prev(null, null);
                    break;
                case Keys.Right:
                    p_next(null, null);
                    break;
            }
            return false;
        }

        private void p_next(object sender, EventArgs e)
        {
            // With forward history, the current beatmap goes onto playHistory and the popped one
            // becomes current; ChooseRandomSong without force then just plays its audio. Otherwise
            // a forced random pick is made, which pushes onto playHistory itself.
            if (playFuture.Count > 0)
            {
                playHistory.Push(BeatmapManager.Current.BeatmapChecksum);
                BeatmapManager.Current = BeatmapManager.GetBeatmapByChecksum(playFuture.Pop());
                ChooseRandomSong(false, false);
            }
            else
                ChooseRandomSong(true, false);
            manualPause = false;
        }

        private void p_stop(object sender, EventArgs e)
        {
            AudioEngine.Stop();
            // Keeps Update from auto-advancing while stopped.
            manualPause = true;
        }

        private void p_pause(object sender, EventArgs e)
        {
            // manualPause takes whatever AudioEngine.Pause returns.
            manualPause = AudioEngine.Pause();
        }

        private void p_play(object sender, EventArgs e)
        {
            // If paused, calls Pause again to resume; otherwise reloads the current beatmap's
            // audio without the preview position.
            if (AudioEngine.Paused)
                AudioEngine.Pause();
            else
                ChooseRandomSong(false, false);
            manualPause = false;
        }

        private void p_prev(object sender, EventArgs e)
        {
            // With history, the current beatmap goes onto playFuture so next can return to it;
            // without history the current song is reloaded.
            if (playHistory.Count > 0)
            {
                playFuture.Push(BeatmapManager.Current.BeatmapChecksum);
                BeatmapManager.Current = BeatmapManager.GetBeatmapByChecksum(playHistory.Pop());
            }

            ChooseRandomSong(false, false);
            manualPause = false;
        }

        private bool Game1_OnKeyPressed(object sender, Keys k)
        {
            // P, E and O act like their buttons with a null sender, and R forces a random song. Q
            // and Escape quit or close the confirm dialog and return true; every other key returns
            // false.
            switch (k)
            {
                case Keys.P:
                    s_Play_OnClick(null, null);
                    break;
                case Keys.E:
                    s_Edit_OnClick(null, null);
                    break;
                case Keys.R:
                    ChooseRandomSong(true, false);
                    break;
                case Keys.O:
                    s_Options_OnClick(null, null);
                    break;
                case Keys.Q:
                case Keys.Escape:
                    quit();
                    return true;

            }
            return false;
        }
    }
}
