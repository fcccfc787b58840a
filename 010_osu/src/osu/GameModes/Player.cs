/*
 * Runs one play of a beatmap from loading to the results screen. Initialize loads skin textures,
 * the ruleset and hit objects, builds the HUD, seeks the audio and schedules the countdown and
 * warning arrows. It then runs a simulated perfect play to tune the HP drain. Each Update advances
 * the lead-in clock, spectator buffering, HP drain, fail and pass detection, break transitions, HP
 * and combo display and replay recording; Draw renders the event layer, combo fire, hit objects
 * and HUD. Clicks and ForcedHit feed IncreaseScoreHit, which updates score, combo and HP; static
 * state lets DoSkip and TogglePause act on the current player.
 */
#region using

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Configuration;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Scoring;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Sprites;
using osu.Input;
using osu.Online;
using Un4seen.Bass;
using osu.Graphics.Skinning;
using osu.Input.Handlers;
using osu.Online.Social;
using osu_common;
using osu_common.Bancho.Objects;

#endregion

namespace osu.GameModes.Play
{
    /// <summary>
    /// Player's main class.  Handles most of the logic of the game, and loads related data.
    /// </summary>
    internal partial class Player : DrawableGameComponent
    {
        #region Move-able Variables

        /// <summary>
        /// Static so the static TogglePause and DoSkip can read them. Failed is set by SuddenDeath
        /// on a miss, by running out of HP with no recoveries left, or by reaching the end without
        /// every object hit; from then on Update runs only the fail animation.
        /// </summary>
        internal static bool
            Failed,
            Paused;

        /// <summary>
        /// Audio time of the first recorded replay frame, then moved to lastFrame each time
        /// PurgeReplayData sends the queue; ReplayPush flushes once more than 1200 ms have passed
        /// since it.
        /// </summary>
        internal static int
            StreamSyncPoint;

        #region HP Parameters

        /// <summary>
        /// Base HP changes applied by IncreaseScoreHit: the Hit values go to every hit of that
        /// judgement, and the Combo values are added on top for the m, k and g variants, scaled by
        /// ComboHealthMultiplier.
        /// </summary>
        internal static double
            ComboGekiHp = 14,
            ComboKatuHp = 10,
            ComboMuHp = 6,
            Hit100Hp = 2.2,
            Hit300Hp = 6,
            Hit50Hp = .4,
            SliderRepeatHp = 4,
            SliderTickHp = 3;

        #endregion

        #endregion

        /// <summary>
        /// Set in the constructor, so the static HitObjectManager property and every static method
        /// act on the most recently constructed player.
        /// </summary>
        internal static Player Instance;

        /// <summary>
        /// Whether the current section counts as passed; set by both UpdatePassing overloads and
        /// read at each long break to choose the pass or fail sprite and to fill
        /// scoringSectionResults.
        /// </summary>
        internal static bool Passing = true;

        /// <summary>
        /// While true, Update writes AudioEngine.Time from leadInAccumulated instead of letting the
        /// music drive it, so negative times count up through the lead-in.
        /// </summary>
        private static bool
            leadInActive;

        /// <summary>
        /// Built on the first pause and kept for later pauses. For a normal play, index 0 is the
        /// dimming overlay and 1 to 3 are continue, retry and back. Initialize clears it so a new
        /// play builds fresh sprites.
        /// </summary>
        private static List<pSprite> pauseSprites;

        /// <summary>
        /// Audio time the skip button jumps to; it stays 0 when there is nothing to skip. It also
        /// gates replay recording in Update and the eight-second rule in HandleScoreSubmission.
        /// </summary>
        internal static int
            skipBoundary;

        /// <summary>
        /// Recomputed every Update from the object under the current audio time; Relax cursor
        /// bursts and the flame drawing read them.
        /// </summary>
        internal static bool
            Sliding,
            Spinning;

        /// <summary>
        /// spriteManager holds the HUD, pause menu and result sprites; spriteManagerAdd draws with
        /// additive blending and receives the star bursts. Both are static so static methods such
        /// as CursorBurst and TogglePause can add to them.
        /// </summary>
        private static SpriteManager
            spriteManager,
            spriteManagerAdd;

        private readonly GameBase main;

        private pSprite
            arrow1,
            arrow2,
            arrow3,
            arrow4;

        /// <summary>
        /// Resource-backed content for the fire effect and replay overlays, unloaded in Dispose.
        /// </summary>
        private ContentManager content;
        /// <summary>
        /// Counts Update calls; every replayFrameSkip-th frame forces a replay frame.
        /// </summary>
        private int currentFrame;
        internal EventManager eventManager;
        /// <summary>
        /// Playback frequency used for the fail slowdown: it starts at the stream's frequency and
        /// drops by 300 each failed frame until it reaches 101 or less, when the pause menu opens.
        /// Escape sets it to 300 to cut the animation short: one more slowed frame takes it to 0,
        /// and the next frame opens the menu.
        /// </summary>
        private int failFreq;
        /// <summary>
        /// Combo fire shader and its time and height parameters, loaded only when the combo fire
        /// option is on.
        /// </summary>
        private Effect fire;
        private EffectParameter fireHeight;
        private EffectParameter fireTime;
        /// <summary>
        /// Frame counter for break-time cursor bursts.
        /// </summary>
        private int frame;
        internal HitObjectManager hitObjectManager;
        /// <summary>
        /// Reads through Instance, so it gives the current player's manager and needs a constructed
        /// player.
        /// </summary>
        private static HitObjectManager HitObjectManager => Instance.hitObjectManager;
        /// <summary>
        /// HP lost per millisecond of audio during gameplay, found by CalculateHpDropRate.
        /// </summary>
        internal double HpDropRate;

        /// <summary>
        /// Indicator textures chosen in Update from displayHp: kiDanger2 below one eighth of the
        /// bar, kiDanger below three eighths, kiNormal otherwise.
        /// </summary>
        internal pTexture
            kiDanger,
            kiDanger2,
            kiNormal;

        /// <summary>
        /// Button states from the previous Update; a change forces a replay frame.
        /// </summary>
        private ButtonState lastLeft;
        private ButtonState lastRight;
        /// <summary>
        /// Milliseconds of lead-in elapsed so far, scaled by playback rate.
        /// </summary>
        private double leadInAccumulated;

        /// <summary>
        /// MD5 of the score and combo stored after every legitimate change; IncreaseScoreHit
        /// recomputes it and compares before applying a new hit.
        /// </summary>
        private string scoreChecksum;
        /// <summary>
        /// Total score at the end of the last frame; any change forces a replay frame.
        /// </summary>
        private int scorePreviousFrame;
        private pSprite skip;
        private VertexBuffer vb;

        /// <summary>
        /// Audio time of the previous replay frame; streamed frames carry the delta from it, and
        /// PurgeReplayData uses it as the new sync point.
        /// </summary>
        private int lastFrame;
        /// <summary>
        /// Static so the static HandleScoreSubmission, CalcScoreChecksum and
        /// GameBase_FadeInComplete can reach it. ResetScore replaces it, so references taken before
        /// a reset point to the old score.
        /// </summary>
        internal static Score currentScore;
        /// <summary>
        /// HP shown on the bar, easing toward currentHp each frame. It is static so DoSkip can set
        /// it to 190 out of 200 and show a nearly full bar after skipping.
        /// </summary>
        private static double displayHp;
        internal static int hitCombo;
        /// <summary>
        /// Kept between 0 and HpBarMaximum by IncreaseScoreHit; drain in Update can take it below
        /// 0, which triggers a recovery or a fail.
        /// </summary>
        internal double currentHp;
        /// <summary>
        /// Running HP total without the clamp; CalculateHpDropRate divides it by the object count
        /// to get the average gain per object.
        /// </summary>
        private double currentHpUncapped;
        /// <summary>
        /// Combo shown on screen; it moves one step per frame toward hitCombo.
        /// </summary>
        private int displayCombo;
        /// <summary>
        /// s_hitCombo is the main combo text, s_hitComboS its shadow one pixel lower right at a
        /// lower depth, and s_hitCombo2 the copy that pops on each increment.
        /// </summary>
        private pSprite s_hitCombo;
        internal static bool Playing;
        /// <summary>
        /// Set when a skip is asked for outside the Play state or while spectating; Initialize
        /// performs it in replay mode and then clears it.
        /// </summary>
        private static bool queueSkip;
        /// <summary>
        /// When set, the next PurgeReplayData sends a spectate sync after the queued frames.
        /// </summary>
        internal static bool queueSync;
        public static bool Relaxing;
        /// <summary>
        /// True from an unpause until the dim overlay has faded away. It blocks TogglePause and
        /// holds Update before gameplay logic.
        /// </summary>
        internal static bool Unpausing;
        /// <summary>
        /// Marks that the HUD has been hidden for the current break, so it is hidden once and later
        /// restored once.
        /// </summary>
        private bool breakAccounted;
        private bool comboFire;
        /// <summary>
        /// Set when Initialize gives up on a map; Update and Draw then return at once.
        /// </summary>
        private bool denied;
        /// <summary>
        /// Audio time at which the bar's first fill begins.
        /// </summary>
        private int displayHpFirstStart;
        private int displayScore;
        /// <summary>
        /// True only while CalculateHpDropRate runs its simulated hits, so IncreaseScoreHit skips
        /// the checksum check that those hits would otherwise trip.
        /// </summary>
        private bool dropRateCalculation;
        /// <summary>
        /// Set by the Relax auto-click so the next Update records a replay frame regardless of the
        /// other triggers.
        /// </summary>
        private bool forceReplayFrame;
        /// <summary>
        /// True when no object is active, and none lies within 400 ms that is still unhit or hit
        /// ahead of its time.
        /// </summary>
        private bool GoodSyncFrame;
        internal List<Vector2> HpChart;
        /// <summary>
        /// Holds the last replay overlay created. Without DoubleTime this is the speed toggle whose
        /// texture ToggleFF swaps.
        /// </summary>
        private pSprite overlayFF;
        private bool Passed;
        private bool autoplay;
        /// <summary>
        /// Last progress string written to the window title, so the title changes only when the
        /// marker moves.
        /// </summary>
        private string prevProgressSprite;
        /// <summary>
        /// How many times running out of HP refills the bar instead of failing: 2 with Easy, 5 with
        /// Relax (Relax wins when both are on).
        /// </summary>
        private int Recoveries;
        /// <summary>
        /// True after a refill while the music is held and the bar climbs back; it blocks clicks
        /// and the end-of-map check.
        /// </summary>
        private bool Recovering;
        private pSprite resultSprite1;
        private pSprite resultSprite2;
        private pSprite s_hitCombo2;
        private pSprite s_hitComboS;
        private pSprite s_score;
        private pSprite s_scoreBar;
        private pSprite s_scoreBg;
        internal pSprite s_scoreKi;
        private pSprite s_scoreS;
        private pSprite spectatorList;
        private pText testInfo;
        /// <summary>
        /// Combo and score reached by the simulated perfect play, shown in the test mode overlay.
        /// </summary>
        private int testMaxCombo;
        private int testMaxScore;
        /// <summary>
        /// Count of hit events in the simulated play (objects plus slider repeats and ticks); a
        /// final maxCombo at least this large marks the score perfect.
        /// </summary>
        private int totalHits;
        /// <summary>
        /// While true, the bar fills at a fixed rate from displayHpFirstStart instead of easing;
        /// any drop below the shown value ends it.
        /// </summary>
        private bool displayHpFirst = true;
        /// <summary>
        /// HP units per game millisecond for the first fill; Initialize and recoveries change it.
        /// </summary>
        private double displayHpFirstRate = 0.02;
        /// <summary>
        /// Cleared when the HUD fades at the end of the map, so the fade runs once.
        /// </summary>
        private bool hpBarVisible = true;
        /// <summary>
        /// A replay frame is forced at least every this many frames.
        /// </summary>
        private int replayFrameSkip = 10;
        /// <summary>
        /// The first recorded frame sets StreamSyncPoint.
        /// </summary>
        private bool firstReplayPush = true;
        /// <summary>
        /// Comma-separated replay frames waiting to be sent to spectators.
        /// </summary>
        private string sendqueue = "";
        /// <summary>
        /// Full bar in HP units; every threshold in this class is a fraction of it, for example 3/8
        /// of 200 is 75.
        /// </summary>
        private double HpBarMaximum = 200;
        /// <summary>
        /// Scale the HP gained per hit; CalculateHpDropRate raises them when a simulated perfect
        /// play loses too much HP, and they stay raised for the play.
        /// </summary>
        internal double ComboHealthMultiplier = 1;
        internal double NormalHealthMultiplier = 1;
        /// <summary>
        /// Audio time last seen in break mode, or -1. While it is set, drain is suspended; it is
        /// cleared once an object starting at or after that time has begun.
        /// </summary>
        private int queuedBreak = -1;

        /// <summary>
        /// Keeps the game as a GameBase for mode changes and registers this as Instance straight
        /// away, so a new player takes over the static state before an old one is disposed.
        /// </summary>
        internal Player(Game game)
            : base(game)
        {
            main = (GameBase) game;
            content = new ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
            Instance = this;
        }

        /// <summary>
        /// Read-only view of GoodSyncFrame for callers outside the class.
        /// </summary>
        internal bool GoodSyncFrame_
        {
            get { return GoodSyncFrame; }
        }

