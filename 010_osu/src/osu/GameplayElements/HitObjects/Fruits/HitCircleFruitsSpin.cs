/*
 * Defines a bonus fruit dropped during a fruits spinner. It starts at a random scale, takes a
 * random combo colour and never starts a combo or counts toward one. A valid hit scores
 * SpinnerBonus and plays a metronome sample whose third argument rises with the fruit's index.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using Microsoft.Xna.Framework.Graphics;
using osu.GameModes.Play.Rulesets;
using osu.GameplayElements.Scoring;
using osu.Audio;
using osu.Graphics.UserInterface;

namespace osu.GameplayElements.HitObjects.Fruits
{
    public class HitCircleFruitsSpin : HitCircleFruits
    {
        private int count;

        internal override bool CountCombo { get { return false; } }

        public HitCircleFruitsSpin(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, string fruit, int count)
            : base(startPosition, startTime, newCombo, soundType, fruit)
        {
            // Gives a random start scale in [0.6, 2.2) that shrinks to 0.6 over the pre-empt
            // window ending at StartTime. The same Transformation instance is shared by every
            // sprite.
            float scaleMax = (float)HitFactoryFruits.random.NextDouble() * 1.6f + 0.6f;
            Transformation scale = new Transformation(TransformationType.Scale, scaleMax, 0.6f, StartTime - HitObjectManager.PreEmpt, StartTime);
            SpriteCollection.ForEach(delegate(pSprite s) { s.Transformations.Add(scale); });

            // Calls the base directly, because this class overrides SetColour to do nothing; later
            // colour assignments therefore have no effect.
            base.SetColour(HitObjectManager.ComboColours[HitFactoryFruits.random.Next(0, HitObjectManager.ComboColours.Count)]);

            Type &= ~HitObjectType.NewCombo;

            this.count = count;
        }

        internal override void PlaySound()
        {
            // The third argument is count * 300 - 10000. For example, it is -10000 for fruit 0 and
            // -7000 for fruit 10.
            AudioEngine.PlaySample(AudioEngine.s_MetronomeLow, AudioEngine.VolumeSample, count * 300 - 10000);
        }

        internal override void SetColour(Color colour)
        {
        }

        internal override IncreaseScoreType Hit()
        {
            IsHit = true;
            
            if (ValidHit)
            {
                hitValue = IncreaseScoreType.SpinnerBonus;
                PlaySound();
            }
            else
            {
                hitValue = IncreaseScoreType.Ignore;
            }

            HitAnimation(hitValue > 0);

            return hitValue;
        }

        /// <summary>
        /// Lets callers play the inherited hit sound, bypassing the metronome override.
        /// </summary>
        public void PlayActualSound()
        {
            base.PlaySound();
        }
    }
}
