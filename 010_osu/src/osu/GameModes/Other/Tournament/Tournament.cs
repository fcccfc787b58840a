/*
 * Runs a spectator screen for team matches. Initialize gates entry on a one-time warning, saved
 * credentials, a server connection and BAT or Admin permission, then builds the sprites, client
 * manager and lobby. The State property is the hub: each change resets AccumulatedStateTime and
 * raises StateChanged, which stateChanged uses to clear scores or award a win. updateBeatmap
 * follows the watched match's mods and beatmap checksum to set playback rate, song title and the
 * loaded beatmap. updateChatVisibility swaps the chat and team scores by state, and the control
 * panel edits the title banner and the best-of count.
 */
using System;
using System.IO;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


using osu.Graphics.Sprites;
using osu_common;
using osu.Graphics.UserInterface;
using osu_common.Helpers;
using osu.Configuration;
using osu.Graphics.Skinning;
using osu.Audio;
using osu.GameplayElements.Beatmaps;
using osu.Input;
using osu.GameModes.Menus;
using osu.GameModes.Select;
using osu.Helpers;
using osu.Online;
using osu_common.Bancho.Requests;
using System.Windows.Forms;
using osu.Graphics.Renderers;
using osu.Graphics;
using osu_common.Libraries.NetLib;
using osu.GameModes.Other.Tournament.Components;
using osu.Constants;
using osu.Localisation;
using OsuMods = osu_common.Mods;
using pGameMode = Microsoft.Xna.Framework.DrawableGameComponent;
using Fields = osu.Graphics.Sprites.FieldTypes;
using Origins = osu.Graphics.Sprites.OriginTypes;

namespace osu.GameModes.Other.Tournament
{
    /// <summary>
    /// Game mode whose sprites all live in one SpriteManager and which shares
    /// TournamentClientManager, TournamentLobby and ChatManager instances that each receive this
    /// object.
    /// </summary>
    internal sealed partial class Tournament : pGameMode
    {
        /// <summary>
        /// Static and created when the type is first used, reading its path from CONFIG_FILENAME,
        /// so it exists before any Tournament instance is built.
        /// </summary>
        internal static pConfigManager Config = new pConfigManager(CONFIG_FILENAME, false, true);

        internal static string CONFIG_FILENAME
        {
            get
            {
                return Path.Combine(OsuMain.UserPath, "tournament.ini");
            }
        }

        internal static String SkinDirectory
        {
            get
            {
                return @"Tournament";
            }
        }

        internal static String IconsDirectory
        {
            get
            {
                return Path.Combine(SkinDirectory, @"Icons");
            }
        }

        /// <summary>
        /// Static, so it is shared across instances; it is reset to 0 by every real state change
        /// and compared against rankingChatDelay while in Ranking.
        /// </summary>
        internal static double AccumulatedStateTime;
        private TourneyState state;

        /// <summary>
        /// Setting the current value again does nothing: the timer is not reset and StateChanged
        /// does not fire, so handlers run only on real transitions.
        /// </summary>
        internal TourneyState State
        {
            get
            {
                return state;
            }
            set
            {
                if (state == value) return;

                state = value;

                AccumulatedStateTime = 0;

                if (StateChanged != null)
                    StateChanged();
            }
        }

        private int bufferTotal, bufferDanger, bufferTimeout;

        private int rankingChatDelay;

        internal osu_common.Helpers.VoidDelegate StateChanged;

        internal Vector2 ControlPanelLocation;

        SpriteManager spriteManager = new SpriteManager(true);
        BackgroundManager backgroundManager;

        internal Components.ChatManager ChatManager;

        internal pTextBox headerTb, bestofTb;

        internal Team Team1, Team2;
        pText currentSong;
        pTextAwesome playingIcon;

        TournamentClientManager clients;
        internal TournamentLobby Lobby;

