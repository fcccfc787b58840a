/*
 * Makes the taiko mode's objects: drum hits, drum rolls and spinners. Hits and rolls sit on the hit point
 * (100,150) of the field and scroll to it from the right at the beatmap's slider velocity, reaching it at
 * their time, and on to the left past it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects
{
    public class HitFactoryTaiko : HitFactory
    {
        internal static readonly Vector2 HitPoint = new Vector2(100, 150);

        /// <summary>
        /// How far right of the hit point an object starts, just off the field.
        /// </summary>
        private const float scrollIn = 512 + 64 - 100;

        internal HitFactoryTaiko()
            : base(null)
        {
        }

        internal override HitCircle CreateHitCircle(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, int comboOffset)
        {
            return scroll(new HitCircleTaiko(HitPoint, startTime, newCombo, soundType, comboOffset));
        }

        internal override Slider CreateSlider(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, CurveTypes curveType, int repeatCount, double sliderLength, List<Vector2> sliderPoints, List<HitObjectSoundType> soundTypes, int comboOffset)
        {
            SliderTaiko s = new SliderTaiko(HitPoint, startTime, newCombo, soundType, curveType);
            s.HitObjectManager = hitObjectManager;
            s.ComboOffset = comboOffset;
            s.sliderCurvePoints = sliderPoints;
            s.SoundTypeList = soundTypes;
            s.SegmentCount = repeatCount;
            s.sliderLength = sliderLength;
            s.UpdateCalculations(true);
            s.sliderStartCircle.IsHit = s.StartIsHit;
            return scroll(s);
        }

        internal override Spinner CreateSpinner(int startTime, int endTime, HitObjectSoundType soundType)
        {
            return new SpinnerTaiko(startTime, endTime, soundType);
        }

        private T scroll<T>(T h) where T : HitObject
        {
            double velocity = hitObjectManager.SliderVelocityAt(h.StartTime);
            if (velocity <= 0)
                return h;
            float scrollOut = (float)(h.Length * velocity) + 200;
            foreach (pSprite p in h.Sprites)
            {
                Vector2 at = p.CurrentPosition;
                p.Transformations.Add(new Transformation(at + new Vector2(scrollIn, 0), at, h.StartTime - (int)(scrollIn / velocity), h.StartTime));
                p.Transformations.Add(new Transformation(at, at - new Vector2(scrollOut, 0), h.StartTime, h.StartTime + (int)(scrollOut / velocity)));
            }
            return h;
        }
    }
}
