/*
 * Runs a match-three puzzle screen on an 8 by 8 grid. The board object holds the gems, the score
 * and the cascades, while this component mirrors its grid into sprites, turns taps and drags into
 * swaps, and drives one of three modes through a controller. Board events feed back in: a refill
 * starts drop animations, which after a delay continue the cascade and then test for remaining
 * moves, and each cascade wave advances a timed combo whose multiplier is pushed back into the
 * board. Once the controller is over, or moves run out, a bonus phase or an immediate end follows,
 * and the stats tracker records the run. A run token makes scheduled callbacks from an earlier run
 * do nothing after a restart.
 */
using System;
using System.Collections.Generic;
using osu_common.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.GameModes.Menus;
using osu.Helpers;
using GeckoEngine.Helpers;
using osu.Input;
using osu.Localisation;
using osu.Input.Handlers;
using osu.Online;
using osu_common;

namespace osu.GameModes.Play.Rulesets.Bejeweled
{
    /// <summary>
    /// Owns every sprite of the screen through one SpriteManager and subscribes to static keyboard
    /// and mouse events in Initialize, which Dispose removes again; Initialize must run before
    /// Update or Draw, since both dereference the board, controller, combo and sprites it creates.
    /// </summary>
    public class BejeweledGameComponent : DrawableGameComponent
    {
        /// <summary>
        /// Source of gem types, score and cascade state; the sprite arrays are built or refreshed
        /// from its Grid, and the bonus logic also writes that Grid directly.
        /// </summary>
        private BejeweledGameBoard board;
        private BejeweledStatsTracker statsTracker;
        private SpriteManager spriteManager;
        private osu.GameModes.Play.Components.ScoreDisplay scoreDisplay;
        /// <summary>
        /// Dimmed copy of the menu background currently held by the sprite manager, or null when
        /// none is shown.
        /// </summary>
        private pSprite localBackground;

        /// <summary>
        /// Indexed [column, row] like board.Grid; cell (x, y) is centred at gridOffset + (x, y) ×
        /// GRID_SPACING, so with spacing 52 cell (2, 5) sits at offset + (104, 260).
        /// </summary>
        private pSprite[,] jewelSprites;
        /// <summary>
        /// This and the lightning array are overlays sharing the jewel's position; only their alpha
        /// changes, 0.8 when the gem carries the matching flag and 0 otherwise.
        /// </summary>
        private pSprite[,] flameOverlays;
        private pSprite[,] lightningOverlays;
        private pSprite selectionHighlight;
        /// <summary>
        /// Divisor for normal gem scale, fixed from the config when the component is constructed:
        /// JEWEL_SIZE / JEWEL_SCALE gives 64 / 48 ≈ 1.33 for the default textures and 64 / 102 ≈
        /// 0.63 for the Patchouli ones.
        /// </summary>
        private float JEWEL_SCALE = ConfigManager.sBejeweledUsePatchouliGems ? 102 : 48;
        private pText instructionText;
        /// <summary>
        /// Centre of cell (0, 0), set in Initialize so that the 8 × 52 = 416 unit block is centred;
        /// a 1024-wide scaled window gives X = (1024 − 416) / 2 = 304.
        /// </summary>
        private Vector2 gridOffset;
        private const int GRID_SIZE = 8;
        private const float JEWEL_SIZE = 64;
        private const float GRID_SPACING = 52;
        /// <summary>
        /// Angle in radians shared by every hypercube sprite; Update adds 0.002 per elapsed
        /// millisecond, so a 16 ms frame adds 0.032 and a full turn takes about 3142 ms.
        /// </summary>
        private float hypercubeRotation = 0f;

        private pTexture flameTexture;
        private pTexture lightningTexture;
        private pTexture hypercubeTexture;
        /// <summary>
        /// Indexed by (int)gem.Type for every non-hypercube gem, so each branch in Initialize
        /// builds seven textures in the same order.
        /// </summary>
        private pTexture[] gemTextures;

        /// <summary>
        /// Chosen once in the constructor from the mode; RestartGame re-initialises this same
        /// instance instead of replacing it.
        /// </summary>
        private readonly IBejeweledGameModeController modeCtrl;
        private pSpriteText timerText;
        /// <summary>
        /// Set once play stops through bonus time, no moves or an endless end; it blocks input and
        /// combo ticking and keeps bonus time from starting twice.
        /// </summary>
        private bool bonusPhaseStarted;
        /// <summary>
        /// Set when a bonus wave finds nothing left to ignite, or directly for endless; Update and
        /// the R and Escape keys treat it as the game being fully finished.
        /// </summary>
        private bool bonusPhaseCompleted;
        /// <summary>
        /// Lets OnGameFinished save only once per run; RestartGame clears it.
        /// </summary>
        private bool scoreFinalized;

        private pSpriteText classicLevelValueText;
        private pSpriteText classicCurrentLevelText;
        private pSpriteText classicGoalValueText;
        private pSpriteText comboText;
        private pText classicLevelLabelText;
        /// <summary>
        /// Parsed as (score font not from the Osu source &amp;&amp; skin not default) ||
        /// sBejeweledFixText, evaluated once at construction; it only shifts the classic level and
        /// goal labels by a few units.
        /// </summary>
        private bool useModernTextPositions = SkinManager.Load("score-0", true, false, true, SkinSource.All).Source != SkinSource.Osu && !SkinManager.IsDefault || ConfigManager.sBejeweledFixText;
        /// <summary>
        /// GameBase.Time at the previous Update, turning the absolute clock into a per-frame delta
        /// for the controller and the combo.
        /// </summary>
        private int lastTime;

        /// <summary>
        /// Generation counter: delayed callbacks capture its value and return if RestartGame has
        /// incremented it since, so drops and bonus waves from a finished run cannot act on the new
        /// board.
        /// </summary>
        private int runToken;
        /// <summary>
        /// (-1, -1) means no tap selection; only X is tested for the sentinel.
        /// </summary>
        private Point lastSelected = new Point(-1, -1);

        private bool isDraggingGem = false;
        /// <summary>
        /// Cell of the latest jewel click, recorded on every click so that a following drag knows
        /// its origin; (-1, -1) when none.
        /// </summary>
        private Point dragStartCell = new Point(-1, -1);
        private pSprite dragHighlight;
        /// <summary>
        /// Mouse position at that click; a drag begins only once the cursor moves more than 5 units
        /// away from it.
        /// </summary>
        private Vector2 dragStartMousePos;
        /// <summary>
        /// Last adjacent cell the drag passed over; kept while the cursor crosses non-adjacent
        /// cells, so a release there still swaps with it.
        /// </summary>
        private Point? lastValidDragTarget;
        /// <summary>
        /// Combo counter advanced on each cascade wave; its Multiplier is copied into
        /// board.ExternalComboMultiplier on every wave and every frame.
        /// </summary>
        private TimedCombo timedCombo;