        pSprite annotationBg;
        pText annotationText;
        /// <summary>
        /// Width of the banner text as first measured; the banner background is scaled by current
        /// width divided by this value.
        /// </summary>
        float annotationTextRatio;

        /// <summary>
        /// Set while a beatmap download is in progress so that repeated updateBeatmap calls do not
        /// start a second pickup for the same checksum.
        /// </summary>
        bool pickingUp;

        bool waitForBuffer;
        double waitStartTime;

        private bool _annotationVisible;

        /// <summary>
        /// Both fades start from the sprite's current alpha, so toggling mid-fade continues
        /// smoothly instead of jumping; the background only ever reaches 0.5 alpha.
        /// </summary>
        private bool annotationVisible
        {
            get
            {
                return _annotationVisible;
            }
            set
            {
                if (_annotationVisible == value) return;

                _annotationVisible = value;

                if (!annotationVisible)
                {
                    annotationBg.Transformations.Clear();
                    annotationBg.Transformations.Add(new Transformation(TransformationType.Fade, annotationBg.Alpha, 0, GameBase.Time, GameBase.Time + 500));
                    annotationText.FadeOut(500);
                }
                else
                {
                    annotationBg.Transformations.Clear();
                    annotationBg.Transformations.Add(new Transformation(TransformationType.Fade, annotationBg.Alpha, 0.5f, GameBase.Time, GameBase.Time + 500));
                    annotationText.FadeIn(500);
                }

                // The banner and the team displays are mutually exclusive: showing the title hides
                // both teams.
                Team1.Visible = Team2.Visible = !annotationVisible;
            }
        }

        public Tournament(GameBase game)
            : base(game)
        {
        }

        /// <summary>
        /// Client processes are killed only when the whole game is exiting; leaving this mode for
        /// another one keeps them running.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (GameBase.Mode == OsuModes.Exit)
                clients.Kill();

            spriteManager.Dispose();

            base.Dispose(disposing);
        }

