/*
 * Shows one circular volume indicator bound to one audio target (effect, music or universal),
 * reading and writing that volume through AudioEngine. Three sprite managers are drawn in separate
 * passes: the background circles first, then the progress ring, then the percentage and label
 * text. Setting Visible to true starts the show animations and records the time, and Update hides
 * the control once more than 1000 ms pass without another such assignment. While shown, the ring
 * eases toward the current volume and the percentage text follows the ring. Each instance joins
 * the static Instances list on construction and leaves it on dispose, so ReinitializeAllScales can
 * reach every live control.
 */
namespace osu.GameModes.Play.Components {
    using System;
    using System.Collections.Generic;
    using Graphics;
    using Graphics.UserInterface;
    using Audio;
    using Input;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Graphics;
    using Graphics.Sprites;
    using Helpers;
    using Graphics.Primitives;
    using Graphics.OpenGl;
    using Graphics.Skinning;
    using Graphics.Renderers;
    using Edit;
    using Zallevan.Engine.Graphics.Font;

    internal class VolumeControlNext : DrawableGameComponent {
        private readonly pSprite background;
        private readonly pSprite backgroundMax;
        private pText percentageDisplay;
        private pText textSprite;

        /// <summary>
        /// Every constructed control is added here and removed by either Dispose overload;
        /// ReinitializeAllScales walks this list.
        /// </summary>
        private static readonly List<VolumeControlNext> Instances = new List<VolumeControlNext>();

        private AdjustType volumeTarget;

        private Color colourActive = Color.White;
        private Color colourInactive = new Color(255, 255, 255, 80);

        private event EventHandler receivedHover;

        /// <summary>
        /// Three managers let Draw put the progress ring between the background layer and the text
        /// layers.
        /// </summary>
        private SpriteManager spriteManager = new SpriteManager(true) { HandleMouseClicks = true };
        private SpriteManager spriteManagerFg = new SpriteManager(true) { HandleMouseClicks = true };
        private SpriteManager spriteManagerText = new SpriteManager(true) { HandleMouseClicks = true };

        private CircularProgressBar progress = new CircularProgressBar();
        /// <summary>
        /// GameBase.Time of the last Visible = true assignment; Update hides the control once more
        /// than 1000 ms have passed since it.
        /// </summary>
        private int lastVisibleTime;

        /// <summary>
        /// The alpha of the progress sprite. Used for fading it in and out
        /// independently from the progress sprite's own alpha.
        /// </summary>
        private float progressVisibilityAlpha;

        /// <summary>
        /// the scale multiplier that depends on whether the volume control is active
        /// </summary>
        private float activeScaleAdjust;

        // The scale of the volume control.
        private float Scale;

        internal bool Active {
            get {
                return active;
            }
            set {
                // The activeScaleAdjust != 0 test lets the constructor's first assignment run even
                // when value equals the default false of active, so the inactive colour and 0.95
                // scale still get applied.
                if (value == active && activeScaleAdjust != 0) {
                    return;
                }

                active = value;

                if (active) {
                    background.FadeColour(colourActive, 100);
                    activeScaleAdjust = 1f;
                } else {
                    background.FadeColour(colourInactive, 100);
                    activeScaleAdjust = 0.95f;
                }

                if (Visible) {
                    // Scaling happens only while shown; a hidden control picks up the new factor
                    // when Visible next becomes true. Example: scale 1.1, inactive, gives 1.1 ×
                    // 0.95 = 1.045.
                    spriteManager.SpriteList.ForEach(s => s.ScaleTo(1f * activeScaleAdjust * Scale, 600, EasingTypes.OutElastic));
                    spriteManagerFg.SpriteList.ForEach(s => s.ScaleTo(1f * activeScaleAdjust * Scale, 600, EasingTypes.OutElastic));
                }
            }
        }

        private bool active;

        #region instantiation

