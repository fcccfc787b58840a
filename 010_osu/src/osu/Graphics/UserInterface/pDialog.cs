/*
 * A modal dialog: a darkened screen with the dialog's text and a column of option buttons under
 * it. Picking an option runs its action and closes the dialog (unless the option says otherwise);
 * Closed is raised once the dialog has gone. GameBase.ShowDialog puts it in front of everything;
 * it takes the mouse before the screen, and its darkened screen takes the clicks that miss its options.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    internal partial class pDialog : GameComponent
    {
        internal SpriteManager spriteManager = new SpriteManager(true);
        internal event EventHandler Closed;

        /// <summary>
        /// Where the next option goes, in field units from the top.
        /// </summary>
        internal float currentVerticalSpace = 160;

        private readonly List<pButton> options = new List<pButton>();
        private bool closed;

        internal pDialog(string title, bool darkenBackground = true, bool titleBold = false)
            : base(GameBase.Instance)
        {
            if (darkenBackground)
                spriteManager.Add(new pSprite(GameBase.WhitePixel, FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0, true, new Color(0, 0, 0, 200))
                {
                    VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    UseVectorScale = true,
                    IsClickable = true
                });

            spriteManager.Add(new pText(title, 16, new Vector2(GameBase.WindowWidthScaled / 2f, 80), new Vector2(GameBase.WindowWidthScaled - 80, 0), 0.5f, true, Color.White)
            {
                OriginType = OriginTypes.TopCentre,
                TextBold = titleBold,
                TextAlignment = Zallevan.Engine.Graphics.Font.TextAlignment.Centre
            });
        }

        internal void AddOption(string text, Color colour, EventHandler action, bool closeAfterClick = true)
        {
            pButton button = null;
            button = new pButton(text, new Vector2(GameBase.WindowWidthScaled / 2f - 150, currentVerticalSpace), new Vector2(300, 25), 0.6f, colour, (sender, e) =>
            {
                action?.Invoke(button, e);
                if (closeAfterClick)
                    Close();
            });
            options.Add(button);
            spriteManager.Add(button.SpriteCollection);
            currentVerticalSpace += 30;
        }

        internal void AddSprite(pSprite sprite)
        {
            spriteManager.Add(sprite);
        }

        internal virtual void Display()
        {
            showCollected();
            GameBase.ActiveDialog = this;
            if (!GameBase.Instance.Components.Contains(this))
                GameBase.Instance.Components.Insert(0, this);
        }

        internal virtual void Close()
        {
            if (closed)
                return;
            closed = true;

            if (GameBase.ActiveDialog == this)
                GameBase.ActiveDialog = null;
            GameBase.Instance?.Components.Remove(this);

            Closed?.Invoke(this, EventArgs.Empty);
            Dispose();
        }

        public override void Update()
        {
            spriteManager.Update();
        }

        internal virtual void Draw()
        {
            spriteManager.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            spriteManager.Dispose();
            base.Dispose(disposing);
        }
    }
}
