/*
 * Shows one status message with a spinner and dark background at the top centre of the screen,
 * driven by a list of Status objects that register and unregister themselves. The list is locked
 * on every access. On sixty-frames-per-second ticks, Update picks the first visible status in
 * registration order and shows its text, or hides the overlay when none is visible. The Visible
 * setter animates showing and hiding by fading every sprite and sliding it between its start
 * position and hide_offset pixels above it.
 */
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Helpers;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace osu.Overlays.Drawable
{
    internal class StatusOverlay : pDrawableComponent
    {
        private pSprite _spinner;
        private pText _message;
        private pSprite _background;

        /// <summary>
        /// Hidden sprites sit 25 px above their StartPosition; showing slides them down to it.
        /// </summary>
        private const int hide_offset = 25;

        private bool _visible;
        private readonly List<Status> _statuses = new();

        public StatusOverlay()
        {
            InitializeSprites();
        }

        private void InitializeSprites()
        {
            _background = new pSprite(TextureManager.LoadPermanent("notification"), FieldTypes.NativeSnapTopCentre, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 0.8f, true, new Color(0, 0, 0, 128));

            _spinner = new pSprite(TextureManager.LoadPermanent("loading-small"), FieldTypes.NativeSnapTopCentre, OriginTypes.Centre, ClockTypes.Game, new Vector2(-100, 11), 1, true,
                Color.White);

            // One full turn (0 to 2π) every 1500 ms, looped, so the spinner keeps spinning.
            Transformation t = new Transformation(TransformationType.Rotation, 0, (float)Math.PI * 2, GameBase.Time, GameBase.Time + 1500)
            {
                Loop = true
            };
            _spinner.IsLoopable = true;
            _spinner.Transformations.Add(t);

            _spinner.FadeInFromZero(2000);

            _message = new pText(string.Empty, 8, new Vector2(-88, 18), 1, true, Color.White)
            {
                TextAa = false,
                TextRenderSpecific = false,
                Field = FieldTypes.NativeSnapBottomCentre
            };

            spriteManager.Add(_background);
            spriteManager.Add(_spinner);
            spriteManager.Add(_message);

            // Starts every sprite transparent and raised, matching _visible being false;
            // StartPosition is untouched, so the first show moves them back down.
            spriteManager.SpriteList.ForEach(s =>
            {
                s.CurrentAlpha = 0;
                s.CurrentPosition.Y -= hide_offset;
            });
        }

        internal void RegisterStatus(Status status)
        {
            lock(_statuses)
                _statuses.Add(status);
        }

        internal void UnregisterStatus(Status status)
        {
            lock(_statuses)
            {
                // If the status being removed is the one on screen, its current text is copied
                // into the message. That text stays shown during the fade-out when no other status
                // is left.
                if (status == _statuses.FirstOrDefault(s => s is { Visible: true }))
                    _message?.Text = status.Text;

                _statuses.Remove(status);
            }
        }

        internal override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Only sixty-frames-per-second ticks update the overlay, so faster frame rates do not
            // poll the list more often.
            if (!GameBase.SixtyFramesPerSecondFrame)
                return;

            if (spriteManager.SpriteList.Count == 0)
                return;

            Status? displayStatus;
            lock(_statuses)
                displayStatus = _statuses.FirstOrDefault(s => s is { Visible: true });

            if (displayStatus == null)
            {
                Visible = false;
                return;
            }

            Visible = true;
            _message?.Text = displayStatus.Text;
        }

        private bool Visible
        {
            get { return _visible; }
            set
            {
                // Repeated sets of the same value return here, so Update calling it every tick
                // does not restart the animations.
                if (value == _visible)
                    return;
                _visible = value;

                foreach (pSprite s in spriteManager.SpriteList)
                {
                    if (_visible)
                    {
                        s.FadeIn(250);
                        s.MoveTo(new Vector2(s.StartPosition.X, s.StartPosition.Y), 250, EasingTypes.Out);
                    }
                    else
                    {
                        // Hiding is slower than showing: a 3000 ms fade and a 1500 ms slide,
                        // against 250 ms for both when shown.
                        s.FadeOut(3000);
                        s.MoveTo(new Vector2(s.StartPosition.X, s.StartPosition.Y - hide_offset), 1500, EasingTypes.In);
                    }
                }
            }
        }
    }
}