        /// <summary>
        /// Builds the whole play: skin and audio, ruleset and hit objects, mods and replay setup,
        /// HUD sprites, skip point, countdown and arrows, HP drain tuning, then the input hooks.
        /// When the map has no objects or no audio, or a replay has no frames, it sets denied and
        /// returns early after changing mode.
        /// </summary>
        public override void Initialize()
        {
            // The skin loads before the base initialisation and before any SkinManager.Load below
            // reads textures from it.
            SkinManager.LoadSkin();
            base.Initialize();

            hitCombo = 0;

            // Sprites tagged mouse on the overlay are reset to white.
            GameBase.spriteManagerOverlay.GetTagged("mouse").ForEach(delegate(pSprite s)
                                                                         {
                                                                             s.CurrentColour = Color.White;
                                                                         });

            // The audio file is reloaded only when it differs from the one already in the engine.
            if (AudioEngine.audioFilename != BeatmapManager.Current.AudioFilename)
            {
                AudioEngine.LoadAndPreviewMp3(BeatmapManager.Current.AudioFilename, false);
            }

            // The fail slowdown starts from the frequency of the freshly reset stream.
            AudioEngine.ResetMp3();
            failFreq = (int) AudioEngine.audioFrequency;

            Paused = false;
            Failed = false;
            queueSync = false;
            leadInActive = true;
            StreamSyncPoint = 0;
            pauseSprites = null;

            // Start position in seconds, with the user offset taken off: test mode past the
            // lead-in starts at the test time (30000 ms with an offset of 20 gives 29.98 s), a
            // spectated play joining late starts 5 ms after the stream start, and anything else
            // starts at 0.
            if (GameBase.TestMode && GameBase.TestTime > BeatmapManager.Current.AudioLeadIn)
            {
                AudioEngine.seekTo((GameBase.TestTime - ConfigManager.sOffset)/1000f);
            }
            else if (InputManager.ReplayStreamingStart > 0 && InputManager.ReplayStreaming)
            {
                AudioEngine.seekTo((InputManager.ReplayStreamingStart + 5 - ConfigManager.sOffset) / 1000f);
            }
            else
            {
                AudioEngine.seekTo(0);
            }

            // Judgement textures and the ten slider ball frames are loaded now so they are ready
            // before the first hit.
            SkinManager.Load(@"hit50");
            SkinManager.Load(@"hit100");
            SkinManager.Load(@"hit100k");
            SkinManager.Load(@"hit300");
            SkinManager.Load(@"hit300g");
            SkinManager.Load(@"hit300k");
            SkinManager.Load(@"hit0");
            for (int i = 0; i < 10; i++)
                SkinManager.Load(@"sliderb" + i);

            kiNormal = SkinManager.Load(@"scorebar-ki");
            kiDanger = SkinManager.Load(@"scorebar-kidanger");
            kiDanger2 = SkinManager.Load(@"scorebar-kidanger2");

            HpChart = new List<Vector2>();
            // The hit object manager is created before the HP bar, which takes its sprite manager
            // through the static HitObjectManager property (Instance is already this player).
            // ForcedHit routes hits judged by the manager into scoring.
            Ruleset = CreateRuleset();
            hitObjectManager = Ruleset.CreateHitObjectManager();
            Ruleset.ComboCounter = Ruleset.CreateComboCounter();
            Ruleset.HpBar = new Components.HpBar(HitObjectManager.spriteManager);
            Ruleset.Initialize();
            HitObjectManager.ForcedHit += hitObjectManager_ForcedHit;

            // This first reset only gives currentScore its mods so the mod checks and LoadFile can
            // read them; the score is reset again after the drop-rate simulation has used it.
            ResetScore();
            Relaxing = ModManager.CheckActive(currentScore.enabledMods, Mods.Relax);

            // Relax replaces the Easy value, so with both mods active there are 5 recoveries.
            if (ModManager.CheckActive(currentScore.enabledMods, Mods.Easy)) Recoveries = 2;
            if (Relaxing) Recoveries = 5;

            hitObjectManager.ActiveMods = currentScore.enabledMods;
            HitObjectManager.LoadFile();

            eventManager = HitObjectManager.eventManager;

            // An empty map or a missing audio file returns to song select, and denied keeps Update
            // and Draw idle.
            if (HitObjectManager.hitObjects.Count == 0 || !BeatmapManager.Current.AudioPresent)
            {
                GameBase.LoadComplete();
                main.ChangeMode(GameStates.SelectPlay);
                NotificationManager.ShowMessage(@"Beatmap or audio could not be loaded successfully.");
                denied = true;
                return;
            }

            // Autoplay runs as a replay of the current score. The replay is built again after the
            // second ResetScore, because that call replaces currentScore.
            if (ModManager.CheckActive(currentScore.enabledMods, Mods.Autoplay) && !InputManager.ReplayMode)
            {
                autoplay = InputManager.ReplayMode = true;
                InputManager.ReplayScore = currentScore;
                Ruleset.CreateAutoplayReplay();
            }

            // A stored replay with no frames cannot play. The game goes to the ranking screen when
            // a watch target is set and to the menu otherwise.
            if ((InputManager.ReplayMode && !InputManager.ReplayStreaming && InputManager.ReplayScore.replay.Count == 0))
            {
                GameBase.LoadComplete();
                if (ChatEngine.watchTarget.Length > 0) main.ChangeMode(GameStates.Rank);
                else main.ChangeMode(GameStates.Menu);
                NotificationManager.ShowMessage(@"No replay data.");
                denied = true;
                return;
            }

            // A play of one's own clears any watch target.
            if (!InputManager.ReplayMode)
                ChatEngine.SetWatchingRaw("");

            // Combo fire setup. The assignment inside the condition also stores the option for
            // DrawFlame. The shader gets three skin textures, and its time and height parameters
            // are kept for updates each frame.
            if ((comboFire = ConfigManager.sComboFire))
            {
                fire = content.Load<Effect>("Fire");
                fire.CurrentTechnique = fire.Techniques["Fire"];

                fire.Parameters["fire_base_Tex"].SetValue(SkinManager.Load("FireBase"));
                fire.Parameters["fire_distortion_Tex"].SetValue(SkinManager.Load("FireDistortion"));
                fire.Parameters["fire_opacity_Tex"].SetValue(SkinManager.Load("FireOpacity"));

                fireTime = fire.Parameters["Fire_Effects_Fire_Single_Pass_Vertex_Shader_time_0_X"];
                fireHeight = fire.Parameters["height"];
                fire.CommitChanges();

                // Two triangles in clip space, (-1,-1),(1,-1),(1,0) and (-1,-1),(-1,0),(1,0),
                // together covering the lower half of the screen from x -1 to 1 and y -1 to 0.
                customvertex[] cVertex = new customvertex[6];
                cVertex[0] = new customvertex(new Vector4(-1, -1, 0, 1), new Vector3(0, 0, 0));
                cVertex[1] = new customvertex(new Vector4(1, -1, 0, 1), new Vector3(0, 0, 0));
                cVertex[2] = new customvertex(new Vector4(1, 0, 1, 1), new Vector3(0, 0, 0));
                cVertex[3] = new customvertex(new Vector4(-1, -1, 0, 1), new Vector3(0, 0, 0));
                cVertex[4] = new customvertex(new Vector4(-1, 0, 0, 1), new Vector3(0, 0, 0));
                cVertex[5] = new customvertex(new Vector4(1, 0, 0, 1), new Vector3(0, 0, 0));

                // Room for six vertices of customvertex.SizeInBytes (28) each, 168 bytes.
                vb = new VertexBuffer(GraphicsDevice, customvertex.SizeInBytes*6, ResourceUsage.WriteOnly);

                vb.SetData(cVertex);
            }
            spriteManager = new SpriteManager();
            spriteManagerAdd = new SpriteManager();
            spriteManagerAdd.Additive = true;
            // The progress display is either a pie at (186, 34) or a bar of the configured type,
            // and Update and Draw drive both through the same calls.
            progressBar = ConfigManager.sProgressBarType == Components.ProgressBarTypes.Pie
                ? new Components.ProgressBarCircular(spriteManager, new Vector2(186, 34))
                : new Components.ProgressBar(spriteManager, ConfigManager.sProgressBarType);
            //Result sprites
            resultSprite1 =
                new pSprite(SkinManager.Load(@"section-pass"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Audio,
                            new Vector2(320, 240), 0.96f, true, Color.TransparentWhite);
            resultSprite2 =
                new pSprite(SkinManager.Load(@"section-fail"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Audio,
                            new Vector2(320, 240), 0.96f, true, Color.TransparentWhite);

            // Both result sprites start fully transparent and on the audio clock; break handling
            // in Update later schedules their blinks at audio times.
            spriteManager.Add(resultSprite1);
            spriteManager.Add(resultSprite2);

            // Main combo text. Its origin is raised by the font's line spacing minus 20 so the
            // text grows upward from the bottom-left corner.
            s_hitCombo = new pSprite(GameBase.HitCircleFont, @"0x", FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                       new Vector2(5, 470), 0.9f, true, Color.TransparentWhite);
            s_hitCombo.OriginPosition = new Vector2(0, GameBase.HitCircleFont.LineSpacing - 20);
            s_hitCombo.CurrentScale = 1.6F;

            // Shadow copy, offset one pixel and drawn at a lower depth, so it sits behind the main
            // text.
            s_hitComboS = new pSprite(GameBase.HitCircleFont, @"0x", FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                       new Vector2(6, 471), 0.89f, true, Color.TransparentBlack);
            s_hitComboS.OriginPosition = new Vector2(0, GameBase.HitCircleFont.LineSpacing - 20);
            s_hitComboS.CurrentScale = 1.6F;

            // The copy that pops at each increment; it shares the main text's position and depth.
            s_hitCombo2 = new pSprite(GameBase.HitCircleFont, @"0x", FieldTypes.Window, OriginTypes.TopLeft,
                                      ClockTypes.Game,
                                      new Vector2(5, 470), 0.9f, true, Color.TransparentWhite);

            s_hitCombo2.OriginPosition = new Vector2(0, GameBase.HitCircleFont.LineSpacing - 20);

            s_hitCombo2.CurrentScale = 1.6F;

            // Score text and its black shadow offset by one pixel; Draw writes both from
            // displayScore.
            s_score = new pSprite(GameBase.HitCircleFont, @"00000000", FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                  new Vector2(420, 0), 0.96f, true, Color.White);
            s_score.CurrentScale = 1.3F;

            s_scoreS = new pSprite(GameBase.HitCircleFont, @"00000000", FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                   new Vector2(421, 1), 0.95f, true, Color.Black);
            s_scoreS.CurrentScale = 1.3F;

            // The HP bar; Update sets its DrawWidth from displayHp. The indicator is moved to the
            // bar's right edge in Draw.
            s_scoreBar = new pSprite(SkinManager.Load(@"scorebar-colour"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                     new Vector2(3, 10), 0.95f, true, Color.White);
            s_scoreKi = new pSprite(kiNormal, FieldTypes.WindowScaleOnly, OriginTypes.Centre,
                                    ClockTypes.Game, new Vector2(0, 16), 0.97f, true, Color.White);
            s_scoreBg = new pSprite(SkinManager.Load(@"scorebar-bg"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                    Vector2.Zero, 0.9f, true, Color.White);

            // The skip point is set only when the first object comes after 6000 ms and the audio
            // has not already passed 6000 ms, as it has after a test-mode or spectating seek. With
            // beat sync it lands four beats early, otherwise 2000 ms early: a first object at
            // 10000 with 500-ms beats gives 8000 either way.
            skipBoundary = 0;
            if (HitObjectManager.hitObjects[0].StartTime > 6000 && AudioEngine.Time <= 6000)
            {
                if (AudioEngine.beatSync)
                    skipBoundary = (int)(HitObjectManager.hitObjects[0].StartTime - AudioEngine.beatLength * 4);
                else
                    skipBoundary = HitObjectManager.hitObjects[0].StartTime - 2000;

                // The skip button sits on the audio clock at 60% opacity and brightens on hover.
                skip = new pSprite(SkinManager.Load(@"play-skip"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Audio,
                                   new Vector2(505, 389), 0.96f, true, new Color(255, 255, 255, 153));
                skip.OnClick += skip_OnClick;
                skip.IsClickable = true;
                skip.HoverEffect = new Transformation(TransformationType.Fade, 0.6f, 1f, 0, 300);
                skip.FadeIn(1000);
                // In replay mode the button goes on the overlay tagged play, so Dispose removes it
                // with the other replay overlays.
                if (InputManager.ReplayMode)
                {
                    skip.CatchUniversal = true;
                    skip.Depth = 0.2f;
                    skip.Tag = @"play";
                    GameBase.spriteManagerOverlay.Add(skip);
                }
                else
                {
                    spriteManager.Add(skip);
                }
            }

            spriteManager.Add(s_scoreBg);
            spriteManager.Add(s_scoreBar);
            spriteManager.Add(s_scoreKi);
            spriteManager.Add(s_score);
            spriteManager.Add(s_scoreS);
            spriteManager.Add(s_hitCombo);
            spriteManager.Add(s_hitComboS);
            spriteManager.Add(s_hitCombo2);

            // A play that is not being spectated clears any watch target.
            if (!InputManager.ReplayStreaming)
                ChatEngine.SetWatching("");

            // DoubleTime runs the music at 150% for the whole play; ToggleFF leaves the rate alone
            // under this mod.
            if (ModManager.CheckActive(currentScore.enabledMods, Mods.DoubleTime))
                AudioEngine.CurrentPlaybackRate = 150;

            GameBase.SetTitle(BeatmapManager.Current.DisplayTitle);

            // Replay playback starts from the first frame, with no buffering.
            InputManager.ReplayFrame = 0;
            InputManager.Buffering = false;

            // Replay and spectator view: the mouse is shown in windowed mode, active mods are
            // shown as icons in a row at y 56, and a title scrolls across the screen.
            if (InputManager.ReplayMode)
            {
                pSprite p_modString;

                if (!GameBase.graphics.IsFullScreen) Game.IsMouseVisible = true;

                // Each mod has its own fixed x position (30, 100, 170, 240, 310, 390), so icons
                // keep their places whichever mods are on.
                if (ModManager.CheckActive(currentScore.enabledMods, Mods.NoFail))
                {
                    p_modString = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-nofail"),
                                              FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                              new Vector2(30, 56), 0.94f, true,
                                              new Color(255, 255, 255, 200));

                    spriteManager.Add(p_modString);
                }
                if (ModManager.CheckActive(currentScore.enabledMods, Mods.Easy))
                {
                    p_modString = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-easy"),
                                              FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                              new Vector2(100, 56), 0.94f, true,
                                              new Color(255, 255, 255, 200));

                    spriteManager.Add(p_modString);
                }
                if (ModManager.CheckActive(currentScore.enabledMods, Mods.Hidden))
                {
                    p_modString = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-hidden"),
                                              FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                              new Vector2(170, 56), 0.94f, true,
                                              new Color(255, 255, 255, 200));

                    spriteManager.Add(p_modString);
                }
                if (ModManager.CheckActive(currentScore.enabledMods, Mods.HardRock))
                {
                    p_modString = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-hardrock"),
                                              FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                              new Vector2(240, 56), 0.94f, true,
                                              new Color(255, 255, 255, 200));

                    spriteManager.Add(p_modString);
                }
                if (ModManager.CheckActive(currentScore.enabledMods, Mods.DoubleTime))
                {
                    p_modString = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-doubletime"),
                                              FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                              new Vector2(310, 56), 0.94f, true,
                                              new Color(255, 255, 255, 200));

                    spriteManager.Add(p_modString);
                }
                if (ModManager.CheckActive(currentScore.enabledMods, Mods.Relax))
                {
                    p_modString = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-relax"),
                                              FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                              new Vector2(390, 56), 0.94f, true,
                                              new Color(255, 255, 255, 200));

                    spriteManager.Add(p_modString);
                }

                // Spectating names the watch target; a stored replay names the player saved in the
                // score.
                string title;
                if (InputManager.ReplayStreaming)
                    title = @"SPECTATOR MODE - Watching " + ChatEngine.UserToActual(ChatEngine.watchTarget) + " play " + BeatmapManager.Current.DisplayTitle;
                else
                    title = @"REPLAY MODE - Watching " + InputManager.ReplayScore.playerName + " play " +
                                  BeatmapManager.Current.DisplayTitle;

                pSprite rep = new pSprite(GameBase.SmallFont, title, FieldTypes.Window, OriginTypes.CentreLeft, ClockTypes.Game, new Vector2(320, 460), 1, true, Color.White);
                // The title fades in over 4 s, then loops from x 640 to minus its own width every
                // 20 s, so it scrolls fully off the left edge before starting again.
                Transformation t = new Transformation(TransformationType.Fade, 0, 1, GameBase.Time, GameBase.Time + 4000);
                rep.Transformations.Add(t);
                t = new Transformation(new Vector2(640, 45),
                                       new Vector2(-rep.MeasureText().X, 45),
                                       GameBase.Time, GameBase.Time + 20000);
                t.Loop = true;
                rep.Transformations.Add(t);
                spriteManager.Add(rep);

                // Overlays tagged play live on the global overlay manager and are removed by tag
                // in Dispose. The end-replay button leaves the replay.
                Transformation flashColour = new Transformation(Color.White, Color.Pink, 0, 100);
                overlayFF = new pSprite(content.Load<Texture2D>(@"overlay-endreplay"), FieldTypes.Window, OriginTypes.Centre,
                                        ClockTypes.Game,
                                        new Vector2(600, 85), 0.1f, true, Color.White, @"play");
                overlayFF.FadeInFromZero(500);
                overlayFF.HoverEffect = flashColour;
                overlayFF.IsClickable = true;
                overlayFF.OnClick += overlayEndReplay_OnClick;
                GameBase.spriteManagerOverlay.Add(overlayFF);

                // The 1x/2x speed toggle is added only without DoubleTime, matching ToggleFF's
                // early return under that mod.
                if (!ModManager.CheckActive(currentScore.enabledMods, Mods.DoubleTime))
                {
                    overlayFF = new pSprite(content.Load<Texture2D>(@"overlay-1x"), FieldTypes.Window, OriginTypes.Centre,
                                            ClockTypes.Game,
                                            new Vector2(600, 65), 0.1f, true, Color.White, @"play");
                    overlayFF.FadeInFromZero(500);
                    overlayFF.HoverEffect = flashColour;
                    overlayFF.IsClickable = true;
                    overlayFF.OnClick += overlayFF_OnClick;
                    GameBase.spriteManagerOverlay.Add(overlayFF);
                }
            }
            else if (GameBase.TestMode)
            {
                // Test mode shows a text block at the top left that Update fills with the time,
                // counts and the simulated maximums.
                testInfo = new pText("", 10, new Vector2(1, 44), Vector2.Zero, 1, true, Color.White, true);
                testInfo.TextAa = false;
                testInfo.Field = FieldTypes.WindowNone;
                testInfo.ExactCoordinates = true;
                spriteManager.Add(testInfo);
            }

