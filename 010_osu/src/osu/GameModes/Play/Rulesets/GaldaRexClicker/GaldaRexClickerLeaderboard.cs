/*
 * Shows a ranked list of click scores fetched from a web endpoint, one row per entry inside a
 * scrollable area below a fixed header, with a back button that returns to the clicker mode.
 * Initialize builds the fixed sprites and calls ReloadLeaderboard, which cancels any pending
 * fetch, clears the rows and starts LoadOnlineScoresAsync. That request's completion parses JSON
 * and schedules PopulateLeaderboard on the game scheduler. A request generation counter and a
 * disposed flag let late replies be dropped. Every row sprite goes through AddLeaderboardSprite,
 * so ClearLeaderboardSprites can remove and dispose exactly those on reload.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Newtonsoft.Json;
using osu.Configuration;
using osu.GameModes.Menus;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using TextAlignment = Zallevan.Engine.Graphics.Font.TextAlignment;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Localisation;
using osu.Graphics.UserInterface;
using osu.Helpers;
using osu.Input.Handlers;
using osu_common.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Text;

namespace osu.GameModes.Play.Rulesets.GaldaRexClicker
{
    /// <summary>
    /// Its lifetime runs from Initialize to Dispose; asynchronous callbacks check the disposed flag
    /// before touching any UI state.
    /// </summary>
    class GaldaRexClickerLeaderboard : DrawableGameComponent
    {
        #region pSprites

        /// <summary>
        /// Tracks every sprite put into the scroll area for rows, so a reload can remove and
        /// dispose exactly those sprites.
        /// </summary>
        private readonly List<pSprite> leaderboardSprites = new List<pSprite>();
        private pSprite GaldaRex;
        /// <summary>
        /// Static because the static key handler GameBase_OnKeyPressed must reach it; each
        /// Initialize assigns a new button.
        /// </summary>
        private static BackButton backButton;
        /// <summary>
        /// The darkened copy of the menu background, kept so OnGlobalBackgroundChanged can swap it;
        /// it stays null on the cross-menu-bar path.
        /// </summary>
        private pSprite localBackground;

        #endregion

        #region WebClients

        /// <summary>
        /// Each client serves one request: it is created per call, disposed by its own completion
        /// callback or by reload or Dispose, and null when idle.
        /// </summary>
        private WebClient scoresClient;
        private WebClient updateUsernameClient;

        #endregion

        private SpriteManager spriteManager;
        private SpriteManager spriteManagerOverlay;
        private pScrollableArea scrollArea;
        private List<GaldaRexScore> scores;
        /// <summary>
        /// Raised by ReloadLeaderboard and by each LoadOnlineScoresAsync call, so a callback whose
        /// captured value no longer matches is ignored. Example: a reload makes it 1 and the load
        /// makes it 2; a second reload makes 3 and then 4, so a late reply that captured 2 is
        /// dropped.
        /// </summary>
        private int scoresRequestGeneration;
        /// <summary>
        /// Set first in Dispose and checked by both network callbacks and their scheduled
        /// delegates, which can run after the screen is gone.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Header-icon clicks in the current burst; reset when more than TIME_WINDOW ms pass
        /// between clicks or when CLICK_THRESHOLD is reached.
        /// </summary>
        private int galdaRexClickCount;
        private int lastClickTime;
        /// <summary>
        /// Also decides the icon count per row in PopulateLeaderboard: zero-based row i below this
        /// value gets CLICK_THRESHOLD - i icons.
        /// </summary>
        private const int CLICK_THRESHOLD = 10;
        /// <summary>
        /// Milliseconds allowed between header-icon clicks before the burst restarts; also passed
        /// as the display time of the username-success notice.
        /// </summary>
        private const int TIME_WINDOW = 5000;

        public GaldaRexClickerLeaderboard(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            GameBase.LoadComplete();

            spriteManager = new SpriteManager(true);
            spriteManagerOverlay = new SpriteManager(true);
            // Removed again in Dispose so Escape stops reaching this screen's back button after
            // teardown.
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;

            if (!GameBase.Widescreen)
            {
                MusicControl.DisableMetadata();
            }

            // Two background paths. For any source other than the cross-menu bar, an opaque black
            // layer at depth 0.001 sits under a darkened copy of the menu background. For the
            // cross-menu bar, a half-transparent black layer at 0.68 covers the renderer that Draw
            // paints first.
            if (ConfigManager.sBackgroundImageSource != Menu.BackgroundImageSource.CrossMenuBar)
            {
                pSprite rectangle = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.001f, true, Microsoft.Xna.Framework.Graphics.Color.Black)
                {
                    CurrentAlpha = 1,
                    UseVectorScale = true,
                    VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    CurrentScale = 1.6f
                };
                spriteManager.Add(rectangle);

                // Ensures the transparent rectangle fades on or off screen with the change of background
                Menu.BackgroundChanged += OnGlobalBackgroundChanged;

                // StartColour 80,80,80 scales the background to about 31% brightness (80/255).
                pSprite tempBackground = Menu.MakeBackgroundSprite();
                tempBackground.StartColour = new Microsoft.Xna.Framework.Graphics.Color(80, 80, 80);
                localBackground = tempBackground;
                spriteManager.Add(tempBackground);
            }
            else
            {
                // Dims the background
                pSprite rectangle = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.68f, true, Microsoft.Xna.Framework.Graphics.Color.TransparentBlack)
                {
                    CurrentAlpha = 0.5f,
                    UseVectorScale = true,
                    VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    CurrentScale = 1.6f
                };

                // Ensures only the background dims and not the header
                rectangle.StartColour = Microsoft.Xna.Framework.Graphics.Color.Black;
                spriteManager.Add(rectangle);
            }

            // Header icon at the top-left; its clicks feed the burst counter in GaldaRex_OnClick.
            GaldaRex = new pSprite(SkinManager.LoadCurrentMode("options-GaldaRex"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, new Vector2(17.5f, 17.5f), 0.69f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            GaldaRex.CurrentScale = 0.085f;
            GaldaRex.IsClickable = true;
            GaldaRex.OnClick += GaldaRex_OnClick;
            spriteManager.Add(GaldaRex);

            pText title = new pText(LocalisationManager.GetString(OsuString.GaldaRexClickerLeaderboard_Header), 30, new Vector2(35, 0), 0.955f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            spriteManager.Add(title);

            pText subTitle = new pText("See how dedicated other Mr. Ladybug Enjoyers are to clicking!", 16, new Vector2(4, 32), 0.955f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            spriteManager.Add(subTitle);

            // Header strip 52 units tall behind the title and subtitle; the scroll area starts at
            // the same 52, so rows begin below it.
            pSprite subTitleBackground = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.68f, true, Microsoft.Xna.Framework.Graphics.Color.TransparentBlack)
            {
                CurrentAlpha = 1,
                UseVectorScale = true,
                VectorScale = new Vector2(GameBase.WindowWidthScaled, 52),
                CurrentScale = 1.6f
            };
            spriteManager.Add(subTitleBackground);

            // Both this button and Escape, via GameBase_OnKeyPressed, switch back to the clicker
            // mode.
            backButton = new BackButton(delegate
            {
                GameBase.ChangeMode(OsuModes.GaldaRexClicker);
            }, true, false, false);
            // Held by the overlay manager, which Draw paints last, so the button stays above the
            // scrolling rows.
            spriteManagerOverlay.Add(backButton.SpriteCollection);

            RectangleF scrollRect = new RectangleF(0, 52, GameBase.WindowWidthScaled, GameBase.WindowHeightScaled - 52);
            // Content starts at window width and zero height; ReloadLeaderboard and
            // PopulateLeaderboard set the real height.
            scrollArea = new pScrollableArea(scrollRect, new Vector2(GameBase.WindowWidthScaled, 0), true);

            // Must run after scrollArea exists, because reloading clears sprites from it and sets
            // its dimensions.
            ReloadLeaderboard();
        }

        /// <summary>
        /// Subscribed only on the non-cross-menu-bar path. It drops the old darkened copy and makes
        /// a new one only when a menu background exists and its Disposable flag is false; otherwise
        /// localBackground stays null.
        /// </summary>
        private void OnGlobalBackgroundChanged(object sender, EventArgs e)
        {
            if (localBackground != null)
            {
                spriteManager.Remove(localBackground);
                localBackground.Dispose();
                localBackground = null;
            }

            if (Menu.s_MenuBackground != null && !Menu.s_MenuBackground.Disposable)
            {
                pSprite temp = Menu.MakeBackgroundSprite();
                temp.StartColour = new Microsoft.Xna.Framework.Graphics.Color(80, 80, 80);
                localBackground = temp;
                spriteManager.Add(localBackground);
            }
        }

        /// <summary>
        /// Clicks count in bursts. With TIME_WINDOW 5000, clicks at 0, 1000 and 7000 ms give counts
        /// 1, 2, then 1, since 6000 &gt; 5000. Ten clicks, each within 5000 ms of the one before,
        /// show one of five localized messages picked at random for 3000 ms and restart the count.
        /// </summary>
        private void GaldaRex_OnClick(object sender, EventArgs e)
        {
            int currentTime = GameBase.Time;
            if (currentTime - lastClickTime > TIME_WINDOW)
            {
                galdaRexClickCount = 0;
            }

            galdaRexClickCount++;
            lastClickTime = currentTime;

            // Every click spins the icon, whatever the count.
            GaldaRex.SpinOnceAndReturn(360, EasingTypes.OutElasticHalf);

            if (galdaRexClickCount >= CLICK_THRESHOLD)
            {
                galdaRexClickCount = 0;

                string[] jumpscareMessages =
                {
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare1),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare2),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare3),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare4),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare5)
                };

                NotificationManager.ShowGaldaRexJumpscare(jumpscareMessages[GameBase.random.Next(jumpscareMessages.Length)], 3000);
            }
        }

        /// <summary>
        /// Starts one score download. If one is already running it returns without bumping the
        /// generation. The callback always disposes its own client first. It clears the field only
        /// if the field still holds that client. It then drops the reply when the screen is
        /// disposed, the generation has moved on, or the request was cancelled.
        /// </summary>
        private void LoadOnlineScoresAsync()
        {
            if (scoresClient != null && scoresClient.IsBusy)
            {
                return;
            }

            // Captured by the callback closure and compared with the field when the reply arrives.
            int generation = ++scoresRequestGeneration;

            // WebClient must be created on demand and disposed after completion;
            // callbacks can run on background threads after the screen is gone.
            scoresClient = new WebClient();
            scoresClient.Headers.Add("X-Mod-Client-Version", "6.0.1");
            scoresClient.Headers.Add("X-Mod-Client-Name", "Digital Client++");
            scoresClient.DownloadDataCompleted += delegate (object sender, DownloadDataCompletedEventArgs e)
            {
                var client = sender as WebClient;
                if (client != null)
                {
                    client.Dispose();
                }

                // A newer request may already have replaced the field; clearing it without this
                // check would lose track of that request.
                if (ReferenceEquals(scoresClient, client))
                {
                    scoresClient = null;
                }

                if (disposed || generation != scoresRequestGeneration)
                {
                    return;
                }

                if (e.Cancelled)
                {
                    return;
                }

                // Network errors are shown through the localized failure template, filled with the
                // exception message.
                if (e.Error != null)
                {
                    NotificationManager.ShowMessage(string.Format(
                        CultureInfo.CurrentCulture,
                        LocalisationManager.GetString(OsuString.GaldaRexClickerLeaderboard_LoadScoresFailed),
                        e.Error.Message));
                    return;
                }

                try
                {
                    string jsonResponse = Encoding.UTF8.GetString(e.Result);
                    // Parsing runs on the callback's thread; only assigning scores and building
                    // sprites wait for the scheduler. A JSON literal null gives a null list, which
                    // becomes an empty list below.
                    List<GaldaRexScore> parsedScores = JsonConvert.DeserializeObject<List<GaldaRexScore>>(jsonResponse);

                    GameBase.Scheduler.Add(delegate
                    {
                        // Checked again because a reload or Dispose can happen between scheduling
                        // and running.
                        if (disposed || generation != scoresRequestGeneration)
                        {
                            return;
                        }

                        // With an empty list PopulateLeaderboard draws no rows and the content
                        // height falls back to the visible area.
                        scores = parsedScores ?? new List<GaldaRexScore>();
                        PopulateLeaderboard();
                    });
                }
                catch (Exception ex)
                {
                    // Malformed JSON or mismatched types are reported with the same failure
                    // template as network errors.
                    NotificationManager.ShowMessage(string.Format(
                        CultureInfo.CurrentCulture,
                        LocalisationManager.GetString(OsuString.GaldaRexClickerLeaderboard_LoadScoresFailed),
                        ex.Message));
                }
            };

            // The current user's id goes in the query; rows are ranked in the order the server
            // returns them.
            scoresClient.DownloadDataAsync(new Uri(string.Format(
                "http://clicker-scores.example/clicker/leaderboard?i={0}",
                GameBase.User.Id)));
        }

        /// <summary>
        /// Posts the stored submission id as a form field, with the current user's id in the query.
        /// Unlike the score fetch there is no generation check, only the disposed flag. A reply
        /// starting with "error: " is shown verbatim; any other reply shows a success notice and
        /// reloads the board.
        /// </summary>
        private void UpdateUsernameAsync()
        {
            if (updateUsernameClient != null && updateUsernameClient.IsBusy)
            {
                return;
            }

            updateUsernameClient = new WebClient();
            updateUsernameClient.Headers.Add("X-Mod-Client-Name", "Digital Client++");
            updateUsernameClient.Headers.Add("X-Mod-Client-Version", "6.0.1");
            updateUsernameClient.UploadValuesCompleted += delegate (object sender, UploadValuesCompletedEventArgs e)
            {
                var client = sender as WebClient;
                if (client != null)
                {
                    client.Dispose();
                }

                if (ReferenceEquals(updateUsernameClient, client))
                {
                    updateUsernameClient = null;
                }

                if (disposed)
                {
                    return;
                }

                if (e.Cancelled)
                {
                    return;
                }

                if (e.Error != null)
                {
                    NotificationManager.ShowMessage(string.Format(
                        CultureInfo.CurrentCulture,
                        LocalisationManager.GetString(OsuString.GaldaRexClickerLeaderboard_UpdateUsernameFailed),
                        e.Error.Message));
                    return;
                }

                string serverResponse = Encoding.UTF8.GetString(e.Result);
                if (serverResponse.StartsWith("error: "))
                {
                    NotificationManager.ShowMessage(serverResponse);
                    return;
                }

                GameBase.Scheduler.Add(delegate
                {
                    if (disposed)
                    {
                        return;
                    }

                    NotificationManager.ShowMessage(LocalisationManager.GetString(OsuString.GaldaRexClickerLeaderboard_UpdateUsernameSuccess), Microsoft.Xna.Framework.Graphics.Color.Green, TIME_WINDOW);
                    // The reload refetches the row, and the update button disappears once the
                    // fetched name matches the local user's name.
                    ReloadLeaderboard();
                });
            };

            NameValueCollection data = new NameValueCollection
            {
                { "UniqueID", GaldaRexDatabase.LadybugSubmissionUniqueId }
            };

            updateUsernameClient.UploadValuesAsync(new Uri(string.Format("https://clicker-scores.example/clicker/update-username?i={0}", GameBase.User.Id)), data);
        }

        /// <summary>
        /// Returns the localized unavailable text when ByClient is null or empty. Otherwise the
        /// first line is the total, followed by one line per client with name, count and last
        /// click. Counts use "N0" with invariant culture, so 1234567 becomes "1,234,567". Times are
        /// shown in local time as year-month-day hour:minute in 24-hour form, and a missing time
        /// shows a dash.
        /// </summary>
        private static string BuildTooltip(GaldaRexScore s)
        {
            if (s.ByClient == null || s.ByClient.Length == 0)
            {
                return LocalisationManager.GetString(OsuString.GaldaRexClickerLeaderboard_TooltipUnavailable);
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format(
                CultureInfo.InvariantCulture,
                LocalisationManager.GetString(OsuString.GaldaRexClickerLeaderboard_TooltipTotal),
                s.Clicks.ToString("N0", CultureInfo.InvariantCulture)));

            for (int i = 0; i < s.ByClient.Length; i++)
            {
                ClientClicks c = s.ByClient[i];
                string when = c.LastClicked.HasValue
                    ? c.LastClicked.Value.ToLocalTime().ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)
                    : "—";
                sb.Append("\n").Append(string.Format(
                    CultureInfo.InvariantCulture,
                    LocalisationManager.GetString(OsuString.GaldaRexClickerLeaderboard_TooltipEntry),
                    c.ClientName,
                    c.Clicks.ToString("N0", CultureInfo.InvariantCulture),
                    when));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Rebuilds all rows from scores, with a null list producing an empty 640×360 content area.
        /// Each row is a 640×90 box, and rows are spaced (90 + 5) × 0.65 = 61.75 apart: row 0 at y
        /// 5, row 1 at 66.75, row 2 at 128.5.
        /// </summary>
        private void PopulateLeaderboard()
        {
            ClearLeaderboardSprites();

            if (scores == null)
            {
                scrollArea.SetContentDimensions(new Vector2(640, 360));
                return;
            }

            int boxHeight = 90;
            int boxWidth = 640;
            int xOffset = 5;

            // The box is centred and then pushed right by 115; for a width of 1024 this is 115 +
            // (1024 - 640) / 2 = 307.
            float boxX = 115 + (GameBase.WindowWidthScaled - boxWidth) / 2;
            const float baseY = 5;

            for (int i = 0; i < scores.Count; i++)
            {
                float boxY = baseY + i * ((boxHeight + xOffset) * 0.65f);
                GaldaRexScore score = scores[i];
                // The current user's row gets a green tint; all others are translucent black.
                Microsoft.Xna.Framework.Graphics.Color boxColour = score.UserId == GameBase.User.Id
                    ? new Microsoft.Xna.Framework.Graphics.Color(30, 60, 30, 210)
                    : new Microsoft.Xna.Framework.Graphics.Color(0, 0, 0, 192);

                pSprite rectangle = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(boxX, boxY), 0.4f, true, boxColour);
                rectangle.VectorScale = new Vector2(boxWidth, boxHeight);
                rectangle.UseVectorScale = true;
                AddLeaderboardSprite(rectangle);

                string avatarUrl = string.Format("{0}/a/{1}", "https://game-server.example", score.UserId);
                string avatarPath = string.Format("cache/profile_{0}.png", score.UserId);
                // The avatar is fetched by user id and cached under cache/ per id; clicking it
                // hands the user's profile URL to GameBase.ProcessStart.
                pSpriteDynamic icon = new pSpriteDynamic(avatarUrl, avatarPath, 0, new Vector2(boxX + 5, boxY + 5), 1f);
                icon.MaxDimension = 74;
                icon.IsClickable = true;
                icon.OnClick += (s, e) =>
                {
                    GameBase.ProcessStart(string.Format("{0}/u/{1}", "https://game-server.example", score.UserId));
                };
                AddLeaderboardSprite(icon);

                pText placementText = new pText(string.Format("#{0}", i + 1), 18, new Vector2(boxX + 60f, (float)boxY + 10), 1f, true, Microsoft.Xna.Framework.Graphics.Color.White);
                AddLeaderboardSprite(placementText);

                // The name moves right as the rank text widens. Indices 0–8 (ranks 1–9) use 85,
                // 9–98 (ranks 10–99) use 95, and the rest use 105. Example: i = 9 shows "#10" and
                // puts the name at boxX + 95.
                float offset = boxX + ((i < 9) ? 85f : ((i < 99) ? 95f : 105f));
                pText userText = new pText(score.UserName, 18, new Vector2(offset, boxY + 10), 1f, true, Microsoft.Xna.Framework.Graphics.Color.White);
                AddLeaderboardSprite(userText);

                // Right alignment plus a top-right origin keeps the number's right edge at boxX +
                // 397.5 whatever its length; the tooltip holds the per-client breakdown from
                // BuildTooltip.
                pText clicksText = new pText(string.Format("{0:N0}", score.Clicks), 18, new Vector2(boxX + 397.5f, boxY + 20), 1f, true, Microsoft.Xna.Framework.Graphics.Color.LightGreen);
                clicksText.ToolTip = BuildTooltip(score);
                clicksText.TextAlignment = TextAlignment.Right;
                clicksText.OriginType = OriginTypes.TopRight;
                clicksText.IsClickable = true;
                AddLeaderboardSprite(clicksText);

                pText clientText = new pText(score.ClientName + " " + score.ClientVersion, 12, new Vector2(boxX + 397f, boxY + 42), 1f, true, Microsoft.Xna.Framework.Graphics.Color.LightGray);
                clientText.TextAlignment = TextAlignment.Right;
                clientText.OriginType = OriginTypes.TopRight;
                AddLeaderboardSprite(clientText);

                // Converted with ToLocalTime and formatted with invariant culture before being
                // placed in the localized template.
                string lastPlayedLocal = score.LastPlayed.ToLocalTime().ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                pText lastPlayedText = new pText(
                    string.Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClickerLeaderboard_LastPlayed), lastPlayedLocal),
                    14,
                    new Vector2(boxX + 61, boxY + 32.5f),
                    1f,
                    true,
                    Microsoft.Xna.Framework.Graphics.Color.LightGray);
                AddLeaderboardSprite(lastPlayedText);

                // The update button appears only on the user's own row, and only when the server's
                // name differs from the local name.
                if (score.UserId == GameBase.User.Id && score.UserName != GameBase.User.Name)
                {
                    pButton updateUsernameButton = new pButton(
                        LocalisationManager.GetString(OsuString.GaldaRexClickerLeaderboard_UpdateUsernameButton),
                        new Vector2(boxX + 345f, boxY + 37.5f),
                        new Vector2(40, 10),
                        1f,
                        Microsoft.Xna.Framework.Graphics.Color.Green,
                        delegate (object sender, EventArgs args)
                    {
                        UpdateUsernameAsync();
                    });
                    AddLeaderboardSprites(updateUsernameButton.SpriteCollection);
                }

                // Top rows get a descending run of icons: rank 1 (i = 0) gets 10, rank 2 gets 9,
                // down to 1 at rank 10. Each icon sits 15 units further left of boxX + 390.
                if (i < CLICK_THRESHOLD)
                {
                    int topLadybugs = CLICK_THRESHOLD - i;
                    float spacing = 15f;
                    float startX = boxX + 390f;

                    for (int j = 0; j < topLadybugs; j++)
                    {
                        float ladybugX = startX - j * spacing;

                        pSprite ladybugIcon = new pSprite(SkinManager.LoadCurrentMode("options-GaldaRex"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, new Vector2(ladybugX, boxY + 10f), 1f, true, Microsoft.Xna.Framework.Graphics.Color.White);
                        ladybugIcon.IsClickable = true;
                        // ladybugIcon is declared inside the loop, so each lambda captures its own
                        // icon and a click spins only that one.
                        ladybugIcon.OnClick += (s, e) =>
                        {
                            ladybugIcon.SpinOnceAndReturn(360, EasingTypes.OutElasticHalf);
                        };
                        ladybugIcon.CurrentScale = 0.05f;
                        AddLeaderboardSprite(ladybugIcon);
                    }
                }
            }

            // Height is the last row's start plus one step, and never less than the visible area
            // (window height minus the 52-unit header). Example: 3 rows give 5 + 3 × 61.75 =
            // 190.25.
            float contentHeight = baseY + scores.Count * ((boxHeight + xOffset) * 0.65f);
            scrollArea.SetContentDimensions(new Vector2(GameBase.WindowWidthScaled, Math.Max(GameBase.WindowHeightScaled - 52, contentHeight)));
        }

        /// <summary>
        /// Reload the leaderboard UI and fetch scores from the server.
        /// </summary>
        private void ReloadLeaderboard()
        {
            // Raised even when no client is running, so a delegate already queued from an earlier
            // fetch sees a stale generation and does nothing.
            scoresRequestGeneration++;

            if (scoresClient != null)
            {
                // Only CancelAsync is guarded, so the client is still disposed if cancelling
                // throws.
                try
                {
                    if (scoresClient.IsBusy)
                    {
                        scoresClient.CancelAsync();
                    }
                }
                catch
                {
                }

                scoresClient.Dispose();
                scoresClient = null;
            }

            // Empties the list in place; the next fetch assigns a newly parsed list rather than
            // filling this one.
            if (scores != null)
            {
                scores.Clear();
            }

            // Clears all leaderboard entries and scroll area dimensions, then re-requests scores from the server.
            ClearLeaderboardSprites();
            // While waiting for data the content height is exactly the visible area.
            scrollArea.SetContentDimensions(new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled - 52));

            LoadOnlineScoresAsync();
        }

        /// <summary>
        /// Add a leaderboard sprite in a safe way and keep track of it
        /// so we can clear it later when reloading the leaderboard.
        /// </summary>
        private void AddLeaderboardSprite(pSprite sprite)
        {
            if (sprite == null)
            {
                return;
            }

            leaderboardSprites.Add(sprite);
            scrollArea.SpriteManager.Add(sprite);
        }

        /// <summary>
        /// Used for multi-sprite controls such as the update button, so each of their sprites is
        /// tracked and cleared on its own. A null sequence is ignored, and null items are skipped
        /// by AddLeaderboardSprite.
        /// </summary>
        private void AddLeaderboardSprites(IEnumerable<pSprite> sprites)
        {
            if (sprites == null)
            {
                return;
            }

            foreach (var sprite in sprites)
            {
                AddLeaderboardSprite(sprite);
            }
        }

        /// <summary>
        /// Removes each tracked sprite from the scroll area, disposes it, then empties the list;
        /// with nothing tracked it does nothing.
        /// </summary>
        private void ClearLeaderboardSprites()
        {
            for (int i = 0; i < leaderboardSprites.Count; i++)
            {
                pSprite sprite = leaderboardSprites[i];
                scrollArea.SpriteManager.Remove(sprite);
                sprite.Dispose();
            }
            leaderboardSprites.Clear();
        }

        /// <summary>
        /// Only Escape is consumed (returns true) and clicks the back button; every other key
        /// returns false so other handlers can see it.
        /// </summary>
        private static bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            switch (k)
            {
                case Keys.Escape:
                    backButton.Click();
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The cross-menu-bar renderer is updated, and drawn in Draw, only when it is the
        /// background source, matching the lighter dim layer Initialize uses for that case.
        /// </summary>
        public override void Update()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
            {
                CrossMenuBarBackgroundRenderer.Update();
            }
            scrollArea.Update();
            base.Update();
        }

        /// <summary>
        /// Draw order sets the layering: background renderer, fixed sprites, scrolling rows, then
        /// the overlay with the back button on top.
        /// </summary>
        public override void Draw()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
            {
                CrossMenuBarBackgroundRenderer.Draw();
            }
            spriteManager.Draw();
            scrollArea.Draw();
            spriteManagerOverlay.Draw();
            base.Draw();
        }

        /// <summary>
        /// Sets disposed first so callbacks arriving during teardown return early. It then cancels
        /// and disposes both web clients, with any error swallowed, and disposes the scroll area
        /// and both sprite managers. Finally it unsubscribes the background and key events and
        /// disposes the static back button.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            disposed = true;

            try
            {
                if (scoresClient != null)
                {
                    if (scoresClient.IsBusy)
                    {
                        scoresClient.CancelAsync();
                    }
                    scoresClient.Dispose();
                    scoresClient = null;
                }

                if (updateUsernameClient != null)
                {
                    if (updateUsernameClient.IsBusy)
                    {
                        updateUsernameClient.CancelAsync();
                    }
                    updateUsernameClient.Dispose();
                    updateUsernameClient = null;
                }
            }
            catch
            {
            }

            if (scrollArea != null)
            {
                scrollArea.Dispose();
            }

            if (spriteManager != null)
            {
                spriteManager?.Dispose();
            }

            if (spriteManagerOverlay != null)
            {
                spriteManagerOverlay?.Dispose();
            }

            Menu.BackgroundChanged -= OnGlobalBackgroundChanged;
            KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;

            backButton.Dispose();

            base.Dispose(disposing);
        }
    }
}
