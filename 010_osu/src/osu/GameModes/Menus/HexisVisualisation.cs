/*
 * Draws a menu background made of a grid of overlapping square sprites that works as a spectrum
 * bar display: the top 20 rows light up column by column from smoothed FFT energy, and the rows
 * below stay fully opaque. The whole grid moves as one sheet, rotated, zoomed and offset while
 * easing toward random targets that change every few seconds. Blocks are built lazily on the first
 * Update or Draw. Update reads the audio levels, advances the motion and writes sprite state, then
 * sets a flag so the next Draw does not repeat that work. Every sprite lives in one SpriteManager,
 * which Dispose releases.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Primitives;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Helpers;

namespace osu.GameModes.Menus
{
    internal class HexisVisualisation : Visualisation
    {
        /// <summary>
        /// Rows 0 to 19 are the audio-driven rows, and the 38 static rows sit below them, for 58
        /// rows in all.
        /// </summary>
        private const int STATIC_ROWS = 38;
        private const int VISUAL_ROWS = 20;
        private const int TOTAL_ROWS = STATIC_ROWS + VISUAL_ROWS;

        private const float BLOCK_WIDTH = 20f;
        private const float BLOCK_HEIGHT = 20f;
        /// <summary>
        /// The spacing is smaller than the 20-pixel block size, so neighbouring sprites overlap.
        /// </summary>
        private const float BLOCK_SPACING_X = 12.5f;
        private const float BLOCK_SPACING_Y = 12.5f;

        private const int MAX_COLUMNS = 140;
        private const int MIN_COLUMNS = 40;

        private pSprite background;
        private SpriteManager spriteManager = new SpriteManager(true);

        private readonly List<HexisBlock> blocks = new List<HexisBlock>();
        private bool blocksCreated = false;

        /// <summary>
        /// Raw per-column level in the range 0 to 3, with a smoothed copy that rises fast and falls
        /// slowly.
        /// </summary>
        private float[] columnEnergy;
        private float[] columnEnergySmooth;

        private float groupZoom = 1f;
        private float groupZoomTarget = 1f;

        private const float SHEET_Y_OFFSET = 140f;

        private const float STATIC_ALPHA = 1f;
        private const float VISUAL_ALPHA_MAX = 1f;
        /// <summary>
        /// 0.75 * pi/2 is about 1.178 radians, the largest swing the sheet can be given.
        /// </summary>
        private const float MAX_SHEET_ROTATION = 0.75f * ((float)Math.PI / 2f);

        /// <summary>
        /// The drawn angle is sin(phase) * amount, while speed and amount ease toward their
        /// targets.
        /// </summary>
        private float groupRotation;
        private float groupRotationPhase;
        private float groupRotationSpeed;
        private float groupRotationSpeedTarget;
        private float groupRotationAmount;
        private float groupRotationAmountTarget;

        private Vector2 groupOffset;
        private Vector2 groupOffsetTarget;

        /// <summary>
        /// GameBase.Time value at which PickNewMotionTarget next chooses new targets.
        /// </summary>
        private int nextMotionChange;

        private float beatEnergy;
        private float beatEnergySmooth;

        /// <summary>
        /// Set by Update and cleared by Draw, so motion advances once per frame whichever of the
        /// two runs.
        /// </summary>
        private bool motionUpdatedThisFrame;

        public HexisVisualisation()
        {
            NeedsFrequencySpectrum = true;
            epicness = 1.6f;
        }

        private void EnsureBlocksCreated()
        {
            if (blocksCreated)
                return;

            CreateBlocks();
            // This stays false when CreateBlocks bails out early (for example, no texture), so
            // creation is retried on every Update and Draw.
            blocksCreated = blocks.Count > 0;
        }

        private void ClearBlocks()
        {
            blocks.Clear();

            if (spriteManager != null)
                spriteManager.Clear(true);

            columnEnergy = null;
            columnEnergySmooth = null;
        }

        private void CreateBlocks()
        {
            // Clearing first keeps a retry from stacking duplicate sprites in the manager.
            ClearBlocks();

            background = new pSprite(
                GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                Vector2.Zero, 0.16f, true, new Color(6, 18, 46)
            )
            {
                CurrentAlpha = 0.5f,
                UseVectorScale = true,
                VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                CurrentScale = 1.6f
            };

            spriteManager.Add(background);

            // Example: a 1024-wide window gives 1284, then 1284 / 12.5 = 102.72, so 102 + 4 = 106
            // columns, which lies inside the 40 to 140 clamp.
            float totalWidth = GameBase.WindowWidth + 260f;

            if (totalWidth <= 0)
                return;

            int columns = (int)(totalWidth / BLOCK_SPACING_X) + 4;
            columns = Math.Max(MIN_COLUMNS, Math.Min(columns, MAX_COLUMNS));

            columnEnergy = new float[columns];
            columnEnergySmooth = new float[columns];

            pTexture tex = SkinManager.LoadCurrentMode("menu-hexis-background-block");

            // Returning here leaves the background and energy arrays in place but adds no blocks,
            // so blocksCreated stays false.
            if (tex == null || tex.Width <= 0 || tex.Height <= 0)
                return;

            float scaleX = BLOCK_WIDTH / tex.Width;
            float scaleY = BLOCK_HEIGHT / tex.Height;
            // The smaller factor keeps the texture's aspect ratio while fitting it inside 20 by
            // 20.
            float blockScale = Math.Min(scaleX, scaleY);

            // Centres the grid on the origin; with 106 columns startX = -105 * 12.5 / 2 = -656.25,
            // and startY = -57 * 12.5 / 2 = -356.25.
            float startX = -((columns - 1) * BLOCK_SPACING_X) / 2f;
            float startY = -((TOTAL_ROWS - 1) * BLOCK_SPACING_Y) / 2f;

            for (int row = 0; row < TOTAL_ROWS; row++)
            {
                for (int col = 0; col < columns; col++)
                {
                    float x = startX + col * BLOCK_SPACING_X;
                    float y = startY + row * BLOCK_SPACING_Y;

                    bool visualRow = row < VISUAL_ROWS;

                    // Visual rows get a slightly different depth and start invisible; ApplyBlocks
                    // sets their alpha from the audio.
                    pSprite sprite = new pSprite(
                        tex, FieldTypes.StandardSnapCentre, OriginTypes.Centre, ClockTypes.Game,
                        new Vector2(x, y), visualRow ? 0.185f : 0.18f, true, Color.White
                    )
                    {
                        CurrentScale = blockScale,
                        CurrentAlpha = visualRow ? 0f : STATIC_ALPHA,
                        StartColour = Color.White,
                        Additive = false
                    };

                    HexisBlock block = new HexisBlock
                    {
                        Sprite = sprite,
                        OriginalPosition = new Vector2(x, y),
                        BaseScale = blockScale,
                        Column = col,
                        Row = row,
                        VisualRow = visualRow
                    };

                    blocks.Add(block);
                    spriteManager.Add(sprite);
                }
            }

            // Passing true snaps motion onto the first targets, so the sheet does not ease in from
            // zero rotation and zero offset.
            PickNewMotionTarget(true);
            ApplyBlocks();
        }

        public override void Update()
        {
            EnsureBlocksCreated();

            // The spectrum array data that UpdateAudioLevels reads is a base-class field.
            base.Update();

            UpdateAudioLevels();
            UpdateMotion();
            ApplyBlocks();
            motionUpdatedThisFrame = true;
        }

        private void UpdateAudioLevels()
        {
            if (columnEnergy == null || columnEnergySmooth == null)
                return;

            float totalEnergy = 0f;

            for (int c = 0; c < columnEnergy.Length; c++)
            {
                // Spreads the columns evenly over 0 to 1.
                float normalized = columnEnergy.Length <= 1
                    ? 0f
                    : (float)c / (columnEnergy.Length - 1);

                // The square packs low frequencies into more columns: the middle column (0.5) maps
                // to 2 + 47 = 49 and the last column to 192, so the upper clamp is never reached.
                int fftIndex = 2 + (int)(normalized * normalized * 190f);
                fftIndex = Math.Max(2, Math.Min(fftIndex, 1020));

                float value = 0f;
                // Averages bins fftIndex-1 to fftIndex+2; the lower clamp of 2 keeps the first
                // read at index 1 or above.
                value += data[fftIndex - 1];
                value += data[fftIndex];
                value += data[fftIndex + 1];
                value += data[fftIndex + 2];
                value *= 0.25f;

                value *= 48f;
                value = OsuMathHelper.Clamp(value, 0f, 3f);

                columnEnergy[c] = value;

                // The smoothing weights are applied per call rather than scaled by frame time, so
                // attack is 42% of the gap and release is 8%.
                float energyDelta = value > columnEnergySmooth[c] ? 0.42f : 0.08f;
                columnEnergySmooth[c] += (value - columnEnergySmooth[c]) * energyDelta;

                totalEnergy += value;
            }

            // Mean of the raw column levels, clamped so one loud passage cannot push it past 1.8.
            beatEnergy = columnEnergy.Length == 0 ? 0f : totalEnergy / columnEnergy.Length;
            beatEnergy = OsuMathHelper.Clamp(beatEnergy, 0f, 1.8f);

            float beatDelta = beatEnergy > beatEnergySmooth ? 0.32f : 0.045f;
            beatEnergySmooth += (beatEnergy - beatEnergySmooth) * beatDelta;
        }

        private void UpdateMotion()
        {
            if (GameBase.Time >= nextMotionChange)
                PickNewMotionTarget(false);

            // Frame-rate independent easing: at FrameRatio 1, motionLerp is 0.015 and zoomLerp is
            // 0.035, and at FrameRatio 2 motionLerp is about 0.0298.
            float motionLerp = 1f - (float)Math.Pow(0.985f, GameBase.FrameRatio);
            float zoomLerp = 1f - (float)Math.Pow(0.965f, GameBase.FrameRatio);

            groupRotationSpeed += (groupRotationSpeedTarget - groupRotationSpeed) * motionLerp;
            groupRotationAmount += (groupRotationAmountTarget - groupRotationAmount) * motionLerp;
            // With speed near 0.001, one full sway cycle takes about 6283 FrameRatio units.
            groupRotationPhase += groupRotationSpeed * (float)GameBase.FrameRatio;

            groupRotation = (float)Math.Sin(groupRotationPhase) * groupRotationAmount;

            groupOffset += (groupOffsetTarget - groupOffset) * motionLerp;

            groupZoom += (groupZoomTarget - groupZoom) * zoomLerp;
        }

        private void PickNewMotionTarget(bool instant)
        {
            groupRotationSpeedTarget = RNG.NextSingle(0.001f, 0.0013f);

            // Weighted rotation target.
            // Big rotations are possible, but still more likely to be smaller/gentler.
            float rotationRoll = RNG.NextSingle();

            // The bands have probabilities of 20%, 22%, 20%, 16%, 12%, 7% and 3%, each taking a
            // random fraction within its range of the maximum angle.
            if (rotationRoll < 0.20f)
                groupRotationAmountTarget = MAX_SHEET_ROTATION * RNG.NextSingle(0.10f, 0.22f);
            else if (rotationRoll < 0.42f)
                groupRotationAmountTarget = MAX_SHEET_ROTATION * RNG.NextSingle(0.22f, 0.36f);
            else if (rotationRoll < 0.62f)
                groupRotationAmountTarget = MAX_SHEET_ROTATION * RNG.NextSingle(0.36f, 0.50f);
            else if (rotationRoll < 0.78f)
                groupRotationAmountTarget = MAX_SHEET_ROTATION * RNG.NextSingle(0.50f, 0.64f);
            else if (rotationRoll < 0.90f)
                groupRotationAmountTarget = MAX_SHEET_ROTATION * RNG.NextSingle(0.64f, 0.78f);
            else if (rotationRoll < 0.97f)
                groupRotationAmountTarget = MAX_SHEET_ROTATION * RNG.NextSingle(0.78f, 0.90f);
            else
                groupRotationAmountTarget = MAX_SHEET_ROTATION * RNG.NextSingle(0.90f, 1.00f);

            // The horizontal offset is centred on zero, while the vertical offset only ever moves
            // the sheet downward, by 15 to 75.
            groupOffsetTarget = new Vector2(
                RNG.NextSingle(-75f, 75f),
                RNG.NextSingle(15f, 75f)
            );

            groupZoomTarget = RNG.NextSingle(0.96f, 1.16f);

            nextMotionChange = GameBase.Time + RNG.Next(3500, 8000);

            // Otherwise UpdateMotion eases the current values toward these targets over the
            // following frames.
            if (instant)
            {
                groupRotationSpeed = groupRotationSpeedTarget;
                groupRotationAmount = groupRotationAmountTarget;
                groupOffset = groupOffsetTarget;
                groupZoom = groupZoomTarget;
            }
        }

        private void ApplyBlocks()
        {
            // Nothing is written until creation has succeeded.
            if (!blocksCreated || blocks.Count == 0)
                return;

            float zoom = groupZoom;
            float angle = groupRotation;

            // The angle is the same for every block, so sine and cosine are computed once per
            // call.
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);

            for (int i = 0; i < blocks.Count; i++)
            {
                HexisBlock block = blocks[i];
                pSprite s = block.Sprite;

                if (s == null)
                    continue;

                float blockAlpha = 1f;
                Color blockTint = Color.White;

                // Static rows keep the default of full alpha and a white tint.
                if (block.VisualRow)
                {
                    blockAlpha = 0f;

                    if (columnEnergySmooth != null && block.Column >= 0 && block.Column < columnEnergySmooth.Length)
                    {
                        // rowHeight counts up from the bottom visual row: row 19 gives 0 and row 0
                        // gives 19, so bars grow upward.
                        int rowHeight = (VISUAL_ROWS - 1) - block.Row;

                        // Example: smoothed column 2 and beat 1 give 15 + 1.6 = 16.6, which
                        // compresses to 8 + 8.6 * 0.55 = 12.73. The maximums of 3 and 1.8 give
                        // 25.38, which compresses to about 15.25.
                        float energy = columnEnergySmooth[block.Column] * 7.5f;
                        energy += beatEnergySmooth * 1.6f;

                        if (energy > 8f)
                            energy = 8f + (energy - 8f) * 0.55f;

                        if (energy > 14f)
                            energy = 14f + (energy - 14f) * 0.35f;

                        energy = OsuMathHelper.Clamp(energy, 0f, VISUAL_ROWS);

                        // Only blocks inside the current energy height become visible.
                        float visibleEnergy = OsuMathHelper.Clamp(energy - rowHeight, 0f, 1f);

                        blockAlpha = visibleEnergy * VISUAL_ALPHA_MAX;

                        // Lit blocks range from grey 215 to 255 as they fade in.
                        int brightness = (int)(215f + visibleEnergy * 40f);
                        brightness = Math.Max(0, Math.Min(255, brightness));

                        blockTint = new Color((byte)brightness, (byte)brightness, (byte)brightness);
                    }
                }

                Vector2 position = block.OriginalPosition;

                // Scales about the sheet centre first, then rotates with the standard 2D rotation,
                // and only then translates, so zoom and rotation pivot on the grid centre.
                Vector2 p = new Vector2(position.X * zoom, position.Y * zoom);
                p = new Vector2(
                    p.X * cos - p.Y * sin,
                    p.X * sin + p.Y * cos
                );
                p += groupOffset + new Vector2(0f, SHEET_Y_OFFSET);

                s.CurrentPosition = p;
                s.StartPosition = p;
                s.CurrentScale = block.BaseScale * zoom;
                // Each square turns by the sheet angle so it stays aligned with the tilted grid.
                s.CurrentRotation = angle;

                s.CurrentAlpha = blockAlpha;
                s.StartColour = blockTint;
            }
        }

        public override void Draw()
        {
            EnsureBlocksCreated();

            // Covers a Draw that arrives without an Update since the last Draw, so motion never
            // freezes.
            if (!motionUpdatedThisFrame)
            {
                UpdateMotion();
                ApplyBlocks();
            }

            // Cleared here so the next Draw advances motion itself unless Update runs first.
            motionUpdatedThisFrame = false;

            if (spriteManager != null)
                spriteManager.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                blocks.Clear();

                if (spriteManager != null)
                {
                    // Nulling the manager lets the guards in Draw and ClearBlocks skip it after
                    // disposal.
                    spriteManager.Dispose();
                    spriteManager = null;
                }

                columnEnergy = null;
                columnEnergySmooth = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Holds a sprite together with its unrotated grid position, fitted scale and grid cell,
        /// which ApplyBlocks transforms every frame.
        /// </summary>
        private sealed class HexisBlock
        {
            public pSprite Sprite;

            public Vector2 OriginalPosition;

            public float BaseScale;

            public int Column;
            public int Row;

            public bool VisualRow;
        }
    }
}
