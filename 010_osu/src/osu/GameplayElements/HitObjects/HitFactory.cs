/*
 * Makes the hit objects of one play mode for the beatmap loader.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace osu.GameplayElements.HitObjects
{
    public abstract class HitFactory
    {
        protected internal HitObjectManager hitObjectManager;

        protected HitFactory(HitObjectManager hitObjectManager)
        {
            this.hitObjectManager = hitObjectManager;
        }

        internal abstract HitCircle CreateHitCircle(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, int comboOffset);

        internal abstract Slider CreateSlider(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, CurveTypes curveType, int repeatCount, double sliderLength, List<Vector2> sliderPoints, List<HitObjectSoundType> soundTypes, int comboOffset);

        internal abstract Spinner CreateSpinner(int startTime, int endTime, HitObjectSoundType soundType);

        /// <summary>
        /// A mania hold from startTime to endTime; a mode without holds makes none.
        /// </summary>
        internal virtual HitObject CreateHold(Vector2 startPosition, int startTime, int endTime, HitObjectSoundType soundType)
        {
            return null;
        }
    }
}