        /// <summary>
        /// Only creates the stats tracker and the mode controller; the board, textures and sprites
        /// wait for Initialize, and every other method assumes one of the three cases below was
        /// taken.
        /// </summary>
        public BejeweledGameComponent(Game game, BejeweledGameMode modeType) : base(game)
        {
            statsTracker = new BejeweledStatsTracker(modeType);
            switch (modeType)
            {
                case BejeweledGameMode.Endless:
                    modeCtrl = new EndlessController();
                    break;
                case BejeweledGameMode.Blitz:
                    modeCtrl = new BlitzController(120);
                    break;
                case BejeweledGameMode.Classic:
                    // Twelve per-level goals rising by 250 from 250 to 3000, handed to the classic
                    // controller together with its 60 argument.
                    uint[] classicTargetScores = new uint[12] {
                        250, 500, 750, 1000, 1250, 1500, 1750,
                        2000, 2250, 2500, 2750, 3000
                    };
                    modeCtrl = new ClassicController(60, classicTargetScores);
                    break;
            }
        }

        /// <summary>
        /// Sets up global state, backgrounds, textures, the board and its handlers, then sprites
        /// and HUD, and starts the stats clock last; textures and board must exist before
        /// CreateSpritesFromBoard reads them, and the controller is initialised before Update reads
        /// its values.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            GameBase.LoadComplete();

            // Reports the playing status online; BackButton_OnClick resets it when leaving.
            BanchoClient.UpdateStatus(bStatus.GaldaRexBlitz);

            BejeweledClient.Initialize();

            // Count of basic gem kinds used by the board and by random hypercube ignition; any
            // stored value other than Five or Seven falls back to five and rewrites the config so
            // later reads agree.
            if (ConfigManager.sBejeweledGemCount == BejeweledGemCount.Five)
            {
                BejeweledGameBoard.BasicTypes = 5;
            }
            else if (ConfigManager.sBejeweledGemCount == BejeweledGemCount.Seven)
            {
                BejeweledGameBoard.BasicTypes = 7;
            }
            else
            {
                BejeweledGameBoard.BasicTypes = 5;
                ConfigManager.sBejeweledGemCount = BejeweledGemCount.Five;
            }

            // Seeding lastTime here keeps the first Update's delta small, instead of the whole
            // clock value.
            lastTime = GameBase.Time;

            // These are static events, so the handlers must be removed in Dispose, or the
            // component stays referenced and keeps reacting after the screen closes.
            KeyboardHandler.OnKeyPressed += OnKeyPressed;
            MouseManager.OnDrag += OnMouseDrag;
            MouseManager.OnEndDrag += OnMouseEndDrag;

            // Hides the music overlay during play; Dispose sets its alpha back to 1 and clears
            // updateHack.
            MusicControl.DisableMetadata();
            MusicControl.SpriteManager.Alpha = 0;
            MusicControl.updateHack = true;

            spriteManager = new SpriteManager(true);

            gridOffset = new Vector2(
                (GameBase.WindowWidthScaled - GRID_SIZE * GRID_SPACING) / 2,
                (GameBase.WindowHeightScaled - GRID_SIZE * GRID_SPACING) / 2
            );

            // Outside the cross-menu-bar style, a black full-screen quad sits under a dimmed copy
            // of the menu background that follows background changes; with that style the renderer
            // is updated and drawn in Update and Draw, and only a half-transparent black layer is
            // added here.
            if (ConfigManager.sBackgroundImageSource != Menu.BackgroundImageSource.CrossMenuBar)
            {
                pSprite screenBackground = new pSprite(GameBase.WhitePixel, FieldTypes.Standard,
                    OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.001f, true, Color.Black)
                {
                    CurrentAlpha = 1,
                    UseVectorScale = true,
                    VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    CurrentScale = 1.6f
                };

                spriteManager.Add(screenBackground);

                // Subscribed only in this branch, while Dispose removes it in every case; removing
                // a handler that was never added has no effect on a C# event.
                Menu.BackgroundChanged += OnGlobalBackgroundChanged;
                pSprite globalBg = Menu.MakeBackgroundSprite();
                globalBg.StartColour = new Color(80, 80, 80);
                localBackground = globalBg;
                spriteManager.Add(globalBg);
            }
            else
            {
                pSprite whiteSquare = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                new Vector2(0, 0), 0.02f, true, Color.TransparentBlack)
                {
                    CurrentAlpha = 0.5f,
                    UseVectorScale = true,
                    VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    CurrentScale = 1.6f
                };

                whiteSquare.StartColour = Color.Black;

                spriteManager.Add(whiteSquare);
            }

            // Bottom-left status line reused for instructions, final score, bonus and restart
            // prompts; many later paths overwrite its text.
            instructionText = new pText("",
                16,
                new Vector2(4, GameBase.WindowHeightScaled - 30),
                0.94f,
                true,
                Color.White
            );
            spriteManager.Add(instructionText);

            if (modeCtrl is EndlessController)
            {
                instructionText.Text = LocalisationManager.GetString(OsuString.GaldaRexBlitz_Instructions_Endless);
            }
            else
            {
                instructionText.Text = LocalisationManager.GetString(OsuString.GaldaRexBlitz_Instructions_Default);
            }

            flameTexture = SkinManager.Load("selection-approved", SkinSource.Osu);
            lightningTexture = SkinManager.Load("selection-loved", SkinSource.Osu);
            hypercubeTexture = SkinManager.Load("Hypercube", SkinSource.All);
            // With skin assets, each mode icon prefers the skin's own "mode-*-small" texture when
            // it loaded with a positive height; otherwise it falls back to the old or 2013 name,
            // depending on the skin style and the old-graphics preference.
            if (ConfigManager.sBejeweledUseSkinAssets)
            {
                pTexture std = SkinManager.Load("mode-osu-small", true, false, true, SkinSource.All);
                pTexture flz = SkinManager.Load("mode-fruits-small", true, false, true, SkinSource.All);
                pTexture tko = SkinManager.Load("mode-taiko-small", true, false, true, SkinSource.All);
                pTexture mna = SkinManager.Load("mode-mania-small", true, false, true, SkinSource.All);

                bool stdExists = false, flzExists = false, tkoExists = false, mnaExists = false;
                if (std != null && std.Height > 0)
                {
                    stdExists = true;
                }

                if (flz != null && flz.Height > 0)
                {
                    flzExists = true;
                }

                if (tko != null && tko.Height > 0)
                {
                    tkoExists = true;
                }

                if (mna != null && mna.Height > 0)
                {
                    mnaExists = true;
                }
                // Entry i is the texture for gem type value i; the first and sixth always come
                // from the Osu source.
                gemTextures = new pTexture[]
                {
              SkinManager.Load("options-GaldaRex", SkinSource.Osu),
              SkinManager.Load((stdExists ? "mode-osu-small" : ConfigManager.sSkinStyle == SkinSource.Stable2008 || ConfigManager.sPreferOldGraphics ? "mode-osu-small" : "mode2013-osu-small"), SkinSource.All),
              SkinManager.Load((flzExists ? "mode-fruits-small" : ConfigManager.sSkinStyle == SkinSource.Stable2008 || ConfigManager.sPreferOldGraphics ? "mode-fruits-small" : "mode2013-fruits-small"), SkinSource.All),
              SkinManager.Load((tkoExists ? "mode-taiko-small" : ConfigManager.sSkinStyle == SkinSource.Stable2008 || ConfigManager.sPreferOldGraphics ? "mode-taiko-small" : "mode2013-taiko-small"), SkinSource.All),
              SkinManager.Load((mnaExists ? "mode-mania-small" : ConfigManager.sSkinStyle == SkinSource.Stable2008 || ConfigManager.sPreferOldGraphics ? "mode-mania-small" : "mode2013-mania-small"), SkinSource.All),
              SkinManager.Load("selection-ranked", SkinSource.Osu),
              SkinManager.Load("scorebar-kidanger", SkinSource.All)
                };
            }
            else if (ConfigManager.sBejeweledUsePatchouliGems)
            {
                gemTextures = new pTexture[]
                {
              SkinManager.Load("PatchouliGem1", SkinSource.All),
              SkinManager.Load("PatchouliGem2", SkinSource.All),
              SkinManager.Load("PatchouliGem3", SkinSource.All),
              SkinManager.Load("PatchouliGem4", SkinSource.All),
              SkinManager.Load("PatchouliGem5", SkinSource.All),
              SkinManager.Load("PatchouliGem6", SkinSource.All),
              SkinManager.Load("PatchouliGem7", SkinSource.All)
                };
            }
            else
            {
                gemTextures = new pTexture[]
                {
              SkinManager.Load("options-GaldaRex", SkinSource.Osu),
              SkinManager.Load(ConfigManager.sSkinStyle == SkinSource.Stable2008 || ConfigManager.sPreferOldGraphics ? "mode-osu-small" : "mode2013-osu-small", SkinSource.Osu),
              SkinManager.Load(ConfigManager.sSkinStyle == SkinSource.Stable2008 || ConfigManager.sPreferOldGraphics ? "mode-fruits-small" : "mode2013-fruits-small", SkinSource.Osu),
              SkinManager.Load(ConfigManager.sSkinStyle == SkinSource.Stable2008 || ConfigManager.sPreferOldGraphics ? "mode-taiko-small" : "mode2013-taiko-small", SkinSource.Osu),
              SkinManager.Load(ConfigManager.sSkinStyle == SkinSource.Stable2008 || ConfigManager.sPreferOldGraphics ? "mode-mania-small" : "mode2013-mania-small", SkinSource.Osu),
              SkinManager.Load("selection-ranked", SkinSource.Osu),
              SkinManager.Load("scorebar-kidanger", SkinSource.Osu)
                };
            }