            // Input hooks. Dispose removes all of them except FadeInComplete, which removes itself
            // after its first run.
            MouseManager.OnClick += Game1_OnClick;
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;
            GameBase.FadeInComplete += GameBase_FadeInComplete;
            KeyboardHandler.OnKeyRepeat += GameBase_OnKeyRepeat;
            MouseManager.OnMouseWheelUp += GameBase_OnMouseWheelUp;
            MouseManager.OnMouseWheelDown += GameBase_OnMouseWheelDown;

            // Four warning arrows near the corners; the right pair is mirrored. They stay
            // invisible until the flash transformations below make them visible.
            arrow1 = new pSprite(SkinManager.Load(@"play-warningarrow"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Audio,
                new Vector2(80, 100), 1, false, Color.TransparentWhite);
            arrow2 = new pSprite(SkinManager.Load(@"play-warningarrow"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Audio,
                new Vector2(80, 380), 1, false, Color.TransparentWhite);
            arrow3 = new pSprite(SkinManager.Load(@"play-warningarrow"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Audio,
                new Vector2(560, 100), 1, false, Color.TransparentWhite);
            arrow3.SpriteEffect = SpriteEffects.FlipHorizontally;
            arrow4 = new pSprite(SkinManager.Load(@"play-warningarrow"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Audio,
                new Vector2(560, 380), 1, false, Color.TransparentWhite);
            arrow4.SpriteEffect = SpriteEffects.FlipHorizontally;

            spriteManager.Add(arrow1);
            spriteManager.Add(arrow2);
            spriteManager.Add(arrow3);
            spriteManager.Add(arrow4);

            // Countdown placement: find the last beat-aligned time at least one beat (or half a
            // beat at some positions in the bar) before the first object. Beats of 250 ms or less
            // count in pairs.
            if (AudioEngine.TimingPoints.Count > 0)
            {
                // Example used below: beatOffset 1005, beatLength 500, first object at 10000.
                int firstObj = HitObjectManager.hitObjects[0].StartTime;
                double starttime = AudioEngine.beatOffset - 5;

                double length = AudioEngine.beatLength;

                // At 180 BPM (333 ms) the beat stays 333 ms; at 240 BPM (250 ms) a count lasts 500
                // ms.
                if (length <= 250)
                    length *= 2;

                // When the timing origin lies after the first object, step backwards by whole
                // counts until the time is no later than one count before it.
                if (starttime >= firstObj)
                    for (; starttime > firstObj - length; starttime -= length) ;
                // Step forward one count at a time. The loop stops once the time reaches firstObj
                // - length, or firstObj - length/2 when the bar position just computed is between
                // beats 1.5 and 3.5. In the example the steps go 1500, 2000 and so on up to 9500,
                // where (9500-1005)/500 % 4 is about 0.99, so the limit is 9500 and the loop ends.
                int minPerLength = 1;
                while (starttime < firstObj - length / minPerLength)
                {
                    starttime += length;
                    double modulus = (float)(starttime - AudioEngine.beatOffset) / AudioEngine.beatLength % 4;
                    if (modulus > 1.5 && modulus < 3.5)
                        minPerLength = 2;
                    else
                        minPerLength = 1;
                }

                // One count back: 9000 in the example, so "go" lands one beat before the first
                // object.
                starttime -= length;
                // A countdown needs four counts of room after time 0; in the example 9000 - 2000 =
                // 7000 is positive.
                bool doCount = starttime - 4 * length > 0;

                int startTimeInt = (int)starttime;
                int lengthint = (int)length;


                // For beatmap versions above 3, the active timing point's sample set is loaded
                // before the countdown sounds are queued.
                if (BeatmapManager.Current != null && BeatmapManager.Current.BeatmapVersion > 3 && AudioEngine.activeTimingPoint >= 0)
                    AudioEngine.LoadSampleSet(AudioEngine.TimingPoints[AudioEngine.activeTimingPoint].sampleSet);

                if (doCount)
                {
                    // With room for a countdown, the skip point moves to six counts before "go":
                    // 9000 - 3000 = 6000 in the example. This replaces the value set earlier.
                    skipBoundary = startTimeInt - 6 * lengthint;

                    // Countdown sprites and samples are scheduled on the audio clock, so they
                    // follow seeks and pauses. In the example, ready sounds at 6050 and fades in
                    // from 6000 to 6500, then count3 sounds at 7500, count2 at 8000, count1 at
                    // 8500 and go at 9000.
                    if (BeatmapManager.Current.Countdown)
                    {
                        pSprite
                            p_ready
                                =
                                new pSprite(SkinManager.Load(@"ready"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Audio,
                                            new Vector2(320, 240), 0.91f,
                                            false,
                                            Color.TransparentWhite),
                            p_count3
                                =
                                new pSprite(SkinManager.Load(@"count3"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Audio,
                                            new Vector2(0, 0), 0.9f, false,
                                            Color.TransparentWhite),
                            p_count2
                                =
                                new pSprite(SkinManager.Load(@"count2"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Audio,
                                            new Vector2(398, 0), 0.89f, false,
                                            Color.TransparentWhite),
                            p_count1
                                =
                                new pSprite(SkinManager.Load(@"count1"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Audio,
                                            new Vector2(155, 0), 0.88f, false,
                                            Color.TransparentWhite),
                            p_go
                                =
                                new pSprite(SkinManager.Load(@"go"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Audio,
                                            new Vector2(320, 240), 0.91f, false,
                                            Color.TransparentWhite);

                        AudioEngine.SampleCache.Add(new SampleCacheItem((int)(startTimeInt - 5.9 * lengthint), AudioEngine.s_Ready));
                        AudioEngine.SampleCache.Add(new SampleCacheItem(startTimeInt - lengthint * 3, AudioEngine.s_Count3));
                        AudioEngine.SampleCache.Add(new SampleCacheItem(startTimeInt - lengthint * 2, AudioEngine.s_Count2));
                        AudioEngine.SampleCache.Add(new SampleCacheItem(startTimeInt - lengthint, AudioEngine.s_Count1));
                        AudioEngine.SampleCache.Add(new SampleCacheItem(startTimeInt, AudioEngine.s_Go));

                        // "Ready" fades in while shrinking from 3x and turning from -0.4 to 0
                        // between six and five counts before go, then fades out while growing to
                        // 1.8x between four and three counts before go.
                        p_ready.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1,
                                                                       startTimeInt - 6 * lengthint,
                                                                       startTimeInt - lengthint * 5));
                        p_ready.Transformations.Add(new Transformation(TransformationType.Scale, 3, 1, startTimeInt - 6 * lengthint, startTimeInt - lengthint * 5));
                        p_ready.Transformations.Add(new Transformation(TransformationType.Rotation, -0.4f, 0, startTimeInt - 6 * lengthint, startTimeInt - lengthint * 5));

                        p_ready.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0,
                                                                       startTimeInt - 4 * lengthint,
                                                                       startTimeInt - lengthint * 3));
                        p_ready.Transformations.Add(new Transformation(TransformationType.Scale, 1, 1.8f, startTimeInt - 4 * lengthint, startTimeInt - lengthint * 3));


                        // Each number fades in over the 0.2 count before its beat.
                        p_count3.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1,
                                                                        startTimeInt - (int)(3.2 * lengthint),
                                                                        startTimeInt - 3 * lengthint));
                        p_count2.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1,
                                                                        startTimeInt - (int)(2.2 * lengthint),
                                                                        startTimeInt - 2 * lengthint));
                        p_count1.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1,
                                                                        startTimeInt - (int)(1.2 * lengthint),
                                                                        startTimeInt - 1 * lengthint));
                        p_go.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1,
                                                                    startTimeInt - (int)(0.6*lengthint),
                                                                    startTimeInt));

