/*
 * Makes the fruits mode's objects: a circle is a fruit of a random kind, a slider a stream of fruits and
 * droplets along its path, a spinner a shower of bananas. The random kinds and places repeat from play to
 * play (one seed per factory), so a replay sees the same field.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace osu.GameplayElements.HitObjects.Fruits
{
    public class HitFactoryFruits : HitFactory
    {
        private static readonly string[] fruits = { @"apple", @"grapes", @"orange", @"pear" };

        internal static Random random = new Random(0);

        public HitFactoryFruits(HitObjectManager hitObjectManager)
            : base(hitObjectManager)
        {
            random = new Random(0);
        }

        internal static string GetRandomFruit()
        {
            return fruits[random.Next(fruits.Length)];
        }

        internal override HitCircle CreateHitCircle(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, int comboOffset)
        {
            return new HitCircleFruits(startPosition, startTime, newCombo, soundType, GetRandomFruit());
        }

        internal override Slider CreateSlider(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, CurveTypes curveType, int repeatCount, double sliderLength, List<Vector2> sliderPoints, List<HitObjectSoundType> soundTypes, int comboOffset)
        {
            return new SliderFruits(hitObjectManager, startPosition, startTime, newCombo, soundType, curveType, repeatCount, sliderLength, sliderPoints, soundTypes, comboOffset);
        }

        internal override Spinner CreateSpinner(int startTime, int endTime, HitObjectSoundType soundType)
        {
            return new SpinnerFruits(startTime, endTime, soundType);
        }
    }
}
