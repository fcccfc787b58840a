/*
 * Creates the circle-clicking mode's hit objects: each factory method forwards its arguments
 * unchanged to the matching osu-specific circle, slider or spinner constructor.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace osu.GameplayElements.HitObjects.Osu
{
    public class HitFactoryOsu : HitFactory
    {
        public HitFactoryOsu(HitObjectManager hitObjectMananager)
            : base(hitObjectMananager) { }

        internal override HitCircle CreateHitCircle(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, int comboOffset)
        {
            return new HitCircleOsu(startPosition, startTime, newCombo, soundType, comboOffset);
        }

        internal override Slider CreateSlider(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, CurveTypes curveType, int repeatCount, double sliderLength, List<Vector2> sliderPoints, List<HitObjectSoundType> soundTypes, int comboOffset)
        {
            // The slider is the only object handed the manager given to this factory's
            // constructor.
            return new SliderOsu(startPosition, startTime, newCombo, soundType, curveType, repeatCount, sliderLength, sliderPoints, soundTypes, hitObjectManager, comboOffset);
        }

        /// <summary>
        /// Spinners take only a time span and sound, with no position, combo flag or combo offset.
        /// </summary>
        internal override Spinner CreateSpinner(int startTime, int endTime, HitObjectSoundType soundType)
        {
            return new SpinnerOsu(startTime, endTime, soundType);
        }
    }
}
