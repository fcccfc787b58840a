/*
 * A textured quad on screen. Its position is given in a field (see FieldTypes) and pinned by an
 * origin; scale, rotation, colour and alpha change over time through its transformations, which
 * run on its clock. A clickable sprite reacts to the mouse: the sprite manager tells it when it
 * is hovered or clicked, and it plays its hover and click effects and raises its events.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using osu.Audio;
using osu.Graphics.OpenGl;

namespace osu.Graphics.Sprites
{
    public partial class pSprite : IDisposable
    {
        internal FieldTypes Field;
        internal ClockTypes Clock;
        private OriginTypes originType;
        internal Vector2 OriginPosition;

        internal Vector2 StartPosition;
        internal Vector2 CurrentPosition;
        internal float CurrentScale = 1;
        internal float CurrentRotation;
        internal Vector2 VectorScale = Vector2.One;
        internal bool UseVectorScale;
        internal float CurrentAlpha;
        internal Color StartColour;
        private Color colour;

        internal float Depth;
        internal bool AlwaysDraw;
        internal bool Additive;
        internal SpriteEffects SpriteEffect;

        /// <summary>
        /// Rounds the drawn position to whole pixels.
        /// </summary>
        internal bool ExactCoordinates;

        /// <summary>
        /// Leaves the sprite out of updates, drawing and the mouse entirely.
        /// </summary>
        internal bool Bypass;

        internal List<Transformation> Transformations = new List<Transformation>();

        private pTexture texture;

        /// <summary>
        /// The part of the texture drawn, in texture pixels.
        /// </summary>
        internal int DrawLeft;
        internal int DrawTop;
        internal int DrawWidth;
        internal int DrawHeight;

        internal object Tag;
        internal int TagNumeric;
        internal SpriteTypes Type;

        internal bool IsClickable;
        internal Transformation HoverEffect;
        internal Transformation ClickEffect;
        internal bool Hovering;
        internal bool Circular;
        internal float Radius;

        /// <summary>
        /// Takes a click even when a sprite of a manager drawn before its own has already taken it.
        /// </summary>
        internal bool CatchUniversal;

        internal string ToolTip;

        internal event EventHandler OnClick;
        internal event EventHandler OnHover;
        internal event EventHandler OnHoverLost;

        private Transformation activeHoverEffect;
        private bool begun;

        private string text;
        internal bool TextChanged;
        internal Vector2 lastMeasure;

        /// <summary>
        /// A texture the sprite made for itself (rendered text), disposed along with it.
        /// </summary>
        internal pTexture localTexture;

        internal pSprite(pTexture texture, FieldTypes field, OriginTypes origin, ClockTypes clock, Vector2 startPosition, float depth, bool alwaysDraw, Color colour, object tag = null)
        {
            Field = field;
            Clock = clock;
            StartPosition = CurrentPosition = startPosition;
            Depth = depth;
            AlwaysDraw = alwaysDraw;
            StartColour = colour;
            CurrentColour = colour;
            Tag = tag;
            originType = origin;
            Texture = texture;
        }

        internal pSprite(pTexture texture, OriginTypes origin, Vector2 startPosition, float depth, bool alwaysDraw, Color colour)
            : this(texture, FieldTypes.Standard, origin, ClockTypes.Game, startPosition, depth, alwaysDraw, colour)
        {
        }

        internal pSprite(pTexture texture, Vector2 startPosition, float depth, bool alwaysDraw, Color colour)
            : this(texture, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, startPosition, depth, alwaysDraw, colour)
        {
        }

        internal pSprite(pTexture texture)
            : this(texture, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0, true, Color.White)
        {
        }

        internal pTexture Texture
        {
            get => texture;
            set
            {
                texture = value;
                UpdateTextureSize();
                UpdateTextureAlignment();
            }
        }

        internal ref Vector2 Position => ref CurrentPosition;
        internal ref float Alpha => ref CurrentAlpha;
        internal ref float Scale => ref CurrentScale;
        internal ref float Rotation => ref CurrentRotation;

        internal OriginTypes Origin
        {
            get => OriginType;
            set => OriginType = value;
        }

        internal OriginTypes OriginType
        {
            get => originType;
            set
            {
                originType = value;
                UpdateTextureAlignment();
            }
        }

        /// <summary>
        /// The colour, with the sprite's alpha as its A.
        /// </summary>
        internal Color CurrentColour
        {
            get => new Color(colour.R, colour.G, colour.B, (byte)Math.Round(MathHelper.Clamp(CurrentAlpha, 0, 1) * 255));
            set
            {
                colour = value;
                CurrentAlpha = value.A / 255f;
            }
        }

        internal virtual string Text
        {
            get => text;
            set
            {
                if (text == value)
                    return;
                text = value;
                TextChanged = true;
            }
        }

        internal bool IsVisible => !Bypass && CurrentAlpha > 0 && texture != null;

        internal Rectangle DrawRectangle => new Rectangle(DrawLeft, DrawTop, DrawWidth, DrawHeight);

        /// <summary>
        /// Takes the drawn area from the whole of the current texture.
        /// </summary>
        internal void UpdateTextureSize()
        {
            if (DrawDimensionsManualOverride)
                return;
            DrawLeft = DrawTop = 0;
            DrawWidth = texture?.Width ?? 0;
            DrawHeight = texture?.Height ?? 0;
        }

        /// <summary>
        /// Puts the origin at the point of the drawn area that the origin type names.
        /// </summary>
        internal void UpdateTextureAlignment()
        {
            float w = DrawWidth;
            float h = DrawHeight;
            switch (originType)
            {
                case OriginTypes.TopLeft:
                    OriginPosition = Vector2.Zero;
                    break;
                case OriginTypes.TopCentre:
                    OriginPosition = new Vector2(w / 2, 0);
                    break;
                case OriginTypes.TopRight:
                    OriginPosition = new Vector2(w, 0);
                    break;
                case OriginTypes.CentreLeft:
                    OriginPosition = new Vector2(0, h / 2);
                    break;
                case OriginTypes.Centre:
                    OriginPosition = new Vector2(w / 2, h / 2);
                    break;
                case OriginTypes.CentreRight:
                    OriginPosition = new Vector2(w, h / 2);
                    break;
                case OriginTypes.BottomLeft:
                    OriginPosition = new Vector2(0, h);
                    break;
                case OriginTypes.BottomCentre:
                    OriginPosition = new Vector2(w / 2, h);
                    break;
                case OriginTypes.BottomRight:
                    OriginPosition = new Vector2(w, h);
                    break;
            }
        }

        /// <summary>
        /// The size of the drawn area in field units.
        /// </summary>
        internal virtual Vector2 MeasureText(bool useWindowRatio = false)
        {
            float dpi = texture?.DpiScale ?? 1;
            return new Vector2(DrawWidth, DrawHeight) / dpi * (useWindowRatio ? GameBase.WindowRatio : 1);
        }

        internal int getClockTime()
        {
            switch (Clock)
            {
                case ClockTypes.Audio:
                case ClockTypes.AudioOnce:
                    return AudioEngine.Time;
                default:
                    return GameBase.Time;
            }
        }

        /// <summary>
        /// Window pixels of one field unit.
        /// </summary>
        internal float FieldScale
        {
            get
            {
                switch (Field)
                {
                    case FieldTypes.WindowNone:
                    case FieldTypes.WindowNoneExact:
                    case FieldTypes.StandardNoScale:
                    case FieldTypes.StandardNoScaleExactCoordinates:
                    case FieldTypes.StandardNoScaleSnapTopCentre:
                    case FieldTypes.StandardNoScaleSnapRight:
                    case FieldTypes.StandardNoScaleSnapCentre:
                    case FieldTypes.StandardNoScaleSnapCentreLeft:
                    case FieldTypes.StandardNoScaleSnapBottomRight:
                    case FieldTypes.Native:
                    case FieldTypes.NativeSnapTopCentre:
                    case FieldTypes.NativeSnapBottomCentre:
                        return 1;
                    case FieldTypes.TopLeft:
                    case FieldTypes.NativeFullscreen:
                        return GameBase.WindowRatio / 1.6f;
                    case FieldTypes.Gamefield:
                    case FieldTypes.Gamefield512x384:
                        return GameBase.GamefieldRatio;
                    default:
                        return GameBase.WindowRatio;
                }
            }
        }

        /// <summary>
        /// Where a point of the sprite's field lies in the window, in pixels. A sprite manager that is
        /// not widescreen-aware centres the plain Standard field in a wide window.
        /// </summary>
        internal Vector2 FieldToWindow(Vector2 position, bool widescreenAware)
        {
            float ratio = GameBase.WindowRatio;
            float offsetX = GameBase.WindowWidth / 2f - 320 * ratio;
            Vector2 result;

            switch (Field)
            {
                case FieldTypes.Window:
                    result = position * ratio;
                    break;
                case FieldTypes.WindowNone:
                case FieldTypes.WindowNoneExact:
                case FieldTypes.WindowScaleOnly:
                case FieldTypes.Native:
                case FieldTypes.NativeStandardScale:
                case FieldTypes.GamefieldFull:
                    result = position;
                    break;
                case FieldTypes.NativeSnapTopCentre:
                    result = new Vector2(GameBase.WindowWidth / 2f + position.X, position.Y);
                    break;
                case FieldTypes.NativeSnapBottomCentre:
                    result = new Vector2(GameBase.WindowWidth / 2f + position.X, GameBase.WindowHeight - position.Y);
                    break;
                case FieldTypes.Standard:
                case FieldTypes.StandardNoScale:
                case FieldTypes.StandardNoScaleExactCoordinates:
                    result = new Vector2(position.X * ratio + (widescreenAware ? 0 : offsetX), position.Y * ratio);
                    break;
                case FieldTypes.StandardSnapTopCentre:
                case FieldTypes.StandardSnapCentre:
                case FieldTypes.StandardSnapBottomCentre:
                case FieldTypes.StandardNoScaleSnapTopCentre:
                case FieldTypes.StandardNoScaleSnapCentre:
                    result = new Vector2(position.X * ratio + offsetX, position.Y * ratio);
                    break;
                case FieldTypes.StandardSnapRight:
                case FieldTypes.StandardSnapCentreRight:
                case FieldTypes.StandardSnapBottomRight:
                case FieldTypes.StandardNoScaleSnapRight:
                case FieldTypes.StandardNoScaleSnapBottomRight:
                    result = new Vector2(position.X * ratio + 2 * offsetX, position.Y * ratio);
                    break;
                case FieldTypes.Centre:
                    result = new Vector2(GameBase.WindowWidth / 2f, GameBase.WindowHeight / 2f) + position * ratio;
                    break;
                case FieldTypes.TopCentre:
                    result = new Vector2(GameBase.WindowWidth / 2f + position.X * ratio, position.Y * ratio);
                    break;
                case FieldTypes.Gamefield:
                case FieldTypes.Gamefield512x384:
                    result = GameBase.GamefieldToDisplay(position);
                    break;
                default:
                    result = position * ratio;
                    break;
            }

            if (ExactCoordinates || Field == FieldTypes.WindowNoneExact || Field == FieldTypes.StandardNoScaleExactCoordinates)
                result = new Vector2((float)Math.Round(result.X), (float)Math.Round(result.Y));

            return result;
        }

        /// <summary>
        /// Window pixels per texture pixel on each axis, before flipping.
        /// </summary>
        internal Vector2 DrawScale
        {
            get
            {
                float scale = FieldScale * CurrentScale / (texture?.DpiScale ?? 1);
                return UseVectorScale || Field >= FieldTypes.TopLeft ? VectorScale * scale : new Vector2(scale);
            }
        }

        /// <summary>
        /// Whether a window point falls on the sprite as the given manager shows it: within its circle
        /// for a circular sprite, else within its (unrotated) drawn rectangle.
        /// </summary>
        internal bool HitTest(Vector2 point, SpriteManager manager)
        {
            Vector2 scale = DrawScale;
            Vector2 topLeft = FieldToWindow(CurrentPosition - ViewOffsetIn(manager), manager?.WidescreenAware ?? false) - OriginPosition * scale;
            Vector2 size = new Vector2(DrawWidth, DrawHeight) * scale;

            if (Circular)
                return Vector2.Distance(point, topLeft + size / 2) < Radius * scale.X;

            return point.X >= topLeft.X && point.X < topLeft.X + size.X && point.Y >= topLeft.Y && point.Y < topLeft.Y + size.Y;
        }

        /// <summary>
        /// Brings the sprite's values to its clock's time: every transformation that has begun sets its
        /// values (finished ones their end values, after which they are dropped unless they loop or follow the song
        /// in the editor, which seeks back), and
        /// a value no transformation has yet begun to change takes the start value of the first one
        /// due to change it. A sprite that is not always drawn is discarded once nothing is left to do.
        /// </summary>
        public virtual UpdateResult Update()
        {
            if (Bypass)
                return UpdateResult.NotVisible;

            if (Font != null && TextChanged)
            {
                // A top-left text sprite keeps the origin its caller set (the player lifts its combo by one).
                Vector2 origin = OriginPosition;
                Texture = renderFontText();
                if (originType == OriginTypes.TopLeft)
                    OriginPosition = origin;
            }

            int time = getClockTime();
            bool seeksBack = Clock == ClockTypes.Audio && GameBase.Mode == OsuModes.Edit;
            if (seeksBack)
                begun = false;

            TransformationType started = TransformationType.None;
            foreach (Transformation t in Transformations)
            {
                if (t.Loop && time >= t.Time2)
                {
                    int period = t.Time2 - t.Time1 + t.LoopDelay;
                    if (period > 0)
                    {
                        int shift = (time - t.Time1) / period * period;
                        t.Time1 += shift;
                        t.Time2 += shift;
                    }
                }

                if (time >= t.Time1)
                    started |= t.Type;
            }

            for (int i = 0; i < Transformations.Count; i++)
            {
                Transformation t = Transformations[i];

                if (time < t.Time1)
                {
                    TransformationType pending = t.Type & ~started;
                    if (pending != TransformationType.None)
                    {
                        apply(t, pending, 0);
                        started |= pending;
                    }

                    continue;
                }

                begun = true;
                apply(t, t.Type, t.Progress(time));

                if (time >= t.Time2 && !t.Loop && !seeksBack)
                    Transformations.RemoveAt(i--);
            }

            if (!AlwaysDraw && !DontOptimisedRemove && Transformations.Count == 0)
                return UpdateResult.Discard;

            return (AlwaysDraw || begun) && IsVisible ? UpdateResult.Visible : UpdateResult.NotVisible;
        }

        private void apply(Transformation t, TransformationType types, float progress)
        {
            if ((types & TransformationType.Fade) > 0)
                CurrentAlpha = t.CurrentAlpha(progress);
            if ((types & TransformationType.Scale) > 0)
                CurrentScale = t.CurrentFloat(progress);
            if ((types & TransformationType.Rotation) > 0)
                CurrentRotation = t.CurrentRotation(progress);
            if ((types & TransformationType.Movement) > 0)
                CurrentPosition = t.CurrentVector(progress);
            if ((types & TransformationType.MovementX) > 0)
                CurrentPosition.X = t.CurrentFloat(progress);
            if ((types & TransformationType.MovementY) > 0)
                CurrentPosition.Y = t.CurrentFloat(progress);
            if ((types & TransformationType.VectorScale) > 0)
                VectorScale = t.CurrentVector(progress);
            if ((types & TransformationType.ClipRectangle) > 0)
                ClipRectangle = t.CurrentRectangle(progress);
            if ((types & TransformationType.Colour) > 0)
            {
                Color c = t.CurrentColour(progress);
                colour = new Color(c.R, c.G, c.B);
            }
        }

        /// <summary>
        /// Draws the sprite through GL at its window position, with the alpha of the manager drawing it.
        /// </summary>
        public virtual bool Draw()
        {
            if (!IsVisible || DrawWidth <= 0 || DrawHeight <= 0)
                return false;

            SpriteManager manager = SpriteManager.Current;
            float alpha = CurrentAlpha * (manager?.Alpha ?? 1);
            if (alpha <= 0)
                return false;

            Vector2 position = FieldToWindow(CurrentPosition - ViewOffsetIn(manager), manager?.WidescreenAware ?? false);

            GlControl.Texturing = true;
            if (Additive || (manager?.Additive ?? false))
                GlControl.SetBlend(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
            else
                GlControl.SetBlend(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            float dim = DimImmune ? 1 : 1 - (manager?.Blackness ?? 0);
            Color drawColour = new Color((byte)(colour.R * dim), (byte)(colour.G * dim), (byte)(colour.B * dim), (byte)Math.Round(MathHelper.Clamp(alpha, 0, 1) * 255));
            beginClip(manager);
            texture.TextureGl.Draw(position, OriginPosition, drawColour, DrawScale, CurrentRotation, DrawRectangle, SpriteEffect);
            endClip(manager);
            return true;
        }

        internal void Hover()
        {
            Hovering = true;
            if (ToolTip != null)
                GameBase.ShowTooltip(ToolTip);
            playHoverEffect(true);
            OnHover?.Invoke(this, EventArgs.Empty);
        }

        internal void HoverLost()
        {
            Hovering = false;
            if (ToolTip != null)
                GameBase.ShowTooltip(null);
            playHoverEffect(false);
            OnHoverLost?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Plays the hover effect forwards (hovered) or backwards (hover lost) from now. Interrupting
        /// the effect picks up from the point it had reached, so the sprite does not jump.
        /// </summary>
        private void playHoverEffect(bool forwards)
        {
            if (HoverEffect == null || HoverEffect.Type == TransformationType.None)
                return;

            int now = getClockTime();
            Transformation t = forwards ? HoverEffect.Clone() : HoverLostEffects?.Count > 0 ? HoverLostEffects[0].Clone() : HoverEffect.CloneReverse();
            int duration = t.Duration;
            int skipped = 0;

            if (activeHoverEffect != null && Transformations.Remove(activeHoverEffect) && duration > 0)
            {
                float reached = MathHelper.Clamp((float)(now - activeHoverEffect.Time1) / duration, 0, 1);
                skipped = (int)((1 - reached) * duration);
            }

            t.Time1 = now - skipped;
            t.Time2 = t.Time1 + duration;
            Transformations.Add(t);
            activeHoverEffect = t;
        }

        /// <summary>
        /// Plays the click effect from now and raises OnClick.
        /// </summary>
        internal void Click()
        {
            if (ClickEffect != null && ClickEffect.Type != TransformationType.None)
            {
                Transformation t = ClickEffect.Clone();
                int now = getClockTime();
                t.Time1 = now;
                t.Time2 = now + ClickEffect.Duration;
                Transformations.Add(t);
            }

            OnClick?.Invoke(this, EventArgs.Empty);
        }

        internal void MoveTo(Vector2 destination, int duration, EasingTypes easing = EasingTypes.None)
        {
            int now = getClockTime();
            Transformations.RemoveAll(t => (t.Type & TransformationType.Movement) > 0);
            if (duration <= 0)
            {
                CurrentPosition = destination;
                return;
            }

            Transformations.Add(new Transformation(CurrentPosition, destination, now, now + duration, easing));
        }

        internal void MoveToRelative(Vector2 offset, int duration, EasingTypes easing = EasingTypes.None)
        {
            MoveTo(CurrentPosition + offset, duration, easing);
        }

        internal void MoveToX(float x, int duration, EasingTypes easing = EasingTypes.None)
        {
            MoveTo(new Vector2(x, CurrentPosition.Y), duration, easing);
        }

        internal void MoveToY(float y, int duration, EasingTypes easing = EasingTypes.None)
        {
            MoveTo(new Vector2(CurrentPosition.X, y), duration, easing);
        }

        /// <summary>
        /// Tweens the colour (not the alpha) from the current one to the given one.
        /// </summary>
        internal void FadeColour(Color target, int duration, EasingTypes easing = EasingTypes.None)
        {
            int now = getClockTime();
            Transformations.RemoveAll(t => (t.Type & TransformationType.Colour) > 0);
            if (duration <= 0)
            {
                colour = new Color(target.R, target.G, target.B);
                return;
            }

            Transformations.Add(new Transformation(colour, target, now, now + duration, easing));
        }

        /// <summary>
        /// Shows the given colour at once and tweens back to the current colour.
        /// </summary>
        internal void FlashColour(Color flash, int duration)
        {
            int now = getClockTime();
            Color current = colour;
            Transformations.RemoveAll(t => (t.Type & TransformationType.Colour) > 0);
            Transformations.Add(new Transformation(flash, current, now, now + duration));
        }

        /// <summary>
        /// A copy with its own list of (copied) transformations.
        /// </summary>
        internal pSprite Clone()
        {
            pSprite clone = (pSprite)MemberwiseClone();
            clone.Transformations = Transformations.ConvertAll(t => t.Clone());
            clone.activeHoverEffect = null;
            clone.Hovering = false;
            return clone;
        }

        /// <summary>
        /// Tweens the alpha to the given value, beginning after the given delay.
        /// </summary>
        internal void FadeTo(float alpha, int duration, EasingTypes easing = EasingTypes.None, int delay = 0)
        {
            int now = getClockTime() + delay;
            // A fade to the same alpha under way, ending no later, goes on: a caller asking each frame would restart it at its first step.
            if (Transformations.Exists(t => (t.Type & TransformationType.Fade) > 0 && t.EndFloat == alpha && t.Time1 <= now && t.Time2 <= now + Math.Max(1, duration)))
                return;
            Transformations.RemoveAll(t => (t.Type & TransformationType.Fade) > 0);
            if (duration <= 0 && delay <= 0)
            {
                CurrentAlpha = alpha;
                return;
            }

            Transformations.Add(new Transformation(TransformationType.Fade, CurrentAlpha, alpha, now, now + Math.Max(1, duration), easing));
        }

        internal void FadeIn(int duration, EasingTypes easing = EasingTypes.None)
        {
            FadeTo(1, duration, easing);
        }

        internal void FadeOut(int duration, EasingTypes easing = EasingTypes.None, int delay = 0)
        {
            FadeTo(0, duration, easing, delay);
        }

        internal void FadeInFromZero(int duration)
        {
            CurrentAlpha = 0;
            FadeTo(1, duration);
        }

        internal void FadeOutFromOne(int duration)
        {
            CurrentAlpha = 1;
            FadeTo(0, duration);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        internal virtual void Dispose(bool isDisposing)
        {
            localTexture?.Dispose();
            localTexture = null;

            if (texture != null && texture.Disposable)
                texture.Dispose();
        }
    }
}
