/*
 * Shows a dark, rounded text box beside the mouse cursor on the screen layer. Setting Text makes
 * the tooltip active when the text is non-empty and the game or mouse is shown. Each Update then
 * moves it next to the cursor, flipping or shifting it to keep it inside the window. It fades in
 * once it has been active for longer than WaitTime milliseconds, and fades out when it stops being
 * active. Clearing the text while the box is still visible is put off until the fade reaches alpha
 * 0, so the box doesn't go blank while it fades.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Input;
using osu.Input.Handlers;

namespace osu.Graphics.Sprites
{
    internal sealed class pTooltip : pText
    {
        private static readonly Vector2 paddingVector = new Vector2(10, 10);
        /// <summary>
        /// Set only by the Text setter. Update reads it to decide whether to fade in or out.
        /// </summary>
        internal bool IsActive;

        internal int FadeInTime = 200;
        internal int FadeOutTime = 200;

        private bool isDisplayed;

        internal bool IsDisplayed
        {
            get { return isDisplayed; }
            private set { isDisplayed = value; }
        }

        /// <summary>
        /// This guards FadeIn and FadeOut, so calling them every frame doesn't restart a fade that
        /// is already running.
        /// </summary>
        private FadeStates fadeState = FadeStates.Idle;
        private double elapsedTime;

        /// <summary>
        /// For example, at 16 ms per frame, elapsedTime passes 120 on the eighth frame (128).
        /// </summary>
        internal double WaitTime = 120;

        internal pTooltip(string text, float textSize, Vector2 startPosition, Vector2 bounds, float drawDepth,
                          bool alwaysDraw, Color colour, bool shadow = true)
            : base(text, textSize, startPosition, bounds, drawDepth, alwaysDraw, colour, shadow)
        {
            Origin = OriginTypes.TopLeft;
            Alpha = 0;
            CornerBounds = new Vector4(4, 4, 4, 4);

            Field = FieldTypes.Window;

            BackgroundColour = new Color(10, 10, 10, 230);
            BorderColour = new Color(80, 80, 80, 255);
        }

        internal override string Text
        {
            get { return base.Text; }
            set
            {
                IsActive = !string.IsNullOrEmpty(value) && (MouseManager.showGame || MouseManager.showMouse);

                if (string.IsNullOrEmpty(value) && Alpha > 0)
                {
                    // Keeps the old text so the fade-out still shows it. Update clears it once
                    // alpha reaches 0.
                    resetText = true;
                    return;
                }
                
                if (base.Text != value)
                {
                    resetText = false;
                    base.Text = value;
                    // The bounds are reset before measuring, so the width check uses the text as
                    // one line; anything wider than 400 is limited to a width of 400.
                    TextBounds = Vector2.Zero;

                    if (MeasureText().X > 400)
                        TextBounds = new Vector2(400, 0);
                }
            }
        }

        private bool resetText;

        public override bool Draw()
        {
            return base.Draw();
        }

        internal void FadeIn()
        {
            if (fadeState == FadeStates.In) return;

            base.FadeIn(FadeInTime);
            fadeState = FadeStates.In;
            IsDisplayed = true;
        }

        internal void FadeOut()
        {
            if (fadeState == FadeStates.Out) return;

            base.FadeOut(FadeOutTime);
            fadeState = FadeStates.Out;
            IsDisplayed = false;

        }

        public override UpdateResult Update()
        {
            if (Alpha > 0 || IsActive)
            {
                // The text gets smaller as the window gets taller: a height of 1024 gives 9, 1280
                // gives 8 and 768 gives 10.
                TextSize = 9f - ((GameBase.WindowManager.Height - 1024) / 256f);

                Vector2 size = MeasureText() * GameBase.WindowManager.Ratio;

                // This is how far the box, plus twice the padding, would reach past the right and
                // bottom edges. A positive value means it would stick out.
                Vector2 posOut = (MouseManager.MousePosition + (size) - new Vector2(GameBase.WindowManager.Width, GameBase.WindowManager.Height)
                            + (paddingVector * GameBase.WindowManager.Ratio * 2));

                Vector2 posIn = (MouseManager.MousePosition + (paddingVector)) / GameBase.WindowManager.Ratio;

                // Near the right edge the box flips to the left of the cursor if it fits there;
                // otherwise it is pushed back by the amount it sticks out. The vertical check
                // below does the same against the bottom edge.
                if (posIn.X > (GameBase.WindowManager.Width - 120) && size.X < (GameBase.WindowManager.Width - 120))
                    posIn.X -= ((size.X + 20) / GameBase.WindowManager.Ratio);
                else if (posOut.X > 0)
                    posIn.X -= (posOut.X / GameBase.WindowManager.Ratio);

                if (posIn.Y > (GameBase.WindowManager.Height - 80) && size.Y < (GameBase.WindowManager.Height - 80))
                    posIn.Y -= ((size.Y + 20) / GameBase.WindowManager.Ratio);
                else if (posOut.Y > 0)
                    posIn.Y -= (posOut.Y / GameBase.WindowManager.Ratio);

                Position = posIn;
            }
            else
            {
                if (resetText && Alpha == 0)
                    base.Text = null;

                // Resetting the timer while the box is hidden makes each new activation wait the
                // full WaitTime again.
                elapsedTime = 0;
            }

            if (IsActive && !IsDisplayed)
            {
                elapsedTime += GameBase.ElapsedMilliseconds;

                if (elapsedTime > WaitTime)
                    FadeIn();
            }
            else if (!IsActive && IsDisplayed)
                FadeOut();

            return base.Update();
        }
    }
}
