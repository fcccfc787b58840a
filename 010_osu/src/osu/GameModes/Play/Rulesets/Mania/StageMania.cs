/*
 * Constructs a stage by first placing its sprites at zero offsets and then setting Left and Top,
 * whose setters shift every sprite in the main, below and above managers by the change, so the
 * order of creation matters. When the skin splits stages, the constructor builds a second
 * StageMania for the remaining columns, appends that stage's columns to its own list and takes its
 * HP bar. Enumerating a stage walks this chain, and DrawBelow, Draw, Update, Alpha and Dispose all
 * fan out over it. Static helpers turn a beatmap plus mods into a column count, and a column count
 * back into one canonical key mod, using a table filled by the static constructor. Minimal stages
 * create no sprite managers and keep only columns and layout maths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using osu.Graphics.Sprites;
using osu.GameplayElements.Scoring;
using osu_common;
using Microsoft.Xna.Framework;
using osu.Graphics.Skinning;
using osu.Helpers;
using osu.Audio;
using osu.Input;
using Microsoft.Xna.Framework.Graphics;
using osu.GameplayElements.Beatmaps;
using osu.GameModes.Play.Components;
using osu.GameplayElements;
using osu.GameplayElements.Events;
using osu.Graphics.Primitives;
using osu.GameModes.Edit.AiMod;
using osu.GameModes.Edit;
using osu.Graphics;
using osu.GameModes.Play.Rulesets.Mania;
using Fields = osu.Graphics.Sprites.FieldTypes;
using Origins = osu.Graphics.Sprites.OriginTypes;
using Clocks = osu.Graphics.Sprites.ClockTypes;

namespace osu.GameModes.Play.Rulesets.Mania
{
    sealed partial class StageMania : IEnumerable<StageMania>, IDisposable
    {
        #region Construction & Destruction
        /// <summary>
        /// posX of NaN means the skin's ColumnStart is used. widthScale is only honoured as passed
        /// when columnOffset is nonzero or the stage is minimal; the first full stage recomputes it
        /// to fit the window. stageIndex and columnOffset let a second stage number its columns
        /// after the first.
        /// </summary>
        internal StageMania(SkinMania skin, bool minimal = false, float posY = 0, float height = 480, 
 float posX = Single.NaN, 
 float widthScale = 1, int stageIndex = 0, int columnOffset = 0)
        {
            Minimal = minimal;
            Height = height;
            Skin = skin;
            this.stageIndex = stageIndex;
            ColumnOffset = columnOffset;
            // Everything in this block is built while top and left are still 0, so positions here
            // are relative; the Left and Top assignments further down move these sprites into
            // place.
            if (!minimal)
            {
                SpriteManager = new SpriteManager(true);
                SpriteManagerBelow = new SpriteManager(true);
                SpriteManagerAbove = new SpriteManager(true);
                SpriteManagerNotes = new SpriteManager(true);

                // Starts with an X scale of 0 and is stretched to the stage width once the columns
                // exist and Width is known.
                stageHint = new pSprite(Skin.Load("stage-hint", "stage-hint", SkinSource), Fields.NativeFullscreen, Origins.CentreLeft, Clocks.Audio, new Vector2(0, HitPosition), 0.62F, true, Color.White);
                stageHint.Alpha = 0.9F;
                stageHint.VectorScale = new Vector2(0, 0.9F);
                stageHint.Scale = 1.6026F;
                stageHint.FlipVertical = UpsideDown;
                SpriteManager.Add(stageHint);

                pSprite temp;

                temp = new pSprite(Skin.Load("stage-bottomright", "stage-bottomright", SkinSource), Fields.NativeFullscreen, Origins.TopRight, Clocks.Audio, new Vector2(0.05f, Top), 0.8F, true, Color.White);
                temp.VectorScale = new Vector2(HeightRatio, (Height / temp.Height * 1.6f));
                SpriteManagerBelow.Add(temp);

                stageRight = new pSprite(Skin.Load("stage-right", "stage-right", SkinSource), Fields.NativeFullscreen, Origins.TopLeft, Clocks.Audio, new Vector2(0.05f, Top), 0.8F, true, Color.White);
                stageRight.VectorScale = new Vector2(HeightRatio, (Height / stageRight.Height) * 1.6f);
                SpriteManagerBelow.Add(stageRight);

                // stage-bottom is optional: without frames the sprite stays null, and every later
                // use checks for that.
                pTexture[] stageBottomAnimation = Skin.LoadAll("stage-bottom", "stage-bottom", SkinSource);
                if (stageBottomAnimation != null && stageBottomAnimation.Length > 0)
                {
                    // Anchored at ActualBottom with a flipped origin, so in an upside-down skin it
                    // hangs from the stage top instead.
                    stageBottom = new pAnimation(stageBottomAnimation, Fields.NativeFullscreen, FlipOrigin(Origins.BottomCentre), Clocks.Audio, new Vector2(0, ActualBottom), 0.94F, true, Color.White);
                    stageBottom.FrameDelay = 16.66666603088379;
                    stageBottom.Scale = 1.6f;
                    SpriteManagerAbove.Add(stageBottom);
                }

                if (Skin.JudgementLine)
                {
                    judgementLine = new pSprite(GameBase.WhitePixel, Fields.NativeFullscreen, FlipOrigin(Origins.TopLeft), Clocks.Audio, new Vector2(0, HitPosition), 0.62F, true, Skin.GetColour("JudgementLine"));
                    judgementLine.Alpha = 0.9F;
                    judgementLine.VectorScale = new Vector2(0, 0.7f);
                    judgementLine.Scale = 1.6026F;
                    SpriteManager.Add(judgementLine);
                }

                // The scanline is rotated by a quarter turn so its length runs down the stage; its
                // X scale is Height over the texture width, giving a strip as tall as the stage.
                temp = new pSprite(TextureManager.Load(OsuTexture.bg_scanline), Fields.NativeFullscreen, Origins.BottomRight, Clocks.Audio, new Vector2(0, Top), 0.5F, true, Color.TransparentWhite);
                temp.Rotation = -MathHelper.PiOver2;
                temp.VectorScale = new Vector2(Height / temp.Width, 0.27F) * 1.6f;
                SpriteManagerBelow.Add(temp);

                waveRight = new pSprite(TextureManager.Load(OsuTexture.bg_scanline), Fields.NativeFullscreen, Origins.BottomLeft, Clocks.Audio, new Vector2(0, Top), 0.5F, true, Color.TransparentWhite);
                waveRight.Rotation = MathHelper.PiOver2;
                waveRight.VectorScale = new Vector2(Height / waveRight.Width, 0.27F) * 1.6f;
                SpriteManagerBelow.Add(waveRight);

                // hitScore starts with no frames; TriggerScoreIncrease swaps in the texture set
                // for each judgement.
                hitScore = new pAnimation(null, Fields.NativeFullscreen, Origins.Centre, Clocks.Audio, new Vector2(0, ScaleFlipPosition(Skin.ScorePosition)), 0.998F, true, Color.White);
                hitScore.FrameDelay = 50;
                SpriteManagerAbove.Add(hitScore);

                // Fills hitTextures with exactly these six keys; hitScoreTextures looks them up
                // directly, so a key missing here would make it throw.
                foreach (string t in new string[] { "0", "50", "100", "300", "geki", "katu" })
                {
                    hitTextures.Add(t, Skin.LoadAll("score-" + t, ("score-" + t), SkinSource));
                }

                if (hasHiddenSprites)
                {
                    // Hidden anchors the mask at the hit position and extends it back toward where
                    // notes enter; otherwise (FadeIn) it is anchored at the screen edge where
                    // notes enter. Positions such as 0, 100, 200 and 480 are not run through
                    // ScaleFlipPosition; they are shifted later by the Top setter like every other
                    // sprite.
                    bool isActiveHD = (Player.currentScore.EnabledMods & Mods.Hidden) > 0;

                    pTexture maskTexture = TextureManager.Load(OsuTexture.mask_stage);
                    if (maskTexture == null)
                        GameBase.ChangeMode(OsuModes.Menu);
                    
                    if (UpsideDown)
                    {
                        hiddenMask = new pSprite(GameBase.WhitePixel, Fields.NativeFullscreen, isActiveHD ? Origins.TopLeft : Origins.BottomLeft, Clocks.Audio, new Vector2(0, isActiveHD ? HitPosition : 480), 0.81F, true, Color.Black);
                        hiddenFade = new pSprite(maskTexture, Fields.NativeFullscreen, isActiveHD ? Origins.TopLeft : Origins.BottomLeft, Clocks.Audio, new Vector2(0, isActiveHD ? HitPosition + 100 : 200), 0.81F, true, Color.TransparentWhite);
                    }
                    else
                    {
                        hiddenMask = new pSprite(GameBase.WhitePixel, Fields.NativeFullscreen, isActiveHD ? Origins.BottomLeft : Origins.TopLeft, Clocks.Audio, new Vector2(0, isActiveHD ? HitPosition : 0), 0.81F, true, Color.Black);
                        hiddenFade = new pSprite(maskTexture, Fields.NativeFullscreen, isActiveHD ? Origins.BottomLeft : Origins.TopLeft, Clocks.Audio, new Vector2(0, isActiveHD ? HitPosition - 100 : 100), 0.81F, true, Color.TransparentWhite);
                    }

                    SpriteManagerAbove.Add(hiddenMask);
                    SpriteManagerAbove.Add(hiddenFade);
                }
            }

            // Setting Left here shifts every sprite made above by the new value, because left was
            // 0 until now.
            Left = float.IsNaN(posX) ? Skin.ColumnStart : posX;

            Top = posY;

            // Only the first full stage fits the whole layout to the window; a second stage
            // receives the resulting widthScale through its constructor, so both stages share one
            // scale.
            if (!minimal && columnOffset == 0)
            {
                // Example: window width 450, Left 200, ColumnRight 100, seven columns of 30 with
                // no spacing. clampedLeft = min(200, 350) = 200, rightMargin = min(100, 250) =
                // 100, width = 210, rightX = 510, excess = 60, so widthScale = (210 - 60) / 210 ≈
                // 0.714. With a window width of 800 the excess is 0 and the scale stays 1.
                var clampedLeft = Math.Min(Left, GameBase.WindowManager.WidthScaled - Skin.ColumnRight);
                var rightMargin = Math.Min(Skin.ColumnRight, GameBase.WindowManager.WidthScaled - Left);
                Left = clampedLeft;

                var width = 0f;
                for (var i = 0; i < Skin.Columns; i++)
                {
                    width += Skin.ColumnWidth[i] + (i > 0 ? Skin.ColumnSpacing[i - 1] : 0);
                }
                // The separation between stages counts toward the width only when a second stage
                // will really be built.
                width += Skin.SplitStages && SecondaryStageColumns != -1 ? Skin.StageSeparation : 0;

                var rightX = Left + width + rightMargin;
                var excessWidth = Math.Max(0, rightX - GameBase.WindowManager.WidthScaled);

                widthScale = (width - excessWidth) / width;
            }

            this.widthScale = widthScale;

            // Columns get their overall index i, so a second stage's columns continue the
            // numbering after the first stage's.
            for (int i = columnOffset; i < columnOffset + PrimaryStageColumns; i++)
            {
                this.Columns.Add(new ColumnMania(this, i, widthScale));
            }

            if (!minimal)
            {
                SpriteManagerNotes.SetVisibleArea(new RectangleF(Left, Top, Width, Height));
                // The notes, bar lines and warnings stand relative to the stage; they are drawn in its area.
                SpriteManagerNotes.ViewOffset = new Vector2(-Left, -Top);
                SpriteManagerNotes.ForwardPlayOptimisations = true;
            }

            // These adjustments run after the columns have been created and read Width as it
            // stands at that point.
            if (!minimal)
            {
                stageHint.VectorScale.X = Width / stageHint.Width;
                stageRight.Position.X += Width;
                if (stageBottom != null) stageBottom.Position.X += Width / 2;

                if (judgementLine != null) judgementLine.VectorScale.X = Width;

                waveRight.Position.X += Width;

                hitScore.Position.X += Width / 2;

                // The judgement pop-up is shrunk by the smaller of the width and height ratios for
                // skin versions 2.4 and up, or whenever the stage is shorter than 480.
                if (SkinManager.Current.Version >= 2.4 || HeightRatio < 1)
                    hitScore.VectorScale = Vector2.One * MinimumRatio;

                if (hasHiddenSprites)
                {
                    var allMods = Player.currentScore.EnabledMods;
                    bool isActiveHD = (allMods & Mods.Hidden) > 0;
                    // The mask starts with a Y scale of 160, the same floor updateHiddenMask grows
                    // from; both sprites start transparent and fade in during play.
                    hiddenMask.VectorScale = new Vector2(Width * 1.6f, 160);
                    hiddenMask.Alpha = 0;

                    hiddenFade.VectorScale = new Vector2(Width * 1.6f, 0.72f);
                    // The fade texture is flipped for FadeIn on a normal stage and for Hidden on
                    // an upside-down stage, the two cases where the mask is anchored at the
                    // opposite end.
                    if ((!isActiveHD && !UpsideDown ||
                        isActiveHD && UpsideDown))
                        hiddenFade.FlipVertical = true;

                    hiddenFade.Alpha = 0;
                }

                // Only the last stage in the chain creates the HP bar; a first stage with a second
                // one takes that stage's bar further down.
                if (SecondaryStageColumns == -1)
                    HPBar = new HpBarMania(this);
            }

            // The second stage has stageIndex + 1, so its PrimaryStageColumns takes all remaining
            // columns and its SecondaryStageColumns is -1; the chain therefore never grows past
            // two stages.
            if (SecondaryStageColumns != -1)
            {
                posX = Left + Width + Skin.StageSeparation * widthScale;
                SecondaryStage = new StageMania(Skin, minimal, posY, height, posX, widthScale, stageIndex + 1, columnOffset + PrimaryStageColumns);
                // After this, Columns on the first stage lists every column of both stages in
                // order, which Update relies on when it polls input only through the first stage.
                Columns.AddRange(SecondaryStage.Columns);
                HPBar = SecondaryStage.HPBar;
            }

            bindColumnKeys();
        }

        /// <summary>
        /// Builds a minimal stage with no sprites, sized to the column count the beatmap and active
        /// mods give.
        /// </summary>
        internal StageMania(HitObjectManager hom) :
            this(new SkinMania(ColumnsWithMods(hom.Beatmap, hom.ActiveMods)), true)
        { }

        /// <summary>
        /// Fills canonicalKeyMods before any static member can use it.
        /// </summary>
        static StageMania()
        {
            InitialiseCanonicalKeyMods();
        }
        #endregion

        private int stageIndex;

        internal SkinMania Skin;

        internal List<ColumnMania> Columns = new List<ColumnMania>();

        internal HpBarMania HPBar;

        internal float Width;

        internal int ColumnOffset
        {
            get { return columnOffset; }
            private set { columnOffset = value; }
        }

        /// <summary>
        /// Columns this stage and any later stage must still cover; with offset 4 on an 8-column
        /// skin this is 4.
        /// </summary>
        int availableColumns { get { return Skin.Columns - ColumnOffset; } }

        internal StageMania SecondaryStage { get; private set; }

        internal LayoutListMania LayoutList
        {
            // The layout list is chosen by total column count and by whether stages are split.
            get { return BindingManagerMania.GetLayoutList(Skin.Columns, Skin.SplitStages ? ManiaLayoutsFor.Split : ManiaLayoutsFor.Normal); }
        }

        private bool alwaysShowKeyWarnings;

        internal bool AlwaysShowKeyWarnings
        {
            get { return alwaysShowKeyWarnings; }
            // Each column's warning is reset so the new setting applies at once.
            set
            {
                alwaysShowKeyWarnings = value;

                Columns.ForEach(c => c.ResetWarning());
            }
        }

        internal SkinSource SkinSource
        {
            get
            {
                // Beatmaps of other play modes draw from Osu and Skin sources only; mania beatmaps
                // may also use their own.
                return BeatmapManager.Current.PlayMode != PlayModes.OsuMania ? SkinSource.Osu | SkinSource.Skin : SkinSource.All;
            }
        }

        internal ManiaSpecialStyle SpecialStyle
        {
            get
            {
                // Odd-indexed stages mirror the skin's Left or Right style, so two split stages
                // show the special column on their outer sides.
                if (!AllowSpecialStyle) return ManiaSpecialStyle.None;

                if (stageIndex % 2 == 0)
                {
                    return Skin.SpecialStyle;
                }
                else
                {
                    if (Skin.SpecialStyle == ManiaSpecialStyle.Left)
                        return ManiaSpecialStyle.Right;
                    else if (Skin.SpecialStyle == ManiaSpecialStyle.Right)
                        return ManiaSpecialStyle.Left;
                    else
                        return ManiaSpecialStyle.None;
                }
            }
        }

        private bool hasHiddenSprites
        {
            get
            {
                // True when the current score has Hidden or FadeIn; null score means false.
                return
                    Player.currentScore != null &&
                    (Player.currentScore.EnabledMods & (Mods.Hidden | Mods.FadeIn)) > 0;
            }
        }


        #region Managers

        internal SpriteManager SpriteManager;
        internal SpriteManager SpriteManagerBelow;
        internal SpriteManager SpriteManagerAbove;
        internal SpriteManager SpriteManagerNotes;

        internal bool Minimal { get; private set; }

        internal bool Disposed { get; private set; }

        /// <summary>
        /// Calls bindColumnKeys on every stage in the chain, not only this one.
        /// </summary>
        internal void RebindColumnKeys()
        {
            foreach (StageMania s in this)
                s.bindColumnKeys();
        }
        #endregion

        #region Textures
        private Dictionary<string, pTexture[]> hitTextures = new Dictionary<string, pTexture[]>(6);
        #endregion

        #region Graphics & Audio
        private float widthScale;

        #region Textures
        private pSprite stageRight;
        private pSprite stageHint;
        private pAnimation stageBottom;
        private pSprite judgementLine;
        private pSprite waveRight;
        private pAnimation hitScore;
        private pSprite hiddenMask;
        private pSprite hiddenFade;
        #endregion
        #endregion

        #region Manager stuff (Update, Draw, Load)
        /// <summary>
        /// Judgements with no entry here, such as Miss, fall through to the "0" textures.
        /// </summary>
        private pTexture[] hitScoreTextures(IncreaseScoreType hitType)
        {
            switch (hitType)
            {
                case IncreaseScoreType.Geki:
                    return hitTextures["geki"];
                case IncreaseScoreType.Katu:
                    return hitTextures["katu"];
                case IncreaseScoreType.Three:
                    return hitTextures["300"];
                case IncreaseScoreType.Norm:
                    return hitTextures["100"];
                case IncreaseScoreType.Fifty:
                    return hitTextures["50"];
            }

            return hitTextures["0"];
        }

        /// <summary>
        /// Must only be called on a non-minimal stage, since hitScore exists only there. Clearing
        /// transformations first makes each judgement replace the previous pop-up.
        /// </summary>
        internal void TriggerScoreIncrease(IncreaseScoreType hitType)
        {
            if (hitType != IncreaseScoreType.Ignore)
            {
                hitScore.TextureArray = hitScoreTextures(hitType);
                hitScore.ResetAnimation();
                hitScore.Transformations.Clear();
                hitScore.Rotation = 0;

                float scale = 1;

                // Timeline from now: fade in over 20, then for a miss shrink from 1.2 to 1 with a
                // random tilt of up to 0.1 radian over 100; for hits pop from 0.8 to 1 over 40
                // while also easing toward 0.7 over 80, then shrink 0.7 to 0.4 from 180 to 220.
                // Every pop-up fades out from 180 to 220.
                hitScore.Transformations.Add(new Transformation(TransformationType.Fade, hitScore.Alpha, 1, AudioEngine.Time, AudioEngine.Time + 20, EasingTypes.Out));
                if (hitType == IncreaseScoreType.Miss)
                {
                    hitScore.Transformations.Add(new Transformation(TransformationType.Scale, scale * 1.2F, scale, AudioEngine.Time, AudioEngine.Time + 100, EasingTypes.Out));
                    hitScore.Transformations.Add(new Transformation(TransformationType.Rotation, 0, (RNG.NextSingle(-.1f, .1f)), AudioEngine.Time, AudioEngine.Time + 100, EasingTypes.Out));
                }
                else
                {
                    hitScore.Transformations.Add(new Transformation(TransformationType.Scale, scale * 0.8F, scale, AudioEngine.Time, AudioEngine.Time + 40, EasingTypes.None));
                    hitScore.Transformations.Add(new Transformation(TransformationType.Scale, scale, scale * 0.7F, AudioEngine.Time, AudioEngine.Time + 80, EasingTypes.None));
                    hitScore.Transformations.Add(new Transformation(TransformationType.Scale, scale * 0.7F, scale * 0.4F, AudioEngine.Time + 180, AudioEngine.Time + 220, EasingTypes.In));
                }
                hitScore.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, AudioEngine.Time + 180, AudioEngine.Time + 220, EasingTypes.In));
            }
        }

        /// <summary>
        /// All stages' background layers are drawn before any stage's main layer, so the second
        /// stage's background can never cover the first stage's hint or judgement line.
        /// </summary>
        internal void DrawBelow()
        {
            foreach (var s in this)
                s.SpriteManagerBelow.Draw();
            foreach (var s in this)
                s.SpriteManager.Draw();
        }

        /// <summary>
        /// Notes are drawn before the above layer so masks, stage bottom and judgements sit over
        /// them.
        /// </summary>
        internal void Draw()
        {
            foreach (var s in this)
            {
                s.SpriteManagerNotes.Draw();
                s.SpriteManagerAbove.Draw();
            }
        }

        /// <summary>
        /// Hidden masks update for each stage, but input goes through this stage's Columns, which
        /// already include a second stage's columns. In replay mode input polling is skipped.
        /// </summary>
        internal void Update()
        {
            foreach (var s in this)
                s.updateHiddenMask();

            if (InputManager.ReplayMode) return;

            Columns.ForEach(c => c.UpdateInput());
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Minimal stages never created the three sprite managers, so they are disposed only for
        /// full stages; the notes manager is null-checked separately. The second stage is disposed
        /// recursively.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!Minimal)
                {
                    SpriteManager.Dispose();
                    SpriteManagerBelow.Dispose();
                    SpriteManagerAbove.Dispose();
                }

                if (SpriteManagerNotes != null)
                    SpriteManagerNotes.Dispose();

                if (SecondaryStage != null)
                    SecondaryStage.Dispose();

                this.Disposed = true;
            }
        }
        #endregion

        #region IEnumerable<StageMania> Members

        /// <summary>
        /// Yields this stage, then each SecondaryStage in turn, so a split layout enumerates two
        /// stages.
        /// </summary>
        public IEnumerator<StageMania> GetEnumerator()
        {
            for (var current = this; current != null; current = current.SecondaryStage)
                yield return current;
        }

        #endregion

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Helper Methods

        internal float Height { get; private set; }

        /// <summary>
        /// The setter moves every sprite in the main, above and below managers by value minus the
        /// old top. Notes are not moved; only their visible area is reset.
        /// </summary>
        internal float Top
        {
            get { return top; }
            set
            {
                if (!this.Minimal)
                {
                    SpriteManager.SpriteList.ForEach(s => s.Position.Y -= top - value);
                    SpriteManagerAbove.SpriteList.ForEach(s => s.Position.Y -= top - value);
                    SpriteManagerBelow.SpriteList.ForEach(s => s.Position.Y -= top - value);
                    SpriteManagerNotes.SetVisibleArea(new RectangleF(Left, Top, Width, Height));
                }
                top = value;
            }
        }

        /// <summary>
        /// Same delta shift as Top, on the X axis: going from 0 to 200 adds 200 to every sprite's
        /// X.
        /// </summary>
        internal float Left
        {
            get { return left; }
            set
            {
                if (!this.Minimal)
                {
                    SpriteManager.SpriteList.ForEach(s => s.Position.X -= left - value);
                    SpriteManagerAbove.SpriteList.ForEach(s => s.Position.X -= left - value);
                    SpriteManagerBelow.SpriteList.ForEach(s => s.Position.X -= left - value);
                    SpriteManagerNotes.SetVisibleArea(new RectangleF(Left, Top, Width, Height));
                }
                left = value;
            }
        }

        internal float Right { get { return Left + Width; } }

        internal float Bottom { get { return Top + Height; } }

        internal bool UpsideDown { get { return Skin.UpsideDown; } }

        internal float ActualTop { get { return UpsideDown ? Bottom : Top; } }

        internal float ActualBottom { get { return UpsideDown ? Top : Bottom; } }

        /// <summary>
        /// A minimal stage reports 0; setting alpha applies to all four managers and then passes
        /// down the chain.
        /// </summary>
        internal float Alpha
        {
            get
            {
                if (Minimal)
                    return 0;
                return SpriteManager.Alpha;
            }
            set
            {
                if (!Minimal)
                    SpriteManagerBelow.Alpha = SpriteManagerAbove.Alpha = SpriteManager.Alpha = SpriteManagerNotes.Alpha = value;
                if (SecondaryStage != null)
                    SecondaryStage.Alpha = Alpha;
            }
        }

        internal float HitPosition
        {
            get { return ScaleFlipPosition(Skin.HitPosition); }
        }

        /// <summary>
        /// Skin coordinates use a 480-unit height; a stage of height 240 gives 0.5.
        /// </summary>
        internal float HeightRatio
        {
            get
            {
                return Height / 480F;
            }
        }

        /// <summary>
        /// Average scaled column width relative to 30: four columns totalling 160 at scale 1 give
        /// 160 / 120 ≈ 1.33. Zero columns return 0 instead of dividing by zero.
        /// </summary>
        internal float WidthRatio
        {
            get
            {
                if (Skin.Columns == 0)
                    return 0;

                float width = 0F;
                Skin.ColumnWidth.ForEach(c => width += c);
                return width * widthScale / (30F * Skin.Columns);
            }
        }

        internal float MinimumRatio
        {
            get { return Math.Min(WidthRatio, HeightRatio); }
        }

        /// <summary>
        /// With no column widths this returns Single.MaxValue times the scale.
        /// </summary>
        internal float MinimumColumnWidth
        {
            get
            {
                var ret = Single.MaxValue;
                Skin.ColumnWidth.ForEach(c => ret = Math.Min(ret, c));
                return ret * widthScale;
            }
        }

        /// <summary>
        /// Only even counts above 4 (6, 8, 10) allow a special column; 4 or 7 columns do not.
        /// </summary>
        internal bool AllowSpecialStyle
        {
            get
            {
                return PrimaryStageColumns > 4 && (PrimaryStageColumns & 1) == 0;
            }
        }

        internal bool SpecialStyleRight
        {
            get { return AllowSpecialStyle && Skin != null && SpecialStyle == ManiaSpecialStyle.Right; }
        }

        /// <summary>
        /// With eight columns the first one is left out of the random range.
        /// </summary>
        internal int RandomStart
        {
            get { return (Columns.Count != 8) ? ColumnOffset : ColumnOffset + 1; }
        }

        /// <summary>
        /// Odd counts return the middle index: 7 columns give 2 + 1 = 3, 3 columns give 2 + (-2 /
        /// 2) = 1. Even counts return the first or last column for a Left or Right style, otherwise
        /// -1.
        /// </summary>
        internal int SpecialColumn
        {
            get
            {
                if (PrimaryStageColumns % 2 == 0)
                {
                    if (SpecialStyle != ManiaSpecialStyle.None && AllowSpecialStyle)
                    {
                        if (SpecialStyle == ManiaSpecialStyle.Left)
                            return 0;
                        return PrimaryStageColumns - 1;
                    }

                    return -1;
                }

                return 2 + (PrimaryStageColumns - 5) / 2;
            }
        }

        /// <summary>
        /// Split example: 7 columns give (7 + 1) / 2 = 4 here and 3 to the second stage; 8 give 4
        /// and 4. Second stages and unsplit skins take all available columns.
        /// </summary>
        internal int PrimaryStageColumns
        {
            get
            {
                if (!Skin.SplitStages || stageIndex > 0)
                    return availableColumns;
                else
                    return (availableColumns + 1) / 2;
            }
        }

        internal int SecondaryStageColumns
        {
            get
            {
                // Returns -1 when no second stage is needed, including a one-column split skin
                // where the first stage already holds everything.
                if (!Skin.SplitStages || stageIndex > 0 || availableColumns <= PrimaryStageColumns)

                    return -1;
                else
                    return availableColumns - PrimaryStageColumns;
            }
        }

        /// <summary>
        /// Mirrors within the 480-unit skin space when upside down, then scales and offsets: 400
        /// upside down becomes 80, and with Height 240 and Top 0 the result is 40.
        /// </summary>
        internal float ScaleFlipPosition(float position)
        {
            position = UpsideDown ? 480 - position : position;
            return Top + position * HeightRatio;
        }

        internal RectangleF ScaleFlipRectangleFromTB(float t, float b)
        {
            t = this.ScaleFlipPosition(t);
            b = this.ScaleFlipPosition(b);
            // Flipping can swap t and b, so Min and Max keep the rectangle's top above its bottom.
            return RectangleF.FromLTRB(this.Left, Math.Min(t, b), this.Left + this.Width, Math.Max(t, b));
        }

        /// <summary>
        /// Snaps X to the centre of its column over a 0–512 range. Four columns, X = 200:
        /// floor(1.56) = 1, (1 + 0.5) × 128 = 192. X = 512 gives floorColumn 4, which is stepped
        /// back to 3.5 × 128 = 448, the last column's centre.
        /// </summary>
        internal Vector2 SnapPosition(Vector2 org)
        {
            double floorColumn = Math.Floor(org.X * Columns.Count / 512f);
            return new Vector2((int)((floorColumn >= Columns.Count ? floorColumn - 0.5 : 0.5 + floorColumn) * (512d / Columns.Count)), org.Y);
        }

        internal int ColumnAt(Vector2 pos, bool allowSpecial)
        {
            if (allowSpecial && Columns.Count == 8)
            {
                // With eight columns and allowSpecial, 0–512 is split into seven parts and the
                // result is shifted by one, so column 0 is never returned: X = 100 gives
                // floor(1.37) + 1 = 2. Negative X is clamped to 0.
                return Math.Min((int)Math.Floor(Math.Max(0,pos.X) / (512 / 7f)), 6) + 1;
            }
            else
            {
                float width = 512F / Columns.Count;
                // The other branch clamps only the top end; negative X yields a negative index.
                return Math.Min((int)Math.Floor(pos.X / width), Columns.Count - 1);
            }
        }

        /// <summary>
        /// More sliders and spinners mean fewer keys: 10 of 100 objects gives 7. If ObjectCount is
        /// 0 and there are no sliders or spinners, 0f / 0f is NaN, every ratio test fails, and only
        /// the circle size test or the final clamp decides.
        /// </summary>
        private static int getOriginKey(Beatmap map)
        {
            float sliderRatio = (float)(map.countSlider + map.countSpinner) / map.ObjectCount; //includes spinners since spinners are probably reloads/sliderdashes/no note anyway
            if (sliderRatio < 0.2) return 7;
            else if (sliderRatio < 0.3 || (Math.Round(map.DifficultyCircleSize) >= 5))
                return Math.Round(map.DifficultyOverall) > 5 ? 7 : 6;
            else if (sliderRatio > 0.6)
                return Math.Round(map.DifficultyOverall) > 4 ? 5 : 4;
            // Overall difficulty plus one, clamped to 4–7: OD 2 gives 4, OD 8 gives 7.
            return Math.Max(4, Math.Min((int)Math.Round(map.DifficultyOverall) + 1, 7));
        }

        internal static int ColumnsWithoutMods(Beatmap map)
        {
            if (map.PlayMode == PlayModes.OsuMania)
            {
                return (int)Math.Round(map.DifficultyCircleSize);
            }
            else
            {
                return getOriginKey(map);
            }
        }

        /// <summary>
        /// A null beatmap gives 4. Mania beatmaps keep their circle size as the key count, and mods
        /// are ignored for them.
        /// </summary>
        internal static int ColumnsWithMods(Beatmap map, Mods allMods)
        {
            if (map == null)
                return 4;

            if (map.PlayMode == PlayModes.OsuMania)
            {
                return (int)Math.Round(map.DifficultyCircleSize);
            }
            else
            {
                var key = allMods & Mods.KeyMod & ~Mods.KeyCoop;
                int originKey;
                // key & (key - 1) is zero only for a single set bit, so exactly one key mod is
                // chosen; its enum name after "Key" is parsed, Key5 giving 5. Several key mods
                // fall back to getOriginKey.
                if (key > 0 && (((int)key & ((int)key - 1)) == 0)) //this bit basically checks to see if there is one assigned key mod in the entire Mods value
                    originKey = Convert.ToInt32(key.ToString().Substring("Key".Length));
                else
                    originKey = getOriginKey(map);

                // KeyCoop doubles the count: Key4 with KeyCoop gives 8.
                if ((allMods & Mods.KeyCoop) > 0)
                    originKey = originKey * 2;

                return originKey;
            }
        }

        // dont modify the values in this array
        private static Mods?[] canonicalKeyMods;
        
        private static void InitialiseCanonicalKeyMods()
        {
            // Counts 1–9 map to Key1–Key9. Above 9 only even counts get KeyCoop plus half the
            // keys, so 14 gives KeyCoop | Key7, while 11, 13, 15 and 17 stay null, as does index
            // 0.
            canonicalKeyMods = new Mods?[19]; // 1-18 inclusive. 0 is nonstandard key mods

            for (var i = 1; i <= 18; i++)
            {
                var ret = Mods.None;
                
                var k = i;

                if (i > 9) // Key10+
                {
                    if (i % 2 != 0)
                        continue;
                    k /= 2;
                    ret = Mods.KeyCoop;
                }

                canonicalKeyMods[i] = ret | (Mods)Enum.Parse(typeof(Mods), "Key" + k);
            }
        }

        /// <summary>
        /// Strips all key mods, then adds the one canonical key mod only when it changes the count
        /// from the beatmap's own. targetColumns must be a count that has a table entry; a null
        /// entry or an index past 18 makes this line throw.
        /// </summary>
        internal static Mods CanonicalKeyMods(Beatmap map, Mods allMods)
        {
            var nonKeyMods = allMods & ~(Mods.KeyMod | Mods.KeyCoop);
            var targetColumns = ColumnsWithMods(map, allMods);

            if (ColumnsWithoutMods(map) == targetColumns)
                return nonKeyMods; //don't use key mods since they aren't actually doing anything

            return nonKeyMods | canonicalKeyMods[targetColumns].Value;
        }

        private void updateHiddenMask()
        {
            if (hasHiddenSprites)
            {
                // If the mask sprites were never built, for example when the mods changed after
                // construction, the player's flashlight flag is set instead.
                if (hiddenMask == null || hiddenFade == null)
                {
                    Player.Instance.AddFlashlightFlag();
                    return;
                }

                if (Player.Paused)
                    return;

                // During breaks both sprites fade out by 0.016667 × FrameRatio per update and are
                // clamped at 0; otherwise they fade in at 0.026667 × FrameRatio up to 1.
                if (EventManager.BreakMode)
                {
                    if (hiddenMask.Alpha > 0) hiddenMask.Alpha -= 0.016667f * (float)GameBase.FrameRatio;
                    if (hiddenMask.Alpha < 0) hiddenMask.Alpha = 0;
                    if (hiddenFade.Alpha > 0) hiddenFade.Alpha -= 0.016667f * (float)GameBase.FrameRatio;
                    if (hiddenFade.Alpha < 0) hiddenFade.Alpha = 0;
                    return;
                }


                if (hiddenMask.Alpha < 1) hiddenMask.Alpha += 0.026667f * (float)GameBase.FrameRatio;
                if (hiddenMask.Alpha > 1) hiddenMask.Alpha = 1;

                if (hiddenFade.Alpha < 1) hiddenFade.Alpha += 0.026667f * (float)GameBase.FrameRatio;
                if (hiddenFade.Alpha > 1) hiddenFade.Alpha = 1;


                // Combo 100 gives 160 + 50 = 210; combos of 480 and above reach the cap of 400.
                float target = Math.Min(400, 160 + Player.Instance.Ruleset.ComboCounter.hitCombo / 2);

                // A higher target is taken at once, while a lower one after a combo break is
                // approached by 2 × FrameRatio per update.
                if (hiddenMask.VectorScale.Y > target)
                    hiddenMask.VectorScale.Y -= 2 * (float)GameBase.FrameRatio;
                if (hiddenMask.VectorScale.Y < target)
                    hiddenMask.VectorScale.Y = target;

                // The fade strip sits on the mask's far edge, the mask's Y scale divided by 1.6
                // away from the hit position for Hidden, or from the screen edge for FadeIn.
                if (UpsideDown)
                {
                    if ((Player.currentScore.EnabledMods & Mods.Hidden) > 0) //hidden
                        hiddenFade.Position.Y = HitPosition + hiddenMask.VectorScale.Y / 1.6f;
                    else
                        hiddenFade.Position.Y = 480 - hiddenMask.VectorScale.Y / 1.6f;
                }
                else
                {
                    if ((Player.currentScore.EnabledMods & Mods.Hidden) > 0) //hidden
                        hiddenFade.Position.Y = HitPosition - hiddenMask.VectorScale.Y / 1.6f;
                    else
                        hiddenFade.Position.Y = hiddenMask.VectorScale.Y / 1.6f;
                }
            }
        }

        /// <summary>
        /// Swaps top and bottom only for upside-down skins; Centre, CentreLeft and other origins
        /// come back unchanged.
        /// </summary>
        internal Origins FlipOrigin(Origins origin)
        {
            if (!UpsideDown)
                return origin;
            switch (origin)
            {
                case Origins.TopLeft:
                    return Origins.BottomLeft;
                case Origins.TopCentre:
                    return Origins.BottomCentre;
                case Origins.TopRight:
                    return Origins.BottomRight;
                case Origins.BottomLeft:
                    return Origins.TopLeft;
                case Origins.BottomCentre:
                    return Origins.TopCentre;
                case Origins.BottomRight:
                    return Origins.TopRight;
                default:
                    return origin;
            }
        }
        #endregion


        private int columnOffset;

        private float top;
        private float left;
    }
}
