/*
 * Groups three VolumeControlAeris controls (effect, master as universal, and music) and routes
 * mouse wheel, drag and key input to them. Master starts active; outside play, adjustments go to
 * the active control, while during play every wheel or key adjustment goes to master. Hovering a
 * control, starting a drag on one, or pressing Left/Right changes the active control through
 * setActive, which deactivates the old one, activates the new one and shows all three. Mouse
 * handlers are subscribed in the constructor and removed in Dispose. Visible is derived from
 * whether any control is hovered and cannot be set.
 */
namespace osu.GameModes.Play.Components {
    using System;
    using System.Collections.Generic;
    using Audio;
    using Graphics.Primitives;
    using Graphics.Sprites;
    using Input;
    using Input.Handlers;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Edit;

    internal class VolumeControlSetAeris : DrawableGameComponent {
        private VolumeControlAeris controlMaster;               // main volume control (overall volume)
        private VolumeControlAeris controlEffect;               // effects volume
        private VolumeControlAeris controlMusic;                // music volume
        private VolumeControlAeris activeControl;               // which individual control is active

        private SpriteManager spriteManager = new SpriteManager(true);
        /// <summary>
        /// Uses the sender to pick which control becomes active.
        /// </summary>
        private void onReceivedHover(object sender, EventArgs e) => setActive(sender as VolumeControlAeris);
        private void onRenewVisibleTime(object sender, EventArgs e) => showControls();

        /// <summary>
        /// The control captured at drag start; it keeps receiving changes until onEndDrag, even if
        /// the pointer leaves it.
        /// </summary>
        private VolumeControlAeris dragControl;
        private float dragLastMouseY;
        /// <summary>
        /// Holds pixel movement not yet converted into whole volume steps, carried between drag
        /// events.
        /// </summary>
        private float dragPixelAccumulator;

        /// <summary>
        /// The first control in list order reporting hover, or null if none does.
        /// </summary>
        private VolumeControlAeris hoveredControl => controls.Find(c => c.Hovering);
        private List<VolumeControlAeris> controls = new List<VolumeControlAeris>();

        // number of pixels one would need to drag to adjust volume by one unit
        private float PIXELS_PER_VOLUME_STEP = 1f;

        #region Initialization and events

        /// <summary>
        /// standard constructor
        /// </summary>
        public VolumeControlSetAeris() : base(GameBase.Instance) {
            // List order effect, master, music is the order Left/Right cycle through.
            controls.Add(controlEffect = new VolumeControlAeris("effect", new Vector2(54f, -110), new Vector2(-5f, 0f), 1.1f, false, onReceivedHover, onRenewVisibleTime, new Color(161, 206, 255), AdjustType.Effect));
            controls.Add(controlMaster = new VolumeControlAeris("master", new Vector2(65f, 0f), new Vector2(-9.5f, 0f), 1.5f, true, onReceivedHover, onRenewVisibleTime, new Color(252, 158, 255), AdjustType.Universal));
            controls.Add(controlMusic = new VolumeControlAeris("music", new Vector2(54f, 110f), new Vector2(-5f, 0f), 1.1f, false, onReceivedHover, onRenewVisibleTime, new Color(158, 255, 208), AdjustType.Music));

            activeControl = controlMaster;

            MouseManager.OnMouseWheelUp += onMouseWheelUp;
            MouseManager.OnMouseWheelDown += onMouseWheelDown;
            MouseManager.OnDrag += onDrag;
            MouseManager.OnEndDrag += onEndDrag;
        }

        public override void Draw() {
            spriteManager.Draw();
            controlMaster.Draw();
            controlEffect.Draw();
            controlMusic.Draw();

            base.Draw();
        }

        public override void Update() {
            controlMaster.Update();
            controlEffect.Update();
            controlMusic.Update();

            base.Update();
        }

        /// <summary>
        /// The base class is disposed first, then the global mouse handlers are removed so
        /// MouseManager stops calling into this object.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);

            MouseManager.OnMouseWheelUp -= onMouseWheelUp;
            MouseManager.OnMouseWheelDown -= onMouseWheelDown;
            MouseManager.OnDrag -= onDrag;
            MouseManager.OnEndDrag -= onEndDrag;

            spriteManager.Dispose();
            controlMaster.Dispose();
            controlEffect.Dispose();
            controlMusic.Dispose();
        }
        #endregion

        /// <summary>
        /// Returns whether master was already visible, and when it was not, makes master active
        /// first. adjustCurrent uses the result so the first wheel or key input only shows the
        /// controls without changing volume.
        /// </summary>
        private bool showControls() {
            bool playVisible = controlMaster.Visible;

            if (!playVisible)
                setActive(controlMaster);

            controlMaster.Visible = true;
            controlEffect.Visible = true;
            controlMusic.Visible = true;

            return playVisible;
        }

        /// <summary>
        /// makes the given control the active one and shows all controls.
        /// </summary>
        /// <param name="newControl"></param>
        private void setActive(VolumeControlAeris newControl) {
            // Choosing the current control again does nothing, including no showControls call.
            if (activeControl == newControl)
                return;

            activeControl.Active = false;

            activeControl = newControl;

            activeControl.Active = true;

            // When the controls are hidden this reverts the choice: setActive(effect) leads to
            // showControls seeing master hidden and calling setActive(master).
            showControls();
        }

        #region Input Handling

        /// <summary>
        /// standard mouse up event. Handles mouse wheel scrolling.
        /// </summary>
        private bool onMouseWheelUp(object sender, EventArgs e) { return adjustCurrent(5); }

        /// <summary>
        /// standard mouse down event. Handles mouse wheel scrolling.
        /// </summary>
        private bool onMouseWheelDown(object sender, EventArgs e) { return adjustCurrent(-5); }

