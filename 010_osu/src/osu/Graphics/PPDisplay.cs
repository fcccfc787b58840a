/*
 * Draws the current estimate as a "NNNpp" text sprite in a configurable screen corner during play.
 * Callers push values through UpdatePP. Update either copies the value straight to the text or
 * eases the shown number toward it each frame, and rebuilds the sprite when the configured corner
 * changes. Update and Draw both do nothing unless the counter is enabled and the game is in Play
 * mode.
 */
using System;
using osu.Configuration;
using osu.Graphics.Sprites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Input;

namespace osu.Graphics
{
    /// <summary>
    /// CurrentPP is the target value, and displayPP is the value actually shown.
    /// </summary>
    internal class PPDisplay
    {
        /// <summary>
        /// Owns ppText; the sprite is removed and disposed here whenever it is recreated.
        /// </summary>
        private readonly SpriteManager spriteManager;
        private pSpriteText ppText;

        private double displayPP;
        internal double CurrentPP = 0;

        private Vector2 position;
        /// <summary>
        /// Starts at TopRight, the enum's zero value. If the configuration holds another corner,
        /// the first UpdatePosition rebuilds the sprite once.
        /// </summary>
        private PPCounterPosition lastPosition;

        /// <summary>
        /// Applied to every recreated sprite, so a new corner keeps the same size.
        /// </summary>
        private float scale = 0.7f;

        internal PPDisplay()
        {
            spriteManager = new SpriteManager(true);
            spriteManager.HandleOverlayInput = true;
            Initialize();
        }

        private void Initialize()
        {
            CreatePPText();
        }

        private void CreatePPText()
        {
            // The old sprite is removed and disposed before the new one is added, so only one
            // counter is ever drawn.
            if (ppText != null)
            {
                spriteManager.Remove(ppText);
                ppText.Dispose();
                ppText = null;
            }

            PPCounterPosition position = ConfigManager.sPPCounterPosition.Value;

            FieldTypes field;
            OriginTypes origin;
            Vector2 localPosition;

            // The standard 640x480 field snaps to the chosen corner, with a 10 px horizontal inset
            // on either side.
            switch (position)
            {
                case PPCounterPosition.TopLeft:
                    field = FieldTypes.StandardSnapTopLeft;
                    origin = OriginTypes.TopLeft;
                    localPosition = new Vector2(10, 40);
                    break;
                case PPCounterPosition.BottomRight:
                    field = FieldTypes.StandardSnapBottomRight;
                    origin = OriginTypes.BottomRight;
                    localPosition = new Vector2(640 - 10, 480 - 60);
                    break;
                case PPCounterPosition.BottomLeft:
                    field = FieldTypes.StandardSnapBottom;
                    origin = OriginTypes.BottomLeft;
                    localPosition = new Vector2(10, 480 - 60);
                    break;
                default: // TopRight
                    field = FieldTypes.StandardSnapRight;
                    origin = OriginTypes.TopRight;
                    localPosition = new Vector2(640 - 10, 80);
                    break;
            }

            ppText = new pSpriteText(
                "0pp",
                "score",
                1,
                field,
                origin,
                ClockTypes.Game,
                localPosition,
                0.95F,
                true,
                Color.White
            );

            ppText.Scale = scale;
            spriteManager.Add(ppText);
        }

        private void UpdatePosition()
        {
            PPCounterPosition newPosition = ConfigManager.sPPCounterPosition.Value;
            if (newPosition != lastPosition)
            {
                lastPosition = newPosition;
                CreatePPText();
                ppText.Text = ((int)Math.Round(displayPP)).ToString() + "pp";
            }
        }

        internal void Update()
        {
            if (!ConfigManager.sPPCounter) return;
            if (GameBase.Mode != OsuModes.Play) return;

            if (ConfigManager.sInstantScoreDisplay)
            {
                // Text is rewritten only when the target changes, avoiding a string build every
                // frame.
                if (ppText != null && displayPP != CurrentPP)
                {
                    displayPP = CurrentPP;
                    int ppDisplay = (int)Math.Round(displayPP);
                    string ppTextValue = ppDisplay.ToString() + "pp";
                    ppText.Text = ppTextValue;
                }
                UpdatePosition();
                return;
            }

            // Easing stops once the shown value is within 0.5 of the target.
            if (Math.Abs(displayPP - CurrentPP) > 0.5)
            {
                double frameRatio = GameBase.FrameRatio;

                if (frameRatio > 0)
                {
                    // Scales by frame ratio so the speed is independent of frame time: at ratio 1
                    // the value closes 15% of the gap per frame, and at ratio 2 it closes 1 −
                    // 0.7225 = 27.75%.
                    double smoothingFactor = Math.Pow(0.85, frameRatio);
                    displayPP = displayPP * smoothingFactor + CurrentPP * (1 - smoothingFactor);
                }
                else
                {
                    // With no valid frame ratio, the display jumps straight to the target.
                    displayPP = CurrentPP;
                }

                int ppDisplay = (int)Math.Round(displayPP);
                string ppTextValue = ppDisplay.ToString() + "pp";
                ppText.Text = ppTextValue;
            }

            // Runs after the text update; a corner change recreates the sprite showing the
            // current displayed value.
            UpdatePosition();
        }

        internal void Draw()
        {
            if (!ConfigManager.sPPCounter) return;
            if (GameBase.Mode != OsuModes.Play) return;

            spriteManager.Draw();
        }

        internal void UpdatePP(double pp)
        {
            // Negative estimates are clamped so the counter never shows below 0pp.
            CurrentPP = Math.Max(0, pp);
        }

        internal void Reset()
        {
            // Both values are zeroed so a new play does not ease down from the previous total.
            CurrentPP = 0;
            displayPP = 0;

            if (ppText != null)
            {
                ppText.Text = "0pp";
            }
        }
    }

    /// <summary>
    /// TopRight is the zero value and also the switch default in CreatePPText, so unknown values
    /// fall back to it.
    /// </summary>
    public enum PPCounterPosition
    {
        TopRight,
        TopLeft,
        BottomRight,
        BottomLeft
    }
}
