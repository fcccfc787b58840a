/*
 * Puts three volume dials on screen over a shared background gradient and turns mouse wheel, drag
 * and key input into volume steps. Mouse and drag events are subscribed in the constructor and
 * removed in Dispose; key input arrives through KeyboardHandler_OnKeyRepeat. Every input path goes
 * through setActive and showControls, so the dial being changed is always the active one and all
 * three dials are made visible together. While a map is playing, wheel and key steps go straight
 * to the master dial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameModes.Edit;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Input;
using osu.Input.Handlers;

namespace osu.GameModes.Play.Components
{
    /// <summary>
    /// Represents an update of the Volume Control GUI.
    /// </summary>
    internal class VolumeControlSetNext : DrawableGameComponent
    {
        /// <summary>
        /// The list order below (effect, master, music) is the order that Left and Right step
        /// through.
        /// </summary>
        private VolumeControlNext controlMaster, controlEffect, controlMusic;
        private VolumeControlNext activeControl;
        private VolumeControlNext dragControl;
        private float dragLastMouseY;
        /// <summary>
        /// Holds drag distance that has not yet made up a whole volume step, so that slow drags
        /// still add up to steps.
        /// </summary>
        private float dragPixelAccumulator;
        /// <summary>
        /// Counts key repeats since the last first press, for throttling held keys.
        /// </summary>
        private int consecutive_presses = 0;

        private List<VolumeControlNext> controls = new List<VolumeControlNext>();

        /// <summary>
        /// SpriteManagers
        /// </summary>
        private SpriteManager spriteManager = new SpriteManager(true);
        private pSprite background;
        private float PIXELS_PER_VOLUME_STEP = 1f;

        public VolumeControlSetNext()
            : base(GameBase.Instance)
        {
            controls.Add(controlEffect = new VolumeControlNext(@"effect", new Vector2(115, 75), new Vector2(-20, 0), 0.5f, false, onReceivedHover, AdjustType.Effect));
            controls.Add(controlMaster = new VolumeControlNext(@"master", new Vector2(57, 57), new Vector2(-35, 20), 1f, true, onReceivedHover, AdjustType.Universal));
            controls.Add(controlMusic = new VolumeControlNext(@"music", new Vector2(87.5f, 110), new Vector2(-20, 0), 0.5f, false, onReceivedHover, AdjustType.Music));

            // Starts fully transparent; Update ties its alpha to the most visible dial.
            spriteManager.Add(background = new pSprite(SkinManager.LoadPermanent(@"volume-background-gradient-next"), FieldTypes.StandardSnapBottomRight, OriginTypes.BottomRight, ClockTypes.Game, Vector2.Zero, 0, true, Color.TransparentWhite));

            // Master starts as the active dial, so its Active flag is the only one setActive needs
            // to clear.
            activeControl = controlMaster;

            MouseManager.OnMouseWheelUp += onMouseWheelUp;
            MouseManager.OnMouseWheelDown += onMouseWheelDown;
            MouseManager.OnDrag += onDrag;
            MouseManager.OnEndDrag += onEndDrag;
        }

        public override void Draw()
        {
            // The background is drawn first so the dials appear on top of it.
            spriteManager.Draw();
            controlMaster.Draw();
            controlEffect.Draw();
            controlMusic.Draw();

            base.Draw();
        }

        public override void Update()
        {
            controlMaster.Update();
            controlEffect.Update();
            controlMusic.Update();

            float master = controlMaster?.Alpha ?? 0;
            float effect = controlEffect?.Alpha ?? 0;
            float music = controlMusic?.Alpha ?? 0;

            // The background stays visible while any one dial is still visible or fading out.
            float alpha = Math.Max(master, Math.Max(effect, music));
            background.CurrentAlpha = alpha;

            base.Update();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The mouse events are static, so without these removals a disposed instance would
            // stay reachable and keep handling input.
            MouseManager.OnMouseWheelUp -= onMouseWheelUp;
            MouseManager.OnMouseWheelDown -= onMouseWheelDown;
            MouseManager.OnDrag -= onDrag;
            MouseManager.OnEndDrag -= onEndDrag;

            spriteManager.Dispose();
            controlMaster.Dispose();
            controlEffect.Dispose();
            controlMusic.Dispose();
        }

        /// <summary>
        /// Returns true only if the dials were already showing. Callers use this so the first input
        /// only reveals the dials and does not change a volume. When hidden, master is made active
        /// again; the call back into showControls from setActive ends because setActive returns
        /// early once master is active.
        /// </summary>
        private bool showControls()
        {
            bool hidden = !controlMaster.Visible;

            if (hidden)
            {
                setActive(controlMaster);
            }

            controlMaster.Visible = true;
            controlEffect.Visible = true;
            controlMusic.Visible = true;

            return !hidden;
        }

        /// <summary>
        /// The first dial in list order that reports Hovering, or null.
        /// </summary>
        private VolumeControlNext hoveredControl => controls.Find(c => c.Hovering);

        private void setActive(VolumeControlNext newControl)
        {
            // Returning early here also ends the showControls and setActive recursion.
            if (activeControl == newControl) return;

            activeControl.Active = false;
            activeControl = newControl;
            activeControl.Active = true;
            showControls();
        }

        /// <summary>
        /// Given to each dial as its hover callback, so moving the cursor over a dial makes that
        /// dial active.
        /// </summary>
        private void onReceivedHover(object sender, EventArgs e)
        {
            setActive(sender as VolumeControlNext);
        }

        private bool onMouseWheelUp(object sender, EventArgs e)
        {
            // One wheel notch is five volume steps either way.
            return adjustCurrent(5);
        }

        private bool onMouseWheelDown(object sender, EventArgs e)
        {
            return adjustCurrent(-5);
        }

        /// <summary>
        /// Forwards the wheel only while Alt is held and otherwise leaves the event unhandled.
        /// </summary>
        private bool onMouseWheelUpOverride(object sender, EventArgs e)
        {
            if (!KeyboardHandler.AltPressed)
                return false;
            return onMouseWheelUp(sender, e);
        }

        private bool onMouseWheelDownOverride(object sender, EventArgs e)
        {
            if (!KeyboardHandler.AltPressed)
                return false;
            return onMouseWheelDown(sender, e);
        }

        /// <summary>
        /// Forwards the wheel only while the cursor is over a dial.
        /// </summary>
        private bool onMouseWheelUpVisible(object sender, EventArgs e)
        {
            if (!Visible) return false;
            return onMouseWheelUp(sender, e);
        }

        private bool onMouseWheelDownVisible(object sender, EventArgs e)
        {
            if (!Visible) return false;
            return onMouseWheelDown(sender, e);
        }

        private bool onDrag(object sender, EventArgs e)
        {
            if (!ValidInCurrentMode) {
                return false;
            }

            var currentlyHoveredControl = hoveredControl;

            // The dial under the cursor when the drag starts stays locked in until onEndDrag, even
            // if the cursor moves off it.
            if (dragControl == null) {
                // this is the start of a new drag
                if (currentlyHoveredControl == null) {
                    // don't allow starting drags unless the cursor was over a volume control
                    return false;
                }

                dragControl = currentlyHoveredControl;
                setActive(dragControl);
                showControls();

                dragLastMouseY = MouseManager.MousePosition.Y;
                dragPixelAccumulator = 0;
            }

            // Screen Y grows downward, so dragging up gives a positive delta and raises the
            // volume.
            float deltaY = dragLastMouseY - MouseManager.MousePosition.Y;
            dragLastMouseY = MouseManager.MousePosition.Y;

            if (Math.Abs(deltaY) < float.Epsilon) {
                // A drag with no movement is still claimed so other handlers do not take it.
                return true;
            }

            // accumulate mouse movements, but don't process the movement until the accumulation
            // is at least PIXELS_PER_VOLUME_STEP.  this lets you do small, exact movements of
            // the mouse for fine-grained volume control.
            dragPixelAccumulator += deltaY;

            int volumeSteps = 0;
            // With one pixel per step, an accumulator of 0.4 plus a 3.0 pixel move up gives three
            // steps and leaves 0.4. A later 1.0 pixel move down brings it to -0.6, which makes no
            // step.
            while (dragPixelAccumulator >= PIXELS_PER_VOLUME_STEP) {
                ++volumeSteps;
                dragPixelAccumulator -= PIXELS_PER_VOLUME_STEP;
            }
            while (dragPixelAccumulator <= -PIXELS_PER_VOLUME_STEP) {
                --volumeSteps;
                dragPixelAccumulator += PIXELS_PER_VOLUME_STEP;
            }

            if (volumeSteps != 0) {
                showControls();
                dragControl.AdjustVolume(volumeSteps);
            }

            return true;
        }

        private void onEndDrag(object sender, EventArgs e)
        {
            // Clearing this means the next drag must start over a dial again.
            dragControl = null;
            dragPixelAccumulator = 0;
        }

        private bool adjustCurrent(int adjustAmount)
        {
            if (!ValidInCurrentMode)
                return false;

            // During play the master volume changes without showing the dials, and the active dial
            // is ignored.
            if (Player.Playing)
                controlMaster.AdjustVolume(adjustAmount);
            else
            {
                if (showControls())
                {
                    activeControl.AdjustVolume(adjustAmount);
                }
            }

            // Returns true whenever the mode is valid, so the input counts as handled even if it
            // only revealed the dials.
            return true;
        }

        internal bool KeyboardHandler_OnKeyRepeat(object sender, Microsoft.Xna.Framework.Input.Keys k, bool first)
        {
            // When play is paused, volume keys need Alt, which leaves the plain keys for the pause
            // screen.
            if (!ValidInCurrentMode || (!KeyboardHandler.AltPressed && GameBase.Mode == OsuModes.Play && Player.Paused))
                return false;

            if (Editor.HasMovableSelectionGlobal)
                return false;

            // A first press acts at once. Repeats one to three are swallowed, and from the fourth
            // repeat on every repeat acts.
            if (first)
                consecutive_presses = 0;
            else if (++consecutive_presses < 4)
                return true; // Hide keys repeat from osu!mania

            switch (BindingManager.CheckKey(k))
            {
                case Bindings.VolumeIncrease:
                    adjustCurrent(5);
                    return true;
                case Bindings.VolumeDecrease:
                    adjustCurrent(-5);
                    return true;
                default:
                    // Arrow keys only switch dials while the dials are showing; otherwise they are
                    // left for other handlers.
                    if (controlMaster.Visible)
                    {
                        switch (k)
                        {
                            case Microsoft.Xna.Framework.Input.Keys.Left:
                                // Adding Count before the modulo keeps the index from going
                                // negative. From master (index 1), Left gives (3+1-1)%3 = 0, which
                                // is effect. From effect (index 0), Left gives (3+0-1)%3 = 2,
                                // which is music.
                                setActive(controls[(controls.Count + controls.FindIndex(a => a == activeControl) - 1) % controls.Count]);
                                return true;
                            case Microsoft.Xna.Framework.Input.Keys.Right:
                                setActive(controls[(controls.Count + controls.FindIndex(a => a == activeControl) +1 ) % controls.Count]);
                                return true;
                        }
                    }
                    return false;
            }
        }

        internal bool ValidInCurrentMode => VolumeControlModeHelper.IsValidInCurrentMode(Visible, true);

        internal bool Visible
        {
            // True only while the cursor is over a dial. Setting the property always throws
            // InvalidOperationException.
            get => controls.Find(c => c.Hovering) != null;
            set => throw new InvalidOperationException("nope");
        }
    }
}