        /// <summary>
        /// standard mouse up event. Override - listen to mouse wheel even when control is not visible.
        /// </summary>
        private bool onMouseWheelUpOverride(object sender, EventArgs e) {
            if (!KeyboardHandler.AltPressed) return false;
            return onMouseWheelUp(sender, e);
        }

        /// <summary>
        /// standard mouse down event. Override - listen to mouse wheel even when control is not visible.
        /// </summary>
        private bool onMouseWheelDownOverride(object sender, EventArgs e) {
            if (!KeyboardHandler.AltPressed) return false;
            return onMouseWheelDown(sender, e);
        }

        /// <summary>
        /// Handles mouse wheel up. Listen to mouse wheel event only when control is visible.
        /// </summary>
        private bool onMouseWheelUpVisible(object sender, EventArgs e) {
            if (!Visible) return false;
            return onMouseWheelUp(sender, e);
        }

        /// <summary>
        /// Handles mouse wheel down. Listen to mouse wheel event only when control is visible.
        /// </summary>
        private bool onMouseWheelDownVisible(object sender, EventArgs e) {
            if (!Visible) return false;
            return onMouseWheelDown(sender, e);
        }

        /// <summary>
        /// Handles dragging vertically on a control to adjust its volume.
        /// </summary>
        private bool onDrag(object sender, EventArgs e) {
            if (!ValidInCurrentMode) return false;

            var hovered = hoveredControl;
            // A drag starts only over a control; returning false otherwise leaves the drag
            // unconsumed.
            if (dragControl == null) {
                if (hovered == null) return false;
                dragControl = hovered;
                setActive(dragControl);
                showControls();
                dragLastMouseY = MouseManager.MousePosition.Y;
                dragPixelAccumulator = 0;
            }

            // Screen Y grows downward, so moving up gives a positive difference and raises the
            // volume.
            var gDiff = dragLastMouseY - MouseManager.MousePosition.Y;
            dragLastMouseY = MouseManager.MousePosition.Y;

            if (Math.Abs(gDiff) < float.Epsilon) return true;

            dragPixelAccumulator += gDiff;

            int volDelta = 0;
            // Converts accumulated pixels into whole steps and keeps the remainder. Example:
            // accumulator 0.4, move up 2.3 px gives 2.7, so volDelta = 2 and 0.7 carries over.
            while (dragPixelAccumulator >= PIXELS_PER_VOLUME_STEP) {
                volDelta++;
                dragPixelAccumulator -= PIXELS_PER_VOLUME_STEP;
            }
            while (dragPixelAccumulator <= -PIXELS_PER_VOLUME_STEP) {
                volDelta--;
                dragPixelAccumulator += PIXELS_PER_VOLUME_STEP;
            }

            // showControls refreshes the controls' visible time before the change is applied.
            if (volDelta != 0) {
                showControls();
                dragControl.AdjustVolume(volDelta);
            }

            return true;
        }

        private void onEndDrag(object sender, EventArgs e) {
            dragControl = null;
            dragPixelAccumulator = 0;
        }

        /// <summary>
        /// Generic adjustment meetod to adjust current active controls
        /// </summary>
        private bool adjustCurrent(int adjustAmount) {
            if (!ValidInCurrentMode) return false;

            // During play master is always adjusted; otherwise the first call only shows the
            // controls.
            if (Player.Playing) {
                controlMaster.AdjustVolume(adjustAmount);
            } else {
                if (showControls())
                    activeControl.AdjustVolume(adjustAmount);
            }
            return true;
        }

        private int consecutive_presses;

        /// <summary>
        /// Handles volume key presses and switching between the controls.
        /// </summary>
        internal bool KeyboardHandler_OnKeyRepeat(object sender, Keys k, bool first) {
            // During paused play, keys are ignored unless Alt is held; a movable editor selection
            // also blocks them.
            if (!ValidInCurrentMode || (!KeyboardHandler.AltPressed && GameBase.Mode == OsuModes.Play && Player.Paused)) return false;
            if (Editor.HasMovableSelectionGlobal) return false;

            // The first press acts; the next three repeats are swallowed (counter 1–3 returns
            // true), and every repeat from the fourth on acts.
            if (first)
                consecutive_presses = 0;
            else if (++consecutive_presses < 4)
                return true;

            // Volume binding keys step by 5, like the wheel.
            switch (BindingManager.CheckKey(k)) {
                case Bindings.VolumeIncrease:
                    adjustCurrent(5);
                    return true;
                case Bindings.VolumeDecrease:
                    adjustCurrent(-5);
                    return true;
            }

            // Left/Right switch controls only while shown; adding Count keeps the index
            // non-negative. Example: from index 0, Left gives (3 + 0 − 1) % 3 = 2, music; from 2,
            // Right gives (3 + 2 + 1) % 3 = 0, effect.
            if (controlMaster.Visible) {
                switch (k) {
                    case Keys.Left:
                        setActive(controls[(controls.Count + controls.FindIndex(a => a == activeControl) - 1) % controls.Count]);
                        return true;
                    case Keys.Right:
                        setActive(controls[(controls.Count + controls.FindIndex(a => a == activeControl) + 1) % controls.Count]);
                        return true;
                }
            }
            return false;
        }

        internal bool ValidInCurrentMode => VolumeControlModeHelper.IsValidInCurrentMode(Visible, true);

        #endregion

        internal bool Visible {
            // True only while the pointer is over one of the controls; assigning throws.
            get { return controls.Find(c => c.Hovering) != null; }
            set { throw new InvalidOperationException("nope"); }
        }
    }
}