        internal VolumeControlNext(string text, Vector2 pos, Vector2 textOffset, float scale, bool active, EventHandler onReceivedHover, AdjustType target) : base(GameBase.Game) {
            Instances.Add(this);

            // Runs before any sprite is added, so any fade this assignment starts touches empty
            // sprite lists.
            Visible = false;

            volumeTarget = target;

            receivedHover += onReceivedHover;
            Scale = scale;

            background = new pSprite(SkinManager.LoadPermanent("volume-circle-bg-next"), osu.Graphics.Sprites.FieldTypes.StandardSnapBottomRight, OriginTypes.Centre, ClockTypes.Game, pos, 0.968f, true, colourInactive);
            background.IsClickable = true;
            background.OnHover += background_OnHover;
            background.CurrentAlpha = 0;
            spriteManager.Add(background);

            backgroundMax = new pSprite(SkinManager.LoadPermanent("volume-circle-bg-max-next"), osu.Graphics.Sprites.FieldTypes.StandardSnapBottomRight, OriginTypes.Centre, ClockTypes.Game, pos, 0.97f, true, Color.TransparentWhite);
            spriteManager.Add(backgroundMax);

            percentageDisplay = new pText(string.Empty, 14, pos, 0.991f, true, Color.White) { Field = osu.Graphics.Sprites.FieldTypes.StandardNoScaleSnapBottomRight, OriginType = OriginTypes.Centre, TextAlignment = TextAlignment.LeftFixed, TextShadow = true, FontFace =  Constants.General.FONT_FACE_NEW_DEFAULT};
            spriteManagerFg.Add(percentageDisplay);

            // With a CentreRight origin, the label's right edge sits at pos minus textOffset, to
            // the left of the circle for a positive X offset.
            textSprite = new pText(text, 12, new Vector2(pos.X, pos.Y) - textOffset, 0.991f, true, Color.White) { Field = osu.Graphics.Sprites.FieldTypes.StandardNoScaleSnapBottomRight, OriginType = OriginTypes.CentreRight, TextAlignment = TextAlignment.Centre, TextBold = true, FontFace = Constants.General.FONT_FACE_NEW_DEFAULT };
            spriteManagerText.Add(textSprite);

            progress.Colour = Color.White;
            progress.GlowColour = SkinManager.LoadColour("VolumeRingGlow", false);
            progress.Radius = 50;
            progress.LineWidth = 8;
            progress.GlowWidth = 10;
            progress.DrawGlow = true;
            progress.DrawFeather = true;

            // All sprites start fully transparent, so nothing shows until the Visible setter fades
            // them in.
            spriteManagerFg.SpriteList.ForEach(s => s.CurrentAlpha = 0);
            spriteManager.SpriteList.ForEach(s => s.CurrentAlpha = 0);
            spriteManagerText.SpriteList.ForEach(s => s.CurrentAlpha = 0);

            // Applied last because the Active setter calls background.FadeColour, which needs
            // background to exist.
            Active = active;
        }

        /// <summary>
        /// Passes this control as the sender, so the owner's handler can tell which control was
        /// hovered.
        /// </summary>
        private void background_OnHover(object sender, EventArgs e) {
            if (receivedHover != null)
                receivedHover(this, null);
        }
        #endregion

        /// <summary>
        /// Get the current volume.
        /// </summary>
        private int CurrentVolume {
            // Any target not listed falls through to 0.
            get {
                switch (volumeTarget) {
                    case AdjustType.Effect:
                        return AudioEngine.VolumeEffect;
                    case AdjustType.Music:
                        return AudioEngine.VolumeMusic;
                    case AdjustType.Universal:
                        return AudioEngine.VolumeUniversal;
                }

                return 0;
            }
        }

        /// <summary>
        /// shows the max sprite at full volume
        /// </summary>
        private void UpdateBackgroundMax() {
            // The max overlay shows only at exactly 100.
            if (CurrentVolume == 100)
                backgroundMax.FadeIn(150);
            else
                backgroundMax.FadeOut(150);
        }

