/*
 * A scrollable viewport. Content sprites sit in two SpriteManagers (SpriteManagerBelow and
 * SpriteManager) plus any child managers, and all of them are shifted by the current scroll
 * position plus the rectangle origin. Mouse wheel, content dragging and a vertical dragger bar
 * feed a velocity model. Update integrates that model each frame and pulls an out-of-range
 * position back inside [ClampingStart, content height minus visible height]. The constructor
 * subscribes handlers to the static MouseManager events; Dispose removes them, and Rebind
 * re-attaches them.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Graphics.Primitives;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Helpers;
using osu.Input;
using osu_common.Helpers;
using System.Collections.Generic;
using osu.Graphics.Renderers;

namespace osu.Graphics.UserInterface
{
    internal class pScrollableArea : GameComponent
    {
        /// <summary>
        /// Enables the vertical dragger bar; UpdateDraggerV still keeps it disabled unless the
        /// content is taller than the visible height.
        /// </summary>
        internal bool ScrollDragger = true;
        /// <summary>
        /// When the dragger is on the left and enabled, SetScrollPosition pins the horizontal
        /// scroll to -8 so content clears the bar.
        /// </summary>
        internal bool ScrollDraggerPadding = true;
        private readonly pSprite scrollDraggerV;
        /// <summary>
        /// Only the Y component drives the scroll range and the dragger size.
        /// </summary>
        internal Vector2 ContentDimensions;
        internal RectangleF DisplayRectangle;
        internal bool ScrollDraggerOnLeft;
        /// <summary>
        /// Moves the dragger inward from whichever edge it sits on.
        /// </summary>
        internal float ScrollbarOffset;
        internal int LastScrollTime;
        /// <summary>
        /// Velocity actually applied per millisecond in Update; it is derived each frame from
        /// ScrollVelocityTarget and the spring-back term.
        /// </summary>
        private float scrollVelocity;
        /// <summary>
        /// Velocity that decelerates linearly toward zero; ScrollToPosition sets it so the glide
        /// stops at a chosen height.
        /// </summary>
        internal float ScrollVelocityTarget;
        internal bool IsDragging;
        /// <summary>
        /// True for a content drag, where scroll moves opposite to the mouse with rubber-band
        /// overscroll; false for a dragger drag.
        /// </summary>
        private bool scrollingVerticallyReversed;
        /// <summary>
        /// Scaled mouse position at the moment the drag started.
        /// </summary>
        private Vector2 ScrollMouseOffset;
        internal Vector2 ScrollPosition;
        /// <summary>
        /// Scroll position at drag start, adjusted so a drag begun while overscrolled does not
        /// jump.
        /// </summary>
        private Vector2 scrollStartPosition;
        private float headerHeight;
        internal SpriteManager SpriteManager;
        internal SpriteManager SpriteManagerBelow;
        /// <summary>
        /// Lower bound of the scroll range; also the fallback when the Y position comes out NaN.
        /// </summary>
        internal float ClampingStart;
        /// <summary>
        /// Extra managers drawn between the two main managers; they share visible area, alpha and
        /// scroll offset.
        /// </summary>
        internal List<SpriteManager> Children = new List<SpriteManager>();
        internal bool AllowDragScrolling = true;
        internal event VoidDelegate FinishedScrolling;

        /// <summary>
        /// Set by a click only while the dragger is hovered; a dragger drag cannot start without
        /// it.
        /// </summary>
        internal bool HasClickedWithinBounds;
        /// <summary>
        /// Negative of the display rectangle's origin; it is added to every view offset.
        /// </summary>
        internal Vector2 Position;

        /// <summary>
        /// Visible scrolling height below the header, e.g. a 400-tall rectangle with a 50 header
        /// gives 350.
        /// </summary>
        internal float ActualDisplayHeight => DisplayRectangle.Height - headerHeight;
        internal float HeaderHeight
        {
            set
            {
                headerHeight = value;
                // Dragger size and position depend on the header, so they are recomputed here.
                UpdateDraggerV();
            }
            get => headerHeight;
        }

        private bool draggerVisible;
        internal bool MouseContained;
        internal bool Visible => Alpha >= 0.01f;

        /// <summary>
        /// The getter reports only the main manager; a child takes the value once, when AddChild
        /// runs.
        /// </summary>
        internal bool HandleOverlayInput
        {
            set
            {
                SpriteManager.HandleMouseClicks = value;
                SpriteManagerBelow.HandleMouseClicks = value;
            }
            get => SpriteManager.HandleMouseClicks;
        }

        internal bool DraggerVisible
        {
            set
            {
                // Update assigns this every frame, so the early return keeps the 50 ms fade from
                // restarting each frame.
                if (draggerVisible == value)
                    return;

                draggerVisible = value;
                if (draggerVisible)
                    scrollDraggerV.FadeIn(50);
                else
                    scrollDraggerV.FadeOut(50);
            }
            get => draggerVisible;
        }

        internal virtual bool IsScrolling => scrollVelocity != 0.0f || ScrollVelocityTarget != 0f || IsDragging;

        private bool enableDragger;

        private const float mouse_sensitivity = 0.6f;

        internal bool DraggerHovered => scrollDraggerV.Hovering;

        /// <summary>
        /// Converts the integer rectangle and delegates to the float constructor.
        /// </summary>
        internal pScrollableArea(Rectangle displayRectangle, Vector2 contentDimensions, bool widescreenAware, float headerHeight = 0)
            : this(new RectangleF(displayRectangle.X, displayRectangle.Y, displayRectangle.Width, displayRectangle.Height), contentDimensions, widescreenAware, headerHeight)
        { }

        internal pScrollableArea(RectangleF displayRectangle, Vector2 contentDimensions, bool widescreenAware, float headerHeight = 0)
            : base(GameBase.Instance)
        {
            // Static event subscriptions keep this instance reachable until Dispose removes them.
            MouseManager.OnClick += new EventHandler(MouseHandler_OnClick);
            MouseManager.OnDrag += new MouseClickDelegate(MouseHandler_OnDrag);
            MouseManager.OnEndDrag += new EventHandler(MouseHandler_OnEndDrag);
            MouseManager.OnMouseWheelUp += new MouseWheelDelegate(MouseHandler_OnMouseWheelUp);
            MouseManager.OnMouseWheelDown += new MouseWheelDelegate(MouseHandler_OnMouseWheelDown);

            SpriteManager = new SpriteManager(widescreenAware);
            SpriteManager.OptimizeManyOffscreenObjects = true;

            SpriteManagerBelow = new SpriteManager(widescreenAware);
            SpriteManagerBelow.OptimizeManyOffscreenObjects = true;
            // The dragger is a single white pixel, later stretched by VectorScale into a bar;
            // alpha 0 keeps it hidden until DraggerVisible fades it in.
            scrollDraggerV = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 1.1f, true, Color.White)
            {
                IsClickable = true,
                HoverEffect = new Transformation(Color.White, Color.YellowGreen, 0, 0),
                ViewOffsetImmune = true,
                CurrentScale = 1.6f,
                CurrentAlpha = 0f
            };
            SpriteManager.Add(scrollDraggerV);

            // SetDisplayRectangle runs last and reapplies content dimensions, scroll position and
            // dragger layout, so the final state is consistent whatever the earlier calls saw.
            HeaderHeight = headerHeight;
            SetContentDimensions(contentDimensions);
            SetDisplayRectangle(displayRectangle);
        }

        private bool MouseHandler_OnMouseWheelDown(object sender, EventArgs e)
        {
            if (ImGuiUsingMouse)
                return false;

            if (!Visible || !MouseContained)
                return false;

            // A pending upward glide is cancelled so the step is measured from the current
            // position rather than from where that glide would have stopped.
            if (ScrollVelocityTarget < 0)
                ScrollVelocityTarget = 0;
            ScrollDistance(100f * ScrollMultiplier);

            return true;
        }

        private bool MouseHandler_OnMouseWheelUp(object sender, EventArgs e)
        {
            if (ImGuiUsingMouse)
                return false;

            if (!Visible || !MouseContained)
                return false;

            if (ScrollVelocityTarget > 0)
                ScrollVelocityTarget = 0;
            ScrollDistance(-100f * ScrollMultiplier);

            return true;
        }

        /// <summary>
        /// SetScrollPosition is called with no clamping, so a position now out of range stays there
        /// until Update springs it back.
        /// </summary>
        internal void SetContentDimensions(Vector2 contentDimensions)
        {
            ContentDimensions = contentDimensions;
            SetScrollPosition(ScrollPosition);
        }

        private void UpdateDraggerV()
        {
            // The dragger is only enabled when the content is taller than the visible height;
            // disabling it also ends any dragger drag.
            enableDragger = ScrollDragger && ContentDimensions.Y > ActualDisplayHeight;
            scrollDraggerV.IsClickable = enableDragger;

            if (!enableDragger)
            {
                IsDragging = false;
                scrollingVerticallyReversed = false;
                DraggerVisible = false;
            }
            else if (enableDragger)
            {
                // Bar height is proportional to the visible share, with a minimum of 14: visible
                // 300 over content 900 gives 300/900*300-4 = 96.
                scrollDraggerV.VectorScale = new Vector2(6, Math.Max(14, ActualDisplayHeight / ContentDimensions.Y * ActualDisplayHeight - 4));
                scrollDraggerV.UseVectorScale = true;

                const float padding = 8;
                // Y maps the scroll fraction onto the bar's travel: scroll 300 of a 600 range with
                // travel 300-96-4 = 200 gives header + 2 + 100. Subtracting Position adds back the
                // rectangle origin.
                scrollDraggerV.CurrentPosition = new Vector2(ScrollDraggerOnLeft ? padding / 4 + ScrollbarOffset : DisplayRectangle.Width - padding - ScrollbarOffset,
                    HeaderHeight + padding / 4 + ScrollPosition.Y / (ContentDimensions.Y - ActualDisplayHeight) * (ActualDisplayHeight - scrollDraggerV.VectorScale.Y - 4)) - Position;
            }
        }

        /// <summary>
        /// Every manager is limited to the new rectangle, and the scroll state is reapplied
        /// relative to its origin.
        /// </summary>
        internal void SetDisplayRectangle(RectangleF displayRectangle)
        {
            DisplayRectangle = displayRectangle;

            SpriteManager.SetVisibleArea(DisplayRectangle);
            SpriteManagerBelow.SetVisibleArea(DisplayRectangle);
            Children.ForEach(s => s.SetVisibleArea(displayRectangle));

            Position = new Vector2(-displayRectangle.X, -displayRectangle.Y);
            SetContentDimensions(ContentDimensions);
        }

        /// <summary>
        /// clamp blends the clamped and raw heights: 1 fully clamps, 0 leaves it raw, 0.5 gives
        /// half-resisted overscroll. With range [0,600], a request of 700 at 0.5 gives 650. X is
        /// always forced to -8 or 0.
        /// </summary>
        internal void SetScrollPosition(Vector2 scrollPosition, float clamp = 0)
        {
            // Max keeps the upper bound from falling below ClampingStart when the content is
            // shorter than the view.
            ScrollPosition = new Vector2(
                ScrollDraggerOnLeft && ScrollDragger && ScrollDraggerPadding ? -8 : 0,
                OsuMathHelper.Clamp(scrollPosition.Y, ClampingStart, Math.Max(ClampingStart, ContentDimensions.Y - ActualDisplayHeight)) * clamp + scrollPosition.Y * (1 - clamp));

            if (float.IsNaN(ScrollPosition.X)) ScrollPosition.X = 0;

            if (float.IsNaN(ScrollPosition.Y)) ScrollPosition.Y = ClampingStart;

            // Content is placed relative to the area's top left corner.
            SpriteManager.ViewOffset = ScrollPosition + Position;
            SpriteManagerBelow.ViewOffset = ScrollPosition + Position;
            // Children are moved through ScrollOffset rather than ViewOffset.
            Children.ForEach(s => s.ScrollOffset = ScrollPosition + Position);
            UpdateDraggerV();
        }

        public void Show()
        {
            Alpha = 1;
        }

        internal void Hide()
        {
            Alpha = 0;
        }

        /// <summary>
        /// Clearing dragChecked lets the next drag be evaluated again.
        /// </summary>
        private void MouseHandler_OnEndDrag(object sender, EventArgs e)
        {
            dragChecked = false;
            HasClickedWithinBounds = false;
            if (IsDragging)
            {
                // Only a content drag hands its smoothed mouse velocity to the glide, giving flick
                // inertia; a dragger drag stops dead.
                if (scrollingVerticallyReversed)
                {
                    ScrollVelocityTarget = averageVelocity.Y;
                    lastMouse = Vector2.Zero;
                    averageVelocity = Vector2.Zero;
                }

                IsDragging = false;

                // FinishedScrolling fires here only when a drag was active.
                if (FinishedScrolling != null)
                    FinishedScrolling();
            }
        }

        private void MouseHandler_OnClick(object sender, EventArgs e)
        {
            HasClickedWithinBounds = false;

            if (ImGuiUsingMouse)
                return;

            // Clicks are ignored while hidden, while the mouse is outside the area or while a
            // dialog is open.
            if (!Visible || Alpha < 0.01f || !MouseContained || GameBase.ActiveDialog != null)
                return;

            if (scrollDraggerV.Hovering)
                HasClickedWithinBounds = true;
        }

        /// <summary>
        /// Zero means no sample yet, so the first drag frame adds no velocity sample.
        /// </summary>
        private Vector2 lastMouse;
        Vector2 averageVelocity;
        bool wdragChecked;

        /// <summary>
        /// Once a drag is rejected, the rest of that drag is ignored until OnEndDrag.
        /// </summary>
        private bool dragChecked;

        private static bool ImGuiUsingMouse
        {
            // Null checks let this run before the game instance or its GUI exists.
            get { return GameBase.Instance != null && GameBase.Instance.Gui != null && GameBase.Instance.Gui.UsingMouse; }
        }

        private bool MouseHandler_OnDrag(object sender, EventArgs e)
        {
            // While the GUI owns the mouse, all drag state is dropped and the whole drag is marked
            // as handled-against.
            if (ImGuiUsingMouse)
            {
                dragChecked = true;
                IsDragging = false;
                scrollingVerticallyReversed = false;
                HasClickedWithinBounds = false;
                lastMouse = Vector2.Zero;
                averageVelocity = Vector2.Zero;
                return false;
            }

            if (!Visible || dragChecked)
                return false;

            // A click that another element handled blocks a new drag unless it is on the dragger.
            if (InputManager.LastClickHandled && !scrollDraggerV.Hovering && !IsDragging)
                return false;

            if (!IsDragging)
            {
                if (scrollDraggerV.Hovering && HasClickedWithinBounds)
                {
                    IsDragging = true;
                    scrollingVerticallyReversed = false;
                    ScrollMouseOffset = MouseManager.MousePosition * GameBase.WindowRatioScaleDown;
                    // During overscroll the start is pushed out by the overshoot, so the 0.5 blend
                    // reproduces the current spot: max 600, current 650, start 700 gives
                    // 0.5*600+0.5*700 = 650.
                    scrollStartPosition = ScrollPosition + new Vector2(0, ScrollPosition.Y - clampedPosition.Y);
                }
                else if (AllowDragScrolling && MouseContained && SpriteManager.ClickHandledSprite == null)
                {
                    IsDragging = true;
                    scrollingVerticallyReversed = true;
                    ScrollMouseOffset = MouseManager.MousePosition * GameBase.WindowRatioScaleDown;
                    scrollStartPosition = ScrollPosition + new Vector2(0, ScrollPosition.Y - clampedPosition.Y);
                }
                else
                {
                    dragChecked = true;
                    return false;
                }
            }

            if (IsDragging)
            {
                LastScrollTime = GameBase.Time;

                Vector2 m = MouseManager.MousePosition * GameBase.WindowRatioScaleDown;

                if (lastMouse != Vector2.Zero)
                {
                    // Exponential smoothing whose decay scales with FrameRatio. The sample is
                    // scroll units per millisecond, positive when the mouse moves up.
                    float decay = (float)Math.Pow(0.8, GameBase.FrameRatio);
                    averageVelocity = averageVelocity * decay + (lastMouse - m) / (float)GameBase.ElapsedMilliseconds * (1 - decay);
                }

                lastMouse = m;

                // A content drag scrolls opposite to the mouse with 0.5 overscroll blending. A
                // dragger drag scales the mouse delta by range over travel (600/200 gives 3 units
                // per pixel) and clamps fully.
                if (scrollingVerticallyReversed)
                    SetScrollPosition(scrollStartPosition + ScrollMouseOffset - MouseManager.MousePosition * GameBase.WindowRatioScaleDown, 0.5f);
                else
                    SetScrollPosition(scrollStartPosition + (MouseManager.MousePosition * GameBase.WindowRatioScaleDown - ScrollMouseOffset) * (ContentDimensions.Y - ActualDisplayHeight) / (ActualDisplayHeight - scrollDraggerV.VectorScale.Y - 4), 1f);

                // Returning true marks the drag as consumed by this area.
                return true;
            }

            return false;
        }

        public void Draw()
        {
            if (!Visible)
                return;

            // The below manager is drawn first, then children from last added to first, then the
            // main manager, so the dragger ends up on top.
            SpriteManagerBelow.Draw();

            for (int i = Children.Count - 1; i >= 0; i--)
                Children[i].Draw();

            SpriteManager.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            // New delegate instances still unsubscribe, because delegate equality compares target
            // and method.
            MouseManager.OnClick -= new EventHandler(MouseHandler_OnClick);
            MouseManager.OnDrag -= new MouseClickDelegate(MouseHandler_OnDrag);
            MouseManager.OnEndDrag -= new EventHandler(MouseHandler_OnEndDrag);
            MouseManager.OnMouseWheelUp -= new MouseWheelDelegate(MouseHandler_OnMouseWheelUp);
            MouseManager.OnMouseWheelDown -= new MouseWheelDelegate(MouseHandler_OnMouseWheelDown);

            SpriteManager.Dispose();
            SpriteManagerBelow.Dispose();
            Children.ForEach(s => s.Dispose());
            base.Dispose(disposing);
        }

        public override void Initialize() { }

        /// <summary>
        /// Scales the 100-unit step applied by each wheel notch.
        /// </summary>
        public float ScrollMultiplier = 1f;

        /// <summary>
        /// Linear deceleration in scroll units per millisecond, lost every millisecond.
        /// </summary>
        private const float VELOCITY_DECELERATION_DEFAULT = 0.006f;

        private float decelerationVelocity = VELOCITY_DECELERATION_DEFAULT;

        /// <summary>
        /// Scales both the spring-back pull and the decay of velocity pointing away from the range.
        /// </summary>
        internal double ClampingForceFactor = 1;

        /// <summary>
        /// The current position clamped into the scroll range; it differs from ScrollPosition only
        /// while overscrolled.
        /// </summary>
        private Vector2 clampedPosition => new Vector2(ScrollPosition.X, OsuMathHelper.Clamp(ScrollPosition.Y, ClampingStart, Math.Max(ClampingStart, ContentDimensions.Y - ActualDisplayHeight)));

        /// <summary>
        /// Updates scroll state for next Draw call.
        /// </summary>
        public override void Update()
        {
            // The mouse test uses the manager's scaled view rectangle against raw mouse
            // coordinates.
            if (Visible)
            {
                MouseContained = Visible && SpriteManager.ViewRectangleScaled.Contains(MouseManager.MousePoint.X, MouseManager.MousePoint.Y);

                // The dragger shows while the mouse is inside the area or while any motion or drag
                // is in progress.
                DraggerVisible = enableDragger && (MouseContained || IsScrolling);

                SpriteManager.HandleMouseClicks = true;
                SpriteManagerBelow.HandleMouseClicks = true;
            }
            else
            {
                MouseContained = false;

                SpriteManager.HandleMouseClicks = false;
                SpriteManagerBelow.HandleMouseClicks = false;
            }


            // Nothing to do when at rest and inside the range.
            if (scrollVelocity == 0.0f && ScrollVelocityTarget == 0f && clampedPosition == ScrollPosition)
                return;

            LastScrollTime = GameBase.Time;

            UpdateScrollVelocity();
            // The step is applied unclamped, so a glide can overshoot and then be pulled back by
            // the spring term.
            SetScrollPosition(new Vector2(ScrollPosition.X, ScrollPosition.Y + scrollVelocity * (float)GameBase.ElapsedMilliseconds));

            // Once settled, the next Update leaves through the early return, so this fires once
            // per settle.
            if (scrollVelocity == 0 && ScrollVelocityTarget == 0 && !IsDragging && clampedPosition == ScrollPosition && FinishedScrolling != null)
                FinishedScrolling();
        }

        /// <summary>
        /// Constant deceleration a stops a velocity v after v²/2a, so v = sqrt(2ad): 100 units at
        /// 0.006 gives about 1.095 units/ms. A larger factor starts faster and stops sooner.
        /// </summary>
        internal void ScrollToPosition(float positionY, float decelerationFactor = 1)
        {
            decelerationVelocity = VELOCITY_DECELERATION_DEFAULT * decelerationFactor;
            float distanceY = positionY - ScrollPosition.Y;
            ScrollVelocityTarget = Math.Sign(distanceY) * (float)Math.Sqrt(Math.Abs(distanceY * decelerationVelocity * 2));
        }

        /// <summary>
        /// Inverse of ScrollToPosition: where the current glide will stop, e.g. position +
        /// 1.095²/(2*0.006) ≈ position + 100.
        /// </summary>
        internal float TargetHeight => ScrollPosition.Y + ScrollVelocityTarget / decelerationVelocity * (ScrollVelocityTarget / 2) * Math.Sign(ScrollVelocityTarget);

        /// <summary>
        /// Measuring from the projected stop makes repeated wheel notches add up: two quick notches
        /// aim 200 ahead.
        /// </summary>
        internal void ScrollDistance(float distanceY)
        {
            float targetHeight = TargetHeight;
            ScrollToPosition(targetHeight + distanceY);
        }

        /// <summary>
        /// Scrolls to the given height: gliding there when animated, else at once (clamped to the content).
        /// </summary>
        internal void ScrollToY(float positionY, bool animate)
        {
            if (animate)
            {
                ScrollToPosition(positionY);
                return;
            }

            ResetScrollVelocity();
            SetScrollPosition(new Vector2(0, positionY), 1);
        }

        internal void ScrollToBottom(float decelerationFactor = 1)
        {
            // The bottom is content height minus visible height, never below ClampingStart.
            float posY = Math.Max(ClampingStart, ContentDimensions.Y - ActualDisplayHeight);
            ScrollToPosition(posY, decelerationFactor);
        }

        /// <summary>
        /// Also restores the default deceleration that ScrollToPosition may have changed.
        /// </summary>
        internal void ResetScrollVelocity()
        {
            ScrollVelocityTarget = 0;
            scrollVelocity = 0;
            decelerationVelocity = VELOCITY_DECELERATION_DEFAULT;
        }

        private void UpdateScrollVelocity()
        {
            float initialVelocity = ScrollVelocityTarget;
            // Signed amount by which the position lies outside the range; zero while inside.
            float remainder = clampedPosition.Y - ScrollPosition.Y;

            if (remainder != 0 && !IsDragging)
            {
                // With ClampingForceFactor 1 the decay factor is 0.8 per FrameRatio unit.
                double decayfactor = 1 - 0.2 * ClampingForceFactor;

                //we've wrapped to the other side, don't continue to apply velocity from before the wrap
                if (Math.Sign(ScrollVelocityTarget) != Math.Sign(remainder))
                    ScrollVelocityTarget *= (float)Math.Pow(decayfactor, GameBase.FrameRatio);
                // Dividing the change by FrameRatio*ln(decay) gives the mean of the exponentially
                // decaying velocity across the frame, not its end value.
                initialVelocity = ScrollVelocityTarget != initialVelocity ? (ScrollVelocityTarget - initialVelocity) / (float)(GameBase.FrameRatio * Math.Log(decayfactor)) : ScrollVelocityTarget;
            }
            else
            {
                if (ScrollVelocityTarget > 0)
                    ScrollVelocityTarget = Math.Max(0, ScrollVelocityTarget - decelerationVelocity * (float)GameBase.ElapsedMilliseconds);
                else if (ScrollVelocityTarget < 0)
                    ScrollVelocityTarget = Math.Min(0, ScrollVelocityTarget + decelerationVelocity * (float)GameBase.ElapsedMilliseconds);

                // The mean of the start and end velocities is exact for linear deceleration.
                initialVelocity = (initialVelocity + ScrollVelocityTarget) / 2;
            }

            scrollVelocity = initialVelocity;

            // While dragging, the drag handler places the position directly, so snapping and the
            // spring are skipped.
            if (IsDragging) return;

            // Snaps into range once almost still and within half a unit, and restores the default
            // deceleration.
            if (Math.Abs(scrollVelocity) < 0.01 && Math.Abs(ScrollVelocityTarget) < 0.01 && Math.Abs(remainder) < 0.5)
            {
                SetScrollPosition(clampedPosition);
                scrollVelocity = 0;
                decelerationVelocity = VELOCITY_DECELERATION_DEFAULT;
                return;
            }

            if (GameBase.ElapsedMilliseconds > 0)
            {
                // Spring pull: the share of the overshoot to recover this frame is
                // 1-(1-0.005k)^ms. Overshoot 100 over 16 ms with k 1 gives about 7.7 units, adding
                // 0.48 units/ms. The guard above avoids dividing by zero.
                float adjust = remainder - (float)(remainder * Math.Pow(1 - 0.005 * ClampingForceFactor, GameBase.ElapsedMilliseconds));
                scrollVelocity += adjust / (float)GameBase.ElapsedMilliseconds;
            }
        }

        public void ClearSprites(bool resetDimensions = true)
        {
            scrollVelocity = 0;
            SpriteManager.Clear(true);
            SpriteManagerBelow.Clear(true);

            // Clear removed the dragger, so it is added back.
            SpriteManager.Add(scrollDraggerV);

            if (resetDimensions)
                SetContentDimensions(Vector2.Zero);

            Children.ForEach(s => s.Clear(true));
        }

        internal void AddChild(SpriteManager sm)
        {
            // The child picks up the scroll offset on the next SetScrollPosition call.
            sm.SetVisibleArea(DisplayRectangle);
            sm.HandleMouseClicks = HandleOverlayInput;
            Children.Add(sm);
        }

        /// <summary>
        /// Alpha is pushed to every manager, but only the main manager's value is read back, and
        /// Visible uses it.
        /// </summary>
        public float Alpha
        {
            set
            {
                SpriteManager.Alpha = value;
                SpriteManagerBelow.Alpha = value;
                Children.ForEach(s => s.Alpha = value);
            }
            get => SpriteManager.Alpha;
        }

        /// <summary>
        /// Reacquire eventhandlers
        /// for example a user scrolls after a beatmap has finished playing in a ranking list.
        /// </summary>
        internal void Rebind()
        {
            // Removing first keeps handlers from being attached twice; removing a handler that is
            // absent does nothing.
            MouseManager.OnClick -= new EventHandler(MouseHandler_OnClick);
            MouseManager.OnDrag -= new MouseClickDelegate(MouseHandler_OnDrag);
            MouseManager.OnEndDrag -= new EventHandler(MouseHandler_OnEndDrag);
            MouseManager.OnMouseWheelUp -= new MouseWheelDelegate(MouseHandler_OnMouseWheelUp);
            MouseManager.OnMouseWheelDown -= new MouseWheelDelegate(MouseHandler_OnMouseWheelDown);

            MouseManager.OnClick += new EventHandler(MouseHandler_OnClick);
            MouseManager.OnDrag += new MouseClickDelegate(MouseHandler_OnDrag);
            MouseManager.OnEndDrag += new EventHandler(MouseHandler_OnEndDrag);
            MouseManager.OnMouseWheelUp += new MouseWheelDelegate(MouseHandler_OnMouseWheelUp);
            MouseManager.OnMouseWheelDown += new MouseWheelDelegate(MouseHandler_OnMouseWheelDown);
        }
    }
}
