/*
 * Runs the multiplayer results screen: a static layout, a clickable scoreboard, an HP graph,
 * active mod icons and the winner's avatar, plus a per-player stat panel on the left. Initialize
 * builds the fixed parts and sets startTime, then clicks the tracked scoreboard entry; that click
 * goes through spriteBackground_OnClick to LoadScore, which assigns score and schedules the
 * left-panel sprites against startTime. Update then uses the same startTime to reveal the score
 * digits and draw the graph over time. Progress, called from clicks and keys, either skips the
 * intro by moving startTime and every transformation into the past, or lets the caller exit or
 * start a replay. Exit goes back to match setup, and Dispose removes the global input handlers and
 * stops the applause.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.GameModes.Play.Components;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Graphics;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Input;
using osu.Input.Handlers;
using osu.Graphics.Notifications;
using osu.Online;
using osu_common;
using osu_common.Bancho.Objects;
using mellerio;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using EventHandler = System.EventHandler;

namespace osu.GameModes.Play
{
    /// <summary>
    /// Displays ranking of a multiplayer game.
    /// </summary>
    internal class RankingVs : DrawableGameComponent
    {
        /// <summary>
        /// Resource-backed content manager created in the constructor and unloaded in Dispose.
        /// </summary>
        protected internal readonly ContentManager content;

        protected bool acceptRating;
        /// <summary>
        /// Channel returned when the applause sample starts in Initialize, kept so Dispose can stop
        /// that sample.
        /// </summary>
        private int ApplauseChannel;
        protected pSprite b_back;
        protected pSprite b_rating;
        protected pSprite b_replay;
        protected pSprite b_retry;
        /// <summary>
        /// Sprites that belong to the currently shown player's stats; LoadScore fades these out and
        /// clears the list before building the next player's panel.
        /// </summary>
        private readonly List<pSprite> leftPanel = new List<pSprite>();
        /// <summary>
        /// Segments of the HP graph drawn this frame, rebuilt by Update from graphLine as the
        /// reveal advances.
        /// </summary>
        protected List<Line> drawList;
        /// <summary>
        /// Stays true until Update has walked every graph segment, so the graph keeps being rebuilt
        /// after the four-second reveal window ends.
        /// </summary>
        protected bool drawingGraph = true;
        /// <summary>
        /// Set by the first skip in Progress so a second click counts as a real action instead of
        /// another skip.
        /// </summary>
        protected bool forceDisplay;
        protected bool gettingRating;
        /// <summary>
        /// Sum of the lengths of all graphLine segments, in screen units after the window-ratio
        /// scaling.
        /// </summary>
        protected double graphLength;
        /// <summary>
        /// Full HP graph as consecutive line segments, built once in Initialize.
        /// </summary>
        protected List<Line> graphLine;
        protected bool LoadingReplay;
        protected Random Randomizer;
        protected bool rated;
        protected bool recorded;
        protected bool recording;
        protected bool ReplayMode;
        protected pSpriteText s_score1;
        protected pSprite s_white;
        protected internal Score score;
        protected SpriteManager spriteManager;
        protected pSprite[] star = new pSprite[10];
        /// <summary>
        /// Moment the intro animations count from: set in Initialize to 300 ms after the screen
        /// loads, and moved back by Progress to skip the intro.
        /// </summary>
        protected int startTime;
        /// <summary>
        /// Total score as an eight-digit zero-padded string; Update reveals it one character at a
        /// time.
        /// </summary>
        protected string stringTotalScore;

        internal RankingVs(Game game)
            : base(game)
        {
            content = new ResourceContentManager(GameBase.Instance.Services, mellerio.ResourceStore.ResourceManager);
        }

        /// <summary>
        /// Escape leaves for match setup, F2 exports the current player's replay if one exists, and
        /// Space or Enter skips the intro without exiting. The method returns false for every key.
        /// </summary>
        protected bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (k == Keys.Escape)
                Exit();

            if (k == Keys.F2 && Player.currentScore != null)
                ScoreManager.ExportReplay(Player.currentScore, true);

            if (k == Keys.Space || k == Keys.Enter)
                Progress(false);
            return false;
        }

        /// <summary>
        /// Occurs when score replay data has been received from network module.
        /// </summary>
        private void score_GotReplayDataExport(object sender)
        {
            // Detaches itself first so the export runs once for this download.
            score.GotReplayData -= score_GotReplayDataExport;

            ScoreManager.ExportReplay(score, true);
        }

        protected override void Dispose(bool disposing)
        {
            // Stops the applause started in Initialize, so it does not keep playing after the
            // screen closes.
            AudioEngine.StopChannel(ApplauseChannel);

            // These are events on global input handlers. Without removing this screen's handlers
            // they would keep calling into a disposed screen.
            KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
            MouseManager.OnClick -= GameBase_OnClick;

            content.Unload();

            // The HP graph data is released only when it exists. A score loaded without graph data
            // skips this step.
            if (score.hpGraph != null)
                score.DisposeHpGraph();

            spriteManager.Dispose();
            base.Dispose(disposing);
        }

        public override void Update(GameTime gameTime)
        {
            // Before startTime, for the first 300 ms, elapsed is negative; integer division then
            // gives 0, so every digit is still scrambled.
            int elapsedRanking = GameBase.Time - startTime;
            int characterReveal = elapsedRanking / 500;
            // Builds eight characters: revealed digits of stringTotalScore, then random digits 0
            // to 8. For example, at 1750 ms characterReveal is 3, so "01234567" shows as "012"
            // followed by five random digits. From 4000 ms on, all eight are real.
            string reshash = "";
            for (int i = 0; i < 8; i++)
            {
                if (i < characterReveal)
                    reshash += stringTotalScore[i];
                else
                    reshash += Randomizer.Next(0, 9).ToString()[0];
            }
            s_score1.Text = reshash;

            if (graphLine.Count > 0)
            {
                // The graph grows linearly over 4000 ms, and after that it keeps being rebuilt
                // until drawingGraph is cleared.
                if (elapsedRanking <= 4000 || drawingGraph)
                {
                    drawList.Clear();
                    // pL is how much of the total graph length should be visible, clamped to the
                    // range 0 to graphLength. For example, with segments of lengths 10 and 10
                    // (graphLength 20), at 1000 ms pL is 5.
                    double pL = graphLength * Math.Max(0f, Math.Min(1f, elapsedRanking / 4000f));
                    int i = 0;

                    // Adds whole segments while the remaining length exceeds them, subtracting
                    // each one's length. The first segment at least as long as the remainder is
                    // cut to that remainder along its direction, and the loop stops. In the
                    // example above, the first segment is drawn 5 units long and nothing else is
                    // drawn.
                    do
                    {
                        Line line = graphLine[i];
                        if (line.rho >= pL)
                        {
                            drawList.Add(
                                new Line(line.p1, line.p1 + Vector2.Normalize(line.p2 - line.p1) * (float)pL, 0,
                                         line.color));
                            break;
                        }

                        drawList.Add(line);
                        pL -= graphLine[i++].rho;
                    }
                    while (i != graphLine.Count);

                    // The walk reached the end without truncating a segment, so later frames can
                    // stop rebuilding and keep the last drawList.
                    if (i == graphLine.Count)
                        drawingGraph = false;
                }
            }

            // Six seconds into the screen, the record prompt is opened once; PopupRecord sets
            // recording, which blocks repeats. Replay viewing never triggers it.
            if (elapsedRanking > 6000 && !recording && !recorded && !ReplayMode)
            {
                PopupRecord();
            }

            base.Update(gameTime);
        }


        public override void Draw(GameTime gameTime)
        {
            // Draw order puts the screen sprites first, then the scoreboard over them, and the
            // graph lines last, on top of both.
            base.Draw(gameTime);

            spriteManager.Draw();

            Player.scoreBoard.Draw();

            GameBase.lineManager.Draw(drawList, 2, Color.Green, 0, "StandardNoGradient", true);
        }

        private void spriteBackground_OnClick(object sender, EventArgs e)
        {
            // Tag holds the scoreboard entry, set in Initialize when the entry was made clickable.
            ScoreboardEntry s = (ScoreboardEntry)((pSprite)sender).Tag;
            Player.scoreBoard.Reorder(true);
            // After the scoreboard reorders, the chosen entry is shifted 30 px left to mark it as
            // the one being shown.
            s.MoveTo(s.spriteBackground.CurrentPosition - new Vector2(30, 0), true, false);

            LoadScore(s.name, s.Frame);
        }

        /// <summary>
        /// Loads the corresponding score of a playerpanel clicked.
        /// </summary>
        /// <param name="name">Name of player to load score from.</param>
        /// <param name="frame">Scoreframe of the player in question.</param>
        private void LoadScore(string name, bScoreFrame frame)
        {
            // Builds a Score from the entry's network score frame and player name, then shows it
            // like any other score.
            LoadScore(new Score(frame, name));
        }

        /// <summary>
        /// Loads the score specified.
        /// </summary>
        /// <param name="score"></param>
        private void LoadScore(Score score)
        {
            int timeOffset;
            Vector2 animOffset;
            pSprite s;

            Skin s2 =SkinManager.Current;

            // Fades the previous player's panel out over 100 ms. Clearing AlwaysDraw lets those
            // sprites be dropped once the fade ends.
            foreach (pSprite p in leftPanel)
            {
                p.FadeOut(100);
                p.AlwaysDraw = false;
            }

            leftPanel.Clear();

            // Replaces the screen-wide score used by replay loading, export, mods and the date
            // shown in Initialize.
            this.score = score;

            // Zero-pads to eight digits, for example 1234567 becomes "01234567". Update shows only
            // the first eight characters.
            stringTotalScore = String.Format("{0:00000000}", score.totalScore);


            // Starts empty because Update fills its text every frame with the partly scrambled
            // score.
            s_score1 = new pSpriteText("", s2.FontScore, s2.FontScoreOverlap, FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                       new Vector2(180, 94), 0.800f, true, Color.White);
            s_score1.CurrentScale = 1.050F;
            spriteManager.Add(s_score1);
            leftPanel.Add(s_score1);

            // The three hit columns on the left and three on the right each pair an icon with a
            // count. The icon shrinks from 1 to 0.5 while fading in over 400 ms. Its count, 300 ms
            // later, slides in from 40 px left while fading in. The pairs start at +1000, +1400,
            // +1800, +2200, +2600 and +3000 ms after startTime.
            timeOffset = 1000;
            animOffset = new Vector2(40, 0);

            s = new pSprite(SkinManager.Load(@"hit300"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                            new Vector2(40, 160), 0.9f, true, Color.TransparentWhite);
            // Times are absolute game times based on startTime. A player tab clicked after the
            // intro therefore gets transformations whose times may already be past.
            s.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + 1000, startTime + 1000 + 400){Easing = EasingTypes.Out});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 1000, startTime + 1000 + 400){Easing = EasingTypes.Out});
            timeOffset = 1400;
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSpriteText(String.Format("{0}x", score.count300), s2.FontScore, s2.FontScoreOverlap,
                                FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(80, 135), 0.800f, true,
                                Color.TransparentWhite);
            s.CurrentScale = 1.12F;
            s.Transformations.Add(new Transformation(s.CurrentPosition - animOffset, s.CurrentPosition, startTime + 1300,
                                                     startTime + 1300 + 400){Easing = EasingTypes.In});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 1300, startTime + 1300 + 400)
                                      {Easing = EasingTypes.In});
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSprite(SkinManager.Load(@"hit100"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                            new Vector2(40, 220), 0.9f, true, Color.TransparentWhite);
            s.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + 1400, startTime + 1400 + 400){Easing = EasingTypes.Out});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 1400, startTime + 1400 + 400){Easing = EasingTypes.Out});
            timeOffset = 1800;
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSpriteText(String.Format("{0}x", score.count100), s2.FontScore, s2.FontScoreOverlap,
                                FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(80, 195), 0.800f, true,
                                Color.TransparentWhite);
            s.CurrentScale = 1.12F;
            s.Transformations.Add(new Transformation(s.CurrentPosition - animOffset, s.CurrentPosition, startTime + 1700,
                                                     startTime + 1700 + 400){Easing = EasingTypes.In});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 1700, startTime + 1700 + 400)
                                      {Easing = EasingTypes.In});
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSprite(SkinManager.Load(@"hit50"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                            new Vector2(40, 280), 0.9f, true, Color.TransparentWhite);
            s.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + 1800, startTime + 1800 + 400){Easing = EasingTypes.Out});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 1800, startTime + 1800 + 400){Easing = EasingTypes.Out});
            timeOffset = 2200;
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSpriteText(String.Format("{0}x", score.count50), s2.FontScore, s2.FontScoreOverlap,
                                FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(80, 255), 0.800f, true,
                                Color.TransparentWhite);
            s.CurrentScale = 1.12F;
            s.Transformations.Add(new Transformation(s.CurrentPosition - animOffset, s.CurrentPosition, startTime + 2100,
                                                     startTime + 2100 + 400){Easing = EasingTypes.In});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 2100, startTime + 2100 + 400)
                                      {Easing = EasingTypes.In});
            spriteManager.Add(s);
            leftPanel.Add(s);


            s = new pSprite(SkinManager.Load(@"hit300g"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                            new Vector2(240, 160), 0.9f, true, Color.TransparentWhite);
            s.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + 2200, startTime + 2200 + 400){Easing = EasingTypes.Out});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 2200, startTime + 2200 + 400){Easing = EasingTypes.Out});
            timeOffset = 2600;
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSpriteText(String.Format("{0}x", score.countGeki), s2.FontScore, s2.FontScoreOverlap,
                                FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(280, 135), 0.800f, true,
                                Color.TransparentWhite);
            s.CurrentScale = 1.12F;
            s.Transformations.Add(new Transformation(s.CurrentPosition - animOffset, s.CurrentPosition, startTime + 2500,
                                                     startTime + 2500 + 400){Easing = EasingTypes.In});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 2500, startTime + 2500 + 400)
                                      {Easing = EasingTypes.In});
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSprite(SkinManager.Load(@"hit100k"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                            new Vector2(240, 220), 0.9f, true, Color.TransparentWhite);
            s.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + 2600, startTime + 2600 + 400){Easing = EasingTypes.Out});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 2600, startTime + 2600 + 400){Easing = EasingTypes.Out});
            timeOffset = 3000;
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSpriteText(String.Format("{0}x", score.countKatu), s2.FontScore, s2.FontScoreOverlap,
                                FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(280, 195), 0.800f, true,
                                Color.TransparentWhite);
            s.CurrentScale = 1.12F;
            s.Transformations.Add(new Transformation(s.CurrentPosition - animOffset, s.CurrentPosition, startTime + 2900,
                                                     startTime + 2900 + 400){Easing = EasingTypes.In});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 2900, startTime + 2900 + 400)
                                      {Easing = EasingTypes.In});
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSprite(SkinManager.Load(@"hit0"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                            new Vector2(240, 280), 0.9f, true, Color.TransparentWhite);
            s.Transformations.Add(new Transformation(TransformationType.Scale, 1, 0.5f, startTime + 3000, startTime + 3000 + 400){Easing = EasingTypes.Out});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 3000, startTime + 3000 + 400){Easing = EasingTypes.Out});
            timeOffset = 3400;
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSpriteText(String.Format("{0}x", score.countMiss), s2.FontScore, s2.FontScoreOverlap,
                                FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(280, 255), 0.800f, true,
                                Color.TransparentWhite);
            s.CurrentScale = 1.12F;
            s.Transformations.Add(new Transformation(s.CurrentPosition - animOffset, s.CurrentPosition, startTime + 3300,
                                                     startTime + 3300 + 400){Easing = EasingTypes.In});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 3300, startTime + 3300 + 400)
                                      {Easing = EasingTypes.In});
            spriteManager.Add(s);
            leftPanel.Add(s);


            // Max combo and accuracy follow the same pattern: label fade at +3400 and +3800,
            // values sliding in at +3700 and +4100.
            s = new pSprite(SkinManager.Load(@"ranking-maxcombo"), FieldTypes.Window, OriginTypes.TopLeft,
                ClockTypes.Game, new Vector2(5, 312), 0.810f, true, Color.TransparentWhite);
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 3400, startTime + 3400 + 400){Easing = EasingTypes.Out});
            timeOffset = 3800;
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSpriteText(String.Format("{0}x", score.maxCombo), s2.FontScore, s2.FontScoreOverlap,
                                FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(15, 330), 0.800f, true,
                                Color.TransparentWhite);
            s.CurrentScale = 1.12F;
            s.Transformations.Add(new Transformation(s.CurrentPosition - animOffset, s.CurrentPosition, startTime + 3700,
                                                     startTime + 3700 + 400){Easing = EasingTypes.In});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 3700, startTime + 3700 + 400)
                                      {Easing = EasingTypes.In});
            spriteManager.Add(s);
            leftPanel.Add(s);

            s = new pSprite(SkinManager.Load(@"ranking-accuracy"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                            new Vector2(182, 312), 0.810f, true, Color.TransparentWhite);
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 3800, startTime + 3800 + 400){Easing = EasingTypes.Out});
            timeOffset = 4200;
            spriteManager.Add(s);
            leftPanel.Add(s);

            // Accuracy is stored as a fraction, so 0.9512 is shown as "95.12%".
            s = new pSpriteText(String.Format("{0:0.00}%", score.accuracy * 100), s2.FontScore, s2.FontScoreOverlap,
                                FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(194, 330), 0.800f,
                                true, Color.TransparentWhite);
            s.CurrentScale = 1.12F;
            s.Transformations.Add(new Transformation(s.CurrentPosition - animOffset, s.CurrentPosition, startTime + 4100,
                                                     startTime + 4100 + 400){Easing = EasingTypes.In});
            s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + 4100, startTime + 4100 + 400)
                                      {Easing = EasingTypes.In});
            spriteManager.Add(s);
            leftPanel.Add(s);


            // timeOffset is 4200 here, the last value set above, so the grade appears after the
            // accuracy. It scales from 1.4 to 1 while fading only to 0.4 between +4200 and +5200.
            // Grades with an enum value of 8 or more get no sprite.
            if ((int)score.ranking < 8)
            {
                s = new pSprite(SkinManager.Load(@"ranking-" + score.ranking.ToString()), FieldTypes.Window,
                    OriginTypes.Centre, ClockTypes.Game, new Vector2(180, 270), 0.300f, true, Color.TransparentWhite);
                s.Transformations.Add(new Transformation(TransformationType.Scale, 1.4F, 1, startTime + timeOffset, startTime + timeOffset + 1000){Easing = EasingTypes.Out});
                s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 0.4f, startTime + timeOffset, startTime + timeOffset + 1000){Easing = EasingTypes.Out});
                spriteManager.Add(s);
                leftPanel.Add(s);

                // For grade values below 5, a second copy of the grade sprite plays after the
                // first. It grows from 1 to 2 while fading from 0.4 to 0 between +5200 and +5600.
                if ((int)score.ranking < 5)
                {
                    s = new pSprite(SkinManager.Load(@"ranking-" + score.ranking.ToString()), FieldTypes.Window,
                        OriginTypes.Centre, ClockTypes.Game, new Vector2(180, 270), 0.900f, true, Color.TransparentWhite);
                    s.Transformations.Add(new Transformation(TransformationType.Scale, 1, 2,
                                                             startTime + timeOffset + 1000,
                                                             startTime + timeOffset + 1400){Easing = EasingTypes.In});
                    leftPanel.Add(s);
                    s.Transformations.Add(new Transformation(TransformationType.Fade, 0.4f, 0, startTime + timeOffset + 1000,
                                                             startTime + timeOffset + 1400){Easing = EasingTypes.In});
                    spriteManager.Add(s);
                    leftPanel.Add(s);
                }
            }

            // The perfect badge shares the grade's start time. It is tagged "ranking", which
            // Progress also uses to find sprites in the global sprite manager.
            if (score.perfect)
            {
                s = new pSprite(SkinManager.Load(@"ranking-perfect"), FieldTypes.Window, OriginTypes.Centre,
                                ClockTypes.Game, new Vector2(200, 430), 0.990f, true, Color.TransparentWhite,
                                "ranking");
                s.Transformations.Add(new Transformation(TransformationType.Scale, 1.1f, 1, startTime + timeOffset, startTime + timeOffset + 600){Easing = EasingTypes.Out});
                s.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, startTime + timeOffset, startTime + timeOffset + 600){Easing = EasingTypes.Out});
                spriteManager.Add(s);
                leftPanel.Add(s);
            }



            // A full-window white layer fades from opaque to clear between +5200 and +6600 ms. It
            // is part of the left panel, so a later tab switch fades it out with the rest.
            s_white = new pSprite(GameBase.WhitePixel, FieldTypes.WindowNone, OriginTypes.TopLeft, ClockTypes.Game,
                                  Vector2.Zero, 1f, false, Color.TransparentWhite);
            s_white.UseVectorScale = true;
            s_white.VectorScale = new Vector2(GameBase.WindowWidth, GameBase.WindowHeight);
            s_white.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, startTime + timeOffset + 1000,
                                                           startTime + timeOffset + 2400));
            spriteManager.Add(s_white);
            leftPanel.Add(s_white);
        }

        public override void Initialize()
        {
            // Captured before the replay flags are reset below. At the end of this method it
            // decides between skipping the intro and playing the applause.
            ReplayMode = InputManager.ReplayMode;

            pSprite s;

            Skin s2 = SkinManager.Current;

            // Moves the scoreboard to the right side of the results layout.
            Player.scoreBoard.topLeft = new Vector2(530f, 120f);

            // Each entry becomes a button: a new background texture, a click handler, a reference
            // to the entry in Tag, and a hover tint to yellow-green over 100 ms.
            foreach (ScoreboardEntry s3 in Player.scoreBoard.Entries)
            {
                s3.spriteBackground.Texture = SkinManager.Load(@"menu-button-background");
                s3.spriteBackground.OriginPosition = new Vector2(26, 20);
                s3.spriteBackground.OnClick += spriteBackground_OnClick;
                s3.spriteBackground.IsClickable = true;
                s3.spriteBackground.Tag = s3;
                s3.spriteBackground.HoverEffect = new Transformation(s3.spriteBackground.StartColour, Color.YellowGreen, 0,
                                                                     100);
            }

            Player.scoreBoard.spriteManager.Alpha = 1;

            // Leaves replay and streaming mode, so input on this screen is handled live.
            InputManager.ReplayMode = false;
            InputManager.ReplayStreaming = false;
            InputManager.ReplayStreamingStart = 0;

            Randomizer = new Random();

            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;
            MouseManager.OnClick += GameBase_OnClick;

            spriteManager = new SpriteManager();

            pText s4 = new pText("Click a player tab to view their score!\nHit F2 to export your replay.", 14,
                                                 new Vector2(400, 60), new Vector2(240, 0), 1.000f, true, Color.White,
                                                 false);
            s4.TextBold = true;
            spriteManager.Add(s4);
            
            //Special background sprite

            pTexture spriteBackground = null;
            // Only the skin named "Default" tries the mode-specific results background, and any
            // load failure is swallowed. Otherwise the playfield texture is used, tinted
            // blue-violet, which signals that no dedicated background was found.
            if (s2.RawName == "Default")
            try{spriteBackground = SkinManager.LoadCurrentMode(@"ranking-background");}catch{}


            s = new pSprite(spriteBackground ??
                            SkinManager.Load(@"playfield"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                            Vector2.Zero, 0f, true,
                            spriteBackground != null ? Color.White : new Color((byte)146, (byte)148, (byte)214));
            spriteManager.Add(s);

            s = new pSprite(SkinManager.Load(@"ranking-title"), FieldTypes.Window, OriginTypes.TopLeft,
                            ClockTypes.Game, new Vector2(360, 0), 0.800f, true, Color.White);
            spriteManager.Add(s);

            s = new pSprite(SkinManager.Load(@"ranking-graph"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                            new Vector2(20, 360), 0.800f, true, Color.White);
            spriteManager.Add(s);

            s = new pSprite(SkinManager.Load(@"ranking-panel"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                            new Vector2(0, 46), 0.200f, true, Color.White);
            spriteManager.Add(s);

            // Must be set before the click below, because LoadScore schedules every left-panel
            // animation relative to it.
            startTime = GameBase.Time + 300;

            // Clicking the tracked entry runs the handler registered above. It selects that entry
            // and calls LoadScore, which assigns score; the date and mods below read that score.
            Player.scoreBoard.trackingEntry.spriteBackground.Click();

            // Dark band across the top 83 px, behind the title texts.
            s = new pSprite(GameBase.WhitePixel, FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                            new Vector2(0, 0), 0.700f, true, Color.Black);
            s.VectorScale = new Vector2(1024, 83);
            s.UseVectorScale = true;
            spriteManager.Add(s);

            pText s5 = new pText("Multiplayer Results", 22, new Vector2(0, 0), Vector2.Zero, 0.79f, true,
                                                 Color.White, false);
            spriteManager.Add(s5);

            s5 = new pText("Beatmap: " + BeatmapManager.Current.DisplayTitle, 16, new Vector2(1, 20),
                                           Vector2.Zero, 0.79f, true, Color.White, false);
            spriteManager.Add(s5);

            s5 = new pText("Match played at " + score.date.ToString("yy/MM/dd hh:mm:ss", GameBase.nfi), 16,
                                           new Vector2(1, 34), Vector2.Zero, 0.79f, true, Color.White, false);
            spriteManager.Add(s5);


            // Back button at about 70% opacity, fading to full on hover. Its click calls Progress
            // with exit allowed.
            b_back = new pSprite(SkinManager.Load(@"ranking-back"), FieldTypes.Window, OriginTypes.Centre,
                                 ClockTypes.Game, new Vector2(520, 430), 0.940f, true,
                                 new Color((byte)255, (byte)255, (byte)255, (byte)178));
            b_back.OnClick += return_OnClick;
            b_back.IsClickable = true;
            b_back.HoverEffect = new Transformation(TransformationType.Fade, 0.7f, 1, 0, 200);
            spriteManager.Add(b_back);


            //Display mods
            int timeOffset = 0;
            // Each active mod gets an icon that scales from 2 to 1 and fades in over 400 ms. The
            // icons are staggered 500 ms apart, each is placed 20 px further left, and each sits
            // at a slightly higher depth. For example, three mods appear at x 360, 340 and 320,
            // starting at +0, +500 and +1000 ms from now rather than from startTime.
            float depthOffset = 0;
            int xOffset = 360;
            foreach (Mods m in Enum.GetValues(typeof(Mods)))
            {
                if (ModManager.CheckActive(score.enabledMods, m))
                {
                    Transformation trans1 = new Transformation(TransformationType.Scale, 2, 1, GameBase.Time + timeOffset,
                        GameBase.Time + timeOffset + 400),
                        trans2 = new Transformation(TransformationType.Fade, 0, 1, GameBase.Time + timeOffset,
                            GameBase.Time + timeOffset + 400);

                    trans1.Easing = EasingTypes.In;
                    trans2.Easing = EasingTypes.In;

                    pSprite modSprite = new pSprite(SkinManager.Load(@"selection-mod-" + m.ToString().ToLower()),
                                                    FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game,
                                                    new Vector2(xOffset, 440), 0.92f + depthOffset, true,
                                                    Color.TransparentWhite);
                    modSprite.Transformations.Add(trans1);
                    modSprite.Transformations.Add(trans2);
                    spriteManager.Add(modSprite);

                    timeOffset += 500;
                    depthOffset += 0.00001f;
                    xOffset -= 20;
                }
            }

            // The list is always created so Update can check Count safely. It stays empty when the
            // score has no HP data.
            graphLine = new List<Line>();

            //Draw the graph
            if (score.hpGraph != null && score.hpGraph.Count > 0)
            {
                // X is mapped from the first-to-last time range onto 186 px starting at x 94. For
                // example, with times 0 to 1000 the scale is 0.186, so time 500 lands at x 187.
                // This assumes the samples are in time order.
                float min = score.hpGraph[0].X;
                float max = score.hpGraph[score.hpGraph.Count - 1].X;

                float scale = 186f / (max - min);
                int graphHeight = 86;
                int graphXoffset = 94;
                int graphYoffset = 373;

                Vector2[] points = score.hpGraph.ToArray();
                for (int i = 0; i < points.Length; i++)
                {
                    points[i].X = (points[i].X - min) * scale + graphXoffset;
                    // The colour of a segment comes from its end point: above half health is
                    // yellow-green, otherwise red.
                    bool stage = points[i].Y > 0.5;
                    // HP is flipped so full health is at the top: 1 maps to y 373 and 0 maps to y
                    // 459.
                    points[i].Y = (1 - points[i].Y) * graphHeight + graphYoffset;
                    // Points are scaled by the window ratio last, so graphLength and the segment
                    // lengths are in final screen units.
                    points[i].X = GameBase.WindowRatio * points[i].X;
                    points[i].Y = GameBase.WindowRatio * points[i].Y;

                    if (i > 0)
                    {
                        Line l = new Line(points[i - 1], points[i], 1, stage ? Color.YellowGreen : Color.Red);
                        graphLine.Add(l);
                        graphLength += l.rho;
                    }
                }
            }

            // The avatar comes from the first scoreboard entry, which must be a
            // ScoreboardEntryExtended or the cast throws.
            pTexture bg = ((ScoreboardEntryExtended)Player.scoreBoard.Entries[0]).spriteAvatar.Texture;

            pSprite s6 = new pSprite(SkinManager.Load(@"ranking-winner"), new Vector2(395, 70), 0.400f, true, Color.White);
            spriteManager.Add(s6);

            if (bg != null)
            {
                pSprite crown = new pSprite(bg, OriginTypes.Centre, new Vector2(457.5f, 142), 0.410f, true, Color.White);
                // Scales the avatar so its longer side is 185 px. For example, a 256x128 texture
                // gets a scale of about 0.72.
                crown.CurrentScale = 185f / Math.Max(crown.Width, crown.Height);
                
                spriteManager.Add(crown);
                // The winner banner and avatar both drop 200 px over 2000 ms while fading in over
                // 1500 ms, so they move together.
                crown.MoveToRelative(new Vector2(0, 200), 2000, EasingTypes.In);
                crown.FadeInFromZero(1500);
            }

            s6.MoveToRelative(new Vector2(0, 200), 2000, EasingTypes.In);
            s6.FadeInFromZero(1500);

            Console.WriteLine("graph length is " + graphLength.ToString());

            // Created last, but before the first Update, which clears it and fills it.
            drawList = new List<Line>();

            base.Initialize();

            GameBase.LoadComplete();

            // While watching a replay, the intro is skipped at once and no applause plays.
            // Otherwise the applause channel is stored for Dispose to stop.
            if (ReplayMode)
            {
                Progress(false);
            }
            else
                ApplauseChannel = AudioEngine.PlaySample(AudioEngine.s_Applause);
        }

        protected void replay_OnClick(object sender, EventArgs e)
        {
            // A replay starts only when Progress returns true, meaning the intro was already over.
            // A click during the intro only skips it.
            if (!LoadingReplay)
                if (Progress(false))
                    LoadReplay();
        }

        protected void retry_OnClick(object sender, EventArgs e)
        {
            // Ignored while an online replay download is pending.
            if (!LoadingReplay)
            {
                AudioEngine.PlaySample(AudioEngine.s_MenuHit);
                GameBase.ChangeMode(OsuModes.Play);
            }
        }

        protected void LoadReplay()
        {
            // Online scores download their replay asynchronously, and score_GotReplayData finishes
            // the switch later. Local scores read their replay from storage only if none is loaded
            // yet.
            if (score.isOnline)
            {
                OnlineLoadReplay(score_GotReplayData);

                return;
            }
            if (score.replay == null || score.replay.Count == 0)
                score.ReadReplayData();

            if (score.replay != null && score.replay.Count > 0)
            {
                AudioEngine.PlaySample(AudioEngine.s_MenuHit);
                // Stops spectating, then hands this score to the input manager as a replay before
                // switching to play mode, where it is picked up.
                StreamingManager.StopSpectating(false);

                InputManager.ReplayMode = true;
                InputManager.ReplayScore = score;
                GameBase.ChangeMode(OsuModes.Play);
            }
            else
                NotificationManager.ShowMessage("This score has no replay data saved!", Color.Red, 5000);
        }

        /// <summary>
        /// Shows a download prompt and attempts to load online replay.
        /// </summary>
        /// <param name="callback">Function to be called on completion.</param>
        private void OnlineLoadReplay(GotReplayDataHandler callback)
        {
            NotificationManager.ShowMessage(@"Downloading replay data...", Color.Violet, 2000);

            // LoadingReplay blocks the replay and retry buttons, and tells Exit to detach the
            // handler if the screen closes before the data arrives.
            LoadingReplay = true;
            score.GetReplayData();
            score.GotReplayData += callback;
        }

        /// <summary>
        /// Occurs when score replay data has been received from network module.
        /// </summary>
        protected void score_GotReplayData(object sender)
        {
            // Detaches itself so the replay starts at most once per download, and clears the
            // loading flag before checking the result.
            score.GotReplayData -= score_GotReplayData;
            LoadingReplay = false;

            // A download that produced no replay leaves the player on this screen, with only a
            // console line written.
            if (score.replay != null)
            {
                StreamingManager.StopSpectating(false);
                AudioEngine.PlaySample(AudioEngine.s_MenuHit);

                InputManager.ReplayMode = true;
                InputManager.ReplayScore = score;
                GameBase.ChangeMode(OsuModes.Play);
            }
            else
                Console.WriteLine(@"error");
        }

        protected void return_OnClick(object sender, EventArgs e)
        {
            Progress(true);
        }

        /// <summary>
        /// Any click anywhere goes through Progress without exit, so during the intro it only skips
        /// the animations.
        /// </summary>
        protected void GameBase_OnClick(object sender, EventArgs e)
        {
            Progress(false);
        }

        /// <summary>
        /// Returns false when it used the call to skip the intro, and true when the intro is
        /// already over. With allowExit it also leaves the screen in that case.
        /// </summary>
        protected bool Progress(bool allowExit)
        {
            // Skipping is possible only within the first 5000 ms and only once. startTime is moved
            // 7000 ms back, so Update sees all digits revealed, the whole graph drawn, and the
            // record prompt due.
            if (GameBase.Time - startTime < 5000 && !forceDisplay)
            {
                forceDisplay = true;
                startTime = GameBase.Time - 7000;

                foreach (pSprite s in this.spriteManager.SpriteList)
                {
                    foreach (Transformation t in s.Transformations)
                    {
                        // Every transformation is squeezed into the 100 ms window ending just
                        // before the new startTime, so each sprite, including mod icons, shows its
                        // end state at once.
                        t.Time1 = startTime - 200;
                        t.Time2 = startTime - 100;
                    }
                }

                // Sprites tagged "ranking" in the global sprite manager, such as the perfect
                // badge, are fast-forwarded the same way.
                foreach (pSprite s in GameBase.spriteManager.GetTagged("ranking"))
                {
                    foreach (Transformation t in s.Transformations)
                    {
                        t.Time1 = startTime - 200;
                        t.Time2 = startTime - 100;
                    }
                }

                return false;
            }

            if (allowExit)
            {
                Exit();
                return true;
            }

            return true;
        }

        private void Exit()
        {
            AudioEngine.PlaySample(AudioEngine.s_MenuBack);
            GameBase.ChangeMode(OsuModes.MatchSetup);

            // A pending online download would otherwise call back later and switch to play mode
            // after the player has left.
            if (LoadingReplay)
                score.GotReplayData -= score_GotReplayData;
        }


        protected void CloseRecord()
        {
        }

        /// <summary>
        /// Marks the prompt as open, so the check in Update does not fire again while it is shown.
        /// </summary>
        protected void PopupRecord()
        {
            recording = true;
        }

        private void rankingDialog_Closed(object sender, EventArgs e)
        {
            // Closing the dialog marks recording as done, so the prompt is not reopened for this
            // screen.
            recording = false;
            recorded = true;
        }
    }
}
