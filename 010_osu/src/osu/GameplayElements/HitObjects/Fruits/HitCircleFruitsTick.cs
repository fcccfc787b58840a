/*
 * Defines a fruit droplet: a shrunken, spinning "drop" sprite that scores FruitTick on a valid hit
 * and Miss otherwise. A valid hit plays the slider-tick sample.
 */
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using osu.GameModes.Play.Rulesets;
using osu.GameplayElements.Scoring;
using osu.Audio;
namespace osu.GameplayElements.HitObjects.Fruits
{
    public class HitCircleFruitsTick : HitCircleFruits
    {
        public HitCircleFruitsTick(Vector2 startPosition, int startTime, bool newCombo, HitObjectSoundType soundType, string fruit)
            : base(startPosition, startTime, newCombo, soundType, "drop")
        {
            SpriteCollection.ForEach(delegate(pSprite s) { s.CurrentScale *= 0.8f; });

            // Random start rotation in [0, 2).
            float startRotation = (float)(HitFactoryFruits.random.NextDouble() * 2);
            Transformation rotate = new Transformation(TransformationType.Rotation, startRotation, 0f, StartTime - HitObjectManager.PreEmpt, StartTime + 2000);
            // Adds one rotation unit per 200 ms of duration. For example, a Duration of 3000 turns
            // the droplet by 15 from its start.
            rotate.EndFloat = rotate.Duration / 200f + startRotation;

            SpriteCollection.ForEach(delegate(pSprite s) { s.Transformations.Add(rotate); });
        }

        internal override void PlaySound()
        {
            AudioEngine.PlaySample(AudioEngine.s_SliderTick, AudioEngine.VolumeSample);
        }

        internal override IncreaseScoreType Hit()
        {
            IsHit = true;

            if (ValidHit)
            {
                hitValue = IncreaseScoreType.FruitTick;
                PlaySound();
            }
            else
            {
                hitValue = IncreaseScoreType.Miss;
            }

            HitAnimation(hitValue > 0);
            
            return hitValue;
        }
    }
}
