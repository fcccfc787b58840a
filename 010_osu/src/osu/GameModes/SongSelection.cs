/*
 * Runs the song-selection screen, which lets the player browse beatmaps and pick one to play or to
 * edit, depending on the game state it was entered from. The constructor builds every sprite
 * (tabs, search box, score board, buttons) and subscribes to input events, and Dispose removes
 * those subscriptions again. Each Update lays out the beatmap tree from a scroll fraction, handles
 * mouse-dwell, keyboard and roulette selection, and runs the search filter. HoverLoad is the
 * central selection routine: it expands or collapses groups, sets BeatmapManager.Current, previews
 * the audio and redraws the scores. The routines share hoverIndex, keyHoverIndex,
 * hoverLastLoaded0/1, activeGroup and openParent, which all index into or point at
 * BeatmapTreeManager.MenuItems. Because of that, LoadTree resets them whenever the list is
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Configuration;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using osu.Online;
using Key = Microsoft.Xna.Framework.Input.Keys;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using FileRequest = osu.Online.FileNetRequest;
using Point = Microsoft.Xna.Framework.Point;
using osu.Graphics.Skinning;
using osu.Input.Handlers;
using osu.Online.Social;
using osu_common;
using osu.Localisation;
using NotificationManager = osu.Graphics.Notifications.NotificationManager;
using Zallevan.Engine.Graphics.Font;
using osu.GameModes.Select;

namespace osu.GameModes
{
    class SongSelection : DrawableGameComponent
    {
        /// <summary>
        /// groupNumber of the beatmap most recently loaded by HoverLoad, or -1 before any;
        /// UpdateList shows level-1 items only for this group or for items flagged newGroup.
        /// </summary>
        int activeGroup = -1;
        /// <summary>
        /// Sort mode that was active when typing began; None means no search has started yet, and
        /// ResetSearch returns to this mode.
        /// </summary>
        TreeSortMode beforeSearch = TreeSortMode.None;
        ContentManager content;
        pDialog dialog;

        /// <summary>
        /// Set by CheckHasPlayable when there is nothing to select; Update and Draw then return at
        /// once, and Initialize skips LoadComplete.
        /// </summary>
        bool Exiting = false;

        /// <summary>
        /// While true, the next Update places tree sprites directly at their targets instead of
        /// tweening them; LoadTree sets it and the end of Update clears it.
        /// </summary>
        bool firstMove = true;
        /// <summary>
        /// Keeps the very first HoverLoad from setting continuePlayback, so the first preview
        /// always loads fresh.
        /// </summary>
        bool FirstSelection = true;
        pSprite buttonMods, buttonOptions, buttonRandom;
        pSprite details, details2, details3;
        bool buttonOptionsVisible;
        pSprite checkButton;
        /// <summary>
        /// Static so it survives the screen being rebuilt by Refresh; the constructor reprocesses
        /// all beatmaps when it is set and then clears it.
        /// </summary>
        static bool forceRefresh;

        /// <summary>
        /// Visible position of the item under the mouse in the latest layout pass, or -1 when none;
        /// a right-click opens the menu only when this is 0 or more.
        /// </summary>
        int hoverActualCount;
        /// <summary>
        /// Counts consecutive frames the mouse rests on an item other than hoverIndex; the hover
        /// moves only after more than five such frames.
        /// </summary>
        internal int hoverChangeDelay;
        /// <summary>
        /// Index into MenuItems of the hovered or selected item, -1 for none.
        /// </summary>
        int hoverIndex = -1;
        /// <summary>
        /// Index of the root (level 0) item last expanded and coloured active by HoverLoad, -1 when
        /// none is expanded.
        /// </summary>
        int hoverLastLoaded0 = -1;
        /// <summary>
        /// Index of the item last loaded as the current beatmap, whose sprites carry the selected
        /// colours.
        /// </summary>
        int hoverLastLoaded1 = -1;
        /// <summary>
        /// True when hoverIndex already equals hoverLastLoaded1 at the end of Update; a right-click
        /// then opens the popup instead of loading.
        /// </summary>
        bool hoverCurrent;
        /// <summary>
        /// Set when HoverLoad selects a beatmap and cleared in Update whenever the dwell-load
        /// conditions fail, so one dwell triggers only one load.
        /// </summary>
        bool hoverLoaded;
        /// <summary>
        /// Scroll fraction that centres the expanded group, computed at the end of Update and used
        /// when neither mouse nor keyboard drives scrolling.
        /// </summary>
        float hoverProgress;
        /// <summary>
        /// Milliseconds the mouse has stayed on hoverIndex; above 1000 the item is loaded
        /// automatically.
        /// </summary>
        double hoverTime;
        /// <summary>
        /// Static input gate: the fade-in completion handler sets it, and leaving the screen
        /// through Start or back clears it.
        /// </summary>
        static bool HandleInput;

        /// <summary>
        /// Countdown in milliseconds after an arrow key; when it runs out, Update loads the
        /// keyboard-highlighted item.
        /// </summary>
        int keyCache = 0;
        /// <summary>
        /// Set to 2400 by arrow keys; while it is nonzero, scrolling follows the keyboard cursor
        /// and dwell loading is skipped. pb_OnClick sets it back to zero.
        /// </summary>
        int keyHoldCache = 0;
        /// <summary>
        /// MenuItems index of the keyboard cursor, -1 after LoadTree.
        /// </summary>
        int keyHoverIndex;
        /// <summary>
        /// Visible position of keyHoverIndex found in the last layout pass; divided by the visible
        /// count it gives keyHoverProgress.
        /// </summary>
        int keyHoverPosition;
        float keyHoverProgress;

        /// <summary>
        /// Sort mode whose tab is currently highlighted; LoadTree recolours the tabs only when the
        /// requested mode differs from it.
        /// </summary>
        TreeSortMode loadedMode = TreeSortMode.None;

        /// <summary>
        /// Temporary download path (beatmap filename plus a trailing underscore), read back by
        /// c_DownloadFileCompleted.
        /// </summary>
        string newBeatmapName;
        /// <summary>
        /// Beatmap whose update download is in progress, kept because Current may change before the
        /// download finishes.
        /// </summary>
        Beatmap updatingBeatmap;
        bool newFiles;
        /// <summary>
        /// True to show online rankings, false for local scores; it starts from the saved setting
        /// and Dispose writes it back.
        /// </summary>
        bool OnlineScoreDisplay;
        /// <summary>
        /// Set by Current_OnGotOnlineScores once online scores arrive; Update then calls
        /// ShowScores, which clears it.
        /// </summary>
        bool OnlineScoresPending;
        /// <summary>
        /// MenuItems index of the expanded root; the mouse wheel searches for the next or previous
        /// collapsed root from here.
        /// </summary>
        int openLevel = 0;
        /// <summary>
        /// Expanded root item; UpdateList shows child items only when their Parent is null or this
        /// item.
        /// </summary>
        BeatmapTreeItem openParent;

        /// <summary>
        /// True when the screen was entered to play, false when it was entered to edit; it decides
        /// which buttons exist and whether scores are shown.
        /// </summary>
        bool PlayMode;
        /// <summary>
        /// While true, Update stops before laying out the list, and any click calls TogglePopup.
        /// </summary>
        bool popupMenuActive;
        /// <summary>
        /// Scroll fraction from 0 to 1 for this frame, multiplied by the list's total height to
        /// shift every item up.
        /// </summary>
        float progress;
        /// <summary>
        /// Random selection in progress; while it runs Update advances the cursor by itself and
        /// Start is ignored.
        /// </summary>
        bool rouletteActive;
        pText rankingDetails, rankingModeButton;
        /// <summary>
        /// Frames counted since the last roulette step.
        /// </summary>
        int rouletteCurrent;
        pSprite rankModeToggle, rankPrev, rankNext, rankRefresh;
        /// <summary>
        /// Frames to wait between roulette steps; it grows by 1.4 times each step until it passes a
        /// random limit.
        /// </summary>
        float rouletteSpeed = 0.0001f;

        /// <summary>
        /// The logo drawn three times: two pulsing layers driven by Draw and one clickable overlay
        /// that starts the game.
        /// </summary>
        pSprite s_Osu, s_Osu1, s_Osu2;

        Texture2D s_RankOffline, s_RankOnline;

        /// <summary>
        /// Sprites of the current score board; ClearScores fades them out and empties the list
        /// before each redraw.
        /// </summary>
        List<pSprite> scoreList;

        int ScorePage = 0;

        int SCORES_PER_PAGE = 8;
        /// <summary>
        /// Tween duration handed to tweenValues for list movement; Update keeps it between about
        /// 200 and 800, so a lower value moves faster.
        /// </summary>
        int scrollSpeed;

        // Search Box
        pSprite searchBackground;
        pText searchInfo;
        bool searchMode;
        pText searchQuery;
        pText searchText;
        /// <summary>
        /// List area in 640x480 layout units; the cursor is divided by WindowRatio before it is
        /// tested against it.
        /// </summary>
        Rectangle selectionValidArea = new Rectangle(270, 0, 370, 480);
        SpriteManager spriteManager;
        /// <summary>
        /// One pair per sort tab: [0] is the clickable tab whose TagNumeric holds the TreeSortMode
        /// value, [1] is its label text.
        /// </summary>
        List<pSprite[]> Tabs;

        pSprite rankedHeart;
        /// <summary>
        /// Level of the item HoverLoad last handled; roulette uses it to step off a root item when
        /// it stops.
        /// </summary>
        int currentLevel;
        /// <summary>
        /// Ranked-only filter from the checkbox, applied in UpdateList.
        /// </summary>
        bool RankedOnly;
        pCheckbox rankedOnlyCheckbox;

        internal SongSelection(Game game)
            : base(game)
        {
            // Textures used below come from embedded resources through this content manager;
            // Dispose unloads it.
            content = new ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);

            OnlineScoreDisplay = ConfigManager.sOnlineDefault;
            // The game state at construction decides play or edit layout for the whole life of
            // this screen.
            PlayMode = GameBase.GameState == GameStates.SelectPlay;

            // Beatmaps are rescanned when new files are found, when Refresh forced it, or when
            // nothing is loaded yet.
            newFiles = BeatmapManager.CheckNewFiles();
            if (newFiles || forceRefresh || BeatmapManager.BeatmapAvailable.Count == 0)
                BeatmapManager.ProcessBeatmaps();

            ScoreManager.InitializeScoreManager();

            forceRefresh = false;

            // Clearing cached online scores makes the first ShowScores of every beatmap fetch a
            // fresh list.
            foreach (Beatmap b in BeatmapManager.BeatmapAvailable)
                b.OnlineScores.Clear();

            InputManager.ReplayMode = false;
            InputManager.ReplayStreaming = false;
            scrollSpeed = 200;

            // If there is nothing to pick, this switches to the menu and sets Exiting, but the
            // constructor still goes on building sprites.
            CheckHasPlayable();

            if (BeatmapManager.Current != null)
            {
                // In play mode, a current beatmap that lacks its beatmap file or its audio is
                // replaced with the first one whose beatmap file is present; Find yields null if
                // none qualifies.
                if (!BeatmapManager.Current.BeatmapPresent || !BeatmapManager.Current.AudioPresent)
                {
                    if (GameBase.GameState == GameStates.SelectPlay)
                        BeatmapManager.Current =
                            BeatmapManager.BeatmapAvailable.Find(b => b.BeatmapPresent);
                }
            }

            // These handlers stay attached until Dispose removes them.
            KeyboardHandler.OnKeyRepeat += GameBase_OnKeyRepeat;
            MouseManager.OnMouseWheelDown += GameBase_OnMouseWheelDown;
            MouseManager.OnMouseWheelUp += GameBase_OnMouseWheelUp;
            MouseManager.OnClick += GameBase_OnClick;

            GameBase.FadeInComplete += GameBase_FadeInComplete;

            spriteManager = new SpriteManager();

            // Three header lines, for title, creator, and length/BPM/hit count, filled by
            // HoverLoad.
            details = new pText("", 22, new Vector2(21, 0), Vector2.Zero, 0.79F, true, Color.White, false);
            spriteManager.Add(details);
            details2 = new pText("", 16, new Vector2(1, 20), Vector2.Zero, 0.79F, true, Color.White, false);
            spriteManager.Add(details2);
            details3 = new pText("", 16, new Vector2(1, 34), Vector2.Zero, 0.79F, true, Color.White, false);
            spriteManager.Add(details3);

            // Starts fully transparent; UpdateRankedIcon fades it in for ranked maps.
            rankedHeart = new pSprite(content.Load<Texture2D>(@"selection-ranked"), FieldTypes.Window,
                OriginTypes.Centre, ClockTypes.Game, new Vector2(12, 12), 0.78F, true,
                Color.TransparentWhite);
            spriteManager.Add(rankedHeart);

            if (PlayMode)
            {
                // Each bottom button is two sprites at one position: a plain image at depth 0.95
                // and an overlay at 0.96 with alpha 1 that fades fully in on hover. Only the
                // overlay, which the field keeps, is clickable.
                buttonMods = new pSprite(content.Load<Texture2D>(@"selection-mods"), FieldTypes.Window,
                    OriginTypes.TopLeft, ClockTypes.Game, new Vector2(140, 426), 0.95F, true, Color.White);
                spriteManager.Add(buttonMods);
                buttonMods =
                    new pSprite(content.Load<Texture2D>(@"selection-mods-over"),
                        FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(140, 426), 0.96F, true,
                        new Color(255, 255, 255, 1));
                buttonMods.HoverEffect = new Transformation(TransformationType.Fade, 0.01F, 1F, 0, 150);
                buttonMods.IsClickable = true;
                buttonMods.OnClick += buttonMods_OnClick;
                spriteManager.Add(buttonMods);
                
                buttonRandom = new pSprite(content.Load<Texture2D>(@"selection-random"), FieldTypes.Window,
                    OriginTypes.TopLeft, ClockTypes.Game, new Vector2(188, 426), 0.95F, true,
                    Color.White);
                spriteManager.Add(buttonRandom);
                buttonRandom =
                    new pSprite(content.Load<Texture2D>(@"selection-random-over"),
                        FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(188, 426), 0.96F, true,
                        new Color(255, 255, 255, 1));
                buttonRandom.HoverEffect = new Transformation(TransformationType.Fade, 0.01F, 1F, 0, 150);
                buttonRandom.IsClickable = true;
                buttonRandom.OnClick += buttonRandom_OnClick;
                spriteManager.Add(buttonRandom);

                buttonOptions = new pSprite(content.Load<Texture2D>(@"selection-options"), FieldTypes.Window,
                    OriginTypes.TopLeft, ClockTypes.Game, new Vector2(236, 426), 0.95F, true,
                    Color.White);
                spriteManager.Add(buttonOptions);
                buttonOptions =
                    new pSprite(content.Load<Texture2D>(@"selection-options-over"),
                        FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(236, 426), 0.96F, true,
                        new Color(255, 255, 255, 1));
                buttonOptions.HoverEffect = new Transformation(TransformationType.Fade, 0.01F, 1F, 0, 150);
                buttonOptions.IsClickable = true;
                buttonOptions.OnClick += buttonOptions_OnClick;
                spriteManager.Add(buttonOptions);

                // The user's details are refreshed only when a username is configured; the user
                // sprites are added in either case.
                if (ConfigManager.sUsername.Length > 0)
                    GameBase.User.Refresh();

                GameBase.User.PopulateSprites(new Vector2(330, 430), true);
                spriteManager.AddRange(GameBase.User.Sprites);

                s_RankOffline = content.Load<Texture2D>(@"rank-offline");
                s_RankOnline = content.Load<Texture2D>(@"rank-online");

                // The four score controls sit 18 px apart on y=66: toggle at x=160, previous at
                // 178, next at 196, refresh at 214.
                int distanceX = 160;
                int distanceSpacing = 18;
                // The toggle shows the icon of the mode it switches to, so an online default shows
                // the offline icon; rankModeToggle_OnClick keeps this rule.
                rankModeToggle =
                    new pSprite(ConfigManager.sOnlineDefault ? s_RankOffline : s_RankOnline,
                        FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                        new Vector2(distanceX, 66), 0.95F, true, Color.White);
                rankModeToggle.OnClick += rankModeToggle_OnClick;
                rankModeToggle.IsClickable = true;
                rankModeToggle.ToolTip = ConfigManager.sOnlineDefault ? "Switch to local scoreboard" : "Switch to online scoreboard";
                rankModeToggle.ClickEffect = new Transformation(TransformationType.Scale, 1.1F, 1F, 0, 50);
                spriteManager.Add(rankModeToggle);

                distanceX += distanceSpacing;
                // Previous, next and refresh start with zero alpha; ShowScores fades in and
                // enables only those that apply.
                rankPrev =
                    new pSprite(content.Load<Texture2D>(@"rank-prev"), FieldTypes.Window,
                        OriginTypes.Centre, ClockTypes.Game, new Vector2(distanceX, 66),
                        0.95F, true, new Color(255, 255, 255, 0));
                rankPrev.OnClick += rankPrev_OnClick;
                rankPrev.IsClickable = true;
                rankPrev.ToolTip = "Previous Page";
                rankPrev.ClickEffect = new Transformation(TransformationType.Scale, 1.1F, 1F, 0, 50);
                spriteManager.Add(rankPrev);

                distanceX += distanceSpacing;
                rankNext =
                    new pSprite(content.Load<Texture2D>(@"rank-next"), FieldTypes.Window,
                        OriginTypes.Centre, ClockTypes.Game, new Vector2(distanceX, 66),
                        0.95F, true, new Color(255, 255, 255, 0));
                rankNext.OnClick += rankNext_OnClick;
                rankNext.IsClickable = true;
                rankNext.ToolTip = "Next Page";
                rankNext.ClickEffect = new Transformation(TransformationType.Scale, 1.1F, 1F, 0, 50);
                spriteManager.Add(rankNext);

                distanceX += distanceSpacing;
                rankRefresh =
                    new pSprite(content.Load<Texture2D>(@"rank-refresh"),
                        FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                        new Vector2(distanceX, 66), 0.95F, true, new Color(255, 255, 255, 0));
                rankRefresh.OnClick += rankRefresh_OnClick;
                rankRefresh.IsClickable = true;
                rankRefresh.ToolTip = "Refresh Scores";
                rankRefresh.ClickEffect = new Transformation(TransformationType.Scale, 1.1F, 1F, 0, 50);
                spriteManager.Add(rankRefresh);

                pSprite p = new pSprite(content.Load<Texture2D>(@"menu-button-background"), FieldTypes.Window,
                    OriginTypes.Centre, ClockTypes.Game, new Vector2(20, 66), 0.7F, true, Color.Black);
                spriteManager.Add(p);
            }
            else
            {
                // Edit mode clears any selected mods.
                ModManager.ModStatus = Mods.None;
                pSprite p =
                    new pSprite(content.Load<Texture2D>(@"menu-button-background"), FieldTypes.Window,
                        OriginTypes.Centre, ClockTypes.Game, new Vector2(50, 160), 0.5F, true, Color.Black);
                spriteManager.Add(p);

                p = new pSprite(GameBase.NormalFont, "Drop an mp3/ogg file here\nto import it!", FieldTypes.Window,
                    OriginTypes.Centre, ClockTypes.Game, new Vector2(110, 160), 0.51F, true, Color.GreenYellow);
                p.CurrentScale = 1.2F;
                spriteManager.Add(p);
            }

            // s_Osu and s_Osu1 are rescaled and recoloured every Draw to pulse with the beat;
            // s_Osu2 sits above them as the clickable start control.
            s_Osu = new pSprite(content.Load<Texture2D>(@"menu-osu"), FieldTypes.Window,
                                OriginTypes.Centre,
                                ClockTypes.Game, new Vector2(600, 450), 0.95F, true, Color.White);
            s_Osu.CurrentScale = 0.4F;
            spriteManager.Add(s_Osu);

            s_Osu1 = new pSprite(content.Load<Texture2D>(@"menu-osu"), FieldTypes.Window,
                                 OriginTypes.Centre,
                                 ClockTypes.Game, new Vector2(600, 450), 0.96F, true, Color.White);
            s_Osu1.CurrentScale = 0.4F;
            spriteManager.Add(s_Osu1);

            s_Osu2 = new pSprite(content.Load<Texture2D>(@"menu-osu"), FieldTypes.Window,
                                 OriginTypes.Centre,
                                 ClockTypes.Game, new Vector2(600, 450), 1.0F, true,
                                 new Color(255, 255, 255, 1));
            s_Osu2.OnClick += start_OnClick;
            s_Osu2.IsClickable = true;
            s_Osu2.CurrentScale = 0.55F;
            // A circular hit test with radius 125 limits clicks to the round logo rather than its
            // square texture.
            s_Osu2.Circular = true;
            s_Osu2.Radius = 125;
            s_Osu2.HoverEffect = new Transformation(TransformationType.Fade, 0.01F, 1F, 0, 100);
            // Clicking fades the overlay out while scaling it from 0.8 to 4 over 800 ms.
            s_Osu2.ClickEffect =
                new Transformation(TransformationType.Fade | TransformationType.Scale, 0.8F, 4F, 0, 800)
                    {StartAlpha = 1, EndAlpha = 0, Easing = EasingTypes.In};
            spriteManager.Add(s_Osu2);

            pSprite qSprite = new pSprite(SkinManager.Load(@"menu-back"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 480), 0.9F, true, new Color(255, 255, 255, 153));
            // An origin of (0, 146) with position (0, 480) anchors the back button to the
            // bottom-left corner.
            qSprite.OriginPosition = new Vector2(0, 146);
            qSprite.OnClick += back_OnClick;
            qSprite.IsClickable = true;
            qSprite.HoverEffect = new Transformation(TransformationType.Fade, 0.6F, 1, 0, 300);
            spriteManager.Add(qSprite);

            rankingModeButton = new pText("", 16, new Vector2(0, 57), Vector2.Zero, 1, true, Color.White, false);
            rankingModeButton.TextColour = Color.GreenYellow;
            rankingModeButton.TextBold = true;
            spriteManager.Add(rankingModeButton);
            rankingDetails = new pText("", 14, new Vector2(0, 74), Vector2.Zero, 1, true, Color.White, false);
            spriteManager.Add(rankingDetails);

            // Tinted playfield background at depth 0, beneath everything else.
            pSprite t = new pSprite(SkinManager.Load(@"playfield"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0, true, new Color(85, 143, 208));
            spriteManager.Add(t);

            scoreList = new List<pSprite>();

            // Tabs are built from TreeSortMode names, skipping None and Search. The first five go
            // on one row at y=44, starting at x=280 and 74 px apart. Later ones move to a row at
            // y=30, shifted 350 px left.
            Tabs = new List<pSprite[]>();
            const int SEGMENT_OFFSET = 280;
            int segmentX = SEGMENT_OFFSET;
            float tabDepth = 0.86F;
            float length = 74;

            pSprite topSegment;

            int nItems = 0;
            foreach (string s in Enum.GetNames(typeof(TreeSortMode)))
            {
                if (s == "None" || s == "Search") continue;

                // Before the sixth tab an extra tab sprite is added at the current segmentX, and
                // the depth of the second row drops by 0.12.
                if (nItems == 5)
                {
                    topSegment =
                        new pSprite(SkinManager.Load(@"selection-tab"), FieldTypes.Window,
                                    OriginTypes.TopLeft, ClockTypes.Game, new Vector2(segmentX, 44), tabDepth,
                                    true, new Color(160, 08, 42)) { OriginPosition = new Vector2(70, 12) };
                    spriteManager.Add(topSegment);
                    tabDepth -= 0.12F;
                }

                Vector2 segmentPos;
                // For the sixth tab segmentX is 280 + 5*74 = 650, so it lands at (300, 30).
                if (nItems < 5) segmentPos = new Vector2(segmentX, 44);
                else segmentPos = new Vector2(segmentX - 350, 30);

                pSprite[] sprites = new pSprite[2];

                pSprite spriteFullTab =
                    new pSprite(content.Load<Texture2D>(@"selection-tab"), FieldTypes.Window,
                                OriginTypes.TopLeft, ClockTypes.Game, segmentPos, tabDepth, true, Color.Crimson);
                spriteFullTab.IsClickable = true;
                spriteFullTab.OnClick += tab_OnClick;
                spriteFullTab.OriginPosition = new Vector2(70, 12);
                // Stores the sort mode's integer value; tab_OnClick and LoadTree compare against
                // it.
                spriteFullTab.TagNumeric = (int) Enum.Parse(typeof (TreeSortMode), s);
                sprites[0] = spriteFullTab;


                // Underscores in the enum name become spaces; the label is centred in a 74 px box
                // that begins 37 px left of the tab position.
                pText segmentTextBorder = new pText(s.Replace('_', ' '), 12, new Vector2(segmentPos.X - 37, segmentPos.Y - 5),
                                                  new Vector2(length, 0), tabDepth + 0.1F, true, Color.White, false);
                segmentTextBorder.TextBold = true;
                segmentTextBorder.TextAlignment = TextAlignment.Centre;
                sprites[1] = segmentTextBorder;
                spriteManager.Add(segmentTextBorder);

                spriteManager.Add(spriteFullTab);

                // A tiny decrement gives each tab its own depth.
                tabDepth -= 0.0001F;
                segmentX += (int)length;
                nItems++;
                Tabs.Add(sprites);
            }

            rankedOnlyCheckbox = new pCheckbox(spriteManager, "Show only ranked maps", new Vector2(240, 54), 0.82F, false);
            rankedOnlyCheckbox.OnCheckChanged += pc_OnCheckChanged;

            searchText = new pText("Search:", 13, new Vector2(420, 54),
                                   Vector2.Zero, 0.81F, true, Color.White, false);
            searchText.TextBold = true;
            searchText.TextColour = Color.GreenYellow;
            spriteManager.Add(searchText);
            searchQuery =
                new pText("type to begin!", 13, new Vector2(466, 54),
                          Vector2.Zero, 0.81F, true, Color.White, false);
            searchQuery.TextBold = true;
            spriteManager.Add(searchQuery);
            searchInfo =
                new pText("", 11, new Vector2(420, 66),
                          Vector2.Zero, 0.81F, true, Color.White, false);
            searchInfo.TextBold = true;
            spriteManager.Add(searchInfo);
            searchBackground =
                new pSprite(content.Load<Texture2D>(@"menu-button-background"), FieldTypes.Window, OriginTypes.Centre,
                            ClockTypes.Game, new Vector2(626, 46), 0.7F, true, new Color(0, 0, 0, 102));
            spriteManager.Add(searchBackground);

            // Builds the tree sprites for the saved sort mode before the initial hover is chosen,
            // since hoverIndex indexes the resulting MenuItems.
            LoadTree(BeatmapTreeManager.CurrentSortMode);

            // Initial selection: in edit mode with new files, the last menu item. In play mode
            // with new files, the last item whose checksum matches the newest entry in NewFiles.
            // Otherwise, the last item holding the current beatmap. FindLastIndex gives -1 when
            // nothing matches.
            if (newFiles && !PlayMode)
                hoverIndex = BeatmapTreeManager.MenuItems.Count - 1;
            else if (newFiles && GameBase.NewFiles.Count > 0)
                hoverIndex =
                    BeatmapTreeManager.MenuItems.FindLastIndex(
                        m =>
                        m.Beatmap != null && m.Beatmap.BeatmapChecksum == GameBase.NewFiles[GameBase.NewFiles.Count - 1]);
            else
                hoverIndex =
                    BeatmapTreeManager.MenuItems.FindLastIndex(
                        m => m.Beatmap == BeatmapManager.Current);

            // When an item was found, the loop walks back to its root (level 0) and loads that
            // first to expand the group. hoverIndex is then restored and the item itself loaded.
            if (hoverIndex >= 0)
            {
                int selectedIndex = hoverIndex;
                for (int i = selectedIndex; i >= 0; i--)
                {
                    if (BeatmapTreeManager.MenuItems[i].Level == 0)
                    {
                        hoverIndex = i;
                        HoverLoad();
                        break;
                    }
                }

                hoverIndex = selectedIndex;
                HoverLoad();
            }
            else
            {
                // With no item found, HoverLoad with hoverIndex -1 only fills the header from the
                // current beatmap; otherwise a prompt is shown.
                if (BeatmapManager.Current != null && (BeatmapManager.Current.BeatmapPresent || !PlayMode))
                    HoverLoad();
                else
                {
                    pSprite infoText =
                        new pSprite(GameBase.SmallFont, "Please select a song!", FieldTypes.Window,
                                    OriginTypes.TopLeft, ClockTypes.Game, new Vector2(10, 110), 0.9F,
                                    true, Color.White);
                    infoText.CurrentScale = 1.4f;
                    spriteManager.Add(infoText);
                    // Adding the prompt to scoreList lets the next ClearScores remove it.
                    scoreList.Add(infoText);
                }
            }

            // The keyboard cursor starts on the same item as the mouse selection.
            keyHoverIndex = hoverIndex;

            // Black bands over the top 83 px and from y=426 at the bottom. They are clickable with
            // a blank hover effect but have no OnClick handler.
            pSprite bgVert = new pSprite(GameBase.WhitePixel, FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.7F, true, new Color(0, 0, 0));
            bgVert.VectorScale = new Vector2(1024, 83);
            bgVert.UseVectorScale = true;
            bgVert.HoverEffect = new Transformation();
            bgVert.IsClickable = true;
            spriteManager.Add(bgVert);

            bgVert = new pSprite(GameBase.WhitePixel, FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 426), 0.7F, true, new Color(0, 0, 0));
            bgVert.VectorScale = new Vector2(1024, 87);
            bgVert.UseVectorScale = true;
            bgVert.HoverEffect = new Transformation();
            bgVert.IsClickable = true;
            spriteManager.Add(bgVert);
        }

        /// <summary>
        /// The checkbox state is copied, and UpdateList reapplies the ranked filter with animated
        /// fades.
        /// </summary>
        void pc_OnCheckChanged(object sender, bool status)
        {
            RankedOnly = status;
            UpdateList(false);
        }

        /// <summary>
        /// There is nothing to select when no beatmaps exist, or when in play mode every available
        /// entry is audio-only. The screen then warns, finishes loading, returns to the menu and
        /// marks itself Exiting.
        /// </summary>
        void CheckHasPlayable()
        {
            if (BeatmapManager.BeatmapAvailable.Count == 0 ||
                (PlayMode && BeatmapManager.BeatmapAvailable.Count - BeatmapManager.TotalAudioOnly == 0))
            {
                MessageBox.Show(
                    "You have no beatmaps!  Please place at least one beatmap or audio file in the songs directory before starting.",
                    "osu!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                GameBase.LoadComplete();
                GameBase.Instance.ChangeMode(GameStates.Menu);
                Exiting = true;
            }
        }

        /// <summary>
        /// Static because HandleInput is static; input is accepted once the screen's fade-in is
        /// done.
        /// </summary>
        static void GameBase_FadeInComplete(object sender, EventArgs e)
        {
            HandleInput = true;
        }

        /// <summary>
        /// Right-click over a list item: an open popup is toggled first. Then an item not yet
        /// loaded is loaded, and an already loaded one gets the beatmap menu. Any other click while
        /// the popup is active toggles it.
        /// </summary>
        void GameBase_OnClick(object sender, EventArgs e)
        {
            if (InputManager.rightButton == ButtonState.Pressed && hoverActualCount >= 0)
            {
                if (popupMenuActive) TogglePopup();

                if (!hoverCurrent)
                    HoverLoad();
                else
                    TogglePopup();
            }
            else if (popupMenuActive) TogglePopup();
        }

        /// <summary>
        /// Builds a new beatmap-set dialog each time. The third option removes from favourites when
        /// a favourites tab is shown and deletes from disk otherwise; both cases go to
        /// optionDeleteBeatmap, which decides the action itself.
        /// </summary>
        void TogglePopup()
        {
            dialog =
                new pDialog(
                    "Selected: " + BeatmapManager.Current.SortTitle +
                    "\nWhat do you want to do with this beatmap set?");
            dialog.AddOption("Add to Favourites A", Color.LimeGreen, optionAddFavouriteA);
            dialog.AddOption("Add to Favourites B", Color.LimeGreen, optionAddFavouriteB);
            dialog.AddOption(
                (BeatmapTreeManager.CurrentSortMode == TreeSortMode.FavouritesA || BeatmapTreeManager.CurrentSortMode == TreeSortMode.FavouritesB)
                    ? "Remove from Favourites"
                    : "Delete Beatmap from Disk", Color.Red, optionDeleteBeatmap);
            dialog.AddOption("Clear Unplayed Beatmaps", Color.Pink, optionClearUnplayed);
            dialog.AddOption("Cancel", Color.White, null);

            // Hover effects on this screen stay off until dialog_Closed turns them back on.
            spriteManager.IgnoreHover = true;
            dialog.Closed += dialog_Closed;
            GameBase.ShowDialog(dialog);
        }

        /// <summary>
        /// Shared close handler for this popup and the mod dialog. Setting dialog to null lets
        /// Update resume mouse-driven scrolling, and star ratings are scheduled again.
        /// </summary>
        void dialog_Closed(object sender, EventArgs e)
        {
            spriteManager.IgnoreHover = false;
            dialog = null;
            BeatmapManager.ScheduleStarRatings();
        }

        /// <summary>
        /// Adds every beatmap whose GroupTitle matches the current one, so all difficulties of the
        /// set join Favourites A, skipping checksums already listed.
        /// </summary>
        void optionAddFavouriteA(object sender, EventArgs e)
        {
            List<Beatmap> theseMaps =
                BeatmapManager.BeatmapAvailable.FindAll(b => b.GroupTitle == BeatmapManager.Current.GroupTitle);
            foreach (Beatmap b in theseMaps)
                if (!GameBase.FavouritesA.Contains(b.BeatmapChecksum))
                    GameBase.FavouritesA.Add(b.BeatmapChecksum);

            NotificationManager.ShowMessage("Added " + BeatmapManager.Current.SortTitle + " to Favourites A", Color.LimeGreen,
                                 3000);

            // When buttonOptionsVisible is set, the popup is reopened through the options-button
            // handler.
            if (buttonOptionsVisible) buttonOptions_OnClick(null, null);
        }

        /// <summary>
        /// Same as optionAddFavouriteA, for Favourites B.
        /// </summary>
        void optionAddFavouriteB(object sender, EventArgs e)
        {
            List<Beatmap> theseMaps =
                BeatmapManager.BeatmapAvailable.FindAll(b => b.GroupTitle == BeatmapManager.Current.GroupTitle);
            foreach (Beatmap b in theseMaps)
                if (!GameBase.FavouritesB.Contains(b.BeatmapChecksum))
                    GameBase.FavouritesB.Add(b.BeatmapChecksum);

            NotificationManager.ShowMessage("Added " + BeatmapManager.Current.SortTitle + " to Favourites B", Color.LimeGreen,
                                 3000);

            if (buttonOptionsVisible) buttonOptions_OnClick(null, null);
        }

        /// <summary>
        /// Three outcomes: on the Favourites A or B tab with the current map listed, the whole set
        /// leaves that list and the tab is rebuilt. Otherwise, after confirmation, the set's folder
        /// is deleted from disk.
        /// </summary>
        void optionDeleteBeatmap(object sender, EventArgs e)
        {
            if (TreeSortMode.FavouritesA == BeatmapTreeManager.CurrentSortMode && GameBase.FavouritesA.Contains(BeatmapManager.Current.BeatmapChecksum))
            {
                List<Beatmap> theseMaps =
                    BeatmapManager.BeatmapAvailable.FindAll(b => b.GroupTitle == BeatmapManager.Current.GroupTitle);
                foreach (Beatmap b in theseMaps)
                    if (GameBase.FavouritesA.Contains(b.BeatmapChecksum)) GameBase.FavouritesA.Remove(b.BeatmapChecksum);

                if (buttonOptionsVisible) buttonOptions_OnClick(null, null);
                NotificationManager.ShowMessage("Removed " + BeatmapManager.Current.SortTitle + " from Favourites A",
                                     Color.OrangeRed, 3000);
                LoadTree(TreeSortMode.FavouritesA);
            }
            else if (TreeSortMode.FavouritesB == BeatmapTreeManager.CurrentSortMode &&
                     GameBase.FavouritesB.Contains(BeatmapManager.Current.BeatmapChecksum))
            {
                List<Beatmap> theseMaps =
                    BeatmapManager.BeatmapAvailable.FindAll(b => b.GroupTitle == BeatmapManager.Current.GroupTitle);
                foreach (Beatmap b in theseMaps)
                    if (GameBase.FavouritesB.Contains(b.BeatmapChecksum)) GameBase.FavouritesB.Remove(b.BeatmapChecksum);

                LoadTree(TreeSortMode.FavouritesB);
                NotificationManager.ShowMessage("Removed " + BeatmapManager.Current.SortTitle + " from Favourites B",
                                     Color.OrangeRed, 3000);
                if (buttonOptionsVisible) buttonOptions_OnClick(null, null);
            }
            else
            {
                if (ConfigManager.sFullscreen) GameBase.ToggleFullscreen();

                if (DialogResult.Yes == MessageBox.Show("Are you sure you wish to delete '" + BeatmapManager.Current.DisplayTitle + "' from disk?", "osu!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1))
                {
                    string tfolder = BeatmapManager.Current.ContainingFolder;
                    // The preview audio is released before the folder holding it is deleted.
                    AudioEngine.FreeMusic();
                    Directory.Delete(BeatmapManager.Current.ContainingFolder, true);
                    
                    NotificationManager.ShowMessage("Deleted " + BeatmapManager.Current.DisplayTitle + " from disk!", Color.Red, 3000);
                    
                    // All beatmaps sharing the deleted folder leave the available list, and
                    // CheckHasPlayable may then leave the screen if nothing is left.
                    BeatmapManager.BeatmapAvailable.RemoveAll(b => b.ContainingFolder == tfolder);
                    CheckHasPlayable();
                    
                    if (!Exiting)
                    {
                        // Steps hoverIndex backwards with wrap-around until it reaches an item
                        // with a present, visible beatmap; for example, with 10 items index 0
                        // becomes (0 + 10 - 1) % 10 = 9.
                        do
                        {
                            hoverIndex = (hoverIndex + BeatmapTreeManager.MenuItems.Count - 1) %
                                         BeatmapTreeManager.MenuItems.Count;
                        } while (BeatmapTreeManager.MenuItems[hoverIndex].Beatmap == null ||
                                 !BeatmapTreeManager.MenuItems[hoverIndex].Beatmap.BeatmapPresent || BeatmapTreeManager.MenuItems[hoverIndex].Hidden);

                        // The tree is rebuilt without the deleted maps, and the chosen index is
                        // then loaded.
                        LoadTree(BeatmapTreeManager.CurrentSortMode);
                        HoverLoad();
                    }
                }
                if (ConfigManager.sFullscreen) GameBase.ToggleFullscreen();
            }
        }

        /// <summary>
        /// Empties the unplayed list and rebuilds the tree so its markers go away.
        /// </summary>
        void optionClearUnplayed(object sender, EventArgs e)
        {
            GameBase.NewFiles.Clear();
            NotificationManager.ShowMessage("Cleared all songs from unplayed list.", Color.SkyBlue, 3000);
            LoadTree(BeatmapTreeManager.CurrentSortMode);
        }

        void buttonOptions_OnClick(object sender, EventArgs e)
        {
            TogglePopup();
        }

        void buttonMods_OnClick(object sender, EventArgs e)
        {
            dialog = new ModSelection();
            spriteManager.IgnoreHover = true;
            dialog.Closed += dialog_Closed;
            GameBase.ShowDialog(dialog);
        }

        void buttonRandom_OnClick(object sender, EventArgs e)
        {
            StartRoulette();
        }

        /// <summary>
        /// A click on the tab already shown does nothing. Otherwise roulette stops and any search
        /// ends before the new sort is loaded.
        /// </summary>
        void tab_OnClick(object sender, EventArgs e)
        {
            if ((int)BeatmapTreeManager.CurrentSortMode == (((pSprite)sender).TagNumeric))
                return;

            rouletteActive = false;
            if (searchMode)
                ResetSearch();

            LoadTree((TreeSortMode)((pSprite)sender).TagNumeric);
        }

        /// <summary>
        /// Does nothing when no search is active; typing nothing or pressing Escape leads here.
        /// </summary>
        void ResetSearch()
        {
            if (!searchMode)
                return;

            rankedOnlyCheckbox.Checked = false;

            // If the search started on another tab, that tree is reloaded, which rebuilds every
            // item; LoadTree maps None to All. If it started on All, the items are un-filtered in
            // place below.
            if (beforeSearch != TreeSortMode.All)
            {
                LoadTree(beforeSearch);
                beforeSearch = TreeSortMode.None;
            }
            else
            {
                foreach (BeatmapTreeItem item in BeatmapTreeManager.MenuItems)
                {
                    if (item.Beatmap == null || (!item.Beatmap.BeatmapPresent && GameBase.GameState == GameStates.SelectPlay)) continue;

                    // Restores each beatmap item to level 1, showing it when in the active or a
                    // new group. Its extra sprites (index 3 and up) fade in only for single items
                    // or the active group.
                    item.Level = 1;
                    if (item.groupNumber == activeGroup || item.newGroup) item.Show();
                    if (item.SingleItem || item.groupNumber == activeGroup)
                        for (int i = 3; i < item.SpriteCollection.Count; i++) item.SpriteCollection[i].FadeIn(300);
                    else
                        for (int i = 3; i < item.SpriteCollection.Count; i++) item.SpriteCollection[i].FadeOut(300);

                    item.SearchHidden = false;
                }
            }

            searchMode = false;
            searchQuery.Text = "type to begin!";
            // Slides the search background from y=54 back to 46 and fades it to 0.4 alpha over 200
            // ms, starting from its current alpha.
            searchBackground.Transformations.Add(
                new Transformation(TransformationType.Fade | TransformationType.Movement, searchBackground.CurrentColour.A / 255F, 0.4F, GameBase.Time,
                                   GameBase.Time + 200)
                    {
                        StartPosition = new Vector2(626, 54),
                        EndPosition = new Vector2(626, 46),
                        Easing = EasingTypes.In
                    });
            searchInfo.FadeOut(200);
        }

        /// <summary>
        /// Does nothing if already searching; otherwise slides the search background down to y=54
        /// and raises it to 0.95 alpha over 300 ms.
        /// </summary>
        void ShowSearch()
        {
            if (searchMode)
                return;

            searchBackground.Transformations.Add(
                new Transformation(TransformationType.Fade | TransformationType.Movement, searchBackground.CurrentColour.A / 255F, 0.95F,
                                   GameBase.Time,
                                   GameBase.Time + 300)
                    {
                        StartPosition = new Vector2(626, 46),
                        EndPosition = new Vector2(626, 54),
                        Easing = EasingTypes.In
                    });
            searchInfo.FadeIn(300);

            searchMode = true;
        }

        /// <summary>
        /// Rebuilds the tree for a sort mode. Keyboard and loaded-item indices are reset because
        /// they point into the old MenuItems; hoverIndex is kept and set to -1 only if it falls
        /// outside the new list.
        /// </summary>
        void LoadTree(TreeSortMode sort)
        {
            if (sort == TreeSortMode.None) sort = TreeSortMode.All;

            firstMove = true;
            keyHoverIndex = -1;
            keyCache = 0;
            hoverLastLoaded1 = -1;
            hoverLastLoaded0 = -1;

            openLevel = 0;

            // The chosen tab turns AliceBlue with black text and rises 0.09 in depth. The others
            // fade back to crimson with white text, just below their labels.
            if (sort != loadedMode)
                for (int i = 0; i < Tabs.Count; i++)
                {
                    if (Tabs[i][0].TagNumeric == (int) sort)
                    {
                        Tabs[i][0].FadeColour(Color.AliceBlue, 100);
                        Tabs[i][1].FadeColour(Color.Black, 100);
                        Tabs[i][0].Depth += 0.09f;
                    }
                    else
                    {
                        Tabs[i][0].FadeColour(Color.Crimson, 400);
                        Tabs[i][1].FadeColour(Color.White, 400);
                        Tabs[i][0].Depth = Tabs[i][1].Depth - 0.1f;
                    }
                }

            loadedMode = sort;

            // Old tree sprites fade out over 500 ms instead of vanishing; AlwaysDraw is cleared on
            // them.
            if (BeatmapTreeManager.TreeSprites != null)
                foreach (pSprite p in BeatmapTreeManager.TreeSprites)
                {
                    p.FadeOut(500);
                    p.AlwaysDraw = false;
                }

            // SortTree rebuilds MenuItems and TreeSprites; its second argument is true in edit
            // mode.
            BeatmapTreeManager.SortTree(sort, !PlayMode);
            if (hoverIndex >= BeatmapTreeManager.MenuItems.Count) hoverIndex = -1;
            foreach (pSprite p in BeatmapTreeManager.TreeSprites)
            {
                // Every new tree sprite routes clicks to pb_OnClick, which acts on hoverIndex
                // rather than on the sprite clicked.
                p.OnClick += pb_OnClick;
                p.IsClickable = true;
                spriteManager.Add(p);
            }

            // The first layout after a rebuild snaps into place, and UpdateList(true) hides
            // filtered items without animation.
            firstMove = true;
            UpdateList(true);
            BeatmapManager.ScheduleStarRatings();
        }

        /// <summary>
        /// Wheel up expands the nearest collapsed root with children above the expanded one; with
        /// openLevel 0 the loop does not run.
        /// </summary>
        bool GameBase_OnMouseWheelUp(object sender, EventArgs e)
        {
            for (int i = openLevel - 1; i >= 0; i--)
                if (BeatmapTreeManager.MenuItems[i].Level == 0 && BeatmapTreeManager.MenuItems[i].ChildrenHidden &&
                    BeatmapTreeManager.MenuItems[i].Children.Count > 0)
                {
                    hoverIndex = i;
                    HoverLoad();
                    return false;
                }
            return false;
        }

        /// <summary>
        /// Wheel down does the same for the nearest such root below openLevel.
        /// </summary>
        bool GameBase_OnMouseWheelDown(object sender, EventArgs e)
        {
            for (int i = openLevel + 1; i < BeatmapTreeManager.MenuItems.Count; i++)
                if (BeatmapTreeManager.MenuItems[i].Level == 0 && BeatmapTreeManager.MenuItems[i].ChildrenHidden &&
                    BeatmapTreeManager.MenuItems[i].Children.Count > 0)
                {
                    hoverIndex = i;
                    HoverLoad();
                    return false;
                }
            return false;
        }

        void rankRefresh_OnClick(object sender, EventArgs e)
        {
            RefreshScores();
        }

        void rankNext_OnClick(object sender, EventArgs e)
        {
            NextPage();
        }

        void rankPrev_OnClick(object sender, EventArgs e)
        {
            PrevPage();
        }

        /// <summary>
        /// The icon always shows the mode a click would switch to. Going local resets to page 0,
        /// while going online keeps the current page.
        /// </summary>
        void rankModeToggle_OnClick(object sender, EventArgs e)
        {
            OnlineScoreDisplay = !OnlineScoreDisplay;
            rankModeToggle.Texture = OnlineScoreDisplay ? s_RankOffline : s_RankOnline;
            rankModeToggle.ToolTip = OnlineScoreDisplay ? "Switch to local scoreboard" : "Switch to online scoreboard";
            if (!OnlineScoreDisplay)
                ScorePage = 0;

            ShowScores();
        }

        /// <summary>
        /// Stops repeat clicks and moves the two pulsing logo layers off-screen to (900, 900) so
        /// only the click animation remains.
        /// </summary>
        void start_OnClick(object sender, EventArgs e)
        {
            s_Osu2.IsClickable = false;
            s_Osu.CurrentPosition = new Vector2(900, 900);
            s_Osu1.CurrentPosition = new Vector2(900, 900);
            Start();
        }

        /// <summary>
        /// continuePlayback keeps the preview playing into the menu, and input is closed before the
        /// mode changes.
        /// </summary>
        static void back_OnClick(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuBack);
            HandleInput = false;
            InputManager.FullTextFinished();
            GameBase.Instance.ChangeMode(GameStates.Menu);
        }

        /// <summary>
        /// Runs for a first press and for repeats. Escape, Shift+Delete and F5 act only when first
        /// is true, so holding those keys does not repeat them.
        /// </summary>
        bool GameBase_OnKeyRepeat(object sender, Key k, bool first)
        {
            //keys typed into the chat (or another focused text box) are its own
            if (pTextBox.Focused != null)
                return false;

            //move up list on up key
            if (k == Key.Up)
            {
                // An 800 ms pause before the highlighted item loads, and 2400 that hands scrolling
                // to the keyboard.
                keyCache = 800;
                keyHoldCache = 2400;
                if (keyHoverIndex >= 0)
                    BeatmapTreeManager.MenuItems[keyHoverIndex].SpriteCollection[0].FadeColour(
                        BeatmapTreeManager.MenuItems[keyHoverIndex].UnselectedColour, 50);
                // Steps back with wrap-around, skipping hidden items; from index 0 in a 12-item
                // list it goes to (12 + 0 - 1) % 12 = 11.
                do
                {
                    keyHoverIndex = (BeatmapTreeManager.MenuItems.Count + keyHoverIndex - 1) %
                                    BeatmapTreeManager.MenuItems.Count;
                } while (BeatmapTreeManager.MenuItems[keyHoverIndex].Hidden);

                // The new keyboard item turns white while keeping its original alpha.
                BeatmapTreeManager.MenuItems[keyHoverIndex].SpriteCollection[0].FadeColour(
                    new Color(255, 255, 255,
                              BeatmapTreeManager.MenuItems[keyHoverIndex].SpriteCollection[0].StartColour.A), 50);
                AudioEngine.PlaySample(AudioEngine.s_MenuClick);
                // Moving within the already active group loads at once, with no 800 ms delay.
                if (BeatmapTreeManager.MenuItems[keyHoverIndex].groupNumber == activeGroup)
                {
                    hoverIndex = keyHoverIndex;
                    keyCache = 0;
                    HoverLoad();
                }
            }
                //move down list on down key
            else if (k == Key.Down)
            {
                keyCache = 800;
                keyHoldCache = 2400;

                if (keyHoverIndex >= 0)
                    BeatmapTreeManager.MenuItems[keyHoverIndex].SpriteCollection[0].FadeColour(
                        BeatmapTreeManager.MenuItems[keyHoverIndex].UnselectedColour, 50);
                do
                {
                    // Steps forward with wrap-around, skipping hidden items; from -1 it reaches
                    // index 0.
                    keyHoverIndex = (keyHoverIndex + 1) % BeatmapTreeManager.MenuItems.Count;
                } while (BeatmapTreeManager.MenuItems[keyHoverIndex].Hidden);

                AudioEngine.PlaySample(AudioEngine.s_MenuClick);
                if (BeatmapTreeManager.MenuItems[keyHoverIndex].groupNumber == activeGroup)
                {
                    hoverIndex = keyHoverIndex;
                    keyCache = 0;
                    HoverLoad();
                }
                BeatmapTreeManager.MenuItems[keyHoverIndex].SpriteCollection[0].FadeColour(
                    new Color(255, 255, 255,
                              BeatmapTreeManager.MenuItems[keyHoverIndex].SpriteCollection[0].StartColour.A), 50);
            }

            //run back on escape
            if (k == Key.Escape)
                if (first)
                {
                    // Escape clears the search text while searching, and otherwise goes back to
                    // the menu.
                    if (searchMode)
                        InputManager.TextBox.Clear();
                    else
                        back_OnClick(null, null);
                }

            //if hoverIndex is waiting to be hovered, hover it instead of starting the game.
            if (k == Key.Enter)
            {
                // While the keyboard delay is still running, Enter loads the highlighted item
                // instead of starting. For an item without a beatmap the delay keeps running, so a
                // later Enter is again treated as a load.
                if (keyCache > 0)
                {
                    if (BeatmapTreeManager.MenuItems[keyHoverIndex].Beatmap != null) keyCache = 0;
                    hoverIndex = keyHoverIndex;
                    HoverLoad();
                }
                else
                    Start();
            }

            // Ctrl+R checks only the left Control key.
            if (k == Key.R && InputManager.keyboard.IsKeyDown(Key.LeftControl))
                StartRoulette();

            if (k == Key.Delete)
                if (InputManager.keyboard.IsKeyDown(Key.LeftShift) || InputManager.keyboard.IsKeyDown(Key.RightShift))
                    if (first)
                        optionDeleteBeatmap(null, null);

            if (k == Key.F5)
                if (first)
                    Refresh();

            return false;
        }

        /// <summary>
        /// Does nothing when no item is visible. If a roulette is already running it starts again
        /// from the slowest wait, and a random index is the starting point.
        /// </summary>
        void StartRoulette()
        {
            if (BeatmapTreeManager.VisibleCount == 0)
                return;

            if (rouletteActive)
                rouletteSpeed = 0.0001f;

            rouletteActive = true;
            s_Osu2.IsClickable = false;
            hoverIndex = GameBase.random.Next(0, BeatmapTreeManager.MenuItems.Count);
        }

        /// <summary>
        /// Static so other screens can call it: it marks a forced rescan and recreates the current
        /// mode, so the next constructor reprocesses beatmaps.
        /// </summary>
        internal static void Refresh()
        {
            forceRefresh = true;
            GameBase.Instance.ChangeMode(GameBase.GameState, true);
        }

        /// <summary>
        /// Only records that scores arrived and detaches itself; the board is redrawn from Update.
        /// </summary>
        void Current_OnGotOnlineScores(object sender)
        {
            OnlineScoresPending = true;
            BeatmapManager.Current.OnGotOnlineScores -= Current_OnGotOnlineScores;
        }

        /// <summary>
        /// Removes every handler attached in the constructor, saves the scoreboard mode, frees
        /// resources and closes any dialog still open.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            KeyboardHandler.OnKeyRepeat -= GameBase_OnKeyRepeat;
            InputManager.FullTextFinished();
            MouseManager.OnMouseWheelDown -= GameBase_OnMouseWheelDown;
            MouseManager.OnMouseWheelUp -= GameBase_OnMouseWheelUp;
            MouseManager.OnClick -= GameBase_OnClick;

            GameBase.FadeInComplete -= GameBase_FadeInComplete;

            ConfigManager.sOnlineDefault = OnlineScoreDisplay;

            content.Unload();
            if (spriteManager != null)
                spriteManager.Dispose();
            if (dialog != null) dialog.Close();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Acts on hoverIndex rather than on the sprite clicked. A root toggles its group. An item
        /// not yet loaded gets hoverTime 3000 so the next Update's dwell check loads it. A click on
        /// the loaded item starts.
        /// </summary>
        void pb_OnClick(object sender, EventArgs e)
        {
            keyHoldCache = 0;
            if (hoverIndex < 0) return;

            if (BeatmapTreeManager.MenuItems[hoverIndex].Level == 0)
            {
                HoverLoad();
                return;
            }

            // Read as (hoverTime < 2000 && !hoverLoaded) || hoverIndex != hoverLastLoaded1.
            if (hoverTime < 2000 && !hoverLoaded || hoverIndex != hoverLastLoaded1)
            {
                hoverTime = 3000;
                return;
            }


            Start();
        }

        /// <summary>
        /// Ignored without a current beatmap or during roulette. SelectPlay leads to Play and
        /// SelectEdit to Edit; any other state only plays the sound.
        /// </summary>
        void Start()
        {
            if (BeatmapManager.Current == null || rouletteActive) return;

            HandleInput = false;
            InputManager.FullTextFinished();
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            switch (GameBase.GameState)
            {
                case GameStates.SelectPlay:
                    GameBase.Instance.ChangeMode(GameStates.Play);
                    break;
                case GameStates.SelectEdit:
                    GameBase.Instance.ChangeMode(GameStates.Edit);
                    break;
            }
        }

        public override void Update(GameTime gameTime)
        {
            InputManager.FullText = ChatEngine.IsVisible || HandleInput;

            if (Exiting) return;

            UpdateSearch();

            InputManager.FullText = true;

            // When the preview has stopped and no fade is running, the current beatmap, or the
            // first available one if none, is previewed again.
            if (AudioEngine.AudioState == AudioEngine.AudioStates.Stopped && BeatmapManager.BeatmapAvailable.Count > 0 &&
                GameBase.FadeState == FadeStates.Idle)
            {
                if (BeatmapManager.Current == null)
                    BeatmapManager.Current = BeatmapManager.BeatmapAvailable[0];
                AudioEngine.LoadAndPreviewMp3(BeatmapManager.Current.AudioFilename, true);
            }

            // Counts down by real elapsed milliseconds; at about 16 ms per frame, 800 lasts around
            // 50 frames before the keyboard item loads.
            if (keyCache > 0)
            {
                keyCache -= (int)GameBase.ElapsedMilliseconds;
                if (keyCache <= 0)
                {
                    keyCache = 0;
                    hoverIndex = keyHoverIndex;
                    HoverLoad();
                }
            }

            if (rouletteActive)
            {
                // rouletteCurrent counts frames; even at the starting speed of 0.0001 a step
                // happens at least every second frame.
                if (rouletteCurrent++ > rouletteSpeed)
                {
                    // Advances to the next root item or to a level-1 item whose beatmap is present
                    // and visible; Beatmap is read only for non-root items.
                    do
                    {
                        hoverIndex = (hoverIndex + 1) % BeatmapTreeManager.MenuItems.Count;
                    } while (BeatmapTreeManager.MenuItems[hoverIndex].Level != 0 &&
                             (!BeatmapTreeManager.MenuItems[hoverIndex].Beatmap.BeatmapPresent ||
                              BeatmapTreeManager.MenuItems[hoverIndex].Hidden));

                    // The click volume scales as min(50, speed + 20) / 50 of the effect volume:
                    // 40% at the start, full once the wait reaches 30 frames.
                    if (AudioEngine.Time != AudioEngine.TimeLastFrame)
                        AudioEngine.PlaySample(AudioEngine.s_MenuClick,
                                               (int)
                                               ((Math.Min(50, rouletteSpeed + 20)/50)*AudioEngine.VolumeEffect), 0);
                    rouletteCurrent = 0;
                    // The wait grows 1.4 times per step; from 0.0001 it passes 20 after about 37
                    // steps, so the roulette ends when it exceeds a random limit from 20 to 49.
                    rouletteSpeed *= 1.4F;
                    scrollSpeed = 200;

                    if (rouletteSpeed > GameBase.random.Next(20, 50))
                    {
                        rouletteActive = false;
                        s_Osu2.IsClickable = true;
                        rouletteSpeed = 0.0001f;
                    }

                    HoverLoad();
                    // If the roulette stops on a root item, it advances one more index and loads
                    // that too.
                    if (!rouletteActive && currentLevel == 0)
                    {
                        hoverIndex = (hoverIndex + 1) % BeatmapTreeManager.MenuItems.Count;
                        HoverLoad();
                    }
                }
            }

            if (OnlineScoresPending) ShowScores();

            int visibleCount = BeatmapTreeManager.VisibleCount;
            // Each visible item takes 40 px, so thumbHeight is the full list height.
            int thumbHeight = 40 * visibleCount;
            bool mouseOverList =
                selectionValidArea.Contains(new Point((int) (InputManager.CursorPoint.X/GameBase.WindowRatio),
                                                      (int) (InputManager.CursorPoint.Y/GameBase.WindowRatio)));
            // The mouse drives scrolling only over the list, away from the logo, with no roulette,
            // keyboard hold or dialog.
            if (mouseOverList && !s_Osu2.Hovering && !rouletteActive && keyHoldCache == 0 && dialog == null)
            {
                // Maps cursor y to 0..1 across the window minus 70 px at the top and 80 px at the
                // bottom (scaled); at 480 px high and ratio 1, y=70 gives 0, y=235 gives 0.5 and
                // y=400 gives 1.
                progress =
                    MathHelper.Clamp(InputManager.CursorPosition.Y - 70*GameBase.WindowRatio, 0,
                                     GameBase.WindowHeight - 150*GameBase.WindowRatio)/
                    (GameBase.WindowHeight - 150*GameBase.WindowRatio);
            }
            else if (keyHoldCache > 0)
            {
                progress = keyHoverProgress;
            }
            else
                progress = hoverProgress;

            bool useLargeMode = false;

            int currentPosition = 0;

            int lastGroup = -1;
            int groupOffset = 0;
            bool groupHidden = false;
            int checkSelectedPosition = 0;

            // While the list is being interacted with, the tween duration falls 2% per frame
            // toward 200 for quicker motion. Otherwise it rises back toward 800, for example 200 /
            // 0.98 truncating to 204.
            if (mouseOverList || keyHoldCache > 0)
            {
                if (scrollSpeed > 200)
                    scrollSpeed = (int)(scrollSpeed * 0.98);
            }
            else if (scrollSpeed < 800)
                scrollSpeed = (int)(scrollSpeed / 0.98);

            // Reset each frame, so it stays -1 unless a visible item is hovered below; an active
            // popup returns with it still -1.
            hoverActualCount = -1;

            if (popupMenuActive) return;

            for (int i = 0; i < BeatmapTreeManager.MenuItems.Count; i++)
            {
                // Items without sprites are skipped entirely and take no position.
                if (BeatmapTreeManager.MenuItems[i].SpriteCollection.Count == 0) continue;
                BeatmapTreeItem item = BeatmapTreeManager.MenuItems[i];
                List<pSprite> Sprites = BeatmapTreeManager.MenuItems[i].SpriteCollection;
                pSprite p = BeatmapTreeManager.MenuItems[i].SpriteCollection[0];

                // groupHidden carries the latest root's collapsed state to the items that follow
                // it.
                if (item.Level == 0) groupHidden = item.ChildrenHidden; //root

                int targetOffset = 0;
                int groupItemOffset = 0;

                if (useLargeMode) targetOffset = 80;

                const int TopOffset = 200;

                // Hidden items do not advance the count, so they share the previous visible item's
                // position.
                if (!item.Hidden) ++currentPosition;

                // The expanded root, or below the first item of the active group, becomes the
                // position the list scrolls to when idle.
                if (item.Level == 0 && !item.ChildrenHidden) checkSelectedPosition = currentPosition;

                if (i == keyHoverIndex) keyHoverPosition = currentPosition;

                if (item.Beatmap != null && !groupHidden && item.Level == 1)
                {
                    bool selectedGroup = item.groupNumber == activeGroup;

                    // Items of the active group are shifted 40 px left, and the stagger within it
                    // starts at zero.
                    if (selectedGroup)
                    {
                        groupItemOffset -= 40;
                        groupOffset = 0;
                    }

                    bool isNewGroup = item.groupNumber != lastGroup;
                    lastGroup = item.groupNumber;

                    if (isNewGroup && selectedGroup) checkSelectedPosition = currentPosition;

                    // The first item of each group is forced visible, and each later item in the
                    // same group is staggered 3 px further right; the third item of a group gets 6
                    // px.
                    if (isNewGroup)
                    {
                        groupOffset = 0;
                        item.Hidden = false;
                    }
                    else
                        groupOffset += 3;
                }

                // Only a visible item under the mouse counts, and never during roulette.
                if (p.Hovering && !item.Hidden && !rouletteActive)
                {
                    hoverActualCount = currentPosition;

                    if (hoverIndex == i)
                        hoverTime += GameBase.ElapsedMilliseconds;
                    else
                        hoverTime = 0;

                    //if the track switches to a new beatmap when the previous one hasn't been loaded, don't play a switch sound.
                    if (hoverIndex != i)
                    {
                        // The hover moves on the sixth consecutive frame over a different item, so
                        // sweeping the mouse across the list does not retarget on every frame.
                        if (++hoverChangeDelay > 5)
                        {
                            hoverIndex = i;
                            hoverChangeDelay = 0;

                            if (GameBase.IsActive)
                                AudioEngine.PlaySample(AudioEngine.s_MenuClick);
                        }
                    }
                    else
                    {
                        hoverChangeDelay = 0;
                    }

                    // The hovered item moves down 40 px and 100 px left. useLargeMode stays true
                    // for the rest of the loop, so every later item moves down 80 px to open
                    // space.
                    useLargeMode = true;
                    targetOffset = 40;
                    groupItemOffset -= 100;
                }

                // When the scale changes, each sprite is rescaled from sprite 0 by its TagNumeric
                // percentage; a tag of 10 on scale 1 gives 1.1.
                if (p.CurrentScale != BeatmapTreeManager.MenuItems[i].SpriteCollection[1].CurrentScale)
                    BeatmapTreeManager.MenuItems[i].SpriteCollection.ForEach(
                        px => px.CurrentScale = p.CurrentScale*(100 + px.TagNumeric)/100);

                // y = 200 + offset + position*40 - thumbHeight*progress; with 50 visible items at
                // progress 0.5, position 25 lands at 200 + 1000 - 1000 = 200.
                float y = (TopOffset + targetOffset + currentPosition*40 - thumbHeight*progress);
                // Items bow outward by up to 50 px as they move away from the vertical centre:
                // y=240 adds 0, y=0 or y=480 adds 50. Each nesting level adds another 50 px.
                float x = (300 + groupItemOffset + groupOffset + item.Level*50 + MathHelper.Clamp(Math.Abs(y / 480 - 0.5F) * 100, 0, 200));
                Vector2 target = new Vector2(x,y) ;
                // Eases from the current position toward the target using half the frame time,
                // over scrollSpeed milliseconds.
                Vector2 tweened = spriteManager.tweenValues(p.CurrentPosition, target,
                                                      (int)gameTime.ElapsedGameTime.TotalMilliseconds / 2, 0,
                                                      scrollSpeed, EasingTypes.In);

                for (int sl=0; sl<Sprites.Count; sl++)
                    Sprites[sl].CurrentPosition = firstMove ? target : tweened;

                // Spawns one star particle per frame while audio time advances beside the current
                // beatmap's item. In the All sort the item must also be visible.
                if (item.Beatmap != null && item.Beatmap == BeatmapManager.Current && AudioEngine.Time != AudioEngine.TimeLastFrame)
                {
                    //player
                    if (BeatmapTreeManager.CurrentSortMode != TreeSortMode.All || !item.Hidden)
                    {
                        pSprite sp =
                            new pSprite(SkinManager.Load(@"star2"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                        Vector2.Zero, 0.05F, false, Color.White);
                        sp.CurrentScale = 0.8F;
                        Transformation t = new Transformation(TransformationType.Scale, 1, 2, GameBase.Time,
                                                              GameBase.Time + 1000);
                        t.Type |= TransformationType.Fade | TransformationType.Movement | TransformationType.Rotation;
                        // A particle starts at x=650 within 20 px of the item's y. Over one second
                        // it travels 140 to 999 px left, doubles in scale, fades out and turns
                        // between random angles in [-2, 2) radians.
                        t.StartPosition = new Vector2(650, Sprites[0].CurrentPosition.Y + GameBase.random.Next(-20, 20));
                        t.EndPosition = t.StartPosition -
                                        new Vector2(GameBase.random.Next(140, 1000), 0);
                        t.StartAlpha = 1;
                        t.EndAlpha = 0;
                        t.StartRotation = (float)(GameBase.random.NextDouble() * 4 - 2);
                        t.EndRotation = (float)(GameBase.random.NextDouble() * 4 - 2);
                        t.Easing = EasingTypes.In;

                        sp.Transformations.Add(t);
                        spriteManager.Add(sp);
                    }
                }
            }

            //scroller stuffs
            if (currentPosition > 0)
            {
                // Fractions of the visible count, for example position 10 of 40 gives 0.25; an
                // empty list resets only hoverProgress.
                hoverProgress = (float) checkSelectedPosition/(float) currentPosition;
                keyHoverProgress = (float) keyHoverPosition/(float) currentPosition;
            }
            else
                hoverProgress = 0;

            // Dwell load: after 1 second on a level-1 item that is not yet loaded, with the window
            // active and the mouse over the list, it loads once. Any failing condition clears
            // hoverLoaded.
            if (hoverTime > 1000 && hoverIndex != hoverLastLoaded1 && hoverIndex<BeatmapTreeManager.MenuItems.Count && BeatmapTreeManager.MenuItems[hoverIndex].Level == 1 && GameBase.IsActive && mouseOverList)
            {
                if (!hoverLoaded && keyHoldCache == 0)
                    HoverLoad();
            }
            else
                hoverLoaded = false;

            hoverCurrent = (hoverIndex == hoverLastLoaded1);

            firstMove = false;
            base.Update(gameTime);
        }

        /// <summary>
        /// Filters the tree by the global text box. It skips while chat is open or a fade runs, and
        /// it works only when the typed text differs from what is shown, so each change is
        /// processed once.
        /// </summary>
        void UpdateSearch()
        {
            if (ChatEngine.IsVisible || GameBase.FadeState != FadeStates.Idle)
                return;

            if (InputManager.TextBox.Text.Length > 0 && InputManager.TextBox.Text != searchQuery.Text)
            {
                searchQuery.Text = InputManager.TextBox.Text;

                ShowSearch();

                rankedOnlyCheckbox.Checked = false;

                // Only the first change records the tab to return to, and the search itself always
                // runs on the All tree.
                if (beforeSearch == TreeSortMode.None)
                    beforeSearch = BeatmapTreeManager.CurrentSortMode;
                if (BeatmapTreeManager.CurrentSortMode != TreeSortMode.All)
                    LoadTree(TreeSortMode.All);

                int n = 0;
                List<string> uniqueSongs = new List<string>();
                int lastItem = -1;

                // Filtering happens only when the tree is in All mode.
                if (BeatmapTreeManager.CurrentSortMode == TreeSortMode.All)
                {
                    scrollSpeed = 200;
                    foreach (BeatmapTreeItem item in BeatmapTreeManager.MenuItems)
                    {
                        if (item.Beatmap == null || (!item.Beatmap.BeatmapPresent && GameBase.GameState == GameStates.SelectPlay)) continue;

                        // Case-insensitive substring match against the display title or the
                        // creator.
                        if (item.Beatmap.DisplayTitle.ToLower().Contains(searchQuery.Text.ToLower()) || item.Beatmap.Creator.ToLower().Contains(searchQuery.Text.ToLower()))
                        {
                            item.Level = 1;
                            n++;

                            // Title plus creator counts distinct sets among the matches, so
                            // several difficulties of one set count once.
                            string key = item.Beatmap.SortTitle + item.Beatmap.Creator;
                            if (!uniqueSongs.Contains(key))
                                uniqueSongs.Add(key);

                            // Despite its name, lastItem keeps the index of the first match.
                            if (lastItem == -1)
                                lastItem = BeatmapTreeManager.MenuItems.IndexOf(item);

                            if (item.groupNumber == activeGroup || item.newGroup) item.Show();
                            if (item.SingleItem || item.groupNumber == activeGroup)
                                for (int i = 3; i < item.SpriteCollection.Count; i++) item.SpriteCollection[i].FadeIn(300);
                            else
                                for (int i = 3; i < item.SpriteCollection.Count; i++) item.SpriteCollection[i].FadeOut(300);

                            item.SearchHidden = false;
                        }
                        else
                        {
                            // Non-matching items are hidden at level 2 and flagged SearchHidden,
                            // which UpdateList respects during a search.
                            item.Level = 2;
                            item.Hidden = true;
                            item.SearchHidden = true;
                            item.SpriteCollection.ForEach(p => p.FadeOut(50));
                        }
                    }
                }

                if (searchMode)
                {
                    // For example, 1 gives "1 match found!" and 3 gives "3 matches found!".
                    if (n > 0)
                        searchInfo.Text = n + " match" + (n > 1 ? "es" : "") + " found!";
                    else
                        searchInfo.Text = "No matches found. Hit 'esc' to reset.";
                }

                // When every match belongs to one set, its first matching item loads automatically
                // unless it is already loaded.
                if (uniqueSongs.Count == 1)
                {
                    if (hoverLastLoaded1 != lastItem)
                    {
                        hoverIndex = lastItem;
                        HoverLoad();
                    }
                }
            }
            else if (InputManager.TextBox.Text.Length == 0)
                ResetSearch();
        }

        /// <summary>
        /// Loads the item at hoverIndex. A root with children toggles its group and, if the group
        /// was open, stops there. An item with a beatmap becomes BeatmapManager.Current. The
        /// header, audio preview, scores and highlight colours then follow the current beatmap.
        /// With hoverIndex -1 only that last part runs.
        /// </summary>
        internal void HoverLoad()
        {
            ScorePage = 0;

            // Outstanding requests on the beatmap being left are cancelled before Current changes.
            if (BeatmapManager.Current != null)
                BeatmapManager.Current.CancelRequests();

            if (hoverIndex >= 0)
            {
                currentLevel = BeatmapTreeManager.MenuItems[hoverIndex].Level;
                
                if (BeatmapTreeManager.MenuItems[hoverIndex].Children.Count > 0)
                {
                    // Clicking an expanded root collapses it, resets the colours of the root in
                    // hoverLastLoaded0, clears that index and returns without changing the current
                    // beatmap.
                    if (!BeatmapTreeManager.MenuItems[hoverIndex].ChildrenHidden)
                    {
                        BeatmapTreeManager.MenuItems[hoverIndex].HideChildren();
                        
                        BeatmapTreeManager.MenuItems[hoverLastLoaded0].SpriteCollection[0].FadeColour(
                            BeatmapTreeItem.colourRootInactive,
                            200);
                        BeatmapTreeManager.MenuItems[hoverLastLoaded0].UnselectedColour =
                            BeatmapTreeItem.colourRootInactive;
                        BeatmapTreeManager.MenuItems[hoverLastLoaded0].SpriteCollection[1].StartColour = Color.White;

                        hoverLastLoaded0 = -1;
                        return;
                    }
                    else
                    {
                        // Expanding: this root turns active with black text, the previously
                        // expanded root returns to inactive, and every other group is collapsed
                        // before this one opens.
                        BeatmapTreeManager.MenuItems[hoverIndex].SpriteCollection[0].FadeColour(
                            BeatmapTreeItem.colourRootActive,
                            200);
                        BeatmapTreeManager.MenuItems[hoverIndex].UnselectedColour =
                            BeatmapTreeItem.colourRootActive;
                        BeatmapTreeManager.MenuItems[hoverIndex].SpriteCollection[1].StartColour = Color.Black;

                        if (hoverLastLoaded0 >= 0)
                        {
                            BeatmapTreeManager.MenuItems[hoverLastLoaded0].SpriteCollection[0].FadeColour(
                                BeatmapTreeItem.colourRootInactive,
                                200);
                            BeatmapTreeManager.MenuItems[hoverLastLoaded0].UnselectedColour =
                                BeatmapTreeItem.colourRootInactive;
                            BeatmapTreeManager.MenuItems[hoverLastLoaded0].SpriteCollection[1].StartColour =
                                Color.White;
                        }

                        hoverLastLoaded0 = hoverIndex;
                        foreach (BeatmapTreeItem item in BeatmapTreeManager.MenuItems)
                            item.HideChildren();

                        BeatmapTreeManager.MenuItems[hoverIndex].ShowChildren();

                        openLevel = hoverIndex;
                        openParent = BeatmapTreeManager.MenuItems[hoverIndex];
                    }
                }

                if (BeatmapTreeManager.MenuItems[hoverIndex].Beatmap != null)
                {
                    hoverLoaded = true;
                    BeatmapManager.Current = BeatmapTreeManager.MenuItems[hoverIndex].Beatmap;
                    activeGroup = BeatmapTreeManager.MenuItems[hoverIndex].groupNumber;
                }

                // Visibility is re-evaluated after the change of active group and open parent; a
                // root item returns right after this.
                UpdateList(false);

                if (BeatmapTreeManager.MenuItems[hoverIndex].Beatmap == null) return;

                keyCache = 0;
                // The keyboard cursor's highlight is cleared and the cursor follows the loaded
                // item.
                if (keyHoverIndex != hoverIndex && keyHoverIndex >= 0)
                {
                    BeatmapTreeManager.MenuItems[keyHoverIndex].SpriteCollection[0].FadeColour(
                        BeatmapTreeManager.MenuItems[keyHoverIndex].UnselectedColour, 50);
                    keyHoverIndex = hoverIndex;
                }
            }
            {
                // Total length in ms is split into minutes and seconds; 185000 becomes 3 and 5,
                // shown as "03:05".
                int lengthMinutes = BeatmapManager.Current.TotalLength/60000;
                int lengthSeconds = (BeatmapManager.Current.TotalLength%60000)/1000;

                details.Text = BeatmapManager.Current.DisplayTitle;
                details3.Text =
                    String.Format("Length: {0:00}:{1:00}  BPM: {2:0} Hits: {3}", lengthMinutes, lengthSeconds,
                                  BeatmapManager.Current.BeatsPerMinute, BeatmapManager.Current.ObjectCount);
                if (BeatmapManager.Current.Creator.Length > 0)
                    details2.Text = String.Format("Beatmap by {0}", BeatmapManager.Current.Creator);
                else details2.Text = "";

                if (!rouletteActive)
                {
                    // Reselecting a map that uses the audio already playing keeps it playing
                    // instead of restarting the preview, except on the first selection.
                    if (BeatmapManager.Current.AudioFilename == AudioEngine.audioFilename && !FirstSelection)
                        AudioEngine.continuePlayback = true;

                    FirstSelection = false;

                    UpdateRankedIcon();

                    AudioEngine.LoadAndPreviewMp3(BeatmapManager.Current.AudioFilename, true);
                    details.FadeInFromZero(400);
                    details2.FadeInFromZero(400);
                    details3.FadeInFromZero(400);
                    ShowScores();

                    // A semi-transparent white flash covering the whole window fades out over 500
                    // ms.
                    pSprite p =
                        new pSprite(GameBase.WhitePixel, FieldTypes.WindowNone, OriginTypes.TopLeft, ClockTypes.Game,
                                    Vector2.Zero, 1, false, new Color(255, 255, 255, 120));
                    p.UseVectorScale = true;
                    p.VectorScale = new Vector2(GameBase.WindowWidth, GameBase.WindowHeight);
                    p.FadeOut(500);
                    spriteManager.Add(p);
                }

                if (hoverLastLoaded1 != hoverIndex)
                {
                    // During roulette the highlight is set instantly, since steps come faster than
                    // a 200 ms fade.
                    if (rouletteActive)
                    {
                        BeatmapTreeManager.MenuItems[hoverIndex].SpriteCollection[0].StartColour =
                            new Color(245, 245, 245, 200);
                    }
                    else
                    {
                        BeatmapTreeManager.MenuItems[hoverIndex].SpriteCollection[0].FadeColour(
                            new Color(245, 245, 245, 200), 200);
                    }
                    BeatmapTreeManager.MenuItems[hoverIndex].SpriteCollection[1].StartColour = Color.Black;
                    BeatmapTreeManager.MenuItems[hoverIndex].SpriteCollection[2].StartColour = Color.Black;

                    // The previously loaded item returns to its unselected colour and white text.
                    if (hoverLastLoaded1 >= 0)
                    {
                        BeatmapTreeManager.MenuItems[hoverLastLoaded1].SpriteCollection[0].FadeColour(
                            BeatmapTreeManager.MenuItems[hoverLastLoaded1].UnselectedColour, 200);
                        BeatmapTreeManager.MenuItems[hoverLastLoaded1].SpriteCollection[1].StartColour = Color.White;
                        BeatmapTreeManager.MenuItems[hoverLastLoaded1].SpriteCollection[2].StartColour = Color.White;
                    }

                    hoverLastLoaded1 = hoverIndex;
                }
            }
        }

        void UpdateRankedIcon()
        {
            if (BeatmapManager.Current.submissionStatus == SubmissionStatus.Ranked)
            {
                rankedHeart.FadeIn(400);

                // Ranked: two chained scale steps, 0.92 to 1.4 in 200 ms, then back to 1 in the
                // next 200 ms.
                Transformation t = new Transformation(TransformationType.Scale, 0.92F, 1.4F, GameBase.Time,
                                                          GameBase.Time + 200);
                t.Easing = EasingTypes.Out;
                Transformation t2 = new Transformation(TransformationType.Scale, 1.4F, 1F, GameBase.Time + 200,
                                                          GameBase.Time + 400);
                t2.Easing = EasingTypes.Out;
                
                rankedHeart.Transformations.Add(t);
                rankedHeart.Transformations.Add(t2);
            }
            else
            {
                rankedHeart.FadeOut(500);
                
                Transformation t2 = new Transformation(TransformationType.Scale, 1F, 0.8F, GameBase.Time,
                                                          GameBase.Time + 500);
                t2.Easing = EasingTypes.In;
                rankedHeart.Transformations.Add(t2);
            }
        }

        /// <summary>
        /// Recomputes which beatmap items show. An item shows when its parent is null or the open
        /// parent, it is above level 0, and it is in the active or a new group. It must also pass
        /// the search and ranked-only filters. Items that fail are set to level 2 and hidden.
        /// </summary>
        void UpdateList(bool instant)
        {
            foreach (BeatmapTreeItem item in BeatmapTreeManager.MenuItems)
                if (item.Beatmap != null)
                    if ((item.Parent == null || item.Parent == openParent) && item.Level > 0 && (item.groupNumber == activeGroup || item.newGroup) && (!searchMode || !item.SearchHidden) && (!RankedOnly || item.Beatmap.submissionStatus == SubmissionStatus.Ranked))
                    {
                        //show items
                        item.Hidden = false;
                        item.Level = 1;
                        // The first three sprites always fade in; extra sprites from index 3 show
                        // only for single items or the active group.
                        for (int i = 0; i < 3; i++)
                            item.SpriteCollection[i].FadeIn(300);

                        if (item.SingleItem || item.groupNumber == activeGroup)
                            for (int i = 3; i < item.SpriteCollection.Count; i++)
                                item.SpriteCollection[i].FadeIn(300);
                        else
                            for (int i = 3; i < item.SpriteCollection.Count; i++)
                                item.SpriteCollection[i].FadeOut(300);

                        // The active group shows titles without the artist, while other groups
                        // show the sort title.
                        if (item.groupNumber == activeGroup)
                            item.SpriteCollection[1].Text = item.Beatmap.DisplayTitleNoArtist;
                        else
                            item.SpriteCollection[1].Text = item.Beatmap.SortTitle;
                    }
                    else
                    {
                        //hide items
                        item.Level = 2;
                        // instant hides without fading, as used right after LoadTree.
                        for (int i = 0; i < item.SpriteCollection.Count; i++)
                            item.Hide(instant);
                    }
        }

        void RefreshScores()
        {
            // Skipped while received scores are still waiting to be shown, and in local mode.
            if (OnlineScoresPending || !OnlineScoreDisplay) return;

            rankingDetails.Text = "Loading..";
            BeatmapManager.Current.GetOnlineScores();
            BeatmapManager.Current.OnGotOnlineScores += Current_OnGotOnlineScores;
        }

        void PrevPage()
        {
            // Below page 0 the page is clamped and nothing is redrawn.
            if (--ScorePage < 0) ScorePage = 0;
            else ShowScores();
        }

        void NextPage()
        {
            // Advances only if the next page has entries: with 17 scores, pages 0, 1 and 2 exist,
            // and (2 + 1) * 8 = 24 stops further steps.
            if ((ScorePage + 1) * SCORES_PER_PAGE < BeatmapManager.Current.OnlineScores.Count)
            {
                ScorePage++;
                ShowScores();
            }
        }

        /// <summary>
        /// Lets outside callers choose between fetching online scores again and redrawing what is
        /// already held.
        /// </summary>
        internal void ShowScores(bool refresh)
        {
            if (refresh) RefreshScores();
            else ShowScores();
        }

        /// <summary>
        /// Rebuilds the score board for the current beatmap in play mode. Old sprites fade out,
        /// online or local scores are chosen, the paging buttons are updated, and rows or a
        /// placeholder are drawn.
        /// </summary>
        void ShowScores()
        {
            if (BeatmapManager.Current == null || !PlayMode) return;

            ClearScores();

            List<Score> active;
            string footerText = "";

            if (OnlineScoreDisplay)
            {
                rankingModeButton.Text = "Online Ranking";

                // The footer appears only when there is at least one page; 17 scores give "page 1
                // of 3" on page 0.
                if (Math.Ceiling(BeatmapManager.Current.OnlineScores.Count/(double) SCORES_PER_PAGE) > 0)
                    footerText = String.Format("Currently viewing page {0} of {1}", ScorePage + 1,
                                               Math.Ceiling(BeatmapManager.Current.OnlineScores.Count/
                                                            (double) SCORES_PER_PAGE));
                // With no online scores and nothing waiting, a fetch starts and the board stays
                // empty until the callback sets OnlineScoresPending.
                if (!OnlineScoresPending && BeatmapManager.Current.OnlineScores.Count == 0)
                {
                    RefreshScores();
                    return;
                }

                active = BeatmapManager.Current.OnlineScores;
                BeatmapManager.Current.OnGotOnlineScores -= Current_OnGotOnlineScores;
                OnlineScoresPending = false;
            }
            else
            {
                rankingModeButton.Text = "Local Ranking";
                footerText = "Click the globe icon to go online!";
                active = BeatmapManager.Current.Scores;
            }

            // Previous shows only online past page 0; next shows while the page is below the last
            // one, for example page 1 of 3.
            if (ScorePage > 0 && OnlineScoreDisplay)
            {
                rankPrev.IsClickable = true;
                rankPrev.Transformations.Clear();
                rankPrev.Transformations.Add(new Transformation(TransformationType.Fade, rankPrev.CurrentColour.A/255F,
                                                                1, GameBase.Time, GameBase.Time + 300));
            }
            else
            {
                rankPrev.IsClickable = false;
                rankPrev.Transformations.Clear();
                rankPrev.FadeOut(300);
            }

            if (ScorePage < Math.Ceiling(BeatmapManager.Current.OnlineScores.Count/(double) SCORES_PER_PAGE) - 1 && OnlineScoreDisplay)
            {
                rankNext.IsClickable = true;
                rankNext.Transformations.Clear();
                rankNext.Transformations.Add(new Transformation(TransformationType.Fade, rankNext.CurrentColour.A/255F,
                                                                1, GameBase.Time, GameBase.Time + 300));
            }
            else
            {
                rankNext.IsClickable = false;
                rankNext.FadeOut(300);
            }

            if (OnlineScoreDisplay)
            {
                rankRefresh.IsClickable = true;
                rankRefresh.Transformations.Clear();
                rankRefresh.Transformations.Add(new Transformation(TransformationType.Fade,
                                                                   rankRefresh.CurrentColour.A/255F, 1, GameBase.Time,
                                                                   GameBase.Time + 300));
            }
            else
            {
                rankRefresh.IsClickable = false;
                rankRefresh.FadeOut(300);
            }

            int placeOnPage = 1;
            int yOffset = 110;
            if (active != null && active.Count > 0)
            {
                Vector2 changeVector = new Vector2(200, 0);
                // Draws at most eight rows, from page*8 to the end of the page or of the list.
                for (int i = ScorePage * SCORES_PER_PAGE; i < Math.Min(ScorePage * SCORES_PER_PAGE + SCORES_PER_PAGE, active.Count) ; i++)
                {
                    // Rows appear 50 ms apart, each fading in over 200 ms while sliding 200 px in
                    // from the left over 230 ms.
                    int t = (placeOnPage * 50) + GameBase.Time;
                    Score s = active[i];
                    Transformation scoreTransformation = new Transformation(TransformationType.Fade, 0, 1, t, t + 200);

                    // Rank number counts across pages; the first row of page 1 is "#9".
                    string name = string.Format("#{0} {1}", ScorePage * SCORES_PER_PAGE + placeOnPage++, s.playerName);
                    string score = string.Format("Score: {0:0,0} Combo: {1:0,0}", s.totalScore, s.maxCombo);

                    pSprite scoreText =
                        new pText(name, 18, new Vector2(30, yOffset - 4), Vector2.Zero, 0.4F, true, Color.TransparentWhite, true);
                    Transformation scoreTransformation2 = new Transformation(scoreText.StartPosition - changeVector, scoreText.StartPosition, t, t + 230);
                    scoreTransformation2.Easing = EasingTypes.In;
                    scoreText.Transformations.Add(scoreTransformation2);
                    scoreText.Transformations.Add(scoreTransformation);
                    scoreList.Add(scoreText);

                    scoreText = new pText(score, 14, new Vector2(46, 14 + yOffset), Vector2.Zero, 0.4F, true,
                                          Color.TransparentWhite, true);
                    scoreTransformation2 = new Transformation(scoreText.StartPosition - changeVector, scoreText.StartPosition, t, t + 230);
                    scoreTransformation2.Easing = EasingTypes.In;
                    scoreText.Transformations.Add(scoreTransformation2);
                    scoreText.Transformations.Add(scoreTransformation);
                    scoreList.Add(scoreText);

                    try
                    {
                        // S and XH ranks draw two copies of the badge 4 px apart; XH loads the
                        // "SH" texture, and other ranks use their enum name.
                        if (s.ranking == Rankings.S || s.ranking == Rankings.XH)
                        {
                            string rankTexture = @"ranking-" + (s.ranking == Rankings.S ? "S" : "SH");

                            scoreText =
                                new pSprite(content.Load<Texture2D>(rankTexture), FieldTypes.Window,
                                            OriginTypes.Centre,
                                            ClockTypes.Game, new Vector2(13, 15 + yOffset), 0.4F, true,
                                            Color.TransparentWhite);
                            scoreText.CurrentScale = 0.09F;
                            scoreTransformation2 = new Transformation(scoreText.StartPosition - changeVector,
                                                                         scoreText.StartPosition, t, t + 230);
                            scoreTransformation2.Easing = EasingTypes.In;
                            scoreText.Transformations.Add(scoreTransformation2);
                            scoreText.Transformations.Add(scoreTransformation);
                            scoreList.Add(scoreText);

                            scoreText =
                                new pSprite(content.Load<Texture2D>(rankTexture), FieldTypes.Window,
                                            OriginTypes.Centre,
                                            ClockTypes.Game, new Vector2(17, 15 + yOffset), 0.41F, true,
                                            Color.TransparentWhite);
                            scoreTransformation2 = new Transformation(scoreText.StartPosition - changeVector,
                                                                         scoreText.StartPosition, t, t + 230);
                            scoreTransformation2.Easing = EasingTypes.In;
                            scoreText.Transformations.Add(scoreTransformation2);
                            scoreText.CurrentScale = 0.09F;
                            scoreText.Transformations.Add(scoreTransformation);
                            scoreList.Add(scoreText);
                        }
                        else
                        {
                            scoreText =
                                new pSprite(content.Load<Texture2D>(@"ranking-" + s.ranking), FieldTypes.Window,
                                            OriginTypes.Centre,
                                            ClockTypes.Game, new Vector2(15, 15 + yOffset), 0.4F, true,
                                            Color.TransparentWhite);
                            scoreTransformation2 = new Transformation(scoreText.StartPosition - changeVector,
                                                                         scoreText.StartPosition, t, t + 230);
                            scoreTransformation2.Easing = EasingTypes.In;
                            scoreText.Transformations.Add(scoreTransformation2);
                            scoreText.CurrentScale = 0.09F;
                            scoreText.Transformations.Add(scoreTransformation);
                            scoreList.Add(scoreText);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // The background row carries the Score, which score_OnClick reads back from
                    // Tag. Its depth rises by i/1000 per row, and its tooltip lists date, hit
                    // counts, accuracy as a percentage with two decimals, and mods.
                    scoreText = new pSprite(SkinManager.Load(@"menu-button-background"), FieldTypes.Window,
                        OriginTypes.CentreLeft, ClockTypes.Game, new Vector2(-10, 15 + yOffset), 0.1F + i / 1000F, true, new Color(0, 0, 0, 25), s)
                                     {
                                         ToolTip =
                                             String.Format(
                                                 "Achieved on {0}\n300:{1} 100:{2} 50:{3} Miss:{4}\nAccuracy:{5:0.00}%\nMods:{6}", s.date,
                                                 s.count300, s.count100, s.count50, s.countMiss,
                                                 s.accuracy * 100,
                                                 ModManager.Format(s.enabledMods))
                                     };

                    // The background fades only to 0.1 alpha; its hover effect raises it to full.
                    scoreTransformation2 = new Transformation(scoreText.StartPosition-changeVector, scoreText.StartPosition, t, t + 230);
                    scoreTransformation2.Easing = EasingTypes.In;
                    scoreTransformation2.Type |= TransformationType.Fade;
                    scoreTransformation2.StartAlpha = 0;
                    scoreTransformation2.EndAlpha = 0.1F;
                    scoreText.CurrentColour = Color.TransparentWhite;
                    scoreText.Transformations.Add(scoreTransformation2);
                    scoreText.OnClick += score_OnClick;
                    scoreText.CurrentScale = 0.55F;

                    scoreText.IsClickable = true;
                    scoreText.HoverEffect = new Transformation(TransformationType.Fade, 0.1F, 1, 0, 200);
                    scoreList.Add(scoreText);

                    yOffset += 33;
                }
            }
            else
            {
                // Empty board: a placeholder fades in while sliding 30 px down. Online mode swaps
                // its image by submission status.
                checkButton =
                    new pSprite(content.Load<Texture2D>(@"selection-norecords"), FieldTypes.Window, OriginTypes.Centre,
                                ClockTypes.Game, new Vector2(118, yOffset + 60), 0.1F, true, Color.TransparentWhite);
                checkButton.FadeIn(400);
                checkButton.MoveTo(checkButton.CurrentPosition + new Vector2(0, 30), 400, EasingTypes.In);

                if (OnlineScoreDisplay)
                {
                    switch (BeatmapManager.Current.submissionStatus)
                    {
                        case SubmissionStatus.NotSubmitted:
                            checkButton.Texture = content.Load<Texture2D>(@"selection-notsubmitted");
                            break;
                        case SubmissionStatus.Pending:
                            checkButton.Texture = content.Load<Texture2D>(@"selection-notranked");
                            break;
                        // Update available: the placeholder becomes clickable, with a pulse sprite
                        // kept in its Tag. The pulse holds alpha 0 for 400 ms, then repeats a
                        // one-second fade from 1 to 0 while scaling from 1 to 2.
                        case SubmissionStatus.UpdateAvailable:
                            checkButton.Texture = content.Load<Texture2D>(@"selection-update");
                            checkButton.OnClick += checkBeatmapUpdates_OnClick;
                            checkButton.HoverEffect = new Transformation(Color.White, Color.LimeGreen, 0, 200);
                            checkButton.IsClickable = true;

                            pSprite updatePulse =
                                new pSprite(content.Load<Texture2D>(@"selection-update"), FieldTypes.Window,
                                            OriginTypes.Centre,
                                            ClockTypes.Game, new Vector2(118, yOffset + 90), 0.11F, true,
                                            Color.TransparentWhite);
                            updatePulse.Transformations.Add(new Transformation(TransformationType.Fade, 0, 0,
                                                                         GameBase.Time, GameBase.Time + 400));

                            Transformation bounceTransformation = new Transformation(TransformationType.Fade | TransformationType.Scale, 1, 2,
                                                                                     GameBase.Time + 400,
                                                                                     GameBase.Time + 1400);

                            checkButton.Tag = updatePulse;

                            bounceTransformation.StartAlpha = 1;
                            bounceTransformation.EndAlpha = 0;
                            bounceTransformation.Loop = true;
                            bounceTransformation.Easing = EasingTypes.In;
                            scoreList.Add(updatePulse);
                            updatePulse.Transformations.Add(bounceTransformation);
                            updatePulse.IsLoopable = true;
                            break;
                        case SubmissionStatus.Ranked:
                            checkButton.Texture = content.Load<Texture2D>(@"selection-norecords");
                            break;
                    }
                }

                scoreList.Add(checkButton);
            }

            rankingDetails.Text = footerText;

            // The ranked icon is refreshed here as well as in HoverLoad.
            UpdateRankedIcon();

            spriteManager.Add(scoreList.ToArray());
        }

        /// <summary>
        /// Old sprites are disabled, lowered 0.01 in depth and faded over 300 ms; they stay in the
        /// sprite manager while the list empties.
        /// </summary>
        void ClearScores()
        {
            foreach (pSprite p in scoreList)
            {
                p.IsClickable = false;
                p.HoverEffect = null;
                p.AlwaysDraw = false;
                p.Depth -= 0.01F;
                p.FadeOut(300);
            }

            scoreList.Clear();
        }

        void checkBeatmapUpdates_OnClick(object sender, EventArgs e)
        {
            // Confirmation is asked only when the configured user is the beatmap's creator, since
            // local edits to the map would be overwritten.
            if (BeatmapManager.Current.Creator != ConfigManager.sUsername ||
                DialogResult.OK ==
                MessageBox.Show(
                    "Retrieving the latest version will destroy ALL local changes to this beatmap.  Are you sure you want to do this?",
                    "osu!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1))
            {
                pSprite s = (pSprite)sender;
                s.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0.2F, GameBase.Time,
                                                         GameBase.Time + 400));
                // Reversing the pulse sprite's first transformation swaps its fade; the failure
                // path reverses it again.
                if (s.Tag != null)
                    ((pSprite)s.Tag).Transformations[0] = ((pSprite)s.Tag).Transformations[0].CloneReverse();
                s.IsClickable = false;

                try
                {
                    // The download goes next to the beatmap with a trailing underscore, so the
                    // existing file stays until the download succeeds.
                    newBeatmapName = BeatmapManager.Current.Filename + "_";
                    updatingBeatmap = BeatmapManager.Current;
                    FileRequest fnr =
                        new FileRequest(BeatmapManager.Current.Filename + "_",
                                        "http://beatmaps.example/web/maps/" +
                                        Path.GetFileName(BeatmapManager.Current.Filename));
                    fnr.onFinish += c_DownloadFileCompleted;
                    NetManager.AddRequest(fnr);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Completion handler for the update download; on success the new file replaces the old,
        /// and on failure the update button is restored.
        /// </summary>
        void c_DownloadFileCompleted(string _location, Exception e)
        {
            if (e == null)
            {
                // The old file is deleted and the download is moved into place under the name
                // without underscore.
                File.Delete(newBeatmapName.Trim('_'));
                File.Move(newBeatmapName, newBeatmapName.Trim('_'));

                // Reprocessing the headers changes the checksum, so favourite entries are moved
                // from the old checksum to the new one.
                string oldChecksum = updatingBeatmap.BeatmapChecksum;
                bool favA = GameBase.FavouritesA.Contains(updatingBeatmap.BeatmapChecksum), favB = GameBase.FavouritesB.Contains(updatingBeatmap.BeatmapChecksum);
                BeatmapManager.ProcessHeaders(updatingBeatmap);

                if (favA) { GameBase.FavouritesA.Remove(oldChecksum); GameBase.FavouritesA.Add(updatingBeatmap.BeatmapChecksum); }
                if (favB) { GameBase.FavouritesB.Remove(oldChecksum); GameBase.FavouritesB.Add(updatingBeatmap.BeatmapChecksum); }

                RefreshScores();
            }
            else
            {
                // On failure the button becomes clickable again, the pulse is restored and any
                // partial download is removed.
                checkButton.IsClickable = true;
                checkButton.FadeIn(100);
                NotificationManager.ShowMessage("An update could not be downloaded at this time.");
                if (checkButton.Tag != null)
                    ((pSprite) checkButton.Tag).Transformations[0] =
                        ((pSprite) checkButton.Tag).Transformations[0].CloneReverse();

                if (File.Exists(newBeatmapName))
                    File.Delete(newBeatmapName);
            }
        }

        /// <summary>
        /// Right-click opens the score detail dialog; a left click loads the score as a replay and
        /// switches to the ranking screen.
        /// </summary>
        static void score_OnClick(object sender, EventArgs e)
        {
            if (MouseManager.MouseRight == ButtonState.Pressed)
            {
                GameBase.ShowDialog(new ScoreDialog((Score)((pSprite)sender).Tag));
                return;
            }
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            InputManager.ReplayScore = (Score)((pSprite)sender).Tag;
            InputManager.ReplayMode = true;

            GameBase.Instance.ChangeMode(GameStates.Rank);
        }

        public override void Draw(GameTime gameTime)
        {
            if (Exiting) return;

            // Without beat sync the pulse follows the wall clock: position within the current
            // second over a 1000 ms cycle.
            int time = gameTime.TotalGameTime.Milliseconds % 1000;
            int duration = 1000;

            if (BeatmapManager.Current != null && AudioEngine.beatSync && AudioEngine.Time - AudioEngine.beatOffset > 0)
            {
                // With beat sync, time is the position inside the current beat; beatLength 500,
                // offset 100 and time 1350 give 1250 % 500 = 250 of 500.
                time = (int) ((AudioEngine.Time - AudioEngine.beatOffset)%AudioEngine.beatLength);
                duration = (int) AudioEngine.beatLength;
            }

            // Across each cycle the base logo eases from scale 0.45 to 0.4. The black layer eases
            // from 0.7 alpha to 0 while growing from 0.45 to 0.49.
            s_Osu.CurrentScale = SpriteManager.easeInVal(time, 0.45f, 0.4f, duration);
            s_Osu1.CurrentColour = new Color(0, 0, 0, (byte) (255*(SpriteManager.easeInVal(time, 0.7f, 0f, duration))));
            s_Osu1.CurrentScale = SpriteManager.easeInVal(time, 0.45f, 0.49f, duration);

            base.Draw(gameTime);
            spriteManager.Draw();
        }

        public override void Initialize()
        {
            base.Initialize();

            // When Exiting is set, CheckHasPlayable has already called LoadComplete.
            if (!Exiting) GameBase.LoadComplete();
        }
    }
}