            // The handlers below read the scoreDisplay and timedCombo fields at the moment they
            // fire, not when they are attached, so those fields can be assigned further down.
            board = new BejeweledGameBoard(statsTracker);
            board.OnScoreChanged += (newScore) =>
            {
                scoreDisplay.Update(newScore);
            };
            board.OnBoardRefilled += AnimateDrops;
            // Acts only during live play: advances the combo, pushes its multiplier into the
            // board, and plays a sound for the level when the combo was kept.
            board.OnCascadeWaveStarted += depth =>
            {
                if (bonusPhaseStarted || modeCtrl.IsOver)
                    return;

                bool maintained = timedCombo.Advance();

                board.ExternalComboMultiplier = timedCombo.Multiplier;

                if (maintained)
                {
                    // The sample index stops at 8, so level 11 plays bej_combo_8; when the call
                    // returns -1, a generic sample is played instead with a pitch that rises with
                    // the level.
                    int idx = Math.Min(timedCombo.Level, 8);
                    if (AudioEngine.PlaySamplePitch($"bej_combo_{idx}", 80) == -1)
                    {
                        // Pitch rises 0.06 per level above 2 and stops at 1.35: level 5 gives
                        // 1.18, and level 8 would give 1.36 and is clamped to 1.35.
                        float progressiveChainPitch = 1.0f + ((timedCombo.Level - 2) * 0.06f);
                        if (progressiveChainPitch > 1.35f) progressiveChainPitch = 1.35f;
                        AudioEngine.PlaySamplePitch("bej_combo", 80, progressiveChainPitch);
                    }
                }
            };

            // A fresh combo, with the board multiplier forced to 1 so that play starts unboosted;
            // RestartGame repeats these three steps with the same arguments.
            timedCombo = new TimedCombo(3500, 0.5, 750, 25);
            timedCombo.Reset();
            board.ExternalComboMultiplier = 1.0f;

            jewelSprites = new pSprite[GRID_SIZE, GRID_SIZE];
            flameOverlays = new pSprite[GRID_SIZE, GRID_SIZE];
            lightningOverlays = new pSprite[GRID_SIZE, GRID_SIZE];

            // Marks the tapped cell, or the drag origin while dragging; Draw sets its position and
            // alpha every frame, so it starts invisible.
            selectionHighlight = new pSprite(
                SkinManager.Load("checkbox-unchecked", true, false, true, SkinSource.All),
                FieldTypes.Standard,
                OriginTypes.Centre,
                ClockTypes.Game,
                gridOffset, 0.4f, true, Color.TransparentWhite
            );

            selectionHighlight.CurrentScale = 2.451613f;

            selectionHighlight.CurrentAlpha = 0f;

            spriteManager.Add(selectionHighlight);

            // Green marker for the cell a drag would swap with; also positioned only in Draw.
            dragHighlight = new pSprite(
                SkinManager.Load("checkbox-unchecked", true, false, true, SkinSource.All),
                FieldTypes.Standard,
                OriginTypes.Centre,
                ClockTypes.Game,
                gridOffset,
                0.35f,
                true,
                new Color(24, 232, 21)
            )
            {
                CurrentScale = 2.3225806f,
                CurrentAlpha = 0f
            };
            spriteManager.Add(dragHighlight);

            // Needs the board, the textures and gridOffset set above.
            CreateSpritesFromBoard();

            modeCtrl.Initialize();

            scoreDisplay = new osu.GameModes.Play.Components.ScoreDisplay(spriteManager, Vector2.Zero, true, 1f, true, false, false);
            scoreDisplay.Update(0);

