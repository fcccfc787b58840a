/*
 * A slider made from its head alone, whose mode lays out the rest (a drum roll): the factory then sets its
 * points, repeats, length and manager and calls UpdateCalculations. The ball and its follow circle (the
 * skin's sliderb0 and sliderfollowcircle) are sprites such a mode may move. StartIsHit tells that the head
 * needs no click of its own.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.HitObjects
{
    public partial class Slider
    {
        internal pSprite sliderBall;
        internal pSprite sliderFollower;
        internal bool newCache = true;

        private HitObjectManager manager;

        internal Slider(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, CurveTypes curveType)
        {
            Position = startPosition;
            StartTime = EndTime = startTime;
            Type = HitObjectType.Slider | (newCombo ? HitObjectType.NewCombo : 0);
            SoundType = soundType;
            CurveType = curveType;
            SegmentCount = 1;
            sliderCurvePoints = new List<Vector2> { startPosition };
            SoundTypeList = new List<HitObjectSoundType>();
            sliderBall = HitCircleOsu.CreateSprite(@"sliderb0", startPosition, HitObjectManager.HitObjectRadius * 2, startTime, 0.6f);
            sliderFollower = HitCircleOsu.CreateSprite(@"sliderfollowcircle", startPosition, HitObjectManager.HitObjectRadius * 2, startTime, 0.59f);
        }

        /// <summary>
        /// The manager the slider plays in: the one it was made with, else the one its factory gave it.
        /// </summary>
        internal HitObjectManager HitObjectManager
        {
            get { return hitObjectManager ?? manager; }
            set { manager = value; }
        }

        internal virtual bool StartIsHit => sliderStartCircle.IsHit;

        internal virtual void UpdateCalculations(bool force)
        {
        }

        /// <summary>
        /// A click on the head: its judgement as a number (50, 100, 300, 0 for a miss).
        /// </summary>
        internal virtual int HitStart()
        {
            return (int)sliderStartCircle.Hit();
        }
    }
}
