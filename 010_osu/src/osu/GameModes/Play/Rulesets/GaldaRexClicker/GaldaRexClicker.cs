/*
 * Runs a clicker screen in which clicking a central sprite, or pressing one of four bound keys
 * while hovering it, raises a decimal click total that is kept in GaldaRexDatabase and reported to
 * a remote service. Initialize builds the sprites, the leaderboard button and a sliding rewards
 * panel, then requests a session. Uploads run only once a session id exists, and they go one at a
 * time through a single WebClient, with flags recording any that wait. Each click goes through
 * GaldaRexCookie_OnClick and CheckMilestone, which unlocks stored rewards at fixed totals. Update
 * measures clicks per second and animates the panel, Draw pulses the sprites to the beat, and
 * Dispose saves and sends a closing upload.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Newtonsoft.Json;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Menus;
using osu.GameplayElements.Beatmaps;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using TextAlignment = Zallevan.Engine.Graphics.Font.TextAlignment;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Helpers;
using osu.Input;
using osu.Localisation;
using osu.Input.Handlers;
using osu.Online;
using osu_common;
using osu_common.Helpers;

namespace osu.GameModes.Play.Rulesets.GaldaRexClicker;

internal class GaldaRexClicker : DrawableGameComponent
{
    /// <summary>
    /// Audio visualisation drawn around the cookie; Draw sets its position, radius and alpha every
    /// frame before updating and drawing it.
    /// </summary>
    private MenuVisualisation vis = new MenuVisualisation();
    /// <summary>
    /// Holds the two cookie sprites, the back button and the star effects; drawn between the
    /// background layer and the overlay.
    /// </summary>
    private SpriteManager spriteManager;
    /// <summary>
    /// Bottom layer with the black fill and the dimmed menu background, drawn first in Draw.
    /// </summary>
    private SpriteManager spriteManagerBackground;
    /// <summary>
    /// Top layer for the texts, the leaderboard button and the rewards grip sprites; drawn after
    /// the visualisation and snow.
    /// </summary>
    private SpriteManager spriteManagerOverlay;
    /// <summary>
    /// Main clickable sprite; its Hovering state also gates keyboard clicks and the hover bonus.
    /// </summary>
    private pSprite galdaRexCookie;
    /// <summary>
    /// Second copy of the same texture at a slightly higher depth, used only as a pulsing glow in
    /// Draw and never made clickable.
    /// </summary>
    private pSprite galdaRexCookie2;
    /// <summary>
    /// The background currently added to spriteManagerBackground; replaced, or left null, by
    /// OnGlobalBackgroundChanged.
    /// </summary>
    private pSprite localBackground;
    private pText headerText;
    private pText clickCountText;
    private pText clicksPerSecondText;
    private pText milestoneText;
    /// <summary>
    /// Running click total, loaded from GaldaRexDatabase and written back by SaveClickData;
    /// clicking stops once it reaches decimal.MaxValue.
    /// </summary>
    private decimal totalClicks;
    /// <summary>
    /// Scale offset added to both cookie sprites and the visualisation radius: each click subtracts
    /// 0.05, and Update moves it back toward 0.1 while hovering or toward 0 otherwise, kept within
    /// -0.8 to 0.1.
    /// </summary>
    private float hoverBonus;
    /// <summary>
    /// Whole second of GameBase.Time last seen by Update; a change ends the current counting
    /// window.
    /// </summary>
    private int lastSecond;
    /// <summary>
    /// Clicks counted since the last window ended; reset at every window boundary.
    /// </summary>
    private int clicksThisSecond;
    /// <summary>
    /// Click count of the last finished window, shown as clicks per second and compared against the
    /// limit of 100.
    /// </summary>
    private float clicksPerSecond;
    /// <summary>
    /// Highest multiple of 100 already announced; CheckMilestone fires only when the floored total
    /// rises above it.
    /// </summary>
    private decimal lastMilestone;
    /// <summary>
    /// Keyboard state of the previous frame, so a bound key counts once per press rather than on
    /// every frame it is held.
    /// </summary>
    private KeyboardState lastKeyboardState;
    /// <summary>
    /// Id returned by the create-session request; while it is null, SetClicksAsync sends nothing.
    /// </summary>
    private string sessionId;
    /// <summary>
    /// Number of consecutive one-second windows with 100 or more clicks; at 2 a warning appears, at
    /// 3 the screen is left.
    /// </summary>
    private int suspiciousClickSeconds;
    private TriangleVisualisation triangles = new TriangleVisualisation();
    private SnowVisualisation snow = new SnowVisualisation();
    /// <summary>
    /// Multiplier on beat progress in Draw, where it is squared; at 0.5 the progress is cut to a
    /// quarter.
    /// </summary>
    private float menuAlpha = 0.5f;
    /// <summary>
    /// Beat or second index, recomputed at the start of each Draw.
    /// </summary>
    private int current;
    /// <summary>
    /// Position within the current beat or second in milliseconds, recomputed and then scaled at
    /// the start of each Draw.
    /// </summary>
    private float progress;

    // Rewards panel
    private pScrollableArea rewardsPanel;
    /// <summary>
    /// Translucent backing rectangle of the rewards panel, moved to panelX on every Update.
    /// </summary>
    private pSprite panelBg;
    /// <summary>
    /// Coloured grip bar on the panel's left edge; clicking it toggles the panel, and part of it
    /// stays visible while the panel is hidden.
    /// </summary>
    private pSprite rightStrip;
    private pSprite handleTop;
    private pSprite handleBottom;
    private pText rewardsText;
    /// <summary>
    /// Whether the panel should be open; ToggleRewardsPanel flips it, and it selects panelTargetX
    /// and the handle rotation.
    /// </summary>
    private bool panelOpen;
    /// <summary>
    /// Current left edge of the panel, eased toward panelTargetX on each Update.
    /// </summary>
    private float panelX;
    private float panelTargetX;
    /// <summary>
    /// Panel height is three quarters of the scaled window height minus 120; for a height of 480
    /// this gives 270.
    /// </summary>
    private float panelH => (GameBase.WindowHeightScaled - 120f) * 0.75f;
    /// <summary>
    /// Vertical position derived from the same height: for 480, (480 - 270 * 0.7) / 2 = 145.5, so
    /// the panel sits lower than exact centring would put it.
    /// </summary>
    private float panelY => (GameBase.WindowHeightScaled - panelH * 0.7f) / 2f;
    /// <summary>
    /// The hidden position puts the panel's left edge on the right screen edge, so only the part of
    /// the grip strip left of panelX stays on screen.
    /// </summary>
    private float panelHiddenX => GameBase.WindowWidthScaled;
    /// <summary>
    /// The open position is 182 units in from the right edge, regardless of panelWidth.
    /// </summary>
    private float panelShownX => GameBase.WindowWidthScaled - 182;
    private float panelWidth = 300f;

    /// <summary>
    /// Created anew for each session request and disposed by that request's own completion handler.
    /// </summary>
    private WebClient sessionWebClient;
    /// <summary>
    /// Single long-lived client for click uploads, created in Initialize; only one upload runs on
    /// it at a time.
    /// </summary>
    private WebClient clicksUpdaterWebClient;
    /// <summary>
    /// Set in Dispose; every async path checks it, so callbacks that arrive afterwards do nothing.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// True from the start of an upload until its completion handler runs.
    /// </summary>
    private bool clicksUploadInProgress;
    /// <summary>
    /// Set when an upload is requested while another is running; the completion handler then sends
    /// one more upload carrying the latest total.
    /// </summary>
    private bool clicksUploadQueued;
    /// <summary>
    /// Blocks a second session request while one is still pending.
    /// </summary>
    private bool sessionRequestInProgress;

    /// <summary>
    /// Flags of the waiting upload requests, OR-ed together so that an end-session or offline-sync
    /// request made during a busy upload is not lost.
    /// </summary>
    private bool queuedEndSession;
    private bool queuedOfflineSync;

    private BackButton backButton;
    /// <summary>
    /// Mode captured when this component is constructed; the back button returns to the menu only
    /// if that mode was Menu.
    /// </summary>
    private OsuModes lastMode = GameBase.LastMode;

    public GaldaRexClicker(Game game) : base(game)
    {
    }

    /// <summary>
    /// Builds all sprites and event hooks, loads the stored total, starts the session request and,
    /// on first run, shows the rules dialog; the timing state is reset last.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        spriteManagerBackground = new SpriteManager(true);
        spriteManager = new SpriteManager(true);
        spriteManagerOverlay = new SpriteManager(true);
        // Registered here and removed in Dispose; the handler reacts to Escape.
        KeyboardHandler.OnKeyPressed += OnKeyPressed;
        // Loaded before any text is built, because the click count and milestone texts format this
        // value.
        totalClicks = GaldaRexDatabase.GaldaRexClicks;

        // Add black background to prevent skin background from appearing
        pSprite blackBg = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft,
            ClockTypes.Game, new Vector2(0, 0), 0.001f, true, Color.Black);
        // Full-window black rectangle at the lowest depth hides anything behind the dimmed
        // background.
        blackBg.CurrentAlpha = 1f;
        blackBg.UseVectorScale = true;
        blackBg.VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled);
        blackBg.CurrentScale = 1.6f;
        spriteManagerBackground.Add(blackBg);

        pSprite bg = Menu.MakeBackgroundSprite();
        // Tints the menu background dark grey; OnGlobalBackgroundChanged applies the same tint to
        // replacements.
        bg.StartColour = new Color(80, 80, 80);
        localBackground = bg;
        spriteManagerBackground.Add(bg);
        // Keeps the local background in step with the menu's background; unsubscribed in Dispose.
        Menu.BackgroundChanged += OnGlobalBackgroundChanged;
        galdaRexCookie = new pSprite(SkinManager.LoadCurrentMode("menu24-osu"), FieldTypes.StandardSnapCentre, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 0.98f,
            true, Color.White);
        // Circular hit area with radius 350, so clicks register on the round shape.
        galdaRexCookie.Circular = true;
        galdaRexCookie.Radius = 350;
        galdaRexCookie.IsClickable = true;
        galdaRexCookie.OnClick += GaldaRexCookie_OnClick;
        spriteManager.Add(galdaRexCookie);

        galdaRexCookie2 = new pSprite(SkinManager.LoadCurrentMode("menu24-osu"), FieldTypes.StandardSnapCentre, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 0.981f, true,
            Color.White);

        // With sMyPcSucks set, the glow copy gets Bypass set; it is still added here and animated
        // in Draw.
        if (ConfigManager.sMyPcSucks)
        {
            galdaRexCookie2.Bypass = true;
        }

        spriteManager.Add(galdaRexCookie2);

        headerText = new pText(LocalisationManager.GetString(OsuString.GaldaRexClicker_Header), 32,
            new Vector2(GameBase.WindowWidthScaled / 2, 20), Vector2.Zero, 0.95f, true, Color.White)
        {
            OriginType = OriginTypes.Centre, TextAlignment = TextAlignment.Centre, TextBorder = true
        };
        spriteManagerOverlay.Add(headerText);
        clickCountText = new pText(
            string.Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_ClickCount),
                totalClicks), 24,
            new Vector2(GameBase.WindowWidthScaled / 2, 45), Vector2.Zero, 0.95f, true, Color.White)
        {
            OriginType = OriginTypes.Centre, TextAlignment = TextAlignment.Centre, TextBorder = true
        };
        spriteManagerOverlay.Add(clickCountText);
        clicksPerSecondText = new pText(
            string.Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_ClicksPerSecond), 0f), 18,
            new Vector2(GameBase.WindowWidthScaled / 2, 440), Vector2.Zero, 0.95f, true, Color.White)
        {
            OriginType = OriginTypes.Centre, TextAlignment = TextAlignment.Centre, TextBorder = true
        };
        spriteManagerOverlay.Add(clicksPerSecondText);
        // Next multiple of 100 above the total; for example, 250 clicks gives 300.
        decimal nextMilestone = GetNextMilestone(totalClicks);
        milestoneText = new pText(
            string.Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_NextMilestone), nextMilestone), 24,
            new Vector2(GameBase.WindowWidthScaled / 2, 460), Vector2.Zero, 0.95f, true, Color.Gold)
        {
            OriginType = OriginTypes.Centre, TextAlignment = TextAlignment.Centre, TextBorder = true
        };
        spriteManagerOverlay.Add(milestoneText);

        // Starts at screen centre; Draw repositions it from the cookie every frame.
        vis.Position = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled) / 2;
        vis.SetColour(new Color(210, 35, 50));
        vis.epicness = 4 * (float)ConfigManager.sVisualizerMultiplier;
        // Triangle colours are taken from the background texture and refreshed when the background
        // changes.
        triangles.InitializeColours(bg.Texture);

        // Saves the total and clears the status before leaving; goes to Menu or Special depending
        // on the mode seen at construction.
        backButton = new BackButton(delegate
        {
            SaveClickData();
            BanchoClient.UpdateStatus();
            if (lastMode == OsuModes.Menu)
            {
                GameBase.ChangeMode(OsuModes.Menu);
            }
            else
            {
                GameBase.ChangeMode(OsuModes.Special);
            }
        });
        spriteManager.Add(backButton.SpriteCollection);

        // Seeds lastMilestone with the current floored total, so reopening the screen does not
        // announce a milestone already passed; 1234 gives 1200.
        lastMilestone = GetLastMilestone(totalClicks);

        // Centre of the leaderboard button, 100 units in from the right and 25 up from the bottom
        // of the scaled window.
        float centerX = GameBase.WindowWidth / GameBase.WindowRatio - 100f;
        float centerY = GameBase.WindowHeight / GameBase.WindowRatio - 25f;
        float buttonWidth = 180f;
        float buttonHeight = 30f;

        string buttonTexturePrefix;
        // The Modern theme uses the plain button textures only when the skin itself supplies
        // button-left, and the 2013 set otherwise; all other themes use button-.
        if (ButtonGlobal.DefaultTheme == pButton.ButtonTheme.Modern)
        {
            buttonTexturePrefix = SkinManager.Load("button-left", SkinSource.Skin) != null ? "button-" : "button2013-";
        }
        else
        {
            buttonTexturePrefix = "button-";
        }

        pSprite buttonLeft = new pSprite(
            SkinManager.Load(buttonTexturePrefix + "left", true, false, true, SkinSource.ExceptBeatmap),
            FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
            new Vector2(centerX - buttonWidth / 2f, centerY - buttonHeight / 2f),
            0.8f, true, Color.White);
        // Scales the end cap so that its drawn height comes to buttonHeight.
        buttonLeft.CurrentScale = buttonHeight / (buttonLeft.DrawHeight * 0.625f);
        buttonLeft.CurrentAlpha = 0.9f;
        buttonLeft.IsClickable = true;
        buttonLeft.OnClick += ShowGaldaRexClickerLeaderboard;
        spriteManagerOverlay.Add(buttonLeft);

        // Drawn width of the left cap after scaling; the right cap and the middle are placed with
        // it, taking both caps as this wide.
        float leftWidth = buttonLeft.DrawWidth * 0.625f * buttonLeft.CurrentScale;

        pSprite buttonRight = new pSprite(
            SkinManager.Load(buttonTexturePrefix + "right", true, false, true, SkinSource.ExceptBeatmap),
            FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
            new Vector2(centerX + buttonWidth / 2f - leftWidth, centerY - buttonHeight / 2f),
            0.8f, true, Color.White);
        buttonRight.CurrentScale = buttonHeight / (buttonRight.DrawHeight * 0.625f);
        buttonRight.CurrentAlpha = 0.9f;
        buttonRight.IsClickable = true;
        buttonRight.OnClick += ShowGaldaRexClickerLeaderboard;
        spriteManagerOverlay.Add(buttonRight);

        pSprite buttonMiddle = new pSprite(
            SkinManager.Load(buttonTexturePrefix + "middle", true, false, true, SkinSource.ExceptBeatmap),
            FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
            new Vector2(centerX - buttonWidth / 2f + leftWidth, centerY - buttonHeight / 2f),
            0.81f, true, Color.White);

        buttonMiddle.UseVectorScale = true;
        buttonMiddle.IsClickable = true;
        buttonMiddle.OnClick += ShowGaldaRexClickerLeaderboard;
        buttonMiddle.CurrentAlpha = 0.9f;

        // VectorScale is set only when the middle texture loaded; the middle is stretched across
        // buttonWidth minus both caps and takes the caps' scale for its height.
        if (buttonMiddle.Texture != null)
        {
            buttonMiddle.VectorScale = new Vector2(
                (buttonWidth - leftWidth * 2f) / buttonMiddle.Texture.Width * 1.6f,
                buttonLeft.CurrentScale
            );
        }

        spriteManagerOverlay.Add(buttonMiddle);

        Color litUp = new Color(210, 35, 50);
        // The idle colour is the highlight with 20 taken from each channel, floored at 0, so (210,
        // 35, 50) gives (190, 15, 30).
        Color orig = new Color(
            (byte)Math.Max(0, litUp.R - 20),
            (byte)Math.Max(0, litUp.G - 20),
            (byte)Math.Max(0, litUp.B - 20)
        );

        buttonLeft.StartColour = orig;
        buttonRight.StartColour = orig;
        buttonMiddle.StartColour = orig;

        pText leaderboardTitle = new pText(LocalisationManager.GetString(OsuString.GaldaRexClicker_LeaderboardButton_Top), 12f,
            new Vector2(centerX, centerY - 5f), 0.82f, true, Color.White);
        leaderboardTitle.OriginType = OriginTypes.Centre;
        spriteManagerOverlay.Add(leaderboardTitle);

        pText leaderboardText = new pText(LocalisationManager.GetString(OsuString.GaldaRexClicker_LeaderboardButton_Bottom), 12f,
            new Vector2(centerX, centerY + 5f), 0.82f, true, Color.White);
        leaderboardText.OriginType = OriginTypes.Centre;
        spriteManagerOverlay.Add(leaderboardText);

        // Two small icons at the ends of the button act as part of it: they open the leaderboard
        // and share its hover and click effects.
        pSprite leftLadybug = new pSprite(
            SkinManager.Load("options-GaldaRex", true, false, true, SkinSource.All),
            FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
            new Vector2(centerX - buttonWidth / 2f + 20, centerY),
            0.83f, true, Color.White);
        leftLadybug.CurrentScale = 0.08f;
        leftLadybug.CurrentAlpha = 0.9f;
        leftLadybug.IsClickable = true;
        leftLadybug.OnClick += ShowGaldaRexClickerLeaderboard;
        spriteManagerOverlay.Add(leftLadybug);

        pSprite rightLadybug = new pSprite(
            SkinManager.Load("options-GaldaRex", true, false, true, SkinSource.All),
            FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
            new Vector2(centerX + buttonWidth / 2f - 20, centerY),
            0.83f, true, Color.White);
        rightLadybug.CurrentScale = 0.08f;
        rightLadybug.CurrentAlpha = 0.9f;
        rightLadybug.IsClickable = true;
        rightLadybug.OnClick += ShowGaldaRexClickerLeaderboard;
        spriteManagerOverlay.Add(rightLadybug);


        // Hovering any piece lights the three button pieces; the icons keep their colour.
        EventHandler hoverStarted = (sender, e) =>
        {
            buttonLeft.FadeColour(litUp, 50, true);
            buttonRight.FadeColour(litUp, 50, true);
            buttonMiddle.FadeColour(litUp, 50, true);
        };

        EventHandler hoverEnded = (sender, e) =>
        {
            // Fades back only when none of the five pieces is hovered, so moving the cursor
            // between pieces does not make the button flicker.
            if (!buttonLeft.Hovering && !buttonRight.Hovering && !buttonMiddle.Hovering &&
                !leftLadybug.Hovering && !rightLadybug.Hovering)
            {
                buttonLeft.FadeColour(orig, 50, false);
                buttonRight.FadeColour(orig, 50, false);
                buttonMiddle.FadeColour(orig, 50, false);
            }
        };

        // A click flashes all five pieces; the leaderboard handler attached earlier runs as well,
        // because both are on OnClick.
        EventHandler clickEffect = (sender, e) =>
        {
            buttonLeft.FlashColour(Color.White, 400);
            buttonRight.FlashColour(Color.White, 400);
            buttonMiddle.FlashColour(Color.White, 400);
            leftLadybug.FlashColour(Color.White, 400);
            rightLadybug.FlashColour(Color.White, 400);
        };

        buttonLeft.OnHover += hoverStarted;
        buttonLeft.OnHoverLost += hoverEnded;
        buttonLeft.OnClick += clickEffect;

        buttonRight.OnHover += hoverStarted;
        buttonRight.OnHoverLost += hoverEnded;
        buttonRight.OnClick += clickEffect;

        buttonMiddle.OnHover += hoverStarted;
        buttonMiddle.OnHoverLost += hoverEnded;
        buttonMiddle.OnClick += clickEffect;

        leftLadybug.OnHover += hoverStarted;
        leftLadybug.OnHoverLost += hoverEnded;
        leftLadybug.OnClick += clickEffect;

        rightLadybug.OnHover += hoverStarted;
        rightLadybug.OnHoverLost += hoverEnded;
        rightLadybug.OnClick += clickEffect;

        // These headers go out with every upload; the completion handler is attached once here and
        // removed in Dispose.
        clicksUpdaterWebClient = new WebClient();
        clicksUpdaterWebClient.Headers.Add("X-Mod-Client-Version", "6.0.1");
        clicksUpdaterWebClient.Headers.Add("X-Mod-Client-Name", "Digital Client++");
        clicksUpdaterWebClient.UploadValuesCompleted += ClicksUpdaterWebClient_UploadValuesCompleted;

        // Started before the UI is finished; uploads stay off until the response sets sessionId.
        RequestSessionAsync();

        InitializeRewardsPanelUI();
        BuildRewardsPanelContents();
        // The rules dialog appears until it has been closed once; its Closed handler sets the
        // stored flag, and the Okay option has no action of its own.
        if (!GaldaRexDatabase.LadybugClickerFirstRunShown)
        {
            // Binding names are read at display time, so the hint shows the user's current keys.
            string wasdLeft = BindingManager.NiceName(Bindings.GaldaRexClicker1);
            string wasdRight = BindingManager.NiceName(Bindings.GaldaRexClicker2);
            string arrowLeft = BindingManager.NiceName(Bindings.GaldaRexClicker3);
            string arrowRight = BindingManager.NiceName(Bindings.GaldaRexClicker4);
            string msg =
                string.Format(LocalisationManager.GetString(OsuString.GaldaRexClicker_InputHint),
                    wasdLeft, wasdRight, arrowLeft, arrowRight)
                + "\n\n"
                + LocalisationManager.GetString(OsuString.GaldaRexClicker_RulesNoAutoclicker)
                + "\n\n"
                + LocalisationManager.GetString(OsuString.GaldaRexClicker_RulesHaveFun);
            pDialog rulesDialog = new pDialog(LocalisationManager.GetString(OsuString.GaldaRexClicker_RulesTitle), false, true);
            pText tRules = new pText(msg, 20f,
                new Vector2(40f, rulesDialog.currentVerticalSpace), new Vector2(GameBase.WindowWidthScaled - 80, 0f), 0.92f, true, Color.White);
            tRules.TextAlignment = TextAlignment.Centre;
            rulesDialog.AddSprite(tRules);
            // Moves the dialog's layout cursor past the text plus 30 units so that the Okay option
            // appears below it.
            rulesDialog.currentVerticalSpace += tRules.MeasureText().Y + 30f;
            rulesDialog.AddOption(LocalisationManager.GetString(OsuString.General_Okay), Color.YellowGreen,
                (a, b) => { }, true);
            rulesDialog.Closed += (a, b) => { GaldaRexDatabase.LadybugClickerFirstRunShown = true; };
            GameBase.ShowDialog(rulesDialog);
        }


        GameBase.LoadComplete();
        BanchoClient.UpdateStatus(bStatus.GaldaRexClicker);

        // Counting starts from the current second, so the first window is not measured from time
        // zero.
        lastSecond = GameBase.Time / 1000;
        suspiciousClickSeconds = 0;
        clicksThisSecond = 0;
        clicksPerSecond = 0;
    }

    /// <summary>
    /// Completion handler for click uploads: clears the in-flight flag, reports errors, renews the
    /// session on an expired-session reply and sends any waiting upload.
    /// </summary>
    private void ClicksUpdaterWebClient_UploadValuesCompleted(object sender, UploadValuesCompletedEventArgs e)
    {
        // Cleared before the early return, so a cancelled or late upload never blocks later ones.
        clicksUploadInProgress = false;

        if (disposed || e.Cancelled)
        {
            return;
        }

        if (e.Error != null)
        {
            NotificationManager.ShowMessage(string
                .Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_UpdateClicksFailed), e.Error.Message)
            );
        }
        else if (e.Result != null)
        {
            string returnData = Encoding.UTF8.GetString(e.Result);
            // Server replies that begin with "error: " are shown as they are; the exact
            // expired-session reply also starts a new session request.
            if (returnData.StartsWith("error: "))
            {
                if (returnData == "error: Session invalid or expired")
                {
                    RequestSessionAsync();
                }

                NotificationManager.ShowMessage(returnData);
            }
        }

        // Sends the one waiting upload. SetClicksAsync reads totalClicks afresh, so it carries the
        // total at this moment rather than when the upload was queued. The flags are copied and
        // cleared first because SetClicksAsync may queue again.
        if (clicksUploadQueued && !disposed)
        {
            bool endSession = queuedEndSession;
            bool offlineSync = queuedOfflineSync;
            clicksUploadQueued = false;
            queuedEndSession = false;
            queuedOfflineSync = false;
            SetClicksAsync(endSession, offlineSync);
        }
    }

    /// <summary>
    /// Asks the server for a session id, with one request pending at a time and only when logged
    /// in; the reply sets sessionId and may open a dialog when the server total differs from the
    /// local one.
    /// </summary>
    private void RequestSessionAsync()
    {
        if (disposed)
        {
            return;
        }

        if (!GameBase.HasLogin)
        {
            NotificationManager.ShowMessage(
                LocalisationManager.GetString(OsuString.GaldaRexClicker_Session_NotLoggedIn));
            return;
        }

        if (sessionRequestInProgress)
        {
            return;
        }

        sessionRequestInProgress = true;

        sessionWebClient = new WebClient();
        sessionWebClient.Headers.Add("X-Mod-Client-Version", "6.0.1");
        sessionWebClient.Headers.Add("X-Mod-Client-Name", "Digital Client++");

        // Each request has its own client, disposed here whatever the outcome.
        sessionWebClient.UploadValuesCompleted += (sender, e) =>
        {
            var senderClient = sender as WebClient;
            if (senderClient != null)
            {
                senderClient.Dispose();
            }

            // Clears the field only if it still refers to this client, so the client of a newer
            // request is kept.
            if (ReferenceEquals(sessionWebClient, senderClient))
            {
                sessionWebClient = null;
            }

            // Cleared before the disposed check, so a new request can be made even when this reply
            // is ignored.
            sessionRequestInProgress = false;

            if (disposed || e.Cancelled)
            {
                return;
            }

            if (e.Error != null)
            {
                NotificationManager.ShowMessage(string
                    .Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_Session_InitFailed),
                        e.Error.Message));
                return;
            }

            string responseString = Encoding.UTF8.GetString(e.Result);

            if (responseString.StartsWith("error: "))
            {
                NotificationManager.ShowMessage(responseString, Color.Red, 5000, null);
                return;
            }

            GaldaRexClickerSession session;
            try
            {
                // A parse failure is shown to the user and leaves sessionId unchanged.
                session = JsonConvert.DeserializeObject<GaldaRexClickerSession>(responseString);
            }
            catch (Exception ex)
            {
                NotificationManager.ShowMessage(string
                    .Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_Session_DecodeFailed),
                        ex.Message));
                return;
            }

            if (session == null)
            {
                NotificationManager.ShowMessage(
                    LocalisationManager.GetString(OsuString.GaldaRexClicker_Session_DecodeNull));
                return;
            }

            sessionId = session.SessionId;

            // On a mismatch the user picks a side: the online total replaces the local one, or the
            // local total is uploaded with OfflineSync. In neither case is lastMilestone
            // recomputed.
            if (totalClicks != session.Clicks)
            {
                pDialog dClicks = new pDialog(
                    string.Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_Session_Mismatch),
                        session.Clicks, totalClicks), true, false);
                dClicks.AddOption(LocalisationManager.GetString(OsuString.GaldaRexClicker_Session_UseOnline), Color.Green,
                    (a, b) =>
                    {
                        totalClicks = session.Clicks;
                        clickCountText.Text =
                            string.Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_ClickCount),
                                totalClicks);
                    }
                );
                dClicks.AddOption(LocalisationManager.GetString(OsuString.GaldaRexClicker_Session_UseOffline), Color.Yellow,
                    (a, b) =>
                    {
                        // sessionId is already set above, so this upload is not skipped.
                        SetClicksAsync(endSession: false, offlineSync: true);
                    }
                );
                GameBase.ShowDialog(dClicks);
            }

            // Success is announced even while the mismatch dialog is open.
            NotificationManager.ShowMessage(LocalisationManager.GetString(OsuString.GaldaRexClicker_Session_Received_Session), Color.Green, 5000, null);
        };

        // The stored unique id goes in the form body, and the user id goes in the query string.
        var values = new System.Collections.Specialized.NameValueCollection
        {
            { "UniqueID", GaldaRexDatabase.LadybugSubmissionUniqueId }
        };
        sessionWebClient.UploadValuesAsync(
            new Uri(
                $"https://clicker-api.example/clicker/create-session?i={GameBase.User.Id}"),
            values);
    }

    /// <summary>
    /// Uploads the current total on the shared client. Nothing is sent after Dispose, without a
    /// session id or without a client. While another upload runs, the call only marks one as
    /// waiting and ORs in its flags.
    /// </summary>
    private void SetClicksAsync(bool endSession = false, bool offlineSync = false)
    {
        if (disposed)
        {
            return;
        }

        if (sessionId == null)
        {
            return;
        }

        if (clicksUpdaterWebClient == null)
        {
            return;
        }

        if (clicksUploadInProgress || clicksUpdaterWebClient.IsBusy)
        {
            clicksUploadQueued = true;
            queuedEndSession |= endSession;
            queuedOfflineSync |= offlineSync;
            return;
        }

        // The total is formatted with the invariant culture, so the server gets plain digits
        // without locale separators.
        var values = new System.Collections.Specialized.NameValueCollection
        {
            { "SessionID", sessionId },
            { "UniqueID", GaldaRexDatabase.LadybugSubmissionUniqueId },
            { "Clicks", totalClicks.ToString(CultureInfo.InvariantCulture) }
        };

        if (endSession)
        {
            values.Add("EndSession", "true");
        }

        if (offlineSync)
        {
            values.Add("OfflineSync", "true");
        }

        // Set before the call; the catch resets it if starting the upload throws, and otherwise
        // the completion handler does.
        clicksUploadInProgress = true;

        try
        {
            clicksUpdaterWebClient.UploadValuesAsync(
                new Uri(
                    $"https://clicker-api.example/clicker/set-clicks?i={GameBase.User.Id}"),
                values);
        }
        catch (Exception ex)
        {
            clicksUploadInProgress = false;
            NotificationManager.ShowMessage(string
                .Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_UpdateClicksFailed), ex.Message)
            );
        }
    }

    /// <summary>
    /// Creates the panel sprites at the hidden position; the zero positions used here are replaced
    /// on the first Update, which also sizes the grip.
    /// </summary>
    private void InitializeRewardsPanelUI()
    {
        panelOpen = false;
        // Current and target both start at the hidden position, so the panel does not slide when
        // the screen opens.
        panelX = panelTargetX = panelHiddenX;

        float w = 24f;
        float h = panelH;

        panelBg = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
            new Vector2(panelX, panelY), 0.87f, true, new Color(18, 18, 24, 210));
        panelBg.UseVectorScale = true;
        panelBg.VectorScale = new Vector2(panelWidth, panelH);
        spriteManagerOverlay.Add(panelBg);

        rightStrip = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
            Vector2.Zero, 0.99f, true, new Color(115, 40, 180));
        rightStrip.UseVectorScale = true;
        rightStrip.VectorScale = new Vector2(w, h);
        rightStrip.IsClickable = true;
        rightStrip.CatchUniversal = true;
        rightStrip.OnClick += ToggleRewardsPanel;
        spriteManagerOverlay.Add(rightStrip);

        rewardsText = new pText(LocalisationManager.GetString(OsuString.GaldaRexClicker_RewardsStrip), 14f,
            Vector2.Zero, 0.995f, true, Color.White)
        {
            OriginType = OriginTypes.Centre,
            TextAlignment = TextAlignment.Centre,
            TextBorder = true
        };
        // The label is turned a quarter turn so it runs along the vertical strip.
        rewardsText.CurrentRotation = -MathHelper.PiOver2;
        rewardsText.IsClickable = true;
        rewardsText.CatchUniversal = true;
        rewardsText.OnClick += ToggleRewardsPanel;
        spriteManagerOverlay.Add(rewardsText);

        // Both handles use the same texture; Update turns them one way when the panel is open and
        // the other way when it is closed.
        pTexture handleTexture = SkinManager.Load("editor2013-button-play", false, false, true, SkinSource.All);

        handleTop = new pSprite(handleTexture, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
            Vector2.Zero, 0.991f, true, Color.White);
        handleTop.IsClickable = true;
        handleTop.CatchUniversal = true;
        handleTop.OnClick += ToggleRewardsPanel;

        handleBottom = new pSprite(handleTexture, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
            Vector2.Zero, 0.991f, true, Color.White);
        handleBottom.IsClickable = true;
        handleBottom.CatchUniversal = true;
        handleBottom.OnClick += ToggleRewardsPanel;

        spriteManagerOverlay.Add(handleTop);
        spriteManagerOverlay.Add(handleBottom);

        // Scrollable area with the same rectangle as the backing; BuildRewardsPanelContents sets
        // its content height.
        rewardsPanel = new pScrollableArea(
            new RectangleF(panelX, panelY, panelWidth, panelH),
            new Vector2(panelWidth, 0), true);
    }

    /// <summary>
    /// Rebuilds the reward list from the stored flags; called in Initialize and again after any
    /// unlock.
    /// </summary>
    private void BuildRewardsPanelContents()
    {
        rewardsPanel.ClearSprites();

        pText title = new pText(LocalisationManager.GetString(OsuString.GaldaRexClicker_RewardsTitle), 20f,
            new Vector2(90, 16), 0.93f, true, Color.White)
        {
            OriginType = OriginTypes.Centre,
            TextAlignment = TextAlignment.Centre,
            TextBorder = true
        };
        rewardsPanel.SpriteManager.Add(title);

        // Rows start at 30 and step by 12; with eight rows y ends at 126, so the content height
        // becomes 138.
        float y = 30f;
        float lineGap = 12f;
        Color unlocked = Color.Orange;
        Color locked = new Color(140, 90, 30, 190);

        // Local helper that adds one bullet row, bright with a border when unlocked and dim
        // without one when locked, shrinks its text to fit 180 units, then advances y.
        void Row(string label, bool isUnlocked)
        {
            pText t = new pText("• " + label, 12f, new Vector2(4, y), 0.93f, true,
                isUnlocked ? unlocked : locked)
            {
                OriginType = OriginTypes.TopLeft,
                TextBorder = isUnlocked
            };

            Menu.FitTextToWidth(t, 180f, 12, 8);
            rewardsPanel.SpriteManager.Add(t);
            y += lineGap;
        }

        Row(LocalisationManager.GetString(OsuString.GaldaRexClicker_Rewards_Notifications), GaldaRexDatabase.LadybugNotificationsUnlocked);
        Row(LocalisationManager.GetString(OsuString.Options_TabTheme_Global_GaldaRexButtons), GaldaRexDatabase.LadybugButtonsUnlocked);
        Row(LocalisationManager.GetString(OsuString.GaldaRexClicker_Rewards_Triangles), GaldaRexDatabase.LadybugTriangleUnlocked);
        Row(LocalisationManager.GetString(OsuString.GaldaRexClicker_Rewards_Visualizer), GaldaRexDatabase.LadybugVisualizerUnlocked);
        Row(LocalisationManager.GetString(OsuString.GaldaRexClicker_Rewards_Cookie), GaldaRexDatabase.LadybugCookieUnlocked);
        Row(LocalisationManager.GetString(OsuString.GaldaRexClicker_Rewards_Snow), GaldaRexDatabase.LadybugSnowUnlocked);
        Row(LocalisationManager.GetString(OsuString.GaldaRexClicker_Rewards_Catcher), GaldaRexDatabase.LadybugCatcherUnlocked);
        Row(LocalisationManager.GetString(OsuString.GaldaRexClicker_Rewards_Emoji), GaldaRexDatabase.LadybugNotificationsEmojiUnlocked);

        rewardsPanel.SetContentDimensions(new Vector2(panelWidth, y + 12f));
    }

    /// <summary>
    /// Flips the open state and sets a new slide target; Update does the motion. With a null
    /// sender, as in the redirect from GaldaRexCookie_OnClick, the strip flashes instead.
    /// </summary>
    private void ToggleRewardsPanel(object sender, EventArgs e)
    {
        panelOpen = !panelOpen;
        panelTargetX = panelOpen ? panelShownX : panelHiddenX;

        var spr = sender as pSprite;
        if (spr != null)
        {
            spr.FlashColour(Color.White, 300);
        }
        else
        {
            rightStrip.FlashColour(Color.White, 300);
        }

        AudioEngine.PlaySample(AudioEngine.s_MenuHit, true);
    }

    /// <summary>
    /// Every piece of the leaderboard button leads here; continuePlayback is set before the mode
    /// changes.
    /// </summary>
    private void ShowGaldaRexClickerLeaderboard(object sender, EventArgs e)
    {
        AudioEngine.continuePlayback = true;
        AudioEngine.PlaySample(AudioEngine.s_MenuHit, true);
        GameBase.ChangeMode(OsuModes.GaldaRexClickerLeaderboard);
    }

    /// <summary>
    /// Only writes the total to GaldaRexDatabase; called every tenth click, by the back button, at
    /// the rate limit and in Dispose.
    /// </summary>
    private void SaveClickData()
    {
        GaldaRexDatabase.GaldaRexClicks = totalClicks;
    }

    /// <summary>
    /// Rounds down to a multiple of 100: 1234 gives 1200, and 99 gives 0.
    /// </summary>
    private decimal GetLastMilestone(decimal clicks)
    {
        try
        {
            return Math.Floor(clicks / 100) * 100;
        }
        catch (OverflowException)
        {
            return decimal.MaxValue - 35;
        }
    }

    /// <summary>
    /// Next multiple of 100 strictly above the total: 1200 and 1234 both give 1300. Near
    /// decimal.MaxValue the multiplication overflows and decimal.MaxValue is returned instead.
    /// </summary>
    private decimal GetNextMilestone(decimal clicks)
    {
        try
        {
            return (Math.Floor(clicks / 100) + 1) * 100;
        }
        catch (OverflowException)
        {
            return decimal.MaxValue;
        }
    }

    /// <summary>
    /// Sets the stored flag passed by reference, replaces the result message with this reward's
    /// congratulation, plays applause and spawns 15 click effects of five stars each.
    /// </summary>
    private void UnlockReward(ref bool unlockedFlag, string unlockNameResource, ref MilestoneResult result)
    {
        unlockedFlag = true;
        // Replaces rather than appends, so when several rewards unlock in one pass only the last
        // one is named.
        result.milestoneMessage = string.Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_Unlock_Congrats), unlockNameResource);
        result.unlockedSomething = true;
        AudioEngine.PlaySample("applause");
        for (int i = 0; i < 15; i++)
        {
            CreateClickEffect();
        }
    }

    /// <summary>
    /// Runs after every click: announces a newly crossed multiple of 100, unlocks rewards whose
    /// threshold is reached, then rewrites the next-milestone text and adds a hint in the 100
    /// clicks before each reward that is still locked.
    /// </summary>
    private void CheckMilestone()
    {
        decimal currentMilestone = GetLastMilestone(totalClicks);

        void MaybeAppendSpecialRewardHint(decimal lower, decimal upper, bool unlockedFlag)
        {
            if (totalClicks >= lower && totalClicks < upper && !unlockedFlag)
            {
                milestoneText.Text = milestoneText.Text + " " + LocalisationManager.GetString(OsuString.GaldaRexClicker_SpecialRewardHint);
                milestoneText.TextColour = Color.Gold;
            }
        }

        // Needs a strictly higher multiple than the one already announced, and above zero.
        // Example: at 999 clicks lastMilestone is 900; the next click makes 1000, so this fires,
        // uploads, and unlocks the 1000 reward if it is still locked.
        if (currentMilestone > lastMilestone && currentMilestone > 0)
        {
            // Each milestone also triggers an upload, which SetClicksAsync queues if one is
            // already running.
            SetClicksAsync();

            MilestoneResult r = new MilestoneResult
            {
                milestoneMessage = string.Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_MilestoneReached),
                    currentMilestone),
                unlockedSomething = false
            };

            // Thresholds are tested with >=, so a total that jumped past several of them unlocks
            // all of them in one pass.
            if (currentMilestone >= 1000 && !GaldaRexDatabase.LadybugNotificationsUnlocked)
            {
                UnlockReward(ref GaldaRexDatabase.LadybugNotificationsUnlocked, LocalisationManager.GetString(OsuString.GaldaRexClicker_Unlock_Notifications), ref r);
            }

            if (currentMilestone >= 2000 && !GaldaRexDatabase.LadybugButtonsUnlocked)
            {
                UnlockReward(ref GaldaRexDatabase.LadybugButtonsUnlocked, LocalisationManager.GetString(OsuString.GaldaRexClicker_Unlock_Buttons), ref r);
            }

            if (currentMilestone >= 3000 && !GaldaRexDatabase.LadybugTriangleUnlocked)
            {
                UnlockReward(ref GaldaRexDatabase.LadybugTriangleUnlocked, LocalisationManager.GetString(OsuString.GaldaRexClicker_Unlock_Triangle), ref r);
            }

            if (currentMilestone >= 4000 && !GaldaRexDatabase.LadybugVisualizerUnlocked)
            {
                UnlockReward(ref GaldaRexDatabase.LadybugVisualizerUnlocked, LocalisationManager.GetString(OsuString.GaldaRexClicker_Unlock_Visualizer), ref r);
            }

            if (currentMilestone >= 5000 && !GaldaRexDatabase.LadybugCookieUnlocked)
            {
                UnlockReward(ref GaldaRexDatabase.LadybugCookieUnlocked, LocalisationManager.GetString(OsuString.GaldaRexClicker_Unlock_Cookie), ref r);
            }

            if (currentMilestone >= 7500 && !GaldaRexDatabase.LadybugSnowUnlocked)
            {
                UnlockReward(ref GaldaRexDatabase.LadybugSnowUnlocked, LocalisationManager.GetString(OsuString.GaldaRexClicker_Unlock_Snow), ref r);
            }

            if (currentMilestone >= 10000 && !GaldaRexDatabase.LadybugCatcherUnlocked)
            {
                UnlockReward(ref GaldaRexDatabase.LadybugCatcherUnlocked, LocalisationManager.GetString(OsuString.GaldaRexClicker_Unlock_Catcher), ref r);
            }

            if (currentMilestone >= 25000 && !GaldaRexDatabase.LadybugNotificationsEmojiUnlocked)
            {
                UnlockReward(ref GaldaRexDatabase.LadybugNotificationsEmojiUnlocked, LocalisationManager.GetString(OsuString.GaldaRexClicker_Unlock_Emoji), ref r);
            }

            if (r.unlockedSomething)
            {
                BuildRewardsPanelContents();
            }

            // Shows the milestone message, or the last unlock's congratulation, then records the
            // milestone as announced.
            NotificationManager.ShowGaldaRexJumpscare(r.milestoneMessage, 3000);
            lastMilestone = currentMilestone;
        }

        // The text is rebuilt and recoloured white on each call; a hint below may turn it gold
        // again.
        decimal nextMilestone = GetNextMilestone(totalClicks);
        milestoneText.Text =
            string.Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_NextMilestone), nextMilestone);
        milestoneText.TextColour = Color.White;

        // Hint windows are the 100 clicks before each reward total, such as 900 to 999 for the
        // 1000 reward, and show only while that reward is locked.
        MaybeAppendSpecialRewardHint(900, 1000, GaldaRexDatabase.LadybugNotificationsUnlocked);
        MaybeAppendSpecialRewardHint(1900, 2000, GaldaRexDatabase.LadybugButtonsUnlocked);
        MaybeAppendSpecialRewardHint(2900, 3000, GaldaRexDatabase.LadybugTriangleUnlocked);
        MaybeAppendSpecialRewardHint(3900, 4000, GaldaRexDatabase.LadybugVisualizerUnlocked);
        MaybeAppendSpecialRewardHint(4900, 5000, GaldaRexDatabase.LadybugCookieUnlocked);
        MaybeAppendSpecialRewardHint(7400, 7500, GaldaRexDatabase.LadybugSnowUnlocked);
        MaybeAppendSpecialRewardHint(9900, 10000, GaldaRexDatabase.LadybugCatcherUnlocked);
        MaybeAppendSpecialRewardHint(24900, 25000, GaldaRexDatabase.LadybugNotificationsEmojiUnlocked);
    }

    /// <summary>
    /// Replaces the local background copy when the menu background changes; if no usable menu
    /// background exists afterwards, localBackground stays null and only the black fill remains.
    /// </summary>
    private void OnGlobalBackgroundChanged(object sender, EventArgs e)
    {
        if (localBackground != null)
        {
            spriteManagerBackground.Remove(localBackground);
            localBackground.Dispose();
            localBackground = null;
        }

        if (Menu.s_MenuBackground != null && !Menu.s_MenuBackground.Disposable)
        {
            pSprite newBackground = Menu.MakeBackgroundSprite();
            newBackground.StartColour = new Color(80, 80, 80);
            localBackground = newBackground;
            spriteManagerBackground.Add(localBackground);
            triangles.InitializeColours(newBackground.Texture);
        }
    }

    /// <summary>
    /// Handles a click from the mouse, or from a bound key through Update. Clicks over the panel
    /// grip toggle the panel, clicks over open panel content are ignored, and any other click
    /// raises the total by one.
    /// </summary>
    private void GaldaRexCookie_OnClick(object sender, EventArgs e)
    {
        // Clicks are ignored while the game window is not active.
        if (!Game.IsActive)
        {
            return;
        }

        if (IsMouseOverClickableBarArea())
        {
            ToggleRewardsPanel(null, null);
            return;
        }

        if (IsMouseOverPanelContentArea())
        {
            return;
        }

        // At decimal.MaxValue the increment would overflow, so clicking stops and a notice is
        // shown instead.
        if (totalClicks >= decimal.MaxValue)
        {
            if (totalClicks == decimal.MaxValue)
            {
                NotificationManager.ShowGaldaRexJumpscare(LocalisationManager.GetString(OsuString.GaldaRexClicker_MaxClicks), 3000);
            }

            return;
        }

        totalClicks++;
        clicksThisSecond++;
        clickCountText.Text =
            string.Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_ClickCount), totalClicks);
        CheckMilestone();
        // Saves every tenth click, at 10, 20, 30 and so on, so an exit that skips Dispose loses at
        // most nine clicks.
        if (totalClicks % 10 == 0)
        {
            SaveClickData();
        }

        // Each click shrinks the cookie by 0.05; Update brings the size back.
        hoverBonus -= 0.05f;
        // Plays the hit sample at a quarter of the adjusted effect volume.
        AudioEngine.PlaySample(AudioEngine.s_MenuHit, (int)(AudioEngine.VolumeEffectAdjusted * 0.25f));
        CreateClickEffect();
    }

    /// <summary>
    /// Spawns five additive stars at random offsets from -100 to 99 units around the cookie; each
    /// grows from 0.5 to 1.2 over 300 ms, fades out between 100 and 500 ms, and turns to a random
    /// angle in [-2, 2) radians.
    /// </summary>
    private void CreateClickEffect()
    {
        pTexture starTextureLoaded = SkinManager.Load("star2", SkinSource.Osu);
        for (int i = 0; i < 5; i++)
        {
            pSprite p = new pSprite(starTextureLoaded, FieldTypes.StandardSnapCentre, OriginTypes.Centre, ClockTypes.Game,
                galdaRexCookie.CurrentPosition + new Vector2(GameBase.random.Next(-100, 100), GameBase.random.Next(-100, 100)), 0.9f, false,
                new Color(210, 35, 50));

            p.CurrentScale = 0.5f;
            p.Additive = true;
            p.Transformations.Add(new Transformation(TransformationType.Scale, 0.5f, 1.2f, GameBase.Time,
                GameBase.Time + 300, EasingTypes.Out));
            p.Transformations.Add(new Transformation(TransformationType.Fade, 1f, 0f, GameBase.Time + 100,
                GameBase.Time + 500, EasingTypes.In));
            p.Transformations.Add(new Transformation(TransformationType.Rotation, 0,
                (float)(GameBase.random.NextDouble() * 4 - 2), GameBase.Time, GameBase.Time + 500,
                EasingTypes.Out));
            spriteManager.Add(p);
        }
    }

    /// <summary>
    /// True when any grip control is under the mouse; GaldaRexCookie_OnClick uses it to turn clicks
    /// on those controls into a panel toggle.
    /// </summary>
    private bool IsMouseOverClickableBarArea()
    {
        return rightStrip.Hovering || handleTop.Hovering || handleBottom.Hovering || rewardsText.Hovering;
    }

    /// <summary>
    /// Tests the mouse against the panel rectangle at its current slide position; the mouse
    /// position is divided by WindowRatio to match the scaled coordinates of panelX and panelY.
    /// </summary>
    private bool IsMouseOverPanelContentArea()
    {
        if (!panelOpen)
        {
            return false;
        }

        Vector2 mouse = MouseManager.MousePosition;
        float mx = mouse.X / GameBase.WindowRatio;
        float my = mouse.Y / GameBase.WindowRatio;

        if (mx >= panelX && mx <= panelX + panelWidth && my >= panelY && my <= panelY + panelH)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Escape acts like the back button, and returning true marks the key as handled.
    /// </summary>
    private bool OnKeyPressed(object sender, Keys k)
    {
        if (k == Keys.Escape)
        {
            backButton.Click();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Per-frame logic: closes the click-rate window on each new second, turns fresh key presses
    /// into clicks, adjusts the hover bonus, slides the panel and lays out its grip.
    /// </summary>
    public override void Update()
    {
        // In CrossMenuBar mode, update the shared background renderer
        if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
        {
            CrossMenuBarBackgroundRenderer.Update();
        }

        int currentTime = GameBase.Time;
        int currentSecond = currentTime / 1000;

        // Runs once when the whole second changes; if frames stall for longer, all clicks since
        // the last boundary count as a single window.
        if (currentSecond != lastSecond)
        {
            clicksPerSecond = clicksThisSecond;

            // Three windows in a row with 100 or more clicks save the total and switch mode at
            // once, and a warning appears at the second. Any slower window resets the count.
            if (clicksPerSecond >= 100)
            {
                suspiciousClickSeconds++;
                if (suspiciousClickSeconds == 2)
                {
                    NotificationManager.ShowMessage("Mr. Ladybug is watching your clicking...", Color.Red, 1000, null);
                }
                if (suspiciousClickSeconds >= 3)
                {
                    SaveClickData();
                    GameBase.ChangeModeInstant(OsuModes.FilteredColonThree);
                    // Returns before the rest of Update, so nothing else runs after the mode
                    // switch.
                    return;
                }
            }
            else
            {
                suspiciousClickSeconds = 0;
            }

            clicksThisSecond = 0;
            lastSecond = currentSecond;

            clicksPerSecondText.Text = string.Format(CultureInfo.CurrentCulture, LocalisationManager.GetString(OsuString.GaldaRexClicker_ClicksPerSecond)
                , clicksPerSecond);
        }

        // Keys count only while the cookie, and none of the grip controls, is hovered.
        if (galdaRexCookie.Hovering && !rightStrip.Hovering && !handleTop.Hovering && !handleBottom.Hovering &&
            !rewardsText.Hovering)
        {
            KeyboardState keyboardState = Keyboard.GetState();
            Keys k1 = BindingManager.For(Bindings.GaldaRexClicker1);
            Keys k2 = BindingManager.For(Bindings.GaldaRexClicker2);
            Keys k3 = BindingManager.For(Bindings.GaldaRexClicker3);
            Keys k4 = BindingManager.For(Bindings.GaldaRexClicker4);

            // A key counts only on its first down frame, and unbound keys (Keys.None) are skipped;
            // several keys pressed in the same frame still add a single click.
            bool anyPressed =
                (k1 != Keys.None && keyboardState.IsKeyDown(k1) && !lastKeyboardState.IsKeyDown(k1)) ||
                (k2 != Keys.None && keyboardState.IsKeyDown(k2) && !lastKeyboardState.IsKeyDown(k2)) ||
                (k3 != Keys.None && keyboardState.IsKeyDown(k3) && !lastKeyboardState.IsKeyDown(k3)) ||
                (k4 != Keys.None && keyboardState.IsKeyDown(k4) && !lastKeyboardState.IsKeyDown(k4));

            if (anyPressed)
            {
                GaldaRexCookie_OnClick(galdaRexCookie, EventArgs.Empty);
            }

            lastKeyboardState = keyboardState;
        }
        else
        {
            // Refreshed even when not hovering, so a key already held while the cursor moves onto
            // the cookie is not counted.
            lastKeyboardState = Keyboard.GetState();
        }

        // The hover bonus changes in fixed 60-per-second steps, whatever the frame rate.
        if (GameBase.SixtyFramesPerSecondFrame)
        {
            // Rises by 0.012 per step up to 0.1 while hovering, or while negative after clicks;
            // otherwise it falls to 0. Example: ten quick clicks from 0.1 leave -0.4, and about 42
            // steps bring it back to 0.1.
            if (galdaRexCookie.Hovering && !rightStrip.Hovering && !handleTop.Hovering && !handleBottom.Hovering &&
                !rewardsText.Hovering || hoverBonus < 0)
            {
                hoverBonus = Math.Min(hoverBonus + 0.012f, 0.1f);
            }
            else
            {
                hoverBonus = Math.Max(hoverBonus - 0.012f, 0);
            }

            // Lower bound, so rapid clicking cannot push the bonus below -0.8.
            hoverBonus = Math.Max(hoverBonus, -0.8f);
        }

        if (Math.Abs(panelX - panelTargetX) > 0.5f)
        {
            // Moves a share of the remaining distance each frame, elapsed / 150 capped at 1; a 16
            // ms frame moves about 10.7% of it. Within 0.5 units the panel snaps to the target.
            float t = Math.Min((float)GameBase.ElapsedMilliseconds / 150f, 1f);
            panelX = OsuMathHelper.Lerp(panelX, panelTargetX, t);
        }
        else
        {
            panelX = panelTargetX;
        }

        panelBg.CurrentPosition = new Vector2(panelX, panelY);
        rewardsPanel.SetDisplayRectangle(new RectangleF(panelX, panelY, panelWidth, panelH));
        rewardsPanel.Update();

        float w = 24f;
        float h = panelH;
        // The 24-wide grip starts 15 units left of the panel edge, so it overlaps the panel by 9
        // and stays 15 units visible when the panel is hidden.
        float gripX = panelX - w + 9f;
        rightStrip.CurrentPosition = new Vector2(gripX, panelY);
        rightStrip.VectorScale = new Vector2(w, h);

        handleTop.CurrentPosition = new Vector2(gripX + w * 0.5f - 4.5f, panelY + 15f);
        handleBottom.CurrentPosition = new Vector2(gripX + w * 0.5f - 4.5f, panelY + h - 120f);

        rewardsText.CurrentPosition = new Vector2(gripX + w * 0.5f - 3.5f, panelY + h * 0.32f);

        // Handles are turned a half turn when closed and not turned when open, so they point in
        // opposite directions.
        float closedAngle = MathHelper.Pi;
        float openAngle = 0f;
        float targetAngle = panelOpen ? openAngle : closedAngle;
        handleTop.CurrentRotation = targetAngle;
        handleBottom.CurrentRotation = targetAngle;

        if (triangles != null && ConfigManager.sTriangleStyle != InterfaceStyle.Hidden)
        {
            triangles.Update();
        }

        base.Update();
    }

    /// <summary>
    /// Draws the layers back to front and sets the pulse of the cookie, its glow and the
    /// visualisation from the time within the current beat, or within the current second when no
    /// beat is available.
    /// </summary>
    public override void Draw()
    {
        progress = GameBase.Time % 1000;
        current = GameBase.Time / 1000;

        int beatLength = 1000;
        // Beat timing is used only with a current beatmap, unpaused audio, beatSync on and time
        // past the beat offset; otherwise a 1000 ms beat is used.
        if (BeatmapManager.Current != null && !AudioEngine.Paused && AudioEngine.beatSync)
        {
            double effectiveTime = AudioEngine.Time - AudioEngine.beatOffset;
            if (effectiveTime > 0)
            {
                progress = (int)(effectiveTime % AudioEngine.beatLength);
                current = (int)(effectiveTime / AudioEngine.beatLength);
                beatLength = (int)AudioEngine.beatLength;
            }
        }

        bool kiaiActive = AudioEngine.KiaiEnabled & !AudioEngine.Paused;

        // With menuAlpha at 0.5 the factor is 0.25, so progress stays below a quarter of
        // beatLength.
        progress *= (float)Math.Pow(menuAlpha, 2);

        // Cookie scale eases from 1.05 toward 1 over the beat, both values shifted by hoverBonus.
        galdaRexCookie.CurrentScale = SpriteManager.easeInVal(progress, 1.05f + hoverBonus, 1f + hoverBonus, beatLength);

        // The glow fades out on each beat from 0.4, or from 0.1 during kiai, when it is also drawn
        // additively.
        galdaRexCookie2.CurrentAlpha =
            SpriteManager.easeInVal(progress, kiaiActive ? 0.1f : 0.4f, 0f, beatLength);
        galdaRexCookie2.CurrentScale =
            SpriteManager.easeInVal(progress, 1.05f + hoverBonus, 1.08f + hoverBonus, beatLength);
        galdaRexCookie2.Additive = kiaiActive;

        spriteManagerBackground.Draw();

        // CrossMenuBar rendering - draw the shared background
        if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
        {
            CrossMenuBarBackgroundRenderer.Draw();
        }

        if (triangles != null && ConfigManager.sTriangleStyle != InterfaceStyle.Hidden)
        {
            triangles.Draw();
        }

        spriteManager.Draw();
        // Adds half the window size to the cookie position, which stays Vector2.Zero in its
        // centre-snapped field, so the visualisation sits at screen centre.
        vis.Position = galdaRexCookie.CurrentPosition + new Vector2(GameBase.WindowWidthScaled / 2, GameBase.WindowHeightScaled / 2);
        // Passing beatLength - progress runs this ease the opposite way to the cookie's.
        vis.Radius = SpriteManager.easeInVal(beatLength - progress, 1.05f + hoverBonus, 1.08f + hoverBonus, beatLength) * 150f;
        vis.Alpha = kiaiActive ? 1f : 0.7f;
        vis.Update();
        vis.Draw();
        if (ConfigManager.sMenuSnow != 0)
        {
            snow.Update();
            snow.Draw();
        }

        // The overlay and then the scrollable panel are drawn last, so they appear above the
        // cookie and the effects.
        spriteManagerOverlay.Draw();

        rewardsPanel.Draw();
        base.Draw();
    }

    /// <summary>
    /// Saves, sends a final end-session upload when possible, then releases the clients, the
    /// handlers and the sprite managers.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        SaveClickData();
        // The closing upload is sent only when a session exists and the client is idle; it has to
        // start before disposed is set, because SetClicksAsync returns early afterwards.
        bool endSessionSent = sessionId != null && clicksUpdaterWebClient != null && !clicksUpdaterWebClient.IsBusy;
        if (endSessionSent)
        {
            SetClicksAsync(endSession: true);
        }

        disposed = true;

        try
        {
            if (sessionWebClient != null)
            {
                if (sessionWebClient.IsBusy)
                {
                    sessionWebClient.CancelAsync();
                }

                sessionWebClient.Dispose();
                sessionWebClient = null;
            }

            if (clicksUpdaterWebClient != null)
            {
                // A closing upload that was just started is not cancelled here; any other busy
                // upload is.
                if (clicksUpdaterWebClient.IsBusy && !endSessionSent)
                {
                    clicksUpdaterWebClient.CancelAsync();
                }

                // Detached before disposal, so ClicksUpdaterWebClient_UploadValuesCompleted is no
                // longer called for this component.
                clicksUpdaterWebClient.UploadValuesCompleted -= ClicksUpdaterWebClient_UploadValuesCompleted;
                clicksUpdaterWebClient.Dispose();
                clicksUpdaterWebClient = null;
            }
        }
        catch
        {
        }

        // Detaches the global handlers added in Initialize, so this instance no longer receives
        // key presses or background changes.
        KeyboardHandler.OnKeyPressed -= OnKeyPressed;
        Menu.BackgroundChanged -= OnGlobalBackgroundChanged;
        if (spriteManager != null)
        {
            spriteManager.Dispose();
        }

        if (spriteManagerBackground != null)
        {
            spriteManagerBackground.Dispose();
        }

        if (spriteManagerOverlay != null)
        {
            spriteManagerOverlay.Dispose();
        }

        if (vis != null)
        {
            vis.Dispose();
        }

        if (snow != null)
        {
            snow.Dispose();
        }

        if (triangles != null)
        {
            triangles.Dispose();
        }

        if (rewardsPanel != null)
        {
            rewardsPanel.Dispose();
        }

        backButton.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    /// Collects the message to show and whether any reward unlocked during one CheckMilestone pass;
    /// passed by reference to UnlockReward.
    /// </summary>
    private struct MilestoneResult
    {
        public string milestoneMessage;
        public bool unlockedSomething;
    }
}
