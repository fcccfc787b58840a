/*
 * Builds a full-screen, searchable reference page for skin images, sounds and configuration
 * commands, drawn entirely from sprites. The constructor fills a list of WikiSection objects
 * through a fluent builder. It lays them out top to bottom into a scrollable content area and
 * records the vertical offset of every drawn heading in contentAnchors. A second scrollable column
 * is then built from those anchors as jump buttons, so the content must always be laid out before
 * the navigation. Pressing Enter in the search box rebuilds both columns in that same order,
 * keeping only sections and blocks whose text contains the query, while two caches keep the height
 * reserved for a box equal to the lines later drawn into it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;
using osu.Graphics.UserInterface;
using osu.GameModes.Play;
using osu.Input.Handlers;
using osu.Input;

namespace osu.GameModes.Menus
{
    /// <summary>
    /// Runs as a game component: Update and Draw drive its sprite managers and both scroll areas by
    /// hand, and Dispose detaches the two static event handlers it adds.
    /// </summary>
    class SkinningWiki : DrawableGameComponent
    {
        /// <summary>
        /// Holds the backdrop, the header bar and the strip behind the navigation column; drawn
        /// before both scroll areas.
        /// </summary>
        SpriteManager spriteManager;
        /// <summary>
        /// Drawn last in Draw, so the back button and search box sit above both scroll areas.
        /// </summary>
        SpriteManager spriteManagerOverlay;
        pTextBox searchTextBox;
        /// <summary>
        /// Last applied query, kept untrimmed; ApplySearch compares it by exact string, and every
        /// matching step trims it first.
        /// </summary>
        string searchQuery = string.Empty;

        /// <summary>
        /// Read once when the component is constructed; the back button uses it to choose between
        /// returning to the menu or to options.
        /// </summary>
        OsuModes lastMode = GameBase.LastMode;

        /// <summary>
        /// Left column of jump buttons, rebuilt from contentAnchors after every content layout.
        /// </summary>
        pScrollableArea navArea;
        /// <summary>
        /// Right column holding every heading, paragraph and box; every wrapped text line on the
        /// page is drawn into it.
        /// </summary>
        pScrollableArea contentArea;

        BackButton backButton;
        /// <summary>
        /// Dimmed copy of the menu background, kept so OnGlobalBackgroundChanged can remove and
        /// dispose it; stays null when the animated cross-menu background is selected.
        /// </summary>
        pSprite localBackground;

        /// <summary>
        /// Display order of the wiki; filled once by LoadWikiData and only read afterwards.
        /// </summary>
        readonly List<WikiSection> sections = new List<WikiSection>();
        /// <summary>
        /// Maps a section title, or "section/subsection", to the content-area y of its heading.
        /// Only headings drawn in the current layout get an entry, which is how the navigation
        /// learns what to list. Section titles must be unique, and subsection titles unique within
        /// their section, or a later heading overwrites the earlier anchor.
        /// </summary>
        readonly Dictionary<string, float> contentAnchors = new Dictionary<string, float>();
        /// <summary>
        /// Text widths keyed by size, bold flag and text; never cleared, so it grows with each
        /// distinct string measured.
        /// </summary>
        readonly Dictionary<string, float> measureCache = new Dictionary<string, float>();
        /// <summary>
        /// Wrapped line lists keyed by size, maximum width and text. The cached list instance
        /// itself is handed back to every caller, so callers must only read it.
        /// </summary>
        readonly Dictionary<string, List<string>> wrapCache = new Dictionary<string, List<string>>();

        /// <summary>
        /// Also serves as a 20-unit margin: box widths subtract it from the content width, and
        /// AddHeading uses it as the minimum rule length.
        /// </summary>
        const float SectionTitleSize = 20f;
        const float SubsectionTitleSize = 17f;
        const float BodyTextSize = 12f;
        const float TagTextSize = 12f;
        /// <summary>
        /// Vertical step between wrapped lines, also reused as a 14-unit horizontal gap and indent
        /// in several layouts.
        /// </summary>
        const float BodyLineHeight = 14f;
        const float CardPadding = 8f;
        const float CardSpacing = 8f;

        /// <summary>
        /// Base colours for the backdrop, cards and text.
        /// </summary>
        static readonly Color Bg = new Color(18, 21, 26);
        static readonly Color Primary = new Color(25, 30, 36);
        static readonly Color Secondary = new Color(42, 50, 60);
        static readonly Color Tertiary = new Color(71, 85, 102);
        static readonly Color Text = new Color(166, 173, 187);
        static readonly Color TextSecondary = new Color(134, 159, 191);
        /// <summary>
        /// Each tag has a foreground and background pair from here on, picked by GetTagForeground
        /// and GetTagBackground.
        /// </summary>
        static readonly Color Client = new Color(139, 191, 134);
        static readonly Color ClientBg = new Color(42, 62, 33);
        static readonly Color Backport = new Color(191, 134, 183);
        static readonly Color BackportBg = new Color(62, 33, 58);
        static readonly Color Caution = new Color(204, 202, 109);
        static readonly Color CautionBg = new Color(62, 62, 33);
        static readonly Color Alert = new Color(204, 109, 135);
        static readonly Color AlertBg = new Color(62, 33, 41);
        static readonly Color Code = new Color(134, 159, 191);
        static readonly Color CodeBg = new Color(33, 44, 62);

        /// <summary>
        /// Builds the whole page eagerly in the constructor; nothing is laid out on first draw.
        /// </summary>
        internal SkinningWiki(Game game)
            : base(game)
        {
            // Escape is routed to the back button; the handler is removed again in Dispose.
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;

            spriteManager = new SpriteManager(true);
            spriteManagerOverlay = new SpriteManager(true);

            AddBackground();
            AddHeader();

            // The navigation column starts at y 52, directly under the 52-high header bar; its
            // content height starts at zero and is set by PopulateNav.
            RectangleF navRect = new RectangleF(0, 52, 160, GameBase.WindowHeightScaled - 96);
            navArea = new pScrollableArea(navRect, new Vector2(160, 0), true);

            // Content starts at x 170, leaving a 10-unit gap after the 160-wide navigation column;
            // its content height is set at the end of PopulateContent.
            RectangleF contentRect = new RectangleF(170, 62, GameBase.WindowWidthScaled - 180, GameBase.WindowHeightScaled - 72);
            contentArea = new pScrollableArea(contentRect, new Vector2(contentRect.Width, 0), true);

            // Solid strip behind the navigation column, from the bottom of the header to the
            // bottom of the window.
            AddSolid(spriteManager, new Vector2(0, 52), new Vector2(160, GameBase.WindowHeightScaled - 52), Secondary, 1f, 0.1f);

            // Order matters: PopulateNav lists only headings that PopulateContent has put into
            // contentAnchors, so building the navigation first would leave it with just the All
            // button.
            LoadWikiData();
            PopulateContent();
            PopulateNav();

            // The target is chosen at click time from lastMode: back to the menu only when the
            // page was opened from there, otherwise to options.
            backButton = new BackButton(
                (_, __) =>
                {
                    if (lastMode == OsuModes.Menu)
                        GameBase.ChangeMode(OsuModes.Menu);
                    else
                        GameBase.ChangeMode(OsuModes.Options);
                }, false, false, false);
            spriteManagerOverlay.Add(backButton.SpriteCollection);

            // The search box joins the overlay after the back button; its Enter handler is what
            // triggers ApplySearch.
            AddSearchBox();
        }

        /// <summary>
        /// Lays a solid full-window fill and then one of two backdrops, depending on the configured
        /// background source.
        /// </summary>
        void AddBackground()
        {
            // Full-window fill: the white pixel texture stretched by VectorScale to the window
            // size and tinted Bg.
            pSprite bg = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.001f, true, Bg)
            {
                CurrentAlpha = 1,
                UseVectorScale = true,
                VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                CurrentScale = 1.6f,
            };
            spriteManager.Add(bg);

            // With the animated cross-menu background, only a translucent black layer is added
            // here; the animation itself is advanced and drawn by CrossMenuBarBackgroundRenderer
            // in Update and Draw.
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
            {
                pSprite darkOverlay = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.68f, true, Color.TransparentBlack)
                {
                    CurrentAlpha = 0.65f,
                    UseVectorScale = true,
                    VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    CurrentScale = 1.6f,
                    StartColour = Color.Black,
                };
                spriteManager.Add(darkOverlay);
            }
            else
            {
                // Subscribed only in this branch, so background swaps are followed only when a
                // menu background sprite is shown; Dispose removes the handler either way, and
                // removing a handler that was never added does nothing.
                Menu.BackgroundChanged += OnGlobalBackgroundChanged;

                pSprite background = Menu.MakeBackgroundSprite();
                // Darkened and faded to a quarter alpha; OnGlobalBackgroundChanged applies the
                // same two settings when it rebuilds the sprite, so keep both places in step.
                background.StartColour = new Color(45, 45, 45);
                background.CurrentAlpha = 0.25f;
                localBackground = background;
                spriteManager.Add(background);
            }
        }

        /// <summary>
        /// Draws the 52-high title bar that both columns start below.
        /// </summary>
        void AddHeader()
        {
            pSprite header = new pSprite(
                GameBase.WhitePixel,
                FieldTypes.Standard,
                OriginTypes.TopLeft,
                ClockTypes.Game,
                Vector2.Zero,
                0.68f,
                true,
                Secondary)
            {
                CurrentAlpha = 1,
                UseVectorScale = true,
                VectorScale = new Vector2(GameBase.WindowWidthScaled, 52),
                CurrentScale = 1.6f,
            };
            spriteManager.Add(header);

            spriteManager.Add(new pText("Skinning Wiki", 30, Vector2.Zero, 0.955f, true, TextSecondary));
            spriteManager.Add(new pText("Digital Client skinning reference", 16, new Vector2(2, 28), 0.955f, true, Text));
        }

        /// <summary>
        /// Declares every section in display order. Section titles become anchor keys and
        /// navigation labels, so they must stay unique. Within a section, each Subsection call
        /// starts a group that owns the following blocks until the next Subsection.
        /// </summary>
        void LoadWikiData()
        {
            sections.Add(new WikiSection("General")
                .Paragraph("This wiki assists players with skinning, customisable elements, client-specific features, and backported features.")
                .Note("WIP: certain information may not be detailed yet.", WikiTag.Alert));

            // SpriteBox entries name the texture that is looked up in the skin at layout time; an
            // optional last number replaces the 0.24 default scale, which AddSpriteBox still caps
            // to fit the preview square.
            sections.Add(new WikiSection("Sprites")
                .Paragraph("Sprites are used to modify gameplay objects, user interface components, and animations.")
                .Note("Disclaimer: this section is currently in progress of being documented.", WikiTag.Caution)
                .Subsection("Notes")
                .Paragraph("- Origin Point defines where an image starts and is positioned from.")
                .Paragraph("- Blend Mode shows if an image gets tinted and how it is blended.")
                .Paragraph("- Green entries are exclusive to this client. Pink entries are backported.")
                .Subsection("Cookie")
                .SpriteBox(WikiTag.Client, "menu-osu.png", "menu-osu", "1080x1080", "center", "Cookie displayed in the Main Menu and Song Selection")
                .Subsection("App Icon")
                .SpriteBox(WikiTag.Client, "game.ico", "menu20071-osu", "32x32", "center", "Must be a proper .ico image.")
                .Subsection("Home Screen")
                .SpriteBox(WikiTag.Code, "menu-background.jpg / .png", "menu-background", "1366x768 (1920x1080 for HD)", "center", "Background used for various screens.", 0.063f)
                .Subsection("Cursor")
                .SpriteBox(WikiTag.Code, "cursor.png", "cursor", "76x76 (152x152 for HD)", "center", "Expanding and rotation can be disabled via skin.ini.", 1.32f)
                .SpriteBox(WikiTag.Code, "cursortrail.png", "cursortrail", "10x10 (20x20 for HD)", "center", "Trail is lengthened if cursormiddle.png is used.", 1.32f)
                .SpriteBox(WikiTag.Code, "cursormiddle.png", "cursormiddle", "32x32 (64x64 for HD)", "center", "Won't rotate nor expand. Only visible if a sprite is available.", 1.32f)
                .Subsection("Ranking")
                .SpriteBox(WikiTag.Client, "pause-render", "pause-render", "411x122 (822x244 for HD)", "bottom-right", "Button for rendering replays in the modern ranking style.", 0.22f)
                .SpriteBox(WikiTag.Client, "ranking-render", "ranking-render", "398x90 (796x180 for HD)", "bottom-right", "Button for rendering replays in the classic ranking style.", 0.22f));

            // SoundBox entries always get the Code tag, and their second argument is shown as the
            // suggested format.
            sections.Add(new WikiSection("Sounds")
                .Paragraph("This section outlines all customizable sound files. Shorter sounds should be in .wav format, as it offers higher audio quality with minimal loss. For longer files, it's best to use .mp3 format to save space.")
                .Note("Disclaimer: Taiko is currently undocumented.", WikiTag.Caution)
                .Subsection("Notes")
                .Paragraph("- Accepted formats: .wav, .ogg, .mp3.")
                .Subsection("Clicks")
                .SoundBox("menuback", ".wav", "Clicking on menu-back or returning to the previous screen")
                .SoundBox("menuhit", ".wav", "Confirming a selection that switches screens")
                .SoundBox("shutter", ".wav", "When a screenshot is taken")
                .Subsection("Hovers")
                .SoundBox("menuclick", ".wav", "Hovering above difficulties or menu buttons")
                .Subsection("Multi Room Sounds")
                .SoundBox("match-join", ".wav", "Player joins a room")
                .SoundBox("match-leave", ".wav", "Player leaves a room")
                .SoundBox("match-ready", ".wav", "Player is prepared to start")
                .SoundBox("match-notready", ".wav", "Player revokes his start signal")
                .SoundBox("match-confirm", ".wav", "All players are ready, you get host of the lobby")
                .SoundBox("match-start", ".wav", "The match is starting, chat highlight sound, you get a PM")
                .Subsection("Countdown Sounds")
                .SoundBox("readys", ".wav", "Countdown starting sound")
                .SoundBox("count3s", ".wav", "First sound played")
                .SoundBox("count2s", ".wav", "Second sound played")
                .SoundBox("count1s", ".wav", "Third sound played")
                .SoundBox("gos", ".wav", "Last sound played, gameplay starts on the next full beat")
                .Subsection("Gameplay Sounds")
                .SoundBox("metronomelow", ".wav", "Catching bananas in osu!catch")
                .SoundBox("comboburst(-#)", ".wav", "Plays on predefined combo counts, animation naming allows multiple sounds")
                .SoundBox("combobreak", ".wav", "Only played if the combo count was 20 or higher before breaking")
                .SoundBox("sectionpass", ".wav", "Halfway through a break with more than 50% HP remaining")
                .SoundBox("sectionfail", ".wav", "Halfway through a break with less than 50% HP remaining")
                .SoundBox("failsound", ".mp3", "Failing a map at any point")
                .SoundBox("applause", ".mp3", "On the result screen after clearing a map")
                .Subsection("Normal Sample Set")
                .SoundBox("normal-hitnormal", ".wav", "Kick sound (includes: osu!, ctb, mania)")
                .SoundBox("normal-hitclap", ".wav", "Clap or snare sound (includes: osu!, ctb, mania)")
                .SoundBox("normal-hitfinish", ".wav", "Crash sound (includes: osu!, ctb, mania)")
                .SoundBox("normal-hitwhistle", ".wav", "Whistle sound (includes: osu!, ctb, mania)")
                .SoundBox("normal-slidertick", ".wav", "Closed hihat sound (includes: osu!, ctb, mania)")
                .SoundBox("normal-sliderslide", ".wav", "Sound gets looped (includes: osu!, ctb, mania)")
                .SoundBox("normal-sliderwhistle", ".wav", "Sound gets looped (includes: osu!, ctb, mania)")
                .Subsection("Soft Sample Set")
                .SoundBox("soft-hitnormal", ".wav", "Ride sound (includes: osu!, ctb, mania)")
                .SoundBox("soft-hitclap", ".wav", "Lighter clap or snare sound (includes: osu!, ctb, mania)")
                .SoundBox("soft-hitfinish", ".wav", "Lighter crash sound (includes: osu!, ctb, mania)")
                .SoundBox("soft-hitwhistle", ".wav", "Light bell sound (includes: osu!, ctb, mania)")
                .SoundBox("soft-slidertick", ".wav", "Shaker sound (includes: osu!, ctb, mania)")
                .SoundBox("soft-sliderslide", ".wav", "Sound gets looped (includes: osu!, ctb, mania)")
                .SoundBox("soft-sliderwhistle", ".wav", "Sound gets looped (includes: osu!, ctb, mania)")
                .Subsection("Drum Sample Set")
                .SoundBox("drum-hitnormal", ".wav", "High tom sound (includes: osu!, ctb, mania)")
                .SoundBox("drum-hitclap", ".wav", "Mid tom sound (includes: osu!, ctb, mania)")
                .SoundBox("drum-hitfinish", ".wav", "Low tom sound (includes: osu!, ctb, mania)")
                .SoundBox("drum-hitwhistle", ".wav", "Open hihat sound (includes: osu!, ctb, mania)")
                .SoundBox("drum-slidertick", ".wav", "Light snare sound (includes: osu!, ctb, mania)")
                .SoundBox("drum-sliderslide", ".wav", "Sound gets looped (includes: osu!, ctb, mania)")
                .SoundBox("drum-sliderwhistle", ".wav", "Sound gets looped (includes: osu!, ctb, mania)")
                .Subsection("Spinner Sounds")
                .SoundBox("spinnerspin", ".wav", "Played when spinning, sound gets looped, pitches up over time (osu! exclusive)")
                .SoundBox("spinnerbonus", ".wav", "Plays after a spinner is completed for every 1000 bonus points awarded (osu! exclusive)"));

            // CommandBox entries with an empty default value or empty notes simply lose those
            // rows, because AddInfoBox skips empty strings.
            sections.Add(new WikiSection("skin.ini")
                .Paragraph("The skin.ini is an initialization file that is found in almost every skin folder that defines how osu! will display certain skin elements. Below is a table of all usable commands within the file.")
                .Note("Disclaimer: currently only osu! standard is documented.", WikiTag.Caution)
                .Note("Caution: skin.ini commands are case sensitive, make sure you follow the proper spelling and are using the correct capitalisation!", WikiTag.Alert)
                .Subsection("Notes")
                .Paragraph("- Sections are enclosed in square brackets [] and include [General], [Colours], and [Fonts]. Commands are only valid when placed within their corresponding section.")
                .Paragraph("- You can add comments to the skin.ini by using the prefix //.")
                .Paragraph("- In this client the command Version is unsupported and will be ignored if used.")
                .Paragraph("- The value integer means a whole number, e.g. -13, -632, or 6.")
                .Paragraph("- The value RGB looks like R, G, B where each component ranges from 0 to 255.")
                .Paragraph("- Any command highlighted in Green is exclusive to this client, while any command highlighted in Pink is backported.")
                .Subsection("[General]")
                .CommandBox(WikiTag.Code, "Name:", "What is the name of this skin?", "text (skin name)", "", "")
                .CommandBox(WikiTag.Code, "Author:", "Who is the author of this skin?", "text (skin creator)", "", "")
                .CommandBox(WikiTag.Code, "CursorExpand:", "Should the cursor expand on clicking?", "0 (expanding) | 1 (not expanding)", "1", "")
                .CommandBox(WikiTag.Code, "CursorCentre:", "Should the cursor be centered?", "0 (top left corner) | 1 (centered)", "1", "Applies to all cursor layers")
                .CommandBox(WikiTag.Code, "CursorRotate:", "Should the cursor rotate?", "0 (no rotation) | 1 (rotation)", "1", "")
                .CommandBox(WikiTag.Code, "CursorTrailRotate:", "Should the cursortrail rotate?", "0 (no rotation) | 1 (rotation)", "1", "")
                .CommandBox(WikiTag.Code, "AnimationFramerate:", "How many frames should be displayed a second?", "integer", "", "Some exceptions: circleoverlays, sliderball, pippidon, mania notes, mania lighting")
                .CommandBox(WikiTag.Code, "LayeredHitSounds:", "Should the hitnormal sounds always be played?", "0 (no hitnormal on additions) | 1 (hitnormal on additions)", "1", "Does not work for osu!taiko")
                .CommandBox(WikiTag.Code, "ComboBurstRandom:", "Should combobursts be shown in a random order?", "0 (ordered) | 1 (random)", "0", "Does not work for osu!taiko")
                .CommandBox(WikiTag.Code, "CustomComboBurstSounds:", "On which combo marks should the comboburst sounds be played?", "integers separated by comma", "", "comboburst.wav will not be used when this command is active")
                .CommandBox(WikiTag.Code, "HitCircleOverlayAboveNumber:", "Should the hitcircleoverlay be drawn above the numbers?", "0 (numbers above overlay) | 1 (numbers below overlay)", "1", "HitCircleOverlayAboveNumer is also a valid command")
                .CommandBox(WikiTag.Code, "SliderStyle:", "What style should the sliders have?", "1 (segmented) | 2 (gradient)", "2", "")
                .CommandBox(WikiTag.Code, "SliderBallFlip:", "Should the sliderball flip when it passes the reversearow?", "0 (no flip) | 1 (flip)", "0", "")
                .CommandBox(WikiTag.Code, "AllowSliderBallTint:", "Should the sliderball be tinted to combo colours?", "0 (no tint) | 1 (tint to combo colours)", "1", "")
                .CommandBox(WikiTag.Code, "SpinnerNoBlink:", "Should the highest bar of the metre blink?", "0 (blinking) | 1 (no blinking)", "0", "For old style spinners using spinner-metre.png")
                .CommandBox(WikiTag.Code, "SpinnerFadePlayfield:", "Should the spinner add black bars during spins?", "0 (no black bars) | 1 (black bars)", "0", "")
                .CommandBox(WikiTag.Code, "SpinnerFrequencyModulate:", "Should the spinnerspin sound pitch up while spinning?", "0 (same pitch) | 1 (pitch up)", "1", "Starts low and pitches to a maximum")
                .CommandBox(WikiTag.Client, "DanceFrameDivisor:", "How fast should dance frame animations play?", "decimal number (double)", "1.0", "This value is a divisor. Higher values slow the animation, e.g. 2.0 = half speed. Lower values speed it up, e.g. 0.5 = double speed. Use a dot for decimals.")
                .Subsection("[Colours]")
                .CommandBox(WikiTag.Client, "SongSelectDropdownColour:", "What colour should the song select dropdowns be?", "RGB", "0,0,0", "")
                .CommandBox(WikiTag.Client, "CrossMenuTopColour:", "What colour should the top layer of the animated PS3 background be tinted in?", "RGB", "81,212,255", "This background can be enabled in the in-game settings")
                .CommandBox(WikiTag.Client, "CrossMenuBottomColour:", "What colour should the bottom layer of the animated PS3 background be tinted in?", "RGB", "24,36,108", "This background can be enabled in the in-game settings")
                .CommandBox(WikiTag.Client, "Holiday2024PrimaryColour1:", "What colour should be used for Holiday Light Show primary colour #1?", "RGB", "211,47,47", "Custom colour used by the Holiday 2024 Light Show.")
                .CommandBox(WikiTag.Client, "Holiday2024PrimaryColour2:", "What colour should be used for Holiday Light Show primary colour #2?", "RGB", "56,142,60", "Custom colour used by the Holiday 2024 Light Show.")
                .CommandBox(WikiTag.Client, "Holiday2024AmbientColour1:", "What colour should be used for Holiday Light Show ambient colour #1?", "RGB", "255,255,204", "Custom colour used by the Holiday 2024 Light Show (used for ticks/claps).")
                .CommandBox(WikiTag.Client, "Holiday2024AmbientColour2:", "What colour should be used for Holiday Light Show ambient colour #2?", "RGB", "255,228,181", "Custom colour used by the Holiday 2024 Light Show.")
                .CommandBox(WikiTag.Client, "VolumeRingForeground:", "What colour should the Stable volume ring foreground be?", "RGB", "255,255,255", "When using the 2015 osu! next (Stable) volume adjuster style this will customize the ring foreground color.")
                .CommandBox(WikiTag.Client, "VolumeRingBackground:", "What colour should the Stable volume ring background be?", "RGB", "54,72,78", "When using the 2015 osu! next (Stable) volume adjuster style this will customize the ring background color.")
                .CommandBox(WikiTag.Client, "VolumeRingGlow:", "What colour should the Stable volume ring glow be?", "RGB", "17,136,170", "When using the 2015 osu! next (Stable) volume adjuster style this will customize the ring glow color.")
                .CommandBox(WikiTag.Code, "SongSelectActiveText:", "What colour should the text of the active panel be tinted in?", "RGB", "0,0,0", "The currently selected beatmap (in a set)")
                .CommandBox(WikiTag.Code, "SongSelectInactiveText:", "What colour should the text of the inactive panels be tinted in?", "RGB", "255,255,255", "")
                .CommandBox(WikiTag.Client, "SongSelectGroupActive:", "What colour should active beatmap group headers be tinted?", "RGB", "163,240,44", "Group header when opened / active.")
                .CommandBox(WikiTag.Client, "SongSelectGroupInactive:", "What colour should inactive beatmap group headers be tinted?", "RGB", "35,50,143", "Group header when not opened.")
                .CommandBox(WikiTag.Client, "SongSelectGroupInactiveCur:", "What colour should inactive beatmap group headers be tinted when they contain the currently selected beatmap?", "RGB", "35,90,193", "Helps indicate where the current selection lives when a different group is opened.")
                .CommandBox(WikiTag.Client, "SongSelectSetChildren:", "What colour should beatmap difficulties be tinted when their set is opened?", "RGB", "0,150,236", "Used for the child panels inside the active group.")
                .CommandBox(WikiTag.Client, "SongSelectSetChildrenNew:", "What colour should new/unplayed beatmap difficulties be tinted when their set is opened?", "RGB", "68,156,255", "Used for child panels marked as new/unplayed.")
                .CommandBox(WikiTag.Client, "SongSelectSelected:", "What colour should the currently selected beatmap panel be tinted?", "RGB", "255,255,255", "Applies to the selected difficulty within a set.")
                .CommandBox(WikiTag.Client, "SongSelectPlayed:", "What colour should played beatmap sets be tinted?", "RGB", "233,104,0", "Used for set headers when the set contains played difficulties (collapsed state).")
                .CommandBox(WikiTag.Client, "SongSelectUnplayed:", "What colour should new/unplayed beatmap sets be tinted?", "RGB", "241,139,159", "Used for set headers when the set is new/unplayed (collapsed state).")
                .CommandBox(WikiTag.Client, "SongSelectSingle:", "What colour should single-difficulty beatmap sets be tinted?", "RGB", "220,20,60", "Used when a set only has one difficulty or is treated as a single item.")
                .CommandBox(WikiTag.Client, "SongSelectHighlightSelf:", "What colour should your username be highlighted with on the leaderboard?", "RGB", "115,235,255", "This is will change the color of your name text for any map where you are on the global leaderboard.")
                .CommandBox(WikiTag.Client, "SongSelectHighlightFriend:", "What colour should friend usernames be highlighted with on the leaderboard?", "RGB", "255,235,115", "This will change the colour of friend username text on the leaderboard on the global leaderboard.")
                .CommandBox(WikiTag.Client, "SongSelectHighlightFriendClassic:", "What colour should friend usernames be highlighted with on the leaderboard in classic song select?", "RGB", "249,231,102", "This will change the colour of friend username text on the leaderboard when using classic song select on the global leaderboard.")
                .CommandBox(WikiTag.Backport, "MenuGlow:", "What colour should the spectrum bars be?", "RGB", "0,78,155", "")
                .CommandBox(WikiTag.Client, "MenuKiaiGlow:", "What colour should the menu's kiai glow be?", "RGB", "0,0,255", "")
                .CommandBox(WikiTag.Client, "EditorTaikoBlue:", "What colour should the Kat (blue) circles in the taiko editor be?", "RGB", "67,142,172", "")
                .CommandBox(WikiTag.Client, "EditorTaikoRed:", "What colour should the Don (red) circles in the taiko editor be?", "RGB", "235,69,44", "")
                .CommandBox(WikiTag.Client, "EditorTaikoYellow:", "What colour should the sliders in the taiko editor be?", "RGB", "252,184,6", "")
                .CommandBox(WikiTag.Code, "StarBreakAdditive:", "What colour should be added to star2 during breaks?", "RGB", "255,182,193", "")
                .CommandBox(WikiTag.Code, "InputOverlayText:", "What colour should the numbers on the input keys be tinted?", "RGB", "0,0,0", "")
                .CommandBox(WikiTag.Backport, "SliderBall:", "What colour should the default sliderball be coloured in?", "RGB", "2,170,255", "")
                .CommandBox(WikiTag.Code, "SliderTrackOverride:", "What colour should all sliderbodies be coloured in?", "RGB", "", "If not defined tracks are coloured in combo colours")
                .CommandBox(WikiTag.Code, "SliderBorder:", "What colour should be used for the sliderborders?", "RGB", "255,255,255", "")
                .CommandBox(WikiTag.Code, "SpinnerBackground:", "What colour should be added to the spinner-background?", "RGB", "100,100,100", "Tinting of spinner-background.png")
                .CommandBox(WikiTag.Code, "Combo1:", "What colour is used for the last combo?", "RGB", "255,192,0", "Only defined colours are shown")
                .CommandBox(WikiTag.Code, "Combo2:", "What colour is used for the first combo?", "RGB", "0,202,0", "Only defined colours are shown")
                .CommandBox(WikiTag.Code, "Combo3:", "What colour is used for the second combo?", "RGB", "18,124,255", "Only defined colours are shown")
                .CommandBox(WikiTag.Code, "Combo4:", "What colour is used for the third combo?", "RGB", "242,24,57", "Only defined colours are shown")
                .CommandBox(WikiTag.Code, "Combo5:", "What colour is used for the fourth combo?", "RGB", "", "Only defined colours are shown")
                .CommandBox(WikiTag.Code, "Combo6:", "What colour is used for the fifth combo?", "RGB", "", "Only defined colours are shown")
                .CommandBox(WikiTag.Code, "Combo7:", "What colour is used for the sixth combo?", "RGB", "", "Only defined colours are shown")
                .CommandBox(WikiTag.Code, "Combo8:", "What colour is used for the seventh combo?", "RGB", "", "Only defined colours are shown")
                .Subsection("[Fonts]")
                .CommandBox(WikiTag.Code, "HitCirclePrefix:", "What prefix is used for the hitcircle numbers?", "prefix or folder(s)/prefix", "default", "")
                .CommandBox(WikiTag.Code, "HitCircleOverlap:", "By how many pixels should the hitcircle numbers overlap?", "integer", "-2", "Negative integers add a gap")
                .CommandBox(WikiTag.Code, "ScorePrefix:", "What prefix is used for the score numbers?", "prefix or folder(s)/prefix", "score", "")
                .CommandBox(WikiTag.Code, "ScoreOverlap:", "By how many pixels should the score numbers overlap?", "integer", "-2", "Negative integers add a gap")
                .CommandBox(WikiTag.Code, "ComboPrefix:", "What prefix is used for the combo numbers?", "prefix or folder(s)/prefix", "score", "If custom pathed score numbers are set, the root folder's score set is used")
                .CommandBox(WikiTag.Code, "ComboOverlap:", "By how many pixels should the combo numbers overlap?", "integer", "-2", "Negative integers add a gap"));
        }

        /// <summary>
        /// Rebuilds the navigation from scratch, with buttons only for headings present in
        /// contentAnchors, so during a search it lists only what was drawn. Rows step 27 for a
        /// section, 22 per subsection and 4 after each section: a section with three subsections
        /// takes 27 + 3 × 22 + 4 = 97.
        /// </summary>
        void PopulateNav()
        {
            // Drops the previous buttons so a rebuild after a search does not stack new buttons
            // over old ones.
            navArea.ClearSprites(true);
            float y = 6f;

            navArea.SpriteManager.Add(new pText("Navigation", 18, new Vector2(CardPadding, y), 1, true, TextSecondary));
            y += 27;

            pButton allButton = new pButton("All", new Vector2(CardPadding, y), new Vector2(144, 24), 1f, TextSecondary,
                (_, __) =>
                {
                    // Scrolls back to the top, where the hero banner sits.
                    contentArea.ScrollToY(0f, false);
                });
            navArea.SpriteManager.Add(allButton.SpriteCollection);
            y += 32;

            foreach (WikiSection section in sections)
            {
                // Sections the current layout skipped have no anchor and get no button.
                if (!contentAnchors.ContainsKey(section.Title))
                    continue;
                // The click handler looks the anchor up at click time rather than when the button
                // is built.
                WikiSection capturedSection = section;
                pButton sectionButton = new pButton(section.Title, new Vector2(CardPadding, y), new Vector2(144, 24), 1f, TextSecondary,
                    (_, __) =>
                    {
                        float anchor;
                        if (contentAnchors.TryGetValue(capturedSection.Title, out anchor))
                        {
                            // Lands the heading CardPadding below the top edge, clamped at 0 so no
                            // negative scroll is requested; the first section, anchored at 52
                            // after the hero, scrolls to 44.
                            contentArea.ScrollToY(System.Math.Max(0f, anchor - CardPadding), false);
                        }
                    });
                navArea.SpriteManager.Add(sectionButton.SpriteCollection);
                y += 27;

                foreach (WikiBlock block in section.Blocks)
                {
                    if (block.Type != WikiBlockType.Subsection)
                        continue;

                    // Same key format that AddSection and AddFilteredSection write; all three must
                    // stay in step or child buttons vanish.
                    string childAnchor = section.Title + "/" + block.Title;
                    if (!contentAnchors.ContainsKey(childAnchor))
                        continue;

                    string capturedChildAnchor = childAnchor;
                    // Indented by two leading spaces and double padding to sit under its section
                    // button; the button height reuses SectionTitleSize, 20.
                    pButton childButton = new pButton("  " + block.Title, new Vector2(CardPadding * 2, y), new Vector2(136, SectionTitleSize), 1f, Tertiary,
                        (_, __) =>
                        {
                            float anchor;
                            if (contentAnchors.TryGetValue(capturedChildAnchor, out anchor))
                            {
                                contentArea.ScrollToY(System.Math.Max(0f, anchor - CardPadding), false);
                            }
                        });
                    navArea.SpriteManager.Add(childButton.SpriteCollection);

                    y += 22;
                }

                y += (CardPadding / 2f);
            }

            // The scroll height never drops below the visible height, so a short list still fills
            // the column.
            float totalHeight = System.Math.Max(navArea.DisplayRectangle.Height, y);
            navArea.SetContentDimensions(new Vector2(navArea.DisplayRectangle.Width, totalHeight));
        }

        /// <summary>
        /// Lays out the hero banner and every section from y 0 downward, each Add method advancing
        /// y by the height it used, then sets the scrollable height to the final y. Anchors are
        /// cleared first so entries from an earlier query do not survive into the navigation.
        /// </summary>
        void PopulateContent()
        {
            ClearContentArea();
            contentAnchors.Clear();

            float y = 0f;
            AddHero(ref y);

            foreach (WikiSection section in sections)
            {
                // With an empty or whitespace-only query, every section takes the unfiltered path.
                if (IsSearching())
                    AddFilteredSection(section, ref y);
                else
                    AddSection(section, ref y);
            }

            contentArea.SetContentDimensions(new Vector2(contentArea.DisplayRectangle.Width, y));
        }

        /// <summary>
        /// A section matches on its own title or on any field of any of its blocks; an empty or
        /// blank query matches everything.
        /// </summary>
        bool SectionMatchesSearch(WikiSection section)
        {
            if (string.IsNullOrEmpty(searchQuery) || searchQuery.Trim().Length == 0)
                return true;

            string query = searchQuery.Trim();

            if (section.Title.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0)
                return true;

            foreach (WikiBlock block in section.Blocks)
            {
                if (BlockMatchesSearch(block, query))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks every text field a block can carry; fields a block type never sets stay null and
        /// are rejected by ContainsSearch. The tag itself is not searched.
        /// </summary>
        bool BlockMatchesSearch(WikiBlock block, string query)
        {
            return ContainsSearch(block.Title, query)
                || ContainsSearch(block.Text, query)
                || ContainsSearch(block.Name, query)
                || ContainsSearch(block.ImageName, query)
                || ContainsSearch(block.SuggestedSize, query)
                || ContainsSearch(block.OriginPoint, query)
                || ContainsSearch(block.Question, query)
                || ContainsSearch(block.Value, query)
                || ContainsSearch(block.DefaultValue, query)
                || ContainsSearch(block.Notes, query);
        }

        /// <summary>
        /// Case-insensitive ordinal substring test; null or empty values never match.
        /// </summary>
        bool ContainsSearch(string value, string query)
        {
            return !string.IsNullOrEmpty(value)
                && value.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// A query made only of spaces counts as no search.
        /// </summary>
        bool IsSearching()
        {
            return !string.IsNullOrEmpty(searchQuery) && searchQuery.Trim().Length > 0;
        }

        /// <summary>
        /// Also resets scrolling to the top, so a new layout is not shown at the old offset.
        /// </summary>
        void ClearContentArea()
        {
            contentArea.ClearSprites(true);
            contentArea.SetScrollPosition(Vector2.Zero);
        }

        /// <summary>
        /// Banner at the top of the content: 40 high plus a 12 gap, so the first section starts at
        /// y 52.
        /// </summary>
        void AddHero(ref float y)
        {
            float width = contentArea.DisplayRectangle.Width - SectionTitleSize;
            float height = 40;

            AddSolid(contentArea.SpriteManager, new Vector2(10, y), new Vector2(width, height), Secondary, 1f, 0.4f);
            contentArea.SpriteManager.Add(new pText("Skinning Wiki", 24, new Vector2(24, y + 8), 1, true, TextSecondary));
            y += height + 12;
        }

        /// <summary>
        /// Draws a section under a query. If the section title itself matches, every block is shown
        /// as in AddSection. Otherwise only matching blocks are drawn, and a subsection heading
        /// appears when its own title matches or, lazily, just before the first matching block
        /// under it. With the query "clap", the Sounds title does not match, so Normal Sample Set
        /// is drawn only when normal-hitclap is reached, followed by that single box.
        /// </summary>
        void AddFilteredSection(WikiSection section, ref float y)
        {
            string query = searchQuery.Trim();
            bool sectionHasTitleMatch = ContainsSearch(section.Title, query);

            // SectionMatchesSearch also tests the title, so the section is skipped only when
            // neither its title nor any block matches.
            if (!sectionHasTitleMatch && !SectionMatchesSearch(section))
                return;

            contentAnchors[section.Title] = y;
            AddHeading(section.Title, 24, ref y);

            // Tracks which subsection the loop is inside and whether its heading is already drawn,
            // so each heading is drawn at most once and only when something under it shows.
            string currentSubsection = null;
            bool currentSubsectionHeadingDrawn = false;

            foreach (WikiBlock block in section.Blocks)
            {
                if (block.Type == WikiBlockType.Subsection)
                {
                    currentSubsection = block.Title;
                    currentSubsectionHeadingDrawn = false;

                    // A matching subsection title draws its heading, but the blocks under it still
                    // have to match on their own unless the section title matched.
                    if (sectionHasTitleMatch || BlockMatchesSearch(block, query))
                    {
                        contentAnchors[section.Title + "/" + block.Title] = y;
                        AddHeading(block.Title, SectionTitleSize, ref y);
                        currentSubsectionHeadingDrawn = true;
                    }

                    // Subsection markers never reach the block dispatch below.
                    continue;
                }

                if (!sectionHasTitleMatch && !BlockMatchesSearch(block, query))
                    continue;

                // Deferred heading for a subsection whose title did not match; blocks before the
                // first Subsection have no heading to draw. When the section title matched, the
                // heading was already drawn above.
                if (!sectionHasTitleMatch && !string.IsNullOrEmpty(currentSubsection) && !currentSubsectionHeadingDrawn)
                {
                    contentAnchors[section.Title + "/" + currentSubsection] = y;
                    AddHeading(currentSubsection, SectionTitleSize, ref y);
                    currentSubsectionHeadingDrawn = true;
                }

                // Same dispatch as AddSection, except for the Subsection case, which is handled
                // above.
                switch (block.Type)
                {
                    case WikiBlockType.Paragraph:
                        AddParagraph(block.Text, ref y);
                        break;
                    case WikiBlockType.Note:
                        AddNote(block.Text, block.Tag, ref y);
                        break;
                    case WikiBlockType.SpriteBox:
                        AddSpriteBox(block, ref y);
                        break;
                    case WikiBlockType.SoundBox:
                    case WikiBlockType.CommandBox:
                        AddInfoBox(block, ref y);
                        break;
                }
            }

            // Gap after each section, the same 18 as in AddSection.
            y += 18;
        }

        /// <summary>
        /// Unfiltered layout: every block in order, with an anchor for the section heading and for
        /// each subsection heading.
        /// </summary>
        void AddSection(WikiSection section, ref float y)
        {
            contentAnchors[section.Title] = y;
            AddHeading(section.Title, 24, ref y);

            foreach (WikiBlock block in section.Blocks)
            {
                switch (block.Type)
                {
                    case WikiBlockType.Subsection:
                        contentAnchors[section.Title + "/" + block.Title] = y;
                        AddHeading(block.Title, SectionTitleSize, ref y);
                        break;
                    case WikiBlockType.Paragraph:
                        AddParagraph(block.Text, ref y);
                        break;
                    case WikiBlockType.Note:
                        AddNote(block.Text, block.Tag, ref y);
                        break;
                    case WikiBlockType.SpriteBox:
                        AddSpriteBox(block, ref y);
                        break;
                    case WikiBlockType.SoundBox:
                    case WikiBlockType.CommandBox:
                        AddInfoBox(block, ref y);
                        break;
                }
            }

            y += 18;
        }

        /// <summary>
        /// Picks the font from the size argument: 24 or more gives a 20-point section title,
        /// anything else a 17-point subsection title. A thin rule follows the text, starting 14
        /// past its measured width and ending 20 short of the content edge, never shorter than 20.
        /// A section title measuring 100 wide puts the rule at x 124 and advances y by 32; a
        /// subsection heading advances y by 29.
        /// </summary>
        void AddHeading(string text, float size, ref float y)
        {
            float fontSize = size >= 24f ? SectionTitleSize : SubsectionTitleSize;
            contentArea.SpriteManager.Add(new pText(text, fontSize, new Vector2(10, y), 1, true, TextSecondary));

            float textWidth = MeasureTextWidth(text, fontSize);
            float lineX = 10 + textWidth + BodyLineHeight;

            // The rule sits fontSize × 0.6 below the heading top: 12 for section titles, 10.2 for
            // subsection titles.
            AddSolid(contentArea.SpriteManager, new Vector2(lineX, y + fontSize * 0.6f), new Vector2(System.Math.Max(SectionTitleSize, contentArea.DisplayRectangle.Width - lineX - SectionTitleSize), 1f), Tertiary, 1f, 0.4f);
            y += fontSize + 12;
        }

        /// <summary>
        /// Body text at 12 point, indented 14 and wrapped to the content width minus 28, so it
        /// stops 14 before the right edge. Three wrapped lines advance y by 3 × 14 + 8 = 50.
        /// </summary>
        void AddParagraph(string text, ref float y)
        {
            float width = contentArea.DisplayRectangle.Width - 28;
            float height = AddWrappedText(text, 12f, new Vector2(BodyLineHeight, y), width, Text);
            y += height + 8;
        }

        /// <summary>
        /// Tag-coloured box around wrapped text. Its height is measured with the same size and
        /// width as the draw call, so both hit the same wrapCache entry. Two lines give a 36-high
        /// box and advance y by 46.
        /// </summary>
        void AddNote(string text, WikiTag tag, ref float y)
        {
            float left = 10;
            float boxWidth = contentArea.DisplayRectangle.Width - SectionTitleSize;
            float innerWidth = boxWidth - 16;
            // The extra 8 leaves 6 above the text, which is drawn at y + 6, and 2 below it.
            float textHeight = MeasureWrappedText(text, 12f, innerWidth) + 8;

            AddSolid(contentArea.SpriteManager, new Vector2(left, y), new Vector2(boxWidth, textHeight), GetTagBackground(tag), 1f, 0.8f);
            AddWrappedText(text, 12f, new Vector2(left + 8, y + 6), innerWidth, GetTagForeground(tag));
            y += textHeight + 10;
        }

        /// <summary>
        /// Card with a name tag on top, a 64-unit preview square on the left and three text rows on
        /// the right. The card height is the larger of the image block, 32 + 64 + 8 = 104, and the
        /// text block, 32 + two rows of 14 + the wrapped notes + 8. That is 68 + 14 per notes line,
        /// so notes of three or more lines make the card taller than 104.
        /// </summary>
        void AddSpriteBox(WikiBlock block, ref float y)
        {
            float left = 10;
            float boxWidth = contentArea.DisplayRectangle.Width - SectionTitleSize;

            float imageBoxSize = 64;
            float imageBoxY = 32;
            float imageBoxX = left + 8;

            // The text column starts 14 right of the preview square, at x 96; its width is the
            // rest of the card minus an 8 margin, boxWidth − 94.
            float textX = imageBoxX + imageBoxSize + BodyLineHeight;
            float textWidth = boxWidth - (textX - left) - 8;

            float textHeight = 0f;
            // One row each for the suggested size and the origin point; only the notes are
            // measured for wrapping, and the draw calls below also step one row for each of the
            // first two.
            textHeight += BodyLineHeight;
            textHeight += BodyLineHeight;
            textHeight += MeasureWrappedText("Notes: " + block.Notes, 12f, textWidth);

            float textBlockHeight = imageBoxY + textHeight + 8;
            float imageBlockHeight = imageBoxY + imageBoxSize + 8;
            float innerHeight = System.Math.Max(textBlockHeight, imageBlockHeight);

            AddSolid(contentArea.SpriteManager, new Vector2(left, y), new Vector2(boxWidth, innerHeight), Primary, 1f, 0.4f);
            AddTag(block.Name, block.Tag, new Vector2(imageBoxX, y + 8), boxWidth - 16);

            AddSolid(contentArea.SpriteManager, new Vector2(imageBoxX, y + imageBoxY), new Vector2(imageBoxSize, imageBoxSize), Secondary, 1f, 0.45f);

            // Loads the preview from the skin by the entry's image name; a null result draws a
            // Missing label in the square instead.
            pTexture texture = SkinManager.Load(block.ImageName, SkinSource.Osu);
            float imageX = imageBoxX;
            float imageY = y + imageBoxY;

            float imageCenterX = imageX + imageBoxSize / 2f;
            float imageCenterY = imageY + imageBoxSize / 2f;

            if (texture != null)
            {
                float imageScale = block.ImageScale;

                float imageMaxSize = imageBoxSize - 2f;
                // Only the height is fitted: the scale is the smaller of the entry's scale and 62
                // / texture height. A 1080-high texture at 0.24 gets 62 / 1080 ≈ 0.057. A zero
                // height keeps the entry's scale unchanged.
                if (texture.Height > 0)
                    imageScale = System.Math.Min(block.ImageScale, imageMaxSize / texture.Height);

                // Centre origin placed at the centre of the square, so the scaled image stays
                // centred whatever its size.
                pSprite imageSprite = new pSprite(
                    texture,
                    FieldTypes.Standard,
                    OriginTypes.Centre,
                    ClockTypes.Game,
                    new Vector2(imageCenterX, imageCenterY),
                    1f,
                    true,
                    Color.White)
                {
                    CurrentScale = imageScale
                };
                contentArea.SpriteManager.Add(imageSprite);
            }
            else
            {
                // The label wraps inside the square, 5 in from each side.
                AddWrappedText("Missing: " + block.ImageName, 12, new Vector2(imageX + 5, imageY + 24), imageBoxSize - 10, Alert);
            }

            float textY = y + imageBoxY;
            AddWrappedText("Suggested size: " + block.SuggestedSize, 12, new Vector2(textX, textY), textWidth, Text);
            textY += BodyLineHeight;
            AddWrappedText("Origin Point: " + block.OriginPoint, 12, new Vector2(textX, textY), textWidth, Text);
            textY += BodyLineHeight;
            AddWrappedText("Notes: " + block.Notes, 12, new Vector2(textX, textY), textWidth, Text);

            // 8 gap below each card.
            y += innerHeight + 8;
        }

        /// <summary>
        /// Card for sound and command entries: a name tag, then one wrapped group per non-empty
        /// field. Empty strings, such as a blank default value, drop their row entirely. Height is
        /// 32 to the first row, plus each group's wrapped height plus 3, plus 8 at the bottom. A
        /// sound entry with one-line format and notes is 32 + 17 + 17 + 8 = 74 high and advances y
        /// by 82.
        /// </summary>
        void AddInfoBox(WikiBlock block, ref float y)
        {
            float left = 10;
            float boxWidth = contentArea.DisplayRectangle.Width - SectionTitleSize;
            float infoX = left + 8;
            float innerWidth = boxWidth - 16;

            List<string> lines = new List<string>();
            if (!string.IsNullOrEmpty(block.Question))
                lines.Add("Question: " + block.Question);
            if (!string.IsNullOrEmpty(block.Value))
            {
                // The same Value field holds a file format for sounds and an allowed value for
                // commands; only the label differs.
                if (block.Type == WikiBlockType.SoundBox)
                {
                    lines.Add("Suggested Format: " + block.Value);
                }
                else
                {
                    lines.Add("Value: " + block.Value);
                }
            }
            if (!string.IsNullOrEmpty(block.DefaultValue))
                lines.Add("Default Value: " + block.DefaultValue);
            if (!string.IsNullOrEmpty(block.Notes))
                lines.Add("Notes: " + block.Notes);

            float textHeight = 0f;
            foreach (string line in lines)
            {
                // Measured with the same size and width as the draw loop below, so the reserved
                // height matches the lines actually drawn.
                textHeight += MeasureWrappedText(line, 12, innerWidth) + 3;
            }

            float tagHeight = 18f;
            // 8 top margin, 18 for the tag, then a 6 gap before the first row.
            float textStartY = 8 + tagHeight + 6;
            float infoHeight = textStartY + textHeight + 8;

            AddSolid(contentArea.SpriteManager, new Vector2(left, y), new Vector2(boxWidth, infoHeight), Primary, 1f, 0.4f);
            AddTag(block.Name, block.Tag, new Vector2(left + 8, y + 8), boxWidth - 16);

            float textY = y + textStartY;
            foreach (string line in lines)
            {
                float lineHeight = AddWrappedText(line, 12, new Vector2(infoX, textY), innerWidth, Text);
                textY += lineHeight + 3;
            }

            y += infoHeight + 8;
        }

        /// <summary>
        /// Coloured label sized to the text width plus 14, capped at maxWidth, and 18 high; the
        /// text sits 7 in and 2 down from the label's corner.
        /// </summary>
        void AddTag(string text, WikiTag tag, Vector2 position, float maxWidth)
        {
            Color foreground = GetTagForeground(tag);
            Color background = GetTagBackground(tag);

            float textWidth = MeasureTextWidth(text, 12);
            float width = System.Math.Min(maxWidth, textWidth + BodyLineHeight);
            float height = 18;

            AddSolid(contentArea.SpriteManager, position, new Vector2(width, height), background, 1f, 0.8f);
            contentArea.SpriteManager.Add(new pText(text, 12, new Vector2(position.X + 7, position.Y + 2), 1, true, foreground));
        }

        /// <summary>
        /// Every flat rectangle on the page comes from here: the white pixel texture stretched to
        /// size through VectorScale and tinted with the given colour. The depth value goes straight
        /// into the sprite constructor.
        /// </summary>
        void AddSolid(SpriteManager manager, Vector2 position, Vector2 size, Color colour, float alpha, float depth)
        {
            pSprite sprite = new pSprite(
                GameBase.WhitePixel,
                FieldTypes.Standard,
                OriginTypes.TopLeft,
                ClockTypes.Game,
                position,
                depth,
                true,
                colour)
            {
                CurrentAlpha = alpha,
                UseVectorScale = true,
                VectorScale = size,
                CurrentScale = 1.6f,
            };

            manager.Add(sprite);
        }

        /// <summary>
        /// Centres a 220-wide box in the window but never left of x 225. A 1024-wide window places
        /// it at (1024 − 220) / 2 = 402, while windows narrower than 670 pin it to 225. The Search
        /// label sits 40 to its left.
        /// </summary>
        void AddSearchBox()
        { 
            float width = 220f;
            float x = (float)System.Math.Max((GameBase.WindowWidthScaled - width) / 2f, 225f);

            // Input is capped at 64 characters.
            searchTextBox = new pTextBox("", 12, new Vector2(x, BodyLineHeight), width, 0.99f)
            { 
                LengthLimit = 64, 
            BackgroundFocused = new Color(33, 44, 62, 220),
            BackgroundUnfocused = new Color(33, 44, 62, 160),
            BorderFocused = TextSecondary
            };

            // The query is applied only on Enter, not per keystroke; the handler returns true
            // after applying it.
            searchTextBox.OnEnterPressed += (_) =>
            {
                ApplySearch();
                return true;
            };

            spriteManagerOverlay.Add(searchTextBox.SpriteCollection);
            spriteManagerOverlay.Add(new pText("Search", 12, new Vector2(x - 40f, 16f), 0.99f, true, TextSecondary));
        }

        /// <summary>
        /// Rebuilds only when the raw text changed. The comparison is exact, so adding a trailing
        /// space still rebuilds with the same trimmed query. Content is rebuilt before navigation
        /// so the anchors exist when the buttons are made.
        /// </summary>
        void ApplySearch()
        {
            // A null text counts as empty, which clears any active filter on the next rebuild.
            string newQuery = searchTextBox.Text ?? string.Empty;
            if (newQuery == searchQuery)
                return;

            searchQuery = newQuery;
            PopulateContent();
            PopulateNav();
        }

        /// <summary>
        /// Measures by building a temporary pText, reading MeasureText(false).X and disposing it.
        /// The result is cached per size, bold flag and text, so strings repeated during wrapping
        /// are measured once. Null text is measured as empty.
        /// </summary>
        float MeasureTextWidth(string text, float size, bool bold = false)
        {
            text = text ?? string.Empty;

            string cacheKey = size.ToString() + "|" + bold.ToString() + "|" + text;
            float cached;
            if (measureCache.TryGetValue(cacheKey, out cached))
                return cached;

            pText temp = new pText(text, size, Vector2.Zero, 1f, true, Color.White)
            {
                TextBold = bold,
            };

            float width = temp.MeasureText(false).X;
            temp.Dispose();
            measureCache[cacheKey] = width;
            return width;
        }

        /// <summary>
        /// Greedy word wrap on single spaces: each word is appended while the line still fits
        /// maxWidth, otherwise the line is closed and the word starts a new one. With a width that
        /// fits "aa bb" but not "aa bb cc", the words wrap to "aa bb" and "cc". Results are cached
        /// per size, width and text.
        /// </summary>
        List<string> WrapText(string text, float size, float maxWidth)
        {
            text = text ?? string.Empty;
            string cacheKey = size.ToString() + "|" + maxWidth.ToString() + "|" + text;
            List<string> cached;
            if (wrapCache.TryGetValue(cacheKey, out cached))
                return cached;

            List<string> lines = new List<string>();
            // Empty input still yields one empty line, so callers reserve and draw one 14-high row
            // rather than none.
            if (string.IsNullOrEmpty(text))
            {
                lines.Add(string.Empty);
                wrapCache[cacheKey] = lines;
                return lines;
            }

            string[] words = text.Split(' ');
            string current = string.Empty;

            foreach (string word in words)
            {
                string candidate = string.IsNullOrEmpty(current)
                    ? word
                    : current + " " + word;

                if (MeasureTextWidth(candidate, size) <= maxWidth)
                {
                    current = candidate;
                    continue;
                }

                if (!string.IsNullOrEmpty(current))
                {
                    lines.Add(current);
                    current = string.Empty;
                }

                // A word that fits on its own starts the next line.
                if (MeasureTextWidth(word, size) <= maxWidth)
                {
                    current = word;
                    continue;
                }

                // A word wider than maxWidth is cut into pieces, each the longest prefix that
                // fits, and every piece becomes its own line; the next word then starts on a fresh
                // line.
                string remaining = word;
                while (!string.IsNullOrEmpty(remaining))
                {
                    int take = remaining.Length;

                    // take stops at 1, so a single character wider than maxWidth is still emitted
                    // and the loop always makes progress.
                    while (take > 1 && MeasureTextWidth(remaining.Substring(0, take), size) > maxWidth)
                    {
                        take--;
                    }

                    lines.Add(remaining.Substring(0, take));
                    remaining = remaining.Substring(take);
                }
            }

            // Flushes the last, partly filled line.
            if (!string.IsNullOrEmpty(current))
                lines.Add(current);

            wrapCache[cacheKey] = lines;
            return lines;
        }

        float AddWrappedText(string text, float size, Vector2 position, float maxWidth, Color colour)
        {
            var lines = WrapText(text, size, maxWidth);
            for (int i = 0; i < lines.Count; i++)
            {
                contentArea.SpriteManager.Add(new pText(
                    lines[i],
                    size,
                    new Vector2(position.X, position.Y + (i * BodyLineHeight)),
                    1f,
                    true,
                    colour));
            }

            return lines.Count * BodyLineHeight;
        }

        /// <summary>
        /// Height the same text would take when drawn, without adding sprites; it matches
        /// AddWrappedText because both go through the same wrap cache.
        /// </summary>
        float MeasureWrappedText(string text, float size, float maxWidth)
        {
            return WrapText(text, size, maxWidth).Count * BodyLineHeight;
        }

        /// <summary>
        /// Any tag not listed, including WikiTag.Code, falls back to the Code colour.
        /// </summary>
        Color GetTagForeground(WikiTag tag)
        {
            switch (tag)
            {
                case WikiTag.Client:
                    return Client;
                case WikiTag.Backport:
                    return Backport;
                case WikiTag.Caution:
                    return Caution;
                case WikiTag.Alert:
                    return Alert;
                default:
                    return Code;
            }
        }

        /// <summary>
        /// Mirrors GetTagForeground case for case, so every tag keeps a matching foreground and
        /// background.
        /// </summary>
        Color GetTagBackground(WikiTag tag)
        {
            switch (tag)
            {
                case WikiTag.Client:
                    return ClientBg;
                case WikiTag.Backport:
                    return BackportBg;
                case WikiTag.Caution:
                    return CautionBg;
                case WikiTag.Alert:
                    return AlertBg;
                default:
                    return CodeBg;
            }
        }

        /// <summary>
        /// Replaces the dimmed background when the menu's background changes. The old sprite is
        /// removed and disposed first. A new one is built only while the menu background exists and
        /// is not marked Disposable; otherwise only the solid fill remains.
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
                pSprite background = Menu.MakeBackgroundSprite();
                background.StartColour = new Color(45, 45, 45);
                background.CurrentAlpha = 0.25f;
                localBackground = background;
                spriteManager.Add(localBackground);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            GameBase.LoadComplete();
        }

        /// <summary>
        /// The scroll areas are updated explicitly after the base update. The animated backdrop
        /// advances only when it is the selected background source.
        /// </summary>
        public override void Update()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
                CrossMenuBarBackgroundRenderer.Update();

            base.Update();
            navArea.Update();
            contentArea.Update();
        }

        /// <summary>
        /// Back to front: the animated backdrop, then the solid backdrop and header, the
        /// navigation, the content, and finally the overlay with the back button and search box.
        /// </summary>
        public override void Draw()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
                CrossMenuBarBackgroundRenderer.Draw();

            base.Draw();
            spriteManager.Draw();
            navArea.Draw();
            contentArea.Draw();
            spriteManagerOverlay.Draw();
        }

        /// <summary>
        /// Detaches both static event handlers before disposing the owned sprite managers and
        /// controls, so those events stop calling into the closed page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
                Menu.BackgroundChanged -= OnGlobalBackgroundChanged;

                navArea?.Dispose();
                contentArea?.Dispose();
                spriteManager?.Dispose();
                spriteManagerOverlay?.Dispose();
                searchTextBox?.Dispose();
                backButton?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Escape behaves exactly like clicking the back button; the handler returns true only for
        /// Escape.
        /// </summary>
        private bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (k == Keys.Escape)
            {
                backButton.Click();
                return true;
            }

            return false;
        }

        #region Inner Types

        /// <summary>
        /// Fluent builder: each method appends one block and returns the same section, so chained
        /// calls keep their order, which is the order blocks are drawn and searched. Subsection
        /// appends only a marker, and the blocks after it belong to it until the next marker.
        /// </summary>
        sealed class WikiSection
        {
            public readonly string Title;
            public readonly List<WikiBlock> Blocks = new List<WikiBlock>();

            public WikiSection(string title)
            {
                Title = title;
            }

            public WikiSection Paragraph(string text)
            {
                Blocks.Add(new WikiBlock { Type = WikiBlockType.Paragraph, Text = text });
                return this;
            }

            public WikiSection Note(string text, WikiTag tag)
            {
                Blocks.Add(new WikiBlock { Type = WikiBlockType.Note, Text = text, Tag = tag });
                return this;
            }

            public WikiSection Subsection(string title)
            {
                Blocks.Add(new WikiBlock { Type = WikiBlockType.Subsection, Title = title });
                return this;
            }

            public WikiSection SpriteBox(WikiTag tag, string name, string imageName, string suggestedSize, string originPoint, string notes)
            {
                // Default preview scale of 0.24 when none is given.
                return SpriteBox(tag, name, imageName, suggestedSize, originPoint, notes, 0.24f);
            }

            public WikiSection SpriteBox(WikiTag tag, string name, string imageName, string suggestedSize, string originPoint, string notes, float imageScale)
            {
                Blocks.Add(new WikiBlock
                {
                    Type = WikiBlockType.SpriteBox,
                    Tag = tag,
                    Name = name,
                    ImageName = imageName,
                    SuggestedSize = suggestedSize,
                    OriginPoint = originPoint,
                    Notes = notes,
                    ImageScale = imageScale
                });

                return this;
            }

            public WikiSection SoundBox(string name, string suggestedFormat, string notes)
            {
                // The tag is fixed to Code, and the format goes into Value, where AddInfoBox shows
                // it as the suggested format.
                Blocks.Add(new WikiBlock
                {
                    Type = WikiBlockType.SoundBox,
                    Tag = WikiTag.Code,
                    Name = name,
                    Value = suggestedFormat,
                    Notes = notes,
                });

                return this;
            }

            public WikiSection CommandBox(WikiTag tag, string name, string question, string value, string defaultValue, string notes)
            {
                Blocks.Add(new WikiBlock
                {
                    Type = WikiBlockType.CommandBox,
                    Tag = tag,
                    Name = name,
                    Question = question,
                    Value = value,
                    DefaultValue = defaultValue,
                    Notes = notes,
                });

                return this;
            }
        }

        /// <summary>
        /// One flat record for every block type. Each builder method fills only its own fields and
        /// leaves the rest null, or 0 for ImageScale, which the search and layout code skip.
        /// </summary>
        sealed class WikiBlock
        {
            public WikiBlockType Type;
            /// <summary>
            /// Paragraph and Subsection blocks never set this, so they carry WikiTag.Code, the
            /// enum's first value.
            /// </summary>
            public WikiTag Tag;
            public string Title;
            public string Text;
            public string Name;
            public string ImageName;
            public string SuggestedSize;
            public string OriginPoint;
            public string Question;
            public string Value;
            public string DefaultValue;
            public string Notes;
            public float ImageScale;
        }

        /// <summary>
        /// Subsection is a marker, not drawn content; every other value maps to one Add method in
        /// both layout paths.
        /// </summary>
        enum WikiBlockType
        {
            Paragraph,
            Note,
            Subsection,
            SpriteBox,
            SoundBox,
            CommandBox,
        }

        /// <summary>
        /// Code is listed first, which makes it the default value and the colour fallback.
        /// </summary>
        enum WikiTag
        {
            Code,
            Client,
            Backport,
            Caution,
            Alert,
        }

        #endregion

    }
}
