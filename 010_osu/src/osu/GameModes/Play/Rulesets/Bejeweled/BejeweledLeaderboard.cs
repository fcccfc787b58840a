/*
 * Shows a scrollable leaderboard screen for the Bejeweled ruleset, with tab rows that pick local
 * or online scores, the game mode and the gem count. Each choice is written back to ConfigManager.
 * Initialize builds the background, tabs, scroll area and back button, then calls FillEntries,
 * which every tab change calls again to rebuild the score rows from scratch. Local scores come
 * straight from BejeweledScoreStorage, while online scores are requested through BejeweledClient
 * and a BackgroundWorker polls for the reply. Until that worker's completion handler calls
 * FillEntries once more, a loading message is shown. Update and Draw forward to the scroll area
 * and sprite managers, and Dispose stops the worker and detaches the static event handlers.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Graphics.Notifications;
using osu.GameModes.Menus;
using osu.Input.Handlers;
using osu.Online;
using osu_common.Helpers;
using osu.Input;
using osu.Localisation;
using osu.GameplayElements.Events;
using System.ComponentModel;
using System.Threading;

namespace osu.GameModes.Play.Rulesets.Bejeweled
{
    public class BejeweledLeaderboard : DrawableGameComponent
    {
        SpriteManager spriteManager;
        SpriteManager spriteManagerOverlay;
        pTabCollection tabCollection;
        pTabCollection gemCountTabs;
        pTabCollection leaderboardTypeTabs;
        pScrollableArea scrollArea;

        /// <summary>
        /// Click counter for the GaldaRex sprite. lastClickTime is in GameBase.Time units, and a
        /// gap above TIME_WINDOW between two clicks starts the count over.
        /// </summary>
        int galdaRexClickCount = 0;
        int lastClickTime = 0;
        const int CLICK_THRESHOLD = 10;
        const int TIME_WINDOW = 5000;
        pSprite GaldaRex;
        
        /// <summary>
        /// True from the moment an online request is sent until the worker's completion handler
        /// runs. While it is true, LoadOnlineScores sends nothing new and FillEntries shows the
        /// loading message instead of rows.
        /// </summary>
        bool isLoadingOnlineScores = false;
        /// <summary>
        /// Time of the last request or last completed refresh. ONLINE_REQUEST_COOLDOWN, in
        /// milliseconds, decides whether a repeat call for the same mode and gem count refetches or
        /// reuses BejeweledClient's cached list.
        /// </summary>
        DateTime lastOnlineRequest = DateTime.MinValue;
        const int ONLINE_REQUEST_COOLDOWN = 2000;
        BackgroundWorker onlineScoreWorker;
        /// <summary>
        /// Mode and gem count of the last request. A change in either skips the cooldown, so
        /// switching tabs fetches fresh data whenever no load is running.
        /// </summary>
        BejeweledGameMode lastRequestedMode = BejeweledGameMode.Blitz;
        BejeweledGemCount lastRequestedGemCount = BejeweledGemCount.Five;
        BackButton backButton;
        /// <summary>
        /// Menu background sprite owned by this screen; it stays null when the CrossMenuBar source
        /// is in use, and OnGlobalBackgroundChanged swaps it.
        /// </summary>
        pSprite localBackground;

        public BejeweledLeaderboard(Microsoft.Xna.Framework.Game game)
            : base(game)
        { }

        public override void Initialize()
        {
            base.Initialize();
            GameBase.LoadComplete();
            BejeweledClient.Initialize();
            spriteManager = new SpriteManager(true);
            spriteManagerOverlay = new SpriteManager(true);
            if (!GameBase.Widescreen) MusicControl.DisableMetadata();
            // KeyboardHandler.OnKeyPressed is reached through the type, so this subscription
            // outlives the screen unless Dispose removes it.
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;

            // Unless the CrossMenuBar renderer draws the background, an opaque black fill sits at
            // the lowest depth with the darkened menu background image above it. In the
            // CrossMenuBar case only a half-transparent black layer dims the renderer's output,
            // which Update and Draw drive.
            if (ConfigManager.sBackgroundImageSource != Menu.BackgroundImageSource.CrossMenuBar)
            {
                pSprite backdrop = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.001f, true, Color.Black);
                backdrop.CurrentAlpha = 1;
                backdrop.UseVectorScale = true;
                backdrop.VectorScale = new Vector2(GameBase.WindowWidthScaled,GameBase.WindowHeightScaled);
                backdrop.CurrentScale = 1.6f;
                spriteManager.Add(backdrop);
                
                // Subscribed only in this branch, where a local background sprite exists to be
                // replaced.
                Menu.BackgroundChanged += OnGlobalBackgroundChanged;
                pSprite backdropImage = Menu.MakeBackgroundSprite();
                backdropImage.StartColour = new Color(80, 80, 80);
                localBackground = backdropImage;
                spriteManager.Add(backdropImage);
            }
            else
            {
                pSprite backdrop = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.68f, true, Color.TransparentBlack);
                backdrop.CurrentAlpha = 0.5f;
                backdrop.UseVectorScale = true;
                backdrop.VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled);
                backdrop.CurrentScale = 1.6f;
                backdrop.StartColour = Color.Black;
                spriteManager.Add(backdrop);
            }

            // Small clickable sprite in the top-left corner; GaldaRex_OnClick counts its clicks.
            GaldaRex = new pSprite(SkinManager.LoadCurrentMode("options-GaldaRex"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, new Vector2(35 * 0.5f, 35 * 0.5f), 0.69f, true, Color.White);
            GaldaRex.CurrentScale = 0.085f;
            GaldaRex.IsClickable = true;
            GaldaRex.OnClick += GaldaRex_OnClick;
            spriteManager.Add(GaldaRex);
            
            pText title = new pText("Mr. Ladybug Blitz Scores", 30, new Vector2(35, 0), 0.955f, true, Color.White);
            spriteManager.Add(title);

            // Opaque bar across the top 52 units, behind the title and the tab rows.
            pSprite subhudBackground = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.68f, true, Color.TransparentBlack);
            subhudBackground.CurrentAlpha = 1;
            subhudBackground.UseVectorScale = true;
            subhudBackground.VectorScale = new Vector2(GameBase.WindowWidthScaled, 52);
            subhudBackground.CurrentScale = 1.6f;
            spriteManager.Add(subhudBackground);

            // Leaderboard type selection tabs
            leaderboardTypeTabs = new pTabCollection(spriteManager, 2, new Vector2(455, 52), 0.9f, true, Color.Crimson, 0, false);
            leaderboardTypeTabs.Add("Online", BejeweledLeaderboardType.Online, false);
            leaderboardTypeTabs.Add("Local", BejeweledLeaderboardType.Local, false);
            leaderboardTypeTabs.SetSelected(ConfigManager.sBejeweledLeaderboardPreference);
            // The handler treats sender as the tag of the chosen tab, here a
            // BejeweledLeaderboardType. It reads the current mode tab so the list is rebuilt for
            // the same mode under the new source. tabCollection is only created further down,
            // which works because SetSelected ran before this handler was attached, so it first
            // fires on a later click.
            leaderboardTypeTabs.OnTabChanged += delegate (object sender, EventArgs e)
            {
                ConfigManager.sBejeweledLeaderboardPreference = (BejeweledLeaderboardType)sender;
                BejeweledGameMode i = (BejeweledGameMode)tabCollection.SelectedTab.Tag;
                FillEntries(i);
            };

            tabCollection = new pTabCollection(spriteManager, 3, new Vector2(50, 52), 0.9f, true, Color.CornflowerBlue, 0, false);
            tabCollection.Add("Blitz", BejeweledGameMode.Blitz, false);
            tabCollection.Add("Classic", BejeweledGameMode.Classic, false);
            tabCollection.Add("Endless", BejeweledGameMode.Endless, false);
            tabCollection.SetSelected(ConfigManager.sBejeweledLeaderboardGameModePreference);
            tabCollection.OnTabChanged += delegate (object sender, EventArgs ev)
            {
                ConfigManager.sBejeweledLeaderboardGameModePreference = (BejeweledGameMode)sender;
                FillEntries(ConfigManager.sBejeweledLeaderboardGameModePreference);
            };

            // Gem count selection tabs
            gemCountTabs = new pTabCollection(spriteManager, 2, new Vector2(290, 52), 0.9f, true, Color.DarkGoldenrod, 0, false);
            gemCountTabs.Add("5 Gems", 5, false);
            gemCountTabs.Add("7 Gems", 7, false);
            // Tags are the plain ints 5 and 7, and the stored BejeweledGemCount is matched and
            // converted through its int value. So the enum's numeric value is what must equal one
            // of these tags.
            gemCountTabs.SetSelected((int)ConfigManager.sBejeweledLeaderboardGemCountPreference);
            gemCountTabs.OnTabChanged += delegate (object sender, EventArgs e)
            {
                ConfigManager.sBejeweledLeaderboardGemCountPreference = (BejeweledGemCount)(int)sender;
                FillEntries(ConfigManager.sBejeweledLeaderboardGameModePreference);
            };

            // Setup scroll area
            RectangleF scrollRectangle = new RectangleF(20f, 60f, GameBase.WindowWidthScaled - 40, GameBase.WindowHeightScaled - 80);
            scrollArea = new pScrollableArea(scrollRectangle, new Vector2(scrollRectangle.Width, scrollRectangle.Height), true);

            FillEntries(ConfigManager.sBejeweledLeaderboardGameModePreference);
            
            // Both the on-screen back button and the Escape key, through GameBase_OnKeyPressed,
            // return to the mode selector.
            EventHandler backEvent = delegate
            {
                GameBase.ChangeMode(OsuModes.BejeweledModeSelector);
            };
            backButton = new BackButton(backEvent, false, false, false);
            spriteManagerOverlay.Add(backButton.SpriteCollection);
        }

        /// <summary>
        /// Clears and rebuilds all rows for the given mode, using the source and gem count saved in
        /// ConfigManager. The mode comes from the caller, while the gem count is always read from
        /// config.
        /// </summary>
        void FillEntries(BejeweledGameMode mode)
        {
            scrollArea.ClearSprites(true);
            List<ScoreRecord> scores;
            if (ConfigManager.sBejeweledLeaderboardPreference == BejeweledLeaderboardType.Local) {
                scores = BejeweledScoreStorage.GetScores(mode, (int)ConfigManager.sBejeweledLeaderboardGemCountPreference, 50);
            } else {
                // In online mode the first call usually just starts a request and gets an empty
                // list, so the loading message takes the place of the rows. The worker's
                // completion calls this method again, and the cached list is then returned.
                scores = LoadOnlineScores(mode, ConfigManager.sBejeweledLeaderboardGemCountPreference);
                if (isLoadingOnlineScores) {
                    ShowLoadingMessage();
                    return;
                }
            }

            float scrollAreaWidth = scrollArea.DisplayRectangle.Width - 20;
            const float x = 8;
            float y = 0;
            int rank = 1;

            // Handle empty list
            if (scores.Count == 0) {
                // An empty list gets one or two lines of text and 100 units of content height
                // instead of rows.
                string emptyMessage;
                if (ConfigManager.sBejeweledLeaderboardPreference == BejeweledLeaderboardType.Online)
                    emptyMessage = "No online scores available. Try again later or check your connection.";
                else
                    emptyMessage = $"No scores yet for {mode.ToString()} mode with {((int)ConfigManager.sBejeweledLeaderboardGemCountPreference)} gems.";
                pText emptyText = new pText(emptyMessage, 16, new Vector2(x, y + 8), 0.61f, true, Color.LightGray);
                scrollArea.SpriteManager.Add(emptyText);

                // Add a second line encouraging the user to play when there are no local scores
                if (ConfigManager.sBejeweledLeaderboardPreference == BejeweledLeaderboardType.Local) {
                    pText playMore = new pText("Play some games to see your scores here!", 14, new Vector2(x, y + 8 + 30), 0.61f, true, Color.LightGray);
                    scrollArea.SpriteManager.Add(playMore);
                }
                scrollArea.SetContentDimensions(new Vector2(0, 100));
                return;
            }

            foreach (ScoreRecord rec in scores)
            {
                // Rows whose user id matches the signed-in user get a green tint instead of plain
                // black.
                Color bgColor = rec.UserId == GameBase.User.Id ? new Color(30, 60, 30, 210) : new Color(0, 0, 0, 192);
                pSprite scoreBg = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                    new Vector2(0f, y), 0.60f, true, bgColor);
                scoreBg.UseVectorScale = true;
                scoreBg.VectorScale = new Vector2(scrollAreaWidth * 2, 116);
                scrollArea.SpriteManager.Add(scoreBg);

                // The avatar is fetched by user id and cached to a file named after that id.
                // Clicking it opens the profile page for the same id.
                pSpriteDynamic userAvatar = new pSpriteDynamic($"https://scores.example/a/{rec.UserId}", $"cache/profile_{rec.UserId}.png", 0, new Vector2(x, y + 8), 0.61f);
                userAvatar.MaxDimension = 90;
                userAvatar.IsClickable = true;
                userAvatar.OnClick += delegate
                {
                    GameBase.ProcessStart($"https://scores.example/u/{rec.UserId}");
                };
                scrollArea.SpriteManager.Add(userAvatar);

                float textX = 73f;
                pText rankText = new pText($"#{rank}", 20f, new Vector2(textX, y + 8), 0.61f, true, Color.White);
                scrollArea.SpriteManager.Add(rankText);

                // The username shifts right as the rank text widens: rank 7 puts it at 73+25=98,
                // rank 42 at 108, and rank 100 or more at 118.
                float usernameX = textX + (rank < 10 ? 25f : rank < 100 ? 35f : 45f);
                pText usernameText = new pText(rec.UserName, 20f, new Vector2(usernameX, y + 8), 0.61f, true, Color.White);
                scrollArea.SpriteManager.Add(usernameText);

                // Score and version are right-aligned near the scroll area's right edge through
                // their TopRight origins.
                pText scoreText = new pText(rec.Score.ToString(), 28, new Vector2(scrollArea.DisplayRectangle.Width * 0.987f, y + 2), 0.61f, true, Color.Gold);
                scoreText.OriginType = OriginTypes.TopRight;
                scrollArea.SpriteManager.Add(scoreText);
                
                pText versionText = new pText(rec.Version.ToString(), 16, new Vector2(scrollArea.DisplayRectangle.Width * 0.98f, y + 8 + 42), 0.61f, true, Color.Gold);
                versionText.OriginType = OriginTypes.TopRight;
                scrollArea.SpriteManager.Add(versionText);

                pText statsText1 = new pText($"{rec.Date.ToString("MM/dd/yyyy HH:mm")}  Matches: {rec.TotalMatches}", 14, new Vector2(textX + 1, y + 8 + 24), 0.61f, true, Color.LightGray);
                scrollArea.SpriteManager.Add(statsText1);

                pText statsText2 = new pText($"Hypercubes: {rec.Hypercubes}  Lightning: {rec.LightningGems}  Flame: {rec.FlameGems}", 14, new Vector2(textX + 1, y + 8 + 42), 0.61f, true, Color.LightGray);
                scrollArea.SpriteManager.Add(statsText2);

                string extraStat = "";
                // The third stat depends on the mode. Any other mode leaves extraStat empty, and
                // no text is added for it.
                if (mode == BejeweledGameMode.Classic) {
                    extraStat = $"Round: {rec.Round}";
                }
                else if (mode == BejeweledGameMode.Endless) {
                    // Hours, minutes and seconds come from the TimeSpan parts; for example
                    // 3,725,000 ms gives 01:02:05.
                    var span = TimeSpan.FromMilliseconds(rec.TotalTimeMs);
                    extraStat = $"Total Time: {span.Hours:D2}:{span.Minutes:D2}:{span.Seconds:D2}";
                }
                else if (mode == BejeweledGameMode.Blitz) {
                    extraStat = $"Bonus Time Gems Ignited: {rec.BonusTimeGemsIgnited}";
                }

                if (extraStat != "") {
                    pText extraStatText = new pText(extraStat, 14, new Vector2(scrollArea.DisplayRectangle.Width * 0.98f, y + 8 + 24), 0.61f, true, Color.LightBlue);
                    extraStatText.OriginType = OriginTypes.TopRight;
                    scrollArea.SpriteManager.Add(extraStatText);
                }

                // Each row takes 78 units, so content height is 78 per score; 50 local scores give
                // 3900.
                y += 78; // Fixed spacing
                rank++;
            }

            scrollArea.SetContentDimensions(new Vector2(0, y));
        }
        
        /// <summary>
        /// Returns the list to show now and starts a fetch when needed. A request is sent only if
        /// none is running and either the cooldown has passed or the mode or gem count differs from
        /// the last request. In that case it returns an empty list with isLoadingOnlineScores set.
        /// Otherwise it returns an empty list while a load is running, or BejeweledClient's last
        /// received leaderboard.
        /// </summary>
        List<ScoreRecord> LoadOnlineScores(BejeweledGameMode mode, BejeweledGemCount gemCount)
        {
            DateTime now = DateTime.Now;
            TimeSpan timeSinceLastRequest = now - lastOnlineRequest;
            bool modeChanged = mode != lastRequestedMode || gemCount != lastRequestedGemCount;
            
            if (!isLoadingOnlineScores && (timeSinceLastRequest.TotalMilliseconds > ONLINE_REQUEST_COOLDOWN || modeChanged))
            {
                isLoadingOnlineScores = true;
                lastOnlineRequest = now;
                lastRequestedMode = mode;
                lastRequestedGemCount = gemCount;
                // The flag is cleared before fetching, so the worker's HasReceivedLeaderboard poll
                // waits for this reply rather than an earlier one.
                BejeweledClient.ResetLeaderboardFlag();
                BejeweledClient.FetchLeaderboard(mode, gemCount);
                StartOnlineScoreWorker(mode);
                return new List<ScoreRecord>();
            }
            
            if (isLoadingOnlineScores)
                return new List<ScoreRecord>();
                
            return BejeweledClient.GetLastLeaderboard();
        }
        
        /// <summary>
        /// Runs a BackgroundWorker that polls every 100 ms, for up to 10 s, until BejeweledClient
        /// reports a leaderboard. Its completion handler then refreshes the list.
        /// </summary>
        void StartOnlineScoreWorker(BejeweledGameMode mode)
        {
            if (onlineScoreWorker != null && onlineScoreWorker.IsBusy)
                onlineScoreWorker.CancelAsync();
                
            onlineScoreWorker = new BackgroundWorker();
            onlineScoreWorker.WorkerSupportsCancellation = true;
            onlineScoreWorker.DoWork += (sender, e) => {
                int maxWaitTime = 10000; // 10 seconds
                int waitInterval = 100;
                // A timeout raises no error: the loop just ends, and the completion handler still
                // refreshes with whatever the client holds.
                for (int elapsed = 0; elapsed < maxWaitTime && !BejeweledClient.HasReceivedLeaderboard(); elapsed += waitInterval) {
                    if (onlineScoreWorker.CancellationPending) {
                        e.Cancel = true;
                        return;
                    }
                    Thread.Sleep(waitInterval);
                }
            };
            // isLoadingOnlineScores is cleared first on every outcome, so a cancelled or failed
            // wait does not block later requests. On success lastOnlineRequest is reset to now.
            // The FillEntries call below then lands inside the cooldown with the same mode and
            // reads the cached list instead of sending another request.
            onlineScoreWorker.RunWorkerCompleted += (sender, e) => {
                isLoadingOnlineScores = false;
                if (e.Cancelled)
                    return;
                if (e.Error != null)
                    return;
                // Refresh the list with whatever has been received
                lastOnlineRequest = DateTime.Now;
                FillEntries(mode);
            };
            onlineScoreWorker.RunWorkerAsync();
        }
        
        /// <summary>
        /// Placeholder shown while a fetch is pending, with the same 100-unit content height as the
        /// empty message. FillEntries has already cleared the area before calling it.
        /// </summary>
        void ShowLoadingMessage()
        {
            float y = 0;
            pText loadingText = new pText("Loading online scores...", 16, new Vector2(8, y + 8), 0.61f, true, Color.LightBlue);
            scrollArea.SpriteManager.Add(loadingText);
            pText infoText = new pText("Please wait while Mr. Ladybug fetches the latest leaderboard.", 14, new Vector2(8, y + 8 + 30), 0.61f, true, Color.LightGray);
            scrollArea.SpriteManager.Add(infoText);
            scrollArea.SetContentDimensions(new Vector2(0, 100));
        }
        
        /// <summary>
        /// Replaces the owned background sprite with a fresh copy of the new menu background and
        /// disposes the old one. If the menu background is missing or marked Disposable, nothing is
        /// added and localBackground stays null.
        /// </summary>
        void OnGlobalBackgroundChanged(object sender, EventArgs e)
        {
            if (localBackground != null)
            {
                spriteManager.Remove(localBackground);
                localBackground.Dispose();
                localBackground = null;
            }
            
            if (Menu.s_MenuBackground != null && !Menu.s_MenuBackground.Disposable)
            {
                pSprite newBg = Menu.MakeBackgroundSprite();
                newBg.StartColour = new Color(80, 80, 80);
                localBackground = newBg;
                spriteManager.Add(localBackground);
            }
        }

        /// <summary>
        /// Ten clicks in a row trigger a random localised jumpscare notification for 3000 and
        /// restart the count. Only the gap between consecutive clicks is checked: clicks every 4000
        /// keep counting, but a 6000 pause resets the count to 1 on the next click.
        /// </summary>
        void GaldaRex_OnClick(object sender, EventArgs e)
        {
            int currentTime = GameBase.Time;
            if (currentTime - lastClickTime > TIME_WINDOW) {
                galdaRexClickCount = 0;
            }
            
            galdaRexClickCount++;
            lastClickTime = currentTime;
            
            // Play spin animation
            GaldaRex.SpinOnceAndReturn(360, EasingTypes.OutElasticHalf, true);
            
            if (galdaRexClickCount >= CLICK_THRESHOLD) {
                galdaRexClickCount = 0;
                string[] jumpscares = {
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare1),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare2),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare3),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare4),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare5),
                };
                NotificationManager.ShowGaldaRexJumpscare(jumpscares[GameBase.random.Next(jumpscares.Length)], 3000, false);
            }
        }

        /// <summary>
        /// Escape is routed through the back button so it behaves like a click, and returning true
        /// marks the key as handled.
        /// </summary>
        bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (k == Keys.Escape)
            {
                backButton.Click();
                return true;
            }
            return false;
        }

        public override void Update()
        {
            // The CrossMenuBar renderer is updated and drawn here only when it supplies the
            // background.
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar) CrossMenuBarBackgroundRenderer.Update();
            scrollArea.Update();
            base.Update();
        }

        /// <summary>
        /// Draw order sets the layering: background and tabs first, then the score rows, then the
        /// back button overlay on top.
        /// </summary>
        public override void Draw()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar) CrossMenuBarBackgroundRenderer.Draw();
            spriteManager.Draw();
            scrollArea.Draw();
            spriteManagerOverlay.Draw();
            base.Draw();
        }

        /// <summary>
        /// The worker is cancelled and disposed before the sprite managers it refreshes. The static
        /// event handlers are detached so they no longer call into this screen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && onlineScoreWorker != null)
            {
                if (onlineScoreWorker.IsBusy)
                    onlineScoreWorker.CancelAsync();
                onlineScoreWorker.Dispose();
            }
            KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
            Menu.BackgroundChanged -= OnGlobalBackgroundChanged;
            scrollArea.Dispose();
            spriteManager.Dispose();
            spriteManagerOverlay.Dispose();
            backButton.Dispose();
            base.Dispose(disposing);
        }
    }
}