        public override void Initialize()
        {
            // The warning appears only while the marker file is absent, and the file is written
            // right after, so later launches skip it; Cancel ends the process at once.
            if (!File.Exists(Path.Combine(OsuMain.UserPath, "tournament.mode")))
            {
                if (TopMostMessageBox.Show("Using the tournament client enables special (very limiting) rules for security. Please make sure you understand what you are doing! If unsure, please do not proceed.", "Tournament Mode", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.Cancel)
                    OsuMain.ExitImmediately();
            }

            File.WriteAllBytes(Path.Combine(OsuMain.UserPath, "tournament.mode"), new byte[] { });

            BeatmapManager.Initialize();

            // Requires both username and password to be saved; either one missing ends the
            // process.
            if (!ConfigManager.sSaveUsername || !ConfigManager.sSavePassword)
            {
                TopMostMessageBox.Show(LocalisationManager.GetString(OsuString.Tournament_MessageRememberCredentials));
                OsuMain.ExitImmediately();
                return;
            }

            // Polls every 50 ms with the timer cut before each sleep, so from 10000 the loop
            // sleeps at most 199 times, about 9.95 seconds.
            int timer = 10000;
            while (!BanchoClient.Connected && (timer -= 50) > 0)
                Thread.Sleep(50);

            if (!BanchoClient.Connected)
            {
                BanchoClient.DisconnectImmediately();
                TopMostMessageBox.Show(LocalisationManager.GetString(OsuString.Tournament_ClientCouldNotConnect));
                OsuMain.ExitImmediately();
                return;
            }

            timer = 10000;
            // If permissions never arrive within the wait, the check below still runs on whatever
            // value Permission holds.
            while (!BanchoClient.PermissionsReceivedOnce && (timer -= 50) > 0)
                Thread.Sleep(50);

            // Continues only when the account has BAT or Admin permission; otherwise it
            // disconnects, shows the message and exits.
            if ((BanchoClient.Permission & (Permissions.BAT | Permissions.Admin)) == 0)
            {
                BanchoClient.DisconnectImmediately();
                TopMostMessageBox.Show("Please use a normal account when spectating matches!");
                OsuMain.ExitImmediately();
                return;
            }

            initializeSprites();

            // Sprites must exist first, since the client manager and lobby draw into the same
            // spriteManager.
            clients = new TournamentClientManager(this, spriteManager);
            Lobby = new TournamentLobby(this, spriteManager, 1.01f);

            base.Initialize();

            // Subscribing before the first assignment lets any state change from here on reach
            // stateChanged.
            StateChanged += stateChanged;

            State = TourneyState.Idle;
        }

        public override void Draw()
        {
            base.Draw();

            spriteManager.Draw();

            Lobby.Draw();

            ChatManager.Draw();
        }

        /// <summary>
        /// Resets the clients, then renames both teams and clears their per-match data.
        /// </summary>
        internal void SetMatch(string team1, string team2)
        {
            clients.Reset();

            Team1.SetName(team1);
            Team2.SetName(team2);

            Team1.Reset();
            Team2.Reset();
        }

        void initializeSprites()
        {
            SkinManager.CreateUserSkin();

            GameBase.TransitionManager.ClearBackground(false, true);

            ControlPanelLocation = new Vector2(GameBase.WindowManager.WidthScaled - 200, 380);

            // Layout vectors below are divided by this factor, so they are given in a space scaled
            // by ClientScale and the window ratio.
            float rat = TournamentLayout.ClientScale * GameBase.WindowManager.Ratio;
            backgroundManager = new BackgroundManager(this, spriteManager, 0.1f);

            ChatManager = new ChatManager(this, spriteManager, 1.005f);

            // Semi-transparent black strip across the working width, down to the top of the first
            // client position, behind the header.
            spriteManager.Add(new pSprite(GameBase.WhitePixel, Vector2.Zero, 1.005f, true, new Color(0, 0, 0, 127)) { Field = Fields.TopLeft, VectorScale = new Vector2(TournamentLayout.WorkingSpace.X, TournamentLayout.ClientPositions[0].Y) });

            spriteManager.Add(currentSong = new pText(string.Empty, 10, new Vector2(0, 143) / rat, 1.01f, true, Color.White) { FontFace = General.FONT_FACE_VENERA_MEDIUM, Field = Fields.TopCentre, Origin = Origins.Centre, TextShadow = false });
            spriteManager.Add(playingIcon = new pTextAwesome(FontAwesome.play_circle, 10, new Vector2(0, 143) / rat) { Depth = 1.01f, Field = Fields.TopCentre, Origin = Origins.CentreRight, Alpha = 0, TextShadow = false });

            Team1 = new Team(spriteManager, new Vector2(912, 86) / rat, FlowDirection.LeftToRight);
            Team2 = new Team(spriteManager, new Vector2(1008, 86) / rat, FlowDirection.RightToLeft);
            updateTeamNameWidths();

            spriteManager.Add(annotationBg = new pSprite(TextureManager.Load(@"ranking-panel", SkinSource.Osu), Origins.Centre, new Vector2(0, 78) / rat, 1.020f, true, Color.White) { Field = Fields.TopCentre, Alpha = 0 });
            spriteManager.Add(annotationText = new pText(@"tournament-annotation", 20, new Vector2(0, 78) / rat, 1.021f, true, Color.White) { Field = Fields.TopCentre, Origin = Origins.Centre, FontFace = @"Singapore", Alpha = 0, TextItalic = true, TextShadow = false });
            // Measured once from the placeholder text; the headerTb handler scales against this
            // baseline.
            annotationTextRatio = annotationText.MeasureText().X;

            Vector2 cp = ControlPanelLocation;

            spriteManager.Add(new pButton(@"Play Sounds", new Vector2(cp.X, cp.Y), new Vector2(80, 15), 1.01f, Color.YellowGreen, delegate { AudioEngine.Play(); }, true, false, null, true) { SoundsEnabled = false }.SpriteCollection);
            spriteManager.Add(new pText(LocalisationManager.GetString(OsuString.Tournament_AnnotationText), 7.5f, new Vector2(cp.X + 95, cp.Y), 1.01f, true, Color.White));
            spriteManager.Add((headerTb = new pTextBox(@"tournament-annotation", 7.5f, new Vector2(cp.X + 95, cp.Y + 7.5f), 52, 1.01f, false)).SpriteCollection);
            // Each edit copies the text into the banner, stretches its background in proportion
            // (text twice the original width gives scale 2) and narrows the team name limits to
            // match.
            headerTb.OnChange += delegate
            {
                annotationText.Text = headerTb.Box.Text;
                annotationBg.VectorScale.X = annotationText.MeasureText().X / annotationTextRatio;
                updateTeamNameWidths();
            };
            cp.Y += 16;
            // Name bounds depend on annotationVisible, so they are recomputed after every toggle.
            spriteManager.Add(new pButton(@"Show/hide title", new Vector2(cp.X, cp.Y), new Vector2(80, 15), 1.01f, Color.YellowGreen, delegate { annotationVisible = !annotationVisible; updateTeamNameWidths(); }, false, false, 10, true) { SoundsEnabled = false }.SpriteCollection);
            cp.Y += 16;
            spriteManager.Add(new pButton(@"Reset All", new Vector2(cp.X, cp.Y), new Vector2(80, 15), 1.01f, Color.Red, delegate { clients.Reset(); }, true, false, null, true) { SoundsEnabled = false }.SpriteCollection);
            spriteManager.Add(new pText(LocalisationManager.GetString(OsuString.Tournament_BestOf), 7.5f, new Vector2(cp.X + 95, cp.Y), 1.01f, true, Color.White));
            spriteManager.Add((bestofTb = new pTextBox(@"11", 7.5f, new Vector2(cp.X + 95, cp.Y + 7.5f), 52, 1.01f, false)).SpriteCollection);
            // Non-numeric input is ignored, leaving both teams at their last valid best-of value.
            bestofTb.OnChange += delegate
            {
                int res;
                if (int.TryParse(bestofTb.Box.Text, out res))
                {
                    Team1.BestOf = Team2.BestOf = res;
                }
            };
            bestofTb.Focus(false);
            cp.Y += 16;
            spriteManager.Add(new pButton(@"Exit", new Vector2(cp.X, cp.Y), new Vector2(80, 15), 1.01f, Color.Red, delegate { GameBase.BeginExit(); }, true, false, null, true) { SoundsEnabled = false }.SpriteCollection);

            // Keeps the play icon, whose origin is its centre-right, against the left edge of the
            // centred song title whenever the title texture changes.
            currentSong.OnRefreshTexture += delegate
            {
                playingIcon.Position.X = currentSong.Position.X - currentSong.MeasureText().X / 2;
            };
        }

        /// <summary>
        /// Runs only on real transitions, because the State setter filters out repeats.
        /// </summary>
        void stateChanged()
        {
            switch (State)
            {
                // Playing starts both scores at 0, while Idle sets them to null.
                case TourneyState.Playing:
                    Team1.SetScore(0, false);
                    Team2.SetScore(0, false);
                    break;
                // A win is awarded only while the title banner is hidden; equal scores award
                // nobody.
                case TourneyState.Ranking:
                    if (!annotationVisible)
                    {
                        if (Team1.CurrentScore > Team2.CurrentScore)
                            Team1.IncrementWins();
                        else if (Team2.CurrentScore > Team1.CurrentScore)
                            Team2.IncrementWins();
                    }
                    break;
                case TourneyState.Idle:
                    Team1.SetScore(null, false);
                    Team2.SetScore(null, false);
                    break;
            }

            Logger.Log(string.Format(@"Tournament now in {0} state", State), LoggingTarget.Tournament);
        }

        /// <summary>
        /// Chat and team scores are never shown together. In Ranking, chat turns on once
        /// AccumulatedStateTime reaches rankingChatDelay and nothing here turns it off.
        /// </summary>
        private void updateChatVisibility()
        {
            switch (State)
            {
                case TourneyState.Idle:
                    ChatManager.ChatVisible = Lobby.SpectatingMatch != null;
                    break;
                case TourneyState.Playing:
                    ChatManager.ChatVisible = false;
                    break;
                case TourneyState.Ranking:
                    if (AccumulatedStateTime >= rankingChatDelay)
                        ChatManager.ChatVisible = true;
                    break;
            }
            Team1.ScoreVisible = Team2.ScoreVisible = !ChatManager.ChatVisible;
        }

        /// <summary>
        /// Does nothing while an import is running or no match is being watched.
        /// </summary>
        private void updateBeatmap()
        {
            if (BeatmapImport.IsProcessing)
                return;

            if (Lobby.SpectatingMatch == null)
                return;

            // DoubleTime is checked first, so if both mod flags were set the rate would be 150.
            if ((Lobby.SpectatingMatch.activeMods & OsuMods.DoubleTime) > 0)
                AudioEngine.CurrentPlaybackRate = 150;
            else if ((Lobby.SpectatingMatch.activeMods & OsuMods.HalfTime) > 0)
                AudioEngine.CurrentPlaybackRate = 75;
            else
                AudioEngine.CurrentPlaybackRate = 100;

            // Uses the local beatmap's full title when the loaded beatmap matches the match
            // checksum, else the name reported by the match.
            if (BeatmapManager.Current?.BeatmapChecksum == Lobby.SpectatingMatch.beatmapChecksum)
                currentSong.Text = BeatmapManager.Current?.DisplayTitleFullAuto ?? string.Empty;
            else
                currentSong.Text = Lobby.SpectatingMatch?.beatmapName ?? string.Empty;

            playingIcon.Alpha = string.IsNullOrEmpty(currentSong.Text) ? 0 : 1;

            // Already loaded, so there is nothing to fetch or load.
            if (Lobby.SpectatingMatch.beatmapChecksum == BeatmapManager.Current?.BeatmapChecksum)
                return;

            if (string.IsNullOrEmpty(Lobby.SpectatingMatch.beatmapChecksum))
            {
                //probably changing mods
                pickingUp = false;
                return;
            }

            // Looks the checksum up locally; null means the beatmap must be downloaded.
            Beatmap playingBeatmap = BeatmapManager.GetBeatmapByChecksum(Lobby.SpectatingMatch.beatmapChecksum);

            if (playingBeatmap == null)
            {
                if (pickingUp) return;

                pickingUp = true;

                // When the pickup completes, the callback starts an import and clears pickingUp,
                // so a later call finds the beatmap locally and loads it.
                OsuDirect.HandlePickup(Lobby.SpectatingMatch.beatmapChecksum, delegate
                {
                    BeatmapImport.Start();
                    pickingUp = false;
                }, null);
            }
            else
            {
                // Clients are reset after every newly loaded beatmap.
                BeatmapManager.Load(playingBeatmap);
                clients.Reset();
            }
        }

        void updateTeamNameWidths()
        {
            // With the banner shown, each name may use 291 minus half the banner's scaled width
            // divided by 1.6; for a drawn width of 320 at scale 1 that is 291 - 100 = 191. Height
            // stays 16.
            Vector2 limit = annotationVisible ? new Vector2(291f - annotationBg.DrawWidth * annotationBg.VectorScale.X / 1.6f / 2f, 16f) : new Vector2(291, 16);
            Team1.SetNameBounds(limit);
            Team2.SetNameBounds(limit);
        }
    }
}
