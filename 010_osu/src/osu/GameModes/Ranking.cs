/*
 * Shows the results screen after a play or a replay. Initialize builds every sprite with fade,
 * scale and move transformations timed from `startTime`. Update then rolls the score digits, draws
 * more of the health graph each frame, and tints the rating stars. Key presses and clicks all go
 * through `Progress`, which moves through fixed steps: cut the intro animations short, ask for a
 * name on a new local high score, ask for a beatmap rating if the server allowed it, then leave
 * for song selection. The flags `recording`, `recorded`, `gettingRating`, `rated` and
 * `acceptRating` keep that step between calls. Dispose unhooks the input handlers and removes the
 * sprites placed on the shared `GameBase.spriteManager`.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Input;
using osu.Helpers;
using osu.Online;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Scoring;
using osu.GameModes.Play.Components;
using Microsoft.Xna.Framework;
using osu.Graphics.Notifications;
using osu.GameModes.Play;
using osu.Graphics.Renderers;
using osu.Graphics.Primitives;
using osu.Graphics.Skinning;
using osu.Input.Handlers;
using osu.Online.Social;
using osu_common;

namespace osu.GameModes.Ranking
{
    /// <summary>
    /// Game component for the results screen. Initialize must run before Update or Draw, because it
    /// creates `graphLine`, `drawList`, `Randomizer`, the score sprites and `startTime`.
    /// </summary>
    class Ranking : DrawableGameComponent
    {
        /// <summary>
        /// Textures named in `content.Load` calls come from the embedded resource set through this
        /// content manager; textures from `SkinManager.Load` are loaded by the skin system instead.
        /// </summary>
        internal Ranking(Game game)
            : base(game)
        {
            content = new ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
        }

        /// <summary>
        /// Unloaded in Dispose, which frees every texture loaded through it on this screen.
        /// </summary>
        private readonly ContentManager content;
        /// <summary>
        /// Set by checkRatingAvailable only when the server replies exactly "ok". `Progress` shows
        /// the rating popup only while this is true.
        /// </summary>
        private bool acceptRating;
        private pSprite b_back;
        private pSprite b_rating;
        private pSprite b_replay;
        private pSprite b_retry;
        /// <summary>
        /// Set the first time `Progress` cuts the intro short, so that shortcut is taken at most
        /// once.
        /// </summary>
        private bool forceDisplay;
        /// <summary>
        /// True while the rating popup is open. Update tints the stars only while it is set.
        /// </summary>
        private bool gettingRating;
        /// <summary>
        /// Total length of all segments in `graphLine`, summed from each segment's `rho`. Update
        /// reveals this length a little at a time over 4000 ms.
        /// </summary>
        private double graphLength;
        private List<Line> graphLine;
        /// <summary>
        /// Return value of `ScoreManager.NewScore(score, true)`. A value of -1 or less means the
        /// score got no place; otherwise the popup shows it as "#n".
        /// </summary>
        private int highScorePosition;
        private bool isHighScore;
        /// <summary>
        /// True while an online replay download is pending. The click handlers ignore input until
        /// score_GotReplayData clears it.
        /// </summary>
        private bool LoadingReplay;
        private Random Randomizer;
        private bool rated;
        /// <summary>
        /// `recording` is true while the name-entry popup is open; `recorded` becomes true once
        /// CloseRecord has written the score. Together they make the popup appear at most once.
        /// </summary>
        private bool recorded;
        private bool recording;
        /// <summary>
        /// Text sprite that shows the name being typed. Its `Text` is edited by
        /// GameBase_OnKeyPressed and read by WriteScore and GameBase_OnClick.
        /// </summary>
        private pSprite recordingEntry;
        /// <summary>
        /// Start time of the popup animations. PopupRecord and PopupRating share it; each
        /// overwrites it when it opens.
        /// </summary>
        private int recordingStartTime;
        /// <summary>
        /// Copy of `InputManager.ReplayMode` taken in Initialize before that global is reset, so
        /// the rest of this screen still knows it came from a replay.
        /// </summary>
        private bool ReplayMode;
        /// <summary>
        /// Two sprites with the same text: a black one and a white one offset by 2 px with a lower
        /// depth value. Update gives both the same rolling digits.
        /// </summary>
        private pSprite s_score1;
        private pSprite s_score2;
        /// <summary>
        /// Full-window white sprite placed on the shared `GameBase.spriteManager`, not on this
        /// screen's manager. It fades out after the intro; Progress and Dispose remove it by
        /// reference.
        /// </summary>
        private pSprite s_white;
        private Score score;
        private SpriteManager spriteManager;
        /// <summary>
        /// Base time for every transformation on this screen. Set 300 ms after Initialize; Progress
        /// may move it into the past to skip the animations.
        /// </summary>
        private int startTime;
        /// <summary>
        /// Total score padded to at least eight digits, e.g. 123456 becomes "00123456". Update
        /// uncovers it digit by digit.
        /// </summary>
        private string stringTotalScore;
        /// <summary>
        /// Stays true until one frame has drawn the whole graph. This lets the graph keep updating
        /// after the 4000 ms window if it has not yet been drawn completely.
        /// </summary>
        private bool drawingGraph = true;
        /// <summary>
        /// The ten star buttons, filled by PopupRating. The entries are null until that runs, so
        /// Update reads them only while `gettingRating` is set.
        /// </summary>
        private pSprite[] star = new pSprite[10];

        /// <summary>
        /// Saves the score once the name entry closes. A non-empty typed name replaces
        /// `playerName`; an empty entry keeps the name set in Initialize. Initialize calls the same
        /// `ScoreManager.NewScore` with `true` to learn the position; this call passes `false`.
        /// </summary>
        private void WriteScore()
        {
            if (recordingEntry.Text.Length > 0) score.playerName = recordingEntry.Text;
            ScoreManager.NewScore(score, false);
        }

        /// <summary>
        /// Keyboard handler subscribed in Initialize. Escape leaves for song selection in every
        /// state. Other keys either edit the name entry or step `Progress`. It always returns
        /// false.
        /// </summary>
        bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (k == Keys.Escape)
                GameBase.Instance.ChangeMode(GameStates.SelectPlay);
            // Shows the current game time and `startTime` in a notification, so the timing of the
            // intro can be checked.
            if (k == Keys.A)
                NotificationManager.ShowMessage("GameTime:" + GameBase.Time + " StartTime:" + startTime);

            // While the name popup is open, keys edit `recordingEntry` instead of stepping the
            // screen.
            if (recording)
            {
                // Backspace removes the last character and does nothing on an empty entry; Enter
                // saves through CloseRecord.
                if (k == Keys.Back && recordingEntry.Text.Length > 0)
                    recordingEntry.Text = recordingEntry.Text.Remove(recordingEntry.Text.Length - 1);
                else if (k == Keys.Enter)
                    CloseRecord();
                else
                {
                    // Only keys whose enum name is a single character are typed. Letters pass;
                    // names such as "Space", "OemComma" or "D1" are longer and are dropped. For
                    // example, Keys.D1 is ignored, so digits cannot be entered.
                    if (k.ToString().Length > 1) return false;
                    // The `Keys` name is an upper-case letter, so it is kept as it is when either
                    // Shift is held and lower-cased otherwise.
                    if (osu.Input.InputManager.keyboard.IsKeyDown(Keys.RightShift) ||
                        osu.Input.InputManager.keyboard.IsKeyDown(Keys.LeftShift))
                        recordingEntry.Text += k.ToString();
                    else
                        recordingEntry.Text += k.ToString().ToLower();
                }
            }
            else
            {
                // Space and Enter pass `allowExit` false. They can skip the intro and open or
                // close the popups, but they never leave the screen; only Escape leaves from the
                // keyboard.
                if ((k == Keys.Space || k == Keys.Enter))
                    Progress(false);
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            // Both events are static hubs. Without unsubscribing, this disposed screen would keep
            // handling input.
            KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
            MouseManager.OnClick -= GameBase_OnClick;

            content.Unload();

            // `s_white` and the "perfect" sprite tagged "ranking" live on the shared sprite
            // manager, which outlives this screen, so they are removed from it here.
            if (GameBase.spriteManager != null)
            {
                if (GameBase.spriteManager.SpriteList.Contains(s_white))
                    GameBase.spriteManager.Remove(s_white);
                GameBase.spriteManager.RemoveTagged("ranking");
                spriteManager.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Called every frame. The score text, the visible part of the graph and the star tints are
        /// all derived from `elapsed`, so moving `startTime` in Progress jumps every one of them
        /// forward at once.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Negative for the first 300 ms after Initialize, because `startTime` lies in the
            // future.
            int elapsed = GameBase.Time - startTime;

            // One more leading digit settles every 500 ms. Integer division truncates, so negative
            // `elapsed` gives 0. For example, elapsed 1250 gives tens 2: the first two digits are
            // real and the other six are random. From 4000 ms on, all eight are real.
            int tens = elapsed / 500;

            string current = "";
            // Builds an eight-character string. Positions not yet settled get one random digit
            // from `Randomizer.Next`; settled positions copy the real digit from
            // `stringTotalScore`.
            for (int index = 0; index < 8; index++)
            {
                if (index >= tens)
                    current += Randomizer.Next(0, 9).ToString()[0];
                else
                    current += stringTotalScore[index];
            }

            s_score1.Text = current;
            s_score2.Text = current;

            if (graphLine.Count > 0)
            {
                // The graph is rebuilt during the 4000 ms reveal and after it for as long as
                // `drawingGraph` is still set.
                if (elapsed <= 4000 || drawingGraph)
                {
                    drawList.Clear();
                    // Fraction of the total length to show, clamped to 0..1. Example: graphLength
                    // 300 and elapsed 2000 give length 150; a negative elapsed gives 0.
                    double length = graphLength * Math.Max(0f, Math.Min(1f, elapsed / 4000f));

                    int index = 0;
                    // Walks the segments in order. Each segment shorter than the remaining length
                    // is copied whole and its length subtracted; the first one that does not fit
                    // is cut to the remaining length along its own direction, and the walk stops.
                    // With segments of 100, 100 and 100 and length 150, this draws segment 0 whole
                    // and the first 50 of segment 1.
                    do
                    {
                        if (graphLine[index].rho < length)
                        {
                            //slice it out, case 1

                            drawList.Add(graphLine[index]);
                            length -= graphLine[index++].rho;
                        }
                        else
                        {
                            //take a section, case 2
                            drawList.Add(new Line(graphLine[index].p1, graphLine[index].p1 + Vector2.Normalize(graphLine[index].p2 - graphLine[index].p1) * (float)length, 0, graphLine[index].color));
                            break;
                        }
                    }
                    while (index != graphLine.Count);

                    // The walk reached the end of `graphLine`, so the whole graph is in `drawList`
                    // and later frames keep that list as it is.
                    if (index == graphLine.Count)
                        drawingGraph = false;
                }
            }

            // The name popup opens by itself 4 s after the start for a new local high score in
            // normal play. The `recording` and `recorded` checks keep it from opening twice.
            if (elapsed > 4000 && !recording && !recorded && isHighScore && !ReplayMode)
                PopupRecord();

            // Update gives the stars hover feedback each frame: every star up to the hovered one
            // turns white and the rest black. If star index 3 is hovered, stars 0 to 3 are white.
            // With none hovered, `newRating` stays -1 and all stars fade to black.
            if (gettingRating)
            {
                //draw stars properly.
                int newRating = -1;
                for (int s = 0; s < 10; s++)
                    if (star[s].Hovering)
                        newRating = s;

                for (int s = 0; s < 10; s++)
                    star[s].FadeColour(s <= newRating ? Color.White : Color.Black, 100);
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Segments drawn each frame: the currently visible part of the health graph, rebuilt by
        /// Update.
        /// </summary>
        List<Line> drawList;

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            spriteManager.Draw();
            // The graph lines are drawn after this screen's sprites, in the colours set on each
            // `Line`.
            GameBase.lineManager.Draw(drawList, 2f, Color.Green, 0f, "Standard", true);
        }

        /// <summary>
        /// Picks the score to show, prepares the screen and builds every sprite. Intro times are
        /// offsets from `startTime`: judgement icons start at +1000 ms and the counts at +1300 ms,
        /// each next one 400 ms later. The grade, the perfect banner, the white flash and the end
        /// of the graph reveal all follow from those sums.
        /// </summary>
        public override void Initialize()
        {
            ReplayMode = InputManager.ReplayMode;

            if (ReplayMode)
            {
                // When watching a stream, the score comes from the player's current score and
                // takes `ChatEngine.watchTarget` as its player name; a stored replay brings its
                // own score object.
                if (InputManager.ReplayStreaming)
                {
                    score = Player.currentScore;
                    score.playerName = ChatEngine.watchTarget;
                }
                else
                    score = InputManager.ReplayScore;
            }
            else
            {
                score = Player.currentScore;
                score.playerName = ConfigManager.sUsername;

                // With a username set, the server is asked whether it accepts a rating for this
                // beatmap checksum. The reply comes back later in checkRatingAvailable, so
                // `acceptRating` may still be false during the first frames.
                if (ConfigManager.sUsername.Length > 0)
                {
                    string checkRequest = "https://ratings.example/rating/ingame-rate.php?u=" + HttpUtility.UrlEncode(ConfigManager.sUsername) + "&p=" + HttpUtility.UrlEncode(ConfigManager.sPassword) + "&c=" + BeatmapManager.Current.BeatmapChecksum;
                    StringNetRequest snr = new StringNetRequest(checkRequest);
                    snr.onFinish += checkRatingAvailable;
                    osu.Online.NetManager.AddRequest(snr);
                }
            }

            // Clears the replay globals so the next Play is a normal play. LoadReplay sets them
            // again when the user picks Replay.
            InputManager.ReplayMode = false;
            InputManager.ReplayStreaming = false;
            InputManager.ReplayStreamingStart = 0;

            Randomizer = new Random();

            // Every transformation below is timed from this, so the intro starts 300 ms after the
            // screen loads.
            startTime = GameBase.Time + 300;

            // Both handlers are removed in Dispose; each subscription here needs that matching
            // removal.
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;
            MouseManager.OnClick += GameBase_OnClick;

            spriteManager = new SpriteManager();

            pSprite bg = new pSprite(SkinManager.Load("playfield"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0f, true, new Color(146, 148, 214));
            spriteManager.Add(bg);

            pSprite pr = new pSprite(content.Load<Texture2D>("ranking-title"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(360, 00), 0.8f, true, Color.White);
            spriteManager.Add(pr);

            pr = new pSprite(SkinManager.Load("ranking-graph"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(80, 360), 0.8f, true, Color.White);
            spriteManager.Add(pr);

            pr = new pSprite(SkinManager.Load("ranking-panel"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 46), 0.2f, true, Color.White);
            spriteManager.Add(pr);


            // Returns the local leaderboard position, which decides `isHighScore` and the number
            // shown in PopupRecord.
            highScorePosition = ScoreManager.NewScore(score, true);
            // Scores played with Relax never count as a high score here, so they never get the
            // name popup.
            isHighScore = highScorePosition > -1 && !ModManager.CheckActive(score.enabledMods, Mods.Relax);

            // Zero-padded to eight digits so Update can index characters 0 to 7.
            stringTotalScore = String.Format("{0:00000000}", score.totalScore);

            s_score1 = new pSprite(GameBase.HitCircleFont, "", FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(50, 64), 0.8f, true, Color.Black);
            s_score1.CurrentScale = 1.6f;
            spriteManager.Add(s_score1);
            s_score2 = new pSprite(GameBase.HitCircleFont, "", FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(52, 66), 0.7f, true, Color.White);
            s_score2.CurrentScale = 1.6f;
            spriteManager.Add(s_score2);

            // Layout: judgement icons at x=40 (left column) and x=240 (right column), their counts
            // at x=80 and x=280, rows 60 px apart from y=160, with the count text raised 25 px.
            // Each icon fades in 400 ms after the previous one; each count slides in 40 px from
            // the left.
            int offsetleft = 80;
            int spacer = 40;

            int headerNum = 280;
            int headerLeft = 240;
            int startHeight = 160;
            int nextRow = 60;
            int countPaste = -25;

            int fadeIncrement = 400;
            int foldInTime = 1000;
            int countTime = 1300;
            Vector2 foldDiff = new Vector2(40, 0);
            int foldTime = 400;

            pr = new pSprite(SkinManager.Load(@"hit300"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                 new Vector2(spacer, startHeight), 0.9f, true, Color.TransparentWhite);
            // Icon animation: shrinks from scale 1 to 0.5 while fading in, over `foldTime` (400
            // ms) starting at `startTime + foldInTime`.
            pr.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            spriteManager.Add(pr);
            foldInTime += fadeIncrement;

            pr = new pSprite(GameBase.HitCircleFont, String.Format("{0}x", score.count300), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(offsetleft, startHeight + countPaste), 0.8f, true, Color.TransparentWhite);
            pr.CurrentScale = 1.4f;
            // Moves the count from 40 px left of its place to its place, fading in at the same
            // time, so the numbers slide in on a timeline separate from the icons.
            pr.Transformations.Add(new Transformation(pr.CurrentPosition - foldDiff, pr.CurrentPosition, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            spriteManager.Add(pr);
            countTime += foldTime;

            pr = new pSprite(SkinManager.Load(@"hit100"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                 new Vector2(spacer, startHeight + nextRow), 0.9f, true, Color.TransparentWhite);
            pr.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            spriteManager.Add(pr);
            foldInTime += fadeIncrement;

            pr = new pSprite(GameBase.HitCircleFont, String.Format("{0}x", score.count100), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(offsetleft, startHeight + nextRow + countPaste), 0.8f, true, Color.TransparentWhite);
            pr.CurrentScale = 1.4f;
            pr.Transformations.Add(new Transformation(pr.CurrentPosition - foldDiff, pr.CurrentPosition, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            spriteManager.Add(pr);
            countTime += foldTime;

            pr = new pSprite(SkinManager.Load(@"hit50"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                 new Vector2(spacer, startHeight + nextRow * 2), 0.9f, true, Color.TransparentWhite);
            pr.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            spriteManager.Add(pr);
            foldInTime += fadeIncrement;

            pr = new pSprite(GameBase.HitCircleFont, String.Format("{0}x", score.count50), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(offsetleft, startHeight + nextRow * 2 + countPaste), 0.8f, true, Color.TransparentWhite);
            pr.CurrentScale = 1.4f;
            pr.Transformations.Add(new Transformation(pr.CurrentPosition - foldDiff, pr.CurrentPosition, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            spriteManager.Add(pr);
            countTime += foldTime;

            // The right column repeats the same pattern with the geki, katu and miss counts.
            pr = new pSprite(SkinManager.Load(@"hit300g"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                    new Vector2(headerLeft, startHeight), 0.9f, true, Color.TransparentWhite);
            pr.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            spriteManager.Add(pr);
            foldInTime += fadeIncrement;

            pr = new pSprite(GameBase.HitCircleFont, String.Format("{0}x", score.countGeki), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(headerNum, startHeight + countPaste), 0.8f, true, Color.TransparentWhite);
            pr.CurrentScale = 1.4f;
            pr.Transformations.Add(new Transformation(pr.CurrentPosition - foldDiff, pr.CurrentPosition, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            spriteManager.Add(pr);
            countTime += foldTime;

            pr = new pSprite(SkinManager.Load(@"hit100k"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                    new Vector2(headerLeft, startHeight + nextRow), 0.9f, true, Color.TransparentWhite);
            pr.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            spriteManager.Add(pr);
            foldInTime += fadeIncrement;

            pr = new pSprite(GameBase.HitCircleFont, String.Format("{0}x", score.countKatu), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(headerNum, startHeight + nextRow + countPaste), 0.8f, true, Color.TransparentWhite);
            pr.CurrentScale = 1.4f;
            pr.Transformations.Add(new Transformation(pr.CurrentPosition - foldDiff, pr.CurrentPosition, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            spriteManager.Add(pr);
            countTime += foldTime;

            pr = new pSprite(SkinManager.Load(@"hit0"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                    new Vector2(headerLeft, startHeight + nextRow * 2), 0.9f, true, Color.TransparentWhite);
            pr.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            spriteManager.Add(pr);
            foldInTime += fadeIncrement;

            pr = new pSprite(GameBase.HitCircleFont, String.Format("{0}x", score.countMiss), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(headerNum, startHeight + nextRow * 2 + countPaste), 0.8f, true, Color.TransparentWhite);
            pr.CurrentScale = 1.4f;
            pr.Transformations.Add(new Transformation(pr.CurrentPosition - foldDiff, pr.CurrentPosition, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            spriteManager.Add(pr);
            countTime += foldTime;

            // The footer row holds max combo and accuracy. By this point `foldInTime` has reached
            // 3400 and `countTime` 3700 from the six judgement rows above.
            int footerTop = 320;
            pr = new pSprite(content.Load<Texture2D>("ranking-maxcombo"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(spacer - 35, footerTop - 8), 0.8f, true, Color.TransparentWhite);
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            spriteManager.Add(pr);
            foldInTime += fadeIncrement;

            pr = new pSprite(GameBase.HitCircleFont, String.Format("{0}x", score.maxCombo), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(offsetleft - 50, footerTop + 8), 0.8f, true, Color.TransparentWhite);
            pr.CurrentScale = 1.4f;
            pr.Transformations.Add(new Transformation(pr.CurrentPosition - foldDiff, pr.CurrentPosition, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            spriteManager.Add(pr);
            countTime += foldTime;

            pr = new pSprite(content.Load<Texture2D>("ranking-accuracy"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(headerLeft - 48, footerTop - 8), 0.8f, true, Color.TransparentWhite);
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + foldTime) { Easing = EasingTypes.Out });
            spriteManager.Add(pr);
            foldInTime += fadeIncrement;

            // Accuracy is stored as a fraction; 0.9734 shows as "97.34%".
            pr = new pSprite(GameBase.HitCircleFont, String.Format("{0:0.00}%", score.accuracy * 100), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(headerNum - 64, footerTop + 8), 0.8f, true, Color.TransparentWhite);
            pr.CurrentScale = 1.4f;
            pr.Transformations.Add(new Transformation(pr.CurrentPosition - foldDiff, pr.CurrentPosition, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + countTime, startTime + countTime + foldTime) { Easing = EasingTypes.In });
            spriteManager.Add(pr);

            // At this point `foldInTime` is 4200, so the grade grows from scale 2 to 1 and fades
            // in between `startTime` +4200 and +5200 ms.
            string imageName;
            // X and XH have no texture of their own: they reuse the S or SH texture twice, 40 px
            // apart, to show a double letter.
            if (score.ranking == osu.GameplayElements.Scoring.Rankings.X || score.ranking == osu.GameplayElements.Scoring.Rankings.XH)
            {
                imageName = @"ranking-" + (score.ranking == osu.GameplayElements.Scoring.Rankings.X ? @"S" : @"SH");

                pr = new pSprite(content.Load<Texture2D>(imageName), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                     new Vector2(490, 170), 0.9f, true, Color.TransparentWhite);
                pr.Transformations.Add(new Transformation(TransformationType.Scale, 2, 1, startTime + foldInTime, startTime + foldInTime + 1000) { Easing = EasingTypes.Out });
                pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + 1000) { Easing = EasingTypes.Out });
                spriteManager.Add(pr);

                pr = new pSprite(content.Load<Texture2D>(imageName), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                        new Vector2(530, 170), 0.91f, true, Color.TransparentWhite);
                pr.Transformations.Add(new Transformation(TransformationType.Scale, 2, 1, startTime + foldInTime, startTime + foldInTime + 1000) { Easing = EasingTypes.Out });
                pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + 1000) { Easing = EasingTypes.Out });
                spriteManager.Add(pr);
            }
            else
            {
                // Other grades load a texture named after the enum value, e.g. Rankings.A loads
                // "ranking-A".
                pr = new pSprite(content.Load<Texture2D>(@"ranking-" + score.ranking), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                        new Vector2(530, 170), 0.9f, true, Color.TransparentWhite);
                pr.Transformations.Add(new Transformation(TransformationType.Scale, 2, 1, startTime + foldInTime, startTime + foldInTime + 1000) { Easing = EasingTypes.Out });
                pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + 1000) { Easing = EasingTypes.Out });
                spriteManager.Add(pr);
            }

            if (score.perfect)
            {
                // The perfect banner carries the "ranking" tag and sits on the shared sprite
                // manager. Progress finds it by tag to skip its animation, and Dispose removes it
                // by tag.
                pr = new pSprite(content.Load<Texture2D>("ranking-perfect"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                           new Vector2(200, 430), 0.9f, true, Color.TransparentWhite, "ranking");
                pr.Transformations.Add(new Transformation(TransformationType.Scale, 1.1f, 1, startTime + foldInTime, startTime + foldInTime + 600) { Easing = EasingTypes.Out });
                pr.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + foldInTime, startTime + foldInTime + 600) { Easing = EasingTypes.Out });
                GameBase.spriteManager.Add(pr);
            }


            // Window-sized white overlay with a depth of 1. It fades from opaque to clear between
            // `startTime` +5200 and +6600 ms, after the grade has landed.
            s_white = new pSprite(GameBase.WhitePixel, FieldTypes.WindowNone, OriginTypes.TopLeft, ClockTypes.Game,
                                    Vector2.Zero, 1f, false, Color.TransparentWhite);
            s_white.UseVectorScale = true;
            // A one-pixel texture stretched to the window size with `VectorScale`.
            s_white.VectorScale = new Vector2(GameBase.WindowWidth, GameBase.WindowHeight);
            s_white.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, startTime + foldInTime + 1000, startTime + foldInTime + 2400));
            GameBase.spriteManager.Add(s_white);




            // Header bar behind the beatmap title, creator and player line, drawn black at twice
            // its size.
            pr = new pSprite(SkinManager.Load(@"menu-button-background"), FieldTypes.Window, OriginTypes.CentreLeft, ClockTypes.Game,
                                     new Vector2(-150, -1), 0.4f, true, Color.Black);
            pr.CurrentScale = 2f;
            spriteManager.Add(pr);

            pText titleText = new pText(BeatmapManager.Current.DisplayTitle, 22f, new Vector2(4, 1), Vector2.Zero, 0.79F, true, Color.White, false);
            spriteManager.Add(titleText);

            pr = new pSprite(GameBase.NormalFont, "Beatmap by " + BeatmapManager.Current.Creator, FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(10, 22), 0.79f, true, Color.White);
            pr.CurrentScale = 1.0f;
            spriteManager.Add(pr);

            // Shows the player name chosen earlier in Initialize and the play date.
            pr = new pSprite(GameBase.NormalFont, "Played by " + score.playerName + " on " + score.date.ToString("yy/MM/dd hh:mm:ss", GameBase.nfi), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                                 new Vector2(10, 35), 0.79f, true, Color.White);
            pr.CurrentScale = 1.0f;
            spriteManager.Add(pr);


            // Retry is not created in replay mode, so `b_retry` stays null there; GameBase_OnClick
            // checks for that.
            if (!ReplayMode)
            {
                // The three buttons are pale yellow at alpha 178; on hover, `HoverEffect` fades
                // them from 0.7 to 1 over 200 ms.
                b_retry = new pSprite(SkinManager.Load(@"ranking-retry"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                         new Vector2(520, 320), 0.94f, true, new Color(Color.LightGoldenrodYellow.R, Color.LightGoldenrodYellow.G, Color.LightGoldenrodYellow.B, 178));
                b_retry.OnClick += retry_OnClick;
                b_retry.IsClickable = true;
                b_retry.HoverEffect = new Transformation(TransformationType.Fade, 0.7f, 1, 0, 200);
                spriteManager.Add(b_retry);
            }

            b_replay = new pSprite(SkinManager.Load(@"ranking-replay"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                     new Vector2(520, 380), 0.94f, true, new Color(Color.LightGoldenrodYellow.R, Color.LightGoldenrodYellow.G, Color.LightGoldenrodYellow.B, 178));
            b_replay.OnClick += replay_OnClick;
            b_replay.IsClickable = true;
            b_replay.HoverEffect = new Transformation(TransformationType.Fade, 0.7f, 1, 0, 200);
            spriteManager.Add(b_replay);

            b_back = new pSprite(SkinManager.Load(@"ranking-back"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                     new Vector2(520, 440), 0.94f, true, new Color(Color.LightGoldenrodYellow.R, Color.LightGoldenrodYellow.G, Color.LightGoldenrodYellow.B, 178));
            b_back.OnClick += return_OnClick;
            b_back.IsClickable = true;
            b_back.HoverEffect = new Transformation(TransformationType.Fade, 0.7f, 1, 0, 200);
            spriteManager.Add(b_back);

            // One icon for each active mod, placed on a fixed grid to the right of the grade.
            if (ModManager.CheckActive(score.enabledMods, Mods.Relax))
            {
                pr = new pSprite(content.Load<Texture2D>(@"selection-mod-relax"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                         new Vector2(560, 190), 0.94f, true, Color.White);
                spriteManager.Add(pr);
            }
            if (ModManager.CheckActive(score.enabledMods, Mods.NoFail))
            {
                pr = new pSprite(content.Load<Texture2D>(@"selection-mod-nofail"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                         new Vector2(450, 260), 0.94f, true, Color.White);
                spriteManager.Add(pr);
            }
            if (ModManager.CheckActive(score.enabledMods, Mods.Easy))
            {
                pr = new pSprite(content.Load<Texture2D>(@"selection-mod-easy"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                         new Vector2(520, 260), 0.94f, true, Color.White);
                spriteManager.Add(pr);
            }
            if (ModManager.CheckActive(score.enabledMods, Mods.Hidden))
            {
                pr = new pSprite(content.Load<Texture2D>(@"selection-mod-hidden"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                         new Vector2(590, 260), 0.94f, true, Color.White);
                spriteManager.Add(pr);
            }
            if (ModManager.CheckActive(score.enabledMods, Mods.HardRock))
            {
                pr = new pSprite(content.Load<Texture2D>(@"selection-mod-hardrock"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                         new Vector2(450, 190), 0.94f, true, Color.White);
                spriteManager.Add(pr);
            }
            if (ModManager.CheckActive(score.enabledMods, Mods.DoubleTime))
            {
                pr = new pSprite(content.Load<Texture2D>(@"selection-mod-doubletime"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                         new Vector2(520, 190), 0.94f, true, Color.White);
                spriteManager.Add(pr);
            }

            // Converts the health samples into screen segments. X is time mapped onto a 186 px
            // wide band starting at x=94. Y is health, inverted into an 86 px tall band starting
            // at y=373. Both are scaled by `WindowRatio`. With one sample or none, no segment is
            // made and `graphLine` stays empty.
            graphLine = new List<Line>();
            if (score.hpGraph != null && score.hpGraph.Count > 0)
            {
                float minTime = score.hpGraph[0].X;
                float maxTime = score.hpGraph[score.hpGraph.Count - 1].X;
                // Example: minTime 0 and maxTime 1000 give xScaling 0.186, so a sample at 500
                // lands at 500 × 0.186 + 94 = 187 before the window ratio.
                float xScaling = 186f / (maxTime - minTime);
                const int heightLine = 86;
                const int leftStartPos = 94;
                const int startHeightLine = 373;
                Vector2[] converted = score.hpGraph.ToArray();
                for (int i = 0; i < converted.Length; i++)
                {
                    converted[i].X = GameBase.WindowRatio * ((converted[i].X - minTime) * xScaling + leftStartPos);
                    // The colour is read from the raw health value before Y is replaced with a
                    // screen position. A segment is yellow-green when its end sample is above 0.5
                    // and red otherwise; health 0.75 maps to y = 0.25 × 86 + 373 = 394.5.
                    bool curFail = (converted[i].Y > 0.5);
                    converted[i].Y = GameBase.WindowRatio * ((1 - converted[i].Y) * heightLine + startHeightLine);
                    if (i > 0)
                    {
                        Line l = new Line(converted[i - 1], converted[i], 1f, curFail ? Color.YellowGreen : Color.Red);
                        graphLine.Add(l);
                        // `graphLength` collects every segment's length, and Update later reveals
                        // that length over time.
                        graphLength += l.rho;
                    }
                }
            }
            Console.WriteLine("graph length is " + graphLength);

            drawList = new List<Line>();

            base.Initialize();
            // Tells the game that the screen has finished loading.
            GameBase.LoadComplete();

            // A replay skips the intro straight away. `elapsed` is -300 here, which is below 3000,
            // so Progress takes its fast-forward branch and nothing else.
            if (ReplayMode) Progress(false);
        }

        /// <summary>
        /// Callback for the rating check sent in Initialize. A failed request leaves `acceptRating`
        /// false. Any reply other than exactly "ok" also leaves it false.
        /// </summary>
        private void checkRatingAvailable(string _result, Exception e)
        {
            if (e != null)
                return;

            acceptRating = _result == "ok";
        }

        /// <summary>
        /// While a new high score has not been saved yet, the replay button does nothing, so a
        /// replay only starts after the name has been recorded. In replay mode, or without a high
        /// score, it always works unless a download is pending.
        /// </summary>
        private void replay_OnClick(object sender, EventArgs e)
        {
            if (LoadingReplay) return;
            if (ReplayMode || !isHighScore || (isHighScore && recorded))
                LoadReplay();
        }

        /// <summary>
        /// Restarts the same beatmap by switching back to Play mode.
        /// </summary>
        private void retry_OnClick(object sender, EventArgs e)
        {
            if (LoadingReplay) return;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            GameBase.Instance.ChangeMode(GameStates.Play);
        }

        /// <summary>
        /// Starts watching this score. Online scores fetch their replay data first and finish in
        /// score_GotReplayData. Local scores load their replay from disk only if it is still empty,
        /// set the replay globals read by the next Play, and switch mode at once.
        /// </summary>
        private void LoadReplay()
        {
            if (score.isOnline)
            {
                LoadingReplay = true;
                score.GetReplayData();
                score.GotReplayData += new GotReplayDataHandler(score_GotReplayData);
            }
            else
            {
                if (score.replay.Count == 0) score.LoadReplay();

                AudioEngine.PlaySample(AudioEngine.s_MenuHit);
                ChatEngine.SetWatchingRaw("");
                InputManager.ReplayMode = true;
                InputManager.ReplayScore = score;
                GameBase.Instance.ChangeMode(GameStates.Play);
            }
        }

        /// <summary>
        /// Finishes an online replay fetch. It always clears `LoadingReplay`, so clicks work again.
        /// It starts the replay only if data arrived; otherwise it just writes a line to the
        /// console and the screen stays as it is.
        /// </summary>
        void score_GotReplayData(object sender)
        {
            LoadingReplay = false;
            if (score.replay != null)
            {
                ChatEngine.SetWatchingRaw("");
                AudioEngine.PlaySample(AudioEngine.s_MenuHit);
                InputManager.ReplayMode = true;
                InputManager.ReplayScore = score;
                GameBase.Instance.ChangeMode(GameStates.Play);
            }
            else
            {
                Console.WriteLine("error");
            }
        }

        /// <summary>
        /// The back button passes `allowExit` true, so after any pending popups are handled it
        /// leaves for song selection.
        /// </summary>
        private void return_OnClick(object sender, EventArgs e)
        {
            Progress(true);
        }

        /// <summary>
        /// Clicks anywhere on the screen step Progress, except clicks on the buttons or the rating
        /// panel, which have their own handlers. Clicks are also ignored during a screen fade and
        /// while the name entry is empty, so an empty name cannot be saved this way.
        /// </summary>
        void GameBase_OnClick(object sender, EventArgs e)
        {
            if (LoadingReplay) return;
            if ((b_retry != null && b_retry.Hovering) || b_replay.Hovering || b_back.Hovering ||
                GameBase.FadeState != FadeStates.Idle ||
                (recording && recordingEntry.Text.Length == 0) ||
                (b_rating != null && b_rating.Hovering)) return;

            // In a replay a click anywhere may leave the screen; after a normal play it only steps
            // through the popups.
            Progress(ReplayMode);
        }

        /// <summary>
        /// Steps through the screen in a fixed order: skip the intro, open or close the name entry
        /// for a high score, open or close the rating, then leave if `allowExit` is set. Each call
        /// does one step and usually returns after it.
        /// </summary>
        void Progress(bool allowExit)
        {
            // Used during the first 3000 ms, and at most once. Setting `startTime` 3900 ms back
            // makes `elapsed` 3900, so seven score digits settle and 97.5% of the graph shows at
            // once. Every transformation is moved to end 100 ms in the past. Example: at time
            // 10000, startTime becomes 6100 and each transformation runs from 5900 to 6000, so all
            // are already finished. The last digit and the name popup follow 100 ms later.
            if (GameBase.Time - startTime < 3000 && !forceDisplay)
            {
                //force display the sprites immediately.
                forceDisplay = true;
                startTime = GameBase.Time - 3900;
                foreach (pSprite p in spriteManager.SpriteList)
                {
                    foreach (Transformation t in p.Transformations)
                    {
                        t.Time1 = startTime - 200;
                        t.Time2 = startTime - 100;
                    }
                }
                // Sprites tagged "ranking" live on the shared manager and are not in
                // `spriteManager.SpriteList`, so they are moved separately.
                foreach (pSprite p in GameBase.spriteManager.GetTagged("ranking"))
                {
                    foreach (Transformation t in p.Transformations)
                    {
                        t.Time1 = startTime - 200;
                        t.Time2 = startTime - 100;
                    }
                }
                // The white flash is removed rather than retimed, so skipping shows no flash.
                if (GameBase.spriteManager.SpriteList.Contains(s_white))
                    GameBase.spriteManager.Remove(s_white);

                return;
            }


            // A new high score in normal play must pass through the name entry before anything
            // else. The first call opens it and the next call saves and closes it.
            if (isHighScore && !ReplayMode)
            {
                if (!recording && !recorded)
                {
                    PopupRecord();
                    return;
                }

                if (recording && !recorded)
                {
                    CloseRecord();
                    // After the name is saved, the call stops here when no rating is accepted.
                    // When a rating is accepted, it goes on and opens the rating popup in the same
                    // step.
                    if (!acceptRating) return; //don't start rating yet.
                }
            }

            // First call opens the rating popup; the next closes it without sending a rating.
            // After that, `rated` lets later calls fall through to the exit check.
            if (acceptRating)
            {
                if (!gettingRating && !rated)
                {
                    PopupRating();
                    return;
                }

                if (gettingRating)
                {
                    CloseRating();
                    return;
                }
            }


            // Only the back button and clicks during a replay pass true. Keyboard steps never
            // leave the screen here.
            if (allowExit)
            {
                AudioEngine.PlaySample(AudioEngine.s_MenuBack);
                GameBase.Instance.ChangeMode(GameStates.SelectPlay);
            }
        }

        /// <summary>
        /// Marks the rating as done so it is never offered again. It fades every sprite tagged
        /// "popup", which includes any name-entry sprites still on the manager.
        /// </summary>
        void CloseRating()
        {
            gettingRating = false;
            rated = true;
            spriteManager.GetTagged("popup").ForEach(p => p.FadeOut(300));
        }

        /// <summary>
        /// Builds the rating popup: a panel, two lines of text and ten stars, all tagged "popup" so
        /// CloseRating can fade them together. Hovering the panel makes GameBase_OnClick ignore
        /// clicks, so only a click away from the panel skips the rating.
        /// </summary>
        void PopupRating()
        {
            gettingRating = true;
            recordingStartTime = GameBase.Time;
            b_rating = new pSprite(content.Load<Texture2D>("menu-button-background"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                    new Vector2(320, 240), 0.95f, true, Color.Crimson, "popup");

            // The panel grows from scale 0.5 to 2 over 300 ms; the text fades in between 300 and
            // 400 ms.
            b_rating.Transformations.Add(new Transformation(TransformationType.Scale, 0.5f, 2f, recordingStartTime, recordingStartTime + 300) { Easing = EasingTypes.In });
            b_rating.HoverEffect = new Transformation();
            spriteManager.Add(b_rating);

            pSprite t = new pSprite(GameBase.SmallFont, "Please take a second to rate this beatmap!", FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
            new Vector2(320, 200), 1, true, Color.TransparentWhite, "popup");
            t.CurrentScale = 1.4f;

            Transformation flipIn2 = new Transformation(TransformationType.Fade, 0, 1, recordingStartTime + 300, recordingStartTime + 400);
            t.Transformations.Add(flipIn2);
            spriteManager.Add(t);

            t = new pSprite(GameBase.SmallFont, "If you do not wish to rate yet, click away from the stars.", FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                new Vector2(320, 230), 1, true, Color.TransparentWhite, "popup");
            t.CurrentScale = 1.4f;

            flipIn2 = new Transformation(TransformationType.Fade, 0, 1, recordingStartTime + 300, recordingStartTime + 400);
            t.Transformations.Add(flipIn2);
            spriteManager.Add(t);

            for (int i = 0; i < 10; i++)
            {
                // Stars sit 32 px apart from x=160 and fade in one after another, 10 ms apart:
                // star i starts at +400 + 10·i ms.
                star[i] = new pSprite(content.Load<Texture2D>("star"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                    new Vector2(160 + 32 * i, 270), 1f, true, Color.TransparentBlack, "popup");
                flipIn2 = new Transformation(TransformationType.Fade, 0, 1, recordingStartTime + 400 + i * 10, recordingStartTime + 410 + i * 10);
                star[i].Transformations.Add(flipIn2);
                // `TagNumeric` holds the rating value 1 to 10 that Ranking_OnClick sends, one more
                // than the array index.
                star[i].TagNumeric = i + 1;
                star[i].IsClickable = true;

                star[i].HoverEffect = new Transformation(TransformationType.Scale, 1, 1.5f, 0, 300) { Easing = EasingTypes.In };
                star[i].OnClick += Ranking_OnClick;
                spriteManager.Add(star[i]);
            }
        }

        /// <summary>
        /// Sends the clicked star's value together with the configured username, password and the
        /// beatmap checksum. The popup closes straight away without waiting for the reply, which
        /// submitSuccess handles.
        /// </summary>
        void Ranking_OnClick(object sender, EventArgs e)
        {
            string ratingRequest = "https://ratings.example/rating/ingame-rate.php?u=" + HttpUtility.UrlEncode(ConfigManager.sUsername) + "&p=" + HttpUtility.UrlEncode(ConfigManager.sPassword) + "&c=" + BeatmapManager.Current.BeatmapChecksum + "&v=" + ((pSprite)sender).TagNumeric;
            StringNetRequest snr = new StringNetRequest(ratingRequest);
            snr.onFinish += submitSuccess;
            osu.Online.NetManager.AddRequest(snr);

            CloseRating();
        }

        /// <summary>
        /// Reply handler for the rating submit. It only writes an exception to the console and
        /// ignores the reply text.
        /// </summary>
        static void submitSuccess(string _result, Exception e)
        {
            if (e != null)
            {
                Console.WriteLine(e.ToString());
                return;
            }
        }
        /// <summary>
        /// Saves the score under the typed name and fades the name-entry popup. Setting `recorded`
        /// keeps Update and Progress from opening the popup again.
        /// </summary>
        void CloseRecord()
        {
            recording = false;
            recorded = true;
            WriteScore();
            spriteManager.GetTagged("popup").ForEach(p => p.FadeOut(300));
        }

        /// <summary>
        /// Builds the name-entry popup, all tagged "popup". It shows the leaderboard place from
        /// `highScorePosition`, an instruction line, and `recordingEntry` filled in with the
        /// configured username so Enter alone keeps it.
        /// </summary>
        void PopupRecord()
        {
            recording = true;
            recordingStartTime = GameBase.Time;
            pSprite bg = new pSprite(content.Load<Texture2D>("menu-button-background"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                    new Vector2(320, 240), 0.95f, true, Color.Crimson, "popup");
            Transformation flipIn = new Transformation(TransformationType.Scale, 0.5f, 2f, recordingStartTime, recordingStartTime + 300);
            flipIn.Easing = EasingTypes.In;
            bg.Transformations.Add(flipIn);
            spriteManager.Add(bg);

            pSprite t = new pSprite(GameBase.SmallFont, "You achieved the #" + highScorePosition + " highest local score!", FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                new Vector2(320, 200), 1, true, Color.TransparentWhite, "popup");
            t.CurrentScale = 1.4f;

            Transformation flipIn2 = new Transformation(TransformationType.Fade, 0, 1, recordingStartTime + 300, recordingStartTime + 400);
            t.Transformations.Add(flipIn2);
            spriteManager.Add(t);

            t = new pSprite(GameBase.SmallFont, "Enter your name and hit enter or click here to save.", FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                new Vector2(320, 230), 1, true, Color.TransparentWhite, "popup");
            t.CurrentScale = 1.4f;

            flipIn2 = new Transformation(TransformationType.Fade, 0, 1, recordingStartTime + 300, recordingStartTime + 400);
            t.Transformations.Add(flipIn2);
            spriteManager.Add(t);

            // The name text is drawn at scale 2 and fades in with the other popup text between
            // +300 and +400 ms.
            recordingEntry = new pSprite(GameBase.SmallFont, ConfigManager.sUsername, FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                    new Vector2(320, 270), 1f, true, Color.TransparentWhite, "popup");
            flipIn2 = new Transformation(TransformationType.Fade, 0, 1, recordingStartTime + 300, recordingStartTime + 400);
            recordingEntry.Transformations.Add(flipIn2);
            recordingEntry.CurrentScale = 2.0f;
            spriteManager.Add(recordingEntry);
        }
    }
}
