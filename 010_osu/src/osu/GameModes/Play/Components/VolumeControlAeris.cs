/*
 * One dial of the Aeris volume set: a ring in its own colour around the volume's percentage and name, at a place
 * measured from the window's right edge and vertical centre. The ring runs up to the volume it sets. The dial shows
 * for a second after each change; while the cursor is over it, it asks the set to keep every dial shown and tells
 * the set it was hovered, which makes it the active (full-size) dial.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Helpers;
using osu.Input;

namespace osu.GameModes.Play.Components
{
    internal class VolumeControlAeris : DrawableGameComponent
    {
        private const float RADIUS = 40;

        private readonly AdjustType volumeTarget;
        private readonly Vector2 position;
        private readonly Vector2 textOffset;
        private readonly float scale;
        private readonly EventHandler receivedHover;
        private readonly EventHandler renewVisibleTime;

        private readonly SpriteManager spriteManager = new SpriteManager(true);
        private readonly pText percentageDisplay;
        private readonly pText textSprite;
        private readonly CircularProgressBar ring = new CircularProgressBar();
        private readonly CircularProgressBar track = new CircularProgressBar();

        private bool visible;
        private bool active;
        private bool wasHovering;
        private int lastVisibleTime;
        private float alpha;

        internal VolumeControlAeris(string text, Vector2 pos, Vector2 textOffset, float scale, bool active, EventHandler onReceivedHover, EventHandler onRenewVisibleTime, Color colour, AdjustType target)
            : base(GameBase.Instance)
        {
            volumeTarget = target;
            position = pos;
            this.textOffset = textOffset;
            this.scale = scale;
            receivedHover = onReceivedHover;
            renewVisibleTime = onRenewVisibleTime;

            percentageDisplay = new pText(string.Empty, 14 * scale, Vector2.Zero, 0.991f, true, Color.White) { Field = FieldTypes.Native, OriginType = OriginTypes.Centre, TextShadow = true };
            textSprite = new pText(text, 9 * scale, Vector2.Zero, 0.991f, true, colour) { Field = FieldTypes.Native, OriginType = OriginTypes.Centre, TextBold = true };
            spriteManager.Add(percentageDisplay);
            spriteManager.Add(textSprite);

            ring.Colour = colour;
            ring.GlowColour = new Color(colour.R, colour.G, colour.B, 100);
            ring.LineWidth = track.LineWidth = 6;
            ring.GlowWidth = 8;
            ring.DrawGlow = true;
            ring.DrawFeather = track.DrawFeather = true;
            track.Colour = new Color(colour.R, colour.G, colour.B, 50);
            track.Progress = 1;

            Active = active;
        }

        internal bool Active
        {
            get => active;
            set
            {
                active = value;
                ring.Radius = track.Radius = RADIUS * (active ? 1 : 0.95f);
            }
        }

        internal new bool Visible
        {
            get => visible;
            set
            {
                if (value)
                    lastVisibleTime = GameBase.Time;
                visible = value;
            }
        }

        /// <summary>
        /// The dial's centre in the standard field's units.
        /// </summary>
        private Vector2 centre => new Vector2(GameBase.WindowWidth / GameBase.WindowRatio - position.X, GameBase.WindowHeight / GameBase.WindowRatio / 2 + position.Y);

        internal bool Hovering => visible && alpha > 0 && Vector2.Distance(MouseManager.MousePosition / GameBase.WindowRatio, centre) <= RADIUS * scale;

        private int currentVolume
        {
            get
            {
                switch (volumeTarget)
                {
                    case AdjustType.Effect:
                        return AudioEngine.VolumeEffect;
                    case AdjustType.Music:
                        return AudioEngine.VolumeMusic;
                    default:
                        return AudioEngine.VolumeUniversal;
                }
            }
        }

        internal void AdjustVolume(int adjust)
        {
            Visible = true;
            int volume = OsuMathHelper.Clamp(currentVolume + adjust, 0, 100);
            switch (volumeTarget)
            {
                case AdjustType.Effect:
                    AudioEngine.SetVolumeEffect(volume);
                    break;
                case AdjustType.Music:
                    AudioEngine.SetVolumeMusic(volume);
                    break;
                default:
                    AudioEngine.SetVolumeUniversal(volume);
                    break;
            }
        }

        public override void Update()
        {
            bool hovering = Hovering;
            if (hovering)
            {
                renewVisibleTime?.Invoke(this, EventArgs.Empty);
                if (!wasHovering)
                    receivedHover?.Invoke(this, EventArgs.Empty);
            }
            wasHovering = hovering;

            if (visible && GameBase.Time - lastVisibleTime > 1000)
                visible = false;

            float step = (float)GameBase.ElapsedMilliseconds / (visible ? 150 : 250);
            alpha = OsuMathHelper.Clamp(alpha + (visible ? step : -step), 0, 1);

            float target = currentVolume / 100f;
            ring.Progress = OsuMathHelper.Clamp(target + (ring.Progress - target) * (float)Math.Pow(0.99, GameBase.ElapsedMilliseconds), 0, 1);
            percentageDisplay.Text = Math.Round(ring.Progress * 100) + "%";

            float drawScale = scale * (active ? 1 : 0.95f);
            ring.Position = track.Position = centre;
            ring.Scale = track.Scale = drawScale;
            ring.Alpha = track.Alpha = alpha;
            ring.Update();
            track.Update();

            Vector2 centreWindow = centre * GameBase.WindowRatio;
            percentageDisplay.CurrentPosition = centreWindow;
            textSprite.CurrentPosition = centreWindow + (new Vector2(0, RADIUS * drawScale + 8) + textOffset) * GameBase.WindowRatio;
            spriteManager.Alpha = alpha;

            base.Update();
        }

        public override void Draw()
        {
            if (alpha <= 0)
                return;

            track.Draw();
            ring.Draw();
            spriteManager.Draw();

            base.Draw();
        }

        internal void Dispose()
        {
            spriteManager.Dispose();
        }
    }
}