                        // All three numbers fade out together around go, from 0.2 count before to
                        // 0.2 count after, so they stay on screen at once until then.
                        p_count3.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0,
                                                                        startTimeInt - (int)(.2 * lengthint),
                                                                        startTimeInt + (int)(.2 * lengthint)));
                        p_count2.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0,
                                                                        startTimeInt - (int)(.2 * lengthint),
                                                                        startTimeInt + (int)(.2 * lengthint)));
                        p_count1.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0,
                                                                        startTimeInt - (int)(.2 * lengthint),
                                                                        startTimeInt + (int)(.2 * lengthint)));
                        p_go.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0,
                                                                    startTimeInt + (int)(.3 * lengthint),
                                                                    startTimeInt + lengthint));

                        // "Go" spins in from -4 radians while scaling from 0.2 to 1 with easing,
                        // then fades out between 0.3 and 1 count after its beat.
                        Transformation tr_entry = new Transformation(TransformationType.Rotation, -4, 0,
                                                        startTimeInt - (int)(.6 * lengthint),
                                                        startTimeInt + (int)(.2 * lengthint));
                        tr_entry.Easing = EasingTypes.In;
                        tr_entry.Type |= TransformationType.Scale;
                        tr_entry.StartScale = 0.2f;
                        tr_entry.EndScale = 1f;

                        p_go.Transformations.Add(tr_entry);

                        p_ready.DimImmune = true;
                        p_count3.DimImmune = true;
                        p_count2.DimImmune = true;
                        p_count1.DimImmune = true;
                        p_go.DimImmune = true;

                        // The countdown goes into the event manager's sprite manager, which Draw
                        // renders first, behind the hit objects.
                        eventManager.spriteManager.Add(p_ready);
                        eventManager.spriteManager.Add(p_count3);
                        eventManager.spriteManager.Add(p_count2);
                        eventManager.spriteManager.Add(p_count1);
                        eventManager.spriteManager.Add(p_go);
                    }
                }
                else if (HitObjectManager.hitObjects[0].StartTime > 6000)
                {
                    // Without room for a countdown, a first object after 6000 ms gets the arrow
                    // flashes instead. They are timed from the moment it starts to appear, its
                    // start time minus PreEmpt.
                    int firstarrowtime = HitObjectManager.hitObjects[0].StartTime - HitObjectManager.PreEmpt;

                    // Seven flashes 200 ms apart, each lasting 100 ms: on at t-1000, off at t-900,
                    // and so on until the last is on at t+200 and off at t+300. The same two
                    // transformation objects are given to all four arrows.
                    for (int i = 0; i < 1300; i += 200)
                    {
                        Transformation action1 =
                            new Transformation(TransformationType.Fade, 0, 1, firstarrowtime - 1000 + i, firstarrowtime - 1000 + i);
                        Transformation action2 =
                            new Transformation(TransformationType.Fade, 1, 0, firstarrowtime - 900 + i, firstarrowtime - 900 + i);

                        arrow1.Transformations.Add(action1);
                        arrow1.Transformations.Add(action2);
                        arrow2.Transformations.Add(action1);
                        arrow2.Transformations.Add(action2);
                        arrow3.Transformations.Add(action1);
                        arrow3.Transformations.Add(action2);
                        arrow4.Transformations.Add(action1);
                        arrow4.Transformations.Add(action2);
                    }
                }
            }

            // The same seven flashes end each break, timed from the break's end.
            foreach (EventBreak eb in eventManager.eventBreaks)
            {
                for (int i = 0; i < 1300; i += 200)
                {
                    Transformation action1 =
                        new Transformation(TransformationType.Fade, 0, 1, eb.EndTime - 1000 + i, eb.EndTime - 1000 + i);
                    Transformation action2 =
                        new Transformation(TransformationType.Fade, 1, 0, eb.EndTime - 900 + i, eb.EndTime - 900 + i);

                    arrow1.Transformations.Add(action1);
                    arrow1.Transformations.Add(action2);
                    arrow2.Transformations.Add(action1);
                    arrow2.Transformations.Add(action2);
                    arrow3.Transformations.Add(action1);
                    arrow3.Transformations.Add(action2);
                    arrow4.Transformations.Add(action1);
                    arrow4.Transformations.Add(action2);
                }
            }

            // The flag keeps the simulated hits away from the checksum check in IncreaseScoreHit.
            dropRateCalculation = true;
            HpDropRate = CalculateHpDropRate();
            dropRateCalculation = false;

            // The simulation changed the score, combo and HP, so the play starts from a fresh
            // score. ResetScore also restores the display state the simulation changed.
            ResetScore();

            // Autoplay's replay was tied to the score just replaced, so it is rebuilt against the
            // new one.
            if (autoplay)
            {
                InputManager.ReplayScore = currentScore;
                Ruleset.CreateAutoplayReplay();
            }

            // A spectated play that joins late continues the streamed score and combo instead of
            // starting from zero.
            if (InputManager.ReplayStreamingStart > 0 && InputManager.ReplayMode)
            {
                currentScore = InputManager.ReplayScore;
                currentScore.hpGraph = new List<Vector2>();
                hitCombo = GameBase.ReplayCombo;
            }

            // First fill of the bar: it starts at minus the lead-in. When the first object comes
            // before 10000 ms, the rate is set so the bar fills exactly as it arrives: start 4000
            // and lead-in 1000 give 200 / 5000 = 0.04 per ms. A later first object instead starts
            // the fill 10000 ms before it at 0.02 per ms. A first object at exactly 10000 changes
            // neither value.
            if (BeatmapManager.Current.AudioLeadIn > 0)
                displayHpFirstStart = -BeatmapManager.Current.AudioLeadIn;

            if (HitObjectManager.hitObjects[0].StartTime * displayHpFirstRate < HpBarMaximum)
                displayHpFirstRate = HpBarMaximum / (HitObjectManager.hitObjects[0].StartTime + BeatmapManager.Current.AudioLeadIn);

            else if (HitObjectManager.hitObjects[0].StartTime > 10000)
                    displayHpFirstStart = HitObjectManager.hitObjects[0].StartTime - 10000;

            // The fill rate counts game time while the music runs at 150%, so it is raised by the
            // same factor.
            if (ModManager.CheckActive(currentScore.enabledMods, Mods.DoubleTime))
                displayHpFirstRate *= 1.5;

            AudioEngine.SetVolumeMusic(100);

            // Loading ends here, after all sprites are built and before gameplay plugins are
            // loaded.
            GameBase.LoadComplete();
            LoadGameplayPlugins();

            // Live play: the now-playing status is sent, and the replay is seeded with two idle
            // frames at cursor (-500, -500): one at time 0 and one just before the skip point.
            if (!InputManager.ReplayMode)
            {
                ChatEngine.SendNowPlaying();

                // These two frames come before any recorded input, which ReplayPush adds only from
                // skipBoundary on.
                currentScore.replay.Add(new bReplayFrame(0, -500, -500, pButtonState.None));
                currentScore.replay.Add(new bReplayFrame(skipBoundary-1, -500, -500, pButtonState.None));

                // Live plays list spectator names under the score; Update refreshes the list every
                // frame.
                spectatorList = new pSprite(GameBase.NormalFont, "", FieldTypes.Window, OriginTypes.CentreLeft, ClockTypes.Game, new Vector2(0, 60), 1, true, Color.White);
                spectatorList.CurrentScale = 0.8f;
                spriteManager.Add(spectatorList);
            }
            else if (queueSkip) DoSkip();
            // A queued skip is consumed here in replay mode and dropped otherwise.
            queueSkip = false;

            // Starting mid-song (test mode or a late-joining spectator): the lead-in counts as
            // already done, objects that ended before now are marked hit, and HP takes the MaxHp
            // that the simulation recorded for the last of them.
            if ((GameBase.TestMode && GameBase.TestTime > BeatmapManager.Current.AudioLeadIn) || InputManager.ReplayStreamingStart > 0)
            {
                leadInAccumulated = BeatmapManager.Current.AudioLeadIn;
                for (int i = 0; i < HitObjectManager.hitObjects.Count; i++)
                {
                    if (HitObjectManager.hitObjects[i].EndTime <= AudioEngine.Time)
                    {
                        HitObjectManager.hitObjects[i].IsHit = true;
                        currentHp = HitObjectManager.hitObjects[i].MaxHp;
                    }
                }
            }
            // Spectators are sent a sync after setup.
            ChatEngine.SendSpectateSync();
        }

        /// <summary>
        /// Leaves a replay for the editor in test mode or for song select, and turns off
        /// fast-forward and any watch target.
        /// </summary>
        private void overlayEndReplay_OnClick(object sender, EventArgs e)
        {
            ChatEngine.SetWatching("");
            InputManager.ReplayModeFF = false;
            if (GameBase.TestMode)
                main.ChangeMode(GameStates.Edit);
            else
                main.ChangeMode(GameStates.SelectPlay);
        }

        /// <summary>
        /// Handles clicks on the 1x/2x overlay through the same toggle as the F key.
        /// </summary>
        private void overlayFF_OnClick(object sender, EventArgs e)
        {
            ToggleFF();
        }


        /// <summary>
        /// The skip button and the Space key both lead to DoSkip.
        /// </summary>
        private static void skip_OnClick(object sender, EventArgs e)
        {
            DoSkip();
        }

        /// <summary>
        /// Static so input handlers and other code can call it without a player reference. Outside
        /// the Play state the request is queued. In Play, a skip before skipBoundary while not
        /// paused seeks there at once; a spectator past that point queues it instead.
        /// </summary>
        internal static void DoSkip()
        {
            if (GameBase.GameState == GameStates.Play)
            {
                // Flashes the screen, plays the menu sound and seeks to the skip point minus the
                // user offset (8000 and 20 give 7.98 s). Spectators are told about the skip.
                if (AudioEngine.Time < skipBoundary && !Paused)
                {
                    GameBase.fadeLevel = 80;
                    GameBase.FadeState = FadeStates.FadeIn;
                    AudioEngine.PlaySample(AudioEngine.s_MenuHit);
                    AudioEngine.seekTo((skipBoundary - ConfigManager.sOffset)/1000f);
                    ChatEngine.SendSpectateSkip();

                    // During the lead-in the music is held while Update drives the clock. This
                    // call releases it, as Update does when the lead-in ends, and lead-in timing
                    // stops.
                    if (leadInActive)
                    {
                        AudioEngine.Pause();
                        leadInActive = false;
                    }

                    // 190 of 200 shows a nearly full bar at once instead of waiting for the first
                    // fill.
                    displayHp = 190;

                    return;
                }
                // Past the skip point during spectating, the request is kept for Initialize to
                // use.
                if (InputManager.ReplayStreaming)
                {
                    queueSkip = true;
                    return;
                }
            }
            else
            {
                queueSkip = true;
            }
        }

        /// <summary>
        /// Replaces currentScore with a fresh score for the current mode. It resets combo and HP
        /// state and recomputes the checksum last, so the checksum matches the zeroed score.
        /// </summary>
        private void ResetScore()
        {
            currentScore = CreateScore(Mode);
            PPCounter.Reset();

            // A replay uses the mods stored with it; a live play uses the mods selected now.
            if (InputManager.ReplayMode)
            {
                currentScore.enabledMods = InputManager.ReplayScore.enabledMods;
            }
            else
            {
                currentScore.enabledMods = ModManager.ModStatus;
            }

            // HP returns to full, and the shown HP drops to 1 so the first fill climbs from nearly
            // empty.
            currentScore.hpGraph = new List<Vector2>();
            hitCombo = 0;
            displayCombo = 0;
            currentHp = HpBarMaximum;
            currentHpUncapped = HpBarMaximum;
            displayHp = 1;
            hitObjectManager.CurrentComboBad = 0;
            hitObjectManager.CurrentComboKatu = 0;
            // The processor is built over this play's hit objects; CreateScoreProcessor receives
            // the new score, the mode and the object list.
            currentScore.Processor = CreateScoreProcessor(currentScore, Mode, hitObjectManager.hitObjects);
            scoreChecksum = CalcScoreChecksum();
            Passing = true;
        }

        /// <summary>
        /// Hashes the total score and the combo joined with two fixed literals. Any change to
        /// either without recomputing this makes the next IncreaseScoreHit throw.
        /// </summary>
        private static string CalcScoreChecksum()
        {
            return
                osu_common.Helpers.CryptoHelper.GetMd5String(currentScore.totalScore + @"moocow" + hitCombo +
                                        @"yeah");
        }

        /// <summary>
        /// Escape works only when no screen fade is running. After a pass it opens the results. In
        /// a replay or after a fail it turns off fast-forward and leaves, or cuts the fail
        /// animation short if the pause menu is not yet up. Otherwise it toggles pause. Returns
        /// false in every case.
        /// </summary>
        private bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (k == Keys.Escape && GameBase.FadeState == FadeStates.Idle)
            {
                if (Passed)
                    PassProgress();
                else if (InputManager.ReplayMode || Failed)
                {
                    ChatEngine.SetWatching("");
                    InputManager.ReplayModeFF = false;
                    // After a fail the pause menu appears only when the slowdown ends, so before
                    // then Escape sets failFreq to 300. One more slowed frame takes it to 0, and
                    // the next frame opens the menu.
                    if (Paused || InputManager.ReplayMode)
                    {
                        if (GameBase.TestMode)
                            main.ChangeMode(GameStates.Edit);
                        else
                            main.ChangeMode(GameStates.SelectPlay);
                    }
                    else
                        failFreq = 300;
                }
                else
                    TogglePause();
            }
            // F toggles speed only while watching a replay.
            if (k == Keys.F && InputManager.ReplayMode)
                ToggleFF();
            // Space tries a skip; DoSkip checks the state, the pause and the skip point.
            if (k == Keys.Space)
                skip_OnClick(null, null);
            return false;
        }

        /// <summary>
        /// Switches a replay between 200% and 100% speed and swaps the overlay texture to match. It
        /// does nothing under DoubleTime, where no speed overlay exists and the rate stays 150.
        /// </summary>
        private void ToggleFF()
        {
            if (ModManager.CheckActive(currentScore.enabledMods, Mods.DoubleTime)) return;
            InputManager.ReplayModeFF = !InputManager.ReplayModeFF;
            if (InputManager.ReplayModeFF)
            {
                AudioEngine.CurrentPlaybackRate = 200;
                overlayFF.Texture = content.Load<Texture2D>(@"overlay-2x");
            }
            else
            {
                AudioEngine.CurrentPlaybackRate = 100;
                overlayFF.Texture = content.Load<Texture2D>(@"overlay-1x");
            }
        }

        /// <summary>
        /// Static so menu sprites and handlers can call it. Pausing stops object sounds, holds the
        /// music and fades in the menu, building it on first use. Unpausing only starts the fades
        /// and sets Unpausing; Update resumes the music once the dim overlay is gone.
        /// </summary>
        internal static void TogglePause()
        {
            // Ignored during an unpause fade and before Initialize has created the sprite manager.
            if (Unpausing) return;
            if (spriteManager == null) return;
            Paused = !Paused;
            if (Paused)
            {
                // Only objects in hitObjectsMinimal have their sounds stopped here; the fail path
                // stops every object.
                foreach (HitObject h in HitObjectManager.hitObjectsMinimal)
                    h.StopSound();

                // The music is paused only when it is running.
                if (!AudioEngine.Paused)
                    AudioEngine.Pause();

                // Built once per play: Initialize clears the list, and later pauses reuse the
                // sprites.
                if (pauseSprites == null)
                {
                    pauseSprites = new List<pSprite>();

                    pSprite p_fade =
                        new pSprite(GameBase.WhitePixel, FieldTypes.WindowNone, OriginTypes.TopLeft, ClockTypes.Game,
                                    Vector2.Zero, 0.98f, true, Color.TransparentBlack);
                    // A single white pixel stretched to the window size makes the full-screen
                    // dimming overlay.
                    p_fade.UseVectorScale = true;
                    p_fade.VectorScale = new Vector2(GameBase.WindowWidth, GameBase.WindowHeight);
                    pauseSprites.Add(p_fade);

                    // A replay pause shows the game logo instead of buttons.
                    if (InputManager.ReplayMode)
                    {
                        p_fade =
                            new pSprite(SkinManager.Load(@"menu-osu"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                        new Vector2(320, 240), 1,
                                        true, new Color(100, 100, 100, 0));
                        pauseSprites.Add(p_fade);
                    }
                    else
                    {
                        p_fade =
                            new pSprite(SkinManager.Load(@"pause-continue"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                        new Vector2(320, 140), 1, true, Color.TransparentWhite);
                        // Continue plays the back sound and unpauses through this same method.
                        p_fade.OnClick += delegate
                        {
                            AudioEngine.PlaySample(AudioEngine.s_MenuBack);
                            TogglePause();
                        };
                        p_fade.IsClickable = true;
                        p_fade.HoverEffect = new Transformation(TransformationType.Scale, 1.0f, 1.2f, 0, 200);
                        pauseSprites.Add(p_fade);
                        p_fade =
                            new pSprite(SkinManager.Load(@"pause-retry"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                        new Vector2(320, 250), 1, true, Color.TransparentWhite);
                        // Retry asks GameBase to enter Play again with the second argument true; a
                        // new Player is built and takes over Instance.
                        p_fade.OnClick += delegate
                        {
                            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
                            GameBase.Instance.ChangeMode(GameStates.Play, true);
                        };
                        p_fade.IsClickable = true;
                        p_fade.HoverEffect = new Transformation(TransformationType.Scale, 1.0f, 1.2f, 0, 200);
                        pauseSprites.Add(p_fade);
                        p_fade =
                            new pSprite(SkinManager.Load(@"pause-back"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                        new Vector2(320, 360), 1, true, Color.TransparentWhite);
                        // Back returns to the editor in test mode, otherwise to song select.
                        p_fade.OnClick += delegate
                        {
                            AudioEngine.PlaySample(AudioEngine.s_MenuBack);
                            if (GameBase.TestMode)
                                GameBase.Instance.ChangeMode(GameStates.Edit);
                            else
                                GameBase.Instance.ChangeMode(GameStates.SelectPlay);
                        };
                        p_fade.IsClickable = true;
                        p_fade.HoverEffect = new Transformation(TransformationType.Scale, 1.0f, 1.2f, 0, 200);
                    }
                    pauseSprites.Add(p_fade);

                    // All pause sprites join the HUD manager, so they draw above the hit objects.
                    spriteManager.Add(pauseSprites.ToArray());
                }
                // A replay dims to half and fades in the logo over 500 ms.
                if (InputManager.ReplayMode)
                {
                    pauseSprites[0].Transformations.Add(new Transformation(TransformationType.Fade, 0, 0.5f,
                                                                           GameBase.Time, GameBase.Time + 500));
                    pauseSprites[1].FadeIn(500);
                }
                else
                {
                    // A live pause dims to 0.95 over 300 ms. After a fail the continue button is
                    // not faded in, so only retry and back show.
                    pauseSprites[0].Transformations.Add(new Transformation(TransformationType.Fade, 0, 0.95f,
                                                                           GameBase.Time, GameBase.Time + 300));
                    // Continue stays hidden after a fail.
                    if (!Failed)
                        pauseSprites[1].FadeIn(300);
                    pauseSprites[2].FadeIn(300);
                    pauseSprites[3].FadeIn(300);

                    pauseSprites[1].IsClickable = true;
                    pauseSprites[2].IsClickable = true;
                    pauseSprites[3].IsClickable = true;
                }
            }
            else
            {
                // Unpause fades the dim overlay over 800 ms and the buttons over 300 ms. Update
                // waits for the overlay to vanish before resuming.
                Unpausing = true;
                pauseSprites[0].FadeOut(800);
                pauseSprites[1].FadeOut(300);
                if (!InputManager.ReplayMode)
                {
                    pauseSprites[2].FadeOut(300);
                    pauseSprites[3].FadeOut(300);
                    pauseSprites[1].IsClickable = false;
                    pauseSprites[2].IsClickable = false;
                    pauseSprites[3].IsClickable = false;
                }
            }
        }

        /// <summary>
        /// Runs once when the screen's fade-in finishes: each active mod gets an icon that pops in
        /// from 2x while fading in, then fades out over 5 s. Icons start 500 ms apart and each sits
        /// 10 px left of the one before.
        /// </summary>
        private static void GameBase_FadeInComplete(object sender, EventArgs e)
        {
            int displace = 0;
            float offset = 0;
            int pos = 600;
            // The loop runs over every Mods value, and each icon texture name is built from the
            // lowercase mod name.
            foreach (Mods m in Enum.GetValues(typeof(Mods)))
            {
                if (ModManager.CheckActive(currentScore.enabledMods, m))
                {
                    // The pop runs for 400 ms starting at this icon's stagger; with three mods the
                    // pops start at 0, 500 and 1000 ms.
                    Transformation t = new Transformation(TransformationType.Scale, 2f, 1f, GameBase.Time + displace, GameBase.Time + displace + 400);
                    t.Type |= TransformationType.Fade;
                    t.Easing = EasingTypes.In;
                    t.StartAlpha = 0;
                    t.EndAlpha = 1;
                    Transformation t2 = new Transformation(TransformationType.Fade, 1, 0, GameBase.Time + displace, GameBase.Time + displace + 5000);
                    // Each later icon gets a slightly higher depth (0.00001 more), so later icons
                    // draw on top of earlier ones.
                    pSprite p_modString = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-" + m.ToString().ToLower()),
                                      FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                      new Vector2(pos, 56), 0.9f + offset, false,
                                      Color.White);
                    p_modString.Transformations.Add(t2);
                    p_modString.Transformations.Add(t);
                    spriteManager.Add(p_modString);
                    displace += 500;
                    offset += 0.00001f;
                    pos -= 10;
                }
            }
            // The handler removes itself, so it does not fire again on later fade-ins.
            GameBase.FadeInComplete -= GameBase_FadeInComplete;
        }

        /// <summary>
        /// Tears the play down: mouse visibility, score submission, playback rate, input hooks,
        /// Relax, the mode and this player's managers and overlays.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The mouse stays visible when the chat is fully open.
            if(!ChatEngine.IsFullVisible)
                Game.IsMouseVisible = false;
            // Submission runs first, while currentScore and the audio time still describe this
            // play.
            HandleScoreSubmission();
            progressBar?.Dispose();
            AudioEngine.CurrentPlaybackRate = 100;
            MouseManager.OnClick -= Game1_OnClick;
            KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
            MouseManager.OnMouseWheelDown -= GameBase_OnMouseWheelDown;
            MouseManager.OnMouseWheelUp -= GameBase_OnMouseWheelUp;
            KeyboardHandler.OnKeyRepeat -= GameBase_OnKeyRepeat;
            Relaxing = false;
            // The mode goes back to chosenMode.
            Mode = chosenMode;
            HitObjectManager.ForcedHit -= hitObjectManager_ForcedHit;

            // A retry builds the next player before this one goes: its own manager, not the current player's.
            if (hitObjectManager != null)
                hitObjectManager.Dispose();
            if (eventManager != null)
                eventManager.Dispose();
            if (spriteManager != null)
                spriteManager.Dispose();

            // Removes every overlay sprite tagged play: the skip button in replays and the replay
            // overlays.
            GameBase.spriteManagerOverlay.RemoveTagged(@"play");

            ChatEngine.SendSpectateEnd(this);

            // Unloads the fire shader and the overlay textures loaded through content.
            content.Unload();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stamps the score with the current date and submits it for live plays outside test mode.
        /// The play must have gone more than 8 s past the skip point or passed, scored above zero,
        /// be on a map whose status is not NotSubmitted, Pending or UpdateAvailable, and use mods
        /// that allow ranking.
        /// </summary>
        internal static void HandleScoreSubmission()
        {
            currentScore.date = DateTime.Now;

            if (!InputManager.ReplayMode && !GameBase.TestMode)
            {
                // With a skip point of 6000, quitting at 14001 ms is enough to submit; quitting at
                // 13000 is not, unless the score passed.
                if (AudioEngine.Time - skipBoundary > 8000 || currentScore.pass)
                {
                    if (currentScore.totalScore > 0 && BeatmapManager.Current.submissionStatus != SubmissionStatus.NotSubmitted &&
                        BeatmapManager.Current.submissionStatus != SubmissionStatus.Pending &&
                        BeatmapManager.Current.submissionStatus != SubmissionStatus.UpdateAvailable &&
                        ModManager.AllowRanking
                        )
                    {

                        currentScore.SubmitScore();
                    }
                }
            }

            // Every play takes the beatmap's checksum out of the new-files set, whether or not the
            // score was submitted.
            if (GameBase.NewFiles.Contains(BeatmapManager.Current.BeatmapChecksum))
            {
                GameBase.NewFiles.Remove(BeatmapManager.Current.BeatmapChecksum);
            }
        }

        /// <summary>
        /// One gameplay frame. Display upkeep runs even while paused; after that the frame can stop
        /// at pause, unpause fade, lead-in, buffering or fail. Then it applies drain, end checks,
        /// break HUD changes, HP checks, continuous scoring, HP and combo display, hit object
        /// updates and replay recording, in that order.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Nothing runs when Initialize gave up on the map.
            if (denied) return;
            PPCounter.Update(currentScore, hitObjectManager);
            // The skip button fades once the audio passes the skip point, including after a seek.
            if (AudioEngine.Time >= skipBoundary && skip != null && skip.IsVisible)
                skip.FadeOut(100);
            progressBar?.SetProgress(songProgress());
            // The title shows the progress string, rewritten only when the marker moves.
            if (prevProgressSprite != makeProgressString())
            {
                prevProgressSprite = makeProgressString();
                GameBase.SetTitle(BeatmapManager.Current.DisplayTitle + @" " + prevProgressSprite);

            }
            // Spectator names are listed one per line under a heading, or cleared when nobody is
            // watching.
            if (!InputManager.ReplayMode && spectatorList != null)
            {
                int specCount = ChatEngine.ReplayNames.Count;
                if (specCount > 0)
                {
                    string names = "Spectators:\n";
                    for (int i = 0; i < specCount; i++)
                        names += ChatEngine.UserToActual(ChatEngine.ReplayNames[i]) + "\n";
                    spectatorList.Text = names;
                }
                else spectatorList.Text = "";
            }

            // During the lead-in the audio clock is written from the accumulated lead-in: with a
            // 2000-ms lead-in and no offset it runs from -2000 up to 0. This runs before the pause
            // check, so a paused lead-in holds its time.
            if (leadInActive)
                AudioEngine.Time = (int)leadInAccumulated - BeatmapManager.Current.AudioLeadIn + ConfigManager.sOffset;

            // Nothing below this runs while paused.
            if (Paused) return;
            // After an unpause the frame waits until the dim overlay is invisible, then releases
            // the music unless the lead-in still drives the clock.
            if (Unpausing)
            {
                if (pauseSprites == null || (pauseSprites.Count > 0 && !pauseSprites[0].IsVisible))
                {
                    Unpausing = false;
                    if (AudioEngine.Paused && !leadInActive) AudioEngine.Pause();
                }
                else return;
            }

            // The lead-in ends once enough time has built up and no screen fade is running; the
            // music is then released. Until then each idle frame adds elapsed time scaled by
            // playback rate: a 16-ms frame at 150 adds 24 ms.
            if (leadInActive)
            {
                if (leadInAccumulated >= BeatmapManager.Current.AudioLeadIn && GameBase.FadeState == FadeStates.Idle)
                {
                    if (AudioEngine.Paused) AudioEngine.Pause();
                    leadInActive = false;
                }
                else if (GameBase.FadeState == FadeStates.Idle)
                    leadInAccumulated += (gameTime.ElapsedGameTime.TotalMilliseconds * (AudioEngine.CurrentPlaybackRate / 100f));
            }

            // A watched play waits, its music held, while the frames received so far end before its time.
            if (InputManager.ReplayStreaming && !leadInActive && InputManager.Buffering != StreamingManager.WaitingForFrames)
            {
                // Buffering is flipped only when it disagrees with WaitingForFrames, and the music
                // is paused alongside it, so the flip in each direction also pauses the music
                // once.
                InputManager.Buffering = !InputManager.Buffering;
                AudioEngine.Pause();
            }
            // While buffering, the frame stops here and no gameplay state changes.
            if (InputManager.Buffering) return;

            // Fail sequence: each frame reports the fail, empties the bar and stops object sounds.
            // While failFreq is above 101 the music slows and the hit-object layer falls apart;
            // after that the pause menu opens once no fade is running.
            if (Failed)
            {
                ReportFail();
                s_scoreBar.DrawWidth = 0;
                foreach (HitObject h in HitObjectManager.hitObjectsMinimal) h.StopSound();
                // At 44100 Hz, dropping 300 a frame takes about 147 frames to reach 101.
                if (failFreq > 101)
                {
                    // The BASS frequency attribute slows the stream, lowering pitch and speed
                    // together.
                    Bass.BASS_ChannelSetAttribute(AudioEngine.audioStream, BASSAttribute.BASS_ATTRIB_FREQ, failFreq);
                    if (HitObjectManager.spriteManager.Alpha > 0)
                        HitObjectManager.spriteManager.Alpha =
                            (Math.Max(0, HitObjectManager.spriteManager.Alpha - 0.007f));
                    foreach (pSprite p in HitObjectManager.spriteManager.SpriteList)
                    {
                        // Movement transformations are removed so they do not overwrite the manual
                        // drift below. Each sprite sinks by 1% of its Y every frame, so lower
                        // sprites fall faster.
                        p.Transformations.RemoveAll(t => t.Type == TransformationType.Movement);
                        p.CurrentPosition = new Vector2(p.CurrentPosition.X, p.CurrentPosition.Y * 1.01f);
                        // A sprite with no rotation gets a random start between -0.02 and 0.01
                        // radians, since Next's upper bound is exclusive; after that it keeps
                        // turning the way it leans. A zero draw leaves it unrotated, and it tries
                        // again next frame.
                        if (p.CurrentRotation == 0)
                            p.CurrentRotation += GameBase.random.Next(-2, 2) * 0.01f;
                        else if (p.CurrentRotation > 0)
                            p.CurrentRotation += 0.01f;
                        else
                            p.CurrentRotation -= 0.01f;
                    }
                }
                else if (GameBase.FadeState == FadeStates.Idle)
                {
                    // When the slowdown has finished, spectators are told the play ended and the
                    // pause menu opens, without continue because Failed is set.
                    ChatEngine.SendSpectateEnd(this);
                    TogglePause();
                }

                // This keeps decreasing after the menu opens, but Update then returns at the
                // Paused check.
                failFreq -= 300;
                return;
            }

            // SuddenDeath fails on the first counted miss.
            if (ModManager.CheckActive(currentScore.enabledMods, Mods.SuddenDeath) && currentScore.countMiss > 0)
                Failed = true;

            // A recovery ends when the shown HP comes within 2.5% of the bar (5 of 200) of the
            // real HP. The go sound plays and the music is released.
            if (Recovering && displayHp > currentHp - HpBarMaximum*0.025)
            {
                Recovering = false;
                AudioEngine.PlaySample(AudioEngine.s_Go);
                AudioEngine.Pause();
            }

            // Relax clicks automatically: each circle, or slider whose head is not yet hit, that
            // starts within 12 ms of now (or has already started) and is still unhit gets a click,
            // a cursor flash and a forced replay frame.
            if (Relaxing)
            {
                foreach (HitObject aux in HitObjectManager.hitObjectsMinimal)
                {
                    // The check is a signed difference, so objects already past their start time
                    // also qualify while they remain unhit in hitObjectsMinimal.
                    if (aux.StartTime - AudioEngine.Time < 12)
                    {
                        if (((aux.Type & HitObjectType.Circle) > 0 && !aux.IsHit) || (((aux.Type & HitObjectType.Slider) > 0) && !((Slider)aux).sliderStartCircle.IsHit))
                        {
                            // The click passes this as sender; Game1_OnClick turns away Relax
                            // clicks with a null sender.
                            Game1_OnClick(this, null);

                            Transformation flash = new Transformation(Color.Pink, Color.White, GameBase.Time, GameBase.Time + 150);

                            InputManager.cursor.Transformations.Add(flash);

                            InputManager.cursorTrail.ForEach(p => p.Transformations.Add(flash));

                            forceReplayFrame = true;
                        }
                    }
                }
                // Under Relax, holding a slider or spinner sprays stars every frame.
                if (Sliding || Spinning)
                    CursorBurst();
            }

            // The event update sets BreakMode and BreakCurrent, which the rest of this frame
            // reads.
            eventManager.Update();

            // In a break, the time is recorded to suspend drain, and a cursor burst comes every
            // fourth frame: the check passes when frame was 3, then frame starts over at 0.
            if (EventManager.BreakMode)
            {
                queuedBreak = AudioEngine.Time;

                if (frame++ > 2)
                {
                    frame = 0;

                    CursorBurst();
                }
            }
            // Drain stays suspended after a break until an object starting at or after the
            // recorded break time has begun.
            if (queuedBreak >= 0 && HitObjectManager.hitObjectsMinimal.FindIndex(h => h.StartTime <= AudioEngine.Time && !(h.StartTime < queuedBreak)) >= 0)
                queuedBreak = -1;

            // Drain and end-of-map checks run only when no fade is running and the lead-in is
            // over.
            if (GameBase.FadeState == FadeStates.Idle && !leadInActive)
            {
                bool drained = false;
                // In test mode, drain waits until the audio passes the test start time.
                if (!GameBase.TestMode || AudioEngine.TimeLastFrame > GameBase.TestTime)
                {
                    if (InputManager.ReplayStreamingStart < AudioEngine.TimeLastFrame && AudioEngine.Time >= HitObjectManager.hitObjects[0].StartTime - HitObjectManager.PreEmpt &&
                        AudioEngine.Time <= HitObjectManager.hitObjects[HitObjectManager.hitObjects.Count - 1].EndTime && queuedBreak < 0)
                    {
                        // Drain applies from the first object's approach to the last object's end,
                        // after any spectator start point and outside breaks: at 0.05 per ms a
                        // 16-ms frame costs 0.8 of 200.
                        currentHp -= HpDropRate*(AudioEngine.Time - AudioEngine.TimeLastFrame);
                        drained = true;
                    }
                }
                // The map ends when nothing drained this frame, no recovery is running, and the
                // music has stopped or is 200 ms past the last object. Replays always pass; a live
                // play passes with a positive score when every object is hit, or in test mode;
                // anything else fails.
                if (!drained && !Recovering && (AudioEngine.AudioState == AudioEngine.AudioStates.Stopped || AudioEngine.Time > HitObjectManager.hitObjects[HitObjectManager.hitObjects.Count - 1].EndTime + 200))
                {
                    if (InputManager.ReplayMode || (currentScore.totalScore > 0 && (GameBase.TestMode || HitObjectManager.hitObjects.TrueForAll(h => h.IsHit))))
                    {
                        Passed = true;

                        // Perfect when the best combo reaches the number of hit events counted by
                        // the simulation.
                        currentScore.perfect = totalHits - currentScore.maxCombo <= 0;

                        currentScore.pass = true;
                        ReportPass();
                    }
                    else
                    {
                        Failed = true;
                    }

                    // Marks the gameplay as complete for ReplayRenderController.
                    ReplayRendering.ReplayRenderController.MarkGameplayCompleteForRender();

                    // At the end the arrows are removed and every HUD sprite fades over 500 ms,
                    // once per play.
                    if (hpBarVisible)
                    {
                        spriteManager.Remove(arrow1);
                        spriteManager.Remove(arrow2);
                        spriteManager.Remove(arrow3);
                        spriteManager.Remove(arrow4);
                        foreach (pSprite aux in spriteManager.SpriteList)
                            aux.FadeOut(500);
                        hpBarVisible = false;
                    }
                }
                // The results come once the music has stopped (outside a recovery) or 3 s after
                // the last object ends.
                if (GameBase.FadeState == FadeStates.Idle && !leadInActive)
                {
                    if ((!Recovering && AudioEngine.AudioState == AudioEngine.AudioStates.Stopped) ||
                        HitObjectManager.hitObjects[HitObjectManager.hitObjects.Count - 1].EndTime + 3000 <= AudioEngine.Time)
                    {
                        ChatEngine.SendSpectateEnd(this);

                        PassProgress();
                    }
                }

                // On the first break frame after the first object, passing is judged from the
                // shown HP. The HUD then fades and rises 20 px, the indicator grows to 2x, and the
                // combo slides 80 px left.
                if (EventManager.BreakMode && AudioEngine.Time > HitObjectManager.hitObjects[0].StartTime && !breakAccounted)
                {
                    UpdatePassing();
                    breakAccounted = true;

                    Vector2 startDisplace = new Vector2(0, 20);
                    s_scoreBar.FadeOut(500);
                    s_scoreBar.MoveTo(s_scoreBar.StartPosition - startDisplace, 500);
                    s_scoreBg.FadeOut(500);
                    s_scoreBg.MoveTo(s_scoreBg.StartPosition - startDisplace, 500);
                    // The indicator's start position takes its current X, which Draw keeps at the
                    // bar's right edge.
                    s_scoreKi.StartPosition = new Vector2(s_scoreKi.CurrentPosition.X, s_scoreKi.StartPosition.Y);
                    Console.WriteLine(@"set start");
                    s_scoreKi.FadeOut(500);
                    s_scoreKi.Transformations.Add(new Transformation(TransformationType.Scale, 1, 2, GameBase.Time, GameBase.Time + 500));
                    s_hitCombo.FadeOut(500);
                    s_hitCombo.MoveTo(s_hitCombo.StartPosition - new Vector2(80, 0), (1000));
                    s_hitComboS.FadeOut(100);
                    s_hitComboS.MoveTo(s_hitComboS.StartPosition - new Vector2(80, 0), (1000));

                    // Breaks longer than 2880 ms (48 × 60) in a play still running record the
                    // section result and show pass or fail. The display comes at the break's
                    // midpoint when half the break exceeds 2880 ms, otherwise 2880 ms before its
                    // end. A break from 20000 to 28000 shows it at 24000; one from 20000 to 24000
                    // at 21120.
                    if (EventManager.BreakCurrent != null && EventManager.BreakCurrent.Length > 48 * 60 && !Passed && !Failed)
                    {
                        currentScore.scoringSectionResults.Add(Passing);
                        int sectionLength = EventManager.BreakCurrent.Length;

                        //musical proportion, timings are made to look good
                        int sectionTime = sectionLength / 2 > 48 * 60 ? EventManager.BreakCurrent.StartTime + sectionLength / 2 : EventManager.BreakCurrent.EndTime - 48 * 60;

                        // Pass blinks three times (on at +20, +160 and +280, off at +100 and +230)
                        // and then fades out between +1280 and +1480. Fail starts at +130 and
                        // blinks twice.
                        if (Passing)
                        {
                            AudioEngine.SampleCache.Add(new SampleCacheItem(sectionTime + 20, AudioEngine.s_SectionPass));
                            resultSprite1.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, sectionTime + 20, sectionTime + 20));
                            resultSprite1.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, sectionTime + 100, sectionTime + 100));
                            resultSprite1.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, sectionTime + 160, sectionTime + 160));
                            resultSprite1.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, sectionTime + 230, sectionTime + 230));
                            resultSprite1.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, sectionTime + 280, sectionTime + 280));
                            resultSprite1.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, sectionTime + 1280, sectionTime + 1480));
                        }
                        else 
                        {
                            AudioEngine.SampleCache.Add(new SampleCacheItem(sectionTime + 130, AudioEngine.s_SectionFail));
                            resultSprite2.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, sectionTime + 130, sectionTime + 130));
                            resultSprite2.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, sectionTime + 230, sectionTime + 230));
                            resultSprite2.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, sectionTime + 280, sectionTime + 280));
                            resultSprite2.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, sectionTime + 1280, sectionTime + 1480));
                            spriteManager.Add(resultSprite2);
                        }                        
                    }
                }
                else if (!EventManager.BreakMode && s_scoreKi.CurrentColour.A == 0 && !Passed && !Failed &&
                         breakAccounted)
                {
                    // After the break, once the indicator has fully faded and the play is still
                    // running, the HUD returns to its start positions. The combo fades back in
                    // only when nonzero, with its shadow following 900 ms later.
                    breakAccounted = false;
                    s_scoreBar.FadeIn(500);
                    s_scoreBar.MoveTo(s_scoreBar.StartPosition, 500);
                    s_scoreBg.FadeIn(500);
                    s_scoreBg.MoveTo(s_scoreBg.StartPosition, 500);
                    s_scoreKi.FadeIn(500);

                    s_scoreKi.Transformations.Add(new Transformation(TransformationType.Scale, 2f, 1f,
                        GameBase.Time, GameBase.Time + 500));

                    s_hitCombo.MoveTo(s_hitCombo.StartPosition, 1000);
                    // The shadow's earlier transformations are dropped, so its fast break fade-out
                    // cannot overlap the return.
                    s_hitComboS.Transformations.Clear();
                    s_hitComboS.MoveTo(s_hitComboS.StartPosition, 1000);
                    if (displayCombo > 0)
                    {
                        s_hitCombo.FadeIn(1000);
                        s_hitComboS.Transformations.Add(new Transformation(TransformationType.Fade,
                                                                           0, 1,
                                                                           GameBase.Time + 900,
                                                                           GameBase.Time + 1000));
                    }
                }
            }
            // Indicator texture by shown HP, once the first fill has finished or when its start
            // time is positive. With a bar of 200: below 25 kiDanger2, below 75 kiDanger.
            if (!displayHpFirst || displayHpFirstStart > 0)
            {
                if (displayHp < HpBarMaximum/8)
                {
                    if (s_scoreKi.localTexture != kiDanger2)
                        s_scoreKi.localTexture = kiDanger2;
                }
                else if (displayHp < HpBarMaximum * 3 / 8)
                {
                    if (s_scoreKi.localTexture != kiDanger)
                        s_scoreKi.localTexture = kiDanger;
                }
                else if (s_scoreKi.localTexture != kiNormal)
                    s_scoreKi.localTexture = kiNormal;
            }
            // Empty HP fails the play only without NoFail, outside test mode, and in replays only
            // when ReplayToEnd is set.
            if (currentHp <= 0.0 && !ModManager.CheckActive(currentScore.enabledMods, Mods.NoFail) && (!InputManager.ReplayMode || InputManager.ReplayToEnd) && !GameBase.TestMode)
            {
                // A recovery adds 80% of the bar (160 HP) and restarts the fixed-rate fill at 0.04
                // per ms. The indicator flashes red to white over 4 s, and the music is held until
                // the bar catches up.
                if (Recoveries > 0)
                {
                    currentHp += (HpBarMaximum * 0.8);
                    displayHpFirst = true;
                    displayHpFirstRate = 0.04f;

                    Transformation flash = new Transformation(Color.Red, Color.White, GameBase.Time, GameBase.Time + 4000);

                    AudioEngine.PlaySample(AudioEngine.s_Ready);

                    s_scoreKi.Transformations.Add(flash);

                    Recovering = true;
                    AudioEngine.Pause();
                    Recoveries--;

                }
                else
                {
                    // Without recoveries the play fails: every object's sound stops and the fail
                    // sound plays.
                    Failed = true;

                    foreach (HitObject h in HitObjectManager.hitObjects)
                        h.StopSound();

                    AudioEngine.PlaySample(AudioEngine.s_FailSound);
                }
            }

            // Visible sliders and spinners add score every frame from GetScorePoints at the cursor
            // position.
            foreach (HitObject h in HitObjectManager.hitObjectsMinimal.FindAll((H) => (((H.Type & HitObjectType.Slider) > 0 || (H.Type & HitObjectType.Spinner) > 0) && H.IsVisible)
                    ))
                IncreaseScoreHit(h.GetScorePoints(InputManager.CursorPosition));

            // The current object is the first in hitObjectsMinimal that has started and not yet
            // ended.
            HitObject cur = HitObjectManager.hitObjectsMinimal.Find(h => h.StartTime <= AudioEngine.Time && !(h.EndTime < AudioEngine.Time));

            Sliding = cur != null && (cur.Type & HitObjectType.Slider) > 0;
            Spinning = cur != null && (cur.Type & HitObjectType.Spinner) > 0;

            // A good sync frame has no object spanning the current time, and none within 400 ms
            // that is unhit or hit before its start.
            GoodSyncFrame = null ==
                            HitObjectManager.hitObjectsMinimal.Find(
                                h =>
                                (h.StartTime <= AudioEngine.Time && h.EndTime >= AudioEngine.Time) ||
                                (Math.Abs(h.StartTime - AudioEngine.Time) <= 400 && (!h.IsHit || (h.StartTime > AudioEngine.Time && h.IsHit))));

            // NoFail and test mode hold HP at 0 instead of letting drain push it negative.
            if ((ModManager.CheckActive(currentScore.enabledMods, Mods.NoFail) || GameBase.TestMode) && currentHp < 0) currentHp = 0;

            // The shown HP follows the real value. During the first fill it rises at the fixed
            // rate once past its start time, with an indicator bounce when none is running.
            // Otherwise it closes a quarter of the gap per frame ratio when rising and a sixth
            // when falling: shown 100 and real 180 at ratio 1 gives +20.
            if (displayHp < currentHp)
            {
                if (displayHpFirst)
                {
                    if (displayHpFirstStart < AudioEngine.Time)
                    {
                        displayHp += displayHpFirstRate * gameTime.ElapsedGameTime.TotalMilliseconds;

                        if (s_scoreKi.Transformations.Count == 0)
                            s_scoreKi.Transformations.Add(new Transformation(TransformationType.Scale, 1.2f, 0.8f, GameBase.Time, GameBase.Time + 150));
                    }
                }
                else
                {
                    displayHp += Math.Abs(currentHp - displayHp) / 4d * GameBase.FrameRatio;
                }
            }
            else if (displayHp > currentHp)
            {
                // The first drop ends the first fill for the rest of the play, until a recovery
                // turns it back on.
                displayHpFirst = false;

                displayHp -= Math.Abs(displayHp - currentHp) / 6d * GameBase.FrameRatio;
            }

            // The bar is cropped rather than scaled: a 600-px bar at 150 of 200 HP draws 450 px.
            s_scoreBar.DrawWidth = (int)(s_scoreBar.Width * (displayHp / HpBarMaximum));

            // OnUpdate subscribers run before the hit object manager's own update.
            OnUpdate?.Invoke();
            hitObjectManager.Update();

                // Live play records replay frames only from the skip point on.
                if (!InputManager.ReplayMode && AudioEngine.Time >= skipBoundary)
                {
                    // A frame is recorded while spinning, always in mania, when the score changed,
                    // every tenth frame, when forced, or outside breaks while a button is held or
                    // has just changed.
                    if (Spinning || Mode == PlayModes.OsuMania || scorePreviousFrame != currentScore.totalScore || currentFrame % replayFrameSkip == 0 ||
                    forceReplayFrame || (!EventManager.BreakMode &&
                    (InputManager.leftButton == ButtonState.Pressed || InputManager.rightButton == ButtonState.Pressed ||
                        InputManager.leftButton != lastLeft || InputManager.rightButton != lastRight)))
                    {
                        ReplayPush();
                    }
                }

            // These must be stored after the checks above, which compare against the previous
            // frame.
            scorePreviousFrame = currentScore.totalScore;
            lastRight = InputManager.rightButton;
            lastLeft = InputManager.leftButton;
            currentFrame++;

            // The combo appears when it shows anything but 0x outside a break before the end, and
            // hides once both shown and real combo are zero.
            if (s_hitCombo.Text != @"0x" && !s_hitCombo.IsVisible && !EventManager.BreakMode &&
                !Passed)
            {
                s_hitCombo.FadeIn(120);
                s_hitComboS.FadeIn(300);
            }
            else if (displayCombo == 0 && hitCombo == 0 && s_hitCombo.IsVisible)
            {
                s_hitCombo.FadeOut(120);
                s_hitComboS.FadeOut(10);
            }

            // The score counter climbs by a tenth of the gap each frame, at least 1: a gap of 1000
            // adds 100, then 90, and so on.
            if (displayScore < currentScore.totalScore)
                displayScore += Math.Max(1, (currentScore.totalScore - displayScore) / 10);

            // A combo broken to zero counts down one per frame; a combo reset to another lower
            // value jumps the display to 0 and counts up from there.
            if (displayCombo > hitCombo)
            {
                if (hitCombo == 0)
                    displayCombo -= 1;
                else
                    displayCombo = 0;
            }
            else if (displayCombo < hitCombo)
            {
                // On each step up, the main text takes the pop copy's previous text before the pop
                // copy changes. The pop copy then scales from 2.4x to 1.6x while fading from 0.6
                // over 300 ms.
                displayCombo += 1;
                s_hitCombo.Text = s_hitCombo2.Text;

                Transformation tr_transform = new Transformation(TransformationType.Scale, 2.4f, 1.6f,
                                                                 GameBase.Time, GameBase.Time + 300);
                tr_transform.Type |= TransformationType.Fade;
                tr_transform.StartAlpha = 0.6f;
                tr_transform.EndAlpha = 0;
                s_hitCombo2.Transformations.Add(tr_transform);
            }

            // The main text catches up once no pop is running, or once the first pop's end time is
            // less than 170 ms away, 130 ms into a 300-ms pop. The shadow always mirrors the main
            // text.
            s_hitCombo2.Text = displayCombo + @"x";

            if (s_hitCombo2.Transformations.Count == 0 || s_hitCombo2.Transformations[0].Time2 < GameBase.Time + 170)
                s_hitCombo.Text = s_hitCombo2.Text;

            s_hitComboS.Text = s_hitCombo.Text;

            // Test mode shows the clock as minutes:seconds:hundredths (83456 ms shows 01:23:45),
            // with the star rating, counts and the simulated maximum score and combo.
            if (GameBase.TestMode)
            {
                testInfo.Text = string.Format(
                    "Current: {6:00}:{7:00}:{8:00}\nStar Rating: {0:0.00}\n" +
                    "Total Play Length: {1}s\n\n" + "300 x {2}\n" +
                    "100 x {3}\n" + "50 x {4}\nMiss x {5}\n\n" +
                    @"Maximum Score: {9:0,0}" +
                    "\nMaximum Combo: {10:0,0}",
                    BeatmapManager.Current.DifficultyStarsRaw, BeatmapManager.Current.DrainLength,
                    currentScore.count300, currentScore.count100,
                    currentScore.count50, currentScore.countMiss,
                    AudioEngine.Time / 1000 / 60,
                    (AudioEngine.Time % 60000) / 1000,
                    (AudioEngine.Time % 1000) / 10,
                    testMaxScore, testMaxCombo
                                                 );
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Spawns one additive star at the cursor that grows to a random scale below 2, spins and
        /// fades within 300–999 ms. Where it drifts depends on Relax and the buttons held.
        /// </summary>
        private static void CursorBurst()
        {
            pSprite p_burst =
                new pSprite(SkinManager.Load(@"star2"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 0.05f, false, Color.LightPink);

            // Random.Next excludes its upper bound, so lifetimes run from 300 to 999 ms and every
            // offset below stays just short of its upper limit.
            Transformation t_spiral = new Transformation(
                TransformationType.Scale, 1, (float)(GameBase.random.NextDouble() * 2),
                GameBase.Time, GameBase.Time + GameBase.random.Next(300, 1000));
            t_spiral.Type |= TransformationType.Fade | TransformationType.Movement |
                             TransformationType.Rotation;
            // The cursor position is divided by the window ratio before use as the start position.
            t_spiral.StartPosition = InputManager.CursorPosition / GameBase.WindowRatio;
            // Relax sprays up to 300 px any way, but holds still while sliding or spinning. Both
            // buttons spread stars 160 px any way; the left button sends them left, the right
            // button right, and with no button they drift slightly down.
            if (Relaxing && !EventManager.BreakMode)
            {
                if (Sliding || Spinning) t_spiral.EndPosition = t_spiral.StartPosition;
                else t_spiral.EndPosition =
                    t_spiral.StartPosition +
                    new Vector2(GameBase.random.Next(-300, 300), GameBase.random.Next(-300, 300));
            }
            else if (InputManager.leftButton == ButtonState.Pressed && InputManager.rightButton == ButtonState.Pressed)
                t_spiral.EndPosition =
                    t_spiral.StartPosition +
                    new Vector2(GameBase.random.Next(-160, 160), GameBase.random.Next(-160, 160));
            else if (InputManager.leftButton == ButtonState.Pressed)
                t_spiral.EndPosition =
                    t_spiral.StartPosition +
                    new Vector2(GameBase.random.Next(-160, 0), GameBase.random.Next(-40, 40));
            else if (InputManager.rightButton == ButtonState.Pressed)
                t_spiral.EndPosition =
                    t_spiral.StartPosition +
                    new Vector2(GameBase.random.Next(0, 160), GameBase.random.Next(-40, 40));
            else
                t_spiral.EndPosition =
                    t_spiral.StartPosition +
                    new Vector2(GameBase.random.Next(-5, 5), GameBase.random.Next(0, 60));
            t_spiral.StartAlpha = 1;
            t_spiral.EndAlpha = 0;
            t_spiral.StartRotation = (float)(GameBase.random.NextDouble() * 4 - 2);
            t_spiral.EndRotation = (float)(GameBase.random.NextDouble() * 4 - 2);
            t_spiral.Easing = EasingTypes.In;
            p_burst.Transformations.Add(t_spiral);

            spriteManagerAdd.Add(p_burst);
        }

        /// <summary>
        /// Either progress display; Dispose, Update and Draw all tolerate null.
        /// </summary>
        private Components.ProgressBar progressBar;

        /// <summary>
        /// How far the song is from the first hit object to the end of the last, below zero before the first;
        /// one turn of the pie at most either way (a map whose objects all lie at one time has no length).
        /// </summary>
        private static float songProgress() => MathHelper.Clamp(
            ((float)AudioEngine.Time - HitObjectManager.hitObjects[0].StartTime) /
            Math.Max(1f, HitObjectManager.hitObjects[HitObjectManager.hitObjects.Count - 1].EndTime - HitObjectManager.hitObjects[0].StartTime), -1, 1);

        /// <summary>
        /// Builds a 20-slot text bar such as [----------|---------] with the marker at the slot for
        /// elapsed/span × 20: halfway gives slot 10. Before the first object the fraction is
        /// clamped to slot 0; from the end on the slot is 20 or more and no marker shows.
        /// </summary>
        private static string makeProgressString()
        {
            string progress = @"[";

            int newPart =
                (int)
                (Math.Max(0, ((((float)AudioEngine.Time - ((float)HitObjectManager.hitObjects[0].StartTime))) /
                           ((float)HitObjectManager.hitObjects[HitObjectManager.hitObjects.Count - 1].EndTime -
                            (float)HitObjectManager.hitObjects[0].StartTime))) * 20);

            for (int i = 0; i < 20; i++)
            {
                progress += (i == newPart ? @"|" : @"-");
            }
            progress += @"]";
            return progress;
        }

        /// <summary>
        /// Section state from the judgement's combo letter: b fails it, g and k pass it, and any
        /// other letter leaves it. A change sets the event layer's Blackness to 0.2.
        /// </summary>
        internal void UpdatePassing(string comboAddition)
        {
            bool oldPassing = Passing;

            switch (comboAddition)
            {
                case "b":
                    Passing = false;
                    break;
                case "g":
                    Passing = true;
                    break;
                case "k":
                    Passing = true;
                    break;
            }

            if (oldPassing != Passing)
            {
                eventManager.spriteManager.Blackness = 0.2f;
            }
        }

        /// <summary>
        /// Passing while the shown HP is at least three eighths of the bar (75 of 200), the same
        /// level at which the indicator leaves kiDanger.
        /// </summary>
        internal void UpdatePassing()
        {
            bool oldPassing = Passing;

            Passing = displayHp >= HpBarMaximum * 3 / 8;

            if (oldPassing != Passing)
            {
                eventManager.spriteManager.Blackness = 0.2f;
            }
        }

        /// <summary>
        /// Ends the play: test mode returns to the editor, an F ranking shows an error and returns
        /// to song select, and anything else opens the ranking screen.
        /// </summary>
        private void PassProgress()
        {
            if (GameBase.TestMode)
                main.ChangeMode(GameStates.Edit);
            else
            {
                if (currentScore.ranking == Rankings.F)
                {
                    NotificationManager.ShowMessage(@"An error occurred during score calculation.");
                    main.ChangeMode(GameStates.SelectPlay);
                }
                else
                    main.ChangeMode(GameStates.Rank);
            }
        }

        /// <summary>
        /// Draw order: event layer, combo fire, hit objects, HUD, additive stars, progress display
        /// and PP counter. Score text and indicator position are updated here rather than in
        /// Update.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (denied) return;

            eventManager.Draw();

            // Fire flashes at combos 30 and 60 and every 50 from 100 on (100, 150, 200, …).
            // flameFlashLast stops a combo that stays on a milestone from flashing again, and a
            // broken combo clears it.
            if (hitCombo == 0) flameFlashLast = 0;
            if (hitCombo == 30 || hitCombo == 60 || (hitCombo > 99 && hitCombo % 50 == 0))
                if (flameFlashLast < hitCombo) flameFlash = true;

            // Fire height rises with the shown combo: 59 gives 0.1, and 104 and above reach the
            // cap of 0.25. The bar's alpha divided by 255 is integer division, so the factor is 1
            // only while the bar is fully opaque and 0 otherwise; there is no fire while spinning.
            if (!Spinning)
                DrawFlame(MathHelper.Clamp((displayCombo - 29) / 300f * (s_scoreBar.CurrentColour.A / 255), 0, .25f));

            // Eight digits with leading zeros; the shadow copies the same text.
            s_score.Text = string.Format(@"{0:00000000}", displayScore);
            s_scoreS.Text = s_score.Text;
            // The indicator rides on the right edge of the cropped bar.
            s_scoreKi.CurrentPosition = new Vector2(s_scoreBar.Rectangle.Right, s_scoreKi.CurrentPosition.Y);
            HitObjectManager.Draw();
            spriteManager.Draw();
            spriteManagerAdd.Draw();
            progressBar?.Draw();
            PPCounter.Draw();
            
            base.Draw(gameTime);
        }

        /// <summary>
        /// flameFlash marks a milestone flash waiting to play, and flameFlashLast records the combo
        /// that last played one.
        /// </summary>
        bool flameFlash; int flameFlashLast;

        /// <summary>
        /// Plays a pending milestone flash as star bursts from the screen edges, then draws the
        /// fire shader at the given height.
        /// </summary>
        internal void DrawFlame(float height)
        {
            // At height zero nothing draws, and a pending flash waits for a later frame.
            if (height == 0) return;

            // The flash records the combo, sets the event layer's Blackness to 0, and sends
            // min(16, combo / 6) stars: 5 at combo 30, 10 at 60, 16 from 96 on.
            if (flameFlash)
            {
                flameFlashLast = hitCombo;
                flameFlash = false;
                eventManager.spriteManager.Blackness = 0;
                // One random draw picks the side for the whole flash. Above 0.5 stars start just
                // left of the screen and fly right; otherwise they start at x 650 and fly left.
                // From combo 100 on both sides fire, giving 32 stars.
                double r = GameBase.random.NextDouble();
                for (int i = 0; i < Math.Min(16, hitCombo / 6); i++)
                {
                    if (r > 0.5 || hitCombo >= 100)
                    {
                        pSprite p_burst =
                            new pSprite(SkinManager.Load(@"star2"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 0.05f, false, Color.White);

                        Transformation t_spiral =
                            new Transformation(
                                TransformationType.Scale, 1, (float)(GameBase.random.NextDouble() * 2 + 1),
                                GameBase.Time,
                                GameBase.Time + GameBase.random.Next(300, 1000));
                        t_spiral.Type |= TransformationType.Fade | TransformationType.Movement |
                                         TransformationType.Rotation;
                        t_spiral.StartPosition = new Vector2(-10, GameBase.random.Next(0, 480));
                        t_spiral.EndPosition = t_spiral.StartPosition +
                                               new Vector2(GameBase.random.Next(10, 200), 0);
                        t_spiral.StartAlpha = 1;
                        t_spiral.EndAlpha = 0;
                        t_spiral.StartRotation = (float)(GameBase.random.NextDouble() * 4 - 2);
                        t_spiral.EndRotation = (float)(GameBase.random.NextDouble() * 4 - 2);
                        t_spiral.Easing = EasingTypes.In;
                        p_burst.Transformations.Add(t_spiral);

                        spriteManagerAdd.Add(p_burst);
                    }
                    if (r <= 0.5 || hitCombo >= 100)
                    {
                        pSprite p_burst =
                            new pSprite(SkinManager.Load(@"star2"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 0.05f, false, Color.White);

                        Transformation t_spiral =
                            new Transformation(
                                TransformationType.Scale, 1, (float)(GameBase.random.NextDouble() * 2 + 1),
                                GameBase.Time,
                                GameBase.Time + GameBase.random.Next(300, 1000));
                        t_spiral.Type |= TransformationType.Fade | TransformationType.Movement |
                                         TransformationType.Rotation;
                        t_spiral.StartPosition = new Vector2(650, GameBase.random.Next(0, 480));
                        t_spiral.EndPosition = t_spiral.StartPosition -
                                               new Vector2(GameBase.random.Next(10, 200), 0);
                        t_spiral.StartAlpha = 1;
                        t_spiral.EndAlpha = 0;
                        t_spiral.StartRotation = (float)(GameBase.random.NextDouble() * 4 - 2);
                        t_spiral.EndRotation = (float)(GameBase.random.NextDouble() * 4 - 2);
                        t_spiral.Easing = EasingTypes.In;
                        p_burst.Transformations.Add(t_spiral);

                        spriteManagerAdd.Add(p_burst);
                    }
                }
            }
            // The shader gets the audio time in seconds and the height, then each pass draws the
            // two triangles from the vertex buffer.
            if (comboFire)
                try
                {
                    fireTime.SetValue(AudioEngine.Time / 1000f);
                    fireHeight.SetValue(height);
                    fire.CommitChanges();
                    fire.Begin();
                    foreach (EffectPass pass in fire.CurrentTechnique.Passes)
                    {
                        pass.Begin();
                        // A new vertex declaration is created on every pass of every frame.
                        GraphicsDevice.VertexDeclaration = new VertexDeclaration(GraphicsDevice, customvertex.Elements);
                        GraphicsDevice.Vertices[0].SetSource(vb, 0, customvertex.SizeInBytes);
                        GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
                        pass.End();
                    }
                    fire.End();
                }
                catch (Exception)
                {
                    // Any exception while drawing turns the fire off in the saved configuration
                    // and for this play, and shows a notification.
                    ConfigManager.sComboFire = false;
                    comboFire = false;
                    NotificationManager.ShowMessage("Rendering of fire effect failed - automatically disabling.");
                }
        }

        /// <summary>
        /// The wheel lowers the volume by 5, not below 0, unless the chat is visible. Returning
        /// true marks the wheel as handled.
        /// </summary>
        private static bool GameBase_OnMouseWheelDown(object sender, EventArgs e)
        {
            if (ChatEngine.IsVisible)
                return false;

            AudioEngine.VolumeUniversal = Math.Max(0,
                                        AudioEngine.VolumeUniversal -
                                        5);
            return true;
        }

        private static bool GameBase_OnMouseWheelUp(object sender, EventArgs e)
        {
            if (ChatEngine.IsVisible)
                return false;

            AudioEngine.VolumeUniversal = Math.Min(100,
                                        AudioEngine.VolumeUniversal +
                                        5);
            return true;
        }

        /// <summary>
        /// Held Up and Down change the volume by 5 between 0 and 100; other keys are left for other
        /// handlers.
        /// </summary>
        private static bool GameBase_OnKeyRepeat(object sender, Keys k, bool first)
        {
            switch (k)
            {
                case Keys.Down:
                    AudioEngine.VolumeUniversal = Math.Max(0,
                                                AudioEngine.VolumeUniversal -
                                                5);
                    return true;
                case Keys.Up:
                    AudioEngine.VolumeUniversal = Math.Min(100,
                                                AudioEngine.VolumeUniversal +
                                                5);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Judges a click. The middle button toggles pause. Otherwise the click finds the circle or
        /// slider under the cursor, checks stacking and order, and hits it within 400 ms of its
        /// time; an early or blocked circle shakes instead.
        /// </summary>
        private void Game1_OnClick(object sender, EventArgs e)
        {
            if (MouseManager.mouseMiddle == ButtonState.Pressed && GameBase.GameState == GameStates.Play)
                TogglePause();

            // Clicks do nothing while failed, paused, unpausing or recovering.
            if (Failed || Paused || Unpausing || Recovering)
                return;
            // Normal clicks need MouseManager to have registered a game click; under Relax only
            // the calls from Update, with a non-null sender, get through.
            if (!MouseManager.gameClickRegistered && !Relaxing)
                return;
            if (Relaxing && sender == null)
                return;

            // The cursor is converted to gamefield coordinates before the hit test.
            Vector2 gFPos = GameBase.DisplayToGamefield(InputManager.CursorPosition);

            // OnClick subscribers see the object found, which may be null.
            HitObject h = HitObjectManager.FindCircleAt(gFPos.X, gFPos.Y, true);
            OnClick?.Invoke(h);

            if (h != null)
            {
                if ((((int)h.Type) & ((int)HitObjectType.Circle)) > 0)
                {
                    // A circle cannot be hit while the object before it in the list is part of a
                    // stack, still visible and unhit.
                    int index = HitObjectManager.hitObjectsMinimal.IndexOf(h);
                    if (index > 0)
                    {
                        if (HitObjectManager.hitObjectsMinimal[index - 1].StackCount > 0 && HitObjectManager.hitObjectsMinimal[index - 1].IsVisible && !HitObjectManager.hitObjectsMinimal[index - 1].IsHit)
                            return;
                    }

                    // Objects must be hit in order. The scan stops at the first unhit object whose
                    // 50 window is still open; if that object starts before the clicked one, the
                    // click is blocked.
                    bool canHit = true;
                    foreach (HitObject ho in HitObjectManager.hitObjectsMinimal)
                    {
                        if (ho.StartTime + HitObjectManager.hitWindow50 >
                            AudioEngine.Time && !ho.IsHit)
                        {
                            if (ho.StartTime < h.StartTime && ho != h)
                            {
                                canHit = false;
                                break;
                            }
                            break;
                        }
                    }
                    // An allowed click within 400 ms of the object's time is a hit, with six star
                    // bursts under Relax; any other click shakes the object.
                    if (canHit && Math.Abs(h.StartTime - AudioEngine.Time) < 400)
                    {
                        if (Relaxing)
                        {
                            CursorBurst();
                            CursorBurst();
                            CursorBurst();
                            CursorBurst();
                            CursorBurst();
                            CursorBurst();
                        }
                        hitObjectManager.Hit(h);
                    }
                    else
                        h.Shake();
                }
                else if ((((int)h.Type) & ((int)HitObjectType.Slider)) > 0 && !((Slider)h).sliderStartCircle.IsHit)
                {
                    // A slider head hit earns a repeat's score and HP, raises the head sprites'
                    // depth by 0.1 and plays the sound. When the head's Hit() returns 0 or less,
                    // the click costs HP as a MissHpOnly.
                    if (((Slider)h).sliderStartCircle.Hit() > 0)
                    {
                        foreach (pSprite p in ((Slider)h).sliderStartCircle.Sprites)
                        {
                            p.Depth += 0.1f;
                        }

                        h.PlaySound();

                        IncreaseScoreHit(IncreaseScoreType.SliderRepeat);

                        if (Relaxing)
                        {
                            CursorBurst();
                            CursorBurst();
                            CursorBurst();
                            CursorBurst();
                            CursorBurst();
                            CursorBurst();
                        }
                    }
                    else
                        IncreaseScoreHit(IncreaseScoreType.MissHpOnly);
                }
            }
        }

        /// <summary>
        /// Records one replay frame into the score and, when streaming to spectators, queues it for
        /// sending.
        /// </summary>
        private void ReplayPush()
        {
            if (forceReplayFrame)
                forceReplayFrame = false;

            ReplayFrame f =
                new ReplayFrame(AudioEngine.Time, GameBase.DisplayToGamefield(InputManager.CursorPosition),
                                InputManager.leftButton,
                                InputManager.rightButton);
            // As their replays read them: the catcher's x in catch, the columns held (bit n: column n) in mania.
            if (hitObjectManager is HitObjectManagerFruits fruits)
                f.position.X = fruits.Catcher.X;
            else if (hitObjectManager is HitObjectManagerMania mania)
            {
                int keys = 0;
                mania.ManiaStage.Columns.ForEach(c => keys |= c.KeyState ? 1 << (int)c : 0);
                f.position.X = keys;
            }
            // Frames are stored with the button state packed by Score.pMouseCreate.
            currentScore.replay.Add(new bReplayFrame(f.time, f.position.X, f.position.Y, Score.pMouseCreate(f.left, f.right)));
            // The first recorded frame sets the sync point for streaming.
            if (firstReplayPush)
            {
                StreamSyncPoint = AudioEngine.Time;
                firstReplayPush = false;
            }

            if (ChatEngine.StreamMyReplay)
            {
                // The queue is flushed before adding this frame when more than 1200 ms have passed
                // since the sync point or it holds over 350 characters, so the current frame
                // starts the next batch.
                if ((AudioEngine.Time - StreamSyncPoint) > 1200 || sendqueue.Length > 350) PurgeReplayData();
                // Each frame is written as delta|x|y|buttons, with the delta measured from the
                // previous frame and numbers in GameBase.nfi's format. The first delta is measured
                // from 0, so it equals the frame's own time.
                sendqueue += string.Format("{0}|{1}|{2}|{3},",
                                           AudioEngine.Time - lastFrame,
                                           f.position.X.ToString(GameBase.nfi),
                                           f.position.Y.ToString(GameBase.nfi),
                                           (int)
                                           Score.pMouseCreate(f.left, f.right));
            }
            // The next delta and the next sync point both use this time.
            lastFrame = AudioEngine.Time;
        }

        /// <summary>
        /// Sends the queued frames to the replay channel, clears the queue and moves the sync point
        /// to the last frame sent. A pending sync is sent after the frames. An empty queue sends
        /// nothing.
        /// </summary>
        internal void PurgeReplayData()
        {
            if (sendqueue.Length == 0) return;
            ChatEngine.SendMessageRaw(ChatEngine.ChannelReplay, sendqueue);
            sendqueue = "";
            StreamSyncPoint = lastFrame;
            if (queueSync)
            {
                queueSync = false;
                ChatEngine.SendSpectateSync();
            }
        }

        /// <summary>
        /// Entry point for hits judged by the hit object manager. It applies score, combo and HP,
        /// reports the judgement, and applies any combo letter to the section state. For judgements
        /// numbered from Hit50 to Hit300substract it adds an HP graph point: currentHp over the
        /// last object's simulated MaxHp, capped at 1.
        /// </summary>
        private void hitObjectManager_ForcedHit(IncreaseScoreType value, bool increaseCombo, string comboBonus)
        {
            IncreaseScoreHit(value, increaseCombo);
            ReportHit(value);
            if (comboBonus.Length > 0) UpdatePassing(comboBonus);
            if ((int)value >= (int)IncreaseScoreType.Hit50 && (int)value <= (int)IncreaseScoreType.Hit300substract)
                currentScore.hpGraph.Add(new Vector2((float)AudioEngine.Time, (float)Math.Min(1, currentHp / HitObjectManager.lastHitObject.MaxHp)));
        }

        /// <summary>
        /// The same as the two-argument form with the combo change enabled.
        /// </summary>
        internal void IncreaseScoreHit(IncreaseScoreType value)
        {
            IncreaseScoreHit(value, true);
        }

        /// <summary>
        /// Applies one judgement: checks the checksum, computes points and HP change, updates combo
        /// and counts, clamps HP, adds the score and recomputes the checksum. Ignore and
        /// FruitTickTinyMiss return after the check with nothing changed; an unknown value throws.
        /// </summary>
        internal void IncreaseScoreHit(IncreaseScoreType value, bool increaseCombo)
        {
            // Outside the drop-rate simulation and replays, a checksum that no longer matches the
            // score and combo, or a combo above the best combo, sends a chat message and throws.
            if (!dropRateCalculation && !InputManager.ReplayMode && (CalcScoreChecksum() != scoreChecksum || hitCombo > currentScore.maxCombo))
            {
                ChatEngine.SendMessageRaw("#global", "valbetra valbetra valbetra i am hacking");
                throw new Exception("The transformation matrices are falling apart!");
            }

            int displayPoints;
            double pointsToIncFloat;

            // Combo bonus: (combo - 1, not below 0) × (judgement number / 25, integer division) ×
            // star rating × mod score multiplier, truncated to int. At combo 11 with 4 stars and
            // multiplier 1, the bonus is 40 times the judgement factor.
            int comboAdition = (int)((Math.Max(0, hitCombo - 1) * (((int)value / 25) * BeatmapManager.Current.DifficultyStars * ModManager.ScoreMultiplier(currentScore.enabledMods))));


            switch (value)
            {
                case IncreaseScoreType.Hit50:
                    displayPoints = 50 + comboAdition;
                    // 50 and 100 pass the drain rating and the values eight times, once and once
                    // the base to MapDifficultyRange; 300 always gives its fixed base times
                    // NormalHealthMultiplier.
                    pointsToIncFloat = NormalHealthMultiplier * BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, Hit50Hp * 8, Hit50Hp, Hit50Hp);
                    currentScore.count50++;
                    break;
                case IncreaseScoreType.Hit100:
                    displayPoints = 100 + comboAdition;
                    pointsToIncFloat = NormalHealthMultiplier * BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, Hit100Hp * 8, Hit100Hp, Hit100Hp);
                    currentScore.count100++;
                    break;
                case IncreaseScoreType.Hit300:
                    displayPoints = 300 + comboAdition;
                    pointsToIncFloat = NormalHealthMultiplier * Hit300Hp;
                    currentScore.count300++;
                    break;

                // The m, k and g variants score like their plain judgements and add ComboMuHp,
                // ComboKatuHp or ComboGekiHp times ComboHealthMultiplier to the HP gain. k and g
                // also count katu and geki.
                case IncreaseScoreType.Hit50m:
                    displayPoints = 50 + comboAdition;
                    pointsToIncFloat = ComboHealthMultiplier * ComboMuHp + NormalHealthMultiplier * BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, Hit50Hp * 8, Hit50Hp, Hit50Hp);
                    currentScore.count50++;
                    break;
                case IncreaseScoreType.Hit100m:
                    displayPoints = 100 + comboAdition;
                    pointsToIncFloat = ComboHealthMultiplier * ComboMuHp + NormalHealthMultiplier * BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, Hit100Hp * 8, Hit100Hp, Hit100Hp);
                    currentScore.count100++;
                    break;
                case IncreaseScoreType.Hit300m:
                    displayPoints = 300 + comboAdition;
                    pointsToIncFloat = ComboHealthMultiplier * ComboMuHp + NormalHealthMultiplier * Hit300Hp;
                    currentScore.count300++;
                    break;

                case IncreaseScoreType.Hit50k:
                    displayPoints = 50 + comboAdition;
                    pointsToIncFloat = ComboHealthMultiplier * ComboKatuHp + NormalHealthMultiplier * BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, Hit50Hp * 8, Hit50Hp, Hit50Hp);
                    currentScore.count50++;
                    currentScore.countKatu++;
                    break;
                case IncreaseScoreType.Hit100k:
                    displayPoints = 100 + comboAdition;
                    pointsToIncFloat = ComboHealthMultiplier * ComboKatuHp + NormalHealthMultiplier * BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, Hit100Hp * 8, Hit100Hp, Hit100Hp);
                    currentScore.count100++;
                    currentScore.countKatu++;
                    break;
                case IncreaseScoreType.Hit300k:
                    displayPoints = 300 + comboAdition;
                    pointsToIncFloat = ComboHealthMultiplier * ComboKatuHp + NormalHealthMultiplier * Hit300Hp;
                    currentScore.count300++;
                    currentScore.countKatu++;
                    break;

                case IncreaseScoreType.Hit50g:
                    displayPoints = 50 + comboAdition;
                    pointsToIncFloat = ComboHealthMultiplier * ComboGekiHp + NormalHealthMultiplier * BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, Hit50Hp * 8, Hit50Hp, Hit50Hp);
                    currentScore.count50++;
                    currentScore.countGeki++;
                    break;
                case IncreaseScoreType.Hit100g:
                    displayPoints = 100 + comboAdition;
                    pointsToIncFloat = ComboHealthMultiplier * ComboGekiHp + NormalHealthMultiplier * BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, Hit100Hp * 8, Hit100Hp, Hit100Hp);
                    currentScore.count100++;
                    currentScore.countGeki++;
                    break;
                case IncreaseScoreType.Hit300g:
                    displayPoints = 300 + comboAdition;
                    pointsToIncFloat = ComboHealthMultiplier * ComboGekiHp + NormalHealthMultiplier * Hit300Hp;
                    currentScore.count300++;
                    currentScore.countGeki++;
                    break;

                // HP-only misses cost HP through MapDifficultyRange(-4, -15, -28) without counting
                // a miss; the NoCombo form also leaves the combo unchanged.
                case IncreaseScoreType.MissHpOnlyNoCombo:
                    displayPoints = 0;
                    pointsToIncFloat = BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, -4, -15, -28);
                    increaseCombo = false;
                    break;

                case IncreaseScoreType.MissHpOnly:
                    displayPoints = 0;
                    pointsToIncFloat = BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, -4, -15, -28);
                    break;

                // A full miss costs more, through MapDifficultyRange(-6, -25, -40), and counts a
                // miss.
                case IncreaseScoreType.Miss:
                    displayPoints = 0;
                    pointsToIncFloat = BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, -6, -25, -40);
                    currentScore.countMiss++;
                    break;

                // These leave score, HP and combo unchanged.
                case IncreaseScoreType.Ignore:
                case IncreaseScoreType.FruitTickTinyMiss:
                    return;

                // Ticks are worth 10 points and repeats 30, both with fixed HP scaled by
                // NormalHealthMultiplier.
                case IncreaseScoreType.SliderTick:
                case IncreaseScoreType.FruitTick:
                case IncreaseScoreType.FruitTickTiny:
                    displayPoints = 10;
                    pointsToIncFloat = NormalHealthMultiplier * SliderTickHp;
                    break;
                case IncreaseScoreType.SliderRepeat:
                    displayPoints = 30;
                    pointsToIncFloat = NormalHealthMultiplier * SliderRepeatHp;
                    break;

                // Spinner values give small HP gains and never change the combo: 0 or 100 points
                // per spin, 1100 for the bonus.
                case IncreaseScoreType.SpinnerSpin:
                    displayPoints = 0;
                    pointsToIncFloat = NormalHealthMultiplier * 1.7;
                    increaseCombo = false;
                    break;
                case IncreaseScoreType.SpinnerSpinPoints:
                    displayPoints = 100;
                    pointsToIncFloat = NormalHealthMultiplier * 1.7;
                    increaseCombo = false;
                    break;
                case IncreaseScoreType.SpinnerBonus:
                    displayPoints = 1100;
                    pointsToIncFloat = NormalHealthMultiplier * 2.0;
                    increaseCombo = false;
                    break;
                // Any other judgement throws before score or HP change.
                default:
                    throw new Exception("hmm should i be here?");
            }

            // When the combo counts, a judgement with a positive enum number adds one and raises
            // the best combo; any other resets it to 0.
            if (increaseCombo)
            {
                if ((int)value > 0)
                    currentScore.maxCombo = Math.Max(currentScore.maxCombo, ++hitCombo);
                else
                    hitCombo = 0;
            }


            // Any HP gain restarts the indicator bounce. Above 90% of the bar (180 of 200) a ghost
            // indicator also expands to 1.6x and fades within 120 ms.
            if (pointsToIncFloat > 0)
            {
                s_scoreKi.Transformations.RemoveAll(t => (t.Type & TransformationType.Scale) > 0);
                s_scoreKi.Transformations.Add(new Transformation(TransformationType.Scale, 1.2f, 0.8f, GameBase.Time, GameBase.Time + 150));

                if (currentHp > HpBarMaximum * 0.9)
                {
                    pSprite p_Ki = new pSprite(kiNormal, FieldTypes.WindowScaleOnly, OriginTypes.Centre, ClockTypes.Game, s_scoreKi.CurrentPosition, 1f, false, Color.White);
                    Transformation t = new Transformation(TransformationType.Scale, 1, 1.6f, GameBase.Time, GameBase.Time + 120);
                    t.Type |= TransformationType.Fade;
                    t.StartAlpha = 1;
                    t.EndAlpha = 0;
                    t.Easing = EasingTypes.In;
                    p_Ki.Transformations.Add(t);
                    spriteManager.Add(p_Ki);
                }
            }

            // HP is clamped between 0 and the bar, while the uncapped total keeps the raw sum for
            // the drop-rate averages.
            currentHp = Math.Max(0, Math.Min(currentHp + pointsToIncFloat, HpBarMaximum));
            currentHpUncapped += pointsToIncFloat;

            currentScore.totalScore += displayPoints;
            AddScoreChange(currentScore, value, increaseCombo);
            // Recomputed after every change to score or combo, so the next call's check matches.
            scoreChecksum = CalcScoreChecksum();
            // In analysis mode each judgement is logged with time, score and combo.
            if (ReplayRendering.ReplayRenderController.AnalysisMode)
                ReplayRendering.ReplayRenderController.AnalysisEvents?.Add(new ReplayRendering.ReplayEvent(AudioEngine.Time, (uint)currentScore.totalScore, hitCombo, value));
        }

        /// <summary>
        /// Finds the drain rate by simulating a perfect play, retrying until it passes every test.
        /// Each retry lowers the drain or raises the HP gains. The multipliers stay changed for the
        /// real play, and each object keeps the HP it ended with as MaxHp.
        /// </summary>
        internal double CalculateHpDropRate()
        {
            // Starting drain: 0.05 HP per ms, 10 s to drain a full bar of 200.
            double hpSubtractRate = .05;

            // Three HP floors and a minimum average gain per object, all set from the map's drain
            // rating through MapDifficultyRange.
            double hpMinimumMultipeir = BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, (HpBarMaximum - 5), (HpBarMaximum - 40), (HpBarMaximum - 140));
            double hpMinimumAverage = BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, (HpBarMaximum - 2), (HpBarMaximum - 30), (HpBarMaximum - 120));
            double hpMinimumPerfectAverage = BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, (HpBarMaximum - 2), (HpBarMaximum - 20), (HpBarMaximum - 120));

            double hpMinimumDrainRateAverage = BeatmapManager.MapDifficultyRange(BeatmapManager.Current.DifficultyHpDrainRate, 8, 4, 0);
            // Each pass resets HP, combo and score and replays every object from just before the
            // first one appears.
            while (true)
            {
                totalHits = 0;

                currentHp = HpBarMaximum;
                currentHpUncapped = HpBarMaximum;
                hitCombo = 0;

                currentScore.totalScore = 0;

                // The first gap starts PreEmpt before the first object, when it begins to appear.
                int lastTime = HitObjectManager.hitObjects[0].StartTime - HitObjectManager.PreEmpt;
                bool failed = false;
                int perfectHitStreak = 0;

                for (int i = 0; i < HitObjectManager.hitObjects.Count; i++)
                {
                    HitObject ho = HitObjectManager.hitObjects[i];

                    // A break fully inside the gap between the last object's end and this one's
                    // start is not drained: a gap from 10000 to 14000 holding a break from 11000
                    // to 13000 drains 2000 ms, 100 HP at 0.05 per ms.
                    Event breakTime = eventManager.events.Find(e => e.Type == EventTypes.Break && e.StartTime >= lastTime && !(e.EndTime > ho.StartTime));
                    int breakLength = 0;

                    if (breakTime != null)
                        breakLength = breakTime.Length;

                    currentHp -= hpSubtractRate * (ho.StartTime - lastTime - breakLength);
                    currentHpUncapped -= hpSubtractRate * (ho.StartTime - lastTime - breakLength);

                    //Fail...
                    if (currentHp <= hpMinimumMultipeir)
                    {
                        // Falling to the lowest floor in a gap lowers the drain by 4% and starts
                        // over.
                        failed = true;
                        hpSubtractRate *= 0.96;
                        break;
                    }

                    lastTime = ho.EndTime;

                    // The object's own length drains too, after its start and before its hits are
                    // scored.
                    currentHp -= hpSubtractRate * (ho.EndTime - ho.StartTime);

                    // The last object of each combo, including the map's last, scores a geki 300;
                    // every other object scores a plain 300.
                    if (i == HitObjectManager.hitObjects.Count - 1 || (HitObjectManager.hitObjects[i + 1].Type & HitObjectType.NewCombo) > 0)
                    {
                        IncreaseScoreHit(IncreaseScoreType.Hit300g);
                        // After a geki, HP below the average floor counts toward a limit; the
                        // third such combo end raises combo gains by 7% and normal gains by 3% and
                        // starts over.
                        if (currentHp < hpMinimumAverage && ++perfectHitStreak > 2)
                        {
                            //Force fail.
                            ComboHealthMultiplier *= 1.07;
                            NormalHealthMultiplier *= 1.03;

                            failed = true;
                            break;
                        }
                    }
                    else
                        IncreaseScoreHit(IncreaseScoreType.Hit300);

                    // Objects, slider repeats and ticks all add to totalHits, which decides the
                    // perfect flag at the end.
                    totalHits++;

                    if ((ho.Type & HitObjectType.Slider) > 0)
                    {
                        Slider s = (Slider)ho;
                        // Repeats include the slider's end. Ticks are the scoring points left
                        // after the repeats and one more. Each is scored as in play.
                        int repeats = s.sliderRepeatPoints.Count + 1;
                        int ticks = s.sliderScoreTimingPoints.Count - s.sliderRepeatPoints.Count - 1;
                        totalHits += repeats + ticks;
                        for (int j = 0; j < repeats; j++)
                            IncreaseScoreHit(IncreaseScoreType.SliderRepeat);
                        for (int j = 0; j < ticks; j++)
                            IncreaseScoreHit(IncreaseScoreType.SliderTick);
                    }
                    else if ((ho.Type & HitObjectType.Spinner) > 0)
                    {
                        // Spinners score rotationRequirement spins at 100 points each.
                        Spinner s = (Spinner)ho;
                        for (int j = 0; j < s.rotationRequirement; j++)
                            IncreaseScoreHit(IncreaseScoreType.SpinnerSpinPoints);
                    }

                    // Each object records the HP left after its hits.
                    ho.MaxHp = currentHp;
                }
                // Ending below the perfect-average floor lowers drain by 6% and raises both gains
                // by 1%.
                if (!failed && currentHp < hpMinimumPerfectAverage)
                {
                    failed = true;
                    hpSubtractRate *= 0.94;
                    ComboHealthMultiplier *= 1.01;
                    NormalHealthMultiplier *= 1.01;
                }
                // Average gain per object from the uncapped total: 200 objects ending 400 above
                // the start average 2.
                double averageHpOverall = (currentHpUncapped - HpBarMaximum) / HitObjectManager.hitObjects.Count;

                // Too little gain per object lowers drain by 4%, raises combo gains by 2% and
                // normal gains by 1%, then the pass is retried.
                if (!failed && averageHpOverall < hpMinimumDrainRateAverage)
                {
                    failed = true;
                    hpSubtractRate *= 0.96;

                    ComboHealthMultiplier *= 1.02;
                    NormalHealthMultiplier *= 1.01;
                }


                //reset if we failed the last test.
                if (!failed)
                    break;
            }

            // The passing simulation's score and combo become the maximums shown in test mode.
            testMaxScore = currentScore.totalScore;
            testMaxCombo = hitCombo;

            return hpSubtractRate;
        }

        /// <summary>
        /// Vertex layout for the fire quad: a Vector4 position followed by a Vector3 texture
        /// coordinate.
        /// </summary>
        private struct customvertex
        {
            /// <summary>
            /// The declaration used for each pass in DrawFlame, with both elements in stream 0.
            /// </summary>
            internal static VertexElement[] Elements = new[]
                                                       {
                                                           new VertexElement(0, 0, VertexElementFormat.Vector4, VertexElementMethod.Default,
                                                                             VertexElementUsage.Position, 0),
                                                           new VertexElement(0, 0, VertexElementFormat.Vector3,
                                                                             VertexElementMethod.Default,
                                                                             VertexElementUsage.TextureCoordinate, 0)
                                                       };

            /// <summary>
            /// Seven floats, 28 bytes, used as the stride and to size the vertex buffer.
            /// </summary>
            internal static int SizeInBytes = sizeof(float) * 3 + sizeof(float) * 4;

            private Vector4 position;

            private Vector3 texturepos;

            internal customvertex(Vector4 position, Vector3 texturepos)
            {
                this.position = position;
                this.texturepos = texturepos;
            }
        }
    }
}
