/*
 * Builds the closing circle of a slider from an ordinary hit circle. It drops the approach circle
 * and number, keeps the circle bodies at zero opacity, and, for a reverse, adds an arrow that
 * fades in at slider start and pulses until the end time. Disarm and Arm swap between an instant
 * vanish at the end time and a grow-and-fade exit. Both remove all four exit transformations
 * before adding their own, so repeated calls never stack copies. The constructor leaves the object
 * disarmed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;

namespace osu.GameplayElements.HitObjects.Osu
{
    public class HitCircleSliderEnd : HitCircleOsu
    {
        /// <summary>
        /// The exit transformations are single shared instances added to every sprite, which is
        /// what lets Remove find and strip them by reference.
        /// </summary>
        readonly Transformation disappear1;
        readonly Transformation disappear21;
        readonly Transformation disappear22;
        readonly Transformation disappear23;
        readonly Transformation appear;
        readonly Transformation appearfake;

        internal HitCircleSliderEnd(Vector2 pos, int startTime, int sliderStart, bool reverse, float angle, SliderOsu parent)
            : base(pos, startTime, false, false, false, false, 0)
        {
            SpriteCollection.Remove(SpriteApproachCircle);
            SpriteCollection.Remove(SpriteHitCircleText);

            // Used only by the reverse arrow: a 150 ms fade from 0 to 1 starting when the slider
            // starts.
            appear = new Transformation(TransformationType.Fade, 0, 1, sliderStart, sliderStart + 150);
            // Fades from 0 to 0, holding the circle bodies invisible over a window that opens
            // PreEmptSliderComplete before the slider start.
            appearfake = new Transformation(TransformationType.Fade, 0, 0, sliderStart - HitObjectManager.PreEmptSliderComplete, sliderStart - HitObjectManager.PreEmptSliderComplete + HitObjectManager.FadeIn);
            disappear1 = new Transformation(TransformationType.Fade, 1, 0, startTime, startTime);
            disappear21 = new Transformation(TransformationType.Fade, 1, 0, startTime, startTime + HitObjectManager.FadeOut);
            // The grow runs over the first 70% of FadeOut (cast truncates) and the next step
            // covers the rest; with a FadeOut of 200 that is 1 to 1.9 over 0–140 ms, then 1.9 to 2
            // over 140–200 ms.
            disappear22 = new Transformation(TransformationType.Scale, 1, 1.9f,
                startTime,
                (int)(startTime + HitObjectManager.FadeOut * 0.7));
            disappear22.Easing = EasingTypes.In;
            disappear23 = new Transformation(TransformationType.Scale, 1.9f, 2,
                (int)(startTime + HitObjectManager.FadeOut * 0.7),
                startTime + HitObjectManager.FadeOut);

            if (reverse)
            {
                SpriteHitCircleText = new pSprite(SkinManager.Load(@"reversearrow"), FieldTypes.Gamefield512x384, OriginTypes.Centre, ClockTypes.Audio,
                    Position, SpriteManager.drawOrderBwd(startTime - 2), false, Color.White);
                SpriteHitCircleText.Transformations.Add(appear);

                SpriteCollection.Add(SpriteHitCircleText);
                DimCollection.Add(SpriteHitCircleText);
            }

            // Clearing drops whatever the base constructor scheduled, so appearfake is the only
            // transformation left.
            SpriteHitCircle1.Transformations.Clear();
            SpriteHitCircle1.Transformations.Add(appearfake);
            SpriteHitCircle2.Transformations.Clear();
            SpriteHitCircle2.Transformations.Add(appearfake);

            // Runs after every sprite is in SpriteCollection so the arrow also gets disappear1.
            Disarm();

            if (reverse)
            {
                // One 300 ms pulse per step, the last cut short at startTime; sliderStart 1000 and
                // startTime 1700 give 1000–1300, 1300–1600 and 1600–1700.
                for (int i = sliderStart; i < startTime; i += 300)
                {
                    int len = Math.Min(300, startTime - i);
                    SpriteHitCircleText.Transformations.Add(new Transformation(TransformationType.Scale, 1.3f, 1, i, i + len));
                    // Rocks the arrow from angle+π/32 to angle−π/32 during each pulse.
                    SpriteHitCircleText.Transformations.Add(new Transformation(TransformationType.Rotation, angle+(float)Math.PI/32f, angle-(float)Math.PI/32f, i, i + len));
                }
            }
        }

        internal void Disarm()
        {
            for (int i = 0; i < SpriteCollection.Count; i++)
            {
                pSprite p = SpriteCollection[i];

                // Game-clocked sprites are left untouched; only the others are reset to the
                // instant vanish.
                if (p.Clock != ClockTypes.Game)
                {
                    p.Transformations.Remove(disappear1);
                    p.Transformations.Remove(disappear21);
                    p.Transformations.Remove(disappear22);
                    p.Transformations.Remove(disappear23);

                    //fix for very very very very very fast sliders
                    p.Transformations.Add(disappear1);
                }
            }
        }

        internal void Arm()
        {
            // In the editor the exit animation is never added, so whatever Disarm set stays in
            // place.
            if (GameBase.Mode == OsuModes.Edit) return;

            for (int i = 0; i < SpriteCollection.Count; i++)
            {
                pSprite p = SpriteCollection[i];

                p.Transformations.Remove(disappear1);
                p.Transformations.Remove(disappear21);
                p.Transformations.Remove(disappear22);
                p.Transformations.Remove(disappear23);

                // The fade and both scale steps all start at startTime, so the circle grows while
                // fading.
                p.Transformations.Add(disappear21);
                p.Transformations.Add(disappear22);
                p.Transformations.Add(disappear23);
            }
        }
    }
}
