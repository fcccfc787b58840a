/*
 * Shows a scrollable leaderboard of benchmark results fetched page by page from the configured web
 * host, filtered by client tab and sorted by score or submission date. LoadScores runs a
 * BackgroundWorker that requests pages until one comes back empty or fails. Each page goes through
 * GameBase.Scheduler, where it is appended to allScores and ApplyFilter rebuilds displayedScores
 * and then the panels via AddScoresToScrollableArea. Tab changes and the sort dropdown follow the
 * same path, while the date-format dropdown only rebuilds panels. Disposing the screen nulls
 * scrollableArea, which both the fetch loop and the scheduled callbacks check before going on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Helpers;
using osu.Input;
using osu.Input.Handlers;
using System;
using osu_common.Bancho.Requests;
using System.Collections.Generic;
using osu.Graphics.Notifications;
using osu.Graphics;
using osu.Audio;
using osu.Configuration;
using Microsoft.Xna.Framework.Input;
using osu.GameModes.Benchmarking.Json;
using osu.Graphics.UserInterface;
using osu.Localisation;
using System.ComponentModel;
using System.Text.Json;
using osu_common.Libraries.NetLib;
using System.Globalization;
using osu.Online;
using osu.Graphics.Skinning;

namespace osu.GameModes.Options
{
    /// <summary>
    /// Owns two sprite managers: spriteManager holds the static chrome drawn under the scroll area,
    /// and spriteManagerOverlay holds the tabs and dropdowns, drawn after the scroll area so they
    /// render on top of the panels.
    /// </summary>
    class BenchmarkLeaderboard : DrawableGameComponent
    {
        private SpriteManager spriteManager;
        private SpriteManager spriteManagerOverlay;
        private pScrollableArea scrollableArea;
        /// <summary>
        /// Filled from the worker thread as pages arrive; only allScores and displayedScores feed
        /// the display.
        /// </summary>
        List<BenchmarkScoreEntry> scores;
        pTabCollection tabs;
        /// <summary>
        /// Every entry received so far, appended only inside the scheduled callback and never
        /// filtered or reordered.
        /// </summary>
        private List<BenchmarkScoreEntry> allScores;
        /// <summary>
        /// The filtered, sorted view that AddScoresToScrollableArea draws; an entry's index here
        /// gives its rank number.
        /// </summary>
        private List<BenchmarkScoreEntry> displayedScores;

        private pDropdown sortDropdown;
        private pDropdown dateFormatDropdown;
        /// <summary>
        /// Starts from the saved config value and is changed only by the sort dropdown; ApplyFilter
        /// reads it.
        /// </summary>
        private BenchmarkSortOption currentSort = ConfigManager.gBenchmarkSortOption;

        internal BenchmarkLeaderboard(Game game) : base(game)
        {
            spriteManager = new SpriteManager(true);
            spriteManagerOverlay = new SpriteManager(true);

            //background
            pSprite background = new pSprite(TextureManager.Load("options-background"), FieldTypes.StandardSnapTopLeft, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0, true, Color.White);
            background.UseVectorScale = true;
            // Stretches the background to the window: each axis is the window size divided by
            // WindowRatio and by the default window size for that axis.
            background.VectorScale = new Vector2(GameBase.WindowWidth / GameBase.WindowRatio / GameBase.WindowDefaultWidth, GameBase.WindowHeight / GameBase.WindowRatio / GameBase.WindowDefaultHeight);
            spriteManager.Add(background);

            pText titleText = new pText("Benchmark Scores", 30, new Vector2(0, 0), 0.955f, true, Color.White);
            spriteManager.Add(titleText);

            pText descText = new pText("The latest benchmark scores!", 16, new Vector2(4, 26), 0.955f, true, Color.White);
            spriteManager.Add(descText);

            //topbar
            pSprite topbar = new pSprite(GameBase.WhitePixel, FieldTypes.StandardSnapTopLeft, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.68f, true, Color.TransparentBlack)
            {
                CurrentAlpha = 1,
                UseVectorScale = true,
                VectorScale = new Vector2(GameBase.WindowWidthScaled, 52),
                CurrentScale = 1.6F
            };
            spriteManager.Add(topbar);

            //Tabs
            tabs = new pTabCollection(spriteManagerOverlay, 4, new Vector2(300, 52), 0.9f, true, Color.Tomato);
            tabs.Add("All", 0);
            tabs.Add("Digital++", 1);
            tabs.Add("RetroGecko", 2);
            tabs.Add("ShineBench", 3);
            tabs.SetSelected(0);
            // The handler is attached after SetSelected(0), and the lists are only created in
            // LoadScores at the end of the constructor, so this handler cannot run for the initial
            // selection before allScores exists.
            tabs.OnTabChanged += pt_OnTabChanged;

            // dropdown stuff holy shit this sucks
            float x = (GameBase.WindowWidthScaled - 100) / 2f;
            pText sortText = new pText(LocalisationManager.GetString(OsuString.SongSelection_Sort), 22, new Vector2(x - 30, 0), 0.86f, true, new Color(174, 210, 139))
            {
                OriginType = OriginTypes.TopLeft
            };
            spriteManager.Add(sortText);

            string currentSortOption = "";

            // Picks the dropdown's initial label from the saved sort; a value other than the two
            // listed leaves the label empty.
            switch (ConfigManager.gBenchmarkSortOption)
            {
                case BenchmarkSortOption.Score:
                    currentSortOption = "Best Score";
                    break;
                case BenchmarkSortOption.DateSubmitted:
                    currentSortOption = "Date Submitted";
                    break;
            }
            sortDropdown = new pDropdown(spriteManagerOverlay, currentSortOption, new Vector2(x - 10, 20), 100, 0.98F);
            sortDropdown.AddOption("Best Score", BenchmarkSortOption.Score);
            sortDropdown.AddOption("Date Submitted", BenchmarkSortOption.DateSubmitted);
            sortDropdown.SetSelected((int)ConfigManager.gBenchmarkSortOption, true);
            // Saves the choice both to currentSort, which ApplyFilter reads, and to the config,
            // then re-filters and re-sorts before recreating the panels.
            sortDropdown.OnSelect += (s, e) =>
            {
                currentSort = (BenchmarkSortOption)sortDropdown.SelectedObject;
                ConfigManager.gBenchmarkSortOption = (BenchmarkSortOption)sortDropdown.SelectedObject;
                
                ApplyFilter();

                scrollableArea.SpriteManager.SpriteList.Clear();
                AddScoresToScrollableArea();
            };

            // second
            pText dateFormatText = new pText("Date Format", 22, new Vector2(x + 90, 0), 0.86f, true, new Color(146, 195, 230))
            {
                OriginType = OriginTypes.TopLeft
            };
            spriteManager.Add(dateFormatText);

            var cfgDateFormat = "";

            // Same mapping for the saved date format; an unlisted value gives an empty label.
            switch (ConfigManager.gBenchmarkDateFormat)
            {
                case BenchmarkDateFormat.Standard:
                    cfgDateFormat = "Standard";
                    break;
                case BenchmarkDateFormat.Numerical:
                    cfgDateFormat = "Numerical";
                    break;
            }

            dateFormatDropdown = new pDropdown(spriteManagerOverlay, cfgDateFormat, new Vector2(x + 110, 20), 80, 0.98F);
            dateFormatDropdown.AddOption("Standard", BenchmarkDateFormat.Standard);
            dateFormatDropdown.AddOption("Numerical", BenchmarkDateFormat.Numerical);
            dateFormatDropdown.SetSelected((int)ConfigManager.gBenchmarkDateFormat, true);
            // The date format only changes how CreatedAt is printed, so filtering and sorting are
            // left alone and the panels are simply recreated.
            dateFormatDropdown.OnSelect += (s, e) =>
            {
                ConfigManager.gBenchmarkDateFormat = (BenchmarkDateFormat)dateFormatDropdown.SelectedObject;
                scrollableArea.SpriteManager.SpriteList.Clear();
                AddScoresToScrollableArea();
            };

            //main area (top of the back button)
            Rectangle scrollableRectangle = new Rectangle(0, 52, GameBase.WindowWidthScaled, GameBase.WindowHeightScaled - 52);
            scrollableArea = new pScrollableArea(scrollableRectangle, new Vector2(GameBase.WindowWidthScaled, 0), true);

            //back button drawn seperately to appear above mask
            pAnimation back = new pAnimation(TextureManager.LoadAll("menu-back", SkinSource.Osu | SkinSource.Skin), FieldTypes.StandardSnapTopLeft, OriginTypes.BottomLeft, ClockTypes.Game, new Vector2(0, 480), 0.8f, true, new Color(255, 255, 255, 153));
            back.SetFramerateFromSkin();
            back.OnClick += BackButton_OnClick;
            back.IsClickable = true;
            back.HoverEffect = new Transformation(TransformationType.Scale, 0.6f, 1, 0, 300);
            spriteManager.Add(back);

            // Dispose removes this subscription again; without that, Escape would keep switching
            // to Options after this screen is gone.
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;

            // Must come last: it creates allScores and displayedScores, and its fetch loop stops
            // as soon as scrollableArea is null, so the scroll area has to exist first.
            LoadScores();
        }

        /// <summary>
        /// Handles a tab switch by re-filtering and re-sorting the full list, then recreating every
        /// panel.
        /// </summary>
        private void pt_OnTabChanged(object sender, EventArgs e)
        {
            ApplyFilter();

            scrollableArea.SpriteManager.SpriteList.Clear();
            AddScoresToScrollableArea();
        }

        /// <summary>
        /// Rebuilds displayedScores from allScores: tags 1 to 3 keep only entries whose Client
        /// begins with that tab's prefix, compared case-insensitively and skipping null clients,
        /// and any other tag copies everything. The copy is then sorted in descending order by
        /// Score or CreatedAt; scores 500, 900 and 700 come out as 900, 700, 500. A new list is
        /// built each time, so allScores itself is never reordered.
        /// </summary>
        private void ApplyFilter()
        {
            // The tags were added as ints in the constructor, so this unboxing cast matches them.
            int clientFilter = (int)tabs.selectedTab.Tag;

            // filter 
            displayedScores = new List<BenchmarkScoreEntry>();

            switch (clientFilter)
            {
                case 1:
                    foreach (var entry in allScores)
                    {
                        if (entry.Client != null && entry.Client.StartsWith("b20130303 Digital Client++", StringComparison.OrdinalIgnoreCase))
                        {
                            displayedScores.Add(entry);
                        }
                    }
                    break;
                case 2:
                    foreach (var entry in allScores)
                    {
                        if (entry.Client != null && entry.Client.StartsWith("RetroGecko", StringComparison.OrdinalIgnoreCase))
                        {
                            displayedScores.Add(entry);
                        }
                    }
                    break;
                case 3:
                    foreach (var entry in allScores)
                    {
                        if (entry.Client != null && entry.Client.StartsWith("ShineBench", StringComparison.OrdinalIgnoreCase))
                        {
                            displayedScores.Add(entry);
                        }
                    }
                    break;
                default:
                    foreach (var entry in allScores)
                    {
                        displayedScores.Add(entry);
                    }
                    break;
            }

            // A sort value other than these two keeps the order in which the entries arrived in
            // allScores.
            switch (currentSort)
            {
                case BenchmarkSortOption.Score:
                    displayedScores.Sort((a, b) => b.Score.CompareTo(a.Score));
                    break;
                case BenchmarkSortOption.DateSubmitted:
                    displayedScores.Sort((a, b) => b.CreatedAt.CompareTo(a.CreatedAt));
                    break;
            }

            // The scroll area's sprites are cleared first so panels from the previous list do not
            // stay behind.
            scrollableArea.SpriteManager.SpriteList.Clear();
            AddScoresToScrollableArea();
        }

        /// <summary>
        /// Static so the Escape handler can call it with null arguments; neither argument is read.
        /// </summary>
        private static void BackButton_OnClick(object sender, EventArgs e)
        {
            AudioEngine.PlaySample(AudioEngine.s_MenuBack);
            GameBase.ChangeMode(OsuModes.Options);
        }

        public override void Initialize()
        {
            base.Initialize();

            GameBase.LoadComplete();
        }

        /// <summary>
        /// Setting scrollableArea to null is what stops loading: the worker loop checks it before
        /// each page request, and the scheduled callback returns early when it is null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                scrollableArea?.Dispose();
                scrollableArea = null;
                spriteManager.Dispose();
                spriteManagerOverlay.Dispose();
                KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
            }
            base.Dispose(disposing);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            scrollableArea?.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // The order sets the layering: chrome first, then the scrolling panels, then tabs and
            // dropdowns on top.
            spriteManager.Draw();
            scrollableArea?.Draw();
            spriteManagerOverlay.Draw();
        }

        /// <summary>
        /// Fetches pages 1, 2, 3 and so on from the benchmarks endpoint, one after another, on a
        /// BackgroundWorker. Each request is queued with NetManager, and the worker thread sleeps
        /// in 10 ms steps until the request's callback sets requestCompleted, so the next page is
        /// requested only after the previous one has been handled. Fetching ends on a network
        /// error, a parse error, a null or empty page, or when scrollableArea becomes null, which
        /// is checked only between pages.
        /// </summary>
        void LoadScores()
        {
            scores = new List<BenchmarkScoreEntry>();
            allScores = new List<BenchmarkScoreEntry>();
            displayedScores = new List<BenchmarkScoreEntry>();

            BackgroundWorker loadScores = new BackgroundWorker()
            {
                WorkerReportsProgress = true
            };

            loadScores.DoWork += (sender, e) =>
            {
                int page = 1;
                bool hasMorePages = true;

                while (hasMorePages && scrollableArea != null)
                {
                    // Every path through the onFinish callback sets this, so the wait loop below
                    // exits once the callback has run.
                    bool requestCompleted = false;

                    StringNetRequest request = new StringNetRequest($"{ConfigManager.sWebHost}/benchmarks/?page={page}");
                    request.onFinish += (result, ex) =>
                    {
                        if (ex != null)
                        {
                            // page is captured by the closure, so the message names the page that
                            // failed.
                            NotificationManager.ShowMessage($"Error fetching page {page}: {ex.Message}");
                            hasMorePages = false;
                            requestCompleted = true;
                            return;
                        }

                        // Lets JSON keys match BenchmarkScoreEntry properties regardless of letter
                        // case.
                        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                        List<BenchmarkScoreEntry> pageScores;
                        try
                        {
                            pageScores = JsonSerializer.Deserialize<List<BenchmarkScoreEntry>>(result, options);
                        }
                        catch (Exception ex2)
                        {
                            NotificationManager.ShowMessage($"Error parsing page {page}: {ex2.Message}");
                            hasMorePages = false;
                            requestCompleted = true;
                            return;
                        }

                        // A null or empty page marks the end of the list; requestCompleted is
                        // still set below so the outer loop sees hasMorePages and stops.
                        if (pageScores == null || pageScores.Count == 0)
                        {
                            hasMorePages = false;
                        }
                        else
                        {
                            scores.AddRange(pageScores);
                            ((BackgroundWorker)sender).ReportProgress(0, pageScores);
                            // The page number advances only after a page with entries, so a
                            // failure never skips ahead.
                            page++;
                        }

                        requestCompleted = true;
                    };

                    NetManager.AddRequest(request);

                    // Turns the asynchronous request into a blocking wait on the worker thread,
                    // which keeps pages arriving in order.
                    while (!requestCompleted)
                    {
                        System.Threading.Thread.Sleep(10);
                    }
                }
            };

            // The page list travels in UserState and is applied through GameBase.Scheduler, so
            // allScores and the sprites are changed by scheduled work rather than by the worker
            // thread.
            loadScores.ProgressChanged += (sender, e) =>
            {
                GameBase.Scheduler.Add(() =>
                {
                    // The screen may have been disposed while the page was in flight; its scroll
                    // area is then null and the page is dropped.
                    if (scrollableArea == null)
                        return;
                    var pageScores = (List<BenchmarkScoreEntry>)e.UserState;
                    allScores.AddRange(pageScores);
                    // Each page re-runs the full filter and sort over all pages so far, so ranks
                    // and order shift as more pages arrive.
                    ApplyFilter();

                    scrollableArea.SpriteManager.SpriteList.Clear();
                    AddScoresToScrollableArea();
                }, false);
            };

            loadScores.RunWorkerCompleted += (sender, e) =>
            {
                // BackgroundWorker sets Error when DoWork throws; per-page failures are reported
                // inside the request callback instead and do not reach here.
                if (e.Error != null)
                {
                    NotificationManager.ShowMessage("Error fetching scores: " + e.Error.Message);
                }
            };

            loadScores.RunWorkerAsync();
        }

        /// <summary>
        /// Lays out one panel per entry in displayedScores, in order. Consecutive panels are
        /// panelHeight + panelSpacing = 80 pixels apart, so panel i starts at 13 + 80·i plus
        /// extraHeight, which grows by 17.5 for each earlier entry that had a hardware button. For
        /// example, the third entry (i = 2) after one hardware entry sits at 13 + 160 + 17.5 =
        /// 190.5. Every call adds fresh sprites, so callers clear the sprite list first.
        /// </summary>
        void AddScoresToScrollableArea()
        {
            int panelHeight = 115;
            int panelWidth = 640;
            int panelSpacing = -35;

            // With a scaled width of 1024 this gives 115 + 192 = 307.
            float startX = 115 + (GameBase.WindowWidthScaled - panelWidth) / 2; // horizontal centering
            float startY = 25;
            float extraHeight = 0f;

            List<bool> displayHardwareInformation = new();

            for (int i = 0; i < displayedScores.Count; i++)
            {
                displayHardwareInformation.Add(false);

                float y = startY - 12 + i * (panelHeight + panelSpacing);
                var score = displayedScores[i];

                // background panel
                var panel = new pSprite(GameBase.WhitePixel, FieldTypes.StandardSnapTopLeft, OriginTypes.TopLeft, ClockTypes.Game,
                    new Vector2(startX, y + extraHeight), 0.4f, true, Color.Black)
                {
                    CurrentAlpha = 0.75f,
                    VectorScale = new Vector2(panelWidth, panelHeight),
                    UseVectorScale = true
                };
                scrollableArea.SpriteManager.Add(panel);

                // profile picture
                string textureUrl = $"{ConfigManager.sWebHost}/a/{score.User.Id}";
                string cachePath = $"cache/profile_{score.User.Id}.png";

                var profilePic = new pSpriteDynamic(textureUrl, cachePath, 0,
                    new Vector2(startX + 10, y + 10 + extraHeight), 1f)
                {
                    MaxDimension = 84,
                    IsClickable = true
                };
                // score is declared inside the loop, so each click handler opens the profile for
                // its own entry.
                profilePic.OnClick += (s, e) =>
                {
                    GameBase.Instance.Host.PresentWebpage($"{ConfigManager.sWebHost}/u/{score.User.Id}");
                };
                scrollableArea.SpriteManager.Add(profilePic);

                // leaderboard hard :3
                var rankText = new pText($"#{i + 1}", 18, new Vector2(startX + 70, y + 7 + extraHeight), 1f, true, Color.White);
                scrollableArea.SpriteManager.Add(rankText);

                float userX;
                // Moves the username right by 8 pixels for each extra digit in the rank: ranks 1
                // to 9 (i below 9) use 97, ranks 10 to 99 use 105, and so on up to 129 for rank
                // 10000 and above.
                if (i < 9) { userX = 97; }
                else if (i > 8 && i < 99) { userX = 105; }
                else if (i > 98 && i < 999) { userX = 113; }
                else if (i > 998 && i < 9999) { userX = 121; }
                else { userX = 129; }

                var usernameText = new pText(score.User.Name, 18, new Vector2(startX + userX, y + 7 + extraHeight), 1f, true, Color.White);
                scrollableArea.SpriteManager.Add(usernameText);

                var scoreText = new pText($"Raw Score: {score.Score}", 18, new Vector2(startX + 250, y + 7 + extraHeight), 1f, true, Color.White);
                scrollableArea.SpriteManager.Add(scoreText);

                var framerateText = new pText($"Idle Framerate: {score.Framerate}", 14, new Vector2(startX + 250, y + 50 + extraHeight), 1f, true, Color.White);
                scrollableArea.SpriteManager.Add(framerateText);

                var smoothnessText = new pText($"Smoothness: {score.Smoothness}", 14, new Vector2(startX + 250, y + 30 + extraHeight), 1f, true, Color.White);
                scrollableArea.SpriteManager.Add(smoothnessText);

                // A null client shows as empty text; long client names get a smaller font from
                // AdjustFontSizeBasedOnLength, down to 7.
                var clientText = new pText(score.Client ?? "", AdjustFontSizeBasedOnLength(score.Client, 12f, 32, 7f),
                    new Vector2(startX + 70, y + 32 + extraHeight), 1f, true, Color.White);
                scrollableArea.SpriteManager.Add(clientText);

                DateTimeOffset dateTime = score.CreatedAt;
                string createdAt;
                float dateScale;

                // Numerical prints local time with the fixed pattern yyyy-MM-dd HH:mm:ss; Standard
                // uses the "R" (RFC 1123) pattern with the invariant culture and a slightly
                // smaller font.
                if (ConfigManager.gBenchmarkDateFormat == BenchmarkDateFormat.Numerical)
                {
                    createdAt = dateTime.LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    dateScale = 12f;
                }
                else
                {
                    createdAt = dateTime.ToLocalTime().ToString("R", CultureInfo.InvariantCulture);
                    dateScale = 11f;
                }

                var dateSubmitText = new pText("Date: " + createdAt, dateScale, new Vector2(startX + 70, y + 51.6f + extraHeight), 1f, true, Color.White);
                scrollableArea.SpriteManager.Add(dateSubmitText);

                // Entries without hardware data get no button and add nothing to extraHeight.
                if (score.Hardware != null)
                {
                    // True when Renderer is the only field that could hold data: every text field
                    // is empty and every count is zero. This picks both the button label and how
                    // much text the window shows.
                    bool hasOnlyRenderer = string.IsNullOrEmpty(score.Hardware.CPU) && string.IsNullOrEmpty(score.Hardware.GPU) &&
                                         score.Hardware.Cores == 0 && score.Hardware.Threads == 0 && score.Hardware.RAM == 0 &&
                                         string.IsNullOrEmpty(score.Hardware.OS) && string.IsNullOrEmpty(score.Hardware.Motherboard) &&
                                         string.IsNullOrEmpty(score.Hardware.MotherboardManufacturer);

                    string benchmarkButtonText = hasOnlyRenderer ? "View Renderer Used" : "Show Hardware Info";

                    float hardwareSpriteY = y + panelHeight + 5;
                    // Raised before the button is placed, but the 17.5 is subtracted again in both
                    // positions, so the button sits at the old offset, y + 120 - 48.1 = y + 71.9,
                    // with its text at y + 70. The increase only pushes later panels down.
                    extraHeight += 17.5f;

                    var hardwareInfoButton = new pSprite(GameBase.WhitePixel, FieldTypes.StandardSnapTopLeft, OriginTypes.TopLeft, ClockTypes.Game,
                       new Vector2(startX, hardwareSpriteY - 48.1f + extraHeight - 17.5f), 0.4f, true, Color.Black)
                    {
                        CurrentAlpha = 0.75f,
                        VectorScale = new Vector2(panelWidth, 28),
                        UseVectorScale = true,
                        IsClickable = true
                    };
                    scrollableArea.SpriteManager.Add(hardwareInfoButton);

                    var hardwareText = new pText(benchmarkButtonText, 14, new Vector2(startX + 10, hardwareSpriteY - 20 - 30 + extraHeight - 17.5f), 1f, true, Color.White);
                    scrollableArea.SpriteManager.Add(hardwareText);

                    // Builds the text at click time from this entry's Hardware object and opens it
                    // in a new HardwareInfoWindow.
                    hardwareInfoButton.OnClick += (s, e) =>
                    {
                        string hardwareContent;
                        if (hasOnlyRenderer)
                        {
                            hardwareContent = $"Renderer: {score.Hardware.Renderer}";
                        }
                        else
                        {
                            hardwareContent = $"Renderer: {score.Hardware.Renderer}\n" +
                                            $"CPU: {score.Hardware.CPU}\n" +
                                            $"Cores: {score.Hardware.Cores}\n" +
                                            $"Threads: {score.Hardware.Threads}\n" +
                                            $"GPU: {score.Hardware.GPU}\n" +
                                            $"RAM: {score.Hardware.RAM} GB\n" +
                                            $"OS: {score.Hardware.OS}\n" +
                                            $"Motherboard: {score.Hardware.Motherboard} ({score.Hardware.MotherboardManufacturer})";
                        }

                        var window = new HardwareInfoWindow(GameBase.Instance, hardwareContent);

                        GameBase.MenuActive = true;
                        GameBase.Instance.Gui.AddWindow(window);
                        GameBase.MenuActive = false;
                    };
                }
            }

            // Total content height is startY plus all the hardware extra plus 80 per entry, never
            // below 360. For 10 entries, 3 of them with hardware, that is 25 + 52.5 + 800 = 877.5.
            float currentY = startY + extraHeight + (displayedScores.Count * (panelHeight + panelSpacing));
            scrollableArea.SetContentDimensions(new Vector2(panelWidth, Math.Max(360, currentY)));
        }

        /// <summary>
        /// Shrinks the font by 0.25 for each character beyond maxLength, clamped at minSize. With
        /// default 12, max 32 and min 7, a 40-character name gives 10, and 52 or more characters
        /// give 7. Null or short text keeps the default.
        /// </summary>
        private float AdjustFontSizeBasedOnLength(string text, float defaultSize, int maxLength, float minSize)
        {
            if (text != null && text.Length > maxLength)
            {
                // reduce by 0.25 per additional character over the max length
                float reduction = (text.Length - maxLength) * 0.25f;
                return Math.Max(minSize, defaultSize - reduction); // prevent the font size from going below minimum
            }

            return defaultSize;
        }

        /// <summary>
        /// Returns true only for Escape, which goes back the same way as the back button; every
        /// other key is reported as unhandled.
        /// </summary>
        static bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            switch (k)
            {
                case Keys.Escape:
                    BackButton_OnClick(null, null);
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// ImGui window listing one benchmark entry's hardware text; RestrictToMode ties it to the
    /// Options mode.
    /// </summary>
    internal class HardwareInfoWindow : GeckoEngine.Gui.Components.WindowComponent, osu.Gui.Components.IRestrictToMode
    {
        private readonly string _hardwareInfo;

        public HardwareInfoWindow(GameBase game, string hardwareInfo)
            : base(game)
        {
            _hardwareInfo = hardwareInfo;
        }

        public override string Title => "Hardware Information";
        public OsuModes RestrictToMode => OsuModes.Options;

        public override void BeforeFirstLayout()
        {
            // ImGuiCond.Appearing applies the 350 by 200 size each time the window appears,
            // leaving later user resizing alone.
            Hexa.NET.ImGui.ImGui.SetNextWindowSize(new System.Numerics.Vector2(350, 200), Hexa.NET.ImGui.ImGuiCond.Appearing);
            base.BeforeFirstLayout();
        }

        public override void Layout()
        {
            // A zero size makes the child fill the window's remaining space; the text wraps to
            // that width, and the horizontal scrollbar flag covers content that still does not
            // fit.
            Hexa.NET.ImGui.ImGui.BeginChild("##hardware_scroll", System.Numerics.Vector2.Zero,
                Hexa.NET.ImGui.ImGuiChildFlags.None, Hexa.NET.ImGui.ImGuiWindowFlags.HorizontalScrollbar);

            Hexa.NET.ImGui.ImGui.TextWrapped(_hardwareInfo);

            Hexa.NET.ImGui.ImGui.EndChild();
        }
    }
}
