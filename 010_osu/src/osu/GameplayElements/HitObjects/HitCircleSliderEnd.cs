/*
 * Turns a hit circle into the circle shown at a slider's end or reverse point. It drops the
 * approach circle and number, makes the circle bodies invisible, and on a reverse adds an arrow
 * that pulses and rocks around the slider angle. At startTime the sprites either vanish at once
 * (disarmed) or fade out while growing (armed). The constructor leaves it disarmed, and Arm and
 * Disarm swap between the two by removing and re-adding the same shared Transformation instances
 * on every sprite.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;

namespace osu.GameplayElements.HitObjects
{
    public class HitCircleSliderEnd : HitCircle
    {
        /// <summary>
        /// Zero-length fade used while disarmed, so the sprite disappears at startTime with no
        /// burst.
        /// </summary>
        Transformation disappear1;
        /// <summary>
        /// Together with the two scale steps below, these make the armed exit: a fade over FadeOut
        /// while scaling up.
        /// </summary>
        Transformation disappear21;
        Transformation disappear22;
        Transformation disappear23;
        Transformation appear;
        Transformation appearfake;

        internal HitCircleSliderEnd(Vector2 pos, int startTime, int sliderStart, bool reverse, float angle, Slider parent)
            : base(pos, startTime, false, false, false, false)
        {
            SpriteCollection.Remove(SpriteApproachCircle);
            SpriteCollection.Remove(SpriteHitCircleText);

            appear = new Transformation(TransformationType.Fade, 0, 1, sliderStart, sliderStart + 150);
            // Both endpoints are 0, so the two circle sprites it replaces their transformations
            // with stay fully transparent; only the arrow becomes visible.
            appearfake = new Transformation(TransformationType.Fade, 0, 0, sliderStart - HitObjectManager.PreEmptSliderComplete, sliderStart - HitObjectManager.PreEmptSliderComplete + HitObjectManager.FadeIn);

            disappear1 = new Transformation(TransformationType.Fade, 1, 0, startTime, startTime);
            disappear21 = new Transformation(TransformationType.Fade, 1, 0, startTime, startTime + HitObjectManager.FadeOut);
            // Eased growth to 1.9 over the first 70% of FadeOut, then disappear23 adds the last
            // 0.1 over the rest; with FadeOut 200 the scale reaches 1.9 at startTime+140 and 2 at
            // startTime+200.
            disappear22 = new Transformation(TransformationType.Scale, 1, 1.9f, startTime, (int)(startTime + HitObjectManager.FadeOut * 0.7));
            disappear22.Easing = EasingTypes.In;
            disappear23 = new Transformation(TransformationType.Scale, 1.9f, 2, (int)(startTime + HitObjectManager.FadeOut * 0.7), startTime + HitObjectManager.FadeOut);

            if (reverse)
            {
                // The arrow reuses the number's sprite field, with its depth taken from startTime
                // - 2 instead of startTime.
                SpriteHitCircleText = new pSprite(SkinManager.Load(@"reversearrow"), FieldTypes.Gamefield,
                    OriginTypes.Centre, ClockTypes.Audio, Position,
                    SpriteManager.drawOrderBwd(startTime - 2), false, Color.White);
                SpriteHitCircleText.Transformations.Add(appear);
                SpriteCollection.Add(SpriteHitCircleText);
                DimCollection.Add(SpriteHitCircleText);
            }

            SpriteHitCircle1.Transformations.Clear();
            SpriteHitCircle1.Transformations.Add(appearfake);
            SpriteHitCircle2.Transformations.Clear();
            SpriteHitCircle2.Transformations.Add(appearfake);

            // Called after the arrow is added so the arrow also receives the disarmed fade.
            Disarm();

            if (reverse)
            {
                // Splits sliderStart..startTime into 300 ms pulses, the last one cut short;
                // sliderStart 1000 and startTime 1700 give 1000-1300, 1300-1600 and 1600-1700 (now
                // = 100). Each pulse shrinks 1.3 to 1 and swings from angle+π/32 to angle-π/32.
                for (int i = sliderStart; i < startTime; i += 300)
                {
                    int now = Math.Min(300, startTime - i);

                    SpriteHitCircleText.Transformations.Add(new Transformation(TransformationType.Scale, 1.3f, 1, i, i + now));
                    SpriteHitCircleText.Transformations.Add(new Transformation(TransformationType.Rotation, angle + (float)Math.PI / 32, angle - (float)Math.PI / 32, i, i + now));
                }
            }
        }
        /// <summary>
        /// Removes all four exit transformations before adding disappear1, so repeated calls never
        /// stack duplicates; sprites on the Mode clock are skipped and keep what they have.
        /// </summary>
        internal void Disarm()
        {
            for (int i = 0; i < SpriteCollection.Count; i++)
            {
                pSprite p = SpriteCollection[i];
                if (p.Clock == ClockTypes.Mode) continue;

                p.Transformations.Remove(disappear1);
                p.Transformations.Remove(disappear21);
                p.Transformations.Remove(disappear22);
                p.Transformations.Remove(disappear23);
                p.Transformations.Add(disappear1);
            }
        }
        internal void Arm()
        {
            // In edit mode nothing changes, so sprites keep whatever exit they already carry.
            if (GameBase.Mode == Modes.Edit)
                return;

            // Unlike Disarm, no sprite is skipped here, Mode-clock sprites included.
            for (int i = 0; i < SpriteCollection.Count; i++)
            {
                pSprite p = SpriteCollection[i];

                p.Transformations.Remove(disappear1);
                p.Transformations.Remove(disappear21);
                p.Transformations.Remove(disappear22);
                p.Transformations.Remove(disappear23);

                p.Transformations.Add(disappear21);
                p.Transformations.Add(disappear22);
                p.Transformations.Add(disappear23);
            }
        }
    }
}
