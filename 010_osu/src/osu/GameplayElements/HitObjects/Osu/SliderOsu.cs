/*
 * A slider of the standard mode on screen: its body is drawn along the path, in its combo's colour (grey
 * without one), by the slider renderer the program picks for the back-end (ValbetraSliderRendererGL where
 * GLSL runs), its head a slider start circle, and the follower ball (the skin's sliderb0) moves along the
 * path once per pass, which is also the path autoplay follows. With Hidden the body fades with its head.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.OpenGl;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects.Osu
{
    public class SliderOsu : Slider
    {
        internal pSprite sliderFollower;

        internal SliderOsu(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, CurveTypes curveType, int repeatCount, double sliderLength, List<Vector2> sliderPoints, List<HitObjectSoundType> soundTypes, HitObjectManager hitObjectManager, int comboOffset)
            : base(hitObjectManager, startPosition, startTime, newCombo, soundType, curveType, repeatCount, sliderLength, sliderPoints, soundTypes, comboOffset)
        {
            sliderStartCircle = new HitCircleSliderStart(Position, StartTime, newCombo, soundTypes != null && soundTypes.Count > 0 ? soundTypes[0] : soundType, comboOffset);

            float radius = HitObjectManager.HitObjectRadius;
            sliderFollower = HitCircleOsu.CreateSprite(@"sliderb0", Position, radius * 2, StartTime, 0.58f);
            sliderFollower.Transformations.Clear();
            sliderFollower.Transformations.Add(new Transformation(TransformationType.Fade, 1, 1, StartTime, EndTime));
            sliderFollower.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, EndTime, EndTime + 100));
            for (int span = 0; span < SegmentCount; span++)
            {
                double spanStart = StartTime + span * SpanDuration;
                int steps = sliderCurveSmoothLines.Count;
                for (int i = 0; i < steps - 1; i++)
                {
                    double t1 = spanStart + SpanDuration * i / (steps - 1);
                    double t2 = spanStart + SpanDuration * (i + 1) / (steps - 1);
                    sliderFollower.Transformations.Add(new Transformation(PositionAtTime(t1), PositionAtTime(t2), (int)t1, (int)t2));
                }
            }
            Sprites.Add(sliderFollower);
            Sprites.AddRange(sliderStartCircle.Sprites);
        }

        private static ISliderRenderer sliderRenderer;

        /// <summary>
        /// The head circle takes the combo's colour; the body reads it by ComboColourIndex as it is drawn.
        /// </summary>
        internal override void SetColour(Color colour)
        {
            Colour = colour;
            sliderStartCircle.SetColour(colour);
        }

        /// <summary>
        /// Draws the body in window pixels while the slider is on screen, below the hit object sprites.
        /// </summary>
        internal override void Draw()
        {
            if (!GameBase.OGL || !GlControl.SupportsGLSL || !IsVisible)
                return;
            if (sliderRenderer == null)
            {
                sliderRenderer = new ValbetraSliderRendererGL();
                sliderRenderer.AsssignColours(HitObjectManager.ComboColours, Color.White, new Color(160, 160, 160), Color.White, HitObjectManager.HitObjectRadius);
            }

            List<Line> body = new List<Line>(sliderCurveSmoothLines.Count);
            for (int i = 1; i < sliderCurveSmoothLines.Count; i++)
                body.Add(new Line(GameBase.GamefieldToDisplay(sliderCurveSmoothLines[i - 1]), GameBase.GamefieldToDisplay(sliderCurveSmoothLines[i])));
            byte alpha = (byte)(HitCircleOsu.Hidden ? ((HitCircleOsu)sliderStartCircle).SpriteHitCircle.CurrentAlpha * 255 : 255);
            sliderRenderer.Draw(body, null, HitObjectManager.HitObjectRadius * GameBase.GamefieldRatio, ComboColourIndex, new Color(255, 255, 255, alpha));
            GlControl.ResetState();
        }
    }
}