        /// <summary>
        /// Moves progressVisibilityAlpha linearly toward 1 while shown and toward 0 while hidden; a
        /// full fade-in takes 150 ms and a full fade-out 50 ms. Example: a 16 ms frame while fading
        /// in adds 16 / 150 ≈ 0.107.
        /// </summary>
        private void UpdateProgressVisibilityAlpha() {
            float targetAlpha = Visible ? 1 : 0;

            float visibilityAlphaFadeTime = targetAlpha > progressVisibilityAlpha ? 150 : 50;

            if (visibilityAlphaFadeTime <= 0) {
                progressVisibilityAlpha = targetAlpha;
                return;
            }

            float proportionalFadeAdjust = (float)GameBase.ElapsedMilliseconds / visibilityAlphaFadeTime;

            if (progressVisibilityAlpha < targetAlpha) {
                progressVisibilityAlpha = OsuMathHelper.Clamp(progressVisibilityAlpha + proportionalFadeAdjust, 0, 1);
            } else if (progressVisibilityAlpha > targetAlpha) {
                progressVisibilityAlpha = OsuMathHelper.Clamp(progressVisibilityAlpha - proportionalFadeAdjust, 0, 1);
            }
        }

        internal bool Hovering {
            get {
                // Hover counts only while the control is shown.
                return Visible && background.Hovering;
            }
        }

        public new bool Visible {
            get {
                return base.Visible;
            }
            set {
                // Each true assignment refreshes the timer even when already visible, so repeated
                // adjustments keep the control on screen.
                if (value)
                    lastVisibleTime = GameBase.Time;

                // Animations start only on an actual change of visibility.
                if (value == Visible)
                    return;

                base.Visible = value;
                if (value) {
                    spriteManager.SpriteList.ForEach(s => {
                        s.FadeIn(80);
                        s.ScaleTo(1f * activeScaleAdjust * Scale, 600, EasingTypes.OutElastic);
                    });
                    spriteManagerFg.SpriteList.ForEach(s => {
                        s.FadeIn(150);
                        s.ScaleTo(1f * activeScaleAdjust * Scale, 600, EasingTypes.OutElastic);
                    });
                    spriteManagerText.SpriteList.ForEach(s => s.FadeIn(250));

                    UpdateBackgroundMax();

                    // Resetting to 0 makes the ring sweep up from empty to the current volume once
                    // it starts moving.
                    progress.Progress = 0;
                } else {
                    spriteManager.SpriteList.ForEach(s => {
                        s.FadeOut(200);
                        // Hiding shrinks sprites to 60% of their shown size while they fade.
                        s.ScaleTo(0.6f * activeScaleAdjust * Scale, 1000, EasingTypes.Out);
                    });
                    spriteManagerFg.SpriteList.ForEach(s => {
                        s.FadeOut(50);
                        s.ScaleTo(0.6f * activeScaleAdjust * Scale, 1000, EasingTypes.Out);
                    });
                    spriteManagerText.SpriteList.ForEach(s => s.FadeOut(250));

                    progress.Progress = 0;
                }
            }
        }

        internal float Alpha {
            get {
                // Index 0 is the first sprite added to spriteManager, which is background.
                return spriteManager.SpriteList[0].CurrentAlpha;
            }
        }