            // Countdown in whole seconds for blitz and classic; Update places it per mode and
            // blanks it for endless.
            timerText = new pSpriteText("0", "score", 1, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, 0), 0.95f, true, Color.White);
            spriteManager.Add(timerText);

            // Anchored bottom-right; Update hides it whenever the combo level is 0 or play has
            // stopped.
            comboText = new pSpriteText("", "score", 1, FieldTypes.Standard, OriginTypes.BottomRight, ClockTypes.Game, new Vector2(GameBase.WindowWidthScaled - 8, GameBase.WindowHeightScaled - 8), 0.95f, true, Color.White);
            comboText.CurrentAlpha = 1f;
            spriteManager.Add(comboText);

            // Classic-only HUD: level label and number at the top-left, goal and round score
            // stacked at the right edge; these fields stay null in other modes, and Update touches
            // them only in its classic branch.
            if (modeCtrl is ClassicController)
            {
                classicLevelLabelText = new pText("Level:",
                    41,
                    new Vector2((useModernTextPositions ? -7 : -5), (useModernTextPositions ? -5 : 0)),
                    0.95f,
                    true,
                    Color.White
                );

                spriteManager.Add(classicLevelLabelText);

                // Placed 5 units right of the measured label width; Update recomputes this
                // position every frame.
                classicLevelValueText = new pSpriteText("1", "score", 1, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(classicLevelLabelText.MeasureText(false).X + 5, 0), 0.95f, true, Color.White);
                spriteManager.Add(classicLevelValueText);

                classicGoalValueText = new pSpriteText("250", "score", 1, FieldTypes.StandardSnapRight, OriginTypes.TopRight, ClockTypes.Game, new Vector2(-1, 30), 0.95f, true, Color.White);
                spriteManager.Add(classicGoalValueText);

                // X is half the goal number's width plus 30, measured on the initial "250" text,
                // after which the label switches to right-edge snapping and a right origin.
                pText classicGoalLabelText = new pText("Goal:",
                    33,
                    new Vector2(classicGoalValueText.MeasureText(false).X / 2 + 30, classicGoalValueText.StartPosition.Y - (useModernTextPositions ? 5 : 0)),
                    0.95f,
                    true,
                    Color.White
                );

                classicGoalLabelText.CurrentScale = 0.67f;

                classicGoalLabelText.Field = FieldTypes.StandardSnapRight;

                classicGoalLabelText.OriginType = OriginTypes.TopRight;
                spriteManager.Add(classicGoalLabelText);

                classicCurrentLevelText = new pSpriteText("0", "score", 1, FieldTypes.StandardSnapRight, OriginTypes.TopRight, ClockTypes.Game, new Vector2(-1, 60), 0.95f, true, Color.White);
                spriteManager.Add(classicCurrentLevelText);
            }

            statsTracker.StartGame();
        }

        /// <summary>
        /// Drops the current dimmed copy, removing and disposing it, then adds a new one only when
        /// a menu background exists and is not flagged Disposable; otherwise just the black base
        /// stays.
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
                pSprite newBg = Menu.MakeBackgroundSprite();
                newBg.StartColour = new Color(80, 80, 80);
                localBackground = newBg;
                spriteManager.Add(localBackground);
            }
        }

        /// <summary>
        /// Adds one jewel sprite and two overlays for each of the 64 cells and stores them in the
        /// arrays; it always adds new sprites, so RestartGame removes the old ones first. Each
        /// jewel's Tag holds its cell, which OnJewelClicked reads back.
        /// </summary>
        private void CreateSpritesFromBoard()
        {
            for (int x = 0; x < GRID_SIZE; x++)
            {
                for (int y = 0; y < GRID_SIZE; y++)
                {
                    Vector2 pos = gridOffset + new Vector2(x * GRID_SPACING, y * GRID_SPACING);
                    Gem gem = board.Grid[x, y];

                    pTexture texture;
                    Color color;

                    // Hypercubes use their own texture in white at the shared angle;
                    // UpdateHypercubeRotation later recolours them by that angle.
                    if (gem.Type == GemType.Hypercube)
                    {
                        texture = hypercubeTexture;
                        color = Color.White;
                    }
                    else
                    {
                        texture = gemTextures[(int)gem.Type];
                        color = !ConfigManager.sBejeweledUsePatchouliGems ? GetGemColor(gem.Type) : GetPatchouliGemColor(gem.Type);
                    }

                    pSprite sprite = new pSprite(texture,
                        FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                        pos, 0.4f, true, color);
                    // Ladybug and KiaiDanger get fixed scales only with the default textures; with
                    // Patchouli gems they fall through to JEWEL_SIZE / JEWEL_SCALE like the other
                    // gems.
                    if (gem.Type == GemType.Ladybug && !ConfigManager.sBejeweledUsePatchouliGems)
                    {
                        sprite.CurrentScale = 0.1f;
                    }
                    else if (gem.Type == GemType.KiaiDanger && !ConfigManager.sBejeweledUsePatchouliGems)
                    {
                        sprite.CurrentScale = 0.516129f;
                    }
                    else if (gem.Type == GemType.Hypercube)
                    {
                        sprite.CurrentScale = 0.66666666f;
                        sprite.CurrentRotation = hypercubeRotation;
                    }
                    else
                    {
                        sprite.CurrentScale = JEWEL_SIZE / JEWEL_SCALE;
                        sprite.CurrentRotation = 0;
                    }
                    sprite.IsClickable = true;
                    sprite.Tag = new Point(x, y);
                    sprite.OnClick += OnJewelClicked;
                    spriteManager.Add(sprite);
                    jewelSprites[x, y] = sprite;

                    pSprite flameOverlay = new pSprite(flameTexture,
                        FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                        pos, 0.5f, true, Color.White);
                    flameOverlay.CurrentScale = 1f;
                    flameOverlay.CurrentAlpha = gem.IsFlame ? 0.8f : 0f;
                    spriteManager.Add(flameOverlay);
                    flameOverlays[x, y] = flameOverlay;

                    pSprite lightningOverlay = new pSprite(lightningTexture,
                        FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                        pos, 0.45f, true, Color.White);
                    lightningOverlay.CurrentScale = 1f;
                    lightningOverlay.CurrentAlpha = gem.IsLightning ? 0.8f : 0f;
                    spriteManager.Add(lightningOverlay);
                    lightningOverlays[x, y] = lightningOverlay;
                }
            }
        }

        /// <summary>
        /// Tap flow: the first tap selects, tapping the same cell clears it, tapping an adjacent
        /// cell asks the board to swap, and tapping a non-adjacent cell clears the selection
        /// without selecting the new cell. Every click also records the drag origin, so a press
        /// that turns into a drag starts here.
        /// </summary>
        private void OnJewelClicked(object sender, EventArgs e)
        {
            // Once the controller is over or bonus time has begun, clicks are ignored and only the
            // bonus logic changes the board.
            if (modeCtrl.IsOver || bonusPhaseStarted) return;

            Point pos = (Point)((pSprite)sender).Tag;

            dragStartCell = pos;
            dragStartMousePos = MouseManager.MousePosition;

            if (lastSelected.X < 0)  // no selection yet
            {
                lastSelected = pos;
                return;
            }

            if (pos == lastSelected)  // deselect
            {
                lastSelected = new Point(-1, -1);
                return;
            }

            // fallback tap-swap
            if (IsAdjacent(lastSelected, pos))
            {
                // The board decides whether the swap is legal; the selection is cleared in either
                // case.
                board.TrySwap(lastSelected, pos);
            }

            lastSelected = new Point(-1, -1);
        }

        /// <summary>
        /// True only for orthogonal neighbours: (2, 3) and (3, 3) give dx 1 and dy 0, so true; (2,
        /// 3) and (3, 4) are diagonal, so false; the same cell gives 0 and 0, so false.
        /// </summary>
        private bool IsAdjacent(Point pos1, Point pos2)
        {
            int dx = Math.Abs(pos1.X - pos2.X);
            int dy = Math.Abs(pos1.Y - pos2.Y);
            return (dx == 1 && dy == 0) || (dx == 0 && dy == 1);
        }

        /// <summary>
        /// Refreshes texture, colour, scale and overlay alpha of the existing sprites from the
        /// board without moving them, leaving positions to AnimateDrops; non-hypercube rotation is
        /// reset to 0 each time.
        /// </summary>
        private void UpdateSpritesFromBoard()
        {
            for (int x = 0; x < GRID_SIZE; x++)
            {
                for (int y = 0; y < GRID_SIZE; y++)
                {
                    Gem gem = board.Grid[x, y];
                    pSprite sprite = jewelSprites[x, y];
                    pSprite flameOverlay = flameOverlays[x, y];
                    pSprite lightningOverlay = lightningOverlays[x, y];

                    if (gem.Type == GemType.Hypercube)
                    {
                        sprite.Texture = hypercubeTexture;
                        sprite.StartColour = Color.White;
                        sprite.CurrentScale = 0.66666666f;
                        sprite.CurrentRotation = hypercubeRotation;
                    }
                    else
                    {
                        sprite.Texture = gemTextures[(int)gem.Type];
                        sprite.StartColour = !ConfigManager.sBejeweledUsePatchouliGems ? GetGemColor(gem.Type) : GetPatchouliGemColor(gem.Type);
                        if (gem.Type == GemType.Ladybug && !ConfigManager.sBejeweledUsePatchouliGems)
                        {
                            sprite.CurrentScale = 0.1f;
                        }
                        else if (gem.Type == GemType.KiaiDanger && !ConfigManager.sBejeweledUsePatchouliGems)
                        {
                            sprite.CurrentScale = 0.516129f;
                        }
                        else
                        {
                            sprite.CurrentScale = JEWEL_SIZE / JEWEL_SCALE;
                        }
                        sprite.CurrentRotation = 0;
                    }

                    flameOverlay.CurrentAlpha = gem.IsFlame ? 0.8f : 0;
                    lightningOverlay.CurrentAlpha = gem.IsLightning ? 0.8f : 0;
                }
            }
        }

        /// <summary>
        /// Handles the board's refill event. It first syncs every sprite to the new grid, then
        /// moves each dropped cell's sprite back to its origin row and slides it down. The cascade
        /// resumes after the longest slide plus 50 ms, or at once when nothing moved.
        /// </summary>
        private void AnimateDrops(List<BejeweledGameBoard.GemDrop> drops)
        {
            UpdateSpritesFromBoard();

            int maxDelay = 0;

            foreach (var drop in drops)
            {
                Vector2 startPos = gridOffset + new Vector2(drop.Column * GRID_SPACING, drop.FromRow * GRID_SPACING);
                Vector2 endPos = gridOffset + new Vector2(drop.Column * GRID_SPACING, drop.ToRow * GRID_SPACING);

                // Slide time grows with distance: Speed 40 over rows 1 to 4 gives 40 × 3 = 120,
                // and if that is the longest slide the cascade continues after 170.
                int animationDelay = drop.Speed * Math.Abs(drop.ToRow - drop.FromRow);
                if (animationDelay > maxDelay) maxDelay = animationDelay;

                // Looked up at ToRow because UpdateSpritesFromBoard has already given that cell's
                // sprite the fallen gem's look.
                pSprite sprite = jewelSprites[drop.Column, drop.ToRow];
                pSprite flameOverlay = flameOverlays[drop.Column, drop.ToRow];
                pSprite lightningOverlay = lightningOverlays[drop.Column, drop.ToRow];

                sprite.CurrentPosition = startPos;
                if (flameOverlay != null) flameOverlay.CurrentPosition = startPos;
                if (lightningOverlay != null) lightningOverlay.CurrentPosition = startPos;

                sprite.MoveTo(endPos, animationDelay, EasingTypes.None);
                flameOverlay?.MoveTo(endPos, animationDelay, EasingTypes.None);
                lightningOverlay?.MoveTo(endPos, animationDelay, EasingTypes.None);
            }

            // Captured so that a restart during the delay makes the callback return instead of
            // continuing a cascade on the new board.
            int token = runToken; // capture current run

            if (maxDelay > 0)
            {
                GameBase.Scheduler.AddDelayed(() =>
                {
                    if (token != runToken) 
                        return;
                    ContinueCascade(token);
                }, maxDelay + 50, false);
            }
            else
            {
                ContinueCascade(token);
            }
        }

        /// <summary>Called after drop animations finish to check for chain reactions.</summary>
        private void ContinueCascade(int token)
        {
            // Stale calls from a previous run stop here before touching the board.
            if (token != runToken)
                return;

            board.ContinueCascades();

            // The no-moves check runs only when cascadeDepthThisMove reads 0 after continuing, the
            // controller is not over and bonus time has not begun, so it cannot fire during the
            // bonus waves.
            if (board.cascadeDepthThisMove == 0)
            {
                if (!modeCtrl.IsOver)
                {
                    if (!bonusPhaseStarted && !board.HasValidMoves())
                    {
                        HandleNoMoreMoves();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the scenario where board has no valid moves by ending the game or starting bonus time.
        /// </summary>
        private void HandleNoMoreMoves()
        {
            // Endless ends at once: the score is saved and both bonus flags are set, which stops
            // input and the combo. Classic and Blitz force the controller to end and start bonus
            // time, whose text replaces the final-score line set just before it.
            if (modeCtrl is EndlessController)
            {
                instructionText.Text = string.Format(LocalisationManager.GetString(OsuString.GaldaRexBlitz_GameEnded_FinalScore_PressR), board.Score);
                modeCtrl.ForceEnd();
                OnGameFinished();

                bonusPhaseStarted = true;
                bonusPhaseCompleted = true;
                return;
            }
            else if (modeCtrl is ClassicController)
            {
                instructionText.Text = string.Format(LocalisationManager.GetString(OsuString.GaldaRexBlitz_FinalScore), board.Score);
                modeCtrl.ForceEnd();

                if (!bonusPhaseStarted)
                {
                    bonusPhaseStarted = true;
                    instructionText.Text = LocalisationManager.GetString(OsuString.GaldaRexBlitz_NoMoreMoves_BonusTime);
                    BeginBonusTime();
                }
            }
            else if (modeCtrl is BlitzController)
            {
                instructionText.Text = string.Format(LocalisationManager.GetString(OsuString.GaldaRexBlitz_FinalScore), board.Score);
                modeCtrl.ForceEnd();

                if (!bonusPhaseStarted)
                {
                    bonusPhaseStarted = true;
                    instructionText.Text = LocalisationManager.GetString(OsuString.GaldaRexBlitz_NoMoreMoves_BonusTime);
                    BeginBonusTime();
                }
            }
        }

        /// <summary>
        /// Tints for the default textures: Taiko switches to an orange tint with seven gems, and
        /// Ladybug and any unlisted type stay white.
        /// </summary>
        private Color GetGemColor(GemType type)
        {
            switch (type)
            {
                case GemType.Ladybug:
                    return Color.White;
                case GemType.Standard:
                    return new Color(4, 217, 255);
                case GemType.Fruits:
                    return new Color(100, 255, 100);
                case GemType.Taiko:
                    return (ConfigManager.sBejeweledGemCount == BejeweledGemCount.Seven ? new Color(241, 155, 58) : new Color(255, 255, 100));
                case GemType.Mania:
                    return new Color(255, 100, 255);
                default:
                    return Color.White;
            }
        }

        /// <summary>
        /// Tints for the Patchouli textures, one fixed colour per type and white for any type not
        /// listed.
        /// </summary>
        private Color GetPatchouliGemColor(GemType type)
        {
            switch (type)
            {
                case GemType.Ladybug:
                    return Color.White;
                case GemType.Standard:
                    return new Color(255, 0, 255);
                case GemType.Fruits:
                    return new Color(0, 255, 255);
                case GemType.Taiko:
                    return new Color(255, 0, 0);
                case GemType.Mania:
                    return new Color(255, 255, 0);
                case GemType.Heart:
                    return new Color(0, 255, 0);
                case GemType.KiaiDanger:
                    return new Color(255, 175, 0);
                default:
                    return Color.White;
            }
        }

        /// <summary>
        /// Turns every hypercube sprite to the shared angle and sets its hue from it at lightness
        /// 0.5 and full saturation, so the colour cycles once per turn: angle 7.0 wraps to about
        /// 0.717, which is 0.114 of a turn, giving a hue near 41°.
        /// </summary>
        private void UpdateHypercubeRotation()
        {
            for (int x = 0; x < GRID_SIZE; x++)
            {
                for (int y = 0; y < GRID_SIZE; y++)
                {
                    if (board.Grid[x, y].Type == GemType.Hypercube)
                    {
                        pSprite sprite = jewelSprites[x, y];
                        sprite.CurrentRotation = hypercubeRotation;

                        double hue = (hypercubeRotation % (Math.PI * 2) / (Math.PI * 2) * 360);
                        double luma = 0.5;
                        double sat = 1.0;
                        int r, g, b;
                        ColourHelper.HlsToRgb(hue, luma, sat, out r, out g, out b);
                        sprite.StartColour = new Color((byte)r, (byte)g, (byte)b);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the wave chain with the current run token; callers have already set
        /// bonusPhaseStarted, and it is set again here.
        /// </summary>
        private void BeginBonusTime()
        {
            AudioEngine.PlaySample("bej_bonus_start");
            bonusPhaseStarted = true;
            instructionText.Text = LocalisationManager.GetString(OsuString.GaldaRexBlitz_BonusTime);
            NextBonusWave(runToken);
        }

        /// <summary>
        /// One bonus step: snapshot every flame, lightning and hypercube cell, fire each, collapse
        /// and refill, then repeat after 500 ms. When a scan finds none, bonus time completes and
        /// the tracker is stopped and asked for a record; that record is saved only later through
        /// OnGameFinished.
        /// </summary>
        private void NextBonusWave(int token)
        {
            if (token != runToken)
                return;

            var ignitions = new List<Point>();

            for (int x = 0; x < GRID_SIZE; x++)
            {
                for (int y = 0; y < GRID_SIZE; y++)
                {
                    Gem gem = board.Grid[x, y];
                    if (gem.IsFlame || gem.IsLightning || gem.Type == GemType.Hypercube)
                    {
                        ignitions.Add(new Point(x, y));
                    }
                }
            }

            if (ignitions.Count == 0)
            {
                // Completing the bonus makes Update switch the status line to the restart prompt.
                bonusPhaseCompleted = true;
                AudioEngine.PlaySample("bej_bonus_end");
                instructionText.Text = string.Format(LocalisationManager.GetString(OsuString.GaldaRexBlitz_FinalScore), board.Score);

                statsTracker.EndGame();
                statsTracker.GenerateScoreRecord(board.Score);
                return;
            }

            // The tracker sees the grid before any of this wave's effects change it.
            statsTracker.RecordBonusTimeIgnition(ignitions, board.Grid);

            foreach (var pos in ignitions)
            {
                // Re-read from the grid because an earlier ignition in the same wave may have
                // changed this cell; a cell that no longer matches any branch is skipped.
                Gem gem = board.Grid[pos.X, pos.Y];

                if (gem.IsFlame)
                {
                    board.ProcessFlameEffect(pos);
                    // The source cell is emptied after its effect so that the refill below
                    // replaces it.
                    board.Grid[pos.X, pos.Y] = new Gem(GemType.Empty);
                }
                else if (gem.IsLightning)
                {
                    board.ProcessLightningEffect(pos);
                    board.Grid[pos.X, pos.Y] = new Gem(GemType.Empty);
                }
                else if (gem.Type == GemType.Hypercube)
                {
                    // A hypercube swaps with a random non-empty, non-hypercube neighbour; with
                    // none, it ignites with a random type value from 0 to BasicTypes − 1.
                    List<Point> adjacent = GetAdjacentNormalGems(pos);
                    if (adjacent.Count > 0)
                    {
                        Point target = adjacent[GameBase.random.Next(adjacent.Count)];
                        board.TrySwap(pos, target);
                    }
                    else
                    {
                        GemType t = (GemType)GameBase.random.Next(BejeweledGameBoard.BasicTypes);
                        board.ProcessHypercubeIgnite(pos, t);
                    }
                }
            }

            // Refill drops animate as in normal play; the ContinueCascade that follows skips the
            // no-moves check because bonusPhaseStarted is set.
            var drops = board.CollapseAndRefill();
            AnimateDrops(drops);

            // The 500 ms wave delay does not depend on the slide lengths, and the token check ends
            // the chain after a restart.
            GameBase.Scheduler.AddDelayed(() =>
            {
                if (token != runToken)
                    return;
                NextBonusWave(token);
            }, 500);
        }

        /// <summary>
        /// Tests the four orthogonal neighbours in up, right, down, left order and skips cells off
        /// the grid, so corner (0, 0) only tests (1, 0) and (0, 1).
        /// </summary>
        private List<Point> GetAdjacentNormalGems(Point pos)
        {
            var result = new List<Point>();
            var dirs = new Point[] { new Point(0, -1), new Point(1, 0), new Point(0, 1), new Point(-1, 0) };
            foreach (var d in dirs)
            {
                int nx = pos.X + d.X;
                int ny = pos.Y + d.Y;
                if (nx >= 0 && nx < GRID_SIZE && ny >= 0 && ny < GRID_SIZE)
                {
                    Gem g = board.Grid[nx, ny];
                    if (!g.IsEmpty() && g.Type != GemType.Hypercube)
                    {
                        result.Add(new Point(nx, ny));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Turns a press into a drag once the cursor moves more than 5 units from the click
        /// position, clearing any tap selection, then tracks the last adjacent cell passed over. It
        /// returns true only while a drag is active.
        /// </summary>
        private bool OnMouseDrag(object sender, EventArgs e)
        {
            if (modeCtrl.IsOver || bonusPhaseStarted) return false;

            if (!isDraggingGem && dragStartCell.X >= 0)
            {
                float dragThreshold = 5.0f;
                if (Vector2.Distance(MouseManager.MousePosition, dragStartMousePos) > dragThreshold)
                {
                    isDraggingGem = true;
                    lastSelected = new Point(-1, -1);
                    lastValidDragTarget = null;
                }
            }

            if (isDraggingGem)
            {
                Point? currentTarget = GetGemUnderMouse(MouseManager.MousePosition);

                if (currentTarget.HasValue)
                {
                    // Going back over the origin clears the target, so a release after that swaps
                    // nothing; non-adjacent cells leave the previous target in place.
                    if (currentTarget.Value == dragStartCell)
                    {
                        lastValidDragTarget = null;
                    }
                    else if (IsAdjacent(dragStartCell, currentTarget.Value))
                    {
                        lastValidDragTarget = currentTarget.Value;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Finishes a drag: a release on the origin cancels; otherwise the swap uses the last
        /// adjacent target seen during the drag, even when the button is released elsewhere. Every
        /// path clears the drag state.
        /// </summary>
        private void OnMouseEndDrag(object sender, EventArgs e)
        {
            // A press that never crossed the threshold is not a drag; only its origin is cleared,
            // and any tap selection stays.
            if (!isDraggingGem || dragStartCell.X < 0)
            {
                dragStartCell = new Point(-1, -1);
                lastValidDragTarget = null;
                return;
            }

            Point? releaseTarget = GetGemUnderMouse(MouseManager.MousePosition);

            // If released on the starting gem, cancel
            if (releaseTarget.HasValue && releaseTarget.Value == dragStartCell)
            {
                isDraggingGem = false;
                dragStartCell = new Point(-1, -1);
                lastValidDragTarget = null;
                return;
            }

            // Try to swap at the last valid drag target
            if (lastValidDragTarget.HasValue && lastValidDragTarget.Value != dragStartCell && IsAdjacent(dragStartCell, lastValidDragTarget.Value))
            {
                board.TrySwap(dragStartCell, lastValidDragTarget.Value);
            }

            isDraggingGem = false;
            dragStartCell = new Point(-1, -1);
            lastValidDragTarget = null;
        }

        /// <summary>
        /// Finds the cell under the cursor, first by each sprite's Hovering flag and then by the
        /// mouse point lying inside a visible sprite's rectangle; the first match in column-major
        /// order wins, and null means no gem is under the mouse.
        /// </summary>
        private Point? GetGemUnderMouse(Vector2 mousePos)
        {
            // First check for direct hovering by ANY gem, including selected one
            for (int x = 0; x < GRID_SIZE; x++)
            {
                for (int y = 0; y < GRID_SIZE; y++)
                {
                    pSprite gemSprite = jewelSprites[x, y];
                    if (gemSprite != null && gemSprite.Hovering)
                    {
                        return new Point(x, y);
                    }
                }
            }

            // If Hovering fails, check the sprite bounds
            for (int x = 0; x < GRID_SIZE; x++)
            {
                for (int y = 0; y < GRID_SIZE; y++)
                {
                    pSprite gemSprite = jewelSprites[x, y];
                    if (gemSprite != null && gemSprite.IsVisible)
                    {
                        Rectangle gemBounds = gemSprite.Rectangle;
                        if (gemBounds.Contains(MouseManager.MousePoint))
                        {
                            return new Point(x, y);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Starts a new run on the same board and controller. The optional save comes first, so the
        /// finished run's score is recorded before board.Initialize replaces it, and runToken is
        /// bumped before any other state changes so that pending drops and bonus waves exit.
        /// </summary>
        private void RestartGame(bool finalizeIfConcluded)
        {
            if (finalizeIfConcluded)
            {
                OnGameFinished();
            }

            runToken++;

            board.cascadeDepthThisMove = 0;
            lastSelected = new Point(-1, -1);
            isDraggingGem = false;
            dragStartCell = new Point(-1, -1);
            lastValidDragTarget = null;
            // The tracker is reset and started again, and scoreFinalized is cleared so this run
            // can be saved once.
            statsTracker.Reset();
            scoreFinalized = false;
            statsTracker.StartGame();
            bonusPhaseStarted = false;
            bonusPhaseCompleted = false;
            board.Initialize();
            modeCtrl.Initialize();

            timedCombo = new TimedCombo(3500, 0.5, 750, 25);
            timedCombo.Reset();
            board.ExternalComboMultiplier = 1.0f;

            // Blitz gets an extra AdvanceOrRestart call after Initialize.
            if (modeCtrl is BlitzController)
            {
                modeCtrl.AdvanceOrRestart();
            }

            for (int x = 0; x < GRID_SIZE; x++)
            {
                for (int y = 0; y < GRID_SIZE; y++)
                {
                    // Old sprites leave the manager before CreateSpritesFromBoard adds new ones;
                    // otherwise both sets would be drawn and clickable.
                    if (jewelSprites[x, y] != null) spriteManager.Remove(jewelSprites[x, y]);
                    if (flameOverlays[x, y] != null) spriteManager.Remove(flameOverlays[x, y]);
                    if (lightningOverlays[x, y] != null) spriteManager.Remove(lightningOverlays[x, y]);
                }
            }

            CreateSpritesFromBoard();

            scoreDisplay?.Update(0);

            if (modeCtrl is EndlessController)
            {
                instructionText.Text = LocalisationManager.GetString(OsuString.GaldaRexBlitz_Instructions_Endless);
            }
            else
            {
                instructionText.Text = LocalisationManager.GetString(OsuString.GaldaRexBlitz_Instructions_Default);
            }
        }

        /// <summary>
        /// Persists the record through the score storage and then prints its storage statistics.
        /// </summary>
        private void ViewStats(ScoreRecord record)
        {
            BejeweledScoreStorage.SaveScore(record);

            BejeweledScoreStorage.PrintStorageStats();
        }

        /// <summary>
        /// Each frame: advance the hypercube spin, pass the clock delta to the controller, tick or
        /// reset the combo, refresh the HUD for the mode, and move into bonus time once the
        /// controller is over.
        /// </summary>
        public override void Update()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
                CrossMenuBarBackgroundRenderer.Update();

            float dt = (float)GameBase.ElapsedMilliseconds;

            // Hypercube rotation animation
            hypercubeRotation += dt * 0.002f;
            UpdateHypercubeRotation();

            int currentTime = GameBase.Time;
            // Delta from the game clock: readings of 10000 and then 10016 give 16 ms; this is
            // separate from the ElapsedMilliseconds used for the spin.
            int elapsedMs = currentTime - lastTime;
            lastTime = currentTime;

            modeCtrl.Update(elapsedMs, board);

            // The combo only runs down during live play; once play stops it is reset on every
            // frame.
            if (!bonusPhaseStarted && !modeCtrl.IsOver)
                timedCombo.Tick(elapsedMs);
            else
                timedCombo.Reset();

            // Re-applied every frame so that the board always scores with the combo's current
            // multiplier, including after it runs down.
            board.ExternalComboMultiplier = timedCombo.Multiplier;

            // Update combo display
            if (bonusPhaseStarted || modeCtrl.IsOver || timedCombo.Level <= 0)
            {
                comboText.CurrentAlpha = 0f;
            }
            else
            {
                // The "0.0x" format shows one decimal with a literal x, so 1.5 becomes "1.5x".
                comboText.Text = timedCombo.Multiplier.ToString("0.0x");
                comboText.CurrentAlpha = 1f;
            }

            // Classic places the level number after its label each frame, moves the timer below
            // it, and shows the goal and round score from the controller; the tracker gets the
            // level as the current round. The timer text stops changing once bonus time starts.
            if (modeCtrl is ClassicController classicModeCtrl)
            {
                classicLevelValueText.Text = classicModeCtrl.CurrentLevel.ToString();
                statsTracker.SetCurrentRound((uint)classicModeCtrl.CurrentLevel);
                float labelWidth = classicLevelLabelText.MeasureText(false).X;
                classicLevelValueText.CurrentPosition = new Vector2(labelWidth + 5, 0);

                timerText.CurrentPosition = new Vector2(0, 30);
                if (!bonusPhaseStarted)
                {
                    timerText.Text = (classicModeCtrl.TimeRemainingMs / 1000).ToString();
                }

                classicGoalValueText.Text = classicModeCtrl.TargetScore.ToString();
                classicCurrentLevelText.Text = classicModeCtrl.CurrentRoundScore.ToString();

                classicLevelLabelText.CurrentAlpha = 1f;
                classicLevelValueText.CurrentAlpha = 1f;
            }
            else if (modeCtrl is BlitzController blitzModeCtrl)
            {
                // Blitz keeps the timer at the top-left corner.
                timerText.CurrentPosition = Vector2.Zero;
                if (!bonusPhaseStarted)
                {
                    timerText.Text = ((blitzModeCtrl.TimeRemainingMs / 1000)).ToString();
                }
            }
            else
            {
                timerText.Text = "";
            }

            // Bonus time starts once when the controller is over; after the bonus completes, the
            // status line is set to the restart prompt on every frame.
            if (modeCtrl.IsOver)
            {
                if (!bonusPhaseStarted)
                {
                    bonusPhaseStarted = true;
                    instructionText.Text = LocalisationManager.GetString(OsuString.GaldaRexBlitz_BonusTime);
                    BeginBonusTime();
                }
                else if (bonusPhaseCompleted)
                {
                    instructionText.Text = LocalisationManager.GetString(OsuString.GaldaRexBlitz_GameOver_PressRToRestart);
                }
            }

            base.Update();
        }

        /// <summary>
        /// Positions the highlights from input state before drawing: a tap selection shows the
        /// selection highlight when not dragging; during a drag that sprite marks the origin, and
        /// the green one marks the adjacent cell under the cursor or, failing that, the last valid
        /// target.
        /// </summary>
        public override void Draw()
        {
            if (ConfigManager.sBackgroundImageSource == Menu.BackgroundImageSource.CrossMenuBar)
                CrossMenuBarBackgroundRenderer.Draw();

            // Keep the selection highlight at the selected gem
            if (lastSelected.X >= 0 && !isDraggingGem)
            {
                Vector2 selectedGemPos = gridOffset + new Vector2(lastSelected.X * GRID_SPACING, lastSelected.Y * GRID_SPACING);
                selectionHighlight.CurrentPosition = selectedGemPos;
                selectionHighlight.CurrentAlpha = 0.9f;
            }
            else
            {
                selectionHighlight.CurrentAlpha = 0f;
            }

            // Update drag highlights
            if (isDraggingGem && dragStartCell.X >= 0)
            {
                // Always highlight the starting gem when dragging
                Vector2 startPos = gridOffset + new Vector2(dragStartCell.X * GRID_SPACING, dragStartCell.Y * GRID_SPACING);
                selectionHighlight.CurrentPosition = startPos;
                selectionHighlight.CurrentAlpha = 0.9f;

                Point? dragTargetPos = null;

                // First try to get current mouse target
                Point? currentTarget = GetGemUnderMouse(MouseManager.MousePosition);
                if (currentTarget.HasValue && currentTarget.Value != dragStartCell && IsAdjacent(dragStartCell, currentTarget.Value))
                {
                    dragTargetPos = currentTarget;
                }
                // Otherwise use last valid target if we have one
                else if (lastValidDragTarget.HasValue)
                {
                    dragTargetPos = lastValidDragTarget;
                }

                // Highlight the target gem if we have one
                if (dragTargetPos.HasValue)
                {
                    Vector2 targetPos = gridOffset + new Vector2(dragTargetPos.Value.X * GRID_SPACING, dragTargetPos.Value.Y * GRID_SPACING);
                    dragHighlight.CurrentPosition = targetPos;
                    dragHighlight.CurrentAlpha = 0.75f;
                }
                else
                {
                    dragHighlight.CurrentAlpha = 0f;
                }
            }
            else
            {
                dragHighlight.CurrentAlpha = 0f;
            }

            // Update score display animation
            if (scoreDisplay != null)
            {
                // The parameterless call advances the score counter's animation each frame, while
                // the board's score event supplies new totals.
                scoreDisplay.Update();
            }

            spriteManager.Draw();
            base.Draw();
        }

        /// <summary>
        /// Stops the tracker, builds a record from the current board score and saves it;
        /// scoreFinalized limits this to once per run.
        /// </summary>
        private void OnGameFinished()
        {
            if (scoreFinalized)
            {
                return;
            }

            scoreFinalized = true;

            if (statsTracker != null)
            {
                statsTracker.EndGame();

                ScoreRecord gameRecord = statsTracker.GenerateScoreRecord(board.Score);
                ViewStats(gameRecord);
            }
        }

        /// <summary>
        /// Reached from Escape or E in endless mode while play is running: shows the final score,
        /// saves it, and sets both bonus flags so that input and the combo stop; the controller
        /// itself is not ended here.
        /// </summary>
        private void EndEndlessGame()
        {
            if (modeCtrl is EndlessController)
            {
                instructionText.Text = string.Format(LocalisationManager.GetString(OsuString.GaldaRexBlitz_NoMoreMoves_GameOver_FinalScore_PressR), board.Score);
                OnGameFinished();

                // Set state to mimic other modes (so R key works to restart)
                bonusPhaseStarted = true;
                bonusPhaseCompleted = true;
            }
        }

        /// <summary>
        /// Escape always returns to the mode selector, first saving an endless run still in play or
        /// a fully finished game; E ends an endless run early; R restarts and saves only when the
        /// controller is over and bonus time has completed. Other keys return false.
        /// </summary>
        private bool OnKeyPressed(object sender, Keys key)
        {
            if (key == Keys.Escape)
            {
                if (modeCtrl is EndlessController && !modeCtrl.IsOver && !bonusPhaseStarted)
                {
                    EndEndlessGame();
                }
                else if (modeCtrl.IsOver && bonusPhaseCompleted)
                {
                    OnGameFinished();
                }

                BackButton_OnClick(null, null);
                return true;
            }

            if (key == Keys.E && modeCtrl is EndlessController && !modeCtrl.IsOver && !bonusPhaseStarted)
            {
                EndEndlessGame();
                return true;
            }

            if (key == Keys.R)
            {
                // Determine if we should finalize (only if the game is actually over and bonus phase finished)
                bool shouldFinalize = modeCtrl.IsOver && bonusPhaseCompleted;
                RestartGame(shouldFinalize);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps the music playing across the switch back to the mode selector and resets the
        /// online status.
        /// </summary>
        private void BackButton_OnClick(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuBack, true);
            GameBase.ChangeMode(OsuModes.BejeweledModeSelector);
            BanchoClient.UpdateStatus();
        }

        /// <summary>
        /// Unhooks every static event subscribed in Initialize, restores the music overlay hidden
        /// there, and disposes the sprite manager along with the sprites it holds.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                KeyboardHandler.OnKeyPressed -= OnKeyPressed;
                MouseManager.OnDrag -= OnMouseDrag;
                MouseManager.OnEndDrag -= OnMouseEndDrag;

                Menu.BackgroundChanged -= OnGlobalBackgroundChanged;

                MusicControl.SpriteManager.Alpha = 1f;
                MusicControl.updateHack = false;

                spriteManager.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