        public override void Update() {
            // The background takes hover only outside gameplay or while unpausing.
            background.IsClickable = !Player.Playing || Player.Unpausing;

            UpdateProgressVisibilityAlpha();

            // Auto-hide: more than 1000 ms since the last Visible = true.
            if (Visible && GameBase.Time - lastVisibleTime > 1000)
                Visible = false;

            if (Visible) {
                // The ring starts moving only once the fade-in is nearly done, about 150 ms after
                // showing.
                if (progressVisibilityAlpha > 0.98f) {
                    var target = CurrentVolume / 100f;

                    if (Math.Abs(progress.Progress - target) > 0.0001f) {
                        float difference = progress.Progress - target;
                        // Frame-rate independent easing: the remaining gap shrinks by 0.99 per
                        // elapsed millisecond. Example: progress 0, target 0.5, 16 ms frame:
                        // 0.99^16 ≈ 0.851, so progress = 0.5 − 0.5 × 0.851 ≈ 0.074.
                        progress.Progress = OsuMathHelper.Clamp(target + difference * (float)Math.Pow(0.99, GameBase.ElapsedMilliseconds), 0, 1);
                    }
                    // The text follows the animated ring value rather than the stored volume.
                    percentageDisplay.Text = Math.Round(progress.Progress * 100) + "%";
                }
            } else if (percentageDisplay.CurrentAlpha == 0)
                percentageDisplay.Text = string.Empty;

            progress.Update();

            base.Update();
        }

        public override void Draw() {
            spriteManager.Draw();

            // The 8th power keeps the ring nearly invisible until the fade is almost complete:
            // 0.5^8 ≈ 0.004.
            progress.Alpha = (float)Math.Pow(progressVisibilityAlpha, 8);

            if (progress.Alpha > 0) {
                // Subtracting the background's position from the scaled window size turns its
                // bottom-right-anchored position into one measured from the top-left for the ring.
                Vector2 visibleSize = new Vector2(GameBase.WindowWidth / GameBase.WindowRatio, GameBase.WindowHeight / GameBase.WindowRatio);

                // In the editor under D3D the ring is drawn 2 units lower.
                if (Editor.Instance != null && GameBase.D3D) {
                    progress.Position = visibleSize - background.CurrentPosition + new Vector2(0, 2);
                } else {
                    progress.Position = visibleSize - background.CurrentPosition;
                }
                // Copying the background's animated scale makes the ring follow the same elastic
                // grow and shrink.
                progress.Scale = background.CurrentScale;
            }

            progress.Draw();

            spriteManagerFg.Draw();
            spriteManagerText.Draw();

            base.Draw();
        }

        /// <summary>
        /// Releases the sprite managers and deregisters; the override below only deregisters.
        /// </summary>
        internal void Dispose() {
            spriteManager.Dispose();
            spriteManagerFg.Dispose();
            spriteManagerText.Dispose();
            Instances.Remove(this);
        }

        protected override void Dispose(bool isDisposing) {
            if (isDisposing)
                Instances.Remove(this);

            base.Dispose(isDisposing);
        }

        public void ReinitializeScale() {
            progress.Reinitialize();
        }

        public static void ReinitializeAllScales() {
            foreach (VolumeControlNext c in Instances)
                c.ReinitializeScale();
        }

        /// <summary>
        /// Shows the control, then adds adjust to the target's volume, clamped to 0–100. Example:
        /// volume 98 with adjust +5 gives 103, clamped to 100, and the max overlay then fades in.
        /// </summary>
        internal void AdjustVolume(int adjust) {
            Visible = true;

            switch (volumeTarget) {
                case AdjustType.Effect:
                    double trueVal = OsuMathHelper.Clamp(AudioEngine.VolumeEffect + adjust, 0, 100);
                    AudioEngine.SetVolumeEffect((int)trueVal);
                    break;
                case AdjustType.Music:
                    trueVal = OsuMathHelper.Clamp(AudioEngine.VolumeMusic + adjust, 0, 100);
                    AudioEngine.SetVolumeMusic((int)trueVal);
                    break;
                case AdjustType.Universal:
                    trueVal = OsuMathHelper.Clamp(AudioEngine.VolumeUniversal + adjust, 0, 100);
                    AudioEngine.SetVolumeUniversal((int)trueVal);
                    break;
            }

            UpdateBackgroundMax();
        }
    }
}
